// Stands for WUL.Ctrls.GCustomListBox, the UI library's list of item controls: it holds, lays out, scrolls, selects, hot-tracks and checks GCustomListItem rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    public class GCustomListBox : GScrollableControl
    {
        readonly GCustomListItemCollection items;
        readonly VScrollBar vbar;
        List<GCustomListItem> selectedCache;
        GCustomListItem current;
        int updateCount;
        int scrollY;
        int contentHeight;
        int hotLightIndex = -1;
        int anchorIndex = -1;
        bool arranging;
        bool checkBoxes;
        bool showZebras;
        Point frameStart = new Point(-1, -1);
        Rectangle frameRect;
        Point pressPoint;
        bool dragArmed;
        List<GCustomListItem> pressedSelection;

        static GCustomListBox()
        {
            Application.AddMessageFilter(new WheelFilter());
        }

        public GCustomListBox()
        {
            SuspendLayout();
            items = CreateItemCollection();
            vbar = new VScrollBar();
            vbar.Dock = DockStyle.Right;
            vbar.Visible = false;
            vbar.SmallChange = 20;
            vbar.ValueChanged += Vbar_ValueChanged;
            Controls.Add(vbar);
            CanClickRemoveSelection = true;
            SelectionMode = SelectionMode.MultiExtended;
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.Selectable, true);
            ResumeLayout(false);
        }

        public event EventHandler SelectedIndexChanged;
        public event EventHandler HotlightIndexChanged;
        public event GCustomListItemCheckEventHandler ItemCheck;
        public event GCustomListSelectItemHandler SelectItem;
        public event ScrollEventHandler Scrolling;

        public GCustomListItemCollection Items
        {
            get { return items; }
        }

        // The collection the list keeps its items in (a subclass may type its indexer more closely).
        protected virtual GCustomListItemCollection CreateItemCollection()
        {
            return new GCustomListItemCollection(this);
        }

        // The selected items in list order.
        public List<GCustomListItem> SelectedItems
        {
            get
            {
                if (selectedCache == null)
                {
                    selectedCache = new List<GCustomListItem>();
                    foreach (GCustomListItem item in items)
                        if (item.Selected)
                            selectedCache.Add(item);
                }
                return selectedCache;
            }
        }

        // The current item: the one selected last while it stays selected, else the first selected. Setting it in
        // check-box select mode selects it and makes it current, the others keep their ticks; otherwise it is selected alone.
        public GCustomListItem SelectedItem
        {
            get { return current != null && current.Selected && current.Owner == this ? current : SelectedItems.Count == 0 ? null : SelectedItems[0]; }
            set
            {
                if (!CheckBoxSelectMode || value == null)
                {
                    SelectedIndex = value == null ? -1 : items.IndexOf(value);
                    return;
                }
                current = value;
                value.Selected = true;
            }
        }

        // Selecting an index clears every other selection; -1 clears all.
        public int SelectedIndex
        {
            get { return SelectedItem == null ? -1 : items.IndexOf(SelectedItem); }
            set
            {
                if (SelectedItems.Count == 1 && SelectedIndex == value)
                    return;
                ChangeSelection(() =>
                {
                    for (int i = 0; i < items.Count; i++)
                        items[i].SetSelectedSilently(i == value && items[i].Selectable);
                });
                anchorIndex = value;
                if (value >= 0)
                    EnsureVisible(value);
            }
        }

        // The item under the mouse (-1: none).
        public int HotLightIndex
        {
            get { return hotLightIndex; }
            set
            {
                if (hotLightIndex == value)
                    return;
                hotLightIndex = value;
                HotlightIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        // One: a single selected item; MultiSimple/MultiExtended: Ctrl and Shift clicks add to it; None: no selection.
        public SelectionMode SelectionMode { get; set; }

        // A plain click toggles an item's selection, as if each item had a check box.
        public bool CheckBoxSelectMode { get; set; }

        // Dragging over empty space selects the items under the dragged frame.
        public bool FrameSelection { get; set; }

        public Color FrameSelectionBorderColor { get; set; } = SystemColors.Highlight;

        public Color FrameSelectionFillColor { get; set; } = Color.FromArgb(64, SystemColors.Highlight);

        public Color HighlightBackColor { get; set; } = Color.FromArgb(204, 228, 247);

        public Color HighlightForeColor { get; set; } = Color.Empty;

        public Color HighlightNoFocusBackColor { get; set; } = Color.FromArgb(217, 217, 217);

        public Color HighlightNoFocusForeColor { get; set; } = Color.Empty;

        public Color HotlightBackColor { get; set; } = Color.FromArgb(229, 243, 251);

        public Color HotlightForeColor { get; set; } = Color.Empty;

        public Color InsertMarkColor { get; set; } = Color.Black;

        // Alternate rows take OddLineColor and EvenLineColor.
        public bool ShowZebras
        {
            get { return showZebras; }
            set
            {
                showZebras = value;
                ItemsChanged();
            }
        }

        public Color OddLineColor { get; set; } = Color.FromArgb(246, 246, 246);

        public Color EvenLineColor { get; set; } = Color.Empty;

        bool MultiSelect
        {
            get { return SelectionMode == SelectionMode.MultiSimple || SelectionMode == SelectionMode.MultiExtended; }
        }

        // Whether a click on empty space clears the selection.
        public bool CanClickRemoveSelection { get; set; }

        public bool LineScroll { get; set; }

        // A fixed row height for every item (0: each item keeps its own height).
        public int FixedItemSize { get; set; }

        public bool CheckBoxes
        {
            get { return checkBoxes; }
            set
            {
                checkBoxes = value;
                foreach (GCustomListItem item in items)
                    if (item.CheckBox != null)
                        item.CheckBox.Visible = value;
            }
        }

        public Point MaxScrollPosition
        {
            get { return new Point(0, Math.Max(0, contentHeight - ItemsArea.Height)); }
        }

        public int ScrollPosition
        {
            get { return scrollY; }
        }

        public void ScrollToVerticalPos(int y)
        {
            y = Math.Max(0, Math.Min(y, MaxScrollPosition.Y));
            if (y == scrollY)
                return;
            int old = scrollY;
            scrollY = y;
            if (vbar.Visible && vbar.Value != y)
                vbar.Value = Math.Min(y, vbar.Maximum);
            ArrangeItems();
            Scrolling?.Invoke(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, old, y, ScrollOrientation.VerticalScroll));
        }

        public void ScrollToTop()
        {
            ScrollToVerticalPos(0);
        }

        public new void ScrollToBottom()
        {
            ScrollToVerticalPos(MaxScrollPosition.Y);
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0)
                updateCount--;
            if (updateCount == 0)
                ArrangeItems();
        }

        protected bool IsUpdating
        {
            get { return updateCount > 0; }
        }

        public void SetSelected(int index, bool value)
        {
            items[index].Selected = value;
        }

        public void ClearSelected()
        {
            ChangeSelection(() =>
            {
                foreach (GCustomListItem item in items)
                    item.SetSelectedSilently(false);
            });
        }

        public void SelectAll()
        {
            ChangeSelection(() =>
            {
                foreach (GCustomListItem item in items)
                    item.SetSelectedSilently(item.Selectable);
            });
        }

        // Selects exactly the items whose bounds meet the rectangle (client coordinates).
        public void SelectByRect(Rectangle rect)
        {
            ChangeSelection(() =>
            {
                foreach (GCustomListItem item in items)
                    item.SetSelectedSilently(item.Selectable && item.Visible && item.Bounds.IntersectsWith(rect));
            });
        }

        public int IndexFromPoint(Point pt)
        {
            GCustomListItem item = GetItemAt(pt.X, pt.Y);
            return item == null ? -1 : item.Index;
        }

        public int IndexFromPoint(int x, int y)
        {
            return IndexFromPoint(new Point(x, y));
        }

        public GCustomListItem GetItemAt(int x, int y)
        {
            foreach (GCustomListItem item in items)
                if (item.Visible && item.Bounds.Contains(x, y))
                    return item;
            return null;
        }

        public GCustomListItem GetItemAt(Point pt)
        {
            return GetItemAt(pt.X, pt.Y);
        }

        public void EnsureVisible(int index)
        {
            if (index < 0 || index >= items.Count || updateCount > 0)
                return;
            GCustomListItem item = items[index];
            Rectangle area = ItemsArea;
            int top = item.Top - area.Top + scrollY;
            if (top < scrollY)
                ScrollToVerticalPos(top);
            else if (top + item.Height > scrollY + area.Height)
                ScrollToVerticalPos(top + item.Height - area.Height);
        }

        // The list scrolls its rows itself (its own bar, the wheel); the container's AutoScroll, which ScrollBars would
        // turn on, stays off so that the header and the bar keep their places.
        public override bool AutoScroll
        {
            get { return false; }
            set { }
        }

        // Scrolls so that the item shows (the list scrolls by itself, not by AutoScroll).
        public new void ScrollControlIntoView(Control control)
        {
            GCustomListItem item = control as GCustomListItem;
            if (item != null && item.Owner == this)
                EnsureVisible(items.IndexOf(item));
        }

        // The indexes of the first and last item that show (-1 when none).
        public void GetVisibleRange(out int first, out int last)
        {
            first = -1;
            last = -1;
            Rectangle area = ItemsArea;
            for (int i = 0; i < items.Count; i++)
            {
                if (!items[i].Visible || !items[i].Bounds.IntersectsWith(area))
                    continue;
                if (first < 0)
                    first = i;
                last = i;
            }
        }

        public void Sort(IComparer comparer)
        {
            items.Sort(comparer);
        }

        // The part of the client area the items scroll in.
        protected virtual Rectangle ItemsArea
        {
            get
            {
                Rectangle r = ClientRectangle;
                if (vbar.Visible)
                    r.Width -= vbar.Width;
                return r;
            }
        }

        // Stacks the items top to bottom, full width; subclasses place them otherwise. Returns the content height.
        protected virtual int LayoutItems(Rectangle area, int scrollOffset)
        {
            int y = 0, row = 0;
            foreach (GCustomListItem item in items)
            {
                if (!item.Visible)
                    continue;
                if (showZebras)
                    item.SetBaseBackColor(row++ % 2 == 1 ? OddLineColor : EvenLineColor);
                int h = FixedItemSize > 0 ? FixedItemSize : item.Height;
                item.SetBounds(area.X, area.Y + y - scrollOffset, area.Width, h);
                y += h;
            }
            return y;
        }

        protected void ArrangeItems()
        {
            if (arranging || updateCount > 0 || IsDisposed)
                return;
            arranging = true;
            try
            {
                SuspendLayout();
                Rectangle area = ItemsArea;
                contentHeight = LayoutItems(area, scrollY);
                bool needBar = contentHeight > area.Height && area.Height > 0;
                if (needBar != vbar.Visible)
                {
                    vbar.Visible = needBar;
                    area = ItemsArea;
                    if (!needBar)
                        scrollY = 0;
                    contentHeight = LayoutItems(area, scrollY);
                }
                int max = Math.Max(0, contentHeight - area.Height);
                if (scrollY > max)
                {
                    scrollY = max;
                    contentHeight = LayoutItems(area, scrollY);
                }
                if (needBar)
                {
                    vbar.Maximum = Math.Max(0, contentHeight - 1);
                    vbar.LargeChange = Math.Max(1, area.Height);
                    vbar.Value = Math.Min(scrollY, vbar.Maximum);
                }
                vbar.BringToFront();
                ResumeLayout();
            }
            finally
            {
                arranging = false;
            }
            Invalidate();
        }

        void Vbar_ValueChanged(object sender, EventArgs e)
        {
            if (!arranging)
                ScrollToVerticalPos(vbar.Value);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            ArrangeItems();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            ScrollToVerticalPos(scrollY - e.Delta / 120 * vbar.SmallChange * 3);
            base.OnMouseWheel(e);
        }

        // Under X the wheel goes to the window that has the focus; as on Windows, it scrolls the list under the pointer.
        sealed class WheelFilter : IMessageFilter
        {
            const int WM_MOUSEWHEEL = 0x020A;

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != WM_MOUSEWHEEL)
                    return false;
                Point screen = Cursor.Position;
                // With no window focused, the window under the pointer.
                Control target = Control.FromChildHandle(m.HWnd), c = target == null ? null : target.TopLevelControl, child;
                foreach (Form form in Application.OpenForms)
                    if (target == null && form.Visible && form.Bounds.Contains(screen))
                        c = form;
                if (c == null)
                    return false;
                while ((child = c.GetChildAtPoint(c.PointToClient(screen), GetChildAtPointSkip.Invisible)) != null)
                    c = child;
                while (c != null && !(c is GCustomListBox))
                    c = c.Parent;
                GCustomListBox list = (GCustomListBox)c;
                // A list with the focus in it gets the wheel itself (a row passes it on to its parent).
                if (list == null || list == target || list.Contains(target))
                    return false;
                Point p = list.PointToClient(screen);
                list.OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, (short)((long)m.WParam >> 16)));
                return true;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            if (GetItemAt(e.X, e.Y) == null && e.Button == MouseButtons.Left)
            {
                if (CanClickRemoveSelection)
                    ClearSelected();
                if (FrameSelection && MultiSelect)
                    frameStart = e.Location;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (frameStart.X >= 0 && e.Button == MouseButtons.Left)
            {
                frameRect = Rectangle.FromLTRB(Math.Min(frameStart.X, e.X), Math.Min(frameStart.Y, e.Y), Math.Max(frameStart.X, e.X), Math.Max(frameStart.Y, e.Y));
                SelectByRect(frameRect);
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (frameStart.X >= 0)
            {
                frameStart = new Point(-1, -1);
                frameRect = Rectangle.Empty;
                Invalidate();
            }
            base.OnMouseUp(e);
        }

        protected override void OnPaint(WUL.Forms.SkinPaintEventArgs e)
        {
            base.OnPaint(e);
            if (frameRect.IsEmpty)
                return;
            using (SolidBrush fill = new SolidBrush(FrameSelectionFillColor))
                e.Graphics.FillRectangle(fill, frameRect);
            using (Pen pen = new Pen(FrameSelectionBorderColor))
                e.Graphics.DrawRectangle(pen, frameRect);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            NotifyFocus(true);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            NotifyFocus(false);
        }

        void NotifyFocus(bool focused)
        {
            foreach (GCustomListItem item in SelectedItems)
                item.RaiseOwnerFocusChanged(focused);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            int index = SelectedIndex;
            if (e.KeyCode == Keys.Down && index + 1 < items.Count)
                SelectedIndex = index + 1;
            else if (e.KeyCode == Keys.Up && index > 0)
                SelectedIndex = index - 1;
            else if (e.KeyCode == Keys.A && e.Control && MultiSelect)
                SelectAll();
            base.OnKeyDown(e);
        }

        // A key pressed while the focus is in a row or the header (a cell or a header item keeps it) is a key of the list:
        // its KeyDown gets it (Ctrl+A, Ctrl+C, Ctrl+X, Ctrl+V, Delete, F2). A text box in a row keeps its keys.
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Control focused = Control.FromChildHandle(msg.HWnd), c = focused;
            while (c != null && c.Parent != this)
                c = c.Parent;
            if ((c is GCustomListItem || c is GHeader) && !(focused is TextBoxBase))
            {
                KeyEventArgs e = new KeyEventArgs(keyData);
                OnKeyDown(e);
                if (e.Handled)
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
        }

        // A click on an item: plain selects it alone, Ctrl toggles it, Shift selects the range from the last click.
        internal void ItemPressed(GCustomListItem item, MouseButtons button)
        {
            pressedSelection = item.Selected ? new List<GCustomListItem>(SelectedItems) : null;
            if (!item.Selectable || SelectionMode == SelectionMode.None)
                return;
            if (!ContainsFocus)
                Focus();
            int index = items.IndexOf(item);
            Keys mods = Control.ModifierKeys;
            if (MultiSelect && ((mods & Keys.Control) != 0 || CheckBoxSelectMode) && button == MouseButtons.Left)
            {
                item.Selected = !item.Selected;
                anchorIndex = index;
            }
            else if (MultiSelect && (mods & Keys.Shift) != 0 && anchorIndex >= 0 && anchorIndex < items.Count)
            {
                int from = Math.Min(anchorIndex, index), to = Math.Max(anchorIndex, index);
                ChangeSelection(() =>
                {
                    for (int i = 0; i < items.Count; i++)
                        items[i].SetSelectedSilently(i >= from && i <= to && items[i].Selectable);
                });
            }
            else if (button == MouseButtons.Left || !item.Selected)
            {
                SelectedIndex = index;
            }
        }

        // A press on an item, raised in list coordinates without the list's own handling of a press (focus, empty space).
        internal void ItemMouseDown(GCustomListItem item, MouseEventArgs e)
        {
            Point p = PointToClient(item.PointToScreen(e.Location));
            pressPoint = p;
            dragArmed = e.Button == MouseButtons.Left;
            base.OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
        }

        // A press on a row then a move past the drag size with the left button down starts a drag (DragStart), once per
        // press. A press on a selected row (which selects it alone, or unticks it) drags the selection it had before.
        internal void ItemMouseMove(GCustomListItem item, MouseEventArgs e)
        {
            Point p = PointToClient(item.PointToScreen(e.Location));
            Size drag = SystemInformation.DragSize;
            if (!dragArmed || e.Button != MouseButtons.Left || (Math.Abs(p.X - pressPoint.X) <= drag.Width && Math.Abs(p.Y - pressPoint.Y) <= drag.Height))
                return;
            dragArmed = false;
            if (pressedSelection != null)
                ChangeSelection(() =>
                {
                    foreach (GCustomListItem i in items)
                        i.SetSelectedSilently(pressedSelection.Contains(i));
                });
            OnDragStart(new GControlEventArgs(this));
        }

        internal void ItemDoubleClicked(GCustomListItem item, MouseEventArgs e)
        {
            Point p = PointToClient(item.PointToScreen(e.Location));
            OnMouseDoubleClick(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
        }

        // Several selection changes that raise SelectedIndexChanged once (with the row's arguments when one row changed).
        void ChangeSelection(Action change)
        {
            List<GCustomListItem> before = SelectedItems;
            change();
            selectedCache = null;
            List<GCustomListItem> after = SelectedItems;
            bool changed = before.Count != after.Count;
            for (int i = 0; !changed && i < before.Count; i++)
                changed = before[i] != after[i];
            if (!changed)
                return;
            GCustomListSelectItemEventArgs args = null;
            int count = 0;
            foreach (GCustomListItem item in items)
                if (before.Contains(item) != item.Selected)
                {
                    args = new GCustomListSelectItemEventArgs(items.IndexOf(item), item, item.Selected);
                    OnSelectItem(args);
                    count++;
                }
            OnSelectedIndexChanged(count == 1 ? args : EventArgs.Empty);
        }

        internal void ItemSelectedChanged(GCustomListItem item)
        {
            selectedCache = null;
            if (item.Selected)
            {
                anchorIndex = items.IndexOf(item);
                current = item;
            }
            GCustomListSelectItemEventArgs args = new GCustomListSelectItemEventArgs(items.IndexOf(item), item, item.Selected);
            OnSelectItem(args);
            OnSelectedIndexChanged(args);
        }

        internal void ItemCheckedChanged(GCustomListItem item)
        {
            OnItemCheck(new GCustomListItemCheckEventArgs(item, items.IndexOf(item), item.Checked));
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            SelectedIndexChanged?.Invoke(this, e);
        }

        protected virtual void OnSelectItem(GCustomListSelectItemEventArgs e)
        {
            SelectItem?.Invoke(this, e);
        }

        protected virtual void OnItemCheck(GCustomListItemCheckEventArgs e)
        {
            ItemCheck?.Invoke(this, e);
        }

        // Called when an item joins the list (after it is a child control).
        protected virtual void OnItemAdded(GCustomListItem item)
        {
        }

        // Called when an item leaves the list.
        protected virtual void OnItemRemoved(GCustomListItem item)
        {
        }

        internal void Attach(GCustomListItem item)
        {
            // A Controls.Clear (the program clears a list so) takes the list's own bar away too.
            if (vbar.Parent != this)
                Controls.Add(vbar);
            Controls.Add(item);
            item.SetOwner(this);
            OnItemAdded(item);
            if (item.Selected)
                selectedCache = null;
        }

        // A row taken out through Controls leaves the list's items.
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            GCustomListItem item = e.Control as GCustomListItem;
            if (item != null && item.Owner == this)
                items.Remove(item);
        }

        internal void Detach(GCustomListItem item)
        {
            bool wasSelected = item.Selected;
            item.SetOwner(null);
            Controls.Remove(item);
            if (hotLightIndex >= items.Count)
                hotLightIndex = -1;
            OnItemRemoved(item);
            if (wasSelected)
            {
                selectedCache = null;
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        internal void ItemsChanged()
        {
            selectedCache = null;
            ArrangeItems();
        }
    }

    // The items of a GCustomListBox, in display order.
    public class GCustomListItemCollection : IList, IEnumerable<GCustomListItem>
    {
        readonly GCustomListBox owner;
        readonly List<GCustomListItem> list = new List<GCustomListItem>();

        public GCustomListItemCollection(GCustomListBox owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public GCustomListItem this[int index]
        {
            get { return list[index]; }
        }

        public int Add(GCustomListItem item)
        {
            list.Add(item);
            owner.Attach(item);
            owner.ItemsChanged();
            return list.Count - 1;
        }

        public void AddRange(GCustomListItem[] newItems)
        {
            owner.BeginUpdate();
            foreach (GCustomListItem item in newItems)
            {
                list.Add(item);
                owner.Attach(item);
            }
            owner.EndUpdate();
            owner.ItemsChanged();
        }

        public void Insert(int index, GCustomListItem item)
        {
            list.Insert(index, item);
            owner.Attach(item);
            owner.ItemsChanged();
        }

        public void Remove(GCustomListItem item)
        {
            if (item == null || !list.Remove(item))
                return;
            owner.Detach(item);
            owner.ItemsChanged();
        }

        public void RemoveAt(int index)
        {
            Remove(list[index]);
        }

        public void Clear()
        {
            owner.BeginUpdate();
            GCustomListItem[] old = list.ToArray();
            list.Clear();
            foreach (GCustomListItem item in old)
                owner.Detach(item);
            owner.EndUpdate();
            owner.ItemsChanged();
        }

        public bool Contains(GCustomListItem item)
        {
            return list.Contains(item);
        }

        public int IndexOf(GCustomListItem item)
        {
            return list.IndexOf(item);
        }

        public void Sort(IComparer comparer)
        {
            list.Sort((a, b) => comparer.Compare(a, b));
            owner.ItemsChanged();
        }

        // Moves the item at index `from` to index `to`.
        public void MoveItem(int from, int to)
        {
            GCustomListItem item = list[from];
            list.RemoveAt(from);
            list.Insert(to, item);
            owner.ItemsChanged();
        }

        public IEnumerator<GCustomListItem> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        object IList.this[int index]
        {
            get { return list[index]; }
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
            return Add((GCustomListItem)value);
        }

        bool IList.Contains(object value)
        {
            return Contains(value as GCustomListItem);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf(value as GCustomListItem);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (GCustomListItem)value);
        }

        void IList.Remove(object value)
        {
            Remove(value as GCustomListItem);
        }

        object ICollection.SyncRoot
        {
            get { return list; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)list).CopyTo(array, index);
        }
    }
}
