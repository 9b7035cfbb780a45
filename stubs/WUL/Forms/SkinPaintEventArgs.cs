// Stands for the UI library's skin paint arguments: the Graphics of one paint pass plus a small GDI text/line wrapper.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Forms
{
    using Graphics = System.Drawing.Graphics;

    public delegate void SkinPaintEventHandler(object sender, SkinPaintEventArgs e);

    public class SkinPaintEventArgs : PaintEventArgs
    {
        WinGraphics winGraphics;

        public SkinPaintEventArgs(Graphics graphics, Rectangle clipRect)
            : base(graphics, clipRect)
        {
        }

        public WinGraphics WinGraphics
        {
            get
            {
                if (winGraphics == null)
                    winGraphics = new WinGraphics(Graphics);
                return winGraphics;
            }
        }
    }

    // GDI-style drawing on a Graphics: text in one colour and lines; also an IDeviceContext for TextRenderer.
    public class WinGraphics : IDeviceContext
    {
        readonly Graphics graphics;

        public WinGraphics(Graphics graphics)
        {
            this.graphics = graphics;
        }

        public Graphics Graphics
        {
            get { return graphics; }
        }

        public void DrawString(string text, Font font, Point location, Color color)
        {
            TextRenderer.DrawText(graphics, text, font, location, color);
        }

        public void DrawString(string text, Font font, Rectangle bounds, Color color, TextFormatFlags flags)
        {
            TextRenderer.DrawText(graphics, text, font, bounds, color, flags);
        }

        public void DrawLine(Pen pen, Point from, Point to)
        {
            graphics.DrawLine(pen, from, to);
        }

        public IntPtr GetHdc()
        {
            return graphics.GetHdc();
        }

        public void ReleaseHdc()
        {
            graphics.ReleaseHdc();
        }

        public void Dispose()
        {
        }
    }
}
