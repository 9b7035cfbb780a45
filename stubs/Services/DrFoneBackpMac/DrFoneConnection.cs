// Stands for the host's native DrFoneConnection framework, which 009 loads with dlopen (DrFoneConKit) and reaches
// through its ModuleURLManager binding (the stand-in Objective-C runtime in stubs/MacOS routes the messages here).
// Its values (SupportURL, ConnectDeviceFailedURL, PID, ProductVersionString, ...) come from the framework's shared
// preferences file, ~/Library/Preferences/com.syromex.mac-drfoneframe.plist (the file DrFoneConKit.getClientID
// reads). Where that file lacks a key, the framework's own link settings answer (SupportURL, ConnectDeviceFailedURL:
// the field below, addresses on an example domain); any other key answers nil. A buy click opens the licence
// stand-in's purchase window, which sells nothing.
// The suite's other modules (ModuleCommon) are host programs that are not here: launching or downloading one fails,
// and each request is recorded in the stand-ins' log (modules.log).
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Foundation;
using Syromex.AppFramework.Foundation;

namespace StandIns.Frameworks.DrFoneConnection
{
    [Register("ModuleURLManager", false)]
    public class ModuleURLManager : NSObject
    {
        static readonly Dictionary<string, string> links = new Dictionary<string, string>
        {
            { "SupportURL", "https://support.example.com/" },
            { "ConnectDeviceFailedURL", "https://support.example.com/connect-device-failed" },
        };

        public static string PreferencesPath
        {
            get
            {
                string home = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                return Path.Combine(home, "Library", "Preferences", "com.syromex.mac-drfoneframe.plist");
            }
        }

        [Export("objectForKey:")]
        public NSString ObjectForKey(NSString key)
        {
            NSDictionary preferences = NSDictionary.FromFile(PreferencesPath);
            NSString value = preferences == null ? null : preferences.ObjectForKey(key) as NSString;
            string link;
            return value == null && links.TryGetValue((string)key, out link) ? new NSString(link) : value;
        }

        [Export("buyClickedFuctionID:buyType:")]
        public void BuyClicked(NSString functionId, int buyType)
        {
            Form owner = Form.ActiveForm;
            WAF.ShowPurchaseForm(owner == null ? IntPtr.Zero : owner.Handle, (string)functionId, true, false, null);
        }
    }

    [Register("ModuleCommon", false)]
    public class ModuleCommon : NSObject
    {
        [Export("launchAppWithFunctionId:")]
        public static bool Launch(int functionId)
        {
            StandIns.ServiceLog.Write("modules", "launch {0}: not installed", functionId);
            return false;
        }

        [Export("downloadAppWithFunctionId:")]
        public static bool Download(int functionId)
        {
            StandIns.ServiceLog.Write("modules", "download {0}: no download server", functionId);
            return false;
        }
    }
}
