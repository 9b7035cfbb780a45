// Stands for WUL.Ctrls.GHeader and its nested GHeaderItem, the UI library's column header: named columns with widths, sort arrows, clicks and drag-resizing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    public class GHeader : GControl
    {
        readonly GHeaderItemCollection items;
        readonly GCustomListView list;

        public GHeader()
            : this(null)
        {
        }

        internal GHeader(GCustomListView list)
        {
            this.list = list;
            items = new GHeaderItemCollection(this);
            BackColor = Color.FromArgb(245, 245, 245);
        }

        public GHeaderItemCollection Items
        {
            get { return items; }
        }

        // Columns sit side by side from the left at their own widths.
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int x = 0;
            foreach (GHeaderItem item in items)
            {
                item.SetBounds(x, 0, item.Width, Height);
                x += item.Width;
            }
        }

        // Called when the columns or their widths change (for a list that is not a GCustomListView).
        internal Action ColumnsChangedHandler { get; set; }

        internal void Changed()
        {
            PerformLayout();
            Invalidate(true);
            if (list != null)
                list.ColumnsChanged();
            if (ColumnsChangedHandler != null)
                ColumnsChangedHandler();
        }

        internal void ItemClicked(GHeaderItem item)
        {
            if (list != null)
                list.HeaderClicked(item.Index);
        }

        public class GHeaderItem : GControl
        {
            const int ResizeGrip = 4;
            SortOrder sortDirection = SortOrder.None;
            int dragStartX = -1;
            int dragStartWidth;
            int lastWidth = -1;

            public GHeaderItem()
            {
                AllowResize = true;
                Padding = new Padding(4, 0, 4, 0);
            }

            internal GHeader Header { get; set; }

            public int Index
            {
                get { return Header == null ? -1 : Header.Items.IndexOf(this); }
            }

            public bool AllowResize { get; set; }

            public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleLeft;

            public SortOrder SortDirection
            {
                get { return sortDirection; }
                set
                {
                    sortDirection = value;
                    Invalidate();
                }
            }

            // Steps the sort direction: none -> ascending -> descending -> none.
            public void SpinSortDirection()
            {
                SortDirection = sortDirection == SortOrder.None ? SortOrder.Ascending : sortDirection == SortOrder.Ascending ? SortOrder.Descending : SortOrder.None;
            }

            // A new width moves the columns after it and the cells under it.
            protected override void OnSizeChanged(EventArgs e)
            {
                base.OnSizeChanged(e);
                if (Width != lastWidth && Header != null && dragStartX < 0)
                {
                    lastWidth = Width;
                    Header.Changed();
                }
            }

            protected override void OnTextChanged(EventArgs e)
            {
                base.OnTextChanged(e);
                Invalidate();
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                if (AllowResize && e.Button == MouseButtons.Left && e.X >= Width - ResizeGrip)
                {
                    dragStartX = Control.MousePosition.X;
                    dragStartWidth = Width;
                }
                base.OnMouseDown(e);
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                if (dragStartX >= 0)
                {
                    int w = Math.Max(Math.Max(MinimumSize.Width, 8), dragStartWidth + Control.MousePosition.X - dragStartX);
                    if (MaximumSize.Width > 0)
                        w = Math.Min(w, MaximumSize.Width);
                    Width = w;
                    if (Header != null)
                        Header.PerformLayout();
                }
                Cursor = AllowResize && (dragStartX >= 0 || e.X >= Width - ResizeGrip) ? Cursors.VSplit : Cursors.Default;
                base.OnMouseMove(e);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                bool wasDragging = dragStartX >= 0;
                dragStartX = -1;
                if (wasDragging)
                {
                    if (Header != null)
                        Header.Changed();
                }
                else if (e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location) && Header != null)
                {
                    Header.ItemClicked(this);
                }
                base.OnMouseUp(e);
            }

            // The caption, a sort arrow at the right when sorted, and a separator line.
            protected override void OnPaintText(SkinPaintEventArgs e)
            {
                Rectangle r = new Rectangle(Padding.Left, 0, Math.Max(0, Width - Padding.Horizontal - (sortDirection == SortOrder.None ? 0 : 10)), Height);
                SkinText.Draw(e.Graphics, Text, Font, r, ForeColor, Color.Empty, SkinText.Flags(TextAlign, false, true));
                if (sortDirection != SortOrder.None)
                {
                    int cx = Width - Padding.Right - 4, cy = Height / 2;
                    Point[] arrow = sortDirection == SortOrder.Ascending
                        ? new[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 2) }
                        : new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) };
                    using (SolidBrush b = new SolidBrush(ForeColor))
                        e.Graphics.FillPolygon(b, arrow);
                }
                using (Pen pen = new Pen(Color.FromArgb(220, 220, 220)))
                    e.Graphics.DrawLine(pen, Width - 1, 3, Width - 1, Height - 4);
            }
        }

        public class GHeaderItemCollection : IEnumerable<GHeaderItem>
        {
            readonly GHeader owner;
            readonly List<GHeaderItem> list = new List<GHeaderItem>();

            internal GHeaderItemCollection(GHeader owner)
            {
                this.owner = owner;
            }

            public int Count
            {
                get { return list.Count; }
            }

            public GHeaderItem this[int index]
            {
                get { return list[index]; }
            }

            public int Add(GHeaderItem item)
            {
                list.Add(item);
                item.Header = owner;
                owner.Controls.Add(item);
                owner.Changed();
                return list.Count - 1;
            }

            public void AddRange(GHeaderItem[] items)
            {
                foreach (GHeaderItem item in items)
                {
                    list.Add(item);
                    item.Header = owner;
                    owner.Controls.Add(item);
                }
                owner.Changed();
            }

            public void Remove(GHeaderItem item)
            {
                if (!list.Remove(item))
                    return;
                item.Header = null;
                owner.Controls.Remove(item);
                owner.Changed();
            }

            public void Clear()
            {
                foreach (GHeaderItem item in list)
                {
                    item.Header = null;
                    owner.Controls.Remove(item);
                }
                list.Clear();
                owner.Changed();
            }

            public int IndexOf(GHeaderItem item)
            {
                return list.IndexOf(item);
            }

            public IEnumerator<GHeaderItem> GetEnumerator()
            {
                return list.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return list.GetEnumerator();
            }
        }
    }
}
