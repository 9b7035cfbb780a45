// Stands for the UI library's text/glyph enums and the text drawing its controls share.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Forms
{
    using Graphics = System.Drawing.Graphics;

    public enum TextGlyphRelation
    {
        Overlay,
        ImageBeforeText,
        TextBeforeImage,
        GlyphAboveText,
        TextAboveGlyph,
    }

    public enum TextEffect
    {
        None,
        Shadow,
    }

    public static class SkinText
    {
        public static TextFormatFlags Flags(ContentAlignment align, bool wordWrap, bool ellipsis)
        {
            TextFormatFlags f = TextFormatFlags.NoPrefix;
            switch (align)
            {
                case ContentAlignment.TopCenter: f |= TextFormatFlags.Top | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.TopRight: f |= TextFormatFlags.Top | TextFormatFlags.Right; break;
                case ContentAlignment.MiddleLeft: f |= TextFormatFlags.VerticalCenter | TextFormatFlags.Left; break;
                case ContentAlignment.MiddleCenter: f |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.MiddleRight: f |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right; break;
                case ContentAlignment.BottomLeft: f |= TextFormatFlags.Bottom | TextFormatFlags.Left; break;
                case ContentAlignment.BottomCenter: f |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.BottomRight: f |= TextFormatFlags.Bottom | TextFormatFlags.Right; break;
                default: f |= TextFormatFlags.Top | TextFormatFlags.Left; break;
            }
            if (wordWrap)
                f |= TextFormatFlags.WordBreak;
            else
                f |= TextFormatFlags.SingleLine;
            if (ellipsis)
                f |= TextFormatFlags.EndEllipsis;
            return f;
        }

        // Draws text in its colour, with a one-pixel shadow first when the shadow colour is set.
        public static void Draw(Graphics g, string text, Font font, Rectangle bounds, Color color, Color shadow, TextFormatFlags flags)
        {
            if (string.IsNullOrEmpty(text))
                return;
            if (!shadow.IsEmpty && shadow.A > 0)
            {
                Rectangle s = bounds;
                s.Offset(1, 1);
                TextRenderer.DrawText(g, text, font, s, shadow, flags);
            }
            TextRenderer.DrawText(g, text, font, bounds, color, flags);
        }
    }
}
