using System;
using System.IO;
using System.Diagnostics;

namespace IxtaDor
{
	/// <summary>
	/// Itunes install location information.
	/// </summary>
	public class ItunesInstallInfo
	{
        /// <summary>
        /// Itunes的文件是Applications
        /// </summary>
        /// <returns></returns>
        public static string GetiTunesDirName()
        {
            return "Applications";
        }

        /// <summary>
        /// 获取Apple Computer文件夹路径
        /// </summary>
        /// <returns></returns>
        private static string GetAppleComputerDirPath()
        {
            // Parent of the roaming AppData folder, so "Local" below resolves to the per-user
            // local AppData root.
            string parDir = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            string iTuneDir = GetiTunesDirName();
            // The {0} slot takes the package folder name from GetiTunesDirName; the result points
            // into the packaged app's redirected roaming cache.
            string tempDir = @"Local\Packages\{0}\LocalCache\Roaming\Apple Computer";
            string appleDir = Path.Combine(parDir, string.Format(tempDir, iTuneDir));
            // A missing folder is only traced, never created; callers always get the path back and
            // must check existence themselves.
            if (!Directory.Exists(appleDir))
            {
                Trace.WriteLine("<GetApplePreferencesDirPath> Path does't exist: " + appleDir);
            }
            return appleDir;
        }

		/// <summary>
		/// Path to the Preferences folder inside the Apple Computer folder.
		/// </summary>
		/// <returns>Path to the Itunes preferences folder, whether or not it exists.</returns>
		public static string GetApplePreferencesDirPath()
		{
		    // Built on the Apple Computer path, so it is only as valid as that folder; the result
		    // is returned even when absent.
		    string prefDir = Path.Combine(GetAppleComputerDirPath(), "Preferences");
            if (!Directory.Exists(prefDir))
            {
                Trace.WriteLine("<GetApplePreferencesDirPath> Path does't exist: " + prefDir);
            }
            return prefDir;
		}

        /// <summary>
        /// 获取Itunes主目录
        /// </summary>
        /// <returns></returns>
	    public static string GetAppleiTunesDirPath()
	    {
            // Same rule as the preferences path: traced when missing, returned regardless.
            string itunesDir = Path.Combine(GetAppleComputerDirPath(), "iTunes");
            if (!Directory.Exists(itunesDir))
            {
                Trace.WriteLine("<GetApplePreferencesDirPath> Path does't exist: " + itunesDir);
            }
            return itunesDir;
	    }
	}
}
