/*
 * Starts crash reporting and exposes a few static hooks. InitBugSplat loads the native framework
 * from the bundle's Frameworks folder, creates one BugSplat reporter and attaches a
 * MyBugSplatDelegate built from the same database, app name and version. It then starts the
 * bundled reporter executable in quiet mode, pointed at the diagnostic reports folder. gBugSplat
 * and myBugSplatDelegate are assigned only when the framework loads, so addAdditionalFile does
 * nothing until InitBugSplat has succeeded.
 */
namespace SyroMex.DrFoneBackpMac
{
    using Foundation;

    using System;
    using ObjCRuntime;
    using System.IO;
    using System.Diagnostics;

	public class DrFoneBugSplat
    {
        static bool LoadFramework(string frameworkName)
        {
            // Goes two directories up from the app domain base directory and dlopens
            // Frameworks/<name>.framework/<name> beneath it with mode 0. A non-null handle counts
            // as success.
            DirectoryInfo direInfo = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).ToString());
            IntPtr bugsplatDl = Dlfcn.dlopen(String.Format("{0}/Frameworks/{1}.framework/{2}", direInfo, frameworkName, frameworkName), 0);
            return IntPtr.Zero != bugsplatDl;
        }

        static BugSplat gBugSplat = null;
        static MyBugSplatDelegate myBugSplatDelegate = null;

        public static void InitBugSplat(string dataStr, string nameStr, string verStr)
        {
            NSString database = new NSString(dataStr);
            NSString appName = new NSString(nameStr);
            NSString version = new NSString(verStr);

            if (LoadFramework(@"BugSplat"))
            {
                gBugSplat = new BugSplat(database, appName, version);
                // Sets suppressReply to false on the reporter before the delegate is attached.
                gBugSplat.setSuppressReply(false);

                // Each NSString is converted back to a string so the delegate's static fields hold
                // the same values that the native reporter received.
                myBugSplatDelegate = new MyBugSplatDelegate((string)database, (string)appName, (string)version);
                gBugSplat.Delegate = myBugSplatDelegate;



                // If building the path throws, this stays empty; Process.Start then fails, and the
                // catch below absorbs the error.
                string BugsplatExePath = "";
                try
                {
                    DirectoryInfo di = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).ToString());
                    BugsplatExePath = String.Format("{0}/Frameworks/Bugsplat.framework/Versions/A/BugsplatReporter.app/Contents/MacOS/BugsplatReporter", di);
                }
                catch
                {
                }

               

                Process proc = new Process();
                try
                {
                    string strDiagRpt = Path.Combine(MyBugSplatDelegate.GetDiagnosticReportsDirectory(), (string)appName);

                    // For example, database db, app App and version 1.0 give ` --c db --a "App"
                    // --v "1.0" --f "<reports>/App" --q`. No --x file arguments are added here,
                    // unlike in the delegate's crash path.
                    string strCommand = String.Format(" --c {0} --a \"{1}\" --v \"{2}\" --f \"{3}\"", database, appName, version, strDiagRpt);


                    strCommand += " --q";
                    proc.StartInfo.FileName = BugsplatExePath;
                    proc.StartInfo.Arguments = strCommand;
                    proc.Start();
                }
                catch (Exception)
                {
                    
                }
            }
        }

        public static void addAdditionalFile(string filename) {
            if (null != gBugSplat) {
                // The file goes both to the native reporter and to the delegate's static list, so
                // it is passed again as --x when the delegate launches the reporter.
                gBugSplat.addAdditionalFile(new NSString(filename)); 
                myBugSplatDelegate.addAdditionalFiles(filename);
            }
        }

        public static void testCrash() {
            NSString f = (NSString)"fff";
            // Schedules demo: on an NSString after 10 seconds on the run loop. NSString has no
            // such method, so the native side raises an exception, which lets the crash path be
            // exercised.
            f.PerformSelector(new Selector("demo:"), new NSString("hello world"), 10);
        }

	}
}
