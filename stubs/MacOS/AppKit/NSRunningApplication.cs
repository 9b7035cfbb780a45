// Stands for Xamarin.Mac's AppKit.NSRunningApplication: the running processes of an app.
// On Linux an app is found by the last part of its bundle identifier as process name ("com.apple.iTunes" -> "iTunes").
using System.Diagnostics;
using System.Linq;
using Foundation;

namespace AppKit
{
    public class NSRunningApplication : NSObject
    {
        readonly Process process;

        NSRunningApplication(Process process)
        {
            this.process = process;
        }

        public static NSRunningApplication[] GetRunningApplications(string bundleIdentifier)
        {
            string name = bundleIdentifier.Substring(bundleIdentifier.LastIndexOf('.') + 1);
            return Process.GetProcessesByName(name).Select(p => new NSRunningApplication(p)).ToArray();
        }

        // Asks the app to quit: its main window is closed.
        public bool Terminate()
        {
            return process.CloseMainWindow();
        }

        public bool ForceTerminate()
        {
            process.Kill();
            return true;
        }
    }
}
