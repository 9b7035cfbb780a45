using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Common;
using WUL.Engine;
using WUL.Localization;

namespace FeedbackOnline
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            InitLog();
            try
            {
                ML.LoadDefaultLanguages("*.dat");
                ML.LoadLangResById("ENU");
            }
            catch
            {
                Trace.WriteLine("Load language failed.");
            }
            SkinEngine.ChangeSkin("Default");
            Application.Run(new FeedbackForm(args));
        }

        static void InitLog()
        {
            TraceListener tl = new TimeTextWriterTraceListener(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Syromex", "MobileTransPro", "log", "Chatbot.log"));
            tl.TraceOutputOptions |= TraceOptions.DateTime;
            Trace.AutoFlush = true;
            Trace.Listeners.Add(tl);
#if TRACE
            string path = Application.ExecutablePath;

            Loger.Trace(string.Format("\r\n---------------------------------------------------\r\nProcess: {0}", path));
#endif
        }
    }
}
