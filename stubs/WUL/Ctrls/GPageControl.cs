// Stands for the UI library's page containers (GPageControl, GWizardControl/GWizardPage), its splitter and its drop-down host.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    // Pages of a page container: each page is a child filling the container; only the active one is visible.
    public class GPageCollection<T> : Collection<T> where T : Control
    {
        readonly GPagesControl<T> owner;

        internal GPageCollection(GPagesControl<T> owner)
        {
            this.owner = owner;
        }

        public void AddRange(T[] pages)
        {
            foreach (T page in pages)
                Add(page);
        }

        // A page added again (as the designer does after setting it active) only moves to the new place.
        protected override void InsertItem(int index, T item)
        {
            int old = IndexOf(item);
            if (old >= 0)
            {
                base.RemoveItem(old);
                index = Math.Min(index, Count);
            }
            base.InsertItem(index, item);
            item.Dock = DockStyle.Fill;
            item.Visible = item == owner.ActivePage;
            owner.Controls.Add(item);
            if (owner.ActivePage == null)
                owner.ActivePage = item;
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            owner.Controls.Remove(item);
            if (owner.ActivePage == item)
                owner.ActivePage = Count > 0 ? this[0] : null;
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
                owner.Controls.Remove(item);
            base.ClearItems();
            owner.ActivePage = null;
        }

        protected override void SetItem(int index, T item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }
    }

    public class GPagesControl<T> : GControl, ISupportInitialize where T : Control
    {
        readonly GPageCollection<T> pages;
        T activePage;

        public GPagesControl()
        {
            pages = new GPageCollection<T>(this);
        }

        public event EventHandler PageChanged;

        public GPageCollection<T> Pages
        {
            get { return pages; }
        }

        // Shows this page (adding it to Pages when it is not there yet) and hides the others.
        public T ActivePage
        {
            get { return activePage; }
            set
            {
                if (value == activePage)
                    return;
                if (value != null && !pages.Contains(value))
                {
                    pages.Add(value);
                    if (activePage == value)
                        return;
                }
                activePage = value;
                foreach (T page in pages)
                    page.Visible = page == value;
                if (value != null)
                    value.BringToFront();
                OnPageChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnPageChanged(EventArgs e)
        {
            PageChanged?.Invoke(this, e);
        }

        public void BeginUpdate()
        {
            SuspendLayout();
        }

        public void EndUpdate()
        {
            ResumeLayout();
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }
    }

    public class GPageControl : GPagesControl<GControl>
    {
    }

    public class GWizardPage : GPanel
    {
    }

    public class GWizardControl : GPagesControl<GWizardPage>
    {
        public Size ScrollBarSize { get; set; }
    }

    // Dragging it resizes the control docked on the same side just before it.
    public class GSplitter : GControl
    {
        Point pressPoint;
        Control target;

        public GSplitter()
        {
            Dock = DockStyle.Left;
            Width = 3;
            Cursor = Cursors.VSplit;
            TabStop = false;
        }

        public event SplitterEventHandler SplitterMoved;

        Control FindTarget()
        {
            if (Parent == null)
                return null;
            int index = Parent.Controls.GetChildIndex(this);
            for (int i = index + 1; i < Parent.Controls.Count; i++)
            {
                Control c = Parent.Controls[i];
                if (c.Visible && c.Dock == Dock)
                    return c;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                target = FindTarget();
                pressPoint = PointToScreen(e.Location);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (target != null && e.Button == MouseButtons.Left)
            {
                Point now = PointToScreen(e.Location);
                int dx = now.X - pressPoint.X, dy = now.Y - pressPoint.Y;
                switch (Dock)
                {
                    case DockStyle.Left: target.Width = Math.Max(0, target.Width + dx); break;
                    case DockStyle.Right: target.Width = Math.Max(0, target.Width - dx); break;
                    case DockStyle.Top: target.Height = Math.Max(0, target.Height + dy); break;
                    case DockStyle.Bottom: target.Height = Math.Max(0, target.Height - dy); break;
                }
                pressPoint = now;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (target != null)
            {
                target = null;
                SplitterMoved?.Invoke(this, new SplitterEventArgs(e.X, e.Y, Left, Top));
            }
            base.OnMouseUp(e);
        }
    }

    // A pop-up that holds G controls; FocusedControl gets the focus when it opens.
    public class GDropDownHost : ToolStripDropDown
    {
        readonly GPanel panel;

        public GDropDownHost()
        {
            panel = new GPanel();
            ToolStripControlHost host = new ToolStripControlHost(panel);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            Padding = Padding.Empty;
            Items.Add(host);
        }

        public GControlCollection GControls
        {
            get { return panel.GControls; }
        }

        public Control FocusedControl { get; set; }

        protected override void OnOpening(CancelEventArgs e)
        {
            Rectangle all = Rectangle.Empty;
            foreach (Control c in panel.Controls)
                all = all.IsEmpty ? c.Bounds : Rectangle.Union(all, c.Bounds);
            panel.Size = new Size(all.Right, all.Bottom);
            base.OnOpening(e);
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            if (FocusedControl != null)
                FocusedControl.Focus();
        }
    }
}
