/*
 * Static facade over a native connection framework plus a few system queries. WAFKitInstance
 * dlopens the DrFoneConnection framework on demand and creates a single ModuleURLManager.
 * ObjectForKey, BuyClickedFuctionID, getAppVersion and getAppPid call through that manager.
 * launchAppWithFunctionId and launchOldBakWithPath read it only to get the framework loaded before
 * they call ModuleCommon class methods. The remaining helpers choose a UI language from the user's
 * preferred languages, read a client ID from user defaults or a preferences plist, and report free
 * disk space.
 */
namespace SyroMex.DrFoneBackpMac
{
	using ObjCRuntime;
	using Foundation;
    using System;
    using System.IO;


	public class DrFoneConKit
    {
        /// <summary>
        /// Holds the one manager instance, created on first successful access.
        /// </summary>
        static ModuleURLManager gModuleManager = null;

        static bool LoadFramework(string frameworkName)
        {
            DirectoryInfo direInfo = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).ToString());
            IntPtr bugsplatDl = Dlfcn.dlopen(String.Format("{0}/Frameworks/{1}.framework/{2}", direInfo, frameworkName, frameworkName), 0);
            return IntPtr.Zero != bugsplatDl;
        }

        static ModuleURLManager WAFKitInstance
        {
            get
            {

                // LoadFramework runs only while no manager exists, so a failed load leaves this
                // null and the next access tries again.
                if (null == gModuleManager && LoadFramework(connectionFrameworkName())) {
                     gModuleManager = new ModuleURLManager();

                }
                return gModuleManager;
            }
        }

        static string connectionFrameworkName()
        {
            return "DrFoneConnection";
        }

        public static string ObjectForKey(string keyStr)
        {
            NSString keyNStr = new NSString(keyStr);
            NSString retNStr = WAFKitInstance.objectForKey(keyNStr);
            return (string)retNStr;
        }

        public static void BuyClickedFuctionID(string strFunctionID, int bType)
        {
            NSString funIDNStr = new NSString(strFunctionID);
            // The int is cast to BuyClickedType without a range check and is sent to native code
            // as an int.
            WAFKitInstance.buyClickedFuctionID(funIDNStr, (BuyClickedType)bType);
        }


        public static bool launchAppWithFunctionId(FunctionModuleID funId)
        {
            // The property is read for its side effect of loading the connection framework, which
            // must happen before the ModuleCommon class is messaged.
            var retInstance = WAFKitInstance;
            // The module is launched first; only if that returns false is a download attempted,
            // and the download's result is returned.
            bool ret = ModuleCommon.launchAppWithFunctionId(funId);
            if (ret == false) {
                ret = ModuleCommon.downloadAppWithFunctionId(funId);
            }
            return ret;
        }

        public static bool launchOldBakWithPath(string backPath)
        {
            //in case of recover by old user backups
            if (!Directory.Exists(backPath))
                return false;

            // The backup is exposed through a symbolic link at this fixed path. Any existing entry
            // is removed first so the link can be created again for a new backPath.
            string tmpName = "/tmp/drfoneoldbackup";
            if (Directory.Exists(tmpName)) {
                Directory.Delete(tmpName);
            }

            NSString pathValue = new NSString(tmpName);
            //create another single layer directory and set the symbolic
            NSError error;
            // The NSError is not inspected. Success is judged by the Directory.Exists check below,
            // which follows the link to backPath.
            NSFileManager.DefaultManager.CreateSymbolicLink(tmpName, backPath, out error);

            //create failed
            if (!Directory.Exists(tmpName))
                return false;

            var retInstance = WAFKitInstance;
            // A null path means the backup-restore module could not be located, and this is
            // reported as false.
            var moduleAppPath = ModuleCommon.moduleAppPathWithFunctionId(FunctionModuleID.kFunctionModuleID_BackupRestore);
            if (moduleAppPath == null)
            {
                return false;
            }

            // Points at the executable inside the module's app bundle rather than the bundle
            // itself.
            moduleAppPath = moduleAppPath.AppendPathComponent(new NSString("Contents/MacOS/dr.fone-Recover"));


            NSTask task = new NSTask();
            task.LaunchPath = (string)moduleAppPath;
            // The recover tool receives the key backuppath followed by the link path, not the
            // original backPath.
            string[] temp = new string[]{"backuppath",tmpName};
            task.Arguments = temp;
         
            // Launch does not wait for the task, so true means only that the process was started.
            task.Launch();

            return true;
        }
        

        public static string getSystemLan()
        {
            string curLan = "";


            // Entries are matched as prefixes of each preferred language in list order. For
            // example, pt-BR gives pt and zh-Hant-TW gives zh-Hant, while sv matches nothing and
            // the next preferred language is tried.
            string[] SupportLanArray = new string[] 
       { "en", "fr", "de", "it","nl","pt","ar","es","zh-Hans","zh-Hant","ja","ko"};
            int i = 0;
            for (i = 0; i < NSLocale.PreferredLanguages.Length; ++i)
            {
                string curPreferLan = NSLocale.PreferredLanguages[i];
                // An empty or null preferred entry stops the search at once with en, even if later
                // entries would match.
                if (null == curPreferLan || curPreferLan.Length <= 0)
                {
                    return "en";
                }
                //check the current language is support 
                for (int nLanCompare = 0; nLanCompare < SupportLanArray.Length; ++nLanCompare)
                {
                    if (curPreferLan.StartsWith(SupportLanArray[nLanCompare]))
                    {
                        curLan = SupportLanArray[nLanCompare];
                        break;
                    }
                }
                if (null != curLan && curLan.Length > 0)
                    break;

            }
            // If no preferred language matches any supported prefix, the result falls back to en.
            if (null == curLan || curLan.Length <= 0)
            {
                curLan = "en";
            }

            return curLan;
        }


        public static string getClientID() {
            // When the main bundle's ModuleID equals the main identifier, the ID comes from this
            // process's user defaults. Otherwise it is read from another preferences plist under
            // the parent of the ApplicationData folder.
            if (NSBundle.MainBundle.ObjectForInfoDictionary("ModuleID").ToString().CompareTo("com.syromex.drfonemac.main") == 0) {
                return NSUserDefaults.StandardUserDefaults.StringForKey("ClientID");
            } else {
                var nkey = new NSString("ClientID");
                string user = System.IO.Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                string plistPath = string.Format("{0}/Library/Preferences/com.syromex.mac-drfoneframe.plist", user);
                if (File.Exists(plistPath)) {
                    return NSDictionary.FromFile(plistPath).ObjectForKey(nkey).ToString();
                }
                else {
                    // Returns an empty string, not null, when that plist is missing.
                    return String.Empty;
                }
            }

       }

        public static string getAppVersion() {
            // Both of these lookups go through the manager's objectForKey:.
            return ObjectForKey("ProductVersionString");
        }
 
        public static string getAppPid() {
            return ObjectForKey("PID");    
        }

        public static ulong getDiskFreeSize(string getPath) {
            // A null or empty path returns 0 without touching the file system.
            if (String.IsNullOrEmpty(getPath))
            {
                return 0;
            }
            var dic = NSFileManager.DefaultManager.GetFileSystemAttributes(getPath);
            // FreeSize is the free-space figure from the file-system attributes of the volume that
            // holds getPath.
            return dic.FreeSize;
        }
	}
}
