// Stands for WUL.GDI.WindowsPen, the UI library's pen for drawing on a device context.
using System;
using System.Drawing;

namespace WUL.GDI
{
    public class WindowsPen : IDisposable
    {
        public WindowsPen(IDeviceContext dc, Color color)
        {
            DeviceContext = dc;
            Color = color;
            Pen = new Pen(color);
        }

        public IDeviceContext DeviceContext { get; private set; }

        public Color Color { get; private set; }

        // The GDI+ pen that draws with this colour.
        public Pen Pen { get; private set; }

        // Lets a pen be handed to drawing calls that take a GDI+ pen.
        public static implicit operator Pen(WindowsPen pen)
        {
            return pen.Pen;
        }

        public void Dispose()
        {
            Pen.Dispose();
        }
    }
}
