// Stands for WUL.Ctrls.GCustomListView and its rows (GCustomListViewItem, GCustomListViewSubItem): a GCustomListBox with a column header, views and sub-item cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    public class GCustomListView : GCustomListBox
    {
        readonly GHeader header;
        View view;
        ColumnHeaderStyle headerStyle = ColumnHeaderStyle.Clickable;
        ListViewGridLines gridLines;

        public GCustomListView()
            : this(View.Details)
        {
        }

        protected GCustomListView(View defaultView)
        {
            view = defaultView;
            header = new GHeader(this);
            header.Height = 24;
            Controls.Add(header);
        }

        public event ColumnClickEventHandler ColumnClick;
        public event EventHandler ViewChanged;

        public GHeader Header
        {
            get { return header; }
        }

        public GHeader.GHeaderItemCollection Columns
        {
            get { return header.Items; }
        }

        public View View
        {
            get { return view; }
            set
            {
                if (view == value)
                    return;
                view = value;
                BeginUpdate();
                foreach (GCustomListItem item in Items)
                {
                    GCustomListViewItem row = item as GCustomListViewItem;
                    if (row != null)
                        row.View = value;
                }
                EndUpdate();
                OnViewChanged(EventArgs.Empty);
            }
        }

        public ColumnHeaderStyle HeaderStyle
        {
            get { return headerStyle; }
            set
            {
                headerStyle = value;
                ItemsChanged();
            }
        }

        public int HeaderHeight
        {
            get { return header.Height; }
            set
            {
                header.Height = value;
                ItemsChanged();
            }
        }

        public Color GridLinesColor { get; set; } = Color.FromArgb(230, 230, 230);

        // The last column widens to fill the rest of the list's width.
        public bool FullLastColumnWidth { get; set; }

        public ListViewGridLines GridLines
        {
            get { return gridLines; }
            set
            {
                gridLines = value;
                Invalidate(true);
            }
        }

        // Whether the header shows: details view, a visible header style and at least one column.
        protected bool HeaderShown
        {
            get { return view == View.Details && headerStyle != ColumnHeaderStyle.None && header.Items.Count > 0; }
        }

        protected override Rectangle ItemsArea
        {
            get
            {
                Rectangle r = base.ItemsArea;
                if (HeaderShown)
                {
                    r.Y += header.Height;
                    r.Height = Math.Max(0, r.Height - header.Height);
                }
                return r;
            }
        }

        protected override int LayoutItems(Rectangle area, int scrollOffset)
        {
            header.Visible = HeaderShown;
            header.SetBounds(area.X, 0, area.Width, header.Height);
            int columns = header.Items.Count;
            if (FullLastColumnWidth && columns > 0)
            {
                int used = 0;
                for (int i = 0; i < columns - 1; i++)
                    used += header.Items[i].Width;
                GHeader.GHeaderItem last = header.Items[columns - 1];
                int width = Math.Max(last.MinimumSize.Width, area.Width - used);
                if (width > 0 && last.Width != width)
                    last.Width = width;
            }
            header.BringToFront();
            return base.LayoutItems(area, scrollOffset);
        }

        protected override void OnItemAdded(GCustomListItem item)
        {
            GCustomListViewItem row = item as GCustomListViewItem;
            if (row != null)
                row.View = view;
            // Its cells, laid out before it was in the list, take the list's column widths.
            item.PerformLayout();
            base.OnItemAdded(item);
        }

        protected virtual void OnViewChanged(EventArgs e)
        {
            ItemsChanged();
            ViewChanged?.Invoke(this, e);
        }

        internal void HeaderClicked(int column)
        {
            if (headerStyle == ColumnHeaderStyle.Clickable)
                OnColumnClick(new ColumnClickEventArgs(column));
        }

        internal void ColumnsChanged()
        {
            foreach (GCustomListItem item in Items)
                item.PerformLayout();
            ItemsChanged();
        }

        protected virtual void OnColumnClick(ColumnClickEventArgs e)
        {
            ColumnClick?.Invoke(this, e);
        }
    }

    // A row of a GCustomListView: in details view its sub-items sit side by side under the list's columns.
    public class GCustomListViewItem : GCustomListItem
    {
        readonly GCustomListViewSubItemCollection subItems;
        View view = View.Details;

        public GCustomListViewItem()
        {
            subItems = new GCustomListViewSubItemCollection(this);
        }

        public GCustomListViewSubItemCollection SubItems
        {
            get { return subItems; }
        }

        public GCustomListView ListView
        {
            get { return Owner as GCustomListView; }
        }

        public View View
        {
            get { return view; }
            set
            {
                if (view == value)
                    return;
                view = value;
                PerformLayout();
                Invalidate();
                OnViewChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnViewChanged(EventArgs e)
        {
        }

        // Width of column i: the list's column when there is one, else the sub-item's own width.
        int CellWidth(int i)
        {
            GCustomListView list = ListView;
            if (list != null && i < list.Columns.Count)
                return list.Columns[i].Width;
            return subItems[i].Width;
        }

        // The bounds of sub-item i in item coordinates.
        public Rectangle GetSubItemBounds(int index)
        {
            int x = 0;
            for (int i = 0; i < index; i++)
                x += CellWidth(i);
            return new Rectangle(x, 0, CellWidth(index), Height);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            bool details = view == View.Details;
            int x = 0;
            for (int i = 0; i < subItems.Count; i++)
            {
                GCustomListViewSubItem cell = subItems[i];
                cell.Visible = details;
                if (!details)
                    continue;
                int w = CellWidth(i);
                cell.SetBounds(x, 0, w, Height);
                x += w;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            PerformLayout();
        }

        protected override void OnPaint(SkinPaintEventArgs e)
        {
            base.OnPaint(e);
            GCustomListView list = ListView;
            if (list == null || view != View.Details)
                return;
            using (Pen pen = new Pen(list.GridLinesColor))
            {
                if ((list.GridLines & ListViewGridLines.Horizontal) != 0)
                    e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
                if ((list.GridLines & ListViewGridLines.Vertical) != 0)
                    for (int i = 0, x = 0; i < subItems.Count; i++)
                    {
                        x += CellWidth(i);
                        e.Graphics.DrawLine(pen, x - 1, 0, x - 1, Height);
                    }
            }
        }
    }

    // One cell of a list row: shows its Text (and any child controls) in the column's width.
    public class GCustomListViewSubItem : GControl
    {
        public GCustomListViewSubItem()
        {
            Padding = new Padding(4, 0, 2, 0);
        }

        public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleLeft;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaintText(SkinPaintEventArgs e)
        {
            if (string.IsNullOrEmpty(Text))
                return;
            Rectangle r = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            SkinText.Draw(e.Graphics, Text, Font, r, Enabled ? ForeColor : SystemColors.GrayText, Color.Empty, SkinText.Flags(TextAlign, false, true));
        }
    }

    public class GCustomListViewSubItemCollection : IEnumerable<GCustomListViewSubItem>
    {
        readonly GCustomListViewItem owner;
        readonly List<GCustomListViewSubItem> list = new List<GCustomListViewSubItem>();

        public GCustomListViewSubItemCollection(GCustomListViewItem owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public GCustomListViewSubItem this[int index]
        {
            get { return list[index]; }
        }

        public int Add(GCustomListViewSubItem item)
        {
            list.Add(item);
            if (item.Parent != owner)
                owner.Controls.Add(item);
            owner.PerformLayout();
            return list.Count - 1;
        }

        public void AddRange(GCustomListViewSubItem[] items)
        {
            foreach (GCustomListViewSubItem item in items)
                Add(item);
        }

        public void Remove(GCustomListViewSubItem item)
        {
            if (!list.Remove(item))
                return;
            owner.Controls.Remove(item);
            owner.PerformLayout();
        }

        public int IndexOf(GCustomListViewSubItem item)
        {
            return list.IndexOf(item);
        }

        public bool Contains(GCustomListViewSubItem item)
        {
            return list.Contains(item);
        }

        public IEnumerator<GCustomListViewSubItem> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
