/*
 * Shows a connected device's photo albums as a tree (tvRes) next to one page per album (resPages),
 * and lets the user rename, delete, create and export albums. LoadData starts an asynchronous load
 * on the device's PhotoManager; its callback posts SafeLoadPhotos, which rebuilds the tree with
 * the Android or iOS layout and then restores the last selection from selectedAlbum,
 * selectedCategory and nodeExpands. The context menu, keyboard, double-click and drag handlers act
 * on the inherited selectedNode and the active PhotoPage. Renames and new albums both go through
 * OnAfterLabelEdit and album.Save, and a new album may carry a pending PhotoPage whose photos
 * OnAlbumSave copies in. Each load also reports folder and photo counts through the
 * data-collection helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Localization;
using ZALRELIN.Device;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI.Main;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Photo
{
    /// <summary>
    /// Page of type PageType.Photo, built on ResMainPage, which supplies device, task, tvRes,
    /// resPages and selectedNode.
    /// </summary>
    public class PhotoMainPage : ResMainPage
    {
        #region Fields 

        /// <summary>
        /// Category of the last selected category node, written by tvRes_SelectedNodeChanged and
        /// read after a reload by SetSelectedNode(CategoryNode); it is only used while
        /// selectedAlbum is null.
        /// </summary>
        private MediaFolderCategory selectedCategory;
        /// <summary>
        /// Album behind the last selected album node, or null when a category node was selected;
        /// SetSelectedNode matches it by Id to reselect the same album after the tree is rebuilt.
        /// </summary>
        private IPhotoAlbum selectedAlbum;

        /// <summary>
        /// Remembered expanded state per category, updated by tvRes_AfterExpand and
        /// tvRes_AfterCollapse. SetSelectedNode(CategoryNode) reads it through the indexer, so a
        /// category missing from this table throws until one of those handlers has written an entry
        /// for it.
        /// </summary>
        private Dictionary<MediaFolderCategory, bool> nodeExpands = new Dictionary<MediaFolderCategory, bool>()
        {
            {MediaFolderCategory.Photo, true},
            {MediaFolderCategory.CameraRoll, false},
            {MediaFolderCategory.APLib, false},
            {MediaFolderCategory.PhotoStream, false},
            {MediaFolderCategory.PhotoShare, false},
        };
        /// <summary>
        /// Set only by LoadiOSAlbum when a SimilarPhotos folder is found, and stays null otherwise;
        /// it is exposed through SimiarPhotoNode and selected by SetSimilarPhotoNode.
        /// </summary>
        private AlbumNode similarPhotoNode;
        /// <summary>
        /// The "Albums" category built by LoadiOSAlbum to hold user albums; it stays null on
        /// Android, where albums sit at the top level of the tree.
        /// </summary>
        private CategoryNode albumsCategoryNode;
        /// <summary>
        /// Page passed to AddNewAlbum, kept until the new album's first save so that OnAlbumSave
        /// can add that page's photos to it, then cleared.
        /// </summary>
        private PhotoPage photoPage;
        /// <summary>
        /// Photos gathered by tvRes_DragStart, together with exportNode, and used later by
        /// OnExportToPc when the drag ends on a folder.
        /// </summary>
        private List<IPhoto> exportPhotos = new List<IPhoto>();
        private ResNode exportNode;
        /// <summary>
        /// When set, the next call to CollectLoadPhoto sends no tracker event and clears the flag,
        /// so the flag covers a single load.
        /// </summary>
        public bool isRefresh;
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Holds the context menu so that Dispose releases it along with the page.
        /// </summary>
        private IContainer components;
        private ContextMenuStrip mnuAlbum;
        private System.Windows.Forms.ToolStripMenuItem miDelete;
        private System.Windows.Forms.ToolStripMenuItem miRename;
        private System.Windows.Forms.ToolStripSeparator Separator1;
        private System.Windows.Forms.ToolStripMenuItem miExportToPC;
        private System.Windows.Forms.ToolStripMenuItem miExportToDevice;
        private System.Windows.Forms.ToolStripSeparator Separator2;
        private System.Windows.Forms.ToolStripMenuItem miNewAlbum;
        private System.Windows.Forms.ToolStripMenuItem miExportSelectedAlbums;
        /// <summary>
        /// Disposes the designer components only on an explicit Dispose, then lets the base class
        /// release the inherited controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer setup: it attaches mnuAlbum to the inherited tvRes and wires the tree and menu
        /// events to the handlers below. miExportToDevice gets no Click handler here; its submenu
        /// entries are created and wired in mnuAlbum_Opening.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mnuAlbum = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.miRename = new System.Windows.Forms.ToolStripMenuItem();
            this.Separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miExportToPC = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportSelectedAlbums = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.Separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.miNewAlbum = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.resPages)).BeginInit();
            this.mnuAlbum.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvRes
            // 
            this.tvRes.ContextMenuStrip = this.mnuAlbum;
            this.tvRes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.tvRes.Size = new System.Drawing.Size(202, 543);
            this.tvRes.AfterCollapse += new WUL.Ctrls.GCustomTreeViewEventHandler(this.tvRes_AfterCollapse);
            this.tvRes.AfterExpand += new WUL.Ctrls.GCustomTreeViewEventHandler(this.tvRes_AfterExpand);
            this.tvRes.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tvRes_MouseDoubleClick);
            this.tvRes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvRes_KeyDown);
            this.tvRes.DragStart += new WUL.Ctrls.GControlEventHandler(this.tvRes_DragStart);
            this.tvRes.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvRes_DragDrop);
            this.tvRes.DragOver += new System.Windows.Forms.DragEventHandler(this.tvRes_DragOver);
            // 
            // resPages
            // 
            this.resPages.Size = new System.Drawing.Size(928, 543);
            // 
            // mnuAlbum
            // 
            this.mnuAlbum.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDelete,
            this.miRename,
            this.Separator1,
            this.miExportToPC,
            this.miExportSelectedAlbums,
            this.miExportToDevice,
            this.Separator2,
            this.miNewAlbum});
            this.mnuAlbum.Name = "mnuAlbum";
            this.mnuAlbum.Size = new System.Drawing.Size(215, 148);
            this.mnuAlbum.Opening += new System.ComponentModel.CancelEventHandler(this.mnuAlbum_Opening);
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(214, 22);
            this.miDelete.Text = "Delete";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // miRename
            // 
            this.miRename.Name = "miRename";
            this.miRename.Size = new System.Drawing.Size(214, 22);
            this.miRename.Text = "Rename";
            this.miRename.Click += new System.EventHandler(this.miRename_Click);
            // 
            // Separator1
            // 
            this.Separator1.Name = "Separator1";
            this.Separator1.Size = new System.Drawing.Size(211, 6);
            // 
            // miExportToPC
            // 
            this.miExportToPC.Name = "miExportToPC";
            this.miExportToPC.Size = new System.Drawing.Size(214, 22);
            this.miExportToPC.Text = "Export to PC";
            this.miExportToPC.Click += new System.EventHandler(this.miExportToPC_Click);
            // 
            // miExportSelectedAlbums
            // 
            this.miExportSelectedAlbums.Name = "miExportSelectedAlbums";
            this.miExportSelectedAlbums.Size = new System.Drawing.Size(214, 22);
            this.miExportSelectedAlbums.Text = "Export Selected Albums";
            this.miExportSelectedAlbums.Click += new System.EventHandler(this.miExportSelectedAlbums_Click);
            // 
            // miExportToDevice
            // 
            this.miExportToDevice.Name = "miExportToDevice";
            this.miExportToDevice.Size = new System.Drawing.Size(214, 22);
            this.miExportToDevice.Text = "Export to";
            // 
            // Separator2
            // 
            this.Separator2.Name = "Separator2";
            this.Separator2.Size = new System.Drawing.Size(211, 6);
            // 
            // miNewAlbum
            // 
            this.miNewAlbum.Name = "miNewAlbum";
            this.miNewAlbum.Size = new System.Drawing.Size(214, 22);
            this.miNewAlbum.Text = "New Album";
            this.miNewAlbum.Click += new System.EventHandler(this.miNewAlbum_Click);
            // 
            // PhotoMainPage
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "PhotoMainPage";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.resPages)).EndInit();
            this.mnuAlbum.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Constructor

        /// <summary>
        /// Calls InitializeComponent before anything touches the menu items, since they are only
        /// created there.
        /// </summary>
        public PhotoMainPage(IMobileDevice device)
            : base(device, PageType.Photo)
        {
            InitializeComponent();
            // Replaces the designer's English caption of the export-albums item with localized
            // text.
            miExportSelectedAlbums.Text = ML.GetText("INF_AlbumExport", "Export Album");
        }
        #endregion

        /// <summary>
        /// Lets the base class load first, then starts the asynchronous photo load.
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();
            LoadPhotos();
        }

        /// <summary>
        /// Shows the shadow window and starts loading every kind of item. OnLoadPhotos is the
        /// completion callback, and the returned task is kept in the inherited task field so that
        /// progress events can be attached.
        /// </summary>
        private void LoadPhotos()
        {
            // Without a device nothing is loaded and the shadow window is never shown.
            if (device == null) return;
            ShowShadowWindow(true, "");

            task = device.PhotoManager.Load(SyncLoadKind.All, OnLoadPhotos, null);
            task.ProgressChanged += task_ProgressChanged;
        }

        /// <summary>
        /// Completion callback of PhotoManager.Load. A finished load is posted to SafeLoadPhotos
        /// through SafeBeginInvoke; any other status only hides the shadow window. In both cases
        /// CollectPhotoLoadCompleted then runs here, in the callback itself, not in the posted
        /// work.
        /// </summary>
        private void OnLoadPhotos(object sender, SyncCompletedEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("<TG_Photo_Main> load result: {0}, ErrorCode: {1}", e.Result, e.ErrorCode));
            if (e.Status == TaskCompletedStatus.Finished)
            {
                SafeBeginInvoke(new SyncCompletedHandler(SafeLoadPhotos), sender, e);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("<TG_Photo> load photo failed...");
                this.SafeBeginInvoke((MethodInvoker)(() => 
                {
                    this.ShowShadowWindow(false, "");
                }));
            }
            //banner
            CollectPhotoLoadCompleted(e);
        }

        /// <summary>
        /// Rebuilds the tree after a finished load. The first try fills tvRes with the platform's
        /// layout. The second try sets selection mode and menu state and restores the previous
        /// selection. If the tree is still empty, it waits 50 ms and posts LoadData again, so each
        /// empty result starts another full load.
        /// </summary>
        private void SafeLoadPhotos(object sender, SyncCompletedEventArgs e)
        {
            ShowShadowWindow(false, "");
            #region 加载图片
            try
            {
                // Tree nodes and album pages are cleared together so that no page outlives the
                // node it belonged to.
                tvRes.Nodes.Clear();
                resPages.Pages.Clear();

                if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    LoadAndroidAlbum();
                }
                else
                {
                    // On iOS the tree is kept in single selection while it is filled;
                    // multi-selection is turned back on below, after the selection has been
                    // restored.
                    tvRes.SelectionMode = SelectionMode.One;
                    LoadiOSAlbum();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("<TG_Photo> load photo Error: " + ex.Message);
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }
            #endregion

            try
            {
                if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    // Android trees never offer multi-album export: the item is removed from the
                    // menu, not just disabled, and stays removed for this page's lifetime.
                    mnuAlbum.Items.Remove(this.miExportSelectedAlbums);
                    miExportSelectedAlbums.Enabled = false;
                    tvRes.SelectionMode = SelectionMode.One;
                    SetSelectedNode();
                }
                else
                {
                    // On both platforms the selection is restored while the tree is still in
                    // single-selection mode.
                    SetSelectedNode();
                    tvRes.SelectionMode = SelectionMode.MultiExtended;
                    miExportSelectedAlbums.Enabled = true;
                }
                if (tvRes.Nodes.Count == 0)
                {
                    System.Threading.Thread.Sleep(50);
                    SafeBeginInvoke(new MethodInvoker(LoadData));
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("<TG_Photo> load1 photo Error: " + ex.Message);
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }
            // Usage tracking runs even when either try block above caught an exception.
            CollectLoadPhoto(e);
        }

        /// <summary>
        /// Android layout: one top-level AlbumNode per folder, in the PhotoManager's order, except
        /// that CameraRoll folders are moved to the front. With two CameraRoll folders A then B, B
        /// is inserted last at index 0 and so ends up first.
        /// </summary>
        private void LoadAndroidAlbum()
        {
            #region  添加所有文件夹
            for (int i = 0; i <= device.PhotoManager.Folders.Count - 1; i++)
            {
                IPhotoFolder folder = device.PhotoManager.Folders[i];
                // Every node gets OnAfterLabelEdit, so a label edit on any album is routed to the
                // rename logic.
                AlbumNode node = new AlbumNode(folder, OnAfterLabelEdit);
                if (folder.Category == MediaFolderCategory.CameraRoll)
                {
                    tvRes.Nodes.Insert(0, node);
                }
                else
                {
                    tvRes.Nodes.Add(node);
                }
            }
            #endregion
        }

        /// <summary>
        /// iOS layout, top to bottom: All Photos, Screenshots, Videos, Imports, Hidden, the
        /// deletedNode, then the similar-photos node if one exists and the Albums category if it
        /// has children. Plain folders and favorite folders are sorted into these slots; whatever
        /// slot is still empty after both loops gets a placeholder node with a count of zero.
        /// </summary>
        private void LoadiOSAlbum()
        {
            //First Add AllPhotos node.
            AlbumNode allPhotosNode = new AlbumNode(ML.GetText("INF_AllPhotos", "All Photos"), "AlbumIcon(Camera)");
            // IsAllPhoto marks this synthetic node, which has no album behind it; the menu and the
            // guide timer use this flag to recognize it.
            allPhotosNode.IsAllPhoto = true;
            // Starts as the device's total count, and is lowered later when a video folder is
            // found.
            allPhotosNode.Count = device.PhotoManager.PhotoCount;
            tvRes.Nodes.Add(allPhotosNode);
            // The category is tagged CameraRoll, so its expanded state is stored under that key in
            // nodeExpands.
            albumsCategoryNode = new CategoryNode(ML.GetText("INF_Albums", "Albums"), "", MediaFolderCategory.CameraRoll);

            AlbumNode screenshotNode = null;
            AlbumNode videoNode = null;
            AlbumNode importNode = null;
            AlbumNode hideNode = null;
            AlbumNode deletedNode = null;
            #region 添加文件夹

            System.Diagnostics.Trace.WriteLine("ios photo folder...");
            // Each folder is handled inside its own try, so one folder that throws is logged and
            // skipped without stopping the rest.
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                try
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("folder...title: {0}; category: {1}; photo count: {2}; id: {3}; attr: {4}", folder.Title, folder.Category, folder.Items.Count, folder.Id, folder.Attributes));
                    #region 确定标题
                    // Known English system titles are replaced on the folder object itself with
                    // localized text. Later name checks in AlbumNameExists therefore compare
                    // against the localized titles.
                    switch (folder.Title)
                    {
                        case "Screenshots":
                            folder.Title = ML.GetText("INF_Screenshots", "Screenshots");
                            screenshotNode = new AlbumNode(folder, OnAfterLabelEdit);
                            break;
                        case "All Photos":
                            folder.Title = ML.GetText("INF_All_Photos", "All Photos");
                            break;
                        case "Camera Roll":
                            folder.Title = ML.GetText("INF_CameraRoll", "Camera Roll");
                            break;
                        case "Camera":
                            folder.Title = ML.GetText("INF_Camera", "Camera");
                            break;
                        case "Photo Libary":
                            folder.Title = ML.GetText("INF_PhotoLibary", "Photo Libary");
                            break;
                    }
                    #endregion

                    #region    确定节点
                    // The category decides which slot the folder fills. A later folder of the same
                    // category replaces the node chosen earlier, and any category not listed
                    // becomes a child of the Albums category.
                    switch (folder.Category)
                    {
                        case MediaFolderCategory.Video:
                            // Videos are left out of the All Photos count. For example, with
                            // PhotoCount 120 and a video folder of 20 items, All Photos shows 100.
                            allPhotosNode.Count = device.PhotoManager.PhotoCount - folder.Items.Count;
                            videoNode = new AlbumNode(folder, OnAfterLabelEdit);
                            videoNode.Count = folder.Items.Count;
                            break;
                        case MediaFolderCategory.FE_Main:
                            hideNode = new AlbumNode(folder, OnAfterLabelEdit);
                            hideNode.Count = folder.Items.Count;
                            break;
                        case MediaFolderCategory.FavoritesPhotos:
                            deletedNode = new AlbumNode(folder, OnAfterLabelEdit);
                            deletedNode.Count = folder.Items.Count;
                            break;
                        case MediaFolderCategory.SimilarPhotos:
                            folder.Title = ML.GetText("INF_SimilarPhotos", "SimilarPhotos");
                            // Only this loop creates similarPhotoNode; the favorite-folder loop
                            // below skips SimilarPhotos folders.
                            similarPhotoNode = new AlbumNode(folder, OnAfterLabelEdit);
                            break;
                        default:
                            AlbumNode node = new AlbumNode(folder, OnAfterLabelEdit);
                            node.Count = folder.Items.Count;
                            albumsCategoryNode.Nodes.Add(node);
                            break;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("<TG_Photo> LoadiOSAlbum folder: {0}", ex.Message));
                    System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                }
            }


            System.Diagnostics.Trace.WriteLine("ios favorite folder...");
            // Favorite folders are sorted the same way, first by SubClass and then by Category.
            // Because this loop runs after the plain folders, a match here replaces the node a
            // plain folder put in the same slot.
            foreach (IFavoriteFolder favoriteFolder in device.PhotoManager.FavoriteFolders)
            {
                try
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("favorite...title: {0}; category: {1}; photo count: {2}; id: {3}; subClass: {4}; default folder id: {5}; attr: {6}", 
                        favoriteFolder.Title, favoriteFolder.Category, favoriteFolder.Items.Count, favoriteFolder.Id, favoriteFolder.SubClass, favoriteFolder.DefaultFolderId, favoriteFolder.Attributes));
                    #region 确定标题
                    switch (favoriteFolder.Title)
                    {
                        case "Screenshots":
                            favoriteFolder.Title = ML.GetText("INF_Screenshots", "Screenshots");
                            break;
                        case "All Photos":
                            favoriteFolder.Title = ML.GetText("INF_All_Photos", "All Photos");
                            break;
                        case "Camera Roll":
                            favoriteFolder.Title = ML.GetText("INF_CameraRoll", "Camera Roll");
                            break;
                        case "Camera":
                            favoriteFolder.Title = ML.GetText("INF_Camera", "Camera");
                            break;
                        case "Photo Libary":
                            favoriteFolder.Title = ML.GetText("INF_PhotoLibary", "Photo Libary");
                            break;
                    }
                    #endregion

                    #region    确定节点
                    // The Photo subclass fills the Screenshots slot, and both hidden subclasses
                    // fill the Hidden slot.
                    switch (favoriteFolder.SubClass)
                    {
                        case FavoriteSubClass.Photo:
                            screenshotNode = new AlbumNode(favoriteFolder, OnAfterLabelEdit);
                            screenshotNode.Count = favoriteFolder.Items.Count;
                            break;
                        case FavoriteSubClass.Video:
                            videoNode = new AlbumNode(favoriteFolder, OnAfterLabelEdit);
                            videoNode.Count = favoriteFolder.Items.Count;
                            break;
                        case FavoriteSubClass.Hidden:
                        case FavoriteSubClass.Hidden2:
                            hideNode = new AlbumNode(favoriteFolder, OnAfterLabelEdit);
                            hideNode.Count = favoriteFolder.Items.Count;
                            break;
                        case FavoriteSubClass.ScreenShot:
                            // Here continue moves on to the next favorite folder, so
                            // ScreenShot-subclass folders get no node at all.
                            continue;
                        default:
                            // When the subclass is not one of those handled above, the category
                            // decides, with the same rules as the plain-folder loop.
                            switch (favoriteFolder.Category)
                            {
                                case MediaFolderCategory.Video:
                                    allPhotosNode.Count = device.PhotoManager.PhotoCount - favoriteFolder.Items.Count;
                                    videoNode = new AlbumNode(favoriteFolder, OnAfterLabelEdit);
                                    videoNode.Count = favoriteFolder.Items.Count;
                                    break;
                                case MediaFolderCategory.FE_Main:
                                    hideNode = new AlbumNode(favoriteFolder, OnAfterLabelEdit);
                                    hideNode.Count = favoriteFolder.Items.Count;
                                    break;
                                case MediaFolderCategory.FavoritesPhotos:
                                    deletedNode = new AlbumNode(favoriteFolder, OnAfterLabelEdit);
                                    deletedNode.Count = favoriteFolder.Items.Count;
                                    break;
                                case MediaFolderCategory.SimilarPhotos:
                                    // This continue also skips the outer switch's break and moves
                                    // on to the next favorite folder, so SimilarPhotos favorites
                                    // never get a node.
                                    continue;
                                default:
                                    AlbumNode node = new AlbumNode(favoriteFolder, OnAfterLabelEdit);
                                    node.Count = favoriteFolder.Items.Count;
                                    albumsCategoryNode.Nodes.Add(node);
                                    break;
                            }
                            break;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("<TG_Photo> LoadiOSAlbum favorite: {0}", ex.Message));
                    System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                }
            }
            #endregion

            #region 创建6个指定节点

            #region 确定第二级节点
            // The fixed slots always appear in the tree. A slot with no matching folder gets a
            // placeholder node with an icon and a count of zero, built without any album behind
            // it.
            if (screenshotNode == null)
            {
                screenshotNode = new AlbumNode(ML.GetText("INF_Screenshots", "Screenshots"), "AlbumIcon(Screenshots)");
                screenshotNode.Count = 0;
            }
            if (videoNode == null)
            {
                videoNode = new AlbumNode(ML.GetText("INF_Videos", "Videos"), "AlbumIcon(Videos)");
                videoNode.Count = 0;
            }
            if (importNode == null)
            {
                importNode = new AlbumNode(ML.GetText("INF_Imports", "Imports"), "AlbumIcon(Imports)");
                importNode.Count = 0;
            }
            if (hideNode == null)
            {
                hideNode = new AlbumNode(ML.GetText("INF_Hidden", "Hidden"), "AlbumIcon(Hidden)");
                hideNode.Count = 0;
            }
            if (deletedNode == null)
            {
                deletedNode = new AlbumNode(ML.GetText("INF_RecentlyDeleted", "Recently Deleted"), "AlbumIcon(RecentlyDeleted)");
                deletedNode.Count = 0;
            }
            #endregion



            #region 添加各个节点

            // Order of insertion here sets the order shown under All Photos.
            tvRes.Nodes.Add(screenshotNode);
            tvRes.Nodes.Add(videoNode);
            tvRes.Nodes.Add(importNode);
            tvRes.Nodes.Add(hideNode);
            tvRes.Nodes.Add(deletedNode);
            if (similarPhotoNode != null)
            {
                tvRes.Nodes.Add(similarPhotoNode);
            }
            // The Albums category is only added when it holds at least one album, and it is
            // expanded straight away.
            if (albumsCategoryNode.Nodes.Count != 0)
            {
                albumsCategoryNode.PlusIconVisible = albumsCategoryNode.Nodes.Count != 0;
                tvRes.Nodes.Add(albumsCategoryNode);
                albumsCategoryNode.Expand();
            }
            #endregion
            #endregion

            // A pending IsClearFunction request is consumed once: it is reset and the
            // similar-photos node is selected. Otherwise the similar-photos guide may be
            // scheduled.
            if (TGConfig.IsClearFunction)
            {
                TGConfig.IsClearFunction = false;
                SetSimilarPhotoNode();
            }
            else
            {
                // Until the guide has been shown, a one-second timer opens it after the tree is
                // built; OpenGuideForm decides whether it is actually shown.
                if (!TGConfig.AppConfig.System.IsShowSimilarGuide)
                {
                    var time = new Timer() { Interval = 1000 };
                    time.Tick += OpenGuideForm;
                    time.Start();
                }
            }
        }

        /// <summary>
        /// Timer tick handler. It stops the sending timer first, so it runs only once. The guide
        /// dialog opens only if the All Photos node is selected at that moment, and the config flag
        /// is set so the timer is not scheduled on later loads. Any exception in the dialog code is
        /// swallowed.
        /// </summary>
        private void OpenGuideForm(object sender, EventArgs e)
        {
            (sender as Timer).Stop();
            this.SafeInvoke(new MethodInvoker(delegate
            {
                try
                {
                    if (tvRes.SelectedNode is AlbumNode && (tvRes.SelectedNode as AlbumNode).IsAllPhoto)
                    {
                        TGConfig.AppConfig.System.IsShowSimilarGuide = true;
                        Point point = Program.MainForm.Location;
                        Form dialog = new SimilarGuideForm();
                        // Places the dialog relative to the main form's top-left corner, offset by
                        // Global.Adjust(670) across and Global.Adjust(140) down.
                        dialog.Location = new Point(point.X + Global.Adjust(670), point.Y + Global.Adjust(140));
                        dialog.ShowDialog(Program.MainForm);
                    }
                }
                catch { }
            }));
        }

        #region 
        /// <summary>
        /// Restores the selection after a reload. It walks the top-level nodes and, for each
        /// category, its album children, and stops at the first match. If nothing matches, the
        /// first top-level node is selected and expanded when it has children.
        /// </summary>
        private void SetSelectedNode()
        {
            // Nodes that are neither CategoryNode nor AlbumNode are passed over.
            foreach (object node in tvRes.Nodes)
            {
                if (node is CategoryNode)
                {
                    CategoryNode categoryNode = node as CategoryNode;
                    if (SetSelectedNode(categoryNode))
                    {
                        break;
                    }
                    bool childSelected = false;
                    foreach (AlbumNode nodeChild in categoryNode.Nodes)
                    {
                        if (SetSelectedNode(nodeChild))
                        {
                            childSelected = true;
                            break;
                        }
                    }
                    if (childSelected)
                    {
                        break;
                    }
                }
                else if (node is AlbumNode)
                {
                    AlbumNode albumNode = node as AlbumNode;
                    if (SetSelectedNode(albumNode))
                    {
                        break;
                    }
                }
            }

            // Fallback used on first load, when nothing was selected before or the previously
            // selected album no longer exists.
            if (tvRes.Nodes.Count != 0 && tvRes.SelectedNode == null)
            {
                tvRes.SelectedNode = tvRes.Nodes[0];
                if (tvRes.SelectedNode.HasChildren)
                {
                    tvRes.SelectedNode.Expand();
                }
            }
        }

        /// <summary>
        /// Re-expands the category when nodeExpands says it was open, and selects it only when the
        /// last selection was a category of the same kind (selectedAlbum null). Expansion happens
        /// even when the method returns false.
        /// </summary>
        private bool SetSelectedNode(CategoryNode categoryNode)
        {
            if (nodeExpands[categoryNode.Category])
            {
                categoryNode.Expand();
            }
            // selectedCategory is an enum, so before any selection it holds the default value,
            // which may match a category node.
            if (selectedAlbum == null && selectedCategory == categoryNode.Category)
            {
                categoryNode.IsSelected = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the node whose album has the same Id as selectedAlbum. Any video-category node
        /// also matches a video-category selection whatever its Id. The parent is expanded so that
        /// the selected node is visible.
        /// </summary>
        private bool SetSelectedNode(AlbumNode albumNode)
        {
            // Placeholder nodes have no album and are never reselected; a category selection
            // (selectedAlbum null) matches no album node.
            if (selectedAlbum == null || albumNode.Album == null)
            {
                return false;
            }
            if (albumNode.Album.Id.Equals(selectedAlbum.Id) ||
                (albumNode.Album.Category == MediaFolderCategory.Video && selectedAlbum.Category == MediaFolderCategory.Video))
            {
                if (albumNode.ParentNode != null)
                {
                    albumNode.ParentNode.Expand();
                }
                albumNode.IsSelected = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Label-edit callback shared by every AlbumNode, used both for renames and for naming a
        /// new album. When it does not return early, it checks for duplicate names among siblings,
        /// prepares the Android directory, writes the title inside BeginEdit/EndEdit and saves with
        /// OnAlbumSave, passing the album as user state.
        /// </summary>
        private void OnAfterLabelEdit(IResNode resNode, GCustomTreeNodeLabelEditEventArgs e)
        {
            #region 修改相册名
            AlbumNode node = resNode as AlbumNode;
            // For top-level nodes, or parents that are not CategoryNode, this is null, and
            // AlbumNameExists then searches the whole tree.
            CategoryNode parentNode = node.ParentNode as CategoryNode;
            IPhotoAlbum album = node.Album;
            // Renamable albums are saved even when the label did not change; other albums return
            // early unless the label differs from the title.
            bool isRenamableAlbum = (album.Attributes & FolderAttributes.Renamable) == FolderAttributes.Renamable;
            // A null label means the edit was cancelled. For a renamable album the node's current
            // text is saved, which lets a newly created album keep its generated name.
            if (isRenamableAlbum && e.Label == null)
            {
                e.Label = node.Text;
            }
            if (string.IsNullOrEmpty(e.Label) || (!isRenamableAlbum && album.Title.Equals(e.Label)))
            {
                return;
            }

            //重复修改相册名的提示
            if (AlbumNameExists(parentNode, album, e.Label))
            {
                // On a duplicate the label is reverted to the node's text. A non-renamable album
                // stops here; a renamable one goes on and saves under its old text.
                MsgBox.ShowWarn(string.Format(ML.GetText("INF_AlbumExists", "Album [{0}] already exists, please rename it."), e.Label));
                e.Label = node.Text;
                if (!isRenamableAlbum)
                {
                    return;
                }
            }

            #region android修改文件名
            // On Android the album is a directory. The new path is formed by replacing the title
            // inside the current path, and any other directory already at that path is deleted
            // recursively before the rename is saved.
            if (!MainForm.CurrentIsIOS && album is IPhotoFolder)
            {
                // Example: Path "/sdcard/Pictures/Trips", title "Trips", label "Beach" gives
                // "/sdcard/Pictures/Beach". Replace substitutes every occurrence of the title in
                // the path, not just the last segment.
                string path = (album as IPhotoFolder).Path;
                path = path.Replace(album.Title, e.Label);
                if (path != (album as IPhotoFolder).Path && device.FileManager.Exists(path))
                {
                    device.FileManager.DeleteDirectory(path, true);
                }
            }
            #endregion

            // The title is changed inside BeginEdit/EndEdit before Save. OnAlbumSave receives this
            // album back as e.UserState.
            album.BeginEdit();
            album.Title = e.Label;
            album.EndEdit();
            album.Save(OnAlbumSave, album);
            #endregion
        }
        #endregion

        #region 新建相册
        /// <summary>
        /// Creates a uniquely named album and puts its node into edit mode. The name the user
        /// confirms is saved through OnAfterLabelEdit, and if photoPage is given, its photos are
        /// added in OnAlbumSave after that save.
        /// </summary>
        public void AddNewAlbum(PhotoPage photoPage = null)
        {
            if (device == null || device.PhotoManager == null)
            {
                return;
            }

            IPhotoAlbum album = null;
            string albumName = GetAlbumName();
            // Devices without the FavoritesFolder capability get a new APLib folder. The others
            // get a favorite folder under the library folder, and get none if there is no library
            // folder.
            if ((device.PhotoManager.Capacitabilities & MediaCapacitabilities.FavoritesFolder) != MediaCapacitabilities.FavoritesFolder)//android
            {
                album = device.PhotoManager.Folders.Add(albumName, MediaFolderCategory.APLib);
            }
            else
            {
                IPhotoFolder libaryFolder = device.PhotoManager.Folders.GetLibraryFolder();
                if (libaryFolder != null)
                {
                    album = device.PhotoManager.FavoriteFolders.Add(libaryFolder.Id, albumName);
                }
            }

            if (album == null)
            {
                System.Diagnostics.Trace.WriteLine("[PhotoMainPage] - AddNewAlbum fail...");
                return;
            }

            // Stored only after creation succeeds, so a failed create leaves the earlier pending
            // page untouched.
            this.photoPage = photoPage;
            AlbumNode node = new AlbumNode(album, OnAfterLabelEdit);
            // Android albums go at the end of the top level, and iOS albums go first inside the
            // Albums category. On any other platform the node is not added to the tree.
            switch (device.DeviceInfo.OSPlatform)
            {
                case MobilePlatformID.Android:
                    tvRes.Nodes.Add(node);
                    break;
                case MobilePlatformID.iOS:
                    albumsCategoryNode.Nodes.Insert(0, node);
                    break;
            }
            node.IsSelected = true;
            // Starts label editing, so that finishing the edit runs OnAfterLabelEdit and saves the
            // album.
            node.BeginEdit();
        }
        /// <summary>
        /// Save callback for both renames and new albums. The pending page is used once and
        /// cleared, so later renames add no photos.
        /// </summary>
        private void OnAlbumSave(object sender, SyncItemCompletedEventArgs e)
        {
            if (this.photoPage != null)
            {
                photoPage.AddPhotoToAlbum(device, e.UserState as IPhotoAlbum, false);
                photoPage = null;
            }
        }

        /// <summary>
        /// Returns the localized "New Album", or that text with the first free number appended.
        /// Example: if "New Album" and "New Album 1" both exist, the checks go "New Album", "New
        /// Album 1", "New Album 2", and the last is returned.
        /// </summary>
        private string GetAlbumName()
        {
            string albumName = ML.GetText("INF_NewAlbum", "New Album");
            // On Android null is passed, and on iOS null is also passed whenever the first
            // top-level node is not a CategoryNode. In those cases AlbumNameExists searches the
            // top level and the Albums category.
            CategoryNode categoryNode = device.DeviceInfo.OSPlatform == MobilePlatformID.Android ? null : tvRes.Nodes[0] as CategoryNode;
            int newValue = 1;
            while (AlbumNameExists(categoryNode, null, albumName))
            {
                albumName = string.Format(ML.GetText("INF_NewAlbum", "New Album") + " {0}", newValue);
                newValue += 1;
            }
            return albumName;
        }

        /// <summary>
        /// Tells whether a node other than album already uses albumName, comparing trimmed titles
        /// case-sensitively, so " Trips" and "Trips " clash. An empty name, or an empty category,
        /// never clashes. Nodes without an album, such as placeholders, are ignored.
        /// </summary>
        private bool AlbumNameExists(CategoryNode categoryNode, IPhotoAlbum album, string albumName)
        {
            if (string.IsNullOrEmpty(albumName))
            {
                return false;
            }
            if (categoryNode != null && categoryNode.Nodes.Count == 0)
            {
                return false;
            }
            // With a category, only its direct children are checked.
            if (categoryNode != null)//android modify photo album name
            {
                foreach (object nodeChild in categoryNode.Nodes)
                {
                    if (nodeChild is AlbumNode)
                    {
                        AlbumNode node = nodeChild as AlbumNode;
                        if (node.Album != null)
                        {
                            if (node.Album != album && node.Album.Title.Trim().Equals(albumName.Trim()))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else//ios modify photo album name
            {
                // Without a category, the top-level nodes are checked first.
                foreach (object nodeChild in tvRes.Nodes)
                {
                    if (nodeChild is AlbumNode)
                    {
                        AlbumNode node = nodeChild as AlbumNode;
                        if (node.Album != null)
                        {
                            if (node.Album != album && node.Album.Title.Trim().Equals(albumName.Trim()))
                            {
                                return true;
                            }
                        }
                    }
                }
                // Only the iOS tree has an Albums category (set in LoadiOSAlbum); Android albums
                // are all at the top level.
                if (albumsCategoryNode != null)
                foreach (object nodeChild in albumsCategoryNode.Nodes)
                {
                    if (nodeChild is AlbumNode)
                    {
                        AlbumNode node = nodeChild as AlbumNode;
                        if (node.Album != null)
                        {
                            if (node.Album != album && node.Album.Title.Trim().Equals(albumName.Trim()))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // No sibling or top-level album had a matching title.
            return false;
        }
        #endregion


        #region event
        /// <summary>
        /// Sets item visibility and enabled state each time the menu opens, from the current
        /// selection. Non-album nodes, placeholders and similar-photos nodes hide every item. On
        /// iOS a multi-album selection enables only the export-albums item. An empty-area click
        /// shows only New Album. In every other case the items are enabled by album attributes and
        /// the active page's photo count.
        /// </summary>
        private void mnuAlbum_Opening(object sender, CancelEventArgs e)
        {
            // Setting Visible false hides the strip rather than cancelling the Opening event.
            if (selectedNode == null)
            {
                mnuAlbum.Visible = false;
                return;
            }
            if (!(selectedNode is IAlbumNode) || (selectedNode as IAlbumNode).Album == null)
            {
                miExportSelectedAlbums.Enabled = false;
                miExportToDevice.Enabled = false;
                miExportToPC.Enabled = false;
                miDelete.Enabled = false;
                miRename.Enabled = false;
                mnuAlbum.Visible = false;
                return;
            }
            else if ((selectedNode as IAlbumNode).Album.Category == MediaFolderCategory.SimilarPhotos)
            {
                miExportSelectedAlbums.Enabled = false;
                miExportToDevice.Enabled = false;
                miExportToPC.Enabled = true;
                miDelete.Enabled = false;
                miRename.Enabled = false;
                mnuAlbum.Visible = false;
                return;
            }
            // Items hidden by an earlier opening are shown again before this opening's rules
            // apply.
            mnuAlbum.Visible = true;

            foreach (ToolStripItem c in mnuAlbum.Items)
            {
                c.Visible = true;
            }

            //Android is not applicable, hide the "export Album" button.
            List<GCustomTreeNode> nodes = new List<GCustomTreeNode>();
            // Only top-level nodes and their direct children are scanned. nodes collects the
            // selected children, and isSeleteNode records whether any top-level node is selected.
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.iOS)
            {
                bool isSeleteNode = false;
                // Example: two albums selected inside Albums and nothing at the top level give
                // nodes.Count 2 and isSeleteNode false, which is the multi-album export case
                // below.
                for (int i = 0; i < tvRes.Nodes.Count; i++)
                {
                    if (tvRes.Nodes[i].IsSelected)
                    {
                        isSeleteNode = true;
                    }
                    for (int j = 0; j < tvRes.Nodes[i].Nodes.Count; j++)
                    {
                        if (tvRes.Nodes[i].Nodes[j].IsSelected)
                        {
                            nodes.Add(tvRes.Nodes[i].Nodes[j]);
                        }
                    }
                }
                // Only the export-albums item stays enabled; New Album keeps whatever state it
                // had.
                if (nodes.Count > 1 && !isSeleteNode)//Select more than 1 album.
                {
                    miExportSelectedAlbums.Enabled = true;
                    miExportToDevice.Enabled = false;
                    miExportToPC.Enabled = false;
                    miDelete.Enabled = false;
                    miRename.Enabled = false;
                    return;
                }
                else if (nodes.Count > 0 & isSeleteNode)//选择了其它的节点时，选择多张或单张
                {
                    // Mixed selection of top-level nodes and albums: every per-album action is
                    // disabled.
                    miExportSelectedAlbums.Enabled = false;
                    miExportToDevice.Enabled = false;
                    miExportToPC.Enabled = false;
                    miDelete.Enabled = false;
                    miRename.Enabled = false;
                    return;
                }
                else if (isSeleteNode)//选择了其它的节点时，右击
                {
                    // Only top-level nodes are selected, which multi-album export does not handle.
                    miExportSelectedAlbums.Enabled = false;
                }
                else
                {
                    miExportSelectedAlbums.Enabled = true;
                }
            }
           
            //Select one album node.
            foreach (ToolStripItem item in mnuAlbum.Items)
            {
                // Every other item is reset to enabled and visible before the checks below narrow
                // them down.
                if (item.Name != this.miExportSelectedAlbums.Name)
                {
                    item.Enabled = true;
                    item.Visible = true;
                }
            }

            // With no selected children and no node under the mouse, only New Album stays visible.
            // On Android nodes is always empty, so this depends only on where the mouse is.
            if (nodes.Count == 0 && tvRes.GetNodeAt(this.PointToClient(GControl.MousePosition)) == null)
            {
                foreach (ToolStripItem item in mnuAlbum.Items)
                {
                    if (item != this.miNewAlbum)
                    {
                        item.Visible = false;
                    }
                }
                return;
            }

            // The "Export to" submenu is rebuilt on every opening, one entry per other usable
            // device, with the device kept in Tag for miAddToDevice_Click; the item is hidden when
            // there are none.
            List<IMobileDevice> exportPhotoDevices = OtherUsablePhotoDevices();
            miExportToDevice.Visible = exportPhotoDevices.Count != 0;
            if (exportPhotoDevices.Count != 0)
            {
                miExportToDevice.DropDownItems.Clear();
                foreach (IMobileDevice exportPhotoDevice in exportPhotoDevices)
                {
                    ToolStripMenuItem subItem = new ToolStripMenuItem(exportPhotoDevice.DeviceInfo.DisplayName);
                    subItem.Tag = exportPhotoDevice;
                    subItem.Click += miAddToDevice_Click;
                    miExportToDevice.DropDownItems.Add(subItem);
                }
            }


            #region 设置按键
            // Marks the selection as a video-category folder, which blocks export to another
            // device.
            bool isLoadNode = false;
            if (selectedNode is IAlbumNode)
            {
                IPhotoAlbum pa = (selectedNode as IAlbumNode).Album;
                if (pa != null && pa is IPhotoFolder)
                {
                    IPhotoFolder folder = pa as IPhotoFolder;
                    if (folder != null)
                    {
                        isLoadNode = folder.Category == MediaFolderCategory.Video;
                    }

                }
            }
            // Rename and Delete are both enabled by the Deletable attribute, and never for the All
            // Photos node.
            bool isRename = false;
            if (selectedNode is IAlbumNode && !(selectedNode as AlbumNode).IsAllPhoto && ((selectedNode as IAlbumNode).Album.Attributes & FolderAttributes.Deletable) == FolderAttributes.Deletable)
            {
                isRename = true;
            }
            else
            {
                isRename = false;
            }
            miRename.Enabled = miDelete.Enabled = isRename;
            miNewAlbum.Enabled = true;
            PhotoPage page = resPages.ActivePage as PhotoPage;
            // Export needs an active PhotoPage that currently holds at least one photo.
            miExportToPC.Enabled = page != null && page.PhotoCount != 0;
            miExportToDevice.Enabled = miExportToPC.Enabled && !isLoadNode;
            #endregion
        }

        /// <summary>
        /// Exports through the active album page; does nothing when no page is active or it is not
        /// a PhotoPage.
        /// </summary>
        private void ExportToPC()
        {
            if (resPages.ActivePage == null)
            {
                return;
            }
            PhotoPage photoPage = resPages.ActivePage as PhotoPage;
            if (photoPage != null)
            {
                photoPage.ExportToPC(true);
            }
        }

        /// <summary>
        /// Exports every selected second-level album to a folder the user picks. Photos are grouped
        /// by node text, so two selected albums with the same text are merged under one key.
        /// RegisterHelper.TryOperation is given the total count, and its out value caps how many
        /// photos are kept across all albums.
        /// </summary>
        private void ExportSelectedAlburms()
        {
            int count = 0;

            Dictionary<string, List<IPhoto>> exportPhotosDic = new Dictionary<string, List<IPhoto>>();
            List<IPhoto> exportPhotos = new List<IPhoto>();
            // Only direct children of top-level nodes are read, which matches the iOS layout where
            // albums sit under the Albums category.
            for (int i = 0; i < tvRes.Nodes.Count; i++)
            {
                for (int j = 0; j < tvRes.Nodes[i].Nodes.Count; j++)
                {
                    if (tvRes.Nodes[i].Nodes[j].IsSelected)
                    {
                        try
                        {
                            // Each album is collected on its own; a node that throws is logged and
                            // left out of both the dictionary and count.
                            exportPhotos = ((tvRes.Nodes[i].Nodes[j] as AlbumNode).ResPage as PhotoPage).GetExportPhotos(tvRes.Nodes[i].Nodes[j] as AlbumNode);
                            string nodeName = (tvRes.Nodes[i].Nodes[j] as AlbumNode).Text;
                            if (exportPhotosDic.ContainsKey(nodeName))
                            { 
                                exportPhotosDic[nodeName].AddRange(exportPhotos);
                            }
                            else
                            {
                                exportPhotosDic.Add(nodeName, exportPhotos);
                            }
                            
                            count += exportPhotos.Count;
                        }
                        catch(Exception ex) 
                        {
                            System.Diagnostics.Trace.WriteLine("<TG_photo> ExportSelectedAlburms error:" + ex.Message);
                            System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                        }
                    }
                }
            }

            var page = resPages.ActivePage as PhotoPage;
            int minValue;
            Dictionary<string, List<IPhoto>> newExportPhotosDic = new Dictionary<string, List<IPhoto>>();
            // When TryOperation returns false, newExportPhotosDic stays empty and nothing is
            // exported.
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), count, out minValue, this, device.Connection.DeviceInfo.OSPlatform, "Photos_ExportPC"))
            {
                // Example: minValue 5, album A with 3 photos, B with 4, C with 2: A keeps 3, B
                // keeps 2 and C gets an empty list.
                int index = 0;

                List<IPhoto> tempList = new List<IPhoto>();
                foreach (string key in exportPhotosDic.Keys)
                { 
                    tempList = new List<IPhoto>();
                    for (int vindex = 0; vindex < exportPhotosDic[key].Count; vindex++)
                    {
                        if (index >= minValue)
                        {
                            break;
                        }
                        tempList.Add(exportPhotosDic[key][vindex]);
                        index++;
                    }
                    // Every key is added even after the cap is reached, so albums past the limit
                    // get empty lists.
                    newExportPhotosDic.Add(key, tempList);
                }
            }
            if (newExportPhotosDic.Count == 0)
            {
                return;
            }
            // The dialog starts at the last export folder, and a new choice is saved back to the
            // config before the export runs.
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The export is dropped, with an info message, when Global.IsDicAccessControl
                    // rejects the chosen folder.
                    if (!Global.IsDicAccessControl(dialog.SelectedPath))
                    {
                        MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                        return;
                    }
                    string selectedPath = dialog.SelectedPath;
                    TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = selectedPath;
                    // The active page runs the export for all selected albums, not only its own.
                    page.DoExportAlburmListOnPC(TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory, newExportPhotosDic, true);
                }
            }
        }

        /// <summary>
        /// Handler of the per-device submenu entries built in mnuAlbum_Opening. The target device
        /// comes from the clicked item's Tag, and a failed transfer is traced and reported in an
        /// error box.
        /// </summary>
        private void miAddToDevice_Click(object sender, EventArgs e)
        {
            if (resPages.ActivePage == null)
            {
                return;
            }
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToOtherDevice0", "", MainForm.CurrentDevice);
            PhotoPage resPage = resPages.ActivePage as PhotoPage;
            if (resPage != null)
            {
                IMobileDevice exportPhotoDevice = (sender as ToolStripMenuItem).Tag as IMobileDevice;
                if (!resPage.AddPhotoToDevice(exportPhotoDevice, selectedNode))//transfer album
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("...........transfer album {0} to device {1} fail!", selectedNode.Text, exportPhotoDevice.DeviceInfo.DisplayName));
                    //Show tip dialog box.
                    MsgBox.ShowError(string.Format(WUL.Localization.ML.GetText("INF_ExportPhotoFailed", "Failed to export photo {0}"), exportPhotoDevice.DeviceInfo.DisplayName));
                }
            }
        }

        /// <summary>
        /// Deletes the selected album after confirmation. Its photos are deleted first while the UI
        /// keeps pumping messages. On Android the album is kept if any photo is left. Renamable
        /// albums have their node removed straight after Delete; the others are saved first and the
        /// node is removed from the save callback.
        /// </summary>
        private void miDelete_Click(object sender, EventArgs e)
        {
            if (selectedNode is IAlbumNode)
            {
                GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoDelete0", "", device);
                // iOS and Android get different confirmation texts, both showing the node's text.
                if (MsgBox.ShowQuestion(string.Format(MainForm.CurrentIsIOS ? ML.GetText("INF_DeleteiOSPhotoAlbum", "Deleting the album \"{0}\" also deletes its photos from the device. Continue?") : ML.GetText("INF_DeleteAndroidPhotoAlbum", "Delete the album \"{0}\" and its photos?"), selectedNode.Text)) == DialogResult.No)
                {
                    return;
                }

                PhotoPage page = resPages.ActivePage as PhotoPage;
                if (page.PhotoCount != 0)
                {
                    page.DeleteAllPhotos();
                    // DoEvents keeps the window responsive while waiting for page.PhotoDeleting to
                    // turn false.
                    while (page.PhotoDeleting)
                    {
                        Application.DoEvents();
                    }

                    // Android stops here if photos are left, so a partial deletion does not remove
                    // the album.
                    if (page.PhotoCount != 0 && !MainForm.CurrentIsIOS)
                    {
                        return;
                    }
                }
                // The wait cursor is cleared in SafeAlbumDelete, on both the renamable path and
                // the save path.
                UseWaitCursor = true;
                IPhotoAlbum photoAlbum = (selectedNode as IAlbumNode).Album;
                photoAlbum.Delete();
                // Renamable albums skip Save and lose their node straight away.
                if ((photoAlbum.Attributes & FolderAttributes.Renamable) == FolderAttributes.Renamable)
                {
                    SafeAlbumDelete();
                    return;
                }
                photoAlbum.Save(album_DeleteCompleted, null);
            }
        }

        /// <summary>
        /// Save callback of a deletion; it runs SafeAlbumDelete on the control's thread through
        /// Invoke.
        /// </summary>
        private void album_DeleteCompleted(object sender, SyncItemCompletedEventArgs e)
        {
            base.Invoke(new MethodInvoker(SafeAlbumDelete));
        }


        /// <summary>
        /// Removes the deleted album's node and disposes its page. The next sibling is selected, or
        /// else the previous one, or else the parent. A tree left empty triggers a full reload.
        /// </summary>
        private void SafeAlbumDelete()
        {
            UseWaitCursor = false;
            PhotoPage photoPage = (selectedNode as IAlbumNode).ResPage as PhotoPage;
            if (photoPage != null)
            {
                photoPage.Dispose();
            }
            // The neighbour is picked before Remove, since afterwards the node has no siblings to
            // look up.
            GCustomTreeNode nextNode = (selectedNode.NextNode != null) ? selectedNode.NextNode : selectedNode.PrevNode;
            if (nextNode == null)
            {
                nextNode = selectedNode.ParentNode;
            }
            tvRes.BeginUpdate();
            selectedNode.Remove();
            tvRes.EndUpdate();
            if (nextNode != null)
            {
                tvRes.SelectedNode = nextNode;
            }

            if (tvRes.Nodes.Count == 0)
            {
                LoadData();
            }
        }

        /// <summary>
        /// Starts label editing with the current text; the result is handled by OnAfterLabelEdit.
        /// </summary>
        private void miRename_Click(object sender, EventArgs e)
        {
            if (selectedNode != null)
            {
                selectedNode.BeginEdit(selectedNode.Text);
            }
        }

        private void miExportToPC_Click(object sender, EventArgs e)
        {
            ExportToPC();
        }

        private void miExportSelectedAlbums_Click(object sender, EventArgs e)
        {
            ExportSelectedAlburms();
        }

        private void miNewAlbum_Click(object sender, EventArgs e)
        {
            AddNewAlbum();
        }

        /// <summary>
        /// The Delete key runs the same path as the menu item. Enablement is recomputed here from
        /// the Deletable attribute, since the menu's Opening handler may not have run for this
        /// selection.
        /// </summary>
        private void tvRes_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                miDelete.Enabled = selectedNode is IAlbumNode && ((selectedNode as IAlbumNode).Album.Attributes & FolderAttributes.Deletable) == FolderAttributes.Deletable;
                if (miDelete.Enabled)
                {
                    miDelete_Click(miDelete, null);
                }
            }
        }

        /// <summary>
        /// Records the new selection so that SetSelectedNode can restore it after a reload.
        /// Selecting a category clears selectedAlbum, while selecting an album leaves
        /// selectedCategory unchanged.
        /// </summary>
        protected override void tvRes_SelectedNodeChanged(object sender, EventArgs e)
        {
            base.tvRes_SelectedNodeChanged(sender, e);
            if (selectedNode == null)
            {
                return;
            }
            if (selectedNode is ICategoryNode)
            {
                selectedAlbum = null;
                selectedCategory = (selectedNode as ICategoryNode).Category;
            }
            else
            {
                // Every node that is not an ICategoryNode is read as an IAlbumNode.
                selectedAlbum = (selectedNode as IAlbumNode).Album;
            }
        }

        /// <summary>
        /// A double-click on an album node starts a rename when the checks above allow it, through
        /// the same method as the Rename menu item.
        /// </summary>
        private void tvRes_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (selectedNode is IAlbumNode)
            {
                if ((selectedNode as IAlbumNode).Album == null)
                {
                    miRename.Enabled = false;
                }
                else
                {
                    miRename.Enabled = ((selectedNode as IAlbumNode).Album.Attributes & FolderAttributes.Editable) == FolderAttributes.Editable;
                    miRename.Enabled = (selectedNode as IAlbumNode).Album.Category != MediaFolderCategory.SimilarPhotos;
                }
            }
            else
            {
                miRename.Enabled = false;
            }
            if (miRename.Enabled)
            {
                miRename_Click(miRename, e);
            }
        }

        /// <summary>
        /// Stores the collapsed state per category for SetSelectedNode. Writing through the indexer
        /// adds categories that are missing from the initial table.
        /// </summary>
        private void tvRes_AfterCollapse(object sender, GCustomTreeViewEventArgs e)
        {
            if (!(e.Node is ICategoryNode))
            {
                return;
            }
            MediaFolderCategory category = (e.Node as ICategoryNode).Category;
            nodeExpands[category] = false;
        }

        /// <summary>
        /// Stores the expanded state per category; this is the counterpart of tvRes_AfterCollapse.
        /// </summary>
        private void tvRes_AfterExpand(object sender, GCustomTreeViewEventArgs e)
        {
            if (!(e.Node is ICategoryNode))
            {
                return;
            }
            MediaFolderCategory category = (e.Node as ICategoryNode).Category;
            nodeExpands[category] = true;
        }

        /// <summary>
        /// Drop onto a tree node. The target folder is the node's folder, or the library folder
        /// when the page is the root. Photo files from the drop are added to the node's page; any
        /// other drop copies the active page's selection into the target folder with
        /// AddPhotoToAlbum.
        /// </summary>
        private void tvRes_DragDrop(object sender, DragEventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToDevice0", "", device);
            ResNode node = tvRes.GetNodeAt(this.PointToClient(GControl.MousePosition)) as ResNode;
            if (node == null)
            {
                return;
            }
            PhotoPage photoPage = node.ResPage as PhotoPage;
            if (photoPage == null)
            {
                return;
            }
            IPhotoAlbum parentFolder = photoPage.GetResNodeFolder(node);
            // A root page stands for the whole library, so drops on it go to the library folder.
            if (photoPage.IsRootNode)
            {
                parentFolder = device.PhotoManager.Folders.GetLibraryFolder();
            }
            // Folders without the Writable attribute ignore the drop.
            if ((parentFolder.Attributes & FolderAttributes.Writable) != FolderAttributes.Writable)
            {
                return;
            }

            string[] files = photoPage.GetPhotoFiles((string[])e.Data.GetData(DataFormats.FileDrop));
            if (files.Length > 0)
            {
                photoPage.AddPhotoFiles(files, "Photos_AddFile");
            }
            else
            {
                // An internal drop takes its photos from the active page, which may differ from
                // the page of the node under the mouse.
                photoPage = resPages.ActivePage as PhotoPage;
                photoPage.AddPhotoToAlbum(photoPage.Device, parentFolder, false);
            }
        }

        /// <summary>
        /// Sets the drag effect. It starts at None, so every early return refuses the drop; only
        /// photo files, or DragData with no UserData aimed at a different folder, are allowed as
        /// Copy.
        /// </summary>
        private void tvRes_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;            
            ResNode node = tvRes.GetNodeAt(this.PointToClient(GControl.MousePosition)) as ResNode;
            if (node == null)
            {
                return;
            }
            var ResPages = resPages.ActivePage as PhotoPage;
            if (ResPages == null)
            {
                return;
            }
            if (ResPages.CurrentFolder == null && ResPages.CurrentFolder.Category != MediaFolderCategory.Photo || ResPages.CurrentFolder.Category != MediaFolderCategory.APLib)
            {
                return;
            }
            // Like tvRes_DragDrop, a root page maps to the library folder.
            IPhotoAlbum parentFolder = ResPages.GetResNodeFolder(node);
            if (ResPages.IsRootNode)
            {
                parentFolder = device.PhotoManager.Folders.GetLibraryFolder();
            }
            if ((parentFolder.Attributes & FolderAttributes.Writable) != FolderAttributes.Writable)
            {
                return;
            }
            //iphoto 5.1, all photos folder not allow modify.
            if (MainForm.CurrentIsIOS && parentFolder != null && parentFolder.Category == MediaFolderCategory.CameraRoll)
            {
                return;
            }

            // External photo files are accepted as soon as GetPhotoFiles finds any.
            if (ResPages.GetPhotoFiles((string[])e.Data.GetData(DataFormats.FileDrop)).Length > 0)
            {
                e.Effect = DragDropEffects.Copy;
                return;
            }
            // Dropping onto the folder the active page already shows does nothing.
            if (parentFolder == ResPages.CurrentFolder)
            {
                return;
            }
            // tvRes_DragStart puts the node into UserData, so an album dragged from this tree is
            // refused here.
            DragData d = e.Data.GetData(typeof(DragData).FullName) as DragData;
            e.Effect = (d != null && d.UserData == null) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Starts dragging an album out of the tree. The node's export photos and the node itself
        /// are kept in fields, and DragDropHelper calls OnExportToPc with the target directory when
        /// the drag ends.
        /// </summary>
        private void tvRes_DragStart(object sender, GControlEventArgs e)
        {
            ResNode node = tvRes.GetNodeAt(this.PointToClient(GControl.MousePosition)) as ResNode;
            if (node == null)
            {
                return;
            }
            var ResPages = resPages.ActivePage as PhotoPage;
            if (ResPages == null)
            {
                return;
            }
            exportPhotos = ResPages.GetExportPhotos(node);
            exportNode = node;

            // Albums with no exportable photos start no drag.
            if (exportPhotos.Count > 0)
            {
                DragData data = new DragData();
                data.UserData = node;
                data.DropCallBack = OnExportToPc;
                DragDropHelper.Instance.DoDragDrop(data);
            }
        }

        /// <summary>
        /// Drop callback from DragDropHelper. It exports the photos stored by tvRes_DragStart
        /// through the active page, and runs the export on the control's thread through SafeInvoke.
        /// </summary>
        private void OnExportToPc(string dir)
        {
            PhotoPage photoPage = resPages.ActivePage as PhotoPage;
            if (photoPage != null)
            {
                SafeInvoke(new MethodInvoker(delegate
                {
                    photoPage.AlbumDragToPC(dir, exportPhotos, exportNode);
                }));
            }
        }

        #endregion
        #region Similar Node

        /// <summary>
        /// Selects the similar-photos node, which is null when LoadiOSAlbum found no such folder.
        /// </summary>
        public void SetSimilarPhotoNode()
        {
            tvRes.SelectedNode = similarPhotoNode;
        }

        public AlbumNode SimiarPhotoNode
        {
            get { return similarPhotoNode; }
        }
        #endregion

        #region banner
        /// <summary>
        /// Reports the load outcome twice: once through SimpleDataCollectHelper with plain keys,
        /// and once through GACollectHelper with each key prefixed by the device platform string.
        /// Every count is computed again for the second report, so the folders are walked twice.
        /// </summary>
        private void CollectPhotoLoadCompleted(SyncCompletedEventArgs e)
        {
            SimpleDataCollectHelper.CollectExpData("PhotoDBLoad_Completed",
                SimpleDataCollectHelper.GetKeyValuePair("PhotoDBLoad_State", e.Status.ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("HasiCloudPhoto", this.HasiCloudPhoto().ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("CameraRoll_Count", this.GetAlbumPhotoCount(MediaFolderCategory.CameraRoll).ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("PhotoLibrary_Count", this.GetAlbumPhotoCount(MediaFolderCategory.APLib).ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("PhotoStream_Count", this.GetAlbumPhotoCount(MediaFolderCategory.PhotoStream).ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("PhotoShare_Count", this.GetAlbumPhotoCount(MediaFolderCategory.PhotoShare).ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("AlbumCount_Count", this.GetAlbumCount().ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("SystemAlbum_Count", this.GetSystemAlbumCount().ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("DeviceType", this.device.DeviceInfo.OSPlatform.ToString()));
            string devicePlatForm = GACollectHelper.GetDevicePlatform(this.device);
            Dictionary<string, string> propertyValues = new Dictionary<string, string>();
            propertyValues.Add(devicePlatForm + "PhotoDBLoad_State", e.Status.ToString());
            propertyValues.Add(devicePlatForm + "HasiCloudPhoto", this.HasiCloudPhoto().ToString());
            propertyValues.Add(devicePlatForm + "CameraRoll_Count", this.GetAlbumPhotoCount(MediaFolderCategory.CameraRoll).ToString());
            propertyValues.Add(devicePlatForm + "PhotoLibrary_Count", this.GetAlbumPhotoCount(MediaFolderCategory.APLib).ToString());
            propertyValues.Add(devicePlatForm + "PhotoStream_Count", this.GetAlbumPhotoCount(MediaFolderCategory.PhotoStream).ToString());
            propertyValues.Add(devicePlatForm + "PhotoShare_Count", this.GetAlbumPhotoCount(MediaFolderCategory.PhotoShare).ToString());
            propertyValues.Add(devicePlatForm + "AlbumCount_Count", this.GetAlbumCount().ToString());
            propertyValues.Add(devicePlatForm + "SystemAlbum_Count", this.GetSystemAlbumCount().ToString());
            GACollectHelper.CollectDataByThread(devicePlatForm + "Photo", propertyValues);
        }

        /// <summary>
        /// Sends a tracker event with the device's photo count, the summed size of the camera
        /// folder's items and the load time. A set isRefresh flag skips one event and is cleared,
        /// and exceptions are only traced.
        /// </summary>
        private void CollectLoadPhoto(SyncCompletedEventArgs e)
        {
            try
            {
                if (!isRefresh)
                {
                    int totalNumber = device.PhotoManager.PhotoCount;
                    long totalSize = 0;
                    // The cast truncates: 12.7 s is reported as 12.
                    int duration = (int)e.ElapsedTime.TotalSeconds;
                    // Only the camera folder's items are summed for Total_Size, while Total_Number
                    // is the count for the whole device.
                    foreach (IPhoto photo in device.PhotoManager.Folders.CameraFolder.Items)
                    {
                        totalSize += photo.Size;
                    }

                    //Sensors
                    Dictionary<string, object> dic = new Dictionary<string, object>
                    {
                        {"Total_Number", totalNumber},
                        {"Total_Size", totalSize},
                        {"Duration", duration}
                    };
                    IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Enter_Photos_Function", dic);
                }
                else
                {
                    isRefresh = false;
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("<TG_Photo><CollectLoadPhoto> load photo Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true as soon as any photo in any folder lacks the Local attribute. Android
        /// always gives false.
        /// </summary>
        private bool HasiCloudPhoto()
        {
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                return false;
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                foreach (IPhoto photo in folder.Items)
                {
                    if ((photo.Attributes & MediaAttributes.Local) != MediaAttributes.Local)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sums the item counts of every plain folder in the given category; favorite folders are
        /// not included.
        /// </summary>
        private int GetAlbumPhotoCount(MediaFolderCategory categoryType)
        {
            int count = 0;
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                if (folder.Category == categoryType)
                    count += folder.Items.Count;
            }
            return count;
        }

        /// <summary>
        /// Counts plain folders plus favorite folders, and adds favorites only when that collection
        /// is not null.
        /// </summary>
        private int GetAlbumCount()
        {
            int result = device.PhotoManager.Folders.Count;
            if (device.PhotoManager.FavoriteFolders != null)
                result += device.PhotoManager.FavoriteFolders.Count;
            return result;
        }

        /// <summary>
        /// Starts from the number of plain folders, then adds every favorite folder that is outside
        /// APLib or has the Unknown subclass. Android always reports 0.
        /// </summary>
        private int GetSystemAlbumCount()
        {
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                return 0;
            int result = device.PhotoManager.Folders.Count;
            foreach (IFavoriteFolder folder in device.PhotoManager.FavoriteFolders)
            {
                if (folder.Category != MediaFolderCategory.APLib || folder.SubClass == FavoriteSubClass.Unknown)
                    result++;
            }
            return result;
        }
        #endregion
    }
}
