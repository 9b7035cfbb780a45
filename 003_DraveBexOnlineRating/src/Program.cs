/*
 * Entry point of the rating process. It returns at once when AppMutex.Enter reports true or when
 * OperationStatus is 0. Otherwise it loads the language and customization, sets up analytics,
 * applies the skin and runs RatingGuideForm until it closes. The static currentLan is set by
 * InitCustomize and read by InitGA and ML.LoadLangResById, so InitCustomize must run before both.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using ZALRELIN.Common;
using WUL.Forms;
using WUL.Localization;
using Syromex.CBS;
using Syromex.DraveBex.Common.GATracker;

namespace DraveBex.OnlineRating
{
    static class Program
    {
        /// <summary>
        /// Stays null if the toolkit INI is absent or reading it throws.
        /// </summary>
        static string currentLan;

        const string googleTrackingID = "UA-00000000-0";

        [STAThread]
        static void Main(string[] args)
        {
            if (AppMutex.Enter("Syromex_DrFone_OnlineRating"))
            {
                return;
            }

            if (args != null && args.Length != 0)
            {
                // StartByPrc passes RatingConfig.RatingIniFileKey as this argument, so both
                // processes open the same rating INI. It must be set before the first GetInstance
                // call, because the instance fixes its file path when it is created.
                RatingConfig.RatingIniFileKey = args[0];
            }
            // A missing key also reads as 0, so with no saved status the process shows nothing.
            if (RatingConfig.GetInstance().OperationStatus == 0)
                return;

            InitCustomize();
            InitGA();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SkinForm.DefaultTransition.AnimateType = WindowAnimateType.FadeInOut;
            SkinForm.DefaultTextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            ML.LoadDefaultLanguages("*.dat");
            ML.LoadLangResById(currentLan);
            WUL.Engine.SkinEngine.ChangeSkin("Default");
            Application.Run(new RatingGuideForm());
            AppMutex.Exit();
        }

        static void InitCustomize()
        {
            try
            {
                string iniPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    Application.CompanyName + "/Dr.Fone/DrFoneToolKit.ini");

                if (File.Exists(iniPath))
                {
                    currentLan = new WUL.Configuration.IniConfig(iniPath).ReadValue("System", "DefaultLanguage", "ENG");
                }

                string customizexml = "Customization.xml";
                string appPath = Path.GetDirectoryName(Application.ExecutablePath);
                string desxml = Path.Combine(appPath, customizexml);
                // Two directory levels above the executable's folder: for an exe in C:\A\B\C this
                // is C:\A\Customization.xml. When present it overwrites the local copy next to the
                // executable.
                string orgxml = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(appPath)), customizexml);

                if (File.Exists(orgxml))
                {
                    File.Copy(orgxml, desxml, true);
                }

                CustomizeClient.Init(desxml, currentLan);

            }
            catch(Exception ex)
            {
                // Any failure is only traced, and startup continues with whatever language and
                // customization state was reached.
                Trace.WriteLine(ex.Message);
            }
            
        }

        static void InitGA()
        {
            try
            {

                string appPath = Path.GetDirectoryName(Application.ExecutablePath);
                string dataPath = Path.Combine(appPath, "data");
                if (!Directory.Exists(dataPath))
                {
                    Directory.CreateDirectory(dataPath);
                }

                int productId = 3360;
                // TryParse writes 0 on failure, so 3360 has to be assigned again.
                if (!int.TryParse(CustomizeClient.PID, out productId)) productId = 3360;

                GATracker.Init(googleTrackingID, string.Empty, "unlock", Application.ProductVersion, currentLan, productId, dataPath, Application.CompanyName);
               
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }

        }
    }
}
