using System;
using System.Windows.Forms;

namespace SymeLio
{
    /// <summary>
    /// Start of the feedback helper program (FeedBackHelper.exe). Arguments come in "/name value"
    /// pairs: /lang /pid /version /secrect /appKey /clientSign /AppDataPath. It serves
    /// RemoteFeedBackHelper to the calling program, signs FeedBackMgr in, and runs until an upload
    /// ends it (SimpleApplication.Exit).
    /// </summary>
    public static class Program
    {
        public static string lang = "ENG";
        public static int pid;
        public static string version = Application.ProductVersion;
        public static string secrect;
        public static string appKey;
        public static string clientSign;
        public static string AppDataPath;

        [STAThread]
        public static void Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "/lang": lang = value; break;
                    case "/pid": int.TryParse(value, out pid); break;
                    case "/version": version = value; break;
                    case "/secrect": secrect = value; break;
                    case "/appKey": appKey = value; break;
                    case "/clientSign": clientSign = value; break;
                    case "/AppDataPath": AppDataPath = value; break;
                }
            }
            RemoteFeedBackHelper.RegisterFactory();
            FeedBackMgr.Instance.Init();
            Application.Run();
        }
    }
}
