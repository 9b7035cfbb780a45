/*
 * Delegate that the native reporter calls when it handles a system exception. The call starts the
 * bundled reporter executable with the stored database, app name and version, the app's diagnostic
 * reports folder, and each added extra file that still exists. Configuration is kept in static
 * fields, so a second instance overwrites the values every instance uses. Files added through
 * addAdditionalFiles accumulate for the life of the process.
 */
namespace SyroMex.DrFoneBackpMac
{
    using Foundation;
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Diagnostics;


    public class MyBugSplatDelegate : BugSplatDelegate
    {
        public MyBugSplatDelegate(string Database,string App,string Version)
        {
            // These fields are static: the constructor sets process-wide values rather than
            // per-instance ones.
            m_strDatabase = Database;
            m_strAppName = App;
            m_strVersion = Version;
        }

        public void addAdditionalFiles(string fileName) {
            // There is no de-duplication, so adding the same file twice gives two --x arguments.
            m_additionalFiles.Add(fileName);
        }


        public static string GetDiagnosticReportsDirectory()
        {
            // The path resolves to Library/Logs/DiagnosticReports under the Personal folder. The
            // app name is appended to it when the --f argument is built.
            string strPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library/Logs/DiagnosticReports");
            return strPath;
        }


        /// <summary>
        /// This override does not call base, because the base method always throws.
        /// </summary>
        public override void bugSplat(BugSplat bugSplat, NSException exception)
        {

            string BugsplatExePath = "";
            try
            {
                // Same bundle-relative path as in InitBugSplat. If building it throws, the path
                // stays empty and Process.Start fails inside the guarded block below.
                DirectoryInfo di = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).ToString());
                BugsplatExePath = String.Format("{0}/Frameworks/Bugsplat.framework/Versions/A/BugsplatReporter.app/Contents/MacOS/BugsplatReporter", di);
            }
            catch
            {
            }

            Process proc = new Process();
            try
            {
                string strDiagRpt = Path.Combine(GetDiagnosticReportsDirectory(), m_strAppName);

                string strCommand = String.Format(" --c {0} --a \"{1}\" --v \"{2}\" --f \"{3}\"", m_strDatabase, m_strAppName, m_strVersion, strDiagRpt);

                // Files are checked at crash time, so entries that are empty or no longer on disk
                // are skipped. For example, one existing file /tmp/a.log adds ` --x "/tmp/a.log"`
                // before --q.
                foreach (string item in m_additionalFiles)
                {
                    if (!String.IsNullOrEmpty(item) && File.Exists(item) )
                    {
                        strCommand += String.Format(" --x \"{0}\"", item);
                    }
                }

                strCommand += " --q";
                proc.StartInfo.FileName = BugsplatExePath;
                proc.StartInfo.Arguments = strCommand;
                proc.Start();
            }
            catch (Exception)
            {

            }
        }


        static string m_strDatabase = "";
        static string m_strAppName = "";
        static string m_strVersion = "";

        /// <summary>
        /// A static list shared by all instances; only addAdditionalFiles adds to it.
        /// </summary>
        static private List<string> m_additionalFiles = new List<string>();

    }
}
