// Stands for Xamarin.Mac's AppKit.NSPasteboard: the general pasteboard is the desktop clipboard.
using System.Windows.Forms;
using Foundation;

namespace AppKit
{
    public class NSPasteboard : NSObject
    {
        public static readonly string NSPasteboardTypeString = "public.utf8-plain-text";

        public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard();

        /// <summary>
        /// Always returns 0, whereas AppKit returns the pasteboard's new change count.
        /// </summary>
        public long ClearContents()
        {
            Clipboard.Clear();
            return 0;
        }

        public bool SetStringForType(string str, string type)
        {
            if (string.IsNullOrEmpty(str))
                return false;
            Clipboard.SetText(str);
            return true;
        }
    }
}
