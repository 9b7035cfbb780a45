// Stands for WUL.Forms.SkinUtils, the UI library's skin helpers: the screen's pixels per inch.
using System;

namespace WUL.Forms
{
    public static class SkinUtils
    {
        static int pixelsPerInch;

        public static int PixelsPerInch
        {
            get
            {
                if (pixelsPerInch == 0)
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                        pixelsPerInch = (int)Math.Round(g.DpiX);
                }
                return pixelsPerInch;
            }
        }
    }
}
