// Stands for Xamarin.Mac's Foundation.NSUserDefaults: the program's saved preferences.
// They are read from the property list <Library>/Preferences/<bundle identifier>.plist (Library as NSSearchPath
// gives it).
using System;
using System.IO;

namespace Foundation
{
    public class NSUserDefaults : NSObject
    {
        static NSUserDefaults standard;
        readonly string path;

        NSUserDefaults(string path)
        {
            this.path = path;
        }

        public static NSUserDefaults StandardUserDefaults
        {
            get
            {
                if (standard == null)
                {
                    NSObject id = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleIdentifier");
                    string library = NSSearchPath.GetDirectories(NSSearchPathDirectory.LibraryDirectory, NSSearchPathDomain.User, true)[0];
                    string name = id != null ? id.ToString() : AppDomain.CurrentDomain.FriendlyName;
                    standard = new NSUserDefaults(Path.Combine(library, "Preferences", name + ".plist"));
                }
                return standard;
            }
        }

        // Null when the key was never saved.
        public string StringForKey(string defaultName)
        {
            NSDictionary store = NSDictionary.FromFile(path);
            NSObject value = store == null ? null : store.ObjectForKey(new NSString(defaultName));
            return value == null ? null : value.ToString();
        }
    }
}
