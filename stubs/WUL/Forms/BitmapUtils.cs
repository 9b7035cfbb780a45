// Stands for WUL.Forms.BitmapUtils, the UI library's bitmap helpers: the address of a row of a locked bitmap.
using System;
using System.Drawing.Imaging;

namespace WUL.Forms
{
    public static class BitmapUtils
    {
        public static IntPtr ScanLine(BitmapData data, int y)
        {
            return new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride);
        }
    }
}
