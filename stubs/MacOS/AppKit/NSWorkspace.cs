// Stands for Xamarin.Mac's AppKit.NSWorkspace (Finder and app launching): nothing is opened on this machine.
// Requests to show or open files and to launch apps are written to the trace log and answered false.
using System;
using System.Diagnostics;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    [Flags]
    public enum NSWorkspaceLaunchOptions
    {
        Hide = 0x00100000,
    }

    public class NSWorkspace : NSObject
    {
        public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

        public bool SelectFile(string fullPath, string rootFullPath)
        {
            Trace.WriteLine(string.Format("NSWorkspace.SelectFile {0} (not shown)", fullPath));
            return false;
        }

        public bool OpenFile(string fullPath)
        {
            Trace.WriteLine(string.Format("NSWorkspace.OpenFile {0} (not opened)", fullPath));
            return false;
        }

        public bool OpenFile(string fullPath, string appName)
        {
            Trace.WriteLine(string.Format("NSWorkspace.OpenFile {0} with {1} (not opened)", fullPath, appName));
            return false;
        }

        public bool LaunchApp(string bundleIdentifier, NSWorkspaceLaunchOptions options, NSAppleEventDescriptor descriptor, IntPtr identifier)
        {
            Trace.WriteLine(string.Format("NSWorkspace.LaunchApp {0} (not launched)", bundleIdentifier));
            return false;
        }

        // Icons are 32x32, the size the Finder gives by default.
        public NSImage IconForFileType(string fileType)
        {
            return new NSImage(new CGSize(32, 32));
        }
    }
}
