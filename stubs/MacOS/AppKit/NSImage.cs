// Stands for Xamarin.Mac's AppKit.NSImage: an image of a given size; file-type icons are blank placeholders.
using System.Drawing;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSImage : NSObject
    {
        public NSImage(CGSize size)
        {
            Size = size;
        }

        public CGSize Size { get; }

        public CGImage AsCGImage(ref CGRect proposedDestRect, NSObject referenceContext, NSDictionary hints)
        {
            return new CGImage(new Bitmap((int)proposedDestRect.Width, (int)proposedDestRect.Height));
        }
    }
}
