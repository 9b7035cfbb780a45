/*
 * Shows photos in date-titled groups (CategoryItem) stacked vertically, and keeps a flat list of
 * every photo across all groups. Each group is wired through events: it reports added and removed
 * photos to the flat list, and it reports its selection changes, which are relayed as
 * SelectedIndexChanged. Bulk selection sets the selecting flag so per-group notifications are
 * ignored, then raises one event. Clicks on empty space clear the selection. Drag events are
 * passed to the nearest PhotoPage ancestor.
 */
using System;
using System.ComponentModel;
using WUL.Ctrls;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace IxtaDor.DeviceRes.Photo
{
    [ToolboxItem(true)]
    public class CategoryView : GUserControl
    {
        /// <summary>
        /// Flat list of photos from all groups, kept in sync only through category_ItemAdded and
        /// category_ItemRemoved; it holds photos in the order those events arrived.
        /// </summary>
        List<GPhotoItem> photoItems;
        /// <summary>
        /// Primary selected photo; pvPhoto_SelectedValueChanged sets it to the view's selected
        /// item, or else to the first selected photo in photoItems.
        /// </summary>
        GPhotoItem selectedItem;
        bool selecting = false; // Don't trigger selectedValueChanged event when selecting
        private IContainer components;

        /// <summary>
        /// Raised from pvPhoto_SelectedValueChanged; the sender is the group's photo view, and the
        /// event args may be null after bulk selection.
        /// </summary>
        public event EventHandler SelectedIndexChanged;
        /// <summary>
        /// Hides the base event and relays double clicks from any group; handlers attached through
        /// a Control-typed reference get the base event instead.
        /// </summary>
        public new event MouseEventHandler MouseDoubleClick;

        public CategoryView()
            : base()
        {
            InitializeComponent();
            photoItems = new List<GPhotoItem>();
            this.AutoScroll = true;
            this.HandleMessage = true;
        }
    
        /// <summary>
        /// The setter only stores the reference; it neither changes any item's Selected flag nor
        /// raises SelectedIndexChanged.
        /// </summary>
        public GPhotoItem SelectedItem
        {
            get { 
                return selectedItem;
            }
            set { 
                selectedItem = value;
            }
        }

        /// <summary>
        /// Returns the live internal list, so changing it bypasses the event-driven bookkeeping.
        /// </summary>
        public List<GPhotoItem> Items
        {
            get {
                return photoItems;
            }
        }

        /// <summary>
        /// Builds a new list on every call by scanning all photos, and returns an empty list when
        /// nothing is selected.
        /// </summary>
        public List<GPhotoItem> SelectedItems
        {
            get
            {
                List<GPhotoItem> items = new List<GPhotoItem>();
                foreach(GPhotoItem item in photoItems)
                {
                    if(item.Selected)
                    {
                        items.Add(item);
                    }
                }
                return items;
            }
        }

        public int SelectedItemsCount
        {
            get
            {

                int count = 0;
                foreach(GPhotoItem item in photoItems)
                {
                    if(item.Selected)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Sorting needs two or more controls. Afterwards the primary item is reset to the first
        /// selected photo in photoItems order, not display order.
        /// </summary>
        public void SortGroup()
        {
            if (this.GControls.Count <= 1)
            {
                return;
            }
            // The comparer casts each element to CategoryItem; any other control makes Compare log
            // the error and return 0.
            this.GControls.Sort(new GroupComparer(SortOrder.Descending));
            var items = this.SelectedItems;
            selectedItem = items.Count == 0 ? null : items[0];
        }
     
        /// <summary>
        /// Only clears the Selected flags; selectedItem is kept and no event is raised.
        /// </summary>
        public void ClearSelected()
        {
            foreach(GPhotoItem item in photoItems)
            {
                if(item.Selected)
                {
                    item.Selected = false;
                }
            }
        }

        // Clear all items including UI items
        public void Clear()
        {
            // Iterates backwards because RemoveAt shifts later indexes; controls that are not
            // CategoryItem stay in place.
            photoItems.Clear();
            selectedItem = null;
            for(int i = this.GControls.Count - 1; i >= 0; --i)
            {
                if(this.GControls[i] is CategoryItem) {
                    (this.GControls[i] as CategoryItem).Clear();
                    this.GControls.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Prefers a day title in "yyyy-MM-dd" form and reuses an existing group with that title.
        /// If none exists and the view already holds 30 or more controls of any kind, it tries the
        /// "yyyy-MM" month title instead. If neither title matches a group, it creates one under
        /// the last title tried. Existing day groups still receive photos after the limit.
        /// </summary>
        public CategoryItem AddGroup(DateTime photoAddedTime, int count, int addHeight = 0)
        {
            var title = photoAddedTime.ToString("yyyy-MM-dd");
            var group = FindGroup(title);
            if (group == null && this.GControls.Count >= 30)
            {
                title = photoAddedTime.ToString("yyyy-MM");
                group = FindGroup(title);
            }
            if(group == null)
            {
                group = AddGroup(title, count, addHeight);
            }
            return group;
        }

        /// <summary>
        /// Linear scan that returns the first group whose title matches exactly, or null.
        /// </summary>
        private CategoryItem FindGroup(string title)
        {
            foreach(var ctrl in this.GControls)
            {
                if(ctrl is CategoryItem && (ctrl as CategoryItem).Title == title)
                {
                    return ctrl as CategoryItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Does not check for duplicates, so the same name twice gives two groups. The count
        /// position is set from the current width before the group is added.
        /// </summary>
        public CategoryItem AddGroup(string name, int count, int addHeight = 0)
        {
            var c = this.NewCategoryItem(name, count, addHeight);
            c.AdjustCountLeft(this.Width);
            this.GControls.Add(c);
            return c;
        }

        CategoryItem NewCategoryItem(string name, int count, int addHeight = 0)
        {
            var category = new CategoryItem(this, name, count, addHeight);
            category.ItemAdded += category_ItemAdded;
            category.ItemRemoved += category_ItemRemoved;
            category.SelectedValueChanged += pvPhoto_SelectedValueChanged;
            category.MouseDoubleClick += category_MouseDoubleClick;
            return category;
        }

        /// <summary>
        /// Each group drops its own selected photos, and then ReCalcUI removes groups left empty.
        /// No SelectedIndexChanged is raised here.
        /// </summary>
        public void RemoveSelectedItems()
        {
            this.selectedItem = null;
            foreach (var ctrl in this.GControls)
            {
                if (ctrl is CategoryItem)
                {
                    (ctrl as CategoryItem).RemoveSelectedItems();
                }
            }
            this.ReCalcUI();
        }

        public void SmartSelectItems()
        {
            selecting = true;
            foreach (var ctrl in this.GControls)
            {
                if (ctrl is CategoryItem)
                {
                    (ctrl as CategoryItem).SmartSelect(true);
                }
            }
            selecting = false;
            this.ExecuteSelectedValueChangedEvent();
        }

        /// <summary>
        /// First removes groups whose photo view has no items, going backwards so the indexes stay
        /// valid. Then it re-measures the remaining groups and docks them to the top so they stack.
        /// </summary>
        void ReCalcUI()
        {
            for (int i = this.GControls.Count - 1; i >= 0 ; i--)
            {
                var category = this.GControls[i] as CategoryItem;
                if (category != null && category.PhotoView.Items.Count == 0)
                {
                    this.GControls.RemoveAt(i);
                }
            }
            foreach (GControl ctrl in this.GControls)
            {
                if (ctrl is CategoryItem)
                {
                    (ctrl as CategoryItem).AdjustHeight();
                    ctrl.Dock = DockStyle.Top;
                }
            }
        }

        void category_ItemAdded(GPhotoItem item)
        {
            // Skips null and duplicates; Contains is linear, so each add costs O(n) in the photo
            // count.
            if(item != null && !photoItems.Contains(item))
            {
                photoItems.Add(item);
            }
        }

        void category_ItemRemoved(GPhotoItem item)
        {
            if(item != null && photoItems.Contains(item))
            {
                photoItems.Remove(item);
            }
        }

        void pvPhoto_SelectedValueChanged(object sender, EventArgs e)
        {
            // Ignores per-group notifications during SelectAll, UnSelectAll and SmartSelectItems;
            // those methods raise one event at the end.
            if(selecting)
            {
                return;
            }
            // When the sender is not a GPhotoView, selectedItem is left as it was, but the event
            // is still raised.
            var pv = sender as GPhotoView;
            if(pv != null)
            {
                selectedItem = pv.SelectedItem as GPhotoItem;
                // The fallback covers the case where the view reports no single selected item but
                // some photos are flagged as selected. SelectedItems builds a list on each use.
                if (selectedItem == null && SelectedItems.Count > 0)
                {
                    selectedItem = SelectedItems[0];
                }
            }
            if(SelectedIndexChanged != null)
            {
                SelectedIndexChanged(sender, e);
            }
        }

        void category_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if(MouseDoubleClick != null)
            {
                MouseDoubleClick(sender, e);
            }
        }

        public new void SelectAll()
        {
            selecting = true;
            foreach(var ctrl in this.GControls)
            {
                if(ctrl is CategoryItem)
                {
                    (ctrl as CategoryItem).SelectAll(true);
                }
            }
            selecting = false;
            this.ExecuteSelectedValueChangedEvent();
        }

        /// <summary>
        /// The flag is set so each group's change is ignored, then one event is raised.
        /// selectedItem is nulled after the event, whatever the handler computed.
        /// </summary>
        public void UnSelectAll()
        {
            selecting = true;
            foreach(var ctrl in this.GControls)
            {
                if(ctrl is CategoryItem)
                {
                    (ctrl as CategoryItem).UnSelectAll(true);
                }
            }
            selecting = false;
            this.ExecuteSelectedValueChangedEvent();
            selectedItem = null;
        }

        /// <summary>
        /// The first control's photo view stands in as sender. With no controls nothing is raised,
        /// so bulk selection on an empty view notifies no one.
        /// </summary>
        void ExecuteSelectedValueChangedEvent()
        {
            if(this.GControls.Count > 0)
            {
                var pv = (this.GControls[0] as CategoryItem).PhotoView;
                if(pv != null)
                {
                    this.pvPhoto_SelectedValueChanged(pv, null);
                }
            }
        }

        /// <summary>
        /// Re-measures group heights only; it does not reposition counts or re-dock.
        /// </summary>
        public void AdjustSize()
        {
            foreach (GControl ctrl in this.GControls)
            {
                if (ctrl is CategoryItem)
                {
                    (ctrl as CategoryItem).AdjustHeight();
                }
            }
        }

        /// <summary>
        /// A width change needs both new heights and new count positions, using the new width.
        /// </summary>
        void CategoryView_SizeChanged(object sender, EventArgs e)
        {
            this.AdjustSize();
            foreach (GControl ctrl in this.GControls)
            {
                if (ctrl is CategoryItem)
                {
                    (ctrl as CategoryItem).AdjustCountLeft(this.Width);
                }
            }
        }

        void CategoryView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Ctrl+A, or the Apps key pressed with no modifiers (KeyData equals Keys.Apps
            // exactly), selects everything.
            if ((e.Control && e.KeyCode == Keys.A) || (e.KeyCode == Keys.Apps && e.KeyData == Keys.Apps))
            {
                this.SelectAll();
            }
        }

        /// <summary>
        /// Clears the selection when the click lands outside every group, or inside a group's
        /// GPanel on a spot with no pressable control. Clicks on other parts of a group keep the
        /// selection. The view-level location is converted into each nested control's coordinates.
        /// </summary>
        void CategoryView_MouseDown(object sender, MouseEventArgs e)
        {
            var clickCtrl = GetControlAtPoint(e.Location);
            if (clickCtrl is CategoryItem)
            {
                var itemCtrl = (clickCtrl as CategoryItem).GetControlAtPoint(PointToControl(clickCtrl, e.Location)) as GControl;
                if (itemCtrl is GPanel)
                {
                    var panel = itemCtrl as GPanel;
                    var pressCtrl = panel.GetControlAtPoint(PointToControl(panel, e.Location)) as GControl;
                    if (pressCtrl == null || pressCtrl.Pressable == false)
                    {
                        UnSelectAll();
                    }
                }
            }
            else
            {
                UnSelectAll();
            }
        }

        /// <summary>
        /// Scrollbars show only while the pointer is over the view.
        /// </summary>
        void CategoryView_MouseEnter(object sender, EventArgs e)
        {
            this.ScrollBars = GScrollBars.Both;
        }

        void CategoryView_MouseLeave(object sender, EventArgs e)
        {
            this.ScrollBars = GScrollBars.None;
        }

        /// <summary>
        /// Walks up the Parent chain and stops with null at the first ancestor that is not a
        /// GControl, so a PhotoPage above a plain WinForms container is not found.
        /// </summary>
        private PhotoPage GetPhotoPage()
        {
            var parent = this.Parent;
            while (parent != null)
            {
                var c = parent as GControl;
                if (c == null)
                {
                    return null;
                }
                if (c is PhotoPage)
                {
                    return c as PhotoPage;
                }
                parent = c.Parent;
            }
            return null;
        }

        /// <summary>
        /// Without a PhotoPage ancestor, drag events are dropped silently; the same holds for
        /// DragDrop and DragStart.
        /// </summary>
        public void CategoryView_DragEnter(object sender, DragEventArgs e)
        {
            var ctrl = GetPhotoPage();
            if (ctrl != null)
            {
                ctrl.DoDragEnter(sender, e);
            }
        }

        /// <summary>
        /// DragLeave carries plain EventArgs, so the effect is reset only when the argument is
        /// actually DragEventArgs.
        /// </summary>
        void CategoryView_DragLeave(object sender, EventArgs e)
        {
            if (e is DragEventArgs)
            {
                (e as DragEventArgs).Effect = DragDropEffects.None;
            }
        }

        public void CategoryView_DragDrop(object sender, DragEventArgs e)
        {
            var ctrl = GetPhotoPage();
            if (ctrl != null)
            {
                ctrl.DoDragDrop(sender, e);
            }
        }

        public void CategoryView_DragStart(object sender, GControlEventArgs e)
        {
            var ctrl = GetPhotoPage();
            if (ctrl != null)
            {
                ctrl.DoDragStart(sender, e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Starts frame selection on a left-button drag when it is enabled and not already
            // active, and only if the press began on this view or the captured control is a child.
            // The flag is set before base.OnMouseMove runs.
            if(e.Button == MouseButtons.Left && !this.FrameSelecting && this.FrameSelection && IsMouseDraged &&
                (MousePressed || CapturedControlIsChild))
            {
                FrameSelecting = true;
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// rect is in this view's coordinates. Each group's photo view gets a copy whose location
        /// is translated into that view's coordinates, with the size unchanged.
        /// </summary>
        public override void SelectByRect(Rectangle rect)
        {
            foreach(var ctrl in GControls)
            {
                var category = ctrl as CategoryItem;
                if (category != null)
                {
                    var r = rect;
                    r.Location = PointToControl(category.PhotoView, rect.Location);
                    category.PhotoView.SelectByRect(r);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires this view's own mouse, key, size and drag handlers. AllowDrop enables the drag
        /// events, and scaling follows the DPI from a 96-dpi base.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.Name = "CategoryView";
            this.Padding = new Padding(15);
            this.MouseDown += new MouseEventHandler(this.CategoryView_MouseDown);
            this.MouseEnter += new EventHandler(this.CategoryView_MouseEnter);
            this.MouseLeave += new EventHandler(this.CategoryView_MouseLeave);
            this.PreviewKeyDown += new PreviewKeyDownEventHandler(this.CategoryView_PreviewKeyDown);
            this.SizeChanged += new EventHandler(this.CategoryView_SizeChanged);
            this.DragStart += new GControlEventHandler(this.CategoryView_DragStart);
            this.DragDrop += new DragEventHandler(this.CategoryView_DragDrop);
            this.DragEnter += new DragEventHandler(this.CategoryView_DragEnter);
            this.DragLeave += new EventHandler(this.CategoryView_DragLeave);
            this.ResumeLayout(false);
        }

    }

    /// <summary>
    /// Orders group titles. Titles of different lengths compare by length, so with Descending the
    /// 10-character day titles come before the 7-character month titles. Titles of equal length are
    /// parsed as dates, newest first when Descending.
    /// </summary>
    public class GroupComparer : System.Collections.IComparer  
    {      
        private System.Windows.Forms.SortOrder sortOrder;               

        public GroupComparer(System.Windows.Forms.SortOrder sortOrder)  
        {      
            this.sortOrder = sortOrder;      
        }           
   
        public int Compare(object x, object y)  
        {  
            try
            {
                var xGroup = (CategoryItem)x;
                var yGroup = (CategoryItem)y;
                if (xGroup.Title.Length == yGroup.Title.Length)
                {
                    try
                    {
                        var xTime = DateTime.Parse(xGroup.Title).Date;
                        var yTime = DateTime.Parse(yGroup.Title).Date;
                        return sortOrder == SortOrder.Descending ? yTime.CompareTo(xTime) : xTime.CompareTo(yTime);
                    }
                    catch
                    {
                        // Reached only when date parsing fails. Titles that are neither dates nor
                        // integers fall through to the outer catch.
                        var xInt = int.Parse(xGroup.Title);
                        var yInt = int.Parse(yGroup.Title);
                        return (xInt > yInt) ? 1 : 0;
                    }
                }
                else
                {
                    return sortOrder == SortOrder.Descending
                        ? yGroup.Title.Length.CompareTo(xGroup.Title.Length)
                        : xGroup.Title.Length.CompareTo(yGroup.Title.Length);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an element that is not a CategoryItem or an unparsable
                // title, is logged to Trace and treated as equal.
                System.Diagnostics.Trace.WriteLine("<TG_GroupComparer> Sort Error:" + ex.Message);
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                return 0;   
            }
        }  
    }  
}
