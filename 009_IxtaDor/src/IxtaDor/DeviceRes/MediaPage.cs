/*
 * Serves as the shared base for the media list pages: it builds the toolbar, list, status bar and
 * overlays, and leaves the actual loading to subclasses through LoadData and InitMenuItem. On load
 * it docks itself, lines up the toolbar buttons, calls LoadData and hides the loading image. Add
 * and Export clicks open their drop-down menus and send a tracking event chosen by the type of the
 * owner page. Transfer progress is shown on a mask placed over the owner page, not over this page,
 * and later progress, text and task updates go to that same mask. Selection changes keep the
 * status label's item counts current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Management;

using Microsoft.Win32;

using WUL.Ctrls;
using WUL.Ctrls.PhotoView;
using WUL.Localization;

using ZALRELIN.Device;
using ZALRELIN.Common;
using IxtaDor.Controls;
using IxtaDor.DeviceRes.Music;
using IxtaDor.DeviceRes.Photo;
using IxtaDor.DeviceRes.Video;
using IxtaDor.Util;

namespace IxtaDor.DeviceRes
{
    public partial class MediaPage : BasePage, IResPage
    {
        #region Fields

        /// <summary>
        /// The node this page displays; when the owner is a VideoMainPage, CollectAddClick reads it
        /// as a VideoResNode.
        /// </summary>
        protected IResNode resNode;
        protected ZALRELIN.Device.IAsyncTask task;
        /// <summary>
        /// Hosting main page, used to choose tracking events and as the parent of the overlays;
        /// when null it is looked up from Parent.Parent the first time an overlay is shown.
        /// </summary>
        protected ResMainPage owner;

        protected LoadingControl loadingMask;
        /// <summary>
        /// Created on the first ShowTransferProgressWindow(true) and then reused; hiding it does
        /// not release it.
        /// </summary>
        protected TransferProgressControl transferingMask;
        /// <summary>
        /// Declared here rather than with the other designer fields, but InitializeComponent still
        /// creates it and wires its handlers.
        /// </summary>
        protected System.Windows.Forms.ContextMenuStrip mnuAdd;
        protected GButton btnAdd;
        #endregion

        #region Methods

        /// <summary>
        /// Only builds the controls; resNode and owner stay null.
        /// </summary>
        public MediaPage()
        {
            InitializeComponent();
        }

        public MediaPage(IResNode node)
            : this()
        {
            // Set before InitMenuItem so overrides can read the node while filling the menus.
            this.resNode = node;

            // Runs after InitializeComponent, so mnuAdd and mnuExport already exist when
            // subclasses add their items.
            this.InitMenuItem();
        }

        public MediaPage(IResNode node, ResMainPage owner)
            : this(node)
        {
            // Assigned after InitMenuItem has run, so InitMenuItem overrides still see owner as
            // null.
            this.owner = owner;
        }

        /// <summary>
        /// The base version only re-points the device field at MainForm.CurrentDevice when they
        /// differ; overrides run from OnLoad.
        /// </summary>
        public virtual void LoadData()
        {
            if (device != MainForm.CurrentDevice)
            {
                //suppot use iPod touch
                device = MainForm.CurrentDevice;
            }
        }

        /// <summary>
        /// Hook for subclasses to fill the Add and Export menus; the base adds nothing.
        /// </summary>
        protected virtual void InitMenuItem()
        { }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filling the parent only at run time lets the designer keep the fixed 928 by 543
            // size.
            if (!this.DesignMode)
            {
                this.Dock = DockStyle.Fill;
            }
            // The buttons are placed before LoadData runs, and the designer-visible loading image
            // is hidden only after LoadData returns.
            buttonLocationAdjuct();
            this.LoadData();
            this.imgiPodLoading.Visible = false;
        }

        /// <summary>
        /// Chains the four left-hand buttons with a scaled 10 gap; with Global.Adjust returning its
        /// input and 66-wide buttons, the lefts come out as 20, 96, 172 and 248.
        /// </summary>
        private void buttonLocationAdjuct()
        {
            this.btnAdd.Left = Global.Adjust(20);
            this.btnExport.Left = this.btnAdd.Right + Global.Adjust(10);
            this.btnDelete.Left = this.btnExport.Right + Global.Adjust(10);
            this.btnRefresh.Left = this.btnDelete.Right + Global.Adjust(10);
        }
        #endregion 

        #region Event handling
        /// <summary>
        /// 判断非越狱情况下系统是不是KitKat以后的版本，KitKat以后的
        /// 系统不知道什么原因对于doc,docx,apk类型的文件不能正常列举
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected bool KitKatOrLaterOS(IMobileDevice device)
        {
            // Null device or null DeviceInfo gives false; otherwise 4.3 gives false while 4.4 and
            // 5.0 give true.
            return device != null && device.DeviceInfo !=null && device.DeviceInfo.OSVersionCode>=new Version("4.4");
        }

        /// <summary>
        /// The menu opens under the button's bottom-left corner, converted to screen coordinates,
        /// and the click is logged after the menu is shown.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Get the position of the button on the form
            Point pos = this.PointToScreen(new Point(this.btnAdd.Left,
                this.btnAdd.Top + this.btnAdd.Height));
            mnuAdd.Show(pos);
            CollectAddClick();
        }

        /// <summary>
        /// Chooses the event from the owner's type; an owner of any other type logs nothing.
        /// </summary>
        protected void CollectAddClick()
        {
            if (owner is VideoMainPage)
            {
                string type = string.Empty;
                // Categories without a case leave type empty and the event is still sent;
                // HomeMovies is reported as HomeVideos.
                switch ((resNode as VideoResNode).MediaCategoryType)
                {
                    case MediaCategoryType.Movies:
                        type = "Movies";
                        break;
                    case MediaCategoryType.Podcasts:
                        type = "Podcasts";
                        break;
                    case MediaCategoryType.MusicVideos:
                        type = "MusicVideos";
                        break;
                    case MediaCategoryType.HomeMovies:
                        type = "HomeVideos";
                        break;
                    case MediaCategoryType.TVShows:
                        type = "TVShows";
                        break;
                }
                SensorsHelper.TrackerEvent("FoneM_Videos_Click_Add", "Source_Func", type);
            }
            else if (owner is PhotoMainPage)
            {
                SensorsHelper.TrackerEvent("FoneM_Photos_Click_Add");
            }
            else if (owner is MusicMainPage)
            {
                SensorsHelper.TrackerEvent("FoneM_Music_Click_Add", "Source_Func",
                GetCurrentNodeType());
            }
        }

        /// <summary>
        /// Returns an empty string when the owner is not a MusicMainPage, when the category has no
        /// case, or when GetCurrentSelectType throws, since the exception is swallowed.
        /// </summary>
        public string GetCurrentNodeType()
        {
            string type = string.Empty;

            try
            {
                MusicMainPage page = owner as MusicMainPage;
                if (page != null)
                {
                    switch (page.GetCurrentSelectType())
                    {
                        case MediaCategoryType.Music:
                            {
                                type = "Music";
                                break;
                            }

                        case MediaCategoryType.Ringtones:
                            {
                                type = "Ringtones";
                                break;
                            }

                        case MediaCategoryType.Podcasts:
                            {
                                type = "Podcasts";
                                break;
                            }

                        case MediaCategoryType.Playlist:
                            {
                                type = "Playlist";
                                break;
                            }

                        case MediaCategoryType.Audiobooks:
                            {
                                type = "Audiobooks";
                                break;
                            }
                    }
                }
            }
            catch (Exception)
            {
            }

            return type;
        }

        /// <summary>
        /// The vertical offset uses btnAdd.Top, which gives the same row because both buttons sit
        /// at top 7.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            // Get the position of the button on the form
            Point pos = this.PointToScreen(new Point(this.btnExport.Left,
                this.btnAdd.Top + this.btnExport.Height));
            mnuExport.Show(pos);
            CollectExportClick();
        }
        /// <summary>
        /// Photo and music owners each send an export event; any other owner, video included, sends
        /// none.
        /// </summary>
        protected void CollectExportClick()
        {
            string type = string.Empty;
            if (owner is PhotoMainPage)
            {
                SensorsHelper.TrackerEvent("FoneM_Photos_Click_Export");
            }
            else if (owner is MusicMainPage)
            {
                string current_event = "FoneM_Music_Click_Export";
                string node_type = GetCurrentNodeType();
                SensorsHelper.TrackerEvent(current_event, "Source_Func", node_type);
            }
        }
        /// <summary>
        /// Switches to list rows with clickable column headers and a fixed item size of 49.
        /// </summary>
        protected virtual void btnDetailsView_Click(object sender, EventArgs e)
        {
            this.pvMedia.View = View.Details;
            this.pvMedia.HeaderStyle = ColumnHeaderStyle.Clickable;

            this.pvMedia.FixedItemSize = 49;
        }

        /// <summary>
        /// Album view hides the column header.
        /// </summary>
        protected virtual void btnIconView_Click(object sender, EventArgs e)
        {
            this.pvMedia.View = View.LargeIcon;
            this.pvMedia.HeaderStyle = ColumnHeaderStyle.None;
        }


        /// <summary>
        /// hideButtons only matters when the mask is first created; later calls reuse the existing
        /// mask whatever they pass.
        /// </summary>
        public void ShowTransferProgressWindow(bool visible, bool hideButtons = false)
        {
            if ( this.Disposing || this.IsDisposed)
            {
                return;
            }
            if (visible)
            {
                if (this.transferingMask == null)
                {
                    if (this.owner == null)
                    {
                        this.owner = this.Parent.Parent as ResMainPage;
                    }
                    this.transferingMask = new TransferProgressControl(hideButtons);
                    this.transferingMask.CancelEventHandler += new EventHandler(this.transferingMask_CancelEventHandler);
                    this.transferingMask.Parent = this.owner;
                    // The mask covers the whole owner page, sized from the owner's dimensions at
                    // creation time.
                    this.transferingMask.SetBounds(0, 0, this.owner.Width, this.owner.Height);
                }

                // Every show resets the mask and starts the progress again at 0.
                this.transferingMask.InitUI();
                this.transferingMask.ProgressPercentage = 0;
                this.transferingMask.Show();
                this.transferingMask.BringToFront();
            }
            else if (this.transferingMask != null)
            {
                this.transferingMask.Hide();
                ZALRELIN.Common.Loger.WriteLine("transferingMask.Hide()", ZALRELIN.Common.LogLevel.MinorEvents);
            }
        }


        /// <summary>
        /// Moves the loading image onto the owner page on each show and stretches it over the
        /// owner's full area.
        /// </summary>
        protected void ShowiPodLoadingControl(bool visible)
        {
            if (this.Disposing || this.IsDisposed)
            {
                return;
            }
            if (visible)
            {
                if (this.owner == null)
                {
                    this.owner = this.Parent.Parent as ResMainPage;
                }

                this.imgiPodLoading.Parent = this.owner;
                this.imgiPodLoading.SetBounds(0, 0, this.owner.Width, this.owner.Height);
                this.imgiPodLoading.Show();

                this.imgiPodLoading.BringToFront();

            }
            else
            {
                this.imgiPodLoading.Hide();
            }
        }

        /// <summary>
        /// Hides the mask only when its IsCanceled flag is set; other cancel notifications leave it
        /// on screen.
        /// </summary>
        private void transferingMask_CancelEventHandler(object sender, EventArgs e)
        {
            if (transferingMask.IsCanceled)
            {
                ShowTransferProgressWindow(false);
            }

        }

        /// <summary>
        /// Does not touch the mask directly; it hands the event to base.SafeInvoke, and
        /// OnTransferProgressChanged applies the value.
        /// </summary>
        public void transferingMask_TransferProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            base.SafeInvoke(new System.ComponentModel.ProgressChangedEventHandler(OnTransferProgressChanged), sender, e);

        }

        private void OnTransferProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Progress that arrives before the mask has been created is dropped.
            if (this.transferingMask != null)
            {
                this.transferingMask.ProgressPercentage = e.ProgressPercentage;
            }
        }

        public void transferingMask_TransferContentChanged(string content)
        {
            base.SafeInvoke(new MethodInvoker(() =>
            {
                if (this.transferingMask != null)
                {
                    this.transferingMask.ProgressInfo = content;
                }
            }));

        }

        /// <summary>
        /// A null task is ignored, and so is any call made before ShowTransferProgressWindow(true)
        /// has created the mask, so call this after showing it.
        /// </summary>
        public void transferingMask_AsscionTask(IAsyncTask task, bool showVirtualProgrss = false, int maxProgress = 100)
        {
            if (task == null)
            {
                return;
            }

            if (this.transferingMask != null)
            {
                this.transferingMask.Task = task;
                this.transferingMask.NeedVirtualProgress = showVirtualProgrss;
                this.transferingMask.ProgressMaximum = maxProgress;
            }
        }

        /// <summary>
        /// let btns auto resize in different language.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaPage_Load(object sender, EventArgs e)
        {
            // All four toolbar buttons pass the same 48 to Global.AdjustPositionAndWidth.
            int btnStateWidth = 48;
            Global.AdjustPositionAndWidth(btnAdd, HorizontalAlignment.Left, btnStateWidth, false);
            Global.AdjustPositionAndWidth(btnExport, HorizontalAlignment.Left, btnStateWidth, false);
            Global.AdjustPositionAndWidth(btnDelete, HorizontalAlignment.Left, btnStateWidth, false);
            Global.AdjustPositionAndWidth(btnRefresh, HorizontalAlignment.Left, btnStateWidth, false);   
        }
        private void pvMedia_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Ctrl+A selects all, and so does the Apps key, but only when pressed with no
            // modifier, because KeyData must equal Keys.Apps exactly.
            if ((e.KeyCode == Keys.A && e.Control) || (e.KeyCode == Keys.Apps && e.KeyData == Keys.Apps))
            {
                pvMedia.SelectAll();
            }

            // Delete and F5 reuse the buttons' Click handlers through PerformClick and are skipped
            // while the matching button is disabled.
            if (e.KeyCode == Keys.Delete && btnDelete.Enabled == true)
            {
                btnDelete.PerformClick();
            }

            if (e.KeyCode == Keys.F5 && btnRefresh.Enabled == true)
            {
                btnRefresh.PerformClick();
            }
        }

        private void pvMedia_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.pvMedia.SelectedItems.Count >= 1)
            {
                // For example, 3 selected out of 20 shows "Selected Items: 3 / 20"; with nothing
                // selected it shows "items count: 20". The English text is the fallback when no
                // translation is found.
                this.lblStatus.Text = String.Format(ML.GetText("INF_MediaStatusInfo", "Selected Items: {0} / {1}"),this.pvMedia.SelectedItems.Count, this.pvMedia.Items.Count);
            }
            else
            {
                this.lblStatus.Text = String.Format(ML.GetText("INF_MediaStatusInfoEx", "items count: {0}"), this.pvMedia.Items.Count);
            }
        }

        private void pnlTop_DragEnter(object sender, DragEventArgs e)
        {
            // Refuses every drop; the designer also attaches this handler to pnlStatus.DragDrop
            // and lblStatus.DragEnter.
            e.Effect = System.Windows.Forms.DragDropEffects.None;
        }
        #endregion
  
        /// <summary>
        /// Reapplies the tooltips and the search placeholder in the new language.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            this.btnAdd.ToolTip = ML.GetText("INF_Add", "Add");
            this.btnExport.ToolTip = ML.GetText("INF_Export", "Export");
            this.btnDelete.ToolTip = ML.GetText("INF_Delete", "Delete");
            this.btnRefresh.ToolTip = ML.GetText("INF_Refresh", "Refresh");
            this.btnIconView.ToolTip = ML.GetText("INF_AlbumView", "Album view");
            this.btnDetailsView.ToolTip = ML.GetText("INF_ListView", "List view");
            this.searchBar.PlaceHolderText = ML.GetText("INF_Search", "Search");
        }

        private void emptyControl_Click(object sender, EventArgs e)
        {
            // Clicking the empty placeholder gives the list focus, so its keyboard shortcuts work
            // again.
            pvMedia.Focus();
        }
    }
}
