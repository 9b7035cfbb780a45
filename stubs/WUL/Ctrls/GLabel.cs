// Stands for WUL.Ctrls.GLabel and its kin (GSkinLabel, GLinkLabel, Trigger): self-drawn text labels with auto height, tool tips and links.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    [Flags]
    public enum TriggerKind
    {
        Set = 1,
        Reverse = 2,
    }

    // A property script kept with a label; the label stores it and does not run it.
    public class Trigger
    {
        public Trigger(TriggerKind kind, string target, string script)
        {
            Kind = kind;
            Target = target;
            Script = script;
        }

        public TriggerKind Kind { get; private set; }
        public string Target { get; private set; }
        public string Script { get; private set; }
    }

    public class GControlToolTipEventArgs : CancelEventArgs
    {
        public GControlToolTipEventArgs(string text, Point position, Size size)
        {
            Text = text;
            Position = position;
            Size = size;
        }

        public string Text { get; private set; }
        // Screen position of the tip's top-left corner.
        public Point Position { get; set; }
        public Size Size { get; set; }
    }

    public delegate void GControlToolTipHandler(object sender, GControlToolTipEventArgs e);

    public class GLabel : GControl
    {
        static readonly ToolTip autoTips = new ToolTip();

        readonly List<Trigger> triggers = new List<Trigger>();
        ContentAlignment textAlign = ContentAlignment.TopLeft;
        bool autoHeight;
        bool wordWrap = true;
        bool fitting;

        public GLabel()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            Pressable = false;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        public event GControlToolTipHandler GetToolTip;

        public ContentAlignment TextAlign
        {
            get { return textAlign; }
            set { textAlign = value; Invalidate(); }
        }

        // Height follows the wrapped text at the current width (within MinimumSize/MaximumSize).
        public bool AutoHeight
        {
            get { return autoHeight; }
            set { autoHeight = value; FitHeight(); }
        }

        public bool AutoEllipsis { get; set; }

        public bool WordWrap
        {
            get { return wordWrap; }
            set { wordWrap = value; FitHeight(); Invalidate(); }
        }

        // Shows the whole text as a tip when it does not fit.
        public bool AutoToolTip { get; set; }

        public TextEffect TextEffect { get; set; }

        public TextRenderingHint TextRenderingHint { get; set; }

        public List<Trigger> Triggers
        {
            get { return triggers; }
        }

        protected virtual string DisplayText
        {
            get { return Text ?? ""; }
        }

        protected TextFormatFlags TextFlags
        {
            get { return SkinText.Flags(textAlign, wordWrap, AutoEllipsis); }
        }

        protected Rectangle TextRectangle
        {
            get { return new Rectangle(Padding.Left, Padding.Top, Math.Max(0, Width - Padding.Horizontal), Math.Max(0, Height - Padding.Vertical)); }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size s = autoHeight && wordWrap && MaximumSize.Width > 0
                ? TextRenderer.MeasureText(DisplayText, Font, new Size(Math.Max(1, MaximumSize.Width - Padding.Horizontal), int.MaxValue), TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak)
                : TextRenderer.MeasureText(DisplayText, Font);
            return new Size(s.Width + Padding.Horizontal, s.Height + Padding.Vertical);
        }

        void FitHeight()
        {
            if (!autoHeight || fitting)
                return;
            int width = Math.Max(1, Width - Padding.Horizontal);
            TextFormatFlags flags = TextFormatFlags.NoPrefix | (wordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine);
            Size s = TextRenderer.MeasureText(DisplayText.Length == 0 ? " " : DisplayText, Font, new Size(width, int.MaxValue), flags);
            int h = s.Height + Padding.Vertical;
            if (MaximumSize.Height > 0)
                h = Math.Min(h, MaximumSize.Height);
            h = Math.Max(h, MinimumSize.Height);
            fitting = true;
            try
            {
                if (Height != h)
                    Height = h;
            }
            finally
            {
                fitting = false;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeight();
            if (AutoSize && Parent != null)
                Parent.PerformLayout(this, "Text");
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitHeight();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitHeight();
        }

        protected override void OnPaintText(SkinPaintEventArgs e)
        {
            Color color = Enabled ? ForeColor : SystemColors.GrayText;
            Color shadow = TextEffect == TextEffect.Shadow ? Color.FromArgb(96, Color.Black) : Color.Empty;
            if (TextRenderingHint != TextRenderingHint.SystemDefault)
                e.Graphics.TextRenderingHint = TextRenderingHint;
            SkinText.Draw(e.Graphics, DisplayText, Font, TextRectangle, color, shadow, TextFlags);
        }

        bool TextFits()
        {
            Size s = TextRenderer.MeasureText(DisplayText, Font, TextRectangle.Size, TextFlags & ~TextFormatFlags.EndEllipsis);
            return s.Width <= TextRectangle.Width && s.Height <= TextRectangle.Height;
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if (!AutoToolTip && GetToolTip == null)
                return;
            if (string.IsNullOrEmpty(DisplayText) || TextFits())
                return;
            Point pos = PointToScreen(new Point(0, Height));
            GControlToolTipEventArgs args = new GControlToolTipEventArgs(DisplayText, pos, TextRenderer.MeasureText(DisplayText, Font));
            GetToolTip?.Invoke(this, args);
            if (args.Cancel)
                return;
            Point local = PointToClient(args.Position);
            autoTips.Show(args.Text, this, local.X, local.Y, 5000);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            autoTips.Hide(this);
            base.OnMouseLeave(e);
        }
    }

    public class GSkinLabel : GLabel
    {
    }

    public class GLinkLabelLinkClickedEventArgs : EventArgs
    {
        public GLinkLabelLinkClickedEventArgs(GLinkLabel.Link link)
        {
            Link = link;
        }

        public GLinkLabel.Link Link { get; private set; }
    }

    public delegate void GLinkLabelLinkClickedEventHandler(object sender, GLinkLabelLinkClickedEventArgs e);

    // A label whose text (or parts of it, by Links) can be clicked.
    public class GLinkLabel : GLabel
    {
        public class Link
        {
            public Link(int start, int length)
            {
                Start = start;
                Length = length;
            }

            public int Start { get; set; }
            public int Length { get; set; }
            internal bool Visited { get; set; }
            internal GLinkLabel Owner { get; set; }

            // The part of the label's text this link covers.
            public string Text
            {
                get
                {
                    string t = Owner == null ? "" : Owner.Text ?? "";
                    int start = Math.Min(Start, t.Length);
                    return t.Substring(start, Math.Max(0, Math.Min(Length, t.Length - start)));
                }
            }
        }

        public class LinkCollection : List<Link>
        {
            readonly GLinkLabel owner;

            internal LinkCollection(GLinkLabel owner)
            {
                this.owner = owner;
            }

            public new void Add(Link link)
            {
                link.Owner = owner;
                base.Add(link);
                owner.Invalidate();
            }

            public new void Clear()
            {
                base.Clear();
                owner.Invalidate();
            }
        }

        readonly LinkCollection links;
        Link hotLink;

        public GLinkLabel()
        {
            links = new LinkCollection(this);
            LinkColor = Color.FromArgb(0, 0, 255);
            ActiveLinkColor = Color.Red;
            VisitedLinkColor = Color.FromArgb(128, 0, 128);
            LinkBehavior = LinkBehavior.SystemDefault;
            Pressable = true;
            SetStyle(ControlStyles.Selectable, true);
        }

        public event GLinkLabelLinkClickedEventHandler LinkClicked;

        public Color LinkColor { get; set; }
        public Color ActiveLinkColor { get; set; }
        public Color VisitedLinkColor { get; set; }
        public LinkBehavior LinkBehavior { get; set; }
        public bool UseCompatibleTextRendering { get; set; }

        // With no links added, the whole text is one link.
        public LinkCollection Links
        {
            get { return links; }
        }

        IEnumerable<Link> ActiveLinks()
        {
            if (links.Count > 0)
                return links;
            Link whole = new Link(0, (Text ?? "").Length) { Owner = this };
            return new[] { whole };
        }

        Region[] LinkRegions(System.Drawing.Graphics g, Link[] list, StringFormat format)
        {
            string text = Text ?? "";
            List<CharacterRange> ranges = new List<CharacterRange>();
            foreach (Link l in list)
            {
                int start = Math.Min(l.Start, text.Length);
                ranges.Add(new CharacterRange(start, Math.Max(0, Math.Min(l.Length, text.Length - start))));
            }
            Region[] result = new Region[list.Length];
            for (int i = 0; i < list.Length; i += 32)
            {
                format.SetMeasurableCharacterRanges(ranges.GetRange(i, Math.Min(32, list.Length - i)).ToArray());
                Region[] part = g.MeasureCharacterRanges(text, Font, TextRectangle, format);
                Array.Copy(part, 0, result, i, part.Length);
            }
            return result;
        }

        Link LinkAt(Point pt)
        {
            Link[] list = new List<Link>(ActiveLinks()).ToArray();
            if (list.Length == 0 || string.IsNullOrEmpty(Text))
                return null;
            using (System.Drawing.Graphics g = CreateGraphics())
            using (StringFormat format = LinkFormat())
            {
                Region[] regions = LinkRegions(g, list, format);
                for (int i = 0; i < list.Length; i++)
                    if (regions[i].IsVisible(pt))
                        return list[i];
            }
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Link l = LinkAt(e.Location);
            Cursor = l != null ? Cursors.Hand : Cursors.Default;
            if (l != hotLink)
            {
                hotLink = l;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hotLink = null;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Link l = LinkAt(e.Location);
            if (l == null)
                return;
            l.Visited = true;
            Invalidate();
            OnLinkClicked(new GLinkLabelLinkClickedEventArgs(l));
        }

        protected virtual void OnLinkClicked(GLinkLabelLinkClickedEventArgs e)
        {
            LinkClicked?.Invoke(this, e);
        }

        StringFormat LinkFormat()
        {
            StringFormat format = new StringFormat();
            int a = (int)TextAlign;
            format.Alignment = (a & 0x111) != 0 ? StringAlignment.Near : (a & 0x222) != 0 ? StringAlignment.Center : StringAlignment.Far;
            format.LineAlignment = a <= 0x4 ? StringAlignment.Near : a <= 0x40 ? StringAlignment.Center : StringAlignment.Far;
            if (!WordWrap)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            return format;
        }

        // Plain text first (when only parts are links), then each link in its colour, clipped to its own characters.
        protected override void OnPaintText(SkinPaintEventArgs e)
        {
            string text = Text ?? "";
            if (text.Length == 0)
                return;
            System.Drawing.Graphics g = e.Graphics;
            Link[] list = new List<Link>(ActiveLinks()).ToArray();
            using (StringFormat format = LinkFormat())
            {
                if (links.Count > 0)
                    using (SolidBrush brush = new SolidBrush(ForeColor))
                        g.DrawString(text, Font, brush, TextRectangle, format);
                Region[] regions = LinkRegions(g, list, format);
                for (int i = 0; i < list.Length; i++)
                {
                    Link l = list[i];
                    Color c = l == hotLink ? ActiveLinkColor : l.Visited ? VisitedLinkColor : LinkColor;
                    bool underline = LinkBehavior != LinkBehavior.NeverUnderline && (LinkBehavior != LinkBehavior.HoverUnderline || l == hotLink);
                    System.Drawing.Drawing2D.GraphicsState state = g.Save();
                    g.SetClip(regions[i], System.Drawing.Drawing2D.CombineMode.Intersect);
                    using (Font f = new Font(Font, underline ? Font.Style | FontStyle.Underline : Font.Style))
                    using (SolidBrush brush = new SolidBrush(c))
                        g.DrawString(text, f, brush, TextRectangle, format);
                    g.Restore(state);
                }
            }
        }
    }
}
