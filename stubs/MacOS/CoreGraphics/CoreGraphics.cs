// Stands for Xamarin.Mac's CoreGraphics: rectangles, sizes and bitmap images (held as System.Drawing bitmaps).
using System;
using System.Drawing;

namespace CoreGraphics
{
    public struct CGSize
    {
        public CGSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct CGRect
    {
        public CGRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class CGImage
    {
        readonly Bitmap bitmap;

        public CGImage(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        // A GDI+ bitmap handle, as Image.FromHbitmap takes it.
        public IntPtr Handle
        {
            get { return bitmap.GetHbitmap(); }
        }
    }
}
