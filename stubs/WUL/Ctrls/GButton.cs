// Stands for WUL.Ctrls.GButton, the UI library's push/toggle button: click, dialog result, check groups, glyph and text.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Engine;
using WUL.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;
    using PushButtonState = System.Windows.Forms.VisualStyles.PushButtonState;

    public class GButton : GControl, IButtonControl
    {
        bool isChecked;
        bool isDefault;
        string glyphSkin;
        ContentAlignment contentLayout = ContentAlignment.MiddleCenter;
        TextGlyphRelation textGlyphRelation = TextGlyphRelation.ImageBeforeText;

        public GButton()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, true);
            SetStyle(ControlStyles.StandardDoubleClick, false);
            Spacing = 4;
        }

        public event EventHandler CheckedChanged;

        public DialogResult DialogResult { get; set; }

        // A checking button flips Checked on every click; in a group (GroupIndex != 0) a click only checks it.
        public bool AutoCheck { get; set; }

        // Buttons with the same non-zero GroupIndex under one parent are checked one at a time.
        public int GroupIndex { get; set; }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                if (value && GroupIndex != 0 && Parent != null)
                {
                    foreach (Control c in Parent.Controls)
                    {
                        GButton other = c as GButton;
                        if (other != null && other != this && other.GroupIndex == GroupIndex)
                            other.Checked = false;
                    }
                }
                Invalidate();
                OnCheckedChanged(EventArgs.Empty);
            }
        }

        public string GlyphSkin
        {
            get { return glyphSkin; }
            set { glyphSkin = value; Invalidate(); }
        }

        Image Glyph
        {
            get { return SkinEngine.GetImage(glyphSkin); }
        }

        // Paint the system button face instead of the back colour when no background skin is found.
        public bool UseSysBackground { get; set; }

        public Color ShadowColor { get; set; } = Color.Empty;

        public TextGlyphRelation TextGlyphRelation
        {
            get { return textGlyphRelation; }
            set { textGlyphRelation = value; Invalidate(); }
        }

        public ContentAlignment ContentLayout
        {
            get { return contentLayout; }
            set { contentLayout = value; Invalidate(); }
        }

        public int Spacing { get; set; }

        public bool WordWrap { get; set; }

        public bool AutoEllipsis { get; set; }

        public void NotifyDefault(bool value)
        {
            isDefault = value;
            Invalidate();
        }

        public void PerformClick()
        {
            if (CanSelect || (Enabled && Visible))
                OnClick(EventArgs.Empty);
        }

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheck)
                Checked = GroupIndex != 0 ? true : !Checked;
            Form form = FindForm();
            if (form != null && DialogResult != DialogResult.None)
                form.DialogResult = DialogResult;
            base.OnClick(e);
        }

        // Enter clicks as it goes down (so the Enter that closed something else does not click on its way up);
        // Space clicks as it comes up.
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                PerformClick();
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
                PerformClick();
            base.OnKeyUp(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Enter || keyData == Keys.Space || base.IsInputKey(keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                Pressed = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Pressed = false;
            base.OnMouseUp(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (AutoSize && Parent != null)
                Parent.PerformLayout(this, "Text");
            Invalidate();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size text = TextRenderer.MeasureText(Text ?? "", Font);
            Image glyph = Glyph;
            int w = text.Width, h = text.Height;
            if (glyph != null)
            {
                if (textGlyphRelation == TextGlyphRelation.GlyphAboveText || textGlyphRelation == TextGlyphRelation.TextAboveGlyph)
                {
                    w = Math.Max(w, glyph.Width);
                    h += glyph.Height + Spacing;
                }
                else
                {
                    w += glyph.Width + Spacing;
                    h = Math.Max(h, glyph.Height);
                }
            }
            return new Size(w + Padding.Horizontal + 12, h + Padding.Vertical + 8);
        }

        protected override void OnPaint(SkinPaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            Rectangle r = ClientRectangle;
            Image back = SkinEngine.GetImage(BackgroundSkin);
            if (back != null)
            {
                g.DrawImage(back, r);
            }
            else if (UseSysBackground)
            {
                PushButtonState state = !Enabled ? PushButtonState.Disabled : (Pressed || isChecked) ? PushButtonState.Pressed : Hot ? PushButtonState.Hot : isDefault ? PushButtonState.Default : PushButtonState.Normal;
                ButtonRenderer.DrawButton(g, r, state);
            }
            else if (r.Width > 0 && r.Height > 0)
            {
                Color face = BackColor;
                if (Pressed || isChecked)
                    face = ControlPaint.Dark(face, 0.05f);
                else if (Hot)
                    face = ControlPaint.Light(face, 0.3f);
                using (SolidBrush brush = new SolidBrush(face))
                    g.FillRectangle(brush, r);
                using (Pen pen = new Pen(Focused || isDefault ? SystemColors.Highlight : ControlPaint.Dark(BackColor, 0.1f)))
                    g.DrawRectangle(pen, 0, 0, r.Width - 1, r.Height - 1);
            }
            base.OnPaint(e);
        }

        // Glyph and text laid out by TextGlyphRelation inside the padded area, the block placed by ContentLayout.
        protected override void OnPaintText(SkinPaintEventArgs e)
        {
            Rectangle area = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            Color color = Enabled ? ForeColor : SystemColors.GrayText;
            Image glyph = Glyph;
            if (glyph == null || textGlyphRelation == TextGlyphRelation.Overlay)
            {
                if (glyph != null)
                    e.Graphics.DrawImage(glyph, Place(area, glyph.Size, contentLayout));
                SkinText.Draw(e.Graphics, Text, Font, area, color, ShadowColor, SkinText.Flags(contentLayout, WordWrap, AutoEllipsis));
                return;
            }
            Size text = TextRenderer.MeasureText(Text ?? "", Font);
            bool vertical = textGlyphRelation == TextGlyphRelation.GlyphAboveText || textGlyphRelation == TextGlyphRelation.TextAboveGlyph;
            Size block = vertical ? new Size(Math.Max(text.Width, glyph.Width), text.Height + Spacing + glyph.Height)
                                  : new Size(text.Width + Spacing + glyph.Width, Math.Max(text.Height, glyph.Height));
            Rectangle b = Place(area, block, contentLayout);
            Rectangle gr, tr;
            switch (textGlyphRelation)
            {
                case TextGlyphRelation.GlyphAboveText:
                    gr = new Rectangle(b.X + (b.Width - glyph.Width) / 2, b.Y, glyph.Width, glyph.Height);
                    tr = new Rectangle(b.X, gr.Bottom + Spacing, b.Width, text.Height);
                    break;
                case TextGlyphRelation.TextAboveGlyph:
                    tr = new Rectangle(b.X, b.Y, b.Width, text.Height);
                    gr = new Rectangle(b.X + (b.Width - glyph.Width) / 2, tr.Bottom + Spacing, glyph.Width, glyph.Height);
                    break;
                case TextGlyphRelation.TextBeforeImage:
                    tr = new Rectangle(b.X, b.Y, text.Width, b.Height);
                    gr = new Rectangle(tr.Right + Spacing, b.Y + (b.Height - glyph.Height) / 2, glyph.Width, glyph.Height);
                    break;
                default:
                    gr = new Rectangle(b.X, b.Y + (b.Height - glyph.Height) / 2, glyph.Width, glyph.Height);
                    tr = new Rectangle(gr.Right + Spacing, b.Y, text.Width, b.Height);
                    break;
            }
            e.Graphics.DrawImage(glyph, gr);
            SkinText.Draw(e.Graphics, Text, Font, tr, color, ShadowColor, SkinText.Flags(vertical ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft, false, AutoEllipsis));
        }

        internal static Rectangle Place(Rectangle area, Size size, ContentAlignment align)
        {
            int x = area.X, y = area.Y;
            switch (align)
            {
                case ContentAlignment.TopCenter: case ContentAlignment.MiddleCenter: case ContentAlignment.BottomCenter:
                    x += (area.Width - size.Width) / 2; break;
                case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
                    x += area.Width - size.Width; break;
            }
            switch (align)
            {
                case ContentAlignment.MiddleLeft: case ContentAlignment.MiddleCenter: case ContentAlignment.MiddleRight:
                    y += (area.Height - size.Height) / 2; break;
                case ContentAlignment.BottomLeft: case ContentAlignment.BottomCenter: case ContentAlignment.BottomRight:
                    y += area.Height - size.Height; break;
            }
            return new Rectangle(new Point(x, y), size);
        }
    }
}
