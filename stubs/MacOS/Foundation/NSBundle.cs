// Stands for Xamarin.Mac's Foundation.NSBundle: the program's bundle and its Info.plist.
// Info.plist sits in the folder above the program's folder (as Contents/Info.plist above Contents/MonoBundle on
// a Mac) or beside the program.
using System;
using System.IO;

namespace Foundation
{
    public class NSBundle : NSObject
    {
        static NSBundle mainBundle;
        readonly NSDictionary info;

        NSBundle(string programDir)
        {
            string inside = Path.Combine(programDir, "Info.plist");
            string above = Path.Combine(Path.GetDirectoryName(programDir.TrimEnd('/', '\\')), "Info.plist");
            info = NSDictionary.FromFile(File.Exists(above) ? above : inside);
        }

        public static NSBundle MainBundle
        {
            get
            {
                if (mainBundle == null)
                    mainBundle = new NSBundle(AppDomain.CurrentDomain.BaseDirectory);
                return mainBundle;
            }
        }

        // Null when the bundle has no Info.plist or the key is not in it.
        public NSObject ObjectForInfoDictionary(string key)
        {
            return info == null ? null : info.ObjectForKey(new NSString(key));
        }
    }
}
