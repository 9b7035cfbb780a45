// Stands for WUL.Ctrls.GListBox, the UI library's owner-drawn list of plain items with optional check boxes (analog of CheckedListBox).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class GListBox : GControl
    {
        readonly GListBoxItemCollection items;
        readonly List<object> checkedItems = new List<object>();
        int itemHeight = 20;
        int selectedIndex = -1;
        bool checkBoxes;

        public GListBox()
        {
            items = new GListBoxItemCollection(this);
            AutoScroll = true;
            CheckSize = new Size(13, 13);
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.Selectable, true);
        }

        public event GListBoxItemCheckedEventHandler ItemChecked;
        public event EventHandler SelectedIndexChanged;

        public GListBoxItemCollection Items
        {
            get { return items; }
        }

        // The checked items in list order.
        public IList CheckedItems
        {
            get
            {
                List<object> list = new List<object>();
                foreach (object item in items)
                    if (checkedItems.Contains(item))
                        list.Add(item);
                return list;
            }
        }

        public bool CheckBoxes
        {
            get { return checkBoxes; }
            set
            {
                checkBoxes = value;
                Invalidate();
            }
        }

        public Size CheckSize { get; set; }

        public int ItemHeight
        {
            get { return itemHeight; }
            set
            {
                itemHeight = Math.Max(1, value);
                ItemsChanged();
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value)
                    return;
                selectedIndex = value;
                Invalidate();
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool GetItemChecked(int index)
        {
            return checkedItems.Contains(items[index]);
        }

        public void SetItemChecked(int index, bool value)
        {
            object item = items[index];
            if (checkedItems.Contains(item) == value)
                return;
            if (value)
                checkedItems.Add(item);
            else
                checkedItems.Remove(item);
            Invalidate();
            ItemChecked?.Invoke(this, new GListBoxItemCheckedEventArgs(index, value));
        }

        internal void ItemsChanged()
        {
            AutoScrollMinSize = new Size(0, items.Count * itemHeight);
            for (int i = checkedItems.Count - 1; i >= 0; i--)
                if (!items.Contains(checkedItems[i]))
                    checkedItems.RemoveAt(i);
            if (selectedIndex >= items.Count)
                SelectedIndex = -1;
            Invalidate();
        }

        int IndexAt(Point pt)
        {
            int i = (pt.Y - AutoScrollPosition.Y) / itemHeight;
            return pt.Y >= 0 && i >= 0 && i < items.Count ? i : -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            int i = IndexAt(e.Location);
            if (i >= 0)
            {
                SelectedIndex = i;
                if (checkBoxes && e.Button == MouseButtons.Left && e.X - AutoScrollPosition.X < CheckSize.Width + 8)
                    SetItemChecked(i, !GetItemChecked(i));
            }
            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && checkBoxes && selectedIndex >= 0)
                SetItemChecked(selectedIndex, !GetItemChecked(selectedIndex));
            base.OnKeyDown(e);
        }

        // Each row: highlight when selected, the check box, then the item's text.
        protected override void OnPaint(SkinPaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < items.Count; i++)
            {
                Rectangle row = new Rectangle(AutoScrollPosition.X, AutoScrollPosition.Y + i * itemHeight, ClientSize.Width, itemHeight);
                if (!row.IntersectsWith(e.ClipRectangle))
                    continue;
                Color fore = ForeColor;
                if (i == selectedIndex)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, row);
                    fore = SystemColors.HighlightText;
                }
                int x = row.X + 4;
                if (checkBoxes)
                {
                    bool isChecked = GetItemChecked(i);
                    Rectangle box = new Rectangle(x, row.Y + (itemHeight - CheckSize.Height) / 2, CheckSize.Width, CheckSize.Height);
                    CheckBoxRenderer.DrawCheckBox(e.Graphics, box.Location, isChecked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
                    x += CheckSize.Width + 6;
                }
                TextRenderer.DrawText(e.Graphics, Convert.ToString(items[i]), Font, new Rectangle(x, row.Y, Math.Max(0, row.Right - x), itemHeight), fore,
                    TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }
    }

    public class GListBoxItemCollection : IEnumerable
    {
        readonly GListBox owner;
        readonly List<object> list = new List<object>();

        internal GListBoxItemCollection(GListBox owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public object this[int index]
        {
            get { return list[index]; }
        }

        public int Add(object item)
        {
            list.Add(item);
            owner.ItemsChanged();
            return list.Count - 1;
        }

        public void AddRange(object[] items)
        {
            list.AddRange(items);
            owner.ItemsChanged();
        }

        public void Remove(object item)
        {
            list.Remove(item);
            owner.ItemsChanged();
        }

        public void Clear()
        {
            list.Clear();
            owner.ItemsChanged();
        }

        public bool Contains(object item)
        {
            return list.Contains(item);
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
