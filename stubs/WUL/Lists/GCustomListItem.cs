// Stands for WUL.Ctrls.GCustomListItem, the UI library's list row: a control that a GCustomListBox holds, selects, hot-tracks and checks.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    public class GCustomListItem : GControl
    {
        GCustomListBox owner;
        bool selected;
        bool isChecked;
        bool highlighted;
        bool hot;
        Color normalBackColor;
        bool foreHighlighted;
        Color normalForeColor;
        GCheckBox checkBox;
        bool checkBoxInitialized;

        public GCustomListItem()
        {
            Selectable = true;
        }

        public event GCustomListSelectItemHandler SelectedChanged;

        // The list that holds this item, or null.
        public GCustomListBox Owner
        {
            get { return owner; }
        }

        public int Index
        {
            get { return owner == null ? -1 : owner.Items.IndexOf(this); }
        }

        // A non-selectable item ignores clicks and selection requests from its list.
        public bool Selectable { get; set; }

        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value)
                    return;
                selected = value;
                TickAsSelected();
                UpdateHighlight();
                OnSelectedChanged(new GCustomListSelectItemEventArgs(Index, this, value));
                if (owner != null)
                    owner.ItemSelectedChanged(this);
            }
        }

        public GCheckBox CheckBox
        {
            get
            {
                EnsureCheckBox();
                return checkBox;
            }
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                EnsureCheckBox();
                if (checkBox != null)
                    checkBox.Checked = value;
                if (owner != null)
                    owner.ItemCheckedChanged(this);
                if (owner != null && owner.CheckBoxSelectMode && Selectable)
                    Selected = value;
            }
        }

        // In check-box select mode the tick is the selection.
        void TickAsSelected()
        {
            if (owner != null && owner.CheckBoxSelectMode)
                Checked = selected;
        }

        // The part of the item that the list's viewport shows, in item coordinates.
        public Rectangle VisibleRectangle
        {
            get
            {
                if (Parent == null)
                    return ClientRectangle;
                Rectangle r = Rectangle.Intersect(Bounds, Parent.ClientRectangle);
                if (r.IsEmpty)
                    return Rectangle.Empty;
                r.Offset(-Left, -Top);
                return r;
            }
        }

        public void EnsureVisible()
        {
            if (owner != null)
                owner.EnsureVisible(Index);
        }

        // The check box that shows Checked; none by default.
        protected virtual GCheckBox InitCheckBox()
        {
            return null;
        }

        // Ties the check box to Checked; it shows when the owner list has CheckBoxes or CheckBoxSelectMode on.
        protected virtual void InitCheckBox(GCheckBox checkBox)
        {
            // A box the item ticked itself before it was tied (the duplicate copies of DevDuplicateListItem start
            // ticked) ticks the item, rather than being cleared by it.
            if (checkBox.Checked)
                Checked = true;
            checkBox.Checked = isChecked;
            checkBox.CheckedChanged -= CheckBox_CheckedChanged;
            checkBox.CheckedChanged += CheckBox_CheckedChanged;
            if (owner != null)
                checkBox.Visible = owner.CheckBoxes || owner.CheckBoxSelectMode;
        }

        void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Checked = ((GCheckBox)sender).Checked;
        }

        void EnsureCheckBox()
        {
            if (checkBoxInitialized)
                return;
            checkBoxInitialized = true;
            checkBox = InitCheckBox();
            if (checkBox != null)
                InitCheckBox(checkBox);
        }

        protected virtual void OnSelectedChanged(GCustomListSelectItemEventArgs e)
        {
            SelectedChanged?.Invoke(this, e);
        }

        // The owner list got or lost the focus (e.NewState); selected items redraw their highlight.
        protected virtual void OnOwnerFocusChanged(GCustomListSelectItemEventArgs e)
        {
            UpdateHighlight();
        }

        internal void SetOwner(GCustomListBox list)
        {
            owner = list;
            if (list != null)
            {
                checkBoxInitialized = false;
                EnsureCheckBox();
            }
        }

        internal void RaiseOwnerFocusChanged(bool focused)
        {
            OnOwnerFocusChanged(new GCustomListSelectItemEventArgs(Index, this, focused));
        }

        internal void SetSelectedSilently(bool value)
        {
            if (selected == value)
                return;
            selected = value;
            TickAsSelected();
            UpdateHighlight();
            OnSelectedChanged(new GCustomListSelectItemEventArgs(Index, this, value));
        }

        // Selected items take the owner's highlight colours, the item under the mouse its hot-light colour.
        void UpdateHighlight()
        {
            Color back = Color.Empty, fore = Color.Empty;
            if (owner != null && selected)
            {
                bool focused = owner.ContainsFocus;
                back = focused ? owner.HighlightBackColor : owner.HighlightNoFocusBackColor;
                fore = focused ? owner.HighlightForeColor : owner.HighlightNoFocusForeColor;
            }
            else if (owner != null && hot)
            {
                back = owner.HotlightBackColor;
                fore = owner.HotlightForeColor;
            }
            if (!back.IsEmpty)
            {
                if (!highlighted)
                    normalBackColor = BackColor;
                highlighted = true;
                BackColor = back;
            }
            else if (highlighted)
            {
                highlighted = false;
                BackColor = normalBackColor;
            }
            if (!fore.IsEmpty)
            {
                if (!foreHighlighted)
                    normalForeColor = ForeColor;
                foreHighlighted = true;
                ForeColor = fore;
            }
            else if (foreHighlighted)
            {
                foreHighlighted = false;
                ForeColor = normalForeColor;
            }
        }

        internal void SetBaseBackColor(Color color)
        {
            if (highlighted)
                normalBackColor = color;
            else
                BackColor = color;
        }

        // Presses on the item and on its child controls (other than check boxes; a radio button selects its row) go to the owner list.
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            WatchChild(e.Control);
        }

        void WatchChild(Control c)
        {
            c.MouseLeave -= Child_MouseLeave;
            c.MouseLeave += Child_MouseLeave;
            c.MouseHover -= Child_MouseHover;
            c.MouseHover += Child_MouseHover;
            if ((c is GCheckBox && !(c is GRadioButton)) || c is TextBoxBase)
                return;
            c.MouseDown -= Child_MouseDown;
            c.MouseDown += Child_MouseDown;
            c.MouseMove -= Child_MouseMove;
            c.MouseMove += Child_MouseMove;
            if (c is GCustomListViewSubItem || c is GLabel || c is GImage)
            {
                c.MouseClick -= Child_MouseClick;
                c.MouseClick += Child_MouseClick;
                c.MouseDoubleClick -= Child_MouseDoubleClick;
                c.MouseDoubleClick += Child_MouseDoubleClick;
            }
            c.ControlAdded -= Child_ControlAdded;
            c.ControlAdded += Child_ControlAdded;
            foreach (Control child in c.Controls)
                WatchChild(child);
        }

        void Child_ControlAdded(object sender, ControlEventArgs e)
        {
            WatchChild(e.Control);
        }

        // Clicks on display-only children (cells, labels, images) count as clicks on the item.
        MouseEventArgs ToItem(object sender, MouseEventArgs e)
        {
            Point p = PointToClient(((Control)sender).PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
        }

        void Child_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(ToItem(sender, e));
        }

        void Child_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OnMouseDoubleClick(ToItem(sender, e));
        }

        bool PointerInside
        {
            get { return ClientRectangle.Contains(PointToClient(Control.MousePosition)); }
        }

        // The pointer moving into a child does not leave the item (its leave message is dropped); leaving a child for
        // a place outside the item does; hovering a child hovers the item.
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x2A3 && PointerInside)   // WM_MOUSELEAVE
                return;
            base.WndProc(ref m);
        }

        void Child_MouseLeave(object sender, EventArgs e)
        {
            if (!PointerInside)
                OnMouseLeave(EventArgs.Empty);
        }

        void Child_MouseHover(object sender, EventArgs e)
        {
            OnMouseHover(e);
        }

        // A double-click's second press (Clicks 2) keeps the selection the first made: in check-box select mode it
        // would untick the item again, and the list's double-click would find nothing selected. Mono counts a quick
        // press on another row as a second press too: it is one only on the row pressed before (else no double-click).
        // A press on the item (or a cell of it) reaches the list's MouseDown too, after the selection it makes.
        static GCustomListItem lastPressed;
        bool secondPress;

        void Press(MouseEventArgs e)
        {
            secondPress = e.Clicks >= 2 && lastPressed == this;
            lastPressed = this;
            if (owner != null && !secondPress)
                owner.ItemPressed(this, e.Button);
        }

        void Child_MouseDown(object sender, MouseEventArgs e)
        {
            Press(e);
            if (owner != null)
                owner.ItemMouseDown(this, ToItem(sender, e));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Press(e);
            base.OnMouseDown(e);
            if (owner != null)
                owner.ItemMouseDown(this, e);
        }

        // The item (or the cell) that took the press gets the moves; the list sees them for its drag.
        void Child_MouseMove(object sender, MouseEventArgs e)
        {
            if (owner != null)
                owner.ItemMouseMove(this, ToItem(sender, e));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (owner != null)
                owner.ItemMouseMove(this, e);
        }

        // A double-click on the item (or a cell of it) reaches the list too.
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (!secondPress)
                return;
            base.OnMouseDoubleClick(e);
            if (owner != null)
                owner.ItemDoubleClicked(this, e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hot = true;
            UpdateHighlight();
            if (owner != null)
                owner.HotLightIndex = Index;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hot = ClientRectangle.Contains(PointToClient(Control.MousePosition));
            UpdateHighlight();
            base.OnMouseLeave(e);
        }
    }
}
