// Stands for the UI library's list event arguments, delegates and enums (item select/check, list-box check, owner-drawn items).
using System;
using System.Drawing;
using WUL.Forms;

namespace WUL.Ctrls
{
    public enum ListViewGridLines
    {
        None,
        Horizontal,
        Vertical,
        Both,
    }

    public class GCustomListSelectItemEventArgs : EventArgs
    {
        public GCustomListSelectItemEventArgs(int index, GCustomListItem item, bool newState)
        {
            Item = item;
            Index = index;
            NewState = newState;
        }

        public GCustomListItem Item { get; private set; }

        public int Index { get; private set; }

        // The item's new selected (or owner-focused) state.
        public bool NewState { get; private set; }
    }

    public delegate void GCustomListSelectItemHandler(object sender, GCustomListSelectItemEventArgs e);

    public class GCustomListItemCheckEventArgs : EventArgs
    {
        public GCustomListItemCheckEventArgs(GCustomListItem item, int index, bool newValue)
        {
            Item = item;
            Index = index;
            NewValue = newValue;
        }

        public GCustomListItem Item { get; private set; }

        public int Index { get; private set; }

        public bool NewValue { get; private set; }
    }

    public delegate void GCustomListItemCheckEventHandler(object sender, GCustomListItemCheckEventArgs e);

    public class GListBoxItemCheckedEventArgs : EventArgs
    {
        public GListBoxItemCheckedEventArgs(int index, bool isChecked)
        {
            Index = index;
            Checked = isChecked;
        }

        public int Index { get; private set; }

        public bool Checked { get; private set; }
    }

    public delegate void GListBoxItemCheckedEventHandler(object sender, GListBoxItemCheckedEventArgs e);

    // One owner-drawn item: where and with what to draw it; DrawDefault asks the owner to draw the text itself.
    public class SkinDrawItemEventArgs : EventArgs
    {
        WinGraphics winGraphics;

        public SkinDrawItemEventArgs(System.Drawing.Graphics graphics, object item, int index, Rectangle bounds, Font font, Color foreColor, Color backColor)
        {
            Graphics = graphics;
            Item = item;
            Index = index;
            Bounds = bounds;
            Font = font;
            ForeColor = foreColor;
            BackColor = backColor;
            DrawDefault = true;
        }

        public System.Drawing.Graphics Graphics { get; private set; }

        public object Item { get; private set; }

        public int Index { get; private set; }

        public Rectangle Bounds { get; private set; }

        public Font Font { get; private set; }

        public Color ForeColor { get; set; }

        public Color BackColor { get; set; }

        public bool DrawDefault { get; set; }

        public WinGraphics WinGraphics
        {
            get
            {
                if (winGraphics == null)
                    winGraphics = new WinGraphics(Graphics);
                return winGraphics;
            }
        }

        // The device context to make GDI pens for.
        public IDeviceContext DC
        {
            get { return WinGraphics; }
        }
    }

    public delegate void SkinDrawItemEventHandler(object sender, SkinDrawItemEventArgs e);
}
