// Stands for the UI library's scrolling containers: GScrollableControl, GUserControl (page/editor base), GPanel and GFlowLayoutPanel.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    public enum GScrollBars
    {
        None,
        Horizontal,
        Vertical,
        Both,
    }

    public class GScrollableControl : GControl, IGControlContainer
    {
        GScrollBars scrollBars = GScrollBars.None;

        // Which scroll bars may show; None turns scrolling off.
        public GScrollBars ScrollBars
        {
            get { return scrollBars; }
            set
            {
                scrollBars = value;
                AutoScroll = value != GScrollBars.None;
            }
        }

        // Forms turns AutoScroll on with it; here the control keeps scrolling only where it did (as ScrollBars asks).
        public new Size AutoScrollMinSize
        {
            get { return base.AutoScrollMinSize; }
            set
            {
                bool autoScroll = AutoScroll;
                base.AutoScrollMinSize = value;
                AutoScroll = autoScroll;
            }
        }

        public Size ScrollBarSize { get; set; }

        public bool FloatScrollBar { get; set; }

        public void ScrollTo(Point pt)
        {
            AutoScrollPosition = pt;
        }

        public void ScrollToBottom()
        {
            AutoScrollPosition = new Point(-AutoScrollPosition.X, Math.Max(0, DisplayRectangle.Height - ClientSize.Height));
        }

        // Called after each layout pass, once the docked children have their places.
        protected virtual void DockControls()
        {
        }

        public void PerformDockLayout(bool immediately)
        {
            if (immediately)
                PerformLayout();
            else
                SafeBeginInvoke(new MethodInvoker(PerformLayout));
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            DockControls();
        }
    }

    public class GUserControl : GScrollableControl
    {
        Point pressPoint;
        Rectangle frameRect;
        bool handleMessage;

        public event FormClosingEventHandler FormClosing;

        public bool FrameSelection { get; set; }

        public bool FrameSelecting { get; set; }

        public bool MousePressed { get; private set; }

        public bool IsMouseDraged { get; private set; }

        // True while one of the child controls holds the mouse capture.
        public bool CapturedControlIsChild
        {
            get
            {
                foreach (Control c in Controls)
                    if (c.Capture)
                        return true;
                return false;
            }
        }

        // When set, mouse presses, moves and releases on child controls are also handled here (in this control's coordinates).
        public bool HandleMessage
        {
            get { return handleMessage; }
            set
            {
                handleMessage = value;
                foreach (Control c in Controls)
                    WatchChild(c, value);
            }
        }

        public Rectangle FullClientRectangle
        {
            get { return new Rectangle(Point.Empty, Size); }
        }

        // The form this control sits on, or the control itself while it is on none.
        public Control FindControl()
        {
            return (Control)FindForm() ?? this;
        }

        public void SelectAll()
        {
            SelectByRect(DisplayRectangle);
        }

        // Selects what lies in the rectangle (client coordinates); the base has nothing to select.
        public virtual void SelectByRect(Rectangle rect)
        {
        }

        protected virtual void OnFormClosing(FormClosingEventArgs e)
        {
            FormClosing?.Invoke(this, e);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            Form form = FindForm();
            if (form != null)
            {
                form.FormClosing -= Form_FormClosing;
                form.FormClosing += Form_FormClosing;
            }
            base.OnParentChanged(e);
        }

        void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            OnFormClosing(e);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (handleMessage)
                WatchChild(e.Control, true);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            WatchChild(e.Control, false);
            base.OnControlRemoved(e);
        }

        void WatchChild(Control c, bool watch)
        {
            c.MouseDown -= Child_MouseDown;
            c.MouseMove -= Child_MouseMove;
            c.MouseUp -= Child_MouseUp;
            if (!watch)
                return;
            c.MouseDown += Child_MouseDown;
            c.MouseMove += Child_MouseMove;
            c.MouseUp += Child_MouseUp;
        }

        MouseEventArgs ToHere(object sender, MouseEventArgs e)
        {
            Point p = PointToClient(((Control)sender).PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
        }

        void Child_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(ToHere(sender, e));
        }

        void Child_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(ToHere(sender, e));
        }

        void Child_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(ToHere(sender, e));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MousePressed = true;
                IsMouseDraged = false;
                pressPoint = e.Location;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (MousePressed || CapturedControlIsChild)
            {
                Size drag = SystemInformation.DragSize;
                if (!IsMouseDraged && (Math.Abs(e.X - pressPoint.X) > drag.Width || Math.Abs(e.Y - pressPoint.Y) > drag.Height))
                {
                    IsMouseDraged = true;
                    if (!FrameSelection)
                        OnDragStart(new GControlEventArgs(this));
                }
            }
            if (e.Button == MouseButtons.Left && FrameSelection && IsMouseDraged && !FrameSelecting && MousePressed)
                FrameSelecting = true;
            if (FrameSelecting)
            {
                frameRect = Rectangle.FromLTRB(Math.Min(pressPoint.X, e.X), Math.Min(pressPoint.Y, e.Y), Math.Max(pressPoint.X, e.X), Math.Max(pressPoint.Y, e.Y));
                SelectByRect(frameRect);
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            MousePressed = false;
            IsMouseDraged = false;
            if (FrameSelecting)
            {
                FrameSelecting = false;
                frameRect = Rectangle.Empty;
                Invalidate();
            }
            base.OnMouseUp(e);
        }

        protected override void OnPaint(WUL.Forms.SkinPaintEventArgs e)
        {
            base.OnPaint(e);
            if (FrameSelecting && !frameRect.IsEmpty)
            {
                using (SolidBrush fill = new SolidBrush(Color.FromArgb(64, SystemColors.Highlight)))
                    e.Graphics.FillRectangle(fill, frameRect);
                using (Pen pen = new Pen(SystemColors.Highlight))
                    e.Graphics.DrawRectangle(pen, frameRect);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Form form = FindForm();
                if (form != null)
                    form.FormClosing -= Form_FormClosing;
            }
            base.Dispose(disposing);
        }
    }

    public class GPanel : GScrollableControl
    {
    }

    // Lays its visible children out one after another in FlowDirection, wrapping at the edge.
    public class GFlowLayoutPanel : GScrollableControl
    {
        FlowDirection flowDirection = FlowDirection.LeftToRight;
        bool wrapContents = true;

        public FlowDirection FlowDirection
        {
            get { return flowDirection; }
            set { flowDirection = value; PerformLayout(); }
        }

        public bool WrapContents
        {
            get { return wrapContents; }
            set { wrapContents = value; PerformLayout(); }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            Rectangle area = DisplayRectangle;
            bool horizontal = flowDirection == FlowDirection.LeftToRight || flowDirection == FlowDirection.RightToLeft;
            int main = 0, cross = 0, lineSize = 0;
            int mainLimit = horizontal ? area.Width : area.Height;
            // In the order the children were added (GControls), from the back of Controls.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                Control c = Controls[i];
                if (!c.Visible)
                    continue;
                Padding m = c.Margin;
                int w = c.Width + m.Horizontal, h = c.Height + m.Vertical;
                int len = horizontal ? w : h;
                if (wrapContents && main > 0 && main + len > mainLimit)
                {
                    cross += lineSize;
                    main = 0;
                    lineSize = 0;
                }
                int x, y;
                if (horizontal)
                {
                    x = flowDirection == FlowDirection.LeftToRight ? area.Left + main + m.Left : area.Left + mainLimit - main - w + m.Left;
                    y = area.Top + cross + m.Top;
                }
                else
                {
                    x = area.Left + cross + m.Left;
                    y = flowDirection == FlowDirection.TopDown ? area.Top + main + m.Top : area.Top + mainLimit - main - h + m.Top;
                }
                c.Location = new Point(x, y);
                main += len;
                lineSize = Math.Max(lineSize, horizontal ? h : w);
            }
            base.OnLayout(e);
        }
    }
}
