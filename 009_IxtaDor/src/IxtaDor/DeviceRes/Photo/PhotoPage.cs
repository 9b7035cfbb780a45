/*
 * Loads the photos behind one device tree node and lets the user add, delete, copy and export
 * them. Loads run on a thread-pool thread: they read the device's photo manager, group the photos
 * by year, month or day, or by similarity id in the similar-photo album, and post the rebuild of
 * the grouped view to the UI thread. Toolbar, context-menu and drag handlers start upload, delete,
 * album-copy, cross-device and PC-export tasks, and most of these report to the shared transfer
 * mask. Fields such as photoDeleting, textType, curStepValue, isCancelDelete and the success and
 * failed counters describe the one operation in progress. They are reset when an add or delete
 * starts, and the step handler reads them to choose dialogs and tracking. When a task completes,
 * the page removes confirmed items and reloads sibling pages and the root node so other views
 * match the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;
using ZALRELIN.Common;
using ZALRELIN.UI.Main;
using IxtaDor.Util;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.Connection;
using IxtaDor.MediaPlay;
using ZALRELIN.UI.MediaPlay;

namespace IxtaDor.DeviceRes.Photo
{
	/// <summary>
	/// 照片内容页面
	/// </summary>
	public partial class PhotoPage : MediaPage
	{
		//待支持格式
		public const string PhotoFileExtensions = "*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff;";
        /// <summary>
        /// The lists grow with the iOS major version, and GetDeviceSupportPhotoExts picks one. Each
        /// list ends with a semicolon, so appending PhotoFileVideoFormat still gives one valid
        /// semicolon-separated filter.
        /// </summary>
        public const string IOS11PhotoFileExtensions = "*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff;*.heic;";
        public const string IOS12PhotoFileExtensions = "*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff;*.heic;*.cr2;*.nef;*.arw;";
		/// <summary>
		/// Has no trailing semicolon, so it is always appended last. IsSupportFile lowercases the
		/// combined string before matching, so ".3gs" from a file name is found in "*.3GS".
		/// </summary>
		public const string PhotoFileVideoFormat = "*.mp4;*.m4v;*.3gp;*.mov;*.mkv;*.flv;*.3GS";
        /// <summary>
        /// Holds a photo, the album it was loaded from, its favorite entry and an initial selection
        /// flag while the grouping dictionaries are built, before any PhotoListItem control exists.
        /// </summary>
        class PhotoItemInfo
        {
            public PhotoItemInfo(IPhoto photo, IPhotoAlbum album, IFavoriteItem favorite, bool selected)
            {
                this.Photo = photo;
                this.Album = album;
                this.FavoriteItem = favorite;
                this.Selected = selected;
            }

            public IPhoto Photo { get; private set; }
            public IPhotoAlbum Album { get; private set; }
            public IFavoriteItem FavoriteItem { get; private set; }
            public bool Selected { get; private set; }
        }
        /// <summary>
        /// Describes one selected photo for callers of CheckSelectedItemsIsAllVideo, which builds
        /// it with empty folder names and the item's category.
        /// </summary>
        public class PhotoItem
        {
            private IPhoto photo = null;
            private String folderName = "";
            private String newFolderName = "";
            private MediaFolderCategory category = MediaFolderCategory.All;

            public PhotoItem(IPhoto photo, String folderName, String newFolderName, MediaFolderCategory category)
            {
                this.photo = photo;
                this.folderName = folderName;
                this.newFolderName = newFolderName;
                this.category = category;
            }
            public IPhoto Photo { get { return photo; } }
            public MediaFolderCategory Category { get { return category; } }
            public String FolderName { get { return folderName; } }
            public String NewFolderName { get { return newFolderName; } }
            /// <summary>
            /// True as soon as a replacement folder name was given. A null or empty NewFolderName
            /// means the original name stands.
            /// </summary>
            public bool IsInvalidName
            {
                get
                {
                    return !String.IsNullOrEmpty(newFolderName);
                }
            }
            /// <summary>
            /// Only photos that also implement IIOSPhoto can report a live photo. Any other IPhoto
            /// returns false.
            /// </summary>
            public bool IsLivePhoto
            {
                get
                {

                    var thisPhoto = this.photo as IIOSPhoto;
                    if (thisPhoto == null)
                        return false;

                    return thisPhoto.IsLivePhoto;

                }
            }
        }


        #region 成员变量
        /// <summary>
        /// Resolved once in the constructor from resNode. The CurrentFolder property recomputes the
        /// folder on every read instead of using this field.
        /// </summary>
        private IPhotoAlbum currentFolder = null;		//当前相册
        /// <summary>
        /// Created by InitPhotoPreview only when the page sits two levels under a PhotoMainPage.
        /// Otherwise it stays null, and every user checks for null first.
        /// </summary>
        private PhotoPreviewPage previewPage = null;
        /// <summary>
        /// Set to true once DoDeletePhotos has items to delete, and cleared by the delete
        /// completion handlers. OnDeleteStepChanged reads it to choose delete or import wording and
        /// tracking.
        /// </summary>
        private bool photoDeleting = false;				//删除标识
        /// <summary>
        /// Selects which text CameraAppGuideForm shows. It is set to Add, Detele or Similar by
        /// whichever operation starts.
        /// </summary>
        private CameraAppGuideForm.TextType textType = CameraAppGuideForm.TextType.None;
        private iOSNeedUnlockForm unlockForm = null;
        /// <summary>
        /// The earliest and latest AddedTime from the last unfiltered similar-photo load. The start
        /// and end date pickers use them as outer bounds.
        /// </summary>
        private DateTime albumStartDate, albumEndDate;
        /// <summary>
        /// One AddToAlbumTask per album in a cross-device export. multiTask_itemCompleted removes
        /// each task as it finishes, and the final hint depends on this list being empty.
        /// </summary>
        private List<AsyncTask> transferTasks = new List<AsyncTask>();  //文件传输任务
        /// <summary>
        /// Items the device confirmed as deleted during the current delete. The completion handlers
        /// select exactly these and remove them from the view in one call.
        /// </summary>
        private List<GPhotoItem> deletedPhotoItems = new List<GPhotoItem>();
        /// <summary>
        /// Seconds taken by the last similar-photo search. It is reported with the similar-photo
        /// page display event.
        /// </summary>
        private double SPLoadingDuration = 0;//Duration of loading SimilarPhotos
        /// <summary>
        /// Ids of the first photo in each similarity group from the last load. Delete and export
        /// count how many selected photos appear here.
        /// </summary>
        private List<string> photoKeyList = new List<string>();//List of SimilarPhotos
		/// <summary>
		/// 静态实例
		/// </summary>
		private static PhotoPage instance = null;
        /// <summary>
        /// Set when the user accepts the install prompt during a similar-photo search. The next
        /// handled step then reports whether the install succeeded, and this flag is cleared.
        /// </summary>
        private bool sensorsInstallClickOK = false;//SensorsTracker  安装交互弹窗,GA特殊处理
		#endregion

        #region 传输相关变量

        /// <summary>
        /// 相册数量, 共N个相册
        /// </summary>
        private int transferAlbumCount = 0;
        /// <summary>
        /// 执行中相册序号, 第N个相册
        /// </summary>
        private int transferAlbumIndex = 0;
        /// <summary>
        /// 传输失败数
        /// </summary>
        private int transferFailedCount = 0;
        /// <summary>
        /// 传输成功数
        /// </summary>
        private int transferSuccessCount = 0;
        /// <summary>
        /// 删除照片总数
        /// </summary>
        private int totalDeletingCount = 0;
        /// <summary>
        /// 删除失败总数
        /// </summary>
        private int totalFailedCount = 0;
        /// <summary>
        /// 已删除量
        /// </summary>
        private int totalDeletedCount = 0;
        /// <summary>
        /// Name of the last step OnDeleteStepChanged handled. A step with the same name is ignored.
        /// It is reset to empty when an add or delete starts.
        /// </summary>
        private string curStepValue = String.Empty;
        /// <summary>
        /// 尝试删除的照片成功数
        /// </summary>
        private int successCount = 0;
        /// <summary>
        /// 尝试删除的照片失败数
        /// </summary>
        private int failedCount = 0;
        /// <summary>
        /// 取消删除
        /// </summary>
        private bool isCancelDelete = false;
        /// <summary>
        /// 智能选择相似图片为待删除的数量
        /// </summary>
        private int markDeletionQuantity = 0;
        #endregion

		#region 控件

		private System.Windows.Forms.ContextMenuStrip mnuPhoto;
		private System.Windows.Forms.ToolStripMenuItem miDelete;
		private System.Windows.Forms.ToolStripSeparator Separator1;
		private System.Windows.Forms.ToolStripMenuItem miExportToPC;
		private System.Windows.Forms.ToolStripMenuItem miExportToDevice;
		private System.Windows.Forms.ToolStripSeparator Separator2;
		private System.Windows.Forms.ToolStripMenuItem miToAlbum;
		private System.Windows.Forms.ToolStripMenuItem miNewAlbum;
		private System.Windows.Forms.ToolStripMenuItem miProperty;
		private System.Windows.Forms.ToolStripMenuItem miSelectAll;
        private GImage imghLine;
        private GPanel pnlMenu;
        private GLabel lblStatu;
        private GButton btnSimilarPhotos;
        private GButton btnStartDate;
        private GButton btnEndDate;
        private GCheckBox cbSelect;
        private GLabel labSelect;
        private GPanel pnlDateButton;
        private GLabel labDateLink;
        private GLabel labSwitchTitle;
        private GImage imgSwitch;
        private GComboBox cbDateSelection;


		/// <summary>
		/// Holds one CategoryItem per date or similarity group. Every full load clears it and
		/// rebuilds the groups on the UI thread.
		/// </summary>
		private CategoryView pvCategory;
		#endregion
        /// <summary>
        /// Returns the most recently constructed page, because each constructor overwrites the
        /// static field.
        /// </summary>
        public static PhotoPage Instance
        {
            get { return PhotoPage.instance; }
        }

        public PhotoPage(IResNode resNode)
            : base(resNode)
		{
			// The controls must exist before GetCurrentFolder runs. Resolving an all-photos album
			// node sets btnSimilarPhotos.Visible, and InitListViewStye fills cbDateSelection.
			this.InitializeComponent();
            this.currentFolder = this.GetCurrentFolder();
            instance = this;
            this.InitListViewStye();
            // The inherited status panel is hidden because lblStatu, inside pnlMenu, shows the
            // counts and sizes.
            this.pnlStatus.Visible = false;
        }
        public bool IsRootNode
        {
            get
            {
                // True only for a category node whose category is All. Album nodes, the all-photos
                // album included, are never root.
                return (this.resNode is ICategoryNode) && (this.resNode as ICategoryNode).Category == MediaFolderCategory.All;
            }
        }
        /// <summary>
        /// 初始化ListView皮肤
        /// </summary>
        private void InitListViewStye()
        {

            this.pvMedia.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            this.pvMedia.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            this.pvMedia.HighlightBackColor = this.pvMedia.HighlightNoFocusBackColor = this.pvMedia.HotlightBackColor = Global.IconHotlightBackColor;
            this.pvMedia.HighlightNoFocusForeColor = this.pvMedia.HotlightForeColor = this.pvMedia.HighlightForeColor = Global.IconHighlightForeColor;

            // Index 0 groups by year and index 1 by month. Only these two entries are added here,
            // although the grouping switches also handle index 2 (day).
            this.cbDateSelection.Items.AddRange(new object[] { ML.GetText("INF_OrderByYear", "Order By Year"), ML.GetText("INF_OrderByMonth", "Order By Month") });

        }
        /// <summary>
        /// 照片总数
        /// </summary>
        public int PhotoCount
        {
            // Counts the list items currently shown across all groups, not the size of the device
            // folder.
            get { return pvCategory.Items.Count; }
        }

        /// <summary>
        /// 当前选择的相簿
        /// </summary>
		public IPhotoAlbum CurrentFolder
		{
			get
			{
				// Recomputed from resNode on each read. For an all-photos album node this also
				// makes the similar-photo button visible, as a side effect of GetResNodeFolder.
				var result = this.GetCurrentFolder();
				return result;

			}
		}

		/// <summary>
		/// 删除中
		/// </summary>
		public bool PhotoDeleting { get { return photoDeleting; } }
        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
			// The preview page and the selection handler are set up before base.OnLoad runs.
			this.InitPhotoPreview();
			this.InitPhotoView();
            base.OnLoad(e);

        }
        /// <summary>
        /// 获取相册
        /// </summary>
        /// <returns></returns>
        private IPhotoAlbum GetCurrentFolder()
        {
            return GetResNodeFolder(resNode);
        }
        /// <summary>
        /// Maps a tree node to an album. A Camera category gives the camera folder, Library or All
        /// give the library folder, and any other category gives null. An all-photos album node
        /// gives the library folder, and any other node is read as an IAlbumNode. Without a device
        /// the result is null.
        /// </summary>
        public IPhotoAlbum GetResNodeFolder(IResNode resNode)
        {
            if (device == null) return null;
            if (resNode is ICategoryNode)
            {
                if ((resNode as ICategoryNode).Category == MediaFolderCategory.Camera)
                {
                    return device.PhotoManager.Folders.CameraFolder;
                }
                else if ((resNode as ICategoryNode).Category == MediaFolderCategory.Library || (resNode as ICategoryNode).Category == MediaFolderCategory.All)
                {
                    return device.PhotoManager.Folders.GetLibraryFolder();
                }
                else
                {
                    return null;
                }
            }
            else if (resNode is AlbumNode && (resNode as AlbumNode).IsAllPhoto)
            {
                // Side effect: any lookup of an all-photos album node shows the similar-photo
                // button, even when the node belongs to another page.
                btnSimilarPhotos.Visible = true;
                return device.PhotoManager.Folders.GetLibraryFolder();
            }
            else
            {
                return (resNode as IAlbumNode).Album;
            }
        }
		/// <summary>
		/// 初始化UI状态
		/// </summary>
		private void InitUIState()
		{
            // Nothing is laid out without a device or while the page is hidden.
            if (device == null || !Visible)
                return;
            // The similar-photo album shows the keep-best switch and the date range instead of the
            // grouping combo box.
            if (CurrentFolder.Category == MediaFolderCategory.SimilarPhoto)
            {
                imgSwitch.Visible = labSwitchTitle.Visible = pnlDateButton.Visible = true;
                cbDateSelection.Visible = false;
            }
            else
            {
                imgSwitch.Visible = labSwitchTitle.Visible = pnlDateButton.Visible = false;
                cbDateSelection.Visible = true;
                // Every InitUIState call resets the grouping to month. Removing the handler and
                // then adding it keeps exactly one subscription, however often this runs.
                cbDateSelection.SelectedIndex = 1;//Month as default
                cbDateSelection.SelectedIndexChanged -= cbDateSelection_SelectedIndexChanged;
                cbDateSelection.SelectedIndexChanged += cbDateSelection_SelectedIndexChanged;
                
            }
            // The Add button is disabled while the page shows the similar-photo album.
            this.btnAdd.Enabled = CurrentFolder.Category != MediaFolderCategory.SimilarPhoto;

            // The root node always shows add and delete and keeps the designer positions, so the
            // layout code below is skipped.
            if (IsRootNode)
			{
				this.btnAdd.Visible = this.btnDelete.Visible =
					this.miDelete.Visible = this.Separator1.Visible = true;
				return;
			}

			// Both flags start from the folder's attribute bits. canAddOrDelete follows the
			// Read_Only bit and canDelete follows the Write bit. A null folder makes both false.
			bool canAddOrDelete = (currentFolder != null && ((currentFolder.Attributes & MediaAttributes.Read_Only) == MediaAttributes.Read_Only));
			bool canDelete = (currentFolder != null && ((currentFolder.Attributes & MediaAttributes.Write) == MediaAttributes.Write));
			// 当在camera下 的文件夹 先判断是否配置为write权限
			if (!canDelete)
			{
				// A folder without the Write bit still allows delete when it is the camera folder,
				// or when it is a non-face album whose parent node maps to the camera folder.
				if (currentFolder != null && currentFolder.Category == MediaFolderCategory.Camera)
				{
					canDelete = true;
				}

				// camera 下的子目录
				else if (((this.resNode as ResNode).ParentNode != null))
				{
					IPhotoAlbum parent = this.GetResNodeFolder((this.resNode as ResNode).ParentNode as IResNode);
					canDelete = (currentFolder.Category != MediaFolderCategory.FaceAlbum && parent != null && parent.Category == MediaFolderCategory.Camera);
				}
			}
            // On any non-iOS device delete is allowed whatever the attributes say.
            if (!MainForm.CurrentIsIOS)
            {
                canDelete = true;
            }
			// Face albums override everything, including the non-iOS rule above: no add and no
			// delete.
			if (currentFolder != null && currentFolder.Category == MediaFolderCategory.FaceAlbum)
			{
				canAddOrDelete = canDelete = false;
			}

			this.btnAdd.Visible = canAddOrDelete;
			this.btnDelete.Visible = canDelete;
			this.miDelete.Visible = canDelete;
			this.Separator1.Visible = canDelete;

			// With Add hidden, Export moves to Add's slot plus a 10-unit scaled gap, and Delete
			// follows Export with the same gap.
			if (!canAddOrDelete)
			{
				this.btnExport.Left = this.btnAdd.Left + Global.Adjust(10);
				this.btnDelete.Left = this.btnExport.Left + this.btnExport.Width + Global.Adjust(10);
			}

			// Refresh follows Delete when Delete is visible. Otherwise it takes Delete's slot plus
			// the gap, so no empty space is left.
			this.btnRefresh.Left = this.btnDelete.Visible ? this.btnDelete.Left + this.btnDelete.Width + Global.Adjust(10) :
				this.btnDelete.Left + Global.Adjust(10);
            this.SetConvertGifControlVisible();
		}
		/// <summary>
		/// 初始化照片目录列表页面
		/// </summary>
		private void InitPhotoView()
		{
			// Both buttons stay disabled until a selection change enables them. The handler is
			// removed before it is added, so repeated loads keep one subscription.
			this.btnDelete.Enabled = false;
			this.btnExport.Enabled = false;
			this.pvCategory.SelectedIndexChanged -= pvCategory_SelectedIndexChanged;
			this.pvCategory.SelectedIndexChanged += pvCategory_SelectedIndexChanged;
		}

		/// <summary>
		/// 选择事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void pvCategory_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Delete depends on what the selected photos allow, while Export only needs a
			// non-empty selection.
			int selectedCount = this.pvCategory.SelectedItemsCount;
			this.btnDelete.Enabled = this.SelectedPhotosCanDelete();
			this.btnExport.Enabled = selectedCount != 0;

			this.UpdateStatusText();
		}
		/// <summary>
		/// 选中照片是否有可以删除的,iOS的相册支持删除
		/// </summary>
		/// <returns></returns>
		private bool SelectedPhotosCanDelete()
		{
			// Returns true at the first selected photo that has the Delete attribute and is
			// outside face albums and photo streams. An empty selection returns false.
			foreach (PhotoListItem pItem in this.pvCategory.SelectedItems)
			{
				if (((pItem.Photo.Attributes & MediaAttributes.Delete) == MediaAttributes.Delete) && pItem.Category != MediaFolderCategory.FaceAlbum && pItem.Category != MediaFolderCategory.PhotoStream)
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// 初始化预览界面
		/// </summary>
		private void InitPhotoPreview()
		{
			if (Parent == null) return;

			// The page's grandparent must be a PhotoMainPage. The preview is added to that owner
			// so it can cover the whole main page, not just this tab.
			this.owner = (this.Parent as IControl).Parent as PhotoMainPage;

			if (this.owner == null) return;

			this.previewPage = new PhotoPreviewPage();
			this.previewPage.OnExportPhoto += new Action<GPhotoItem>(previewPage_OnExportPhoto);
			this.previewPage.OnDeletePhoto += new Action<GPhotoItem>(previewPage_OnDeletePhoto);
			this.owner.GControls.Add(this.previewPage);
			// Starts 4 scaled units above the owner's top and is 4 units taller, so its bottom
			// edge still matches the owner's. The anchors keep it stretched when the owner
			// resizes.
			this.previewPage.SetBounds(0, -Global.Adjust(4), this.owner.Width, this.owner.Height + Global.Adjust(4));
			this.previewPage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
			this.previewPage.Visible = false;
			this.previewPage.BringToFront();
		}

		void previewPage_OnDeletePhoto(GPhotoItem photoItem)
		{
			// Wraps the previewed item in a one-item list and runs the normal confirmed delete
			// path.
			GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoDelete0","", device);
			this.DeletePhotos(new List<GPhotoItem>() { photoItem }, false);
		}

		void previewPage_OnExportPhoto(GPhotoItem photoItem)
		{
			// Exports only the previewed item, through the same allowance check and folder dialog
			// as a selection export.
			this.ExportToPC(new List<GPhotoItem>() { photoItem }, false);
		}
		/// <summary>
		/// 初始化菜单
		/// </summary>
		protected override void InitMenuItem()
		{
			// Adds add-file and add-folder entries to the inherited add menu, and PC and device
			// entries to the export menu. mnuExport_Opening relies on the device entry being at
			// index 1.
			ToolStripMenuItem toolItem = new ToolStripMenuItem(ML.GetText("INF_AddFile", "Add File"), null, this.miAddFile_Click);
			this.mnuAdd.Items.Add(toolItem);

			toolItem = new ToolStripMenuItem(ML.GetText("INF_AddFolder", "Add Folder"), null, this.miAddFolder_Click);
			this.mnuAdd.Items.Add(toolItem);

			toolItem = new ToolStripMenuItem(ML.GetText("INF_ExportToPC", "My Computer"), null, this.miExportToPC_Click);
			this.mnuExport.Items.Add(toolItem);

			// Has no click handler. mnuExport_Opening fills its dropdown with one entry per usable
			// device.
			toolItem = new ToolStripMenuItem(ML.GetText("INF_ExportToDevice", "Export to Device"));
			this.mnuExport.Items.Add(toolItem);

			this.mnuExport.Opening += new System.ComponentModel.CancelEventHandler(mnuExport_Opening);
		}

        #region IResPage 成员
        /// <summary>
        /// 加载数据
        /// </summary>
        public override void LoadData()
        {
            // After the base load and the toolbar state, one of three paths runs. A node without a
            // folder hides editing, the similar-photo album starts a device search, and anything
            // else loads in the background through SafeLoadDate.
            base.LoadData();

            InitUIState();

            if (this.resNode == null) return;

            // A node that maps to no folder, such as a category other than Camera, Library or All,
            // can't be edited. Grouping, select, add and delete are hidden or disabled and the
            // toolbar is packed to the left.
            if (CurrentFolder == null)
            {

                cbDateSelection.Enabled = false;
                this.cbSelect.Visible = false;
                this.btnAdd.Visible = this.btnDelete.Visible = false;
                this.miDelete.Visible = this.Separator1.Visible = false;
                this.btnExport.Left = this.btnAdd.Left + Global.Adjust(10);
                this.btnDelete.Left = this.btnExport.Left + this.btnExport.Width + Global.Adjust(10);
                this.btnRefresh.Left = this.btnDelete.Visible ? this.btnDelete.Left + this.btnDelete.Width + Global.Adjust(10) :
                this.btnDelete.Left + Global.Adjust(10);
                return;
            }
            if (CurrentFolder.Category == MediaFolderCategory.SimilarPhoto)//Similar Photo
            {
                LoadSimilarPhoto();
                return;
            }
            SafeLoadDate();
        }

        private void LoadSimilarPhoto()
        {
            // Runs only for an online device whose photo manager implements IIOSPhotoManager.
            // Otherwise nothing happens and the view keeps what it shows.
            if (Device != null)
            {
                if (Device.Connection.IsOnline)
                {
                    IIOSPhotoManager phonemanager = Device.PhotoManager as IIOSPhotoManager;
                    if (phonemanager != null)
                    {
                        // The task is attached to the transfer mask, the progress window is opened
                        // on the UI thread, and then the handlers are hooked. On success the
                        // completion handler reloads through SafeLoadDate.
                        IAsyncTask sptask = phonemanager.GetSimilarPhotoSearchTask(new PhotoParam());
                        this.transferingMask_AsscionTask(sptask, false);

                        SafeInvoke(new MethodInvoker(() =>
                        {
                            this.cbDateSelection.Visible = false;
                            this.photoDeleting = false;
                            this.btnExport.Enabled = false;
                            // Makes any guide dialog shown during the search use the similar-photo
                            // wording. photoDeleting is cleared so the step handler does not treat
                            // this as a delete.
                            this.textType = CameraAppGuideForm.TextType.Similar;
                            this.ShowTransferProgressWindow(true, false);
                            this.transferingMask_TransferContentChanged(ML.GetText("INF_LookingForSimilarPhotos", "Looking for Similar Photos，please wait a moment…"));
                        }));
                        sptask.Completed += SimilarPhotoSearch_Completed;
                        sptask.StepChanged += SimilarPhotoSearch_StepChanged;
                    }
                }
            }
        }

        private void SimilarPhotoSearch_StepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            // The four install and certificate steps go through SafeInvoke and every other step
            // through SafeBeginInvoke. Both routes share OnDeleteStepChanged with the add and
            // delete tasks.
            switch (e.Name)
            {
                case "InstalledIxtaDoriOSGuard":
                case "NoInstallIxtaDoriOSGuard":
                case "InstalledAppProfiles":
                case "NoInstalledAppProfiles":
                    this.SafeInvoke(new IAsyncTaskStepEventHandler(OnDeleteStepChanged), sender, e);
                    break;
                default:
                    this.SafeBeginInvoke(new IAsyncTaskStepEventHandler(OnDeleteStepChanged), sender, e);
                    break;
            }
        }

        void SimilarPhotoSearch_Completed(object sender, SyncCompletedEventArgs e)
        {
            Trace.WriteLine("[SimilarPhotoSearch_Completed] Completed : " + e.Status);
            Trace.WriteLine("[SimilarPhotoSearch_Completed] Elapsed Time : " + e.ElapsedTime.TotalMilliseconds);
            // Stored in seconds for the display event that LoadFromFolder sends after the grouped
            // view is built.
            SPLoadingDuration = e.ElapsedTime.TotalSeconds;
            this.SafeInvoke(new MethodInvoker(() =>
            {
                this.ShowTransferProgressWindow(false, false);
                //Switch to camera or carousel
                switch (e.Status)
                {
                    case TaskCompletedStatus.Succeed:
                        SafeLoadDate();
                        break;
                    case TaskCompletedStatus.Cancel:
                    case TaskCompletedStatus.Fail:
                    case TaskCompletedStatus.NoData:
                    case TaskCompletedStatus.NeedShowError:
                        cbDateSelection.Visible = cbSelect.Enabled = imgSwitch.Enabled = false;
                        pnlDateButton.Enabled = false;
                        btnAdd.Visible = btnDelete.Visible = miDelete.Visible = Separator1.Visible = false;
                        this.btnExport.Left = this.btnAdd.Left + Global.Adjust(10);
                        this.btnDelete.Left = this.btnExport.Left + this.btnExport.Width + Global.Adjust(10);
                        this.btnRefresh.Left = this.btnDelete.Visible ? this.btnDelete.Left + this.btnDelete.Width + Global.Adjust(10) :
                        this.btnDelete.Left + Global.Adjust(10);
                        this.emptyControl.Visible = true;
                        this.emptyControl.BringToFront();
                        break;
                }
            }));
            // Only traces how many items the similar-photo folder now holds; no state changes
            // here.
            foreach (IPhotoFolder photoFolder in Device.PhotoManager.Folders)
            {
                if (photoFolder.Category == MediaFolderCategory.SimilarPhoto)
                {
                    Trace.WriteLine("[SimilarPhotoSearch_Completed] Similar Photo Count : " + photoFolder.Items.Count);
                }
            }
        }

        private void SafeLoadDate()
        {
            // Toolbar state is reset and the view cleared on the calling thread before the load is
            // queued. Category nodes and the all-photos album go through LoadCategory, and every
            // other node through LoadAlbum.
            InitUIState();
            pvCategory.Clear();

            if (this.resNode is ICategoryNode)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(LoadCategory));
            }
            else if (this.resNode is AlbumNode)
            {
                if ((this.resNode as AlbumNode).IsAllPhoto)
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(LoadCategory));
                }
                else
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(LoadAlbum));
                }
            }
            else
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(LoadAlbum));
            }
        }

        /// <summary>
        /// 加载类型资源
        /// </summary>
        /// <param name="obj"></param>
		private void LoadCategory(Object obj)
		{
			// Runs on a pool thread, and every control change happens inside the posted delegates
			// of LoadFromFolders or LoadFromFolder. Exceptions are logged here because an
			// unhandled exception on a pool thread would end the process.
			try
			{
				// An AlbumNode reaches here only through the all-photos path. Any other AlbumNode
				// returns without loading.
				if (this.resNode is AlbumNode)
				{
					if ((this.resNode as AlbumNode).IsAllPhoto)
					{
						this.LoadFromFolders();
					}
					return;
				}

				if (!(this.resNode is ICategoryNode)) return;

				ICategoryNode categoryNode = this.resNode as ICategoryNode;
				IPhotoManager mgr = device.PhotoManager;
				// With no manager or no folders nothing is loaded and the view stays cleared.
				if (mgr == null || mgr.Folders.Count == 0) return;

				if (this.IsRootNode)
				{
					this.LoadFromFolders();
				}
				else
				{
					foreach (IPhotoFolder folder in mgr.Folders)
					{
                        // On Android every folder is loaded whatever its category. On iOS only
                        // folders whose category equals the node's category are loaded.
                        if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                        {
                            LoadFromFolder(folder);
                        }
                        else if (folder.Category == categoryNode.Category)
                        {
                            LoadFromFolder(folder);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Loger.Write(ex);
			}
		}
        /// <summary>
        /// 加载相册
        /// </summary>
        /// <param name="obj"></param>
        private void LoadAlbum(Object obj)
        {
            try
            {
				// Only album nodes are loaded here. A node whose Album is null leaves the view
				// cleared.
				if (!(this.resNode is IAlbumNode)) return;

				IPhotoAlbum album = (this.resNode as IAlbumNode).Album;
				if (album == null) return;

				this.LoadFromFolder(album);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		public List<IPhoto> GetPhotoFromFolder(IPhotoAlbum album)
		{
			// Passes a null dictionary, so no favorite mapping is collected.
			Dictionary<IPhoto, IFavoriteItem> pfDics = null;
			return this.GetPhotoFromFolder(album, ref pfDics);
		}
        /// <summary>
        /// 从相册获取照片
        /// </summary>
        /// <param name="album"></param>
        /// <returns></returns>
		public List<IPhoto> GetPhotoFromFolder(IPhotoAlbum album, ref Dictionary<IPhoto, IFavoriteItem> pfDics)
		{
			// A photo folder yields its items in order. Any other album is read as a favorite
			// folder whose entries point into photo folders by FolderId and MediaId. Entries whose
			// folder or media can't be found are skipped with a trace. When pfDics is not null it
			// maps each found photo to its first favorite entry, and later duplicates are ignored.
			List<IPhoto> result = new List<IPhoto>();
			if (album is IPhotoFolder)
			{
				IPhotoFolder photoFolder = album as IPhotoFolder;
				foreach (IPhoto photo in photoFolder.Items)
				{
					result.Add(photo);
				}
			}
			else
			{
				IFavoriteFolder favoriteFolder = album as IFavoriteFolder;
				List<IFavoriteItem> favoriteItems = new List<IFavoriteItem>();
				foreach (IFavoriteItem favItem in favoriteFolder.Items)
				{
					// The resolved folder is stored on the favorite item, so later calls skip the
					// scan in FindFolderById.
					if (favItem.Folder == null)
					{
						favItem.Folder = this.FindFolderById(favItem.FolderId);
					}

					if (favItem.Folder != null)
					{
						object mediaId = favItem.MediaId;
						IPhoto audio = (favItem.Folder as IPhotoFolder).Items.Find(mediaId);
						if (audio == null)
						{
							Trace.WriteLine(string.Format("[PhotoPage] find favorite item {0} fail, media does not exists.", favItem.MediaId));
							continue;
						}

						result.Add(audio);

						if (pfDics != null && !pfDics.ContainsKey(audio))
						{
							pfDics.Add(audio, favItem);
						}
					}
				}
			}

			return result;
		}

		private List<IPhoto> GetPhotoFromFolders()
		{
			// Camera photos come first, then library photos. Photos are not de-duplicated, and no
			// favorite mapping is collected.
			IPhotoAlbum cameraFolder = device.PhotoManager.Folders.CameraFolder;
			IPhotoAlbum libFolder = device.PhotoManager.Folders.GetLibraryFolder();
			Dictionary<IPhoto, IFavoriteItem> pfDics = null;
			var COPhotos = GetPhotoFromFolder(cameraFolder, ref pfDics);
			var LirPhotos = GetPhotoFromFolder(libFolder, ref pfDics);
			COPhotos.AddRange(LirPhotos);
			return COPhotos;
		}

		/// <summary>
		/// 从相册所有文件夹中读取照片
		/// </summary>
		private void LoadFromFolders()
		{
			try
			{
				List<IPhoto> photos;
				Dictionary<IPhoto, IPhotoAlbum> pfDics;

				// Builds the combined view: camera photos, then library photos, each remembered
				// with its source album, sorted by PhotoComparer and grouped on the UI thread.
				IPhotoAlbum cameraFolder = device.PhotoManager.Folders.CameraFolder;
				IPhotoAlbum libFolder = device.PhotoManager.Folders.GetLibraryFolder();

				gk = device.PhotoManager.SyncVersion;

				// Dictionary.Add throws on a duplicate key. A photo that appears in both lists
				// would therefore end this load in the catch below, leaving the view cleared.
				pfDics = new Dictionary<IPhoto, IPhotoAlbum>();
				// Stays null, so favorite entries are not collected for the combined view.
				Dictionary<IPhoto, IFavoriteItem> pfDics2 = null;
				photos = GetPhotoFromFolder(cameraFolder, ref pfDics2);

				foreach (IPhoto photo in photos)
				{
					pfDics.Add(photo, cameraFolder);
				}

				List<IPhoto> libPhotos = this.GetPhotoFromFolder(libFolder, ref pfDics2);

				foreach (IPhoto photo in libPhotos)
				{
					pfDics.Add(photo, libFolder);
				}

				photos.AddRange(libPhotos);
				photos.Sort(new PhotoComparer());

				// Everything from here touches controls and is posted to the UI thread. It
				// captures photos and pfDics, which this thread does not change after posting.
				this.SafeBeginInvoke(new MethodInvoker(() =>
				{
					int total = 0;
					pvCategory.Clear();
					if (photos.Count == 0)
					{
						cbDateSelection.Enabled = false;
						cbSelect.Visible = false;
					}
					Dictionary<string, List<PhotoItemInfo>> groupedPhotos = new Dictionary<string, List<PhotoItemInfo>>();
					foreach (IPhoto photo in photos)
					{
						IFavoriteItem favItem = null;
						// The group key comes from the added date. Index 0 gives a year such as
						// 2021, index 1 gives 2021-03, and index 2 gives 2021-03-15. Any other
						// index, such as -1 with nothing selected, puts every photo under the
						// empty key.
						DateTime addDate = photo.AddedTime.Date;
						string addDateKey = "";
						switch (this.cbDateSelection.SelectedIndex)
						{
							case 0:
								addDateKey = addDate.ToString("yyyy");
								break;
							case 1:
								addDateKey = addDate.ToString("yyyy-MM");
								break;
							case 2:
								addDateKey = addDate.ToString("yyyy-MM-dd");
								break;
						}

						if (!groupedPhotos.ContainsKey(addDateKey))
						{
							groupedPhotos.Add(addDateKey, new List<PhotoItemInfo>());
						}

						PhotoItemInfo imgItem = new PhotoItemInfo(photo, pfDics[photo], favItem, false);
						groupedPhotos[addDateKey].Add(imgItem);

					}

                    foreach (var group in groupedPhotos)
                    {
                        // One CategoryItem per key, in the order keys were first met in the sorted
                        // list. SortGroup below reorders them, except in the similar-photo album.
                        var categoryItem = pvCategory.AddGroup(group.Key, group.Value.Count);
                        categoryItem.PhotoView.BeginUpdate();
                        // The finally block always closes BeginUpdate with EndUpdate and fixes the
                        // group's count and height, even when adding an item throws.
                        try
                        {
                            foreach (PhotoItemInfo imgItem in group.Value)
                            {
                                // The last argument is the group's total size. AddPhotoItem passes
                                // a running position there instead.
                                var listitem = new PhotoListItem(device, imgItem.Album, imgItem.Photo, OnPhotoDeleted, group.Value.Count);
                                listitem.FavoriteItem = imgItem.FavoriteItem;
                                listitem.PreviewButtonClick += new EventHandler(photoItem_PreviewButtonClick);
                                listitem.ExportButtonClick += new EventHandler(photoItem_ExportButtonClick);
                                categoryItem.Add(listitem);
                                listitem.Selected = imgItem.Selected;
                                total++;
                                // Pumps messages every 300 items so a long rebuild stays
                                // responsive. With 1000 items this happens after items 300, 600
                                // and 900.
                                if (total % 300 == 0)//moved this to here, was every loop
                                    Application.DoEvents();

                            }
                        }
                        finally
                        {
                            categoryItem.UpdateCount();
                            categoryItem.AdjustHeight();
                            categoryItem.PhotoView.EndUpdate();
                        }

                        CheckEmpty();
                    }

					// Uses the cached folder to decide whether group order is kept as loaded.
					if (currentFolder.Category != MediaFolderCategory.SimilarPhoto)
					{
						pvCategory.SortGroup();
					}
					UpdateStatusText();
				}));
			}
			catch (Exception e)
			{
				Trace.WriteLine(string.Format("LoadAlbum Exception: {0}", e.Message));
			}
		}

		/// <summary>
		/// 加载指定文件中下面的SubItem
		/// </summary>
		/// <param name="album"></param>
		/// <param name="isDateSelection"></param>
		private void LoadFromFolder(IPhotoAlbum album, bool isDateSelection = false)
		{
			// Only photo folders and favorite folders are loaded. isDateSelection is true when
			// ScreenSimilarPhoto filters a similar-photo album to the months held in the date
			// buttons' Tags.
			if (!(album is IPhotoFolder || album is IFavoriteFolder))
			{
				return;
			}

			try
			{
				List<IPhoto> photos;
				Dictionary<IPhoto, IFavoriteItem> pfDics;

				gk = device.PhotoManager.SyncVersion;

				pfDics = new Dictionary<IPhoto, IFavoriteItem>();
				photos = this.GetPhotoFromFolder(album, ref pfDics);
				photos.Sort(new PhotoComparer());

                this.SafeBeginInvoke(new MethodInvoker(() =>
                {
					//统计数据收集参数
					int totalNum = 0;
					// These collect the date range and total size that the date buttons and the
					// display event need after an unfiltered similar-photo load.
					DateTime startTime = DateTime.Now, endTime = DateTime.Now;
					long totalSize = 0;

                    int total = 0;
                    pvCategory.Clear();
                    if (photos.Count == 0)
                    {
                        cbDateSelection.Enabled = false;
                        cbSelect.Enabled = false;
                    }
                    Dictionary<string, List<PhotoItemInfo>> groupedPhotos = new Dictionary<string, List<PhotoItemInfo>>();

                    // Similar-photo albums group by SimilarID + 1, so id 0 becomes group "1".
                    // Other albums group by added date, as LoadFromFolders does.
                    if (album.Category == MediaFolderCategory.SimilarPhoto)
                    {
                        foreach (IPhoto photo in photos)
                        {
                            IFavoriteItem favItem = null;
							if (album is IFavoriteFolder)
							{
								//When deleted favItem, may not be able to get the pfDics
								if (pfDics.Count != 0)
									pfDics.TryGetValue(photo, out favItem);
							}

							if (isDateSelection)
							{
								// Each photo is reduced to the first day of its month and kept
								// only if it falls between the two Tag dates, inclusive. With
								// start 2020-03-01 and end 2020-05-01, a photo from 2020-05-20
								// becomes 2020-05-01 and is kept.
								var start_Time = ((DateTime)btnStartDate.Tag);
								var end_Time = ((DateTime)btnEndDate.Tag);
								DateTime time = new DateTime(photo.AddedTime.Year, photo.AddedTime.Month, 1);
								if (DateTime.Compare(start_Time, time) > 0)
								{
									continue;
								}
								else
								{
									if (DateTime.Compare(end_Time, time) < 0)
									{
										continue;
									}
								}
							}
							else
							{
								if (DateTime.Compare(startTime, photo.AddedTime) > 0)
								{
									startTime = photo.AddedTime;
								}
								if (DateTime.Compare(endTime, photo.AddedTime) < 0)
								{
									endTime = photo.AddedTime;
								}
								// Sets the main page's similar-photo node count to the number of
								// photos loaded, before any date filter.
								if (resNode is AlbumNode && ((resNode as AlbumNode).Parent as GControl).Parent is PhotoMainPage)
								{
									((((resNode as AlbumNode).Parent as GControl).Parent) as PhotoMainPage).SimiarPhotoNode.Count = photos.Count;
								}
							}

							{
								totalSize += photo.Size;
								// Every photo in a similar-photo album must implement
								// ISimilarPhoto for this cast.
								var tempSimiarID = (photo as ISimilarPhoto).SimilarID + 1;
								var addDateKey = tempSimiarID.ToString();
								if (!groupedPhotos.ContainsKey(addDateKey))
								{
									groupedPhotos.Add(addDateKey, new List<PhotoItemInfo>());
								}
								PhotoItemInfo imgItem = new PhotoItemInfo(photo, album, favItem, false);
								groupedPhotos[addDateKey].Add(imgItem);
							}


                        }
						// Rebuilt on every similar-photo load, filtered or not. It holds the id of
						// the first photo of each group, in first-seen order.
						photoKeyList.Clear();//清除之前储存的相似照片
						foreach (var group in groupedPhotos)
						{
							//Store List of SimilarPhotos  (string id)
							photoKeyList.Add(group.Value[0].Photo.Id.ToString());
						}
						// Only an unfiltered load resets the date buttons and the range bounds, so
						// a filtered load keeps the user's choice. Text is year/month without
						// padding, for example 2021/3.
						if (!isDateSelection)
						{
							//相似图片往界面设置动态参数 && 上报埋点数据
							this.btnStartDate.Text = (startTime.Year).ToString() + "/" + (startTime.Month).ToString();
							this.btnEndDate.Text = (endTime.Year).ToString() + "/" + (endTime.Month).ToString();
							this.btnStartDate.Tag = startTime;
							this.btnEndDate.Tag = endTime;
							albumStartDate = startTime;
							albumEndDate = endTime;
							{
								// Reports the photo count, group count, total bytes and search
								// duration when the page is shown.
								int totalGroup = groupedPhotos.Count;
								totalNum = photos.Count;
								Dictionary<String, object> properties = new Dictionary<string, object>()
								{ {"SP_Total_Num",totalNum},{"SP_Total_Group",totalGroup},{"SP_Total_Size",totalSize},{"SP_Loading_Duration",SPLoadingDuration} };
								SensorsHelper.TrackerEvent("FM_Photos_SP_Page_Display", properties);
							}
						}

                    }
                    else
						{ 
                    foreach (IPhoto photo in photos)
                    {
                        IFavoriteItem favItem = null;
                        // Favorite entries are looked up only for favorite folders. The Count
                        // check skips lookups when none were collected.
                        if (album is IFavoriteFolder)
                        {
								//When deleted favItem, may not be able to get the pfDics
								if (pfDics.Count != 0)
									pfDics.TryGetValue(photo, out favItem);
                        }

                        DateTime addDate = photo.AddedTime.Date;
                        string addDateKey = "";
                        switch (this.cbDateSelection.SelectedIndex)
                        {
                            case 0:
                                addDateKey = addDate.ToString("yyyy");
                                break;
                            case 1:
                                addDateKey = addDate.ToString("yyyy-MM");
                                break;
                            case 2:
                                addDateKey = addDate.ToString("yyyy-MM-dd");
                                break;
                        }

                        if (!groupedPhotos.ContainsKey(addDateKey))
                        {
                            groupedPhotos.Add(addDateKey, new List<PhotoItemInfo>());
                        }

                        PhotoItemInfo imgItem = new PhotoItemInfo(photo, album, favItem, false);
                        groupedPhotos[addDateKey].Add(imgItem);

                    }
						}

                    foreach (var group in groupedPhotos)
                    {
                        var categoryItem = pvCategory.AddGroup(group.Key, group.Value.Count);
						// Similarity groups hide their title, whose key is only the numeric group
						// id.
						if (album.Category == MediaFolderCategory.SimilarPhoto)
							categoryItem.IsHideTitle = true;
                        categoryItem.PhotoView.BeginUpdate();
                        try
                        {
                            foreach (PhotoItemInfo imgItem in group.Value)
                            {
                                var listitem = new PhotoListItem(device, imgItem.Album, imgItem.Photo, OnPhotoDeleted, group.Value.Count);
                                listitem.FavoriteItem = imgItem.FavoriteItem;
                                listitem.PreviewButtonClick += new EventHandler(photoItem_PreviewButtonClick);
                                listitem.ExportButtonClick += new EventHandler(photoItem_ExportButtonClick);
                                categoryItem.Add(listitem);
                                listitem.Selected = imgItem.Selected;

                                total++;
                                if (total % 300 == 0)//moved this to here, was every loop
                                    Application.DoEvents();

                            }
                        }
                        finally
                        {
                            categoryItem.UpdateCount();
                            categoryItem.AdjustHeight();
                            categoryItem.PhotoView.EndUpdate();
                        }
                        CheckEmpty();
                    }

					// Date groups are sorted after the build, while similarity groups keep their
					// order.
					if (album.Category != MediaFolderCategory.SimilarPhoto)
					{
						pvCategory.SortGroup();
					}

					this.UpdateStatusText();

					// Runs after all groups exist, matching the keep-best switch, which the
					// designer starts in its on skin.
					if (album.Category == MediaFolderCategory.SimilarPhoto)
					{
						//相似图片的项目按照最佳原则处理
						this.pvCategory.SmartSelectItems();
                     }

                }));
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("LoadAlbum {0} Exception: {1}", album.Title, e.Message));
            }

        }

		/// <summary>
		/// 增加photoitem
		/// </summary>
		/// <param name="photo"></param>
		/// <param name="album"></param>
		/// <param name="select"></param>
		/// <param name="favoriteItem"></param>
		private void AddPhotoItem(IPhoto photo, IPhotoAlbum album, bool select = false, IFavoriteItem favoriteItem = null)
		{
			try
			{
				// Adds one uploaded photo to the group for its added date, using the DateTime
				// overload of AddGroup. Errors are traced, so a failure for one photo does not
				// stop later ones.
				DateTime addDate = photo.AddedTime.Date;

				CategoryItem categoryItem = this.pvCategory.AddGroup(addDate, 0);

				// One past the group's current item count. A group with 4 items gives 5, the new
				// item's position.
				int index = categoryItem.PhotoView.Items.Count + 1;

				PhotoListItem listitem = new PhotoListItem(device, album, photo, this.OnPhotoDeleted, index);
				listitem.FavoriteItem = favoriteItem;
				listitem.PreviewButtonClick += new EventHandler(photoItem_PreviewButtonClick);
				listitem.ExportButtonClick += new EventHandler(photoItem_ExportButtonClick);
				categoryItem.Add(listitem);
				categoryItem.UpdateCount();
                categoryItem.AdjustHeight();
				listitem.Selected = select;

			}
			catch (Exception e)
			{
				Trace.WriteLine("<TG_Photo> AddPhotoItem error: " + e.Message);
				Trace.WriteLine(e.StackTrace);
			}

		}

        /// <summary>
        /// 通过Id找到文件夹
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        private IPhotoFolder FindFolderById(Object folderId)
        {
            // A linear scan with Object.Equals, so boxed ids of equal value match. Returns null
            // when no folder has the id.
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                if (Object.Equals(folder.Id, folderId))
                {
                    return folder;
                }
            }

            return null;
        }
        #endregion

        #region 菜单事件
        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miAddFile_Click(object sender, EventArgs e)
        {
			GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToDevice0","", device);
            CollectClick("FoneM_Photos_Click_AddFile");
            // Tracking happens before the dialog opens, whether or not the user goes on to add
            // anything.
            AddFileToAlbum();
        }
        /// <summary>
        /// 添加文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miAddFolder_Click(object sender, EventArgs e)
        {
			GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToDevice0","", device);
            CollectClick("FoneM_Photos_AddFolder");
            AddFolderToAlbum();
        }
        #endregion
		#region 工具栏事件处理

		/// <summary>
		/// 添加文件到相簿
		/// </summary>
		private void AddFileToAlbum()
		{

			// Needs a resolved folder, so pages that map to none never open the dialog.
			if (currentFolder == null) return;

			try
			{
				using (OpenFileDialog openDlg = new OpenFileDialog())
				{
					string ext = GetDeviceSupportPhotoExts();


					// The label shows the extension list and the same list is the pattern, giving
					// "Picture Files (*.bmp;…)|*.bmp;…".
					openDlg.Filter = ML.GetText("INF_PhotoFiles", "Picture Files") + " (" + ext + ")" + "|" + ext;
					openDlg.Multiselect = true;
					openDlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory;

					if (openDlg.ShowDialog(this) == DialogResult.OK)
					{
						// The remembered directory comes from FileName, which with multiselect is
						// the first chosen file.
						TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory = Path.GetDirectoryName(openDlg.FileName);
                        AddPhotoFiles(openDlg.FileNames, "Photos_AddFile");
					}
				}
			}
			catch (Exception ee)
			{
				Loger.WriteLine(ee.ToString(), LogLevel.Critical);
			}
		}

		/// <summary>
		/// 获取设备支持的图片格式
		/// </summary>
		/// <returns></returns>
		private string GetDeviceSupportPhotoExts()
		{
            var exts = PhotoFileExtensions;


            // On a non-Android device, a major version above 11 gives the list with raw formats
            // and one above 10 the list with heic. Anything else, every Android device included,
            // gets the base list. For example, iOS 12 gets the cr2, nef and arw list. The video
            // formats are appended in every case.
            if (device.Connection.DeviceInfo.OSVersion.Major > 11 && device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Android)
            {
                exts = IOS12PhotoFileExtensions + PhotoFileVideoFormat;
            }

            else if (device.Connection.DeviceInfo.OSVersion.Major > 10 && device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Android)
            {
                exts = IOS11PhotoFileExtensions + PhotoFileVideoFormat;
            }
            else
            {
                exts = PhotoFileExtensions + PhotoFileVideoFormat;
            }
            return exts;
		}

		/// <summary>
		/// 是否支持该文件
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		private bool IsSupportFile(string file)
		{
			// Rebuilt for every file checked. A file qualifies only if it exists, has an
			// extension, and that extension lowercased appears in the lowercased list, so
			// Photo.JPG gives .jpg, which is found.
			string support = GetDeviceSupportPhotoExts();
			string ext = Path.GetExtension(file).ToLower();

			return File.Exists(file) && !string.IsNullOrEmpty(ext) && support.ToLower().Contains(ext);
		}

		/// <summary>
		/// 添加文件或目录
		/// </summary>
		/// <param name="files"></param>
        /// <param name="sourceTag"></param>
		/// <param name="folderName"></param>
		public void AddPhotoFiles(string[] files, string sourceTag, string folderName = "")
		{
			// First the dropped or chosen paths are expanded and filtered, and then the count is
			// capped by the allowance. Device space is checked next, the per-operation state is
			// reset, and an AddPhotoTask starts whose callbacks put each uploaded photo into the
			// view.
			List<String> pendingFiles = new List<string>(this.GetPhotoFiles(files));
			if (pendingFiles.Count == 0) return;
            //处理计步器的增加记录功能
            int AllowAddCount = 0;
            List<String> CanAddFilesPath = new List<string>();
            // TryOperation returns how many are still allowed, and only that many files from the
            // front are kept: 10 files with an allowance of 3 keep the first 3. When it returns
            // false, no file is kept and the method returns below.
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), pendingFiles.Count, out AllowAddCount, this, this.device.Connection.DeviceInfo.OSPlatform,sourceTag))
            {
                int index = 0;
                foreach (String filepath in pendingFiles)
                {
                    if (index >= AllowAddCount)
                        break;
                    CanAddFilesPath.Add(filepath);
                    index++;
                }
            }
            pendingFiles.Clear();
            pendingFiles.AddRange(CanAddFilesPath);
            if (pendingFiles.Count == 0)
                return;
			// A Cancel answer from the capacity check stops before any state is changed.
			if (DeviceManagerUtil.IsExceedMemoryCapacity(device, pendingFiles) == DialogResult.Cancel)
			{
				return;
			}

			// Resets the fields OnDeleteStepChanged reads, so an earlier delete or cancel does not
			// affect this add.
			photoDeleting = false;
			textType = CameraAppGuideForm.TextType.Add;
            curStepValue = String.Empty;
            successCount = 0;
            failedCount = 0;
			isCancelDelete = false;

			// Clears the selection so that only newly uploaded items end up selected, since each
			// is added with select true.
			pvCategory.ClearSelected();
			this.ShowTransferProgressWindow(true, false);
			transferingMask.NeedVirtualProgress = false;

			// The root node uploads into the library folder, and any other page into its own
			// folder.
			IPhotoAlbum destAlbum = IsRootNode ? device.PhotoManager.Folders.GetLibraryFolder() : currentFolder;

			AddPhotoTask task = new AddPhotoTask(device, destAlbum, pendingFiles, folderName);
			task.PhotoUploadCompleted += addPhotoTask_PhotoUploadCompleted;
			// Camera steps use the delete step handler, which branches on photoDeleting for
			// wording and tracking.
			task.CameraStepChanged += deletePhotoTask_DeleteStepChanged;
			task.ProgressChanged += transferingMask_TransferProgressChanged;
            // The source tag lets CollectImageTransmissionToComplete tell a folder add from a file
            // add.
            task.Tag = sourceTag;
			task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
			task.Completed += addPhotoTask_Completed;
			this.transferingMask_AsscionTask(task, false);
		}

		/// <summary>
		/// 添加单张图片成功后的处理
		/// </summary>
		/// <param name="photo"></param>
		/// <param name="favoriteItem"></param>
		void addPhotoTask_PhotoUploadCompleted(IPhoto photo, IFavoriteItem favoriteItem)
		{
            // Each uploaded photo uses one unit of the allowance. It is then added to the view as
            // selected, in the group for its date.
            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);
		    SafeInvoke(new MethodInvoker(() =>
		    {
                this.AddPhotoItem(photo, currentFolder, true, favoriteItem);
                CheckEmpty();
            }));
		}

		/// <summary>
		/// 添加图片完成后处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        void addPhotoTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			AddPhotoTask task = sender as AddPhotoTask;
            // Runs on the task's thread. When a refresh is needed it waits 400 ms before posting
            // the UI work.
            if (task.NeedRefresh)
            {
                Thread.Sleep(400);
            }
            SafeBeginInvoke(new MethodInvoker(() =>
			{
				if (currentFolder.Category != MediaFolderCategory.SimilarPhoto)
				{
					pvCategory.SortGroup();
				}

				this.ShowTransferProgressWindow(false, false);
				CollectImageTransmissionToComplete(task, e);
				// Failures are reported unless the user cancelled. If nothing succeeded, the
				// refresh step below is skipped.
				if (task.FailedCount != 0 && !isCancelDelete)
				{
					MsgBox.ShowInfo(String.Format(MultiLanUtils.AddPhotoFailedStr + " " + MultiLanUtils.PleaseRetryStr, task.FailedCount));

					if (task.SuccessCount == 0)
						return;
				}

                bool isRootNode = IsRootNode;
                // A needed refresh reloads the navigation page through btnRefresh_Click. Otherwise
                // a non-root page reloads the root node, and a favorite album reloads the library
                // or camera photo-folder pages.
                if (task.NeedRefresh && !isCancelDelete)
                {
                    try
                    {
                        btnRefresh_Click(sender, EventArgs.Empty);
                    }
                    catch (Exception ee)
                    {
                        Trace.WriteLine("<TG_Photo> addPhotoTask_Completed Error:" + ee.Message);
                        Trace.WriteLine(ee.StackTrace);
                    }
                }
                else if (!isRootNode)
                {
                    RefreshRootPhotoNode();
                    if (CurrentFolder is IFavoriteFolder)
                    {
                        if ((resNode as AlbumNode).Album.Category == MediaFolderCategory.Library)
                        {
                            RefreshLibFavoritePages(true);
                        }
                        else
                        {
                            RefreshCameraFavoritePages(true);
                        }
                    }
                }
            }));
        }

        #region 添加文件
		/// <summary>
		/// 添加目录到相簿
		/// </summary>
		private void AddFolderToAlbum()
		{
			try
			{
				// Only the top level of the chosen folder is read, and files are filtered later in
				// GetPhotoFiles. At the root node the folder's name goes to the task as the target
				// folder name.
				using (FolderBrowserDialog openDlg = new FolderBrowserDialog())
				{
					openDlg.SelectedPath = TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory;

					if (openDlg.ShowDialog(this) == DialogResult.OK)
					{
						// A folder the process can't access is refused before it is remembered as
						// the next starting directory.
						if (!Global.IsDicAccessControl(openDlg.SelectedPath))
						{
							MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
							return;
						}
						else
						{
							TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory = openDlg.SelectedPath;
						}
						DirectoryInfo folder = new DirectoryInfo(openDlg.SelectedPath);

						FileInfo[] files = folder.GetFiles("*", SearchOption.TopDirectoryOnly);
						List<string> filenames = new List<string>();
						if (files.Length != 0)
						{
							foreach (FileInfo file in files)
							{
								filenames.Add(file.FullName);
							}
                            AddPhotoFiles(filenames.ToArray(), "Photos_AddFolder", IsRootNode ? Path.GetFileName(openDlg.SelectedPath) : "");
						}
					}
				}

			}
			catch (Exception ee)
			{
				Trace.WriteLine("miAddFolder_Click:" + ee.ToString());
			}

		}
        #endregion


		/// <summary>
		/// 预览当前图片
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void photoItem_PreviewButtonClick(object sender, EventArgs e)
		{
			PhotoListItem item = sender as PhotoListItem;
			if (item == null || item.Photo == null) return;

			// The preview button plays the item through the media player, with a playlist holding
			// only this photo.
			this.PreviewVideo(item.Photo);
		}

        private void PreviewVideo(IPhoto photo)
        {
            List<IPhoto> photoList = new List<IPhoto>() { photo };
            IxtaDor.MediaPlay.AVPlayForm.GetInstance().Play(new CamVideoPlayList(photoList), 0, device);
        }

		/// <summary>
		/// 导出当前项到PC
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void photoItem_ExportButtonClick(object sender, EventArgs e)
		{
		}

		/// <summary>  
		/// 照片删除成功回调
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnPhotoDeleted(Object sender, SyncItemCompletedEventArgs e)
		{
            if (e.Result == SyncResult.Completed)
			{
				// Only completed deletions trigger the count update on the UI thread.
				this.SafeInvoke(new MethodInvoker(UpdatePhotoCount));
			}

		}

		private void UpdatePhotoCount()
		{
		}
		#endregion
		#region  事件处理
		/// <summary>
		/// 刷新当前内容
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnRefresh_Click(object sender, EventArgs e)
        {
            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Photos_Click_Refresh");
            if (currentFolder.Category == MediaFolderCategory.SimilarPhoto)//Similar Photo
            {
                IxtaDor.Util.SensorsHelper.TrackerEvent("FM_Photos_SP_Click_Refresh");
            }
            // Reloads through the navigation page two levels up. When that page is a PhotoMainPage
            // it is first flagged as a refresh.
            if (((this.Parent as IControl).Parent as INavigatePage) != null)
            {
                INavigatePage parent = (this.Parent as IControl).Parent as INavigatePage;
                if (parent is PhotoMainPage)
                {
                  (parent as PhotoMainPage).isRefresh=true;
                   
                }
                parent.LoadData();
            }

        }

		/// <summary>
		/// 选择的都照片视频返回选择的都照片视频列表,如果有一个是照片则返回false
		/// </summary>
		/// <param name="isAllVideo"></param>
		/// <returns></returns>
		private List<PhotoItem> CheckSelectedItemsIsAllVideo(out bool isAllVideo)
		{
			var items = new List<PhotoItem>();
			isAllVideo = true;
			// Only items in the Normal state are returned. isAllVideo stays true unless an
			// included item is a still photo, and live photos count as video. An empty selection
			// gives an empty list with isAllVideo true.
			foreach (PhotoListItem photoItem in this.pvCategory.SelectedItems)
			{
				if (photoItem.Photo.ItemState == DataItemState.Normal)
				{
					PhotoItem piItem = new PhotoItem(photoItem.Photo, "", "", photoItem.Category);
					if (photoItem.Photo.MediaType == MediaType.Photo && !piItem.IsLivePhoto)
					{
						isAllVideo = false;
					}
					items.Add(piItem);
				}
			}

			return items;
		}

		#endregion

		#region 拖放接口
		public void DoDragEnter(object sender, DragEventArgs e)
		{
			// Drops are refused while Add is hidden. They are accepted only if at least one
			// dragged path survives the GetPhotoFiles filter.
			if (!btnAdd.Visible)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			string[] files = this.GetPhotoFiles((string[]) e.Data.GetData(DataFormats.FileDrop));
			e.Effect = 0 != files.Length ? DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll : DragDropEffects.None;
		}

		public void DoDragDrop(object sender, DragEventArgs e)
		{
			GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToDevice0","", device);
			// The drop is filtered again, because the drag-enter result does not carry the file
			// list.
			string[] files = this.GetPhotoFiles((string[]) e.Data.GetData(DataFormats.FileDrop));
			this.AddPhotoFiles(files, "Photos_AddFile");
		}
        /// <summary>
        /// 拖放开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		public void DoDragStart(object sender, GControlEventArgs e)
		{
			// The drag carries no payload. When it lands on a folder, OnExportToPc exports the
			// current selection there.
			if (pvCategory.SelectedItem != null)
			{
				DragData data = new DragData();
				data.UserData = null;
				data.DropCallBack = OnExportToPc;

				DragDropHelper.Instance.DoDragDrop(data);
			}
		}
		/// <summary>
		/// 获取支持的备份格式文件
		/// </summary>
		/// <param name="files"></param>
		/// <returns></returns>
		public String[] GetPhotoFiles(String[] files)
		{
            List<String> pendingFiles = new List<string>();
            
            // Directories contribute their top-level files first, then plain files follow in the
            // given order. Duplicates are kept.
            foreach (String file in files)
            {
                if (Directory.Exists(file))
                {
                    pendingFiles.AddRange(Directory.GetFiles(file));
                }
            }


            foreach (String item in files)
            {
                if (File.Exists(item))
                {
                    pendingFiles.Add(item);
                }
            }

            // Walking backwards keeps the remaining indexes valid while unsupported entries are
            // removed.
            for (int i = pendingFiles.Count - 1; i >= 0; i--)
            {
                if (!this.IsSupportFile(pendingFiles[i]))
                {
                    pendingFiles.RemoveAt(i);
                }
            }
            return pendingFiles.ToArray();
		}

		private void OnExportToPc(string dir)
		{
            // Runs on the UI thread because it reads the selection. The allowance trims the
            // selection from the front before the export starts.
            base.SafeInvoke(new MethodInvoker(() =>
            {
                int AllowExportCount = 0;
                List<GPhotoItem> CanExportFiles = new List<GPhotoItem>();
                if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), pvCategory.SelectedItems.Count, out AllowExportCount, this, this.device.Connection.DeviceInfo.OSPlatform,"Photos_ExportPC"))
                {
                    int index = 0;
                    foreach (GPhotoItem filepath in pvCategory.SelectedItems)
                    {
                        if (index >= AllowExportCount)
                            break;
                        CanExportFiles.Add(filepath);
                        index++;
                    }
                }
                if(CanExportFiles.Count ==0)
                    return;
                this.DoExportToPC(dir, CanExportFiles, false);
            }));
		}



        #endregion

		#region 摸板界面
		public void ShowShadowWindow(bool visible, string showText = "")
		{
            base.SafeInvoke(new MethodInvoker(() =>
            {
				// The mask is created lazily with the page's size. Progress resets to zero on
				// every show, and the previous text stays when no text is given.
				if (this.Disposing || this.IsDisposed) return;

				if (visible)
				{
					if (this.loadingMask == null)
					{
						this.loadingMask = new IxtaDor.Controls.LoadingControl();
						this.loadingMask.Parent = this;
						this.loadingMask.SetBounds(0, 0, this.Width, this.Height);
					}
					this.loadingMask.ProgressPercentage = 0;
					if (!string.IsNullOrEmpty(showText))
					{
						this.loadingMask.SavelabLoadingText = showText;
					}

					this.loadingMask.SetProgressBarSkin();
					this.loadingMask.Show();
				}
				else
				{
					if (this.loadingMask != null) this.loadingMask.Hide();
				}
			}));
		}
		#endregion
		#region 界面处理

		/// <summary>
		/// 检查空白界面
		/// </summary>
		private void CheckEmpty()
		{
			// Called after every group is added and after deletions, so the empty control tracks
			// the item count and the status text stays current.
			this.emptyControl.Visible = this.pvCategory.Items.Count == 0;

			if (this.emptyControl.Visible)
			{
				this.emptyControl.BringToFront();
			}

			this.UpdateStatusText();
		}
		#endregion


		private void UpdateStatusText()
		{
			long totalSelectedSize = 0;
			long totalSize = 0;
			Int32 selectedItemsCount = 0;
			Int32 itemsCount = 0;

			// Counts every list item and how many are checked. Sizes of items in the New state are
			// left out of the selected total but still counted in the overall total.
			foreach (PhotoListItem item in this.pvCategory.Items)
			{
				itemsCount++;
				if (item.Checked)
				{
					selectedItemsCount++;
				}
				if (item.Photo != null && item.Photo.ItemState != DataItemState.New)
				{
					if (item.Checked)
						totalSelectedSize += item.Photo.Size;

				}
				totalSize += item.Photo.Size;
			}

			string statusText = String.Empty;

			// With any item checked the label shows "x of y" and the selected size, for example 3
			// of 10 items. Otherwise it shows the total count and size.
			if (selectedItemsCount > 0)
			{
				statusText = String.Format(ML.GetText("INF_SelectItemsCount", "{0} of {1} item(s),{2}"),
					selectedItemsCount, itemsCount, Global.GetFileSizeStr(totalSelectedSize));

			}
			else
			{
				statusText = String.Format(ML.GetText("INF_AllCount", "{0} items, {1}"), itemsCount, Global.GetFileSizeStr(totalSize));
			}
			this.lblStatu.Text = statusText;
			
            //3.5.7版本 选择方式有两种 1.界面点击Check框, 2.Item点击来修改Check状态。
            //CheckBox点击选择全部时，会调用CategoryItem.SelectAll GListControlItem.Checked=true界面就定住不动了，所以这边先做了一个特殊处理。
			if ((string)cbSelect.Tag == "manual")// Not else if!!!
			{
				// The manual tag is used once: the first update after cbSelect_Click leaves the
				// checkbox as the user set it and clears the tag.
				cbSelect.Tag = null;
				return;
			}
			else if (cbSelect.Tag == null || selectedItemsCount == itemsCount)
			{
				// Otherwise the checkbox follows the items and is checked only when every item is
				// checked, for example 5 of 5. An empty view leaves it unchanged.
				if(itemsCount!=0)
				cbSelect.Checked = (selectedItemsCount == itemsCount);
			}

		}

        #region 右键菜单事件
        /// <summary>
        /// 菜单栏显示可拓展设备列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuExport_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Index 1 is the device entry that InitMenuItem added second.
			this.AddOtherDevices(this.mnuExport.Items[1] as ToolStripMenuItem);
		}

		private void AddOtherDevices(ToolStripMenuItem deviceMenuItem)
		{
			// Camera backup albums can't be exported to another device.
			if (this.CurrentFolder != null && this.CurrentFolder.Category == MediaFolderCategory.CameraBackUp)
			{
				deviceMenuItem.Visible = false;
				return;
			}

            List<IMobileDevice> usableDevices = OtherUsablePhotoDevices();

            // The entry shows only when another usable device exists. Its dropdown is rebuilt on
            // each opening, with one item per device holding that device in Tag.
            deviceMenuItem.Visible = usableDevices.Count != 0;
			if (usableDevices.Count != 0)
			{
				deviceMenuItem.DropDownItems.Clear();
				foreach (IMobileDevice iosDevice in usableDevices)
				{
					ToolStripMenuItem itemSubItem = new ToolStripMenuItem(iosDevice.DeviceInfo.DisplayName);
                    
					itemSubItem.Tag = iosDevice;
					itemSubItem.Click += new EventHandler(miAddToDevice_Click);
					deviceMenuItem.DropDownItems.Add(itemSubItem);
				}
			}
		}
        /// <summary>
        /// 获取节点文件内容
        /// </summary>
        /// <param name="resNode"></param>
        /// <returns></returns>
		public List<IPhoto> GetExportPhotos(ResNode resNode)
		{
			// Uses the same folder rule as LoadCategory: Android exports every folder, and iOS
			// only folders of the node's category. An album node exports its album, and any other
			// node gives an empty list.
			List<IPhoto> items = new List<IPhoto>();
			if (resNode is ICategoryNode)
			{
				ICategoryNode categoryNode = resNode as ICategoryNode;
				IPhotoManager mgr = device.PhotoManager;
				if (mgr == null || mgr.Folders.Count == 0) return items;

				foreach (IPhotoFolder folder in mgr.Folders)
				{
					if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
					{
						items.AddRange(GetPhotoFromFolder(folder));
					}
					else if (folder.Category == categoryNode.Category)
					{
						items.AddRange(GetPhotoFromFolder(folder));
					}
				}
			}
			else if (resNode is IAlbumNode)
			{
				IPhotoAlbum album = (resNode as IAlbumNode).Album;
				if (album == null) return items;

				items.AddRange(this.GetPhotoFromFolder(album));
			}

			return items;
		}
        /// <summary>
        /// 添加照片到目标设备
        /// </summary>
        /// <param name="destDevice"></param>
        /// <param name="exportNode"></param>
        /// <returns></returns>
		public bool AddPhotoToDevice(IMobileDevice destDevice, ResNode exportNode = null)
		{
			// Offers to connect an offline target first, then checks free space and waits for the
			// target's photo list to load. Without a node it copies the selection into a matching
			// album, and with a node it exports the whole node.
			if (destDevice == null) return false;
			if (!destDevice.Connection.IsOnline)
			{
				if (!ConnectForm.ShowConnect(this, ref destDevice) 
					|| destDevice == null || !destDevice.Connection.IsOnline)
					return false;
			}
			if (!this.CheckDeviceAvailableSpace(destDevice, exportNode))
			{
				MsgBox.ShowInfo(ML.GetText("INF_NoSpace", "No enough space to transfer, Please organize your target device storage first."));
				return false;
			}

			if (!destDevice.PhotoManager.Load().WaitDone()) return false;
			

			if (exportNode == null)
			{
				IPhotoAlbum exportFolder = this.GetExportFolder(destDevice, this.resNode as ResNode);
				if (exportFolder == null) return false;

				// Passing true applies the allowance to the selection.
				return this.AddPhotoToAlbum(destDevice, exportFolder, true);
			}
			else
			{
				this.ExportAlbumToDestDevice(destDevice, exportNode);
				return true;
			}
		}

		private bool CheckDeviceAvailableSpace(IMobileDevice device, ResNode exportNode)
		{
			List<IPhoto> items = new List<IPhoto>();
			if (exportNode == null)
			{
				foreach (PhotoListItem photoItem in pvCategory.SelectedItems)
				{
					items.Add(photoItem.Photo);
				}
			}
			else
			{
				items.AddRange(GetExportPhotos(exportNode));
			}

			// Sums the sizes of the selection, or of the node's photos, and needs strictly more
			// free space. 100 MB free for 100 MB needed fails.
			long needSpace = 0;
			foreach (var item in items)
			{
				needSpace += item.Size;
			}

			return Global.GetDeviceAvailableSpace(device) > needSpace;
		}
        /// <summary>
        /// 导出相册到目标设备
        /// </summary>
        /// <param name="destDevice"></param>
        /// <param name="exportNode"></param>
		private void ExportAlbumToDestDevice(IMobileDevice destDevice, ResNode exportNode)
		{
			if (exportNode == null) return;


			// Each album under the node gets its own AddToAlbumTask, limited by the allowance
			// still left, and the tasks run in one MultiAsyncTask. transferAlbumCount is the
			// number of non-empty albums, used to scale per-album progress into one bar.
			this.transferAlbumIndex = 0;
			this.transferFailedCount = 0;
			this.transferAlbumCount = 1;
			this.transferSuccessCount = 0;

			this.transferTasks.Clear();
            int AllowExportCount = 0;
            // Asking for int.MaxValue returns the whole remaining allowance.
            // TransferPhotoToOtherDeviceTask lowers it by each task's photo count.
            if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), int.MaxValue, out AllowExportCount, this, this.device.Connection.DeviceInfo.OSPlatform,"Photos_ExportToOtherDevice"))
            {
                return;
            }
			// A leaf node becomes a single task, and only when it has photos.
			if (exportNode.Nodes.Count == 0)
			{
				if (GetExportPhotos(exportNode).Count != 0)
				{
					this.ShowTransferProgressWindow(true, false);
					transferingMask.NeedVirtualProgress = false;
					this.transferingMask.ProgressInfo = ML.GetText("INF_TransferingPhoto", "Transfering Photo(s)") + "...";
                    AsyncTask transferTask = this.TransferPhotoToOtherDeviceTask(destDevice, exportNode,ref AllowExportCount);
					if (transferTask != null) this.transferTasks.Add(transferTask);
				}
			}
			else
			{
                // For a parent node the sum covers the node's own photos and every child's.
                // Nothing starts when the total is zero.
                int transferPhotoSum = GetExportPhotos(exportNode).Count;
				// A Library parent is not transferred itself, only its children, so the album
				// count starts at 0. Any other parent counts itself as the first album.
				bool isFavorite = (exportNode as ICategoryNode).Category == MediaFolderCategory.Library;
				if(isFavorite) transferAlbumCount = 0;
				foreach (ResNode node in exportNode.Nodes)
				{
					List<IPhoto> items = GetPhotoFromFolder(GetResNodeFolder(node));
                    transferPhotoSum += items.Count;
					if (items.Count != 0)
					{
						this.transferAlbumCount++;
					}
				}
                if (transferPhotoSum == 0)
                    return;
				this.ShowTransferProgressWindow(true, false);
				transferingMask.NeedVirtualProgress = false;
				this.transferingMask.ProgressInfo = ML.GetText("INF_TransferingPhoto", "Transfering Photo(s)") + "...";

				AsyncTask transferTask = null;
				if (!isFavorite)
				{
                    transferTask = this.TransferPhotoToOtherDeviceTask(destDevice, exportNode,ref AllowExportCount);
					if (transferTask != null) this.transferTasks.Add(transferTask);
				}
				foreach (ResNode node in exportNode.Nodes)
				{
                    // Stops creating tasks once the allowance is used up.
                    if (AllowExportCount == 0)
                        break;
                    transferTask = this.TransferPhotoToOtherDeviceTask(destDevice, node, ref AllowExportCount);
					if (transferTask != null) this.transferTasks.Add(transferTask);
				}
			}
			if (transferTasks.Count != 0)
			{
				MultiAsyncTask task = new MultiAsyncTask(this.multiTask_AllCompleted, this.multiTask_itemCompleted);
				foreach (AsyncTask taskItem in transferTasks)
				{
					task.Add(taskItem);
				}
                string toPlatform = null;
                switch (destDevice.DeviceInfo.OSPlatform)
                {
                    case MobilePlatformID.Android:
                        toPlatform = " toAndroid";
                        break;
                    case MobilePlatformID.iOS:
                        toPlatform = "toiOS";
                        break;
                }
                var toDic = new Dictionary<string, string>();
                toDic.Add("Transfer_PhotoTo", toPlatform);
                GACollectHelper.CollectDataByThread("Do_Transfer",toDic);
				// Per-album completion and the final completion arrive through the two callbacks
				// given to the MultiAsyncTask constructor.
				task.Start();
			}
		}

		void multiTask_AllCompleted(object sender, SyncCompletedEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(() =>
			{
				// The failure hint shows only when every per-album task has already been removed
				// by the item callback.
				this.RefreshDestAlbumData(sender, this.transferTasks.Count == 0);

				ShowTransferProgressWindow(false, false);
			}));
		}

		void multiTask_itemCompleted(object sender, IAsyncTaskCompletedEventArgs e)
		{
			// Advances the album index so the next album's progress starts at its share; with 4
			// albums the second starts at 25%. It then refreshes the destination and adds to the
			// totals.
			AddToAlbumTask task = e.Task as AddToAlbumTask;
			if (task != null)
			{
				if (this.transferTasks.Contains(task))
				{
					this.transferTasks.Remove(task);
					this.transferAlbumIndex++;
					this.SafeInvoke(new MethodInvoker(() =>
					{
						RefreshDestAlbumData(sender, false);
					}));
				}
			}
			else
			{
				Trace.WriteLine("<TG_Photo> multiTask_itemCompleted: " + e.Task);
			}
		}
		

        /// <summary>
        /// 导出内容到相册
        /// </summary>
        /// <param name="destDevice"></param>
        /// <param name="exportNode"></param>
        /// <returns></returns>
        public AsyncTask TransferPhotoToOtherDeviceTask(IMobileDevice destDevice, ResNode exportNode,ref int leftCount)
        {
            // Returns null for camera backups, for empty nodes, and when no destination album can
            // be found or made. Otherwise it takes at most leftCount photos from the front and
            // lowers leftCount by that number: 50 photos with 20 left sends 20 and leaves 0.
            IPhotoAlbum srcAlbum = GetResNodeFolder(exportNode);
            if (srcAlbum != null && srcAlbum.Category == MediaFolderCategory.CameraBackUp)
            {
                return null;
            }
			List<IPhoto> items = GetExportPhotos(exportNode);
			if (items.Count != 0)
			{
				IPhotoAlbum destFolder = GetExportFolder(destDevice, exportNode);
				if (destFolder == null) return null;


                List<IPhoto> photos = new List<IPhoto>();
                int index = 0;
                foreach (var photo in items)
                {
                    if (index >= leftCount)
                    {
                        break;
                    }
                    photos.Add(photo);
                    index++;
                }
                leftCount -= photos.Count;
				AddToAlbumTask task = new AddToAlbumTask(destDevice, photos, srcAlbum, destFolder, device);
				task.ProgressOwner = transferingMask;
				task.ProgressChanged += addToAlbumTask_TransferProgressChanged;
				task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
				return task;
			}

			return null;
		}

		public void addToAlbumTask_TransferProgressChanged(Object sender, ProgressChangedEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(() =>
			{
				if (transferingMask != null)
				{
					// Overall percent = (finished albums × 100 + this album's percent) / album
					// count. Album index 1 of 4 at 50% gives (100 + 50) / 4 = 37.
					int percentage = (int)((transferAlbumIndex * 100f + e.ProgressPercentage * 1f) / this.transferAlbumCount);
					transferingMask.ProgressPercentage = percentage;
					// If the page is visible but the mask has been closed, the running task is
					// cancelled.
					if (this.Visible && !transferingMask.Visible)
					{
						AsyncTask asyncTask = sender as AsyncTask;
						if (asyncTask != null) asyncTask.Cancel();
					}
				}
			}));
		}
		private IPhotoAlbum GetExportFolder(IMobileDevice destDevice, ResNode exportNode = null)
		{
			// Without a node, the target on Android is an album named after this page's node, and
			// on iOS the library folder. With a node, Android uses the first folder for an
			// all-photos favorite and otherwise a Pictures album named after the node. iOS goes
			// through GetiOSAlbumFolder.
			if (exportNode == null)
			{
				String destAlbumName = (resNode as ResNode).Text;
				if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
				{
					return this.GetAndroidAlbumFolder(destDevice, destAlbumName);
				}
				else
				{
					IPhotoAlbum libFolder = destDevice.PhotoManager.Folders.GetLibraryFolder();
					return libFolder;
				}
			}

			if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
			{
				if (exportNode is AlbumNode)
				{
					AlbumNode albumNode = exportNode as AlbumNode;
					if (albumNode != null && albumNode.Album is IFavoriteFolder
						&& (albumNode.Album as IFavoriteFolder).SubClass == FavoriteSubClass.AllPhotos)
					{
						return destDevice.PhotoManager.Folders.Count > 0 ? destDevice.PhotoManager.Folders[0] : null;
					}
				}
				return this.GetAndroidAlbumFolder(destDevice, exportNode.Text);
			}
			else
			{
				return this.GetiOSAlbumFolder(destDevice, exportNode);
			}
		}

		private IPhotoAlbum GetAndroidAlbumFolder(IMobileDevice destDevice, String albumName)
		{
			// Looks for an existing folder at the largest storage root plus /Pictures/ plus the
			// name, by exact path comparison. If none exists, it creates a library folder with
			// that name and waits for the save.
			string path = destDevice.StorageInfos.GetMaxAvailableStorageRootPath() + "/Pictures/" + albumName;
			foreach (IPhotoFolder photoFolder in destDevice.PhotoManager.Folders)
			{
				if (photoFolder.Path.Equals(path))
				{
					return photoFolder;
				}
			}

			IPhotoFolder file = destDevice.PhotoManager.Folders.Add(albumName, MediaFolderCategory.Library);
			file.Save().WaitDone();
			return file;
		}

		private IPhotoAlbum GetiOSAlbumFolder(IMobileDevice destDevice, ResNode exportNode)
		{
			// System favorite albums, such as all photos, hidden, recently deleted, shared or
			// camera roll, map to the target's library folder.
			if (exportNode is AlbumNode)
			{
				AlbumNode albumNode = exportNode as AlbumNode;
				if (albumNode != null && (albumNode.Album is IFavoriteFolder))
				{
					switch ((albumNode.Album as IFavoriteFolder).SubClass)
					{
						case FavoriteSubClass.Hideen:
						case FavoriteSubClass.Unused_iOS_HiddenPictures:
						case FavoriteSubClass.RecentlyDeleted:
						case FavoriteSubClass.AllPhotos:
						case FavoriteSubClass.SharedPictures:
						case FavoriteSubClass.CameraRoll:
							//所有照片,删除, iCloud 相册都alcrossCameraLib
							return destDevice.PhotoManager.Folders.GetLibraryFolder();
						default:
							break;
					}
				}
			}

			// Any other node reuses a library favorite album with the same title, ignoring case,
			// or creates one under the library folder and waits for the save. The result is null
			// when the target has no library folder.
			string destAlbumName1 = exportNode.Text;
			foreach (IFavoriteFolder favFolder in destDevice.PhotoManager.FavoriteFolders)
			{
				if (favFolder.Category == MediaFolderCategory.Library && favFolder.SubClass != FavoriteSubClass.None
					&& favFolder.Title.Equals(destAlbumName1, StringComparison.OrdinalIgnoreCase))
				{
					return favFolder;
				}
			}
			IPhotoFolder destItem1 = destDevice.PhotoManager.Folders.GetLibraryFolder();
			if (destItem1 != null)
			{
				IFavoriteFolder newFolder = destDevice.PhotoManager.FavoriteFolders.Add(destItem1.Id, destAlbumName1);
				newFolder.Save().WaitDone();
				return newFolder;
			}
			return null;

		}

		private void miAddToDevice_Click(object sender, EventArgs e)
		{
			IMobileDevice destDevice = (sender as ToolStripMenuItem).Tag as IMobileDevice;

			GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToOtherDevice0","", device);
			// The target device comes from the menu item's Tag set in AddOtherDevices. Any false
			// result, including a declined connection, shows the failure message.
			if (!this.AddPhotoToDevice(destDevice))
			{
				MsgBox.ShowError(String.Format(ML.GetText("INF_ExportPhotoFailed", "Failed to export photo {0}"), destDevice.DeviceInfo.DisplayName));
			}
		}
        #endregion
		private void miProperty_Click(object sender, EventArgs e)
		{
			PhotoListItem item = this.pvCategory.SelectedItem as PhotoListItem;
			if (item == null || item.Photo == null) return;

			// Still photos open the photo details view, and anything else opens the media details
			// dialog modally.
			if (item.Photo.MediaType == MediaType.Photo)
			{
				PhotoDetailsForm.ShowPhotoDetail(device, item.Photo);
			}
			else
			{
				using (MediaDetailsForm form = new MediaDetailsForm(item.Photo, device))
				{
					form.ShowDialog(this);
				}
			}
		}

		//右键菜单删除可用
		private void mnuPhoto_Opening(object sender, CancelEventArgs e)
		{
			// The menu is cancelled when the view has no groups. With no selection only Select All
			// is shown. Otherwise every entry is shown, and then delete, properties, device export
			// and album entries are adjusted.
			if (this.pvCategory.GControls.Count == 0)
			{
				e.Cancel = true;
				return;
			}
			foreach (ToolStripItem item in this.mnuPhoto.Items)
			{
				item.Visible = false;
			}

			if (pvCategory.SelectedItem == null)
			{
				this.miSelectAll.Visible = true;
				return;
			}

			foreach (ToolStripItem item in this.mnuPhoto.Items)
			{
				item.Visible = true;
			}
            this.SetConvertGifControlVisible();
			this.miDelete.Enabled = this.SelectedPhotosCanDelete();

			if (this.pvCategory.SelectedItem is PhotoListItem)
			{
				IPhoto album = (this.pvCategory.SelectedItem as PhotoListItem).Photo;
				// The label switches between photo and video wording based on the focused item.
				this.miProperty.Text = (album.MediaType == MediaType.Photo) ? ML.GetText("INF_PhotoInfo", "Property") : ML.GetText("INF_VideoInfo", "Video info");
			}
			// Properties need exactly one selected item.
			this.miProperty.Enabled = this.pvCategory.SelectedItemsCount == 1 && this.pvCategory.SelectedItem != null;

			AddOtherDevices(miExportToDevice);

			// On iOS the root page hides Add to Album, while other pages fill it. Non-iOS pages
			// always fill it.
			if (MainForm.CurrentIsIOS)
			{
				if (this.IsRootNode)
				{
					this.miToAlbum.Visible = this.Separator2.Visible = false;
				}
				else
				{
					AddAlbumToMenu();
				}
				return;
			}
			AddAlbumToMenu();
		}

        private void SetConvertGifControlVisible()
        {
            if (this.currentFolder is IFavoriteFolder)
            {
                if (!MainForm.CurrentIsIOS)
                {

                }
            }
        }

		/// <summary>
		/// 右键菜单添加相册列表
		/// </summary>
		private void AddAlbumToMenu()
		{
			this.miToAlbum.Visible = true;
			this.Separator2.Visible = true;

			if (this.device == null) { return; }

			IPhotoManager mgr = this.device.PhotoManager;
			if (mgr == null) { return; }

			bool hasAlbum = false;

			// The dropdown is rebuilt while its last entry, the designer's New Album item, is
			// kept. Removal runs from the second-last index down to 0, and new items and the
			// separator are inserted just before that entry.
			for (int i = this.miToAlbum.DropDownItems.Count - 2; i >= 0; i--)
			{
				this.miToAlbum.DropDownItems.RemoveAt(i);
			}

			bool isReadOnlyAlbum = false;
			// Photo folders qualify with the Read_Only bit and a category other than Library. The
			// current folder is never offered.
			foreach (IPhotoFolder album in mgr.Folders)
			{
				if (album == this.currentFolder) continue;
				isReadOnlyAlbum = (album.Attributes & MediaAttributes.Read_Only) != 0;
				if (isReadOnlyAlbum && album.Category != MediaFolderCategory.Library)
				{
					this.AddAlbumMenuItem(album);
					hasAlbum = true;
				}
			}

            if (mgr.FavoriteFolders!=null)
            {
                foreach (IFavoriteFolder album in mgr.FavoriteFolders)
                {
                    if (album == this.currentFolder)
                    {
                        continue;
                    }

                    // Favorite folders qualify with the Read_Only bit. When this page is a camera
                    // folder, camera favorites are left out.
                    isReadOnlyAlbum = (album.Attributes & MediaAttributes.Read_Only) != 0;
                    if (isReadOnlyAlbum)
                    {
                        if (((this.currentFolder.Category != MediaFolderCategory.Camera || (album.Category != MediaFolderCategory.Camera))) || (album == null))
                        {
                            this.AddAlbumMenuItem(album);
                            hasAlbum = true;
                        }
                    }
                }
            }

			if (hasAlbum)
			{
				this.miToAlbum.DropDownItems.Insert(this.miToAlbum.DropDownItems.Count - 1, new ToolStripSeparator());
			}
		}

		/// <summary>
		/// 添加目标相册菜单项
		/// </summary>
		/// <param name="album"></param>
		private void AddAlbumMenuItem(IPhotoAlbum album)
		{
			// The album is stored in Tag so miAddToAlbum_Click knows the destination.
			ToolStripMenuItem msItem = new ToolStripMenuItem(album.Title);
			msItem.Tag = album;
			msItem.Click += new EventHandler(this.miAddToAlbum_Click);

			this.miToAlbum.DropDownItems.Insert(this.miToAlbum.DropDownItems.Count - 1, msItem);
		}

		/// <summary>
		/// 添加到本设备相册
		/// </summary>
		/// <param name="destAlbum"></param>
		public bool AddPhotoToAlbum(IMobileDevice device, IPhotoAlbum destAlbum, bool bShowTrailLimited = false, IMobileDevice sourceDevice = null)
		{
			// Copies the selection into destAlbum on the given device, with this page's folder as
			// the source. bShowTrailLimited applies the allowance, and the in-device menu path
			// passes false, so the whole selection is copied.
			if (destAlbum == null) return false;

            List<GPhotoItem> selectedItems = this.pvCategory.SelectedItems;

            if (selectedItems.Count == 0) return false;
            List<GPhotoItem> AllowExportItems = new List<GPhotoItem>();
            if (bShowTrailLimited)
            {
                int AllowAddCount = 0; 
                if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), selectedItems.Count, out AllowAddCount, this, this.device.Connection.DeviceInfo.OSPlatform, "Photos_ExportToOtherAlbum"))
                {
                    int index = 0;
                    foreach (GPhotoItem filepath in selectedItems)
                    {
                        if (index >= AllowAddCount)
                            break;
                        AllowExportItems.Add(filepath);
                        index++;
                    }
                }
            }
            else
            {
                AllowExportItems.AddRange(selectedItems);
            }

            if (AllowExportItems.Count == 0)
            {
                return false;
            }

			// Resets the fields the step handler reads, because camera steps during the copy go
			// through OnDeleteStepChanged.
			photoDeleting = false;
			textType = CameraAppGuideForm.TextType.Add;

			curStepValue = String.Empty;
			successCount = 0;
			failedCount = 0;
			isCancelDelete = false;

			// A single destination, so progress and the completion hint work with an album count
			// of 1.
			this.transferAlbumIndex = 0;
			this.transferFailedCount = 0;
			this.transferAlbumCount = 1;
			this.transferSuccessCount = 0;
			ShowTransferProgressWindow(true, false);
			this.transferingMask.NeedVirtualProgress = false;
            // The same-device flag is true when the destination device is this page's device.
            // addToAlbumTask_Completed uses it to decide on a full reload.
            AddToAlbumTask task = new AddToAlbumTask(device, AllowExportItems, currentFolder, destAlbum, this.device == device, sourceDevice);
			task.ProgressOwner = this.transferingMask;
			task.ProgressChanged += transferingMask_TransferProgressChanged;
			task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
			task.CameraStepChanged += deletePhotoTask_DeleteStepChanged;
			task.Completed += addToAlbumTask_Completed;
			this.transferingMask_AsscionTask(task, false);

			return true;
		}

		void RefreshDestAlbumData(Object sender, bool showHint)
		{
			// On the same device it reloads the root node and any open page that shows the
			// destination album. For another device it asks the main form to refresh that device's
			// photos.
			if (sender is AddToAlbumTask)
			{
				AddToAlbumTask task = sender as AddToAlbumTask;
				IMobileDevice destDevice = task.Device;
				if (destDevice == device)
				{
					this.RefreshRootPhotoNode();
					this.RefreshlbumData(task.DestAlbum);
				}
				else
				{
					Program.MainForm.RefreshData(destDevice, PageType.Photo);
				}

                AddToAlbumTask task1 = sender as AddToAlbumTask;
                if (task1.FailedCount != 0)
                {
                    transferFailedCount += task1.FailedCount;
                }
                // Adds this task's successes to the running total, so 10 items with 2 failures
                // adds 8.
                transferSuccessCount += (task1.ItemsCount - task1.FailedCount);
			}

			// The warning appears only when the caller asks for it and at least one item failed
			// across all tasks so far.
			if (showHint && transferFailedCount != 0)
			{
				MsgBox.ShowWarn(String.Format(ML.GetText("INF_FailedtoAddFile", "{0} photo(s) add fail!"), transferFailedCount));
			}
		}

		private void RefreshlbumData(IPhotoAlbum album)
		{
			WUL.Ctrls.GPageControl thisTab = this.Parent as WUL.Ctrls.GPageControl;
			if (thisTab != null)
			{
				// Stops at the first sibling page whose cached folder is the album, compared by
				// reference.
				foreach (object obj in thisTab.Pages)
				{
					if (obj is PhotoPage && (obj as PhotoPage).currentFolder == album)
					{
                        (obj as IResPage).LoadData();
						break;
					}
				}
			}
		}

		void addToAlbumTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(() =>
			{
				// The finished count is raised first, so the hint shows when the last expected
				// album is done. With an album count of 1 that is the first completion.
				this.transferAlbumIndex++;
                this.RefreshDestAlbumData(sender, this.transferAlbumIndex == this.transferAlbumCount);
				this.ShowTransferProgressWindow(false, false);
				//转移照片列表刷新
				try
				{
					if (sender is AddToAlbumTask)
					{
						AddToAlbumTask task = sender as AddToAlbumTask;
						// A copy across categories, or from a favorite into a photo folder, on the
						// same device reloads the whole navigation page so both sides show the
						// change.
						if (((task.SrcAlbum.Category != task.DestAlbum.Category)
							|| ((task.SrcAlbum is IFavoriteFolder) && (task.DestAlbum is IPhotoFolder)))
							&& task.IsSameDevice)
						{
							btnRefresh_Click(this, EventArgs.Empty);
						}
					}
				}
				catch { }

			}));

		}

		#region 菜单删除
		/// <summary>
		/// 删除当前选中的图片
		/// </summary>
		public void DeleteSelectedPhotos()
		{
			GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoDelete0","", device);
            this.CollectDeleteClick();
            // Deletes only while Delete is visible and something is selected. Tracking happens
            // either way.
            if (this.btnDelete.Visible && pvCategory.SelectedItem != null)
            {
                this.DeletePhotos(pvCategory.SelectedItems);
            }
		}

        public void DeleteAllPhotos()
        {
            // Skips both the allowance check and the confirmation that DeletePhotos applies.
            this.DoDeletePhotos(pvCategory.Items);
        }

		/// <summary>
		/// 真正删除照片
		/// </summary>
		/// <param name="items"></param>
		/// <param name="showWindow"></param>
        public void DeletePhotos(List<GPhotoItem> items, bool showWindow = true)
		{
            // In the similar-photo album, the separate similar-photo allowance trims the items
            // first. When it returns false nothing is deleted.
            if (currentFolder.Category == MediaFolderCategory.SimilarPhoto)//Similar Photo
            {
                int AllowExportCount = 0;
                List<GPhotoItem> CanExportFiles = new List<GPhotoItem>();
                if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("DeleteSimilarPhoto"), items.Count, out AllowExportCount, this, this.device.Connection.DeviceInfo.OSPlatform, "Photos_SP_Click_Delete"))
                {
                    int index = 0;
                    foreach (GPhotoItem filepath in items)
                    {
                        if (index >= AllowExportCount)
                            break;
                        CanExportFiles.Add(filepath);
                        index++;
                    }
                    items = CanExportFiles;
                }
                else
                {
                    return;
                }
            }
			string msg = String.Empty;
			// The question counts the trimmed items. Android uses its own wording.
			if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
			{
				msg = string.Format(ML.GetText("INF_AndroidPhotosDeleteConfirm", "Are sure you want to delete the selected {0} photo(s)?"), items.Count);
			}
			else
			{
				msg = string.Format(ML.GetText("INF_PhotosDeleteConfirm", "Are sure you want to delete the selected {0} photo(s)? (iCloud photos would not be deleted)"), items.Count);
			}

            if (MsgBox.ShowQuestion(msg) == DialogResult.No)
			{
				return;
			}

            DoDeletePhotos(items);
		}

        private void DoDeletePhotos(List<GPhotoItem> items, bool showWindow = true)
        {
            // Items without the Delete attribute are removed from the list it is given. The rest
            // are split into library and other items, and first-of-group similar photos are
            // counted. If only one kind is present a single DeletePhotoTask runs; with both kinds,
            // two sub-tasks run inside a MultiAsyncTask.
            List<GPhotoItem> libPhotoItems = new List<GPhotoItem>();
            List<GPhotoItem> cameraPhotoItems = new List<GPhotoItem>();

            photoDeleting = false;
            markDeletionQuantity = 0;//清楚之前跑A的记录的MarkDeletion的Quantity
            // Walking backwards lets items be removed without skipping the one after.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var item = items[i] as PhotoListItem;
                if ((item.Photo.Attributes & MediaAttributes.Delete) != MediaAttributes.Delete)
                {
                    items.Remove(item);
                    continue;
                }

                if (item.Category == MediaFolderCategory.Library)
                {
                    libPhotoItems.Add(items[i]);
                }
                else
                {
                    cameraPhotoItems.Add(items[i]);
                }
                if (photoKeyList.Contains(item.Photo.Id.ToString()))
                {
                    markDeletionQuantity++;
                }
            }
            Trace.WriteLine(string.Format("<TG_Photo> DoDeletePhotos: Lib_{0}-Camera_{1}", libPhotoItems.Count, cameraPhotoItems.Count));

            if (items.Count == 0) return;
            // Listens for the unlock step during the delete. The first per-item completion
            // unsubscribes.
            device.Connection.ConnectStepChanged += new ConnectionStepChangedEventHandler(device_ConnectStepChanged);
            deletedPhotoItems.Clear();
            if (showWindow)
                ShowTransferProgressWindow(true, false);
            photoDeleting = true;
            textType = CameraAppGuideForm.TextType.Detele;
            curStepValue = String.Empty;
            successCount = 0;
            failedCount = 0;
            isCancelDelete = false;

            // Totals for the per-item progress computed in
            // deletePhotoMultiTask_PhotoDeleteCompleted.
            totalDeletingCount = items.Count;
            totalFailedCount = 0;
            totalDeletedCount = 0;

            this.transferingMask_TransferContentChanged(ML.GetText("INF_Deleting", "Deleting..."));

            CollectDeleteDone(libPhotoItems, cameraPhotoItems);
            // If either list is empty, all items are of one kind and one task handles them, for
            // example 3 library and 0 camera items.
            if (libPhotoItems.Count == 0 || cameraPhotoItems.Count == 0)
            {
                DeletePhotoTask task = new DeletePhotoTask(device, currentFolder, items);
                task.OnProgressChanged += transferingMask_TransferProgressChanged;
                task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
                task.Completed += deletePhotoTask_Completed;
                task.PhotoDeleteCompleted += deletePhotoTask_PhotoDeleteCompleted;
                task.CameraStepChanged += deletePhotoTask_DeleteStepChanged;
                this.transferingMask_AsscionTask(task, false);
            }
            else
            {
                MultiAsyncTask task1 = new MultiAsyncTask(deletePhotoMultiTask_Completed);
                DeletePhotoTask subTask = new DeletePhotoTask(device, currentFolder, libPhotoItems);
                subTask.PhotoDeleteCompleted += deletePhotoMultiTask_PhotoDeleteCompleted;
                subTask.StatusTextChangedEvent += transferingMask_TransferContentChanged;
                subTask.Completed += deletePhotoSubTask_Completed;
                subTask.CameraStepChanged += deletePhotoTask_DeleteStepChanged;
                task1.Add(subTask);

                subTask = new DeletePhotoTask(device, currentFolder, cameraPhotoItems);
                subTask.PhotoDeleteCompleted += deletePhotoMultiTask_PhotoDeleteCompleted;
                subTask.StatusTextChangedEvent += transferingMask_TransferContentChanged;
                subTask.Completed += deletePhotoSubTask_Completed;
                subTask.CameraStepChanged += deletePhotoTask_DeleteStepChanged;
                task1.Add(subTask);
                this.transferingMask_AsscionTask(task1, false);
            }
        }

		void deletePhotoMultiTask_PhotoDeleteCompleted(PhotoListItem photoItem, bool success)
		{
			// Progress counts every finished item, successful or not, capped at the total, so 3 of
			// 8 gives 37%. Only successes are collected for removal, removed from an open preview,
			// and charged one unit of the similar-photo allowance.
			device.Connection.ConnectStepChanged -= new ConnectionStepChangedEventHandler(device_ConnectStepChanged);
			if (this.CanInvoke)
			{
				SafeInvoke(new MethodInvoker(() =>
				{
					totalDeletedCount++;
					if (totalDeletedCount > totalDeletingCount)
					{
						totalDeletedCount = totalDeletingCount;
					}
					transferingMask.ProgressPercentage = (totalDeletedCount * 100 / this.totalDeletingCount);
					if (!success) return;

					deletedPhotoItems.Add(photoItem);
					if (this.previewPage != null && this.previewPage.Visible)
					{
						this.previewPage.RemovePhoto(photoItem.Photo);
					}
					
                    if (currentFolder.Category == MediaFolderCategory.SimilarPhoto)//Similar Photo
                    {
                        RegisterHelper.Commit(RegisterHelper.GetCurrentKey("DeleteSimilarPhoto"), 1);
                    }
				}));
			}
		}

        private void CollectDeleteCompleted(bool isSuccess)
        {
        }

        void deletePhotoSubTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new SyncCompletedHandler(this.OnSubSafeDeletePhotoCompleted), sender, e);
        }

        private void OnSubSafeDeletePhotoCompleted(object sender, SyncCompletedEventArgs e)
        {
            // A sub-task's failures are added to totalFailedCount only when all its items failed
            // on an online iOS device and the user did not cancel. The multi-task completion
            // reports that total.
            DeletePhotoTask task = sender as DeletePhotoTask;
            if (task.DeleteAllFailed)
            {
                if (MainForm.CurrentIsIOS && !isCancelDelete
                    && device != null && device.Connection != null && device.Connection.IsOnline)
                {
                    Loger.WriteLine(String.Format(">>>>>>{0} photos delete failed! errorcode={1},error={2}", task.FailedCount, task.ErrorCode, task.ErrorText), LogLevel.Critical);
                    if (task.FailedCount > 0)
                    {
                        totalFailedCount += task.FailedCount;
                    }
                }
            }
            Trace.WriteLine(string.Format("lib or camera...{0} photos delete failed!", task.FailedCount));
        }

		void deletePhotoMultiTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			this.SafeInvoke(new SyncCompletedHandler(this.OnMultiSafeDeletePhotoCompleted), sender, e);
		}

		void OnMultiSafeDeletePhotoCompleted(object sender, SyncCompletedEventArgs e)
		{
			// Closes any guide dialogs left open by the camera steps before changing the view.
			CameraDeleteConfirmForm.CloseEx();
            CameraAppGuideForm.CloseEx();

			// Selects exactly the confirmed deletions and removes them in one call, so failed
			// items stay in the view.
			if (deletedPhotoItems.Count != 0)
			{
				this.pvCategory.UnSelectAll();
				foreach (GPhotoItem item in deletedPhotoItems)
				{
					item.Selected = true;
				}
				pvCategory.RemoveSelectedItems();
			}

			CheckEmpty();
			// Refreshes the root node unless this is the root, then both favorite sets, and then
			// closes the progress window.
			if (!this.IsRootNode)
			{
				this.RefreshRootPhotoNode();
			}
			this.RefreshCameraFavoritePages();
            this.RefreshLibFavoritePages();
            this.ShowTransferProgressWindow(false, true);
            //总是会出现cameraTask未完成的情况, iOS环境做一次刷新
            if (MainForm.CurrentIsIOS && !isCancelDelete
                    && device != null && device.Connection != null && device.Connection.IsOnline && this.totalFailedCount > 0)
            {
                MsgBox.ShowInfo(string.Format(ML.GetText("INF_DeleteAllFailTipsEx", "{0} photos deleted failed, because you do not have sufficient permissions to delete the selected photos."), totalFailedCount));
            }
            Trace.WriteLine(string.Format("...lib camera {0} photos delete failed!", this.totalFailedCount));
            this.photoDeleting = false;
		}
		/// <summary>
		/// 删除步骤改变
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void deletePhotoTask_DeleteStepChanged(object sender, IAsyncTaskStepEventArgs e)
		{
            // The four install and certificate steps go through SafeInvoke and all other steps
            // through SafeBeginInvoke, as in the similar-photo search handler.
            switch (e.Name)
            {
                case "InstalledIxtaDoriOSGuard":
                case "NoInstallIxtaDoriOSGuard":
                case "InstalledAppProfiles":
                case "NoInstalledAppProfiles":
                    this.SafeInvoke(new IAsyncTaskStepEventHandler(OnDeleteStepChanged), sender, e);
                    break;
                default:
                    this.SafeBeginInvoke(new IAsyncTaskStepEventHandler(OnDeleteStepChanged), sender, e);
                    break;
            }
		}

		void OnDeleteStepChanged(object sender, IAsyncTaskStepEventArgs e)
		{
			// Serves adds, deletes and the similar-photo search. Once cancelled, further steps are
			// only traced.
			if (isCancelDelete)
			{
				Trace.WriteLine("<TG_Photo> deletePhotoTask_DeleteStepChanged: cancel " + (photoDeleting ? "Delete" : "Add"));
				return;
			}
			// A step with the same name as the last one handled is skipped, so one guide dialog is
			// not opened twice for the same state. The NoInstallIxtaDoriOSGuard case below resets
			// curStepValue to empty, which lets that prompt appear again if the step repeats.
			if (curStepValue != null && curStepValue.Equals(e.Name))
			{
				return;
			}

			Trace.WriteLine("<TG_DeletePhoto> transactionTask_StepChanged: " + e.Name);
			curStepValue = (String)e.Name;

            // The camera delete result arrives as a step name of the form prefix_success_failed.
            // For example, prefix_5_2 gives 5 succeeded and 2 failed, reported as partial success.
            // Names that don't split into three parts are ignored.
            if (e.Name.Contains("DeleteCameraByWpd"))
            {
                String[] infos = e.Name.Split(new char[] { '_' });
                if (infos.Length == 3)
                {
                    this.successCount = Convert.ToInt32(infos[1]);
                    this.failedCount = Convert.ToInt32(infos[2]);
                    if (this.successCount > 0 || this.failedCount > 0)
                    {
                        String stateValue = string.Empty;
                        if (this.successCount > 0)
                        {
                            stateValue = failedCount == 0 ? "Success" : "PartSuccess";
                        }
                        else
                        {
                            stateValue = "Failed";
                        }
						GACollectHelper.CollectData("iOSPhotoTo", "PhotoDelete_State", stateValue);
						if (failedCount != 0)
						{
							GACollectHelper.CollectData("PhotoCameradelete", "CameraPhotoDeleteFailed", "");
						}
                    }
                }
                return;
            }
            // The first step handled after an accepted install prompt reports whether the app is
            // installed now.
            if (sensorsInstallClickOK)
            {
                sensorsInstallClickOK = false;
                SensorsHelper.TrackerEvent("FM_Check_IOS_App_Install", "Result", e.Name == "NoInstallIxtaDoriOSGuard" ? "Failed" : "Success");
            }
            DialogResult dr = DialogResult.OK;

            String source_Func = "";
            // Tags the prompts with the operation that triggered them: similar-photo load, delete,
            // or add.
            if (currentFolder.Category == MediaFolderCategory.SimilarPhoto)//Similar Photo
            {
                source_Func = "FM_Load_Photos";
            }
            else if (photoDeleting)
            {
                source_Func = "FM_Delete_Photos";
            }
            else
            {
                source_Func = "FM_Add_Photos";
            }

                switch (e.Name)
			{
				case "InstalledIxtaDoriOSGuard":
					Trace.WriteLine("<TG_APP_PHOTO> app has been installed...");
					if (photoDeleting)
					{
						GACollectHelper.CollectData("PhotoCameradelete", "CameraPhotoDeleteInstall", "");
					}
					else
					{
						GACollectHelper.CollectData("PhotoCameraImport", "CameraPhotoInstall", "");
					}
					break;
				case "NoInstallIxtaDoriOSGuard":
                    SensorsHelper.TrackerEvent("FM_IOS_App_Install_Popup");

                    Trace.WriteLine("<TG_APP_PHOTO> app hasn't been installed...");
					// successCount and failedCount come from the last camera delete step, so the
					// guide can show them.
					dr = CameraAppGuideForm.ShowGuideForm(this, textType, CameraAppGuideForm.PageType.Install, successCount, failedCount);
					if (dr == DialogResult.OK && currentFolder.Category == MediaFolderCategory.SimilarPhoto)
					{
                        sensorsInstallClickOK = true;
                        SensorsHelper.TrackerEvent("FM_IOS_App_Click_Installed");
					}
					curStepValue = String.Empty;
					break;
				case "ConnectedIxtaDoriOSGuard":
					Trace.WriteLine("<TG_APP_PHOTO> app has been started...");
					if (photoDeleting)
					{
						GACollectHelper.CollectData("PhotoCameradelete", "CameraPhotoDeleteStart", "");
					}
					else
					{
						GACollectHelper.CollectData("PhotoCameraImport", "CameraPhotoStart", "");
					}

					break;
				case "NoStartIxtaDoriOSGuard":
                    Trace.WriteLine("<TG_APP_PHOTO> app hasn't been started...");
                    SensorsHelper.TrackerEvent("FM_Start_IOS_App_Popup", "Source_Func", source_Func);
					dr = CameraAppGuideForm.ShowGuideForm(this, textType, CameraAppGuideForm.PageType.Open, successCount, failedCount);
					break;
				case "PhotoSysAccessDenied":
					Trace.WriteLine("<TG_APP_PHOTO> app need access photo...");

                    SensorsHelper.TrackerEvent("FM_Check_IOS_App_Permission", "Result", "false");
                    SensorsHelper.TrackerEvent("FM_IOS_Access_Photos_Popup", "Source_Func", source_Func);

					dr = CameraAppGuideForm.ShowGuideForm(this, textType, CameraAppGuideForm.PageType.RequestAccessPhoto, successCount, failedCount);
					break;
				case "PhotoAccessDenied":
                    
                    SensorsHelper.TrackerEvent("FM_IOS_Access_Photos_Setnow");
                    Trace.WriteLine("<TG_APP_PHOTO> access photo deny...");

					dr = CameraAppGuideForm.ShowGuideForm(this, textType, CameraAppGuideForm.PageType.RequestDenied, successCount, failedCount);
					break;
				case "GuardReadyComplete":
					{
						if (this.photoDeleting)
						{
							Trace.WriteLine("<TG_APP_PHOTO> start adding photo...");
							GACollectHelper.CollectData("PhotoCameradelete", "CameraPhotoDeleteDelete", "");
						}
						else
						{
							Trace.WriteLine("<TG_APP_PHOTO> start deleting photo...");
							GACollectHelper.CollectData("PhotoCameraImport", "CameraPhotoImport", "");
						}
						CameraAppGuideForm.CloseEx();
					}
					break;
				case "UploadCameraPhotos":
					//相机照片上传想吧, 最后执行所以不计入到进度条
                    Trace.WriteLine("<TG_APP_PHOTO> add photo completed..." + e.Result);
					break;

				case "PhotoDeleteDenied":
					Trace.WriteLine("<TG_APP_PHOTO> app request delete photo...");
					dr = CameraDeleteConfirmForm.ShowCameraDeletingDialog(this, "");
					break;
				case "InstalledAppProfiles":
					//Enterprise certificate has been installed
					Trace.WriteLine("<TG_APP_PHOTO> An enterprise certificate has been installed...");
					break;
				case "NoInstalledAppProfiles":
					//No corporate certificate installed
					Trace.WriteLine("<TG_APP_PHOTO> No corporate certificate installed...");
					break;
				case "PhotoDeleteDeniedSuccess":
					{
                        SensorsHelper.TrackerEvent("FM_IOS_Photos_Tap_Delete");//确认上报GA

						Trace.WriteLine("<TG_APP_PHOTO> user confirm delete photos when the dialog of idevice is shown...");
						CameraDeleteConfirmForm.CloseEx();
						CameraAppGuideForm.CloseEx();
					}
					break;
				case "PhotoDeleteDeniedFailed":
					{
						Trace.WriteLine("<TG_APP_PHOTO> user cancel delete photos when the dialog of idevice is shown...");
						CameraDeleteConfirmForm.CloseEx();
						CameraAppGuideForm.CloseEx();
					}
					break;
			}

			//删除过程用户选择取消删除
			if (dr == DialogResult.Cancel || dr == DialogResult.Retry)
			{
				// Cancel and Retry both stop the task and close the progress window. Only Retry
				// also moves the tree to its first node.
				isCancelDelete = true;
				ShowTransferProgressWindow(false, true);
				Trace.WriteLine("<TG_Photo> User cancel camera, result: " + dr.ToString());

				IAsyncTask task = sender as IAsyncTask;
				if (task != null) task.Cancel();

				if (dr == DialogResult.Retry)
				{
					// 跳过资料库, 直接删除相机照片
					try
					{
						GCustomTreeNode node = this.resNode as GCustomTreeNode;
						if (node != null && node.TreeView != null)
						{
							node.TreeView.SelectedNode = node.TreeView.Nodes[0];
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine("<TG_Photo> Skip Lib Error: " + ex.Message);
						Trace.WriteLine(ex.StackTrace);
					}
				}
			}
		}
		/// <summary>
		/// 处于解锁状态弹出对话框
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void device_ConnectStepChanged(object sender, ConnectionStepChangedEventArgs e)
        {
            // Connection steps arrive on another thread and are handled on the UI thread.
            this.SafeInvoke(new ConnectionStepChangedEventHandler(this.OnSafeConnectStepChanged), sender, e);
        }

        void OnSafeConnectStepChanged(Object sender, ConnectionStepChangedEventArgs e)
        {
            iOSNeedUnlockForm dlg = this.unlockForm;
            // The GetWorkModeInfo step opens the unlock dialog when none is open or the previous
            // one was disposed. Any other step closes it and clears the field.
            if (e.Step == ConnectionStep.GetWorkModeInfo)
            {
                if (dlg == null || dlg.IsDisposed)
                {
                    this.unlockForm = dlg = new iOSNeedUnlockForm(device, false);
                    dlg.ShowDialog(this);
                    dlg.Show();
                }
            }
            else
            {
                if (dlg != null)
                {
                    dlg.Close();
                    this.unlockForm = null;
                }
            }
        }

		void deletePhotoTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			this.SafeInvoke(new SyncCompletedHandler(this.OnSafeDeletePhotoCompleted), sender, e);
		}

        private void OnSafeDeletePhotoCompleted(object sender, SyncCompletedEventArgs e)
		{
			// Completion for a single delete task. Confirmed deletions are removed, and pages are
			// refreshed by folder kind.
			CameraDeleteConfirmForm.CloseEx();
            CameraAppGuideForm.CloseEx();
			if (deletedPhotoItems.Count != 0)
			{
				this.pvCategory.UnSelectAll();
				foreach (GPhotoItem item in deletedPhotoItems)
				{
					item.Selected = true;
				}
				pvCategory.RemoveSelectedItems();
			}

			CheckEmpty();
            string dateValue = "Success";
			// The root page refreshes both favorite sets. A library or camera folder refreshes the
			// root and its own favorite set.
			if (this.IsRootNode)
			{
				this.RefreshCameraFavoritePages();
				this.RefreshLibFavoritePages();
			}
			else if (this.CurrentFolder.Category == MediaFolderCategory.Library)
			{
				this.RefreshRootPhotoNode();
				this.RefreshLibFavoritePages();
			}
			else if (currentFolder.Category == MediaFolderCategory.Camera)
			{
				this.RefreshRootPhotoNode();
				this.RefreshCameraFavoritePages();
			}
			this.ShowTransferProgressWindow(false, true);
            DeletePhotoTask task = sender as DeletePhotoTask;
            // An all-failed delete on an online iOS device that was not cancelled is logged and,
            // when the count is positive, shown to the user.
            if (task.DeleteAllFailed)
            {
                if (MainForm.CurrentIsIOS && !isCancelDelete
                    && device != null && device.Connection != null && device.Connection.IsOnline)
                {
                    dateValue = "Failed";
                    Loger.WriteLine(String.Format(">>>>>>{0} photos delete failed! errorcode={1},error={2}", task.FailedCount, task.ErrorCode, task.ErrorText), LogLevel.Critical);
                    if (task.FailedCount > 0)
                    {
                        MsgBox.ShowInfo(string.Format(ML.GetText("INF_DeleteAllFailTipsEx", "{0} photos deleted failed, because you do not have sufficient permissions to delete the selected photos."), task.FailedCount));
                    }

                }
            }
            Trace.WriteLine(string.Format("...{0} photos delete failed!", task.FailedCount));
            this.photoDeleting = false;
            //Report Similar Photo Single Delete 
            if (currentFolder.Category == MediaFolderCategory.SimilarPhoto)//Similar Photo
            {
                int DeletionSum = deletedPhotoItems.Count;
                Dictionary<string, object> deletionInfo = new Dictionary<string, object>()
                {{"Result",dateValue },{ "Delete_Done_SP_Num",DeletionSum} ,{ "SP_Delete_Best_Num", markDeletionQuantity} };
                SensorsHelper.TrackerEvent("FM_Photos_SP_Delete_Done", deletionInfo);
            }

		}


        void deletePhotoTask_PhotoDeleteCompleted(PhotoListItem photoItem, bool success)
        {
			// Unlike the multi-task version this does not update the progress bar, which is driven
			// by the task's own progress event.
			device.Connection.ConnectStepChanged -= new ConnectionStepChangedEventHandler(device_ConnectStepChanged);
			if (this.CanInvoke)
			{
				SafeInvoke(new MethodInvoker(() =>
				{
					if (!success) return;
                    deletedPhotoItems.Add((GPhotoItem)photoItem);
					if (this.previewPage != null && this.previewPage.Visible)
					{
						this.previewPage.RemovePhoto(photoItem.Photo);
					}
                    //Similar Photo Record
                    if (currentFolder.Category == MediaFolderCategory.SimilarPhoto)//Similar Photo
                    {
                        RegisterHelper.Commit(RegisterHelper.GetCurrentKey("DeleteSimilarPhoto"), 1);
                    }
                }));
			}
		}

		/// <summary>
		/// 刷新资料库节点下的相簿
		/// </summary>
		private void RefreshLibFavoritePages(bool onlyLibFolder = false)
		{
			// Reloads sibling pages whose cached folder is in the library. By default this means
			// every such page except this one; with onlyLibFolder, only library photo folders,
			// this page included. Exceptions for a page are swallowed so the rest still reload.
			WUL.Ctrls.GPageControl thisTab = this.Parent as WUL.Ctrls.GPageControl;
			if (thisTab != null)
			{
				foreach (object obj in thisTab.Pages)
				{
					try
					{
						// SensorsTracker 设备未刷新时
						if ((this.resNode as GCustomTreeNode).Parent == null)
						{
							Trace.WriteLine("<TG_Photo> RefreshLibFavoritePages 2: " + (obj as PhotoPage).resNode.Text);
							continue;
						}

						if (!onlyLibFolder)
						{
							if (obj is PhotoPage && (obj as PhotoPage).currentFolder.Category == MediaFolderCategory.Library
								&& (obj as PhotoPage) != this)
							{
								(obj as PhotoPage).LoadData();
							}
						}
						else if (obj is PhotoPage && (obj as PhotoPage).currentFolder is IPhotoFolder
							&& (obj as PhotoPage).currentFolder.Category == MediaFolderCategory.Library)
						{
							(obj as PhotoPage).LoadData();
						}
					}
					catch
					{
						continue;
					}
				}
			}
		}

		private void RefreshRootPhotoNode()
		{
			try
			{
				// On iOS only, reloads the page of the root category node: this node when it is
				// root, otherwise its parent.
				if (!MainForm.CurrentIsIOS)
				{
					return;
				}
				ICategoryNode node = null;
				if (IsRootNode)
				{
					node = this.resNode as ICategoryNode;
				}
				else
				{
					node = (resNode as ResNode).ParentNode as ICategoryNode;
				}
				if (node != null && node.ResPage != null)
				{
					node.ResPage.LoadData();
				}
			}
			catch
			{
				return;
			}
		}

		/// <summary>
		/// 刷新相机目录节点下的相簿
		/// </summary>
		private void RefreshCameraFavoritePages(bool onlyCameraFolder = false)
		{
			// Same rules as RefreshLibFavoritePages, applied to camera folders.
			WUL.Ctrls.GPageControl thisTab = this.Parent as WUL.Ctrls.GPageControl;
			if (thisTab != null)
			{
				foreach (object obj in thisTab.Pages)
				{
					try
					{
						// SensorsTracker 设备未刷新时
						if ((this.resNode as GCustomTreeNode).Parent == null)
						{
							Trace.WriteLine("<TG_Photo>RefreshCameraFavoritePages 2: " + (obj as PhotoPage).resNode.Text);
							continue;
						}

						if (!onlyCameraFolder)
						{
							if (obj is PhotoPage && (obj as PhotoPage).currentFolder.Category == MediaFolderCategory.Camera
							&& (obj as PhotoPage) != this)
							{
								(obj as PhotoPage).LoadData();
							}
						}
						else if (obj is PhotoPage && (obj as PhotoPage).currentFolder is IPhotoFolder
							&& (obj as PhotoPage).currentFolder.Category == MediaFolderCategory.Camera)
						{
							(obj as PhotoPage).LoadData();
						}
					}
					catch
					{
						continue;
					}
				}
			}
		}
		#endregion

 		#region ExportToPC

		/// <summary>
		/// 导出到PC 
		/// </summary>
		/// <param name="folderExport">是否导出相册整个文件夹</param>
		public void ExportToPC(bool folderExport = false)
		{
            // A folder export takes every item in the view, and otherwise only the selection.
            // Nothing happens when that list is empty.
            List<GPhotoItem> items = folderExport ? this.pvCategory.Items : this.pvCategory.SelectedItems;

			if (items.Count == 0) return;

			this.ExportToPC(items, folderExport);
		}

		/// <summary>
		/// 导出到PC
		/// </summary>
		/// <param name="items"></param>
		/// <param name="folderExport"></param>
        public void ExportToPC(List<GPhotoItem> items, bool folderExport = false)
		{
            int AllowExportCount = 0;
            List<GPhotoItem> CanExportFiles = new List<GPhotoItem>();
            // Trims by the allowance, tracks similar-photo exports, asks for a folder and
            // remembers it, then exports. Only the trimmed list is exported.
            string registerkey = "Photos_ExportPC";
            if (currentFolder.Category == MediaFolderCategory.SimilarPhoto)//Similar Photo
            {
                registerkey = "Photos_SP_Click_Export";
            }

            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), items.Count, out AllowExportCount, this, this.device.Connection.DeviceInfo.OSPlatform, registerkey ))
            {
                int index = 0;
                foreach (GPhotoItem filepath in items)
                {
                    if (index >= AllowExportCount)
                        break;
                    CanExportFiles.Add(filepath);
                    index++;
                }
            }
            if (CanExportFiles.Count == 0)
                return;

            if (currentFolder.Category == MediaFolderCategory.SimilarPhoto)//Similar Photo
            {
                //计算Best Num计数
                int SimiarPhotos_BestNum = 0;
                // First-of-group photos are counted among all requested items, before trimming.
                foreach (GPhotoItem phitoitem in items)
                {
                    PhotoListItem phitem = phitoitem as PhotoListItem;
                    if (phitem != null)
                    {
                        String PhotoID = phitem.Photo.Id.ToString();
                        if (photoKeyList.Contains(PhotoID))
                            SimiarPhotos_BestNum++;
                    }
                }


				//若App处于演示模式或者激活模式则触发FM_Photos_Export_SP
				//否则触发FoneM_BuyPopUp
				string trigger_Func = string.Empty;
				if (RegisterHelper.Registered)

				{
					trigger_Func = "FM_Photos_Export_SP";
				}
				else
				{
					trigger_Func = "FoneM_BuyPopUp";
				}
                int SimiarPhotos_ExportNum = items.Count;
				Dictionary<string, object> deletionInfo = new Dictionary<string, object>()
				{{"Trigger_Func", trigger_Func},{"Export_SP_Num", SimiarPhotos_ExportNum },{ "SP_Export_Best_Num", SimiarPhotos_BestNum } };
                SensorsHelper.TrackerEvent("FM_Photos_SP_Click_Export", deletionInfo);
            }

			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				// The all-photos favorite remembers its folder under the video setting, and
				// everything else under the image setting.
				bool isFavorite = currentFolder is IFavoriteFolder && (currentFolder as IFavoriteFolder).SubClass == FavoriteSubClass.AllPhotos;
				String dir = isFavorite ? TGConfig.AppConfig.WorkingDirectory.ExportVideoDiretory : TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory;
				dialog.SelectedPath = dir;

				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					if (!Global.IsDicAccessControl(dialog.SelectedPath))
					{
						MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
						return;
					}
					else
					{
						dir = dialog.SelectedPath;

						if (isFavorite)
						{
							TGConfig.AppConfig.WorkingDirectory.ExportVideoDiretory = dir;
						}
						else
						{
							TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = dir;
						}
					}

					// A folder export of an album node goes into a new subfolder named after the
					// node.
					if (folderExport && this.resNode is IAlbumNode)
					{
						dir = Path.Combine(dir, this.resNode.Text);
						Directory.CreateDirectory(dir);
					}

					this.DoExportToPC(dir, CanExportFiles, folderExport);
				}
			}
		}

		/// <summary>
		/// 拖动枚举结点到PC
		/// </summary>
		/// <param name="destPath">目标路径</param>
		/// <param name="photos">导出的照片</param>
		/// <param name="exportNode">拖动节点</param>
		public void AlbumDragToPC(String destPath, List<IPhoto> photos, ResNode exportNode)
		{
            // The photo list is trimmed in place to the allowance. A subfolder named after the
            // dragged node is created, and a category node exports as All while any other exports
            // as Photos.
            if (photos.Count == 0)
                return;
            //Register test
            int AllowExportCount = 0;
            List<IPhoto> CanExportFiles = new List<IPhoto>();
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), photos.Count, out AllowExportCount, this, this.device.Connection.DeviceInfo.OSPlatform, "Photos_AlbumDragToPC"))
            {
                int index = 0;
                foreach (IPhoto filepath in photos)
                {
                    if (index >= AllowExportCount)
                        break;
                    CanExportFiles.Add(filepath);
                    index++;
                }
            }
            photos.Clear();
			photos.AddRange(CanExportFiles);

			if (photos.Count == 0) return;

			destPath = Path.Combine(destPath, exportNode.Text);
			Directory.CreateDirectory(destPath);

			ShowTransferProgressWindow(true, false);
			transferingMask.NeedVirtualProgress = false;
            PhotoExportType exportRange = exportNode is ICategoryNode ? PhotoExportType.All : PhotoExportType.Photos;
            ExportToPcTask exportTask = new ExportToPcTask(device, photos, destPath, exportRange);
			exportTask.StatusTextChangedEvent += transferingMask_TransferContentChanged;
			transferingMask_AsscionTask(exportTask, false);
		}

		/// <summary>
		/// PC导出
		/// </summary>
		/// <param name="destPath">目标路径</param>
		/// <param name="items">选中照片</param>
		/// <param name="folderExport">是否导出整个相册</param>
        private void DoExportToPC(String destPath, List<GPhotoItem> items, bool folderExport = false)
		{
			if (items.Count == 0) return;

			ShowTransferProgressWindow(true, false);
			transferingMask.NeedVirtualProgress = false;
			transferingMask.ProgressInfo = ML.GetText("INF_Exporting", "Exporting...");

            // The range is All only for a folder export of a category node.
            PhotoExportType exportRange = PhotoExportType.Photos;
			if (folderExport)
			{
                exportRange = this.resNode is ICategoryNode ? PhotoExportType.All : PhotoExportType.Photos;
			}
	
            ExportToPcTask exportTask = new ExportToPcTask(device, items, destPath, exportRange);
			exportTask.TransferControl = transferingMask;
			exportTask.StatusTextChangedEvent += transferingMask_TransferContentChanged;
            exportTask.Completed += ExportPhotoTask_Completed;
			transferingMask_AsscionTask(exportTask, false);
		}

        private void ExportPhotoTask_Completed(Object sender, SyncCompletedEventArgs e)
        {
            ExportToPcTask exportTask = null;
            if (sender is ExportToPcTask)
            {
                exportTask = sender as ExportToPcTask;   
            }
            else
            {
                return;      
            }
            string resultValue = string.Empty;
            int totalNum = exportTask.TotalCount;
            long totalBytes = exportTask.TotalSize;


            // Any result other than Cancel, Completed or Failed is reported with an empty result
            // value.
            switch (e.Result)
            {
                case SyncResult.Cancel:
                    resultValue = "Cancel";
                    break;
                case SyncResult.Completed:
                    resultValue = "Success";
                    break;
                case SyncResult.Failed:
                    resultValue = "Fail";
                    break;
            }

            double resultDurationTime = e.ElapsedTime.TotalMilliseconds;
            string failMessage = e.ErrorText;
            string failCode = e.ErrorCode.ToString();

            Dictionary<string, object> dic = new Dictionary<string, object>()
            {
                { "Result", resultValue },
                { "Duration", resultDurationTime },
                { "Total_Size", totalBytes },
                { "Total_Num", totalNum },
                { "Fail_Msg", failMessage },
                { "Fail_Code", failCode }
            };
            SensorsHelper.TrackerEvent("FoneM_Photos_ExporttoPC_Done", dic);
        }
		/// <summary>
		/// PC导出
		/// </summary>
		/// <param name="destPath">目标路径</param>
		/// <param name="dicItems">选中照片,按照相册分类列表导出</param>
		/// <param name="folderExport"></param>
        public void DoExportAlburmListOnPC(String destPath, Dictionary<string,List<IPhoto>> dicItems, bool folderExport = true)
		{
			// An empty dictionary returns before the progress window opens. Each key is exported
			// with its list of photos.
			if (dicItems.Count == 0) return;

			ShowTransferProgressWindow(true, false);
			transferingMask.NeedVirtualProgress = false;
			transferingMask.ProgressInfo = ML.GetText("INF_Exporting", "Exporting...");

			ExportToPcTask exportTask = new ExportToPcTask(device, dicItems, destPath);
			exportTask.TransferControl = transferingMask;
			exportTask.StatusTextChangedEvent += transferingMask_TransferContentChanged;
			transferingMask_AsscionTask(exportTask, false);
		}
		#endregion

		#region 预览功能

		/// <summary>
		/// 预览当前选择的图片
		/// </summary>
		private void PreviewSelectedItem()
		{
			// Videos play directly. Photos open the preview with every still photo across all
			// groups, in view order, starting at the selected one. With a video between photos A
			// and B, selecting B starts at index 1.
			PhotoListItem photoItem = this.pvCategory.SelectedItem as PhotoListItem;
			if (photoItem == null || photoItem.Photo == null) return;

			if (photoItem.Photo.MediaType == MediaType.Video)
			{
				this.PreviewVideo(photoItem.Photo);
				return;
			}

			List<GPhotoItem> items = new List<GPhotoItem>();
			foreach (GControl control in this.pvCategory.GControls)
			{
				if (control is CategoryItem)
				{
					foreach (PhotoListItem item in (control as CategoryItem).PhotoView.Items)
					{
						if ((item as PhotoListItem).Photo.MediaType == MediaType.Photo)
						{
							items.Add(item as GPhotoItem);
						}
					}
				}
			}

			int index = items.IndexOf(photoItem);

			// A selected item that is not among the collected photos opens nothing.
			if (index != -1)
			{
				this.previewPage.Preview(items, index);
			}
		}
		#endregion

		#region 其它右键菜单
		#region 删除图片
		private void miDelete_Click(object sender, EventArgs e)
		{
			DeleteSelectedPhotos();
		}

		private void miSelectAll_Click(object sender, EventArgs e)
		{
			this.pvCategory.SelectAll();
		}
		#endregion
		#region 工具栏事件处理
		/// <summary>
		/// 删除当前选中的图片
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDelete_Click(object sender, EventArgs e)
		{
			DeleteSelectedPhotos();
		}

		#endregion

		#region PC导出

		/// <summary>
		/// 导出到PC
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void miExportToPC_Click(object sender, EventArgs e)
		{
            CollectClick("FoneM_Photos_ExporttoPC");
			this.ExportToPC(false);
		}

		#endregion

		#region 添加到相簿
		/// <summary>
		/// 选择相簿菜单
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void miAddToAlbum_Click(object sender, EventArgs e)
		{
			GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToAlbum","", device);
			this.AddPhotoToAlbum(this.device, (sender as ToolStripMenuItem).Tag as IPhotoAlbum);
		}

		void miNewAlbum_Click(object sender, EventArgs e)
		{
			// 新建相簿 转到调用 PhotoMainPage.cs
			PhotoMainPage photoMain = (this.Parent as IControl).Parent as PhotoMainPage;
			if (photoMain != null)
			{
				photoMain.AddNewAlbum(this);
			}
		}

		#endregion

		#endregion
		#region 语言
		void PhotoPage_LanguageChanged(object sender, EventArgs e)
		{
			// The description line is hidden after a language change, although the designer shows
			// it.
			emptyControl.Title = ML.GetText("INF_NoPhotoTip", "No Photo Found.");
			emptyControl.DescriptionVisible = false;
		}
		#endregion

		#region 其它事件
		private void pvCategory_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			this.PreviewSelectedItem();
		}

		private void pvCategory_Click(object sender, EventArgs e)
		{
			// Clicking the list ends an open rename of the tree node, passing false to EndEdit.
			ResNode thisNode = this.resNode as ResNode;
			if (thisNode.IsEditing) thisNode.EndEdit(false);
		}
		#endregion

        private void CollectClick(string e)
        {
            string value = string.Empty;
            // Tags the click with the registration state: transfer when registered, otherwise the
            // buy prompt.
            if (ZALRELIN.UI.Main.RegisterHelper.Registered)
            {
                value = "Transfer_Process";

            }
            else
            {
                value = "Buy_PopUp";
            }
            SensorsHelper.TrackerEvent(e, "Trigger_Func", value);

        }
        /// <summary>
        /// 照片导入GA收集信息
        /// </summary>
        /// <param name="task"></param>
        /// <param name="e"></param>
        private void CollectImageTransmissionToComplete(AddPhotoTask task ,SyncCompletedEventArgs e)
        {
           
            string resultValue = string.Empty;
    

            switch (e.Result)
            {
                case SyncResult.Cancel:
                    resultValue = "Cancel";
                    break;
                case SyncResult.Completed:
                    resultValue = "Success";
                    break;
                case SyncResult.Failed:
                    resultValue = "Fail";
                    break;
            }

            double resultDurationTime = e.ElapsedTime.TotalMilliseconds;
            String failMessage = e.ErrorText;
            string failCode = e.ErrorCode.ToString();


            long totalBytes = task.TotalSize;
            //add类型标签:addFile、addFolder
            if (task.Tag.Contains("Folder"))
            {
                Dictionary<String, Object> dic = new Dictionary<String, Object>()
                {
                             { "Result", resultValue },
                             { "Duration" , resultDurationTime},
                             { "File_Size" , totalBytes},
                             { "Fail_Msg" , failMessage },
                             { "Fail_Code" , failCode },
                             { "Total_Num" , task.CountSize}
                 };
                  SensorsHelper.TrackerEvent("FoneM_Photos_AddFolder_Done", dic);
            
            }else{
                  Dictionary<String, Object> dic =
                 new Dictionary<string, object>()
                {
                             { "Result", resultValue },
                             { "Duration" , resultDurationTime},
                             { "File_Size" , totalBytes},
                             { "Fail_Msg" , failMessage },
                             { "Fail_Code" , failCode },
                             { "File_Type", task.FileFormat}
                 };
                    SensorsHelper.TrackerEvent("FoneM_Photos_AddFile_Done", dic);
           }
        }
        /// <summary>
        /// 照片删除GA收集信息
        /// </summary>
        /// <param name="libPhotoItems"></param>
        /// <param name="cameraPhotoItems"></param>
        private void CollectDeleteDone(List<GPhotoItem> libPhotoItems, List<GPhotoItem> cameraPhotoItems)
        {
            
            // Counts and sizes are taken after items without delete rights were dropped, and
            // before the device deletes anything.
            int totalNum = libPhotoItems.Count + cameraPhotoItems.Count;
            Int64 totalBytes = 0;
            foreach (var item in libPhotoItems)
            {
                totalBytes += item.FileSize;
            }
            foreach (var item in cameraPhotoItems)
            {
                totalBytes += item.FileSize;
            }
            Dictionary<String, Object> dic =new Dictionary<String ,Object>{            
                             { "Total_Num" , totalNum},
                             { "Total_Size" , totalBytes},
             };
            SensorsHelper.TrackerEvent("FoneM_Photos_Delete_Done", dic);
        }

        #region   相似照片处理
        private void btnSimilarPhotos_Click(object sender, EventArgs e)
        {
            if (!(this.resNode is AlbumNode)) return;

            // Switches the main page to the similar-photo node when this page's node sits in a
            // PhotoMainPage tree.
            if (((resNode as AlbumNode).Parent as GControl).Parent is PhotoMainPage)
            {
                (((resNode as AlbumNode).Parent as GControl).Parent as PhotoMainPage).SetSimilarPhotoNode();
            }
            SensorsHelper.TrackerEvent("FM_Photos_Click_Filter_Similar");
        }

        private void btnStartDate_Click(object sender, EventArgs e)
        {
            // The picker is bounded by the album's earliest date and the current end choice, and
            // btnEndDate_Click mirrors this. Both Tags must already hold dates, which the first
            // unfiltered similar-photo load sets.
            DateSelectForm select = new DateSelectForm(btnStartDate, (DateTime)btnStartDate.Tag);
            select.StartTime = albumStartDate;
            select.EndTime = (DateTime)btnEndDate.Tag;
            select.OnResultsDate += new DateSelectForm.ResultsSelectedDateHandle(ResultsSelectedDate);
            select.ShowDialog(null);
        }

        private void btnEndDate_Click(object sender, EventArgs e)
        {
            DateSelectForm select = new DateSelectForm(btnEndDate, (DateTime)btnEndDate.Tag);
            select.EndTime = albumEndDate;
            select.StartTime = (DateTime)btnStartDate.Tag;
            select.OnResultsDate += new DateSelectForm.ResultsSelectedDateHandle(ResultsSelectedDate);
            select.ShowDialog(null);
        }

        private void ResultsSelectedDate(GButton btn, DateTime date, bool isCancel)
        {
            if (isCancel || btn == null)
                return;
            SafeInvoke(new MethodInvoker(() =>
            {
                // Updates the button text as year/month and its Tag, then reloads the album
                // filtered to the new range.
                string text = date.Year.ToString() + '/' + date.Month.ToString();
                btn.Text = text;

                btn.Tag = date;

                ScreenSimilarPhoto();
            }));
        }

        private void ScreenSimilarPhoto()
        {
            try
            {
                if (!(this.resNode is IAlbumNode)) return;

                IPhotoAlbum album = (this.resNode as IAlbumNode).Album;
                if (album == null) return;

                // Runs on the calling thread with date filtering on, while the view work inside is
                // still posted.
                this.LoadFromFolder(album, true);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void cbDateSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds with the new grouping using the same node dispatch as SafeLoadDate, but
            // without InitUIState, which would reset the index to month.
            pvCategory.Clear();
            if(this.resNode is ICategoryNode)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(LoadCategory));
            }
            else if (this.resNode is AlbumNode)
            {
                if ((this.resNode as AlbumNode).IsAllPhoto)
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(LoadCategory));
                }
                else
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(LoadAlbum));
                }
            }
            else
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(LoadAlbum));
            }
            string value = string.Empty;
            switch (cbDateSelection.SelectedIndex)
            {
                case 0://Year
                    value = "Year";
                    break;
                case 1://Month
                    value = "Month";
                    break;
                case 2://Day
                    value = "Day";
                    break;
            }
            SensorsHelper.TrackerEvent("FoneM_Photos_Change_Time_Filter", "Time_Filter_Type", value);
        }

        private void cbSelect_Click(object sender, EventArgs e)
        {
            foreach (GControl ctl in this.pvCategory.GControls)
            {
                if ((ctl is CategoryItem))
                {
                    /******当点击save全部CheckBox时，会调用循环所有的CategoryItem，去调用save Item到MainPage.cs.
                     *  ItemLine 157  if (btnSelectAll.Checked)
                     *  ItemLine 96 CustomListView.cs 会调用循环所有的控件对其进行Check.
                     *  为了不、界面看出循环，故添加此行代码在循环前，在CategoryItem.cs 166lines  会按照此标签进行处理.
                     *  同时修改 PhotoPage.cs内的UpdateStatusText();
                    ******/
                    cbSelect.Tag = "manual";
                    // Applies the checkbox state to every group.
                    if (cbSelect.Checked)
                    {
                        (ctl as CategoryItem).SelectAll();
                    }
                    else
                    {
                        (ctl as CategoryItem).UnSelectAll();
                    }
                }
            }
            if (cbSelect.Checked)
            {
                SensorsHelper.TrackerEvent("FM_Photos_SP_Click_Select_All");
            }
        }

        private void imgSwitch_Click(object sender, EventArgs e)
        {
            // Toggles by skin name. Turning it on runs the best-photo selection again, and turning
            // it off clears every selection.
            if (imgSwitch.SkinName == "ImgSwitchOff")
            {
                imgSwitch.SkinName = "ImgSwitchOn";
                this.pvCategory.SmartSelectItems();
                SensorsHelper.TrackerEvent("FM_Photos_SP_Keep_Best_On", "Status", "true");
            }
            else if (imgSwitch.SkinName == "ImgSwitchOn")
            {
                imgSwitch.SkinName = "ImgSwitchOff";
                this.pvCategory.UnSelectAll();
                SensorsHelper.TrackerEvent("FM_Photos_SP_Keep_Best_On", "Status", "false");
            }
        }
        #endregion
        #region other method

        private void CollectDeleteClick()
        {
            // Similar-photo deletes add a registration-dependent event; every delete click sends
            // the general one.
            if (currentFolder.Category == MediaFolderCategory.SimilarPhoto)//Similar Photo
            {
                string value = string.Empty;
                if (ZALRELIN.UI.Main.RegisterHelper.Registered)
                {
                    value = "FM_Photos_Delete_SP";
                }
                else
                {
                    value = "FoneM_BuyPopUp";
                }
                SensorsHelper.TrackerEvent("FM_Photos_SP_Click_Delete", "Trigger_Func", value);
            }
            SensorsHelper.TrackerEvent("FoneM_Photos_Click_Delete");
        }
		#endregion
	}
}
