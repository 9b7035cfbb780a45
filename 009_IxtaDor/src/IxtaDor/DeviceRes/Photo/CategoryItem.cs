/*
 * Shows one titled group of photo thumbnails: a header panel holds a select checkbox, the title
 * and a count, and below it sits a photo view sized to fit its rows. Selection, drag-and-drop and
 * Ctrl+A are handed to the owning CategoryView, while Delete is passed up to the enclosing
 * PhotoPage. The header checkbox and the view's selection are kept in step both ways. Ticking the
 * box selects or clears the view, and each selection change sets the box to checked, unchecked or
 * indeterminate. Add and Remove raise ItemAdded and ItemRemoved so the owner can follow the items,
 * but only Remove refreshes the count label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Forms;

namespace IxtaDor.DeviceRes.Photo
{
    public partial class CategoryItem : GUserControl
    {
        /// <summary>
        /// The CategoryView that receives this item's select-all, current-item and drag-and-drop
        /// calls.
        /// </summary>
        CategoryView owner;
        int addHeight;

        /// <summary>
        /// When true, the count label stands in for the hidden title and the Count setter appends a
        /// localized word after the number.
        /// </summary>
        bool isHideTitle = false;

        public event Action<GPhotoItem> ItemAdded;
        /// <summary>
        /// Raised before the item is taken out of the view, so handlers can still find it there.
        /// </summary>
        public event Action<GPhotoItem> ItemRemoved;
        public event EventHandler SelectedValueChanged;
        public event MouseEventHandler MouseDoubleClick;
        /// <summary>
        /// Both sizes are scaled through Global.Scale and applied to pvPhoto in the constructor,
        /// replacing the designer's zero icon spacing.
        /// </summary>
        Size ThumbSize = new Size(Global.Scale(120), Global.Scale(120));
        Size IconSpacing = new Size(Global.Scale(15), Global.Scale(15));
        public CategoryItem(CategoryView owner, string name, int count, int addHeight)
        {
            InitializeComponent();
            this.owner = owner;
            this.addHeight = addHeight;
            this.Dock = DockStyle.Top;

            // The designer leaves the checkbox ticked, and a new item starts unticked here.
            cbSelect.Checked = false;

            this.lblTitle.Text = name;
            // The count label is placed from the title's width at this moment, so a later Title
            // change does not move it.
            this.lblCount.Location = new Point(this.lblTitle.Left + this.lblTitle.Width + Global.Scale(6), this.lblTitle.Top);
            this.Count = count;

            this.pvPhoto.ThumbnailSize = ThumbnailSize.Big;
            this.pvPhoto.ThumbSize = ThumbSize;
            this.pvPhoto.IconSpacing = IconSpacing;
            // Removed items are kept alive here. Clear sets this flag to true before emptying the
            // view and does not set it back.
            pvPhoto.DisposeRemovedItem = false;
            pvPhoto.SelectedValueChanged += pvPhoto_SelectedValueChanged;
            pvPhoto.FrameSelection = false;

            pvPhoto.HighlightBackColor = Global.HighlightBackColor;
            pvPhoto.HotlightBackColor = Global.HotlightBackColor;
            pvPhoto.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
        }

        public string Title
        {
            get
            {
                return lblTitle.Text;
            }
            set
            {
                lblTitle.Text = value;
            }
        }

        public int Count
        {
            get
            {
                return int.Parse(lblCount.Text);
            }
            set
            {
                if (isHideTitle)
                    lblCount.Text = string.Format("{0} ", value) + WUL.Localization.ML.GetText("INF_viewPhotos", "Photos");
                else
                    lblCount.Text = string.Format("{0}", value);

                // The label only ever grows. A text 60 wide against a label 50 wide widens it to
                // 60, but shorter text keeps the old width. When the background is visible it
                // widens too and is re-centred, at (60 - 60) / 2 = 0 from the label's left.
                int width = TextRenderer.MeasureText(lblCount.Text, lblCount.Font).Width;
                if (width > lblCount.Width)
                    lblCount.Width = width;

                if (imgCountBG.Visible && width > imgCountBG.Width)
                {
                    imgCountBG.Width = width;
                    imgCountBG.Left = lblCount.Left + ((lblCount.Width - imgCountBG.Width) / 2);
                }
            }
        }

        public bool Checked
        {
            get
            {
                return cbSelect.Checked;
            }
            set
            {
                // If the value is already set, the handler is called directly, so the select-all
                // or clear is applied again whether or not the value changes.
                if (cbSelect.Checked == value)
                    cbSelect_CheckedChanged(null, null);
                cbSelect.Checked = value;
            }
        }

        /// <summary>
        /// Only the label state changes here and the current count text stays as it is, so set this
        /// before Count for the localized suffix to appear.
        /// </summary>
        public bool IsHideTitle
        {
            set
            {
                isHideTitle = value;
                lblTitle.Visible = !value;
                lblCount.Visible = value;
                lblCount.ForeColor = Color.FromArgb(77, 77, 77);
            }
        }

        public GPhotoView PhotoView
        {
            get
            {
                return pvPhoto;
            }
        }

        public void AdjustCountLeft(int parentWidth)
        {
            // This pins the count 48 scaled pixels from the parent's right edge. At scale 1 with
            // parentWidth 800 and a label 50 wide, Left is 702. A background 36 wide is centred at
            // 702 + 7 = 709, and the separator becomes its own Left + 745 + 32 wide.
            lblCount.Left = parentWidth - lblCount.Width - Global.Scale(48);
            imgCountBG.Left = lblCount.Left + ((lblCount.Width - imgCountBG.Width) / 2);
            imgSeperator.Width = imgSeperator.Left + imgCountBG.Right + Global.Scale(32);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Drags entering the parent are also routed to the owner's DragEnter logic.
            if (Parent is GControl)
                ((GControl)Parent).DragEnter +=new DragEventHandler(pvPhoto_DragEnter);
        }

        private void pvPhoto_SelectedValueChanged(object sender, EventArgs e)
        {
            // The header checkbox is recomputed before subscribers hear of the change, and they
            // get pvPhoto as the sender.
            UpdateCheckState();

            EventHandler handler = this.SelectedValueChanged;
            if (handler != null)
                handler(sender, e);
        }

        public void Clear()
        {
            try
            {
                // Items cleared here are disposed, unlike items removed later. Any exception from
                // clearing or stopping the thumbnail thread is swallowed.
                pvPhoto.DisposeRemovedItem = true;
                pvPhoto.Items.Clear();
                pvPhoto.KillThumbThread();
            }
            catch { }
        }

        public int Add(GPhotoItem item)
        {
            // The count label is not refreshed here, so callers must call UpdateCount.
            int result = pvPhoto.Items.Add(item);

            if (ItemAdded != null)
                ItemAdded(item);

            return result;
        }

        public void RemoveSelectedItems()
        {
            // The loop walks backwards so each removal leaves the indices still to be visited
            // unshifted.
            for (int i = pvPhoto.Items.Count - 1; i >= 0; i--)
            {
                if (pvPhoto.Items[i].Selected)
                    Remove(pvPhoto.Items[i]);
            }
        }

        void Remove(GPhotoItem item)
        {
            if (ItemRemoved != null)
                ItemRemoved(item);
            pvPhoto.Items.Remove(item);
            UpdateCount();
        }

        public void UpdateCount()
        {
            this.Count = pvPhoto.Items.Count;
        }

        void ShowRealHeight(int add = 0)
        {
            // Rows are rounded up, so 7 items in 3 slots give ceil(2.33) = 3 rows. The height is
            // the header plus 3 times (item height + top padding + spacing), less 8 scaled pixels,
            // and an empty view leaves only the header less 8.
            int slotCount = pvPhoto.GetSlotCount();
            double rowCount = Math.Ceiling(pvPhoto.Items.Count * 1.0 / slotCount);
            this.Height = pvPhoto.Margin.Top + pnlTop.Height
                + (pvPhoto.ItemSize.Height + pvPhoto.Padding.Top + pvPhoto.IconSpacing.Height) * (int)rowCount - Global.Scale(8);
        }

        public void SelectAll(bool selected = true)
        {
            pvPhoto.SelectAll();
        }

        public void UnSelectAll(bool selected = true)
        {
            pvPhoto.ClearSelected();
        }

        public void SmartSelect(bool selected = true)
        {
            // Every item except the first is selected, and the first is flagged as best. This
            // requires the first item to be a PhotoListItem, otherwise the cast throws.
            if (pvPhoto.Items.Count == 0) return;
            pvPhoto.SelectAll();
            pvPhoto.Items[0].Selected = false;
            ((PhotoListItem)this.pvPhoto.Items[0]).IsShowBest = true;
        }

        public void AdjustHeight()
        {
            // The height is not set on this call. DoAdjustHeight runs through SafeBeginInvoke.
            this.SafeBeginInvoke(new MethodInvoker(DoAdjustHeight));
        }

        private void DoAdjustHeight()
        {
            ShowRealHeight(this.addHeight + pvPhoto.IconSpacing.Height);
        }

        void UpdateCheckState()
        {
            // The handler is detached so setting CheckState does not select or clear the whole
            // view. The finally block reattaches it even if counting throws.
            cbSelect.CheckedChanged -= cbSelect_CheckedChanged;
            try
            {
                int count = 0;
                foreach (GPhotoItem item in pvPhoto.Items)
                {
                    if (item.Checked)
                        count++;
                }

                // Items are counted by Checked, not Selected. With 3 of 5 checked the box is
                // indeterminate, and an empty view takes the first branch and shows unchecked.
                if (count == 0)
                    this.cbSelect.CheckState = CheckState.Unchecked;
                else if (count == pvPhoto.Items.Count)
                    this.cbSelect.CheckState = CheckState.Checked;
                else
                    this.cbSelect.CheckState = CheckState.Indeterminate;
            }
            finally
            {
                cbSelect.CheckedChanged += cbSelect_CheckedChanged;
            }
        }

        private void cbSelect_CheckedChanged(object sender, EventArgs e)
        {
            if (cbSelect.Checked)
                pvPhoto.SelectAll();
            else
                pvPhoto.ClearSelected();
            pvPhoto.Focus();
        }

        private void CategoryItem_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                // Select-all is left to the owner rather than done on this view alone.
                this.owner.SelectAll();
            }

            if (e.KeyCode == Keys.Delete)
            {
                // The search for a PhotoPage starts at the grandparent, because c moves up before
                // it is tested. It stops at the first parent that is not a GControl.
                GControl c = Parent as GControl;
                while (c != null)
                {
                    c = c.Parent as GControl;
                    if (c is PhotoPage)
                    {
                        ((PhotoPage)c).DeleteSelectedPhotos();
                        break;
                    }
                }
            }
        }

        private void pvPhoto_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            MouseEventHandler handler = this.MouseDoubleClick;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        private void pvPhoto_MouseDown(object sender, MouseEventArgs e)
        {
            GCustomListItem item = this.pvPhoto.GetItemAt(e.X, e.Y);

            // A click on empty space clears the owner's selection. The owner's current item is
            // then set to the clicked item, or null.
            if (item == null)
                this.owner.UnSelectAll();

            this.owner.SelectedItem = item as GPhotoItem;
        }

        private void pvPhoto_DragEnter(object sender, DragEventArgs e)
        {
            owner.CategoryView_DragEnter(sender, e);
        }

        private void pvPhoto_DragDrop(object sender, DragEventArgs e)
        {
            owner.CategoryView_DragDrop(sender, e);
        }

        private void pvPhoto_DragStart(object sender, GControlEventArgs e)
        {
            owner.CategoryView_DragStart(sender, e);
        }
    }
}
