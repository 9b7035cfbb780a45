/*
 * Drives the video section of a device resource page. Loading goes through MediaManager on
 * Apple-platform devices and VideoManager otherwise, and a shadow overlay is shown while it runs.
 * On completion the page rebuilds the category tree, restores the previous selection and records a
 * version marker. Later LoadMediaData calls compare against that marker to decide whether to
 * reload. When RepairForm reports a finished repair, the page reloads at once if visible;
 * otherwise it sets needReload so its next VisibleChanged reloads. The context menu and tree drag
 * gather the selected category's media and hand them to that node's VideoPage for export to a
 * folder, the miExportToiTunes target, or another connected device.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Management;
using WUL.Localization;
using WUL.Ctrls;
using IxtaDor.ToolBox.Repair;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.Util;

namespace IxtaDor.DeviceRes.Video
{
    public partial class VideoMainPage : ResMainPage
    {
        /// <summary>
        /// Snapshot of the selected node taken just before the tree is cleared, so the same
        /// category can be reselected by title after the rebuild.
        /// </summary>
        private VideoResNode curSelectedNode;
        /// <summary>
        /// Stays true until InitTreeNodes first runs. LoadData passes it as the force flag, so the
        /// first load always fetches data, and VisibleChanged ignores pending reloads before then.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Keeps OnLoadData from starting a second load or wait task. It is cleared only in the two
        /// completion handlers.
        /// </summary>
        private bool isLoading = false;
        private MainPage OwnerPage;
        /// <summary>
        /// Set when a repair finishes while the page is hidden; consumed by
        /// VideoMainPage_VisibleChanged or cleared by the Apple load path.
        /// </summary>
        private bool needReload = false;
        /// <summary>
        /// When true, CollectLoadVideo skips one tracking event and then resets the flag.
        /// </summary>
        public bool isRefresh = false;

        /// <summary>
        /// Reinitialised from the device after every tree build in InitTreeNodes.
        /// </summary>
        public MediaDeduplicationUtil MediaDeduplicateionUtil = new MediaDeduplicationUtil();

        /// <summary>
        /// RepairCompleted is static, so it holds a reference to this page. Removing this
        /// instance's handler before adding it keeps at most one subscription per instance, and the
        /// same pattern is used for VisibleChanged.
        /// </summary>
        public VideoMainPage(IMobileDevice device,MainPage OwnerPage)
            : base(device, PageType.Video)
        {
            this.InitializeComponent();

            this.tvRes.DragStart += new GControlEventHandler(tvRes_DragStart);

            
            this.OwnerPage = OwnerPage;
            IxtaDor.ToolBox.Repair.RepairForm.RepairCompleted -= RepairForm_RepairCompleted;
            IxtaDor.ToolBox.Repair.RepairForm.RepairCompleted += RepairForm_RepairCompleted;
            this.VisibleChanged -= VideoMainPage_VisibleChanged;
            this.VisibleChanged += VideoMainPage_VisibleChanged;
        }

        /// <summary>
        /// Runs a deferred reload only after the first load has happened and only when the page
        /// becomes visible. needReload is cleared first so the reload runs once.
        /// </summary>
        void VideoMainPage_VisibleChanged(object sender, EventArgs e)
        {
            if (needReload && !isFirstLoad && this.Visible)
            {
                needReload = false;
                Trace.WriteLine("<TG_Video>VideoMainPage_VisibleChanged: fix ios/ipod success, reload media data...");
                this.LoadMediaData(true);
            }
        }

        /// <summary>
        /// Reloads with force right away when visible. Otherwise it only records the need, so no
        /// load starts while the page is hidden.
        /// </summary>
        void RepairForm_RepairCompleted(object sender, EventArgs e)
        {
            Trace.WriteLine("<TG_Video> RepairForm_RepairCompleted: fix ios/ipod success, reload media data...   " + this.Visible);
            if (this.Visible)
            {
                LoadMediaData(true);
                return;
            }

            needReload = true;
        }

        /// <summary>
        /// On the first call isFirstLoad is true, so the load is forced. Later calls let the
        /// per-platform checks decide whether anything needs reloading.
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();
            this.LoadMediaData(isFirstLoad);
        }

        public void LoadMediaData(bool foce)
        {
            if (this.IsApplePlatform)
                this.LoadAppleMediadata(foce);
            else
                this.LoadAndriodMediadata(foce);
        }

        /// <summary>
        /// Chooses one of four outcomes. A forced call, or a manager that is neither Loading nor
        /// Loaded, starts a fresh load. A Loaded manager whose SyncVersion differs from
        /// OwnerPage.SyncVersion also starts a fresh load. A Loading manager gets a wait task
        /// instead of a second load. Otherwise the tree is built from existing data only on the
        /// first load. Example: not forced, Loaded, versions equal and isFirstLoad false means
        /// nothing happens.
        /// </summary>
        private void LoadAppleMediadata(bool foce)
        {
            // Any call through this path satisfies a pending repair reload, even when the checks
            // below decide not to load.
            needReload = false;
            if (foce || (device.MediaManager.SyncState != SyncState.Loading && device.MediaManager.SyncState != SyncState.Loaded))
            {
                this.OnLoadData();
            }
            else if (device.MediaManager.SyncState == SyncState.Loaded && device.MediaManager.SyncVersion != this.OwnerPage.SyncVersion)
            {
                this.OnLoadData();
            }
            else if (device.MediaManager.SyncState == SyncState.Loading)
            {
                this.OnLoadData(false);
            }
            else if (isFirstLoad)
            {
                this.InitTreeNodes();
            }
        }

        /// <summary>
        /// The Android path has no wait branch. If VideoManager is Loading and the call is not
        /// forced, nothing happens. When Loaded, VideoCount acts as the version marker that
        /// InitTreeNodes stored in SyncVersion. Example: 12 stored, 12 now means no reload; 13 now
        /// means reload.
        /// </summary>
        private void LoadAndriodMediadata(bool foce)
        {
            if (foce || (device.VideoManager.SyncState != SyncState.Loading && device.VideoManager.SyncState != SyncState.Loaded))
            {
                this.OnLoadData();
            }
            else if (device.VideoManager.SyncState == SyncState.Loaded)
            {
                if (device.VideoManager.VideoCount != this.SyncVersion)
                {
                    this.OnLoadData();
                }
            }
        }

        /// <summary>
        /// The overlay is shown before any checks. If a load is already running, nothing new
        /// starts, and the running load's completion handler hides it. With foceLoaddata false, the
        /// method waits for a load started elsewhere instead of starting one.
        /// </summary>
        private void OnLoadData(bool foceLoaddata=true)
        {
            this.ShowShadowWindow(true);
            if (this.device != null)
            {
                if (foceLoaddata && !this.isLoading)
                {
                    if (IsApplePlatform)
                    {
                        // task is a member, not a local, so the running load stays referenced
                        // after this method returns.
                        task = this.device.MediaManager.Load(OnLoadMedias);
                    }
                    else
                    {
                        task = device.VideoManager.Load(OnLoadMedias);
                    }

                    task.ProgressChanged += task_ProgressChanged;
                    // Set only after the load has been started and its progress hooked, so a
                    // throwing Load leaves the flag clear.
                    this.isLoading = true;
                }
                else if (!this.isLoading)
                {
                    this.isLoading = true;
                    // The worker runs WaitMediaManagerLoadFinished. The completion handler then
                    // rebuilds the tree from the data that the other load produced.
                    AsyncTask task = new AsyncTask(this.WaitMediaManagerLoadFinished, null, this.WaitMediaManagerLoadCompleted);
                    task.ProgressChanged += task_ProgressChanged;
                    task.Start();
                }

            }
        }
        
        /// <summary>
        /// Blocks a background thread, polling MediaManager every 100 ms until it leaves the
        /// Loading state. It is only reached from the Apple path's Loading branch.
        /// </summary>
        bool WaitMediaManagerLoadFinished(AsyncTask sender, object userState)
        {
            while (this.device.MediaManager.SyncState == ZALRELIN.Device.SyncState.Loading)
                System.Threading.Thread.Sleep(100);

            return true;
        }

        /// <summary>
        /// Marshals to the UI thread, since the tree and overlay are controls. isLoading is cleared
        /// only after the tree has been rebuilt.
        /// </summary>
        void WaitMediaManagerLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(() =>
            {
                this.ShowShadowWindow(false);
                this.InitTreeNodes();
                this.isLoading = false;
            });
        }

        /// <summary>
        /// The load callback may arrive off the UI thread, so the real handling is forwarded
        /// through SafeInvoke.
        /// </summary>
        void OnLoadMedias(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new SyncCompletedHandler(SafeOnLoadMedias), sender, e);
        }

        /// <summary>
        /// The overlay and isLoading are cleared first, so the page is usable even when a fix
        /// dialog is shown.
        /// </summary>
        public void SafeOnLoadMedias(object sender, SyncCompletedEventArgs e)
        {
            this.ShowShadowWindow(false);
            this.isLoading = false;
            Trace.WriteLine(string.Format("<TG_Video_Main> load result: {0}, ErrorCode: {1}", e.Result, e.ErrorCode));
            // Any result other than NoNeedFixing means the fix dialog took over. The method
            // returns here, without rebuilding the tree or recording tracking data.
            if (DeviceManagerUtil.ShowFixiPodDialog(e, this.device,null,true) != DeviceManagerUtil.FixDialogResult.NoNeedFixing)
                return;
            // Both platforms compare against AndroidAPIErrors.NoError. On error, the tree is left
            // as it was and the per-device error flag is set.
            if (e.ErrorCode != AndroidAPIErrors.NoError)
            {
                DeviceManagerUtil.IsDBorCDBError(e, this.device);
                this.IsDBorCDBError = true;
            }
            else
            {
                this.IsDBorCDBError = false;
                this.InitTreeNodes();
            }

			// Tracking runs for both success and error results, but not when the fix dialog
			// returned early.
			Dictionary<string, string> parameters = new Dictionary<string,string>();
			parameters.Add("Transfer_MediaLoad", e.Result.ToString());
			GACollectHelper.CollectDataByThread("Do_Transfer", parameters);
            CollectLoadVideo(e);
        }

        /// <summary>
        /// Records the version marker that the next LoadMediaData call compares against:
        /// MediaManager.SyncVersion on OwnerPage for Apple devices, and VideoCount on this page
        /// otherwise.
        /// </summary>
        private void InitTreeNodes()
        {
            isFirstLoad = false;
            if (this.IsApplePlatform)
            {
                this.OwnerPage.SyncVersion = device.MediaManager.SyncVersion;
            }
            else
            {
                this.SyncVersion = device.VideoManager.VideoCount;
            }
            
            this.CreateFixedTreeNodes();
            MediaDeduplicateionUtil.InitExistsMedias(this.device);
        }
        
        /// <summary>
        /// The whole rebuild sits between BeginUpdate and EndUpdate. Pages are cleared along with
        /// the nodes, so each new node starts without a stale page.
        /// </summary>
        private void CreateFixedTreeNodes()
        {
            this.tvRes.BeginUpdate();
            try
            {
                // Must be captured before Nodes.Clear, which detaches the old selection.
                curSelectedNode = tvRes.SelectedNode as VideoResNode;

                tvRes.Nodes.Clear();
                // Release Loacl vidoe page static memory 
                ReleaseAllVideoPage();

                //load fixed node
                DoLoadFixedCategroyPlaylist();
            }
            finally
            {

                // Runs in finally, so selection restore and EndUpdate happen even if building the
                // nodes throws. Nodes are matched by Text, and the old node's View is carried
                // over. If no node matches, nothing is selected; if nothing was selected before,
                // the first node is selected.
                if (curSelectedNode != null)
                {
                    VideoResNode findNode = null;
                    foreach (VideoResNode node in tvRes.Nodes)
                    {
                        if (node.Text == curSelectedNode.Text)
                        {
                           findNode = node;
                            break;
                        }
                    }

                    if (findNode != null)
                    {
                        findNode.View = curSelectedNode.View;
                        findNode.IsSelected = true;
                    }
                }
                else
                    this.tvRes.FirstNode.IsSelected = true;
                this.tvRes.EndUpdate();
            }
        }
        #region LoadFixedData
        /// <summary>
        /// Linear search of MediaManager.Categories that returns the first category of the given
        /// type. category is null when the method returns false.
        /// </summary>
        private bool CheckCategorieTypeExist(MediaCategoryType mediaCategoryType, out IMediaCategory category)
        {
            bool isExist = false;
            category = null;
            foreach (IMediaCategory ic in device.MediaManager.Categories)
            {
                if (ic.CategoryType == mediaCategoryType)
                {
                    category = ic;
                    isExist = true;
                    break;
                }
            }
            return isExist;
        }

        /// <summary>
        /// Builds the tree nodes in a fixed order: Movies, PhotoVideos, MusicVideos, HomeVideos,
        /// TVShows, Video and Podcasts. Each node appears only if the device reports that category,
        /// except PhotoVideos, which is always added on non-Apple devices and takes a localized
        /// title instead of the category title.
        /// </summary>
        private void DoLoadFixedCategroyPlaylist()
        {
            IMediaCategory category = null;
            if (CheckCategorieTypeExist(MediaCategoryType.Movies, out category))
            {
                VideoResNode node_Movies = new VideoResNode(this, category.Title, "imgSmallMovieIcon", MediaCategoryType.Movies);
                this.tvRes.Nodes.Add(node_Movies);
            }

            if (!IsApplePlatform)
            {
               VideoResNode node_PhotoVideos = new VideoResNode(this, ML.GetText("INF_PhotoVideos", "Photo Videos"), "imgSmallPhotoCamaraIcon", MediaCategoryType.PhotoVideos);
               this.tvRes.Nodes.Add(node_PhotoVideos);
            }

            if (CheckCategorieTypeExist(MediaCategoryType.MusicVideos, out category))
            {
                VideoResNode node_MusicVideos = new VideoResNode(this, category.Title, "imgSmallMusicVideoIcon", MediaCategoryType.MusicVideos);
                this.tvRes.Nodes.Add(node_MusicVideos);
            }

            if (CheckCategorieTypeExist(MediaCategoryType.HomeVideos, out category))
            {
                VideoResNode node_HomeVideos = new VideoResNode(this, category.Title, "imgSmallHomeVideoIcon", MediaCategoryType.HomeVideos);
                this.tvRes.Nodes.Add(node_HomeVideos);
            }

            if (CheckCategorieTypeExist(MediaCategoryType.TVShows, out category))
            {
                VideoResNode node_TVShows = new VideoResNode(this, category.Title, "imgSmallTvShowIcon", MediaCategoryType.TVShows);
                this.tvRes.Nodes.Add(node_TVShows);
            }

            // Example: OS major version 11 with a non-Android platform shows the Video node if the
            // category exists; version 12 does not.
            if (device.Connection.DeviceInfo.OSVersion.Major <= 11 && device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Android
                && CheckCategorieTypeExist(MediaCategoryType.Video, out category))
            {
                VideoResNode node_iTunesU = new VideoResNode(this, category.Title, "imgSmalliTunesUIcon", MediaCategoryType.Video);
                this.tvRes.Nodes.Add(node_iTunesU);
            }
			
            if (CheckCategorieTypeExist(MediaCategoryType.Podcasts, out category))
            {
                VideoResNode node_Unknow = new VideoResNode(this, category.Title, "imgSmallPodCastIcon", MediaCategoryType.Podcasts);
                this.tvRes.Nodes.Add(node_Unknow);
            }

        }
        #endregion

        /// <summary>
        /// Dropping all pages lets the rebuilt nodes create fresh pages rather than reuse pages
        /// tied to old nodes.
        /// </summary>
        private void ReleaseAllVideoPage()
        {
            resPages.Pages.Clear();
        }

        private List<VideoPage> GetAllPages()
        {
            List<VideoPage> tmp = new List<VideoPage>();
            foreach (VideoPage page in resPages.Pages)
            {
                if (page != null)
                {
                    tmp.Add(page);
                    break;
                }
            }

            return tmp;
        }

        /// <summary>
        /// The flag is stored per device in a dictionary shared through DeviceManagerUtil. The
        /// setter removes any existing key before Add, because Add throws on a duplicate key.
        /// </summary>
        public bool IsDBorCDBError
        {
            get
            {
                return DeviceManagerUtil.isDBorCDBErrorForDevice(device);
            }
            set
            {
                if (DeviceManagerUtil.DBorCDBErrorForDeviceDict.ContainsKey(device))
                    DeviceManagerUtil.DBorCDBErrorForDeviceDict.Remove(device);
                DeviceManagerUtil.DBorCDBErrorForDeviceDict.Add(device, value);
            }

        }

        /// <summary>
        /// Only iPhoneOS and AudibleOS count as Apple here. Every other platform takes the
        /// VideoManager path.
        /// </summary>
        public bool IsApplePlatform
        {
            get
            {
                return device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iPhoneOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.AudibleOS;
            }
        }

        /// <summary>
        /// The menu is rebuilt on every opening. Cancelling when it ends up empty keeps an empty
        /// strip from showing, which happens when rightMenuClickObj is null.
        /// </summary>
        private void mainMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            AddToDeviceSubItem(mainMenu.Items);

            if (this.mainMenu.Items.Count == 0)
            {
                e.Cancel = true;
            }
        }

        private bool selectPodcastsNode{
            get{
                return (tvRes.SelectedNode as VideoResNode).MediaCategoryType == MediaCategoryType.Podcasts;
            }
        }

        /// <summary>
        /// Clears the collection, then adds the PC and miExportToiTunes items. The device submenu
        /// is added only when more than one device is connected. The foreach variable device
        /// shadows the field, so this.device is used to exclude the source device. Example: three
        /// devices, one of them unsupported, gives a submenu with one entry.
        /// </summary>
        private void AddToDeviceSubItem(ToolStripItemCollection dropDownItems)
        {
            dropDownItems.Clear();
            if (rightMenuClickObj == null)
            {
                return;
            }

            // When Global.hasBeyond1015System is set, the miExportToiTunes item is still added to
            // the menu but hidden.
            if (Global.hasBeyond1015System)
            {
                miExportToiTunes.Visible=false;
            }

            dropDownItems.AddRange(new ToolStripItem[] { miExportToPc, miExportToiTunes });

            //device
            ToolStripSeparator exportDeviceSeparator = null;
            int addItemCount = 0;
            if (ZALRELIN.Device.Management.DeviceManager.Devices.Count > 1)
            {
                exportDeviceSeparator = new ToolStripSeparator();
                dropDownItems.Add(exportDeviceSeparator);

                dropDownItems.Add(this.miExportToDevice);
                this.miExportToDevice.DropDownItems.Clear();
                foreach (IMobileDevice device in ZALRELIN.Device.Management.DeviceManager.Devices)
                {
                    // Targets must be another device with a platform that ConnectionFilter
                    // supports and that is not MobilePlatformID.Common.
                    if (this.device != device && ZALRELIN.Device.Management.ConnectionFilter.IsSupportPlatform(device.Connection.DeviceInfo.OSPlatform)
                        && device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Common)
                    {
                        ToolStripItem item = Global.addItemToItems(this.miExportToDevice.DropDownItems, device.DeviceInfo.DisplayName, new EventHandler(OnExportToDevice));
                        item.Tag = device;
                        addItemCount++;
                    }
                }

                if (addItemCount > 0 && exportDeviceSeparator != null)
                    exportDeviceSeparator.Visible = addItemCount > 0;
            }
        }


        /// <summary>
        /// The target device comes from the Tag set when the submenu entry was created; items
        /// without an IMobileDevice tag are ignored.
        /// </summary>
        private void OnExportToDevice(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item != null)
            {
                IMobileDevice desDevice = item.Tag as IMobileDevice;
                if(desDevice!=null)
                ExportToDevice(desDevice);
            }
        }

        /// <summary>
        /// Steps in order: pick a folder (starting from the last one used), record the event, check
        /// folder access, remember the folder, collect the selected category's media with their
        /// total size, check free space, then export.
        /// </summary>
        private void miExportToPc_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportMoviesDiretory;
                dlg.Description = ML.GetText("INF_ExportTitle", "Please select a folder:");

                if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {

                    GACollectHelper.CollectDataByPlatfrom("Movie", "MovieExportToPC", null, this.device);

                    if (!Global.IsDicAccessControl(dlg.SelectedPath))
                    {
                        MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                        return ;
                    }
 
                    // The chosen folder is saved as the new default before the selected node is
                    // checked, so it is kept even when nothing is exported.
                    TGConfig.AppConfig.WorkingDirectory.ExportMoviesDiretory = dlg.SelectedPath;
                    long filesLength = 0;
                    VideoResNode node = tvRes.SelectedNode as  VideoResNode;
                    if (node == null)
                        return;
                    List<IPlayableMedia> exportMedias = GetExportMedias(ref filesLength, node);

                    // The space check uses the summed media sizes from GetExportMedias. The export
                    // happens only when at least one media matched.
                    if (Global.IsDriveAvailable(dlg.SelectedPath, filesLength))
                    {
                        if (exportMedias.Count > 0)
                        {
                            (node.ResPage as VideoPage).ExportMediaToPC(this, exportMedias, TGConfig.AppConfig.WorkingDirectory.ExportMoviesDiretory, true);
                        }
                    }
                    else
                    {
                        MsgBox.ShowInfo(ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
                    }
                }
            }
        }
    
        /// <summary>
        /// filesLength is added to, not reset, so callers pass 0. On Apple devices a media must
        /// have its uppercased extension in Global.videoSpliter and match the node's category. On
        /// other devices every item in every folder with the matching category is taken. Example:
        /// two matching movies of 700 and 300 bytes give filesLength 1000.
        /// </summary>
        private List<IPlayableMedia> GetExportMedias(ref long filesLength, VideoResNode node)
        {
            List<IPlayableMedia> exportMedias = new List<IPlayableMedia>();

            if (this.IsApplePlatform)
            {
                foreach (IPlayableMedia media in this.device.MediaManager.Medias)
                {
                    if (!Global.videoSpliter.Contains(media.Extension.ToUpper()))
                        continue;
                    if (media.Category != node.MediaCategoryType)
                        continue;
                    exportMedias.Add(media);
                    filesLength += media.Size;
                }
            }
            else
            {
                foreach (IVideoFolder folder in this.device.VideoManager.Folders)
                {
                    foreach (IVideo media in folder.Items)
                    {
                        if (media.Category != node.MediaCategoryType)
                            continue;
                        exportMedias.Add(media);
                        filesLength += media.Size;
                    }

                }
            }

            return exportMedias;
        }

        private void miExportToiTunes_Click(object sender, EventArgs e)
        {
            VideoResNode node = tvRes.SelectedNode as VideoResNode;
            
            // With Global.hasBeyond1015System set, the click only writes a trace line naming the
            // target and exports nothing.
            if(Global.hasBeyond1015System)
            {
                Trace.WriteLine(selectPodcastsNode?"Export to Podcasts":"Export to TV");
                return;
            }
            
            if (node == null)
                return;
            GACollectHelper.CollectDataByPlatfrom("Movie", "MovieToiTunes", null, this.device);
            List<IExportItem> exportItems = new List<IExportItem>();
            if (this.IsApplePlatform)
            {
                foreach (IPlayableMedia media in this.device.MediaManager.Medias)
                {
                    if(!Global.videoSpliter.Contains(media.Extension.ToUpper()))
                        continue;
                    if (media.Category != node.MediaCategoryType)
                        continue;
                    MediaExportItem exportItem = new MediaExportItem(media);
                    exportItems.Add(exportItem);
                }
            }
            else
            {
                foreach (IVideoFolder folder in this.device.VideoManager.Folders)
                {
                    foreach (IVideo media in folder.Items)
                    {
                        if (media.Category != node.MediaCategoryType)
                            continue;
                        MediaExportItem exportItem = new MediaExportItem(media);
                        exportItems.Add(exportItem);
                    }

                }

            }
            // The miExportToiTunes export only goes ahead when CheckiTunesIsRight passes, and that
            // check runs after the item list is built.
            if(!CheckiTunesIsRight())
                return;
            
            (node.ResPage as VideoPage).ExportMediaToItuns(device, exportItems, true);
        }
    
        /// <summary>
        /// Expects the item's Tag to be a Dictionary&lt;object, int&gt;, and stores the item's
        /// TrackId under the exported media's Id.
        /// </summary>
        void exportItem_Complete(object sender, EventArgs e)
        {
           MediaExportItem exportItem = sender as MediaExportItem;
           if (exportItem != null)
           {
               Dictionary<object, int> exportResult = exportItem.Tag as Dictionary<object, int>;
               exportResult[exportItem.Media.Id] = exportItem.TrackId;
           }
        }

        /// <summary>
        /// Uses the same filters as GetExportMedias. Contains additionally skips a media object
        /// already collected, so an object reachable twice, for example from two folders, is
        /// exported once.
        /// </summary>
        private void ExportToDevice(IMobileDevice desDevice)
        {
            VideoResNode node = tvRes.SelectedNode as VideoResNode;
            if (node == null)
                return;
            GACollectHelper.CollectDataByPlatfrom("Movie", "MovieExportToDevice", null, this.device);
            List<IPlayableMedia> exportMedias = new List<IPlayableMedia>();
            if (this.IsApplePlatform)
            {
                foreach (IPlayableMedia media in this.device.MediaManager.Medias)
                {
                    if (!Global.videoSpliter.Contains(media.Extension.ToUpper()))
                        continue;
                    if (media.Category != node.MediaCategoryType)
                        continue;
                    if (exportMedias.Contains(media))
                        continue;
                    exportMedias.Add(media);
                }
            }
            else
            {
                foreach (IVideoFolder folder in this.device.VideoManager.Folders)
                {
                    foreach (IVideo media in folder.Items)
                    {
                        if (media.Category != node.MediaCategoryType)
                            continue;
                        if (exportMedias.Contains(media))
                            continue;
                        exportMedias.Add(media);
                    }

                }
            }
            if (exportMedias.Count > 0)
            {
                (node.ResPage as VideoPage).ExportMediaToOtherDevice(device, desDevice, exportMedias, String.Empty);
            }
        }

        /// <summary>
        /// A drag starts only when the selected category has media to export. The actual export
        /// happens in OnExportToPc once a drop location is known.
        /// </summary>
        void tvRes_DragStart(object sender, GControlEventArgs e)
        {
            long filesLength = 0;
            VideoResNode node = tvRes.SelectedNode as VideoResNode;
            if (node == null)
                return;
            List<IPlayableMedia> exportMedias = GetExportMedias(ref filesLength, node);

            if (exportMedias.Count > 0)
            {
                DragData dragData = new DragData();
                dragData.DropCallBack = new DragDropCallBack(this.OnExportToPc);
                DragDropHelper.Instance.DoDragDrop(dragData);
            }

        }

        /// <summary>
        /// Runs on the UI thread and rereads the selected node and its media at drop time. Access
        /// is checked on the drop path's parent directory, while free space is checked on the drop
        /// path itself. Example: dropping on folder X with the Movies node selected exports into
        /// X/Movies, creating that subfolder if needed.
        /// </summary>
        private void OnExportToPc(string exportPath)
        {
            this.SafeInvoke(() =>
                {
                    long filesLength = 0;
                    VideoResNode node = tvRes.SelectedNode as VideoResNode;
                    if (node == null)
                        return;
                    List<IPlayableMedia> exportMedias = GetExportMedias(ref filesLength, node);
                    if (exportMedias.Count > 0)
                    {

                        GACollectHelper.CollectDataByPlatfrom("Movie", "MovieExportToPC", null, this.device);
                        if (!Global.IsDicAccessControl(Path.GetDirectoryName(exportPath)))
                        {
                            MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                            return ;
                        }
                        if (Global.IsDriveAvailable(exportPath, filesLength))
                        {
                            if (exportMedias.Count > 0)
                            {
                                exportPath = Path.Combine(exportPath, node.Text);
                                if (!Directory.Exists(exportPath))
                                {
                                    Directory.CreateDirectory(exportPath);
                                }
                                (node.ResPage as VideoPage).ExportMediaToPC(this, exportMedias, exportPath, true);
                            }
                        }
                        else
                        {
                            MsgBox.ShowInfo(ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
                        }
                    }
                });
            
        }

        /// <summary>
        /// Reapplies localized texts to the three menu items, which are not rebuilt when the
        /// language changes.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            this.miExportToPc.Text = ML.GetText("INF_miExportToPc",
                                                     "Export to Pc");
            this.miExportToiTunes.Text = ML.GetText(
                "INF_miExportToiTunes", "Export to iTunes");
            this.miExportToDevice.Text = ML.GetText(
                "INF_miExportToDevice", "Export to Device");
        }

        /// <summary>
        /// Sends one tracking event per load unless isRefresh is set. On Apple devices only
        /// Movies-category media are counted; on other devices every video in every folder is
        /// counted.
        /// </summary>
        private void CollectLoadVideo(SyncCompletedEventArgs e)
        {
            if (!isRefresh)
            {
                int totalCount = 0;
                long totalSize = 0;

                // The cast truncates, so 12.8 seconds is reported as 12.
                int duration = (int)e.ElapsedTime.TotalSeconds;

                if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iPhoneOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.AudibleOS)
                {
                    foreach (IPlayableMedia media in device.MediaManager.Medias)
                    {
                        if (media.Category == MediaCategoryType.Movies)
                        {
                            totalCount++;
                            totalSize += media.Size;
                        }
                    }
                }
                else
                {
                    foreach (IVideoFolder folder in device.VideoManager.Folders)
                    {
                        foreach (IVideo video in folder.Items)
                        {
                            totalCount++;
                            totalSize += video.Size;
                        }
                    }
                }

                Dictionary<string, object> properties = new Dictionary<string, object>() { { "Total_Number", totalCount }, { "Total_Size", totalSize }, { "Duration", duration } };
                SensorsHelper.TrackerEvent("FoneM_Enter_Videos_Function", properties);
            }
            else
            {
                // Skips tracking for this one load and clears the flag, so the next load is
                // tracked again.
                isRefresh = false;//默认一次有效
            }
        }
    }
}
