// Stand-in for the maker's ZALRELIN.Common library (not in the repo): settings for the embedded
// web browser (the Internet Explorer version it should act as, kept in the registry).
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace ZALRELIN.Common
{
    public static class WebBrowserHelper
    {
        /// <summary>The major version of the installed Internet Explorer; 0 when there is none.</summary>
        public static int GetBrowserVersion()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
            {
                if (key == null)
                    return 0;
                string version = (key.GetValue("svcVersion") ?? key.GetValue("Version")) as string;
                int major;
                return version != null && int.TryParse(version.Split('.')[0], out major) ? major : 0;
            }
        }

        /// <summary>
        /// Makes the browser control of this program act as the given Internet Explorer version
        /// (7 and up; lower versions change nothing).
        /// </summary>
        public static void SetWebBrowserFeatures(int ieVersion)
        {
            if (ieVersion < 7)
                return;
            string exe = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
                key.SetValue(exe, ieVersion * 1000 + 1, RegistryValueKind.DWord);
        }
    }
}
