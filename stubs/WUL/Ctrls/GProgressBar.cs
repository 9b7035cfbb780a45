// Stands for WUL.Ctrls.GProgressBar and GSpinEdit, the UI library's self-drawn progress bar and number spinner.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WUL.Engine;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class GProgressBar : GControl
    {
        int minimum;
        int maximum = 100;
        int value;

        public GProgressBar()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            Pressable = false;
            Step = 10;
            ForeColor = SystemColors.Highlight;
        }

        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; Value = this.value; }
        }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; Value = this.value; }
        }

        // Kept within Minimum..Maximum.
        public int Value
        {
            get { return value; }
            set
            {
                this.value = Math.Max(minimum, Math.Min(maximum, value));
                Invalidate();
            }
        }

        public int Step { get; set; }

        // Draws "n%" over the bar.
        public bool ShowPercent { get; set; }

        // Flat look: no frame, rounded bar.
        public bool NewStyle { get; set; }

        // When not zero the progress is drawn as a ring whose arc starts at this angle (degrees, clockwise from 3 o'clock).
        public double Rotation { get; set; }

        int Percent
        {
            get { return maximum <= minimum ? 0 : (int)((long)(value - minimum) * 100 / (maximum - minimum)); }
        }

        protected override void OnPaint(SkinPaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            Rectangle r = ClientRectangle;
            float part = maximum <= minimum ? 0 : (float)(value - minimum) / (maximum - minimum);
            Image skin = SkinEngine.GetImage(SkinName);
            if (Rotation != 0)
            {
                int d = Math.Min(r.Width, r.Height) - 6;
                Rectangle ring = new Rectangle((r.Width - d) / 2, (r.Height - d) / 2, d, d);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (Pen back = new Pen(SystemColors.ControlLight, 4))
                    g.DrawEllipse(back, ring);
                using (Pen front = new Pen(ForeColor, 4))
                    if (part > 0)
                        g.DrawArc(front, ring, (float)Rotation, part * 360);
            }
            else
            {
                if (!NewStyle)
                    using (Pen frame = new Pen(SystemColors.ControlDark))
                        g.DrawRectangle(frame, 0, 0, r.Width - 1, r.Height - 1);
                Rectangle bar = new Rectangle(1, 1, (int)((r.Width - 2) * part), r.Height - 2);
                if (bar.Width > 0)
                {
                    if (skin != null)
                        g.DrawImage(skin, bar);
                    else
                        using (SolidBrush brush = new SolidBrush(ForeColor))
                            g.FillRectangle(brush, bar);
                }
            }
            if (ShowPercent)
                TextRenderer.DrawText(g, Percent + "%", Font, r, NewStyle ? SystemColors.ControlText : SystemColors.WindowText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            base.OnPaint(e);
        }
    }

    // Whole-number spinner: up/down buttons on the right (ButtonWidth), the value drawn on the left; typing when EditMode.
    public class GSpinEdit : GControl
    {
        readonly TextBox editor;
        int minimum;
        int maximum = 100;
        int value;
        int buttonWidth = 16;

        public GSpinEdit()
        {
            editor = new TextBox();
            editor.BorderStyle = BorderStyle.None;
            editor.Visible = false;
            editor.KeyDown += Editor_KeyDown;
            editor.Leave += delegate { CommitEdit(); };
            Controls.Add(editor);
            SetStyle(ControlStyles.Selectable, true);
            Increment = 1;
            BackColor = SystemColors.Window;
            Padding = new Padding(3, 0, 3, 0);
            EditMode = true;
        }

        public event EventHandler ValueChanged;

        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; Value = this.value; }
        }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; Value = this.value; }
        }

        public int Increment { get; set; }

        // Kept within Minimum..Maximum; a change raises ValueChanged.
        public int Value
        {
            get { return value; }
            set
            {
                int v = Math.Max(minimum, Math.Min(maximum, value));
                if (v == this.value)
                    return;
                this.value = v;
                if (!editor.Focused)
                    editor.Text = v.ToString();
                Invalidate();
                OnValueChanged(this, EventArgs.Empty);
            }
        }

        public int ButtonWidth
        {
            get { return buttonWidth; }
            set { buttonWidth = value; PerformLayout(); Invalidate(); }
        }

        public HorizontalAlignment TextAlign
        {
            get { return editor.TextAlign; }
            set { editor.TextAlign = value; Invalidate(); }
        }

        // When true the value can be typed in; otherwise it is only drawn and changed by the buttons.
        public bool EditMode
        {
            get { return editor.Visible; }
            set { editor.Visible = value; Invalidate(); }
        }

        protected virtual void OnValueChanged(object sender, EventArgs e)
        {
            ValueChanged?.Invoke(sender, e);
        }

        Rectangle UpButton
        {
            get { return new Rectangle(Width - buttonWidth, 0, buttonWidth, Height / 2); }
        }

        Rectangle DownButton
        {
            get { return new Rectangle(Width - buttonWidth, Height / 2, buttonWidth, Height - Height / 2); }
        }

        void CommitEdit()
        {
            int typed;
            if (int.TryParse(editor.Text, out typed))
                Value = typed;
            editor.Text = value.ToString();
        }

        void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                CommitEdit();
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                OnKeyDown(e);
                e.Handled = true;
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int h = editor.PreferredHeight;
            editor.Bounds = new Rectangle(Padding.Left, (Height - h) / 2, Math.Max(0, Width - buttonWidth - Padding.Horizontal), h);
            editor.Text = value.ToString();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
                Value = value + Increment;
            else if (e.KeyCode == Keys.Down)
                Value = value - Increment;
            base.OnKeyDown(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (UpButton.Contains(e.Location))
                    Value = value + Increment;
                else if (DownButton.Contains(e.Location))
                    Value = value - Increment;
                Focus();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Value = value + Math.Sign(e.Delta) * Increment;
            base.OnMouseWheel(e);
        }

        protected override void OnPaint(SkinPaintEventArgs e)
        {
            ControlPaint.DrawScrollButton(e.Graphics, UpButton, ScrollButton.Up, Enabled ? ButtonState.Normal : ButtonState.Inactive);
            ControlPaint.DrawScrollButton(e.Graphics, DownButton, ScrollButton.Down, Enabled ? ButtonState.Normal : ButtonState.Inactive);
            base.OnPaint(e);
        }

        // The value as text in the area left of the buttons (the editor covers it in EditMode).
        protected override void OnPaintText(SkinPaintEventArgs e)
        {
            if (EditMode)
                return;
            Rectangle area = new Rectangle(Padding.Left, 0, Math.Max(0, Width - buttonWidth - Padding.Horizontal), Height);
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
                (TextAlign == HorizontalAlignment.Right ? TextFormatFlags.Right : TextAlign == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
            TextRenderer.DrawText(e.Graphics, value.ToString(), Font, area, ForeColor, flags);
        }

        protected override void OnPaintBorder(SkinPaintEventArgs e)
        {
            using (Pen pen = new Pen(BorderColor.IsEmpty ? SystemColors.ControlDark : BorderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
    }
}
