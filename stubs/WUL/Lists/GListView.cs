// Stands for WUL.Ctrls.GListView and GListViewItem, the UI library's text list with columns: a details-view WinForms ListView inside a G control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    // A row: its Text is the first column, SubItems[1..] the others.
    public class GListViewItem : ListViewItem
    {
        public GListViewItem(string text)
            : base(text)
        {
        }
    }

    public class GListView : GScrollableControl
    {
        readonly ListView list;
        readonly GHeader header;
        readonly GListViewItemCollection items;
        bool showZebras;

        public GListView()
        {
            list = new ListView();
            list.View = View.Details;
            list.FullRowSelect = true;
            list.HideSelection = false;
            list.BorderStyle = BorderStyle.None;
            list.Dock = DockStyle.Fill;
            list.KeyDown += (s, e) => OnKeyDown(e);
            list.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e);
            Controls.Add(list);
            header = new GHeader();
            header.ColumnsChangedHandler = SyncColumns;
            items = new GListViewItemCollection(this);
        }

        public event EventHandler SelectedIndexChanged;

        internal ListView List
        {
            get { return list; }
        }

        public GListViewItemCollection Items
        {
            get { return items; }
        }

        public GHeader.GHeaderItemCollection Columns
        {
            get { return header.Items; }
        }

        // The selected rows in list order.
        public IList SelectedItems
        {
            get
            {
                List<GListViewItem> selected = new List<GListViewItem>();
                foreach (ListViewItem item in list.SelectedItems)
                    selected.Add((GListViewItem)item);
                return selected;
            }
        }

        public int SelCount
        {
            get { return list.SelectedIndices.Count; }
        }

        public ColumnHeaderStyle HeaderStyle
        {
            get { return list.HeaderStyle; }
            set { list.HeaderStyle = value; }
        }

        public SelectionMode SelectionMode
        {
            get { return list.MultiSelect ? SelectionMode.MultiExtended : SelectionMode.One; }
            set { list.MultiSelect = value == SelectionMode.MultiExtended || value == SelectionMode.MultiSimple; }
        }

        public Size CheckSize { get; set; }

        public int ItemHeight { get; set; }

        public bool FullLastColumnWidth { get; set; }

        public Color GridLinesColor { get; set; }

        public Color HighlightBackColor { get; set; }

        public Color HighlightForeColor { get; set; }

        public Color HotlightBackColor { get; set; }

        // Alternate rows take OddLineColor and EvenLineColor.
        public bool ShowZebras
        {
            get { return showZebras; }
            set
            {
                showZebras = value;
                Recolor();
            }
        }

        public Color OddLineColor { get; set; } = Color.White;

        public Color EvenLineColor { get; set; } = Color.FromArgb(243, 246, 250);

        public void BeginUpdate()
        {
            list.BeginUpdate();
        }

        public void EndUpdate()
        {
            list.EndUpdate();
            Recolor();
        }

        public void SelectAll()
        {
            foreach (ListViewItem item in list.Items)
                item.Selected = true;
        }

        internal void Recolor()
        {
            for (int i = 0; i < list.Items.Count; i++)
                list.Items[i].BackColor = showZebras ? (i % 2 == 0 ? EvenLineColor : OddLineColor) : list.BackColor;
        }

        // The header items become the list's columns; with FullLastColumnWidth the last one fills the rest.
        void SyncColumns()
        {
            list.Columns.Clear();
            foreach (GHeader.GHeaderItem column in header.Items)
                list.Columns.Add(column.Text, column.Width);
            FitLastColumn();
        }

        void FitLastColumn()
        {
            if (!FullLastColumnWidth || list.Columns.Count == 0)
                return;
            int used = 0;
            for (int i = 0; i < list.Columns.Count - 1; i++)
                used += list.Columns[i].Width;
            list.Columns[list.Columns.Count - 1].Width = Math.Max(40, list.ClientSize.Width - used);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            list.BackColor = BackColor;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            list.ForeColor = ForeColor;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitLastColumn();
        }
    }

    public class GListViewItemCollection : IList
    {
        readonly GListView owner;

        internal GListViewItemCollection(GListView owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return owner.List.Items.Count; }
        }

        public GListViewItem this[int index]
        {
            get { return (GListViewItem)owner.List.Items[index]; }
        }

        // Adds a row with the text in the first column.
        public GListViewItem Add(string text)
        {
            GListViewItem item = new GListViewItem(text);
            owner.List.Items.Add(item);
            owner.Recolor();
            return item;
        }

        public void Clear()
        {
            owner.List.Items.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return owner.List.Items.GetEnumerator();
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            return owner.List.Items.Add((GListViewItem)value).Index;
        }

        bool IList.Contains(object value)
        {
            return owner.List.Items.Contains(value as ListViewItem);
        }

        int IList.IndexOf(object value)
        {
            return owner.List.Items.IndexOf(value as ListViewItem);
        }

        void IList.Insert(int index, object value)
        {
            owner.List.Items.Insert(index, (GListViewItem)value);
        }

        void IList.Remove(object value)
        {
            owner.List.Items.Remove(value as ListViewItem);
        }

        void IList.RemoveAt(int index)
        {
            owner.List.Items.RemoveAt(index);
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)owner.List.Items).CopyTo(array, index);
        }
    }
}
