// Stands for WUL.Ctrls.GTrackBar, the UI library's self-drawn slider with an optional cut range (start and end markers).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class GTrackBar : GControl
    {
        public enum ElementType
        {
            None,
            Bar,
            Slider,
            Thumb,
            SelectRegion,
            StartCut,
            EndCut,
        }

        const int ThumbRadius = 6;
        const int CutHalfWidth = 4;

        const int minimum = 0;
        int maximum = 10;
        int value;
        int startCutValue;
        int endCutValue;
        ElementType dragging = ElementType.None;

        public GTrackBar()
        {
            SetStyle(ControlStyles.Selectable, true);
            TickStyle = TickStyle.None;
        }

        public event EventHandler ValueChanged;
        public new event EventHandler Scroll;
        public event EventHandler StartValueChanged;
        public event EventHandler EndValueChanged;
        public event EventHandler StartCutButtonDown;
        public event EventHandler StartCutButtonUp;
        public event EventHandler EndCutButtonDown;
        public event EventHandler EndCutButtonUp;

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; Value = this.value; }
        }

        public int Value
        {
            get { return value; }
            set
            {
                int v = Clamp(value);
                if (v == this.value)
                    return;
                this.value = v;
                Invalidate();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        // Start of the cut range (shown when ShowCut).
        public int StartCutValue
        {
            get { return startCutValue; }
            set
            {
                int v = Clamp(value);
                if (v == startCutValue)
                    return;
                startCutValue = v;
                Invalidate();
                StartValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int EndCutValue
        {
            get { return endCutValue; }
            set
            {
                int v = Clamp(value);
                if (v == endCutValue)
                    return;
                endCutValue = v;
                Invalidate();
                EndValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool ShowCut { get; set; }

        // A press on the bar moves the thumb straight there (otherwise it steps one tenth toward the press).
        public bool DirectLocate { get; set; }

        public TickStyle TickStyle { get; set; }

        int Clamp(int v)
        {
            return Math.Max(minimum, Math.Min(maximum, v));
        }

        Rectangle Track
        {
            get { return new Rectangle(ThumbRadius, Height / 2 - 2, Math.Max(1, Width - 2 * ThumbRadius), 4); }
        }

        int XOf(int v)
        {
            Rectangle t = Track;
            return maximum <= minimum ? t.Left : t.Left + (int)((long)(v - minimum) * t.Width / (maximum - minimum));
        }

        int ValueAt(int x)
        {
            Rectangle t = Track;
            return Clamp(minimum + (int)Math.Round((double)(x - t.Left) * (maximum - minimum) / t.Width));
        }

        // Which part of the slider is under the point.
        public ElementType HitTestElement(Point pt)
        {
            if (!ClientRectangle.Contains(pt))
                return ElementType.None;
            if (Math.Abs(pt.X - XOf(value)) <= ThumbRadius)
                return ElementType.Thumb;
            if (ShowCut)
            {
                if (Math.Abs(pt.X - XOf(startCutValue)) <= CutHalfWidth)
                    return ElementType.StartCut;
                if (Math.Abs(pt.X - XOf(endCutValue)) <= CutHalfWidth)
                    return ElementType.EndCut;
                if (pt.X > XOf(startCutValue) && pt.X < XOf(endCutValue))
                    return ElementType.SelectRegion;
            }
            return pt.X < XOf(value) ? ElementType.Slider : ElementType.Bar;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Enabled)
            {
                Focus();
                ElementType hit = HitTestElement(e.Location);
                switch (hit)
                {
                    case ElementType.StartCut:
                        dragging = hit;
                        StartCutButtonDown?.Invoke(this, EventArgs.Empty);
                        break;
                    case ElementType.EndCut:
                        dragging = hit;
                        EndCutButtonDown?.Invoke(this, EventArgs.Empty);
                        break;
                    case ElementType.Thumb:
                        dragging = hit;
                        break;
                    case ElementType.None:
                        break;
                    default:
                        int target = ValueAt(e.X);
                        int step = Math.Max(1, (maximum - minimum) / 10);
                        Value = DirectLocate ? target : target > value ? value + step : value - step;
                        if (DirectLocate)
                            dragging = ElementType.Thumb;
                        Scroll?.Invoke(this, EventArgs.Empty);
                        break;
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            switch (dragging)
            {
                case ElementType.Thumb:
                    int v = ValueAt(e.X);
                    if (v != value)
                    {
                        Value = v;
                        Scroll?.Invoke(this, EventArgs.Empty);
                    }
                    break;
                case ElementType.StartCut:
                    StartCutValue = Math.Min(ValueAt(e.X), endCutValue);
                    break;
                case ElementType.EndCut:
                    EndCutValue = Math.Max(ValueAt(e.X), startCutValue);
                    break;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            ElementType was = dragging;
            dragging = ElementType.None;
            if (was == ElementType.StartCut)
                StartCutButtonUp?.Invoke(this, EventArgs.Empty);
            else if (was == ElementType.EndCut)
                EndCutButtonUp?.Invoke(this, EventArgs.Empty);
            base.OnMouseUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Down)
                Value = value - 1;
            else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Up)
                Value = value + 1;
            base.OnKeyDown(e);
        }

        protected override void OnPaint(SkinPaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle t = Track;
            using (SolidBrush bar = new SolidBrush(SystemColors.ControlDark))
                g.FillRectangle(bar, t);
            if (ShowCut && endCutValue > startCutValue)
                using (SolidBrush region = new SolidBrush(Color.FromArgb(128, SystemColors.Highlight)))
                    g.FillRectangle(region, Rectangle.FromLTRB(XOf(startCutValue), t.Top - 2, XOf(endCutValue), t.Bottom + 2));
            using (SolidBrush passed = new SolidBrush(SystemColors.Highlight))
                g.FillRectangle(passed, Rectangle.FromLTRB(t.Left, t.Top, XOf(value), t.Bottom));
            if (ShowCut)
            {
                using (SolidBrush cut = new SolidBrush(ForeColor))
                {
                    g.FillRectangle(cut, XOf(startCutValue) - 1, 0, 3, Height);
                    g.FillRectangle(cut, XOf(endCutValue) - 1, 0, 3, Height);
                }
            }
            int x = XOf(value);
            using (SolidBrush thumb = new SolidBrush(Enabled ? SystemColors.Highlight : SystemColors.GrayText))
                g.FillEllipse(thumb, x - ThumbRadius, Height / 2 - ThumbRadius, 2 * ThumbRadius, 2 * ThumbRadius);
            base.OnPaint(e);
        }
    }
}
