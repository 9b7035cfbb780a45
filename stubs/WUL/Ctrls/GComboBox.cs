// Stands for WUL.Ctrls.GComboBox, the UI library's combo box: a WinForms ComboBox inside a G control, owner-drawn items
// (SkinDrawItemEventArgs, declared with the list controls), and a checked drop-down list when CheckBoxes is set.
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    // The checked list that drops down under a combo box with CheckBoxes set.
    public class GDropDownListBox : CheckedListBox
    {
        public GDropDownListBox()
        {
            CheckOnClick = true;
            BorderStyle = BorderStyle.None;
            IntegralHeight = false;
        }

        public Point ContentMargin { get; set; }

        public bool AutoEllipsis { get; set; }
    }

    public class GComboBox : GControl
    {
        readonly ComboBox combo;
        readonly GDropDownListBox dropDownList;
        readonly ToolStripDropDown popup;
        string placeHolderText;

        public GComboBox()
        {
            combo = new ComboBox();
            combo.Dock = DockStyle.Fill;
            combo.FlatStyle = FlatStyle.Flat;
            combo.DrawMode = DrawMode.OwnerDrawFixed;
            combo.DrawItem += Combo_DrawItem;
            combo.SelectedIndexChanged += delegate { OnSelectedIndexChanged(EventArgs.Empty); };
            combo.TextChanged += delegate { OnTextChanged(EventArgs.Empty); };
            combo.DropDown += Combo_DropDown;
            combo.DropDownClosed += delegate { if (!CheckBoxes) OnDropDownClosed(EventArgs.Empty); };
            combo.KeyDown += delegate(object s, KeyEventArgs e) { OnKeyDown(e); };
            combo.KeyPress += delegate(object s, KeyPressEventArgs e) { OnKeyPress(e); };
            combo.MouseEnter += delegate(object s, EventArgs e) { OnMouseEnter(e); };
            combo.MouseLeave += delegate(object s, EventArgs e) { OnMouseLeave(e); };
            Controls.Add(combo);
            Padding = new Padding(1);

            dropDownList = new GDropDownListBox();
            ToolStripControlHost host = new ToolStripControlHost(dropDownList);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            popup = new ToolStripDropDown();
            popup.Padding = Padding.Empty;
            popup.Items.Add(host);
            popup.Closed += delegate { OnDropDownClosed(EventArgs.Empty); };
        }

        public event EventHandler SelectedIndexChanged;
        public event EventHandler DropDownClosed;
        public event SkinDrawItemEventHandler DrawItem;

        public ComboBox.ObjectCollection Items
        {
            get { return combo.Items; }
        }

        public object SelectedItem
        {
            get { return combo.SelectedItem; }
            set { combo.SelectedItem = value; }
        }

        public int SelectedIndex
        {
            get { return combo.SelectedIndex; }
            set { combo.SelectedIndex = value; }
        }

        public override string Text
        {
            get { return combo.Text; }
            set { combo.Text = value; }
        }

        public int ItemHeight
        {
            get { return combo.ItemHeight; }
            set { combo.ItemHeight = value; }
        }

        public ComboBoxStyle DropDownStyle
        {
            get { return combo.DropDownStyle; }
            set { combo.DropDownStyle = value; }
        }

        public int DropDownWidth
        {
            get { return combo.DropDownWidth; }
            set { combo.DropDownWidth = value; }
        }

        public int MaxDropDownItems
        {
            get { return combo.MaxDropDownItems; }
            set { combo.MaxDropDownItems = value; }
        }

        public int MaxLength
        {
            get { return combo.MaxLength; }
            set { combo.MaxLength = value; }
        }

        public HorizontalAlignment TextAlign { get; set; }

        // The drop-down shows the items as a checked list instead of picking one.
        public bool CheckBoxes { get; set; }

        public string CheckBoxSkin { get; set; }

        public SelectionMode SelectionMode { get; set; }

        // A plain click on an item of the checked list toggles its check.
        public bool CheckBoxSelectMode
        {
            get { return dropDownList.CheckOnClick; }
            set { dropDownList.CheckOnClick = value; }
        }

        // Grey text drawn in the box while no item is picked.
        public string PlaceHolderText
        {
            get { return placeHolderText; }
            set
            {
                placeHolderText = value;
                combo.Invalidate();
            }
        }

        // The checked list over the same items, in the same order (so indexes match Items).
        public GDropDownListBox DropDownListBox
        {
            get
            {
                SyncDropDownList();
                return dropDownList;
            }
        }

        public void BeginUpdate()
        {
            combo.BeginUpdate();
        }

        public void EndUpdate()
        {
            combo.EndUpdate();
        }

        void SyncDropDownList()
        {
            bool same = dropDownList.Items.Count == combo.Items.Count;
            for (int i = 0; same && i < combo.Items.Count; i++)
                same = Equals(dropDownList.Items[i], combo.Items[i]);
            if (same)
                return;
            object[] wasChecked = new object[dropDownList.CheckedItems.Count];
            dropDownList.CheckedItems.CopyTo(wasChecked, 0);
            dropDownList.BeginUpdate();
            dropDownList.Items.Clear();
            foreach (object item in combo.Items)
                dropDownList.Items.Add(item, Array.IndexOf(wasChecked, item) >= 0);
            dropDownList.EndUpdate();
        }

        void Combo_DropDown(object sender, EventArgs e)
        {
            if (!CheckBoxes)
                return;
            BeginInvoke(new MethodInvoker(() =>
            {
                combo.DroppedDown = false;
                SyncDropDownList();
                int rows = Math.Max(1, Math.Min(combo.Items.Count, combo.MaxDropDownItems));
                dropDownList.Size = new Size(Math.Max(Width, combo.DropDownWidth), rows * dropDownList.ItemHeight + 4);
                popup.Show(this, new Point(0, Height));
            }));
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            SelectedIndexChanged?.Invoke(this, e);
        }

        protected virtual void OnDropDownClosed(EventArgs e)
        {
            DropDownClosed?.Invoke(this, e);
        }

        void Combo_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
            {
                if (!string.IsNullOrEmpty(placeHolderText) && combo.Text.Length == 0)
                    TextRenderer.DrawText(e.Graphics, placeHolderText, e.Font, e.Bounds, SystemColors.GrayText,
                        TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                return;
            }
            bool selected = (e.State & DrawItemState.Selected) != 0;
            SkinDrawItemEventArgs args = new SkinDrawItemEventArgs(e.Graphics, combo.Items[e.Index], e.Index, e.Bounds, e.Font,
                selected ? SystemColors.HighlightText : ForeColor, selected ? SystemColors.Highlight : combo.BackColor);
            using (SolidBrush back = new SolidBrush(args.BackColor))
                e.Graphics.FillRectangle(back, e.Bounds);
            OnDrawItem(args);
            if (args.DrawDefault)
            {
                using (SolidBrush back = new SolidBrush(args.BackColor))
                    e.Graphics.FillRectangle(back, e.Bounds);
                TextRenderer.DrawText(e.Graphics, combo.GetItemText(args.Item), args.Font, args.Bounds, args.ForeColor,
                    TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        protected virtual void OnDrawItem(SkinDrawItemEventArgs e)
        {
            DrawItem?.Invoke(this, e);
        }

        protected override void OnPaintBorder(SkinPaintEventArgs e)
        {
            Color color = !BorderColor.IsEmpty ? BorderColor : (ContainsFocus || Hot) ? SystemColors.Highlight : SystemColors.ControlDark;
            using (Pen pen = new Pen(color))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            combo.ForeColor = ForeColor;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            combo.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                popup.Dispose();
            base.Dispose(disposing);
        }
    }

    // Named by alias lines only; nothing creates it.
    public class GComboBoxItem
    {
    }
}
