/*
 * Shows a connected device's music categories and playlists as nodes in the resource tree, and
 * offers context-menu actions to create, rename, delete and export them. LoadData and the repair
 * or upload events go through LoadMediaData, which picks a platform rule: start a full device
 * load, wait for a sync already running, or only rebuild the nodes. A full load runs OnLoadMusics,
 * then the playlist load, then DoLoadPlaylists, which calls CreatePlaylistNodes; callbacks reach
 * the tree through SafeInvoke. The fields isLoading, isFirstLoad, needReload and
 * playlistSyncVersion carry state between these steps, and IsApplePlatform decides whether
 * MediaManager or MusicManager supplies the data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using System.Drawing;

using System.Linq;
using System.Diagnostics;

using WUL.Common;
using WUL.Ctrls;
using WUL.Localization;

using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using IxtaDor.DeviceRes.MediaCommon;
using System.IO;


namespace IxtaDor.DeviceRes.Music
{
    public partial class MusicMainPage : ResMainPage
    {
        /// <summary>
        /// Selection saved before a rebuild. Because the node objects are discarded, only its Text
        /// and View carry over to the node that matches it afterwards.
        /// </summary>
        private MusicResNode curSelectedNode;
        /// <summary>
        /// Stays true until CreatePlaylistNodes first runs. LoadData passes it as the force flag,
        /// so the first load always reloads the device data, and MusicMainPage_VisibleChanged
        /// ignores deferred reloads until then.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Keeps OnLoadData from starting a second load or wait task. It is set when one starts and
        /// cleared in DoLoadPlaylists or WaitMediaManagerLoadCompleted.
        /// </summary>
        private bool isLoading;
        private MainPage OwnerPage;
        /// <summary>
        /// Playlist state at the last rebuild: Playlists.SyncVersion when IsApplePlatform,
        /// Playlists.Count otherwise. When the device's value differs, the load methods rebuild the
        /// nodes without reloading the media.
        /// </summary>
        private int playlistSyncVersion = 0;
        /// <summary>
        /// Set when a repair or upload completes while the page is hidden, so the forced reload
        /// waits until the page is shown again.
        /// </summary>
        private bool needReload;
        /// <summary>
        /// Filled by InitExistsMedias with the categories listed in the tree, after every rebuild
        /// that follows a load or the first visit.
        /// </summary>
        public MediaDeduplicationUtil MediaDeduplicateionUtil = new MediaDeduplicationUtil();

        /// <summary>
        /// When true, CollectLoadMusic skips its tracking event for one load and then resets the
        /// flag.
        /// </summary>
        public bool isRefresh;
        public MusicMainPage(ZALRELIN.Device.IMobileDevice device, MainPage OwnerPage)
            : base(device, PageType.Music)
        {
            // The designer code builds mainMenu and its items here, so the tree can only be given
            // the menu after this call.
            this.InitializeComponent();
            this.tvRes.ContextMenuStrip = this.mainMenu;
            this.tvRes.KeyDown += new KeyEventHandler(tvRes_KeyDown);
            this.OwnerPage = OwnerPage;
            // The events are static and shared by every page. Removing this instance's handler
            // before adding it leaves exactly one registration of it.
            IxtaDor.ToolBox.Repair.RepairForm.RepairCompleted -= new EventHandler(RepairForm_RepairCompleted);
            IxtaDor.ToolBox.Repair.RepairForm.RepairCompleted += new EventHandler(RepairForm_RepairCompleted);

            this.VisibleChanged -= new EventHandler(MusicMainPage_VisibleChanged);
            this.VisibleChanged += new EventHandler(MusicMainPage_VisibleChanged);

            // Ringtone uploads reuse the repair handler, so a finished upload causes the same
            // immediate or deferred forced reload.
            IxtaDor.ToolBox.RingtoneMaker.RingtoneMakerForm.UploadCompleted -= new EventHandler(RepairForm_RepairCompleted);
            IxtaDor.ToolBox.RingtoneMaker.RingtoneMakerForm.UploadCompleted += new EventHandler(RepairForm_RepairCompleted);
        }

        /// <summary>
        /// Runs the reload that RepairForm_RepairCompleted deferred, once the page becomes visible.
        /// Before the first load it does nothing, because LoadData will force a load anyway.
        /// </summary>
        private void MusicMainPage_VisibleChanged(object sender, EventArgs e)
        {
            if (this.needReload && !this.isFirstLoad && this.Visible)
            {
                this.needReload = false;
                System.Diagnostics.Trace.WriteLine("<TG_Music>MusicMainPage_VisibleChanged: fix ios/ipod success, reload media data...");
                this.LoadMediaData(true);
            }
        }

        /// <summary>
        /// Handles both repair completion and ringtone upload. When visible it forces a full reload
        /// now; when hidden it only sets needReload for MusicMainPage_VisibleChanged.
        /// </summary>
        void RepairForm_RepairCompleted(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("<TG_Music> RepairForm_RepairCompleted: fix ios/ipod success, reload media data..." + this.Visible.ToString());
            if (this.Visible)
            {
                this.LoadMediaData(true);
            }
            else
            {
                this.needReload = true;
            }
        }

        /// <summary>
        /// On the first call isFirstLoad is true, so the load is forced; later calls let the
        /// platform method decide whether anything has changed.
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();
            LoadMediaData(this.isFirstLoad);
        }

        /// <summary>
        /// Clears any deferred reload, because this load replaces it, then picks the platform rule.
        /// With foce true both rules start a fresh device load.
        /// </summary>
        public void LoadMediaData(Boolean foce)
        {
            this.needReload = false;
            if (this.IsApplePlatform)
            {
                this.LoadAppleDeviceData(foce);
            }
            else
            {
                this.LoadAndriodDeviceData(foce);
            }
        }

        /// <summary>
        /// Reads the MusicPLType of each top-level MusicResNode in tree order; nodes of other types
        /// are skipped. Playlist nodes carry MediaCategoryType.None, so that value can appear
        /// several times.
        /// </summary>
        public List<MediaCategoryType> GetCategoryList()
        {
            List<MediaCategoryType> list = new List<MediaCategoryType>();
            if (this.tvRes != null && this.tvRes.Nodes != null)
            {
                foreach (GCustomTreeNode node in this.tvRes.Nodes)
                {
                    if (node is MusicResNode)
                    {
                        list.Add(((MusicResNode)node).MusicPLType);
                    }
                }
            }
            return list;
        }
       
        private void LoadAndriodDeviceData(Boolean foce)
        {
            // Conditions are checked in order. Forced, or not synced and not syncing, starts a
            // full load. A Synchronizing state fails this test and also the Completed test below,
            // so it only reaches the playlist count check.
            if (foce || (this.device.MusicManager.SyncState != SyncState.Completed && this.device.MusicManager.SyncState != SyncState.Synchronizing))
            {
                OnLoadData(true);
            }
            else if (this.device.MusicManager.SyncState == SyncState.Completed && this.device.MusicManager.Musics.Count != SyncVersion)
            {
                OnLoadData(true);
            }
            else if (this.device.MusicManager.Playlists.Count != this.playlistSyncVersion)
            {
                this.CreatePlaylistNodes();
            }
        }

        private void LoadAppleDeviceData(Boolean foce)
        {
            // Forced, or neither Completed nor Synchronizing, starts a new load of the media
            // database.
            if (foce || (this.device.MediaManager.SyncState != SyncState.Completed && this.device.MediaManager.SyncState != SyncState.Synchronizing))
            {
                OnLoadData(true);
            }
            else if (this.device.MediaManager.SyncState == SyncState.Completed && this.device.MediaManager.SyncVersion != this.OwnerPage.SyncVersion)
            {
                OnLoadData(true);
            }
            else if (this.device.MediaManager.SyncState == SyncState.Synchronizing)
            {
                OnLoadData(false);
            }
            else if (this.isFirstLoad)
            {
                this.CreatePlaylistNodes();
                List<MediaCategoryType> list = GetCategoryList();
                this.MediaDeduplicateionUtil.InitExistsMedias(this.device, list);
            }
            else if (this.device.MediaManager.Playlists.SyncVersion != this.playlistSyncVersion)
            {
                this.CreatePlaylistNodes();
            }
        }

        /// <summary>
        /// Shows the shadow overlay, then starts a device load when foceLoaddata is true or a wait
        /// task when it is false. If isLoading is already set, neither starts, and the overlay is
        /// left for the running load to hide.
        /// </summary>
        private void OnLoadData(bool foceLoaddata = true)
        {
            ShowShadowWindow(true);

            if (this.device != null)
            {
                if (foceLoaddata && !this.isLoading)
                {
                     // The load's completion goes to OnLoadMusics, which starts the playlist load
                     // that ends in DoLoadPlaylists.
                     if (this.IsApplePlatform)
                         this.task = this.device.MediaManager.Load(this.OnLoadMusics, null);
                     else
                         this.task = this.device.MusicManager.Load(this.OnLoadMusics, null);
                    // Progress of the load is forwarded to task_ProgressChanged.
                    this.task.ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                    this.isLoading = true;
                }
                else if (!this.isLoading)
                {
                    this.isLoading = true;
                    // The wait task runs WaitMediaManagerLoadFinished and then
                    // WaitMediaManagerLoadCompleted, which builds the nodes from the data the
                    // running sync produces.
                    var waitTask = new AsyncTask(this.WaitMediaManagerLoadFinished, null, this.WaitMediaManagerLoadCompleted);
                    waitTask.ProgressChanged += new ProgressChangedEventHandler(this.task_ProgressChanged);
                    waitTask.Start();
                }
            }
        }

        /// <summary>
        /// Checks every 100 ms until the media manager leaves Synchronizing. It has no time limit,
        /// so it returns only when the state changes, and it always reports true.
        /// </summary>
        private bool WaitMediaManagerLoadFinished(AsyncTask sender, object userState)
        {
            while (this.device.MediaManager.SyncState == SyncState.Synchronizing)
            {
                System.Threading.Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Goes through SafeInvoke for the tree work. It hides the overlay, rebuilds the nodes,
        /// feeds deduplication from the new tree, and clears isLoading last.
        /// </summary>
        private void WaitMediaManagerLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                ShowShadowWindow(false);
                this.CreatePlaylistNodes();

                List<MediaCategoryType> list = GetCategoryList();
                this.MediaDeduplicateionUtil.InitExistsMedias(this.device, list);
                this.isLoading = false;
            }));
        }

        /// <summary>
        /// Completion callback of the playlist load, and the direct route taken when the media load
        /// failed. It runs DoLoadPlaylists through SafeInvoke.
        /// </summary>
        private void OnLoadPlaylists(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new SyncCompletedHandler(this.DoLoadPlaylists), sender, e);
        }

        /// <summary>
        /// Last step of a full load. It logs the result, hides the overlay, clears isLoading and
        /// records the version the platform rules compare against. Then it either marks a database
        /// error or rebuilds the tree, unless the fix dialog step ends it first.
        /// </summary>
        private void DoLoadPlaylists(object sender, SyncCompletedEventArgs e)
        {
            Trace.WriteLine(string.Format("<TG_Music_Main> load result: {0}, ErrorCode: {1}", e.Result, e.ErrorCode));


            this.ShowShadowWindow(false);

            // Cleared before any early return, so a later OnLoadData can start a new load.
            this.isLoading = false;

            if (this.IsApplePlatform)
            {
                this.OwnerPage.SyncVersion = this.device.MediaManager.SyncVersion;
            }
            else
            {
                // On this platform the version is the music count, which LoadAndriodDeviceData
                // compares with Musics.Count next time.
                SyncVersion = device.MusicManager.Musics.Count;
            }

            // Any result other than NoNeedFixing ends the method here: no node rebuild, no error
            // flag update and no CollectLoadMusic.
            var showResult = DeviceManagerUtil.ShowFixiPodDialog(e, this.device, null, true);
            if (showResult != DeviceManagerUtil.FixDialogResult.NoNeedFixing)
            {
                return;
            }

            // A nonzero error code stores the error flag for this device through IsDBorCDBError
            // and leaves the tree as it was.
            if (e.ErrorCode != 0)
            {
                DeviceManagerUtil.IsDBorCDBError(e, this.device);
                IsDBorCDBError = true;
                 ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.MediaDBLoadCompleteCollect(this.device, false);
            }
            else
            {
                this.IsDBorCDBError = false;

                // GetCategoryList reads tvRes.Nodes, so it must run after CreatePlaylistNodes to
                // see the new category nodes.
                this.CreatePlaylistNodes();
                List<MediaCategoryType> list = GetCategoryList();
                this.MediaDeduplicateionUtil.InitExistsMedias(this.device, list);
                ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.MediaDBLoadCompleteCollect(this.device, true);
            }
            // Reached on both the error and the success path.
            this.CollectLoadMusic(e);
        }

        private void CreatePlaylistNodes()
        {
            // Recorded before the rebuild so later LoadAppleDeviceData or LoadAndriodDeviceData
            // calls compare against the state these nodes show.
            playlistSyncVersion = this.IsApplePlatform ? this.device.MediaManager.Playlists.SyncVersion : device.MusicManager.Playlists.Count;
            this.tvRes.BeginUpdate();
            // Cleared here, so later loads no longer take the first-visit branch of
            // LoadAppleDeviceData, and deferred reloads become active.
            this.isFirstLoad = false;
            try
            {
                // Captured before Nodes.Clear discards the node.
                this.curSelectedNode = this.tvRes.SelectedNode as MusicResNode;
                this.tvRes.Nodes.Clear();

                // Pages belong to the discarded nodes. SetActivePage adds a node's page back when
                // that node is selected.
                this.ReleaseAllMusicPage();

                // Category nodes go first, then the playlist header and playlists, so the
                // categories are always at the top of the tree.
                this.DoLoadFixedCategroyPlaylist();
                this.DoLoadCommonPlaylist();
            }
            finally
            {
                this.tvRes.EndUpdate();
                // Matching is by Text. With two playlists of the same title the first in tree
                // order is selected, and if no title matches, nothing is selected.
                if (this.curSelectedNode != null)
                {
                    foreach (var node in this.tvRes.Nodes)
                    {
                        if (node is MusicResNode)
                        {
                            var thisNode = node as MusicResNode;
                            if (thisNode.Text == curSelectedNode.Text)
                            {
                                thisNode.View = curSelectedNode.View;
                                thisNode.IsSelected = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With no earlier selection the first top-level node is selected.
                    this.tvRes.FirstNode.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Linear search of MediaManager.Categories for the first entry of the given type, returned
        /// through category. When none matches, category is null and the result is false.
        /// MediaManager is searched on every platform.
        /// </summary>
        private bool CheckCategorieTypeExist(MediaCategoryType mediaCategoryType, out IMediaCategory category)
        {
            bool result = false;
            category = null;
            foreach (IMediaCategory item in this.device.MediaManager.Categories)
            {
                if (item.CategoryType == mediaCategoryType)
                {
                    category = item;
                    result = true;
                    break;
                }
            }

            // The log line is wrapped so a failure while naming the enum value cannot stop the
            // node build.
            try
            {
                Trace.WriteLine("Music Category:" + System.EnumUtils.GetName(mediaCategoryType) + " result:" + result.ToString());
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return result;
        }
        /// <summary>
        /// Adds one node for each category the device reports, in the fixed order Music, iTunesU,
        /// Podcasts, RingTone, AudioBook. Each node is titled with the category's own Title.
        /// </summary>
        private void DoLoadFixedCategroyPlaylist()
        {
            IMediaCategory category = null;
            if (CheckCategorieTypeExist(MediaCategoryType.Music, out category))
            {
                MusicResNode musicNode = new MusicResNode(this, category.Title, "imgSmallMusicIcon", MediaCategoryType.Music, null);
                this.tvRes.Nodes.Add(musicNode);
            }

            // iTunesU is listed only on non-Android devices with OS major version 11 or lower; a
            // device on 12.x skips it even if the category exists. Because of short-circuiting,
            // the category is not searched or logged when the version or platform test fails.
            if (this.device.Connection.DeviceInfo.OSVersion.Major <= 11
                && device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Android
                && CheckCategorieTypeExist(MediaCategoryType.iTunesU, out category))
            {
                MusicResNode iTunesUNode = new MusicResNode(this, category.Title, "imgSmalliTunesUIcon", MediaCategoryType.iTunesU, null);
                this.tvRes.Nodes.Add(iTunesUNode);
            }

            if (CheckCategorieTypeExist(MediaCategoryType.Podcasts, out category))
            {
                MusicResNode podcastNode = new MusicResNode(this, category.Title, "imgSmallPodCastIcon", MediaCategoryType.Podcasts, null);
                this.tvRes.Nodes.Add(podcastNode);
            }
            if (CheckCategorieTypeExist(MediaCategoryType.RingTone, out category))
            {
               MusicResNode RingToneNode = new MusicResNode(this, category.Title, "RingToneIcon(1)", MediaCategoryType.RingTone, null);
                this.tvRes.Nodes.Add(RingToneNode);
            }
            if (CheckCategorieTypeExist(MediaCategoryType.AudioBook, out category))
            {
                MusicResNode audiobookNode = new MusicResNode(this, category.Title, "imgSmallAudioBookIcon", MediaCategoryType.AudioBook, null);
                this.tvRes.Nodes.Add(audiobookNode);
            }

            // The loop casts every node to MusicResNode. The try keeps a failing cast or log call
            // from ending the rebuild.
            try
            {
                foreach (MusicResNode node in this.tvRes.Nodes)
                {
                    Trace.WriteLine("DoLoadFixedCategroyPlaylist Music Res Node:" + node.Text);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Adds the playlist header node, whose add button runs AddNewPlaylist, and then the
        /// playlist nodes in two passes. Smart playlists come first, then every other kind except
        /// Genius, so Genius playlists never appear. Example: [A regular, B smart, C Genius] gives
        /// B, A.
        /// </summary>
        private void DoLoadCommonPlaylist()
        {
            PlayListFixNodeEx ListFixNode = new PlayListFixNodeEx(true);
            ListFixNode.OnAddPlayList_Click += new PlayListFixNodeEx.OnAddPlayList(this.AddNewPlaylist);
            ListFixNode.OnAddPlaylist_MouseDown += new PlayListFixNodeEx.OnAddPlaylistMouseDown(OnPlayListButton_MouseDowns);
            // The header cannot be selected, so it never becomes the active node.
            ListFixNode.Selectable = false;
            this.tvRes.Nodes.Add(ListFixNode);

            // Playlists come from MediaManager when IsApplePlatform and from MusicManager
            // otherwise.
            IPlaylists plts = this.IsApplePlatform ? this.device.MediaManager.Playlists : this.device.MusicManager.Playlists;
            foreach (IPlaylist item in plts)
            {
                if (item.Kind == MediaFolderKind.Smart)
                {
                    this.CreatePlaylistNode(item);
                }
            }

            foreach (IPlaylist item in plts)
            {
                if (item.Kind != MediaFolderKind.Smart && item.Kind != MediaFolderKind.Genius)
                {
                    this.CreatePlaylistNode(item);
                }
            }

            try
            {
                foreach (var node in this.tvRes.Nodes)
                {
                    if (node is MusicResNode)
                    {
                        Trace.WriteLine("DoLoadCommonPlaylist Music Res Node:" + (node as MusicResNode).Text);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

        }

        /// <summary>
        /// A right-click on the header's add button detaches the context menu, so the playlist menu
        /// does not open over the header. tvRes_MouseDown attaches it again on the next click in
        /// the tree.
        /// </summary>
        void OnPlayListButton_MouseDowns(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.tvRes.ContextMenuStrip = null;
                return;
            }
        }

        /// <summary>
        /// Smart playlists get their own icon. Playlist nodes carry MediaCategoryType.None, and the
        /// export methods tell them apart from category nodes by node.Playlist.
        /// </summary>
        private MusicResNode CreatePlaylistNode(IPlaylist pl)
        {
            string nodeImage = pl.Kind == MediaFolderKind.Smart ? "imgSmallSmartPlaylistIcon" : "imgSmallPlaylistIcon";

            MusicResNode node = new MusicResNode(this, pl.Title, nodeImage, MediaCategoryType.None, pl);
            this.tvRes.Nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Completion callback of the media load started in OnLoadData; it runs SafeOnLoadMusics
        /// through SafeInvoke.
        /// </summary>
        private void OnLoadMusics(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new SyncCompletedHandler(this.SafeOnLoadMusics), sender, e);
        }

        /// <summary>
        /// On success it loads the playlists, whose completion reaches DoLoadPlaylists. On failure
        /// it passes the failed args straight on, so DoLoadPlaylists still hides the overlay and
        /// clears isLoading. The tracking event is sent in both cases, before the playlist load
        /// finishes.
        /// </summary>
        public void SafeOnLoadMusics(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Success)
            {
                if (this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    this.device.MusicManager.Playlists.Load(this.OnLoadPlaylists);
                }
                else
                {
                    this.device.MediaManager.Playlists.Load(this.OnLoadPlaylists);
                }
            }
            else
            {
                this.OnLoadPlaylists(sender, e);
            }
            // Sends the load result to analytics as Transfer_MediaLoad under Do_Transfer.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("Transfer_MediaLoad", e.Result.ToString());
            GACollectHelper.CollectDataByThread("Do_Transfer", dict);


        }

        protected override void tvRes_SelectedNodeChanged(object sender, EventArgs e)
        {
            base.tvRes_SelectedNodeChanged(sender, e);
        }

        /// <summary>
        /// Finds the list item showing the renamed music and refreshes its name, checking the pages
        /// from GetAllPages. In each page it stops at the first match. It does nothing when
        /// args.Music is null.
        /// </summary>
        public void musicItem_NameChangedEvent(NewNameEventArgs args)
        {
            if (args.Music == null)
            {
                return;
            }
            List<MusicPage> allPages = this.GetAllPages();
            foreach (var MusicPage in allPages)
            {
                foreach (MusicListItem item in MusicPage.Items)
                {
                    if (args.Music == item.Music)
                    {
                        item.SetNewName();
                        gk = device.MusicManager.SyncVersion;
                        break;
                    }
                }
            }
        }


        private void ReleaseAllMusicPage()
        {
            // Empties the page collection; SetActivePage adds pages back as nodes are selected.
            this.resPages.Pages.Clear();
        }

        /// <summary>
        /// The loop stops after the first non-null page, so the list holds at most one page.
        /// </summary>
        private List<MusicPage> GetAllPages()
        {
            List<MusicPage> list = new List<MusicPage>();
            foreach (MusicPage page in this.resPages.Pages)
            {
                if (page != null)
                {
                    list.Add(page);
                    break;
                }
            }
            return list;
        }

        /// <summary>
        /// Returns None when the selection is not a MusicResNode, and also when a playlist node is
        /// selected, because playlist nodes carry None.
        /// </summary>
        public MediaCategoryType GetCurrentSelectType()
        {
            if (this.tvRes.SelectedNode is MusicResNode)
            {
                return (this.tvRes.SelectedNode as MusicResNode).MusicPLType;
            }

            return MediaCategoryType.None;
        }

        /// <summary>
        /// Appends a node for args.Playlist after the existing nodes. It always uses the regular
        /// playlist icon, even for a smart playlist.
        /// </summary>
        public void musicPage_AddPlaylistNodeEnent(AddPlaylistNodeArgs args)
        {
            gk = device.MusicManager.SyncVersion;
            IPlaylist pl = args.Playlist;

            string nodeImage = "imgSmallPlaylistIcon";
            MusicResNode newNode = new MusicResNode(this, pl.Title, nodeImage, MediaCategoryType.None, pl);
            this.tvRes.Nodes.Add(newNode);
        }

        /// <summary>
        /// Per-device flag kept in a shared dictionary keyed by device. The setter removes any
        /// existing entry before adding, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        public bool IsDBorCDBError
        {
            get { return DeviceManagerUtil.isDBorCDBErrorForDevice(device); }
            set
            {
                if (DeviceManagerUtil.DBorCDBErrorForDeviceDict.ContainsKey(this.device))
                {
                    DeviceManagerUtil.DBorCDBErrorForDeviceDict.Remove(this.device);
                }
                DeviceManagerUtil.DBorCDBErrorForDeviceDict.Add(this.device, value);
            }
        }

        /// <summary>
        /// True only for Iphone and Ipad. Every other platform ID takes the MusicManager branches
        /// in this class.
        /// </summary>
        public Boolean IsApplePlatform
        {
            get
            {
                return this.device.Connection.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Iphone || this.device.Connection.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Ipad;
            }
        }

        #region mainMenu
        /// <summary>
        /// The menu is rebuilt each time it opens, so its items match the node selected at that
        /// moment.
        /// </summary>
        private void mainMenu_Opening(object sender, CancelEventArgs e)
        {
            AddToDeviceSubItem(this.mainMenu.Items);

        }

        /// <summary>
        /// Builds the menu from scratch. New Playlist is always there; the method stops after it if
        /// no IMusicNode is selected or rightMenuClickObj is null. Otherwise it adds Rename for
        /// non-smart playlists, the two export items, a device submenu when more than one device is
        /// connected, and Delete for non-smart playlists.
        /// </summary>
        private void AddToDeviceSubItem(ToolStripItemCollection dropDownItems)
        {
            // This is the menu's own Items collection, so the designer items are removed as well
            // and re-added below as needed.
            dropDownItems.Clear();
            IMusicNode iMusicNode = this.tvRes.SelectedNode as IMusicNode;

            // Nothing in this class makes the item visible again once it is hidden.
            if (Global.hasBeyond1015System == true)
            {
                miExportToiTunes.Visible = false;
            }

            dropDownItems.Add(this.miNewPlaylist);
            if (iMusicNode == null)
            {
                return;
            }
            if (this.rightMenuClickObj == null)
            {
                return;
            }
            if (iMusicNode.Playlist != null && !iMusicNode.Playlist.IsSmart)
            {
                dropDownItems.AddRange(new ToolStripItem[] { this.miRename });
            }
            dropDownItems.AddRange(new ToolStripItem[] { this.miExportToPc, this.miExportToiTunes });

            ToolStripSeparator toolStripSeparator = null;
            int nCount = 0;
            // The loop skips this.device, so only another connected device on a supported, valid
            // platform becomes a target.
            if (DeviceManager.Devices.Count > 1)
            {
                toolStripSeparator = new ToolStripSeparator();
                dropDownItems.Add(toolStripSeparator);
                dropDownItems.Add(this.miExportToDevice);
                miExportToDevice.DropDownItems.Clear();
                foreach (IMobileDevice desDevice in DeviceManager.Devices)
                {
                    if (this.device != desDevice && ConnectionFilter.IsSupportPlatform(desDevice.Connection.DeviceInfo.OSPlatform) && desDevice.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Invalid)
                    {
                        // The target device is stored in Tag, where OnExportToDevice reads it
                        // back.
                        Global.addItemToItems(this.miExportToDevice.DropDownItems, desDevice.DeviceInfo.DisplayName, new EventHandler(OnExportToDevice)).Tag = desDevice;

                        nCount += 1;
                    }
                }

                if (nCount > 0 && toolStripSeparator != null)
                {
                    toolStripSeparator.Visible = nCount > 0;
                }
            }

            if (iMusicNode.Playlist != null && !iMusicNode.Playlist.IsSmart)
            {
                // The separator before Delete is shown only when device targets were listed.
                ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
                dropDownItems.Add(toolStripSeparator1);
                toolStripSeparator1.Visible = nCount > 0;
                this.mainMenu.Items.Add(this.miDelete);
            }

        }

        /// <summary>
        /// Reads the target device from the clicked item's Tag. An item without an IMobileDevice
        /// tag does nothing after the tracking call.
        /// </summary>
        private void OnExportToDevice(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;

            if (item != null)
            {
              GACollectHelper.CollectDataByPlatfrom("Music1", "MusicExportToDevice", null, device);
                IMobileDevice desDevice = item.Tag as IMobileDevice;
                if (desDevice != null)
                {
                    this.ExportToDevice(desDevice);
                }
            }
        }

        private void miNewPlaylist_Click(object sender, EventArgs e)
        {
            this.AddNewPlaylist();
        }

        /// <summary>
        /// 获取新名字。
        /// </summary>
        /// <param name="expectTitle">期望的名字。</param>
        /// <returns></returns>
        public string CheckPlaylistName(string expectTitle, IPlaylists Playlists)
        {
            // Every existing title is collected so GenerateNewName can pick one not in use, built
            // from expectTitle with the format "{0}{1}".
            List<string> lst = new List<string>();
            foreach (IPlaylist item in Playlists)
                lst.Add(item.Title);

            return Global.GenerateNewName(expectTitle, lst, "{0}{1}");
        }

        /// <summary>
        /// Appends a node with no playlist at the bottom, scrolls to it and starts in-place
        /// editing, so the user types the name there. The proposed name is checked against
        /// MusicManager.Playlists. Exceptions are logged and not rethrown.
        /// </summary>
        public void AddNewPlaylist()
        {
            try
            {
                IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Music_Click_AddNewPlaylist", null);
                this.tvRes.BeginUpdate();
                string name = CheckPlaylistName(ML.GetText("INF_NewPlayList", "New Playlist"), this.device.MusicManager.Playlists);
                MusicResNode node = new MusicResNode(this, name, "imgSmallPlaylistIcon", MediaCategoryType.None, null, this.device);
                this.tvRes.Nodes.Add(node);
                this.tvRes.EndUpdate();
                this.ScrollToBottom();
                node.BeginEdit();
            }
            catch (Exception exp)
            {
                Loger.WriteLine("DeviceManagerMainPage AddNewPlaylist Except:{0}", exp);
            }
        }

        /// <summary>
        /// After confirmation it disables the node, deletes the playlist and saves through the
        /// platform method. The node leaves the tree only in the save completion handlers.
        /// </summary>
        public void DeletePlaylist(MusicResNode playlistNode)
        {
            if (MsgBox.ShowQuestion(ML.GetText("INF_DeletePlayListConfirm", "Are you sure you want to delete the selected playlists(songs in this playlist will not be deleted)?")) == DialogResult.Yes)
            {
                playlistNode.Enabled = false;
                playlistNode.Playlist.Delete();
                if (IsApplePlatform)
                {
                    DeleteApplePlaylistSave(playlistNode);

                }
                else
                {
                    DeleteAndroidPlaylistSave(playlistNode);

                }
            }
        }

        private void DeleteAndroidPlaylistSave(MusicResNode playlistNode)
        {
            // The node is passed as user state so PlaylistSaveCompletedHandler can find it.
            // Progress is shown only when a MusicPage is active and Save returned a task.
            var task = playlistNode.Playlist.Save(this.PlaylistSaveCompletedHandler, playlistNode);
            var mainPage = this.resPages.ActivePage as MusicPage;
            if (mainPage != null && task != null)
            {
                mainPage.ShowTransferProgressWindow(true);
                mainPage.transferingMask_AsscionTask(task, true);
                task.ProgressChanged += new ProgressChangedEventHandler(mainPage.transferingMask_TransferProgressChanged);
                mainPage.transferingMask_TransferContentChanged(ML.GetText("INF_DeletingPlaylist", "Deteting..."));
            }
        }

        private void DeleteApplePlaylistSave(MusicResNode playlistNode)
        {
           
                    // When the media manager supports transactions, the delete is saved inside
                    // one.
                    if (Device.MediaManager is IMobileTransaction)
                    {
                        (Device.MediaManager as IMobileTransaction).BeginTransaction();
                    }
                    
                    try
                    {
                        playlistNode.Playlist.Save();
                    }
                    finally
                    {
                        // The commit runs in finally, so the transaction is committed even if Save
                        // throws. Its completion goes to DeletePlaylistCompleted with the node as
                        // user state.
                        if (Device.MediaManager is IMobileTransaction)
                        {
                            var task1 = IMobileTransactionHelper.Commit(Device.MediaManager as IMobileTransaction, DeletePlaylistCompleted, playlistNode);
                            var mainPage = this.resPages.ActivePage as MusicPage;
                            if (mainPage != null)
                            {
                                mainPage.ShowTransferProgressWindow(true);
                                mainPage.transferingMask_AsscionTask(task1);
                                task1.ProgressChanged += new ProgressChangedEventHandler(mainPage.transferingMask_TransferProgressChanged);
                                mainPage.transferingMask_TransferContentChanged(ML.GetText("INF_DeletingPlaylist", "Deteting..."));
                            }
                            
                        }

                    }
            
        }

        /// <summary>
        /// Only a successful commit acts: it hides the progress window, removes the node and
        /// selects a neighbor through DeletedSelectedNode.
        /// </summary>
        private void DeletePlaylistCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Status == TaskCompletedStatus.Success)
            {
                this.SafeInvoke(new MethodInvoker(() =>
                {
                    var mainPage = this.resPages.ActivePage as MusicPage;
                    if (mainPage != null)
                    {
                        mainPage.ShowTransferProgressWindow(false);
                    }


                    MusicResNode playlistNode = e.UserState as MusicResNode;
                    this.tvRes.Nodes.Remove(playlistNode);
                    DeletedSelectedNode(playlistNode);
                }));
            }
        }


        /// <summary>
        /// Chooses the node to select after a removal: the node now at the removed index, or, when
        /// that index equals the count, the node before it. It steps back once more past a
        /// PlaylistFixNode. Example: 8 nodes remain and the index is 8, so node 7 is chosen, or
        /// node 6 if node 7 is a PlaylistFixNode.
        /// </summary>
        private void DeletedSelectedNode(GCustomTreeNode node)
        {
            int selectedNodeIndex = node.Index;
            if (selectedNodeIndex == this.tvRes.Nodes.Count)
            {
                selectedNodeIndex--;
                if (tvRes.Nodes[selectedNodeIndex] is PlaylistFixNode)
                {
                    selectedNodeIndex--;
                }
            }
            this.tvRes.Nodes[selectedNodeIndex].IsSelected = true;
        }

        /// <summary>
        /// Counterpart of DeletePlaylistCompleted for the Save task path. It acts only on success
        /// and takes the node from UserState.
        /// </summary>
        public void PlaylistSaveCompletedHandler(object sender, SyncItemCompletedEventArgs e)
        {
            if (e.Status == TaskCompletedStatus.Success)
            {
                this.SafeInvoke(new MethodInvoker(() =>
                {
                    var mainPage = this.resPages.ActivePage as MusicPage;
                    if (mainPage != null)
                    {
                        mainPage.ShowTransferProgressWindow(false);
                    }


                    MusicResNode playlistNode = e.UserState as MusicResNode;
                    this.tvRes.Nodes.Remove(playlistNode);
                    DeletedSelectedNode(playlistNode);
                }));
            }
        }


        /// <summary>
        /// Only a selected non-smart playlist node can be deleted; category nodes have no playlist.
        /// </summary>
        private void miDelete_Click(object sender, EventArgs e)
        {
            MusicResNode curNode = this.tvRes.SelectedNode as MusicResNode;
            if (curNode == null)
            {
                return;
            }

            if (curNode.Playlist == null)
            {
                return;
            }

            if (curNode.Playlist.IsSmart)
            {
                return;
            }
            this.DeletePlaylist(curNode);
        }

        /// <summary>
        /// Delete and F2 act only when a playlist node is selected; the called handlers repeat the
        /// smart playlist check.
        /// </summary>
        private void tvRes_KeyDown(object sender, KeyEventArgs e)
        {
            MusicResNode curNode = this.tvRes.SelectedNode as MusicResNode;
            if (curNode == null)
            {
                return;
            }

            if (curNode.Playlist == null)
            {
                return;
            }
            if (e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                miDelete_Click(sender, e);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.F2)
            {
                miRename_Click(sender, e);
            }
        }

        /// <summary>
        /// The menu is detached first, so a right-click while any top-level node is being edited
        /// opens no context menu. Any other click attaches mainMenu again.
        /// </summary>
        protected override void tvRes_MouseDown(object sender, MouseEventArgs e)
        {
            base.tvRes_MouseDown(sender, e);

            this.tvRes.ContextMenuStrip = null;
            if (e.Button == MouseButtons.Right)
            {
                foreach (var node in this.tvRes.Nodes)
                {
                    if ((node as GCustomTreeNode).IsEditing)
                    {
                        return;
                    }
                }
            }
            this.tvRes.ContextMenuStrip = this.mainMenu;
        }

        /// <summary>
        /// Starts in-place editing of a non-smart playlist node; the node's edit handling takes the
        /// new name.
        /// </summary>
        private void miRename_Click(object sender, EventArgs e)
        {
            MusicResNode curNode = this.tvRes.SelectedNode as MusicResNode;
            if (curNode == null)
            {
                return;
            }

            if (curNode.Playlist == null)
            {
                return;
            }

            if (curNode.Playlist.IsSmart)
            {
                return;
            }
            curNode.BeginEdit();
        }

        /// <summary>
        /// Asks for a folder, starting at the last export folder. It checks access, saves the
        /// choice, sums the sizes through GetExportMedias and checks free space, then exports
        /// through the node's page. The folder is saved even if no MusicResNode is selected and the
        /// export stops there.
        /// </summary>
        private void miExportToPc_Click(object sender, EventArgs e)
        {
            using (var fbd = new FolderBrowserDialog())
            {
                fbd.SelectedPath = TGConfig.AppConfig.WorkingDirectory.MusicExportDirectory;
                fbd.Description = ML.GetText("INF_ExportTitle", "Please select a folder:");
                if (fbd.ShowDialog(this) == DialogResult.OK)
                {
                    GACollectHelper.CollectDataByPlatfrom("Music1", "MusicExportToPC", null, device);
                    if (!Global.IsDicAccessControl(fbd.SelectedPath))
                    {
                        MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions") );
                        return;
                    }
                    TGConfig.AppConfig.WorkingDirectory.MusicExportDirectory = fbd.SelectedPath;
                    Int64 filesLength = 0;
                    MusicResNode curNode = this.tvRes.SelectedNode as MusicResNode;
                    if (curNode == null)
                    {
                        return;
                    }
                    var medias = this.GetExportMedias(ref filesLength, curNode);
                    if (Global.IsDriveAvailable(fbd.SelectedPath, filesLength))
                    {
                        if (medias.Count > 0)
                        {
                            (curNode.ResPage as MusicPage).ExportMediaToPC(this, medias, TGConfig.AppConfig.WorkingDirectory.MusicExportDirectory, true);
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
        /// Returns the media to export and adds their sizes to filesLength, which keeps the
        /// caller's starting value. A playlist node resolves each item's MediaId against all media,
        /// skipping missing and repeated ones. Example: items 7, 7, 9 with 9 missing give one
        /// media, counted once. A category node takes every media of its category.
        /// </summary>
        private List<ZALRELIN.Device.IPlayableMedia> GetExportMedias(ref Int64 filesLength, MusicResNode node)
        {
            Dictionary<object, IPlayableMedia> medias = new Dictionary<object, IPlayableMedia>();
            List<ZALRELIN.Device.IPlayableMedia> resultMedias = new List<ZALRELIN.Device.IPlayableMedia>();


            if (node.Playlist != null)
            {
                if (IsApplePlatform)
                {
                    foreach (IPlayableMedia media in this.device.MediaManager.Medias)
                    {
                        // Dictionary.Add throws if two media share an Id.
                        medias.Add(media.Id, media);
                    }
                }
                else
                {
                    foreach (IAudio audio in this.device.MusicManager.Musics)
                    {
                        medias.Add(audio.Id, audio);
                    }
                }

                foreach (IPlaylistItem item in node.Playlist.Items)
                {
                    IPlayableMedia media;
                    // An unknown MediaId leaves media null, so that item is skipped.
                    medias.TryGetValue(item.MediaId, out media);
                    if (media != null && !resultMedias.Contains(media))
                    {
                        resultMedias.Add(media);
                        filesLength += media.Size;
                    }
                }
            }
            else
            {
                if (IsApplePlatform)
                {
                    foreach (IPlayableMedia media in this.device.MediaManager.Medias)
                    {
                        // When IsApplePlatform, a media also needs its upper-cased extension in
                        // musicSpliter.
                        if (Global.musicSpliter.Contains(media.Extension.ToUpper()) && media.Category == node.MusicPLType)
                        {
                            resultMedias.Add(media);
                            filesLength += media.Size;
                        }
                    }
                }
                else
                {
                    foreach (IAudio audio in this.device.MusicManager.Musics)
                    {
                        if (audio.Category == node.MusicPLType)
                        {
                            resultMedias.Add(audio);
                            filesLength += audio.Size;
                        }
                    }
                }
            }

            return resultMedias;
        }


        /// <summary>
        /// Exports the selection through miExportToiTunes; an empty playlist does nothing. For a
        /// playlist it adds one MediaExportItem per distinct media plus a PlaylistExportItem that
        /// shares the exportedMeida dictionary. A category node exports its matching media with no
        /// playlist item. CheckiTunesIsRight is checked only after the list is built.
        /// </summary>
        private void miExportToiTunes_Click(object sender, EventArgs e)
        {
            MusicResNode node = this.tvRes.SelectedNode as MusicResNode;
            if (node == null)
            {
                return;
            }
            IPlaylist playlist = node.Playlist;

            if (playlist != null && playlist.Items.Count == 0)
            {
                return;
            }
            GACollectHelper.CollectDataByPlatfrom("Music1", "MusicToiTunes", null, device);
            List<IExportItem> medias = new List<IExportItem>();

            if (playlist != null)
            {
                Dictionary<object, int> exportedMeida = new Dictionary<object, int>();
                foreach (IPlaylistItem item in playlist.Items)
                {
                    IPlayableMedia media = null;
                    if (IsApplePlatform)
                    {
                        media = this.device.MediaManager.Medias.Find(item.MediaId);
                    }
                    else
                    {
                        media = this.device.MusicManager.Musics.Find(item.MediaId);
                    }

                    if (media != null && !exportedMeida.ContainsKey(item.MediaId))
                    {
                        // -1 marks a media not yet exported; exportItem_Complete replaces it with
                        // the track id, so PlaylistExportItem can map playlist entries to exported
                        // tracks.
                        exportedMeida[item.MediaId] = -1;
                        MediaExportItem item1 = new MediaExportItem(media);
                        item1.Tag = exportedMeida;
                        item1.Complete += new EventHandler(exportItem_Complete);
                        medias.Add(item1);
                    }
                }

                PlaylistExportItem exportPl = new PlaylistExportItem(playlist, exportedMeida);
                medias.Add(exportPl);
            }
            else
            {
                if (IsApplePlatform)
                {
                    foreach (IPlayableMedia media in this.device.MediaManager.Medias)
                    {
                        if (Global.musicSpliter.Contains(media.Extension.ToUpper()) && media.Category == node.MusicPLType)
                        {
                            MediaExportItem item = new MediaExportItem(media);
                            medias.Add(item);
                        }
                    }
                }
                else
                {
                    foreach (IAudio audio in this.device.MusicManager.Musics)
                    {
                        if (audio.Category == node.MusicPLType)
                        {
                            MediaExportItem item = new MediaExportItem(audio);
                            medias.Add(item);
                        }
                    }
                }
            }

            if (CheckiTunesIsRight() == false)
            {
                return;
            }
            (node.ResPage as MusicPage).ExportMediaToItuns(this.device, medias);
        }

        /// <summary>
        /// Writes the exported track id into the shared dictionary under the media's Id, replacing
        /// the -1 placeholder.
        /// </summary>
        void exportItem_Complete(object sender, EventArgs e)
        {
            MediaExportItem item = sender as MediaExportItem;

            if (item != null)
            {
                Dictionary<object, int> dict = item.Tag as Dictionary<object, int>;
                dict[item.Media.Id] = item.TrackId;
            }
        }

        /// <summary>
        /// Copies the selected node's media to desDevice. A playlist sends ExportPlaylistMedia
        /// items with the playlist title and true. A category sends its matching media with an
        /// empty title and false. An empty playlist or empty result sends nothing.
        /// </summary>
        private void ExportToDevice(IMobileDevice desDevice)
        {
            MusicResNode node = this.tvRes.SelectedNode as MusicResNode;
            if (node == null)
            {
                return;
            }
            IPlaylist playlist = node.Playlist;

            if (playlist != null && playlist.Items.Count == 0)
            {
                return;
            }


            if (playlist != null)
            {
                List<ExportPlaylistMedia> medias = new List<ExportPlaylistMedia>();
                foreach (IPlaylistItem item in playlist.Items)
                {
                    IPlayableMedia media = null;
                    if (IsApplePlatform)
                    {
                        media = this.device.MediaManager.Medias.Find(item.MediaId);
                    }
                    else
                    {
                        media = this.device.MusicManager.Musics.Find(item.MediaId);
                    }
                    if (media != null)
                    {
                        ExportPlaylistMedia exportMedia = new ExportPlaylistMedia(media, playlist);
                        // List.Contains drops duplicates only as far as ExportPlaylistMedia's
                        // equality treats two entries as the same.
                        if (medias.Contains(exportMedia) == false)
                        {
                            medias.Add(exportMedia);
                        }
                    }
                }

                if (medias.Count > 0)
                {
                    (node.ResPage as MusicPage).ExportMediaToOtherDevice(this.device, desDevice, medias, playlist.Title, true);
                }
            }
            else
            {
                List<IPlayableMedia> medias = new List<IPlayableMedia>();
                if (IsApplePlatform)
                {
                    foreach (IPlayableMedia media in this.device.MediaManager.Medias)
                    {
                        if (Global.musicSpliter.Contains(media.Extension.ToUpper()) && media.Category == node.MusicPLType)
                        {
                            if (medias.Contains(media) == false)
                            {
                                medias.Add(media);
                            }
                        }
                    }
                }
                else
                {
                    foreach (IAudio audio in this.device.MusicManager.Musics)
                    {
                        if (audio.Category == node.MusicPLType)
                        {
                            if (medias.Contains(audio) == false)
                            {
                                medias.Add(audio);
                            }

                        }
                    }
                }

                if (medias.Count > 0)
                {
                    (node.ResPage as MusicPage).ExportMediaToOtherDevice(this.device, desDevice, medias, string.Empty, false);
                }
            }
        }

        /// <summary>
        /// Starts a drag only when the node under the mouse is a MusicResNode with something to
        /// export. On drop, OnExportToPc rebuilds the list from the selected node.
        /// </summary>
        private void tvRes_DragStart(object sender, GControlEventArgs e)
        {
            Int64 filesLength = 0;
            var node = this.tvRes.GetNodeAt(this.PointToClient(GControl.MousePosition));
            if (node == null)
            {
                return;
            }
            MusicResNode curNode = node as MusicResNode;
            if (curNode == null)
            {
                return;
            }
            var medias = this.GetExportMedias(ref filesLength, curNode);
            if (medias.Count > 0)
            {
                DragData data = new DragData();
                data.DropCallBack = this.OnExportToPc;
                DragDropHelper.Instance.DoDragDrop(data);
            }
        }

        /// <summary>
        /// Runs through SafeInvoke. It checks access on the parent folder of exportPath and free
        /// space at exportPath. A category node exports into a subfolder named after the node text,
        /// created if missing; a playlist exports directly into exportPath. Example: a drop on
        /// D:\Music for node "Music" exports to D:\Music\Music.
        /// </summary>
        private void OnExportToPc(string exportPath)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                Int64 filesLength = 0;
                MusicResNode curNode = this.tvRes.SelectedNode as MusicResNode;
                if (curNode == null)
                {
                    return;
                }
                var medias = this.GetExportMedias(ref filesLength, curNode);
                if (medias.Count > 0)
                {
                    if (!Global.IsDicAccessControl(Path.GetDirectoryName(exportPath)))
                    {
                        MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                        return;
                    }
                    if (Global.IsDriveAvailable(exportPath, filesLength))
                    {
                        if (medias.Count > 0)
                        {
                            if (curNode.Playlist == null)
                            {
                                exportPath = Path.Combine(exportPath, curNode.Text);
                                if (!Directory.Exists(exportPath))
                                {
                                    Directory.CreateDirectory(exportPath);
                                }
                            }
                            (curNode.ResPage as MusicPage).ExportMediaToPC(this, medias, exportPath, true);
                        }


                    }
                    else
                    {
                        MsgBox.ShowInfo(ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
                    }


                }
            }));
        }


        /// <summary>
        /// Reapplies the menu texts in the current language; the fallback strings match the
        /// designer texts.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);

            this.miNewPlaylist.Text = ML.GetText("INF_NewPlayList", "New Playlist");
            this.miRename.Text = ML.GetText("INF_Rename", "Rename");
            this.miExportToPc.Text = ML.GetText("INF_miExportToPc", "Export to Pc");
            this.miExportToiTunes.Text = ML.GetText("INF_miExportToiTunes", "Export to iTunes");
            this.miExportToDevice.Text = ML.GetText("INF_miExportToDevice", "Export to Device");
            this.miDelete.Text = ML.GetText("INF_Delete", "Delete");
        }

        #endregion

        /// <summary>
        /// With bAddFail it removes the node and selects the last visible node. Otherwise it acts
        /// only when the node is selected: the node's page is added to resPages if absent and made
        /// active, which refills the pages emptied by ReleaseAllMusicPage.
        /// </summary>
        public void SetActivePage(MusicResNode node, bool bAddFail = false)
        {
            if (bAddFail)
            {
                this.tvRes.Nodes.Remove(node);
                this.tvRes.LastVisibleNode.IsSelected = true;
            }
            else if (node.IsSelected)
            {
                MusicPage mPage = node.ResPage as MusicPage;
                if (!this.resPages.Pages.Contains(mPage))
                {
                    this.resPages.Pages.Add(mPage);
                }
                this.resPages.ActivePage = mPage;

            }
        }
        #region Collect


        /// <summary>
        /// Sends one tracking event per load that is not a refresh. On Iphone or Ipad it counts
        /// only Music category media; on other platforms it counts every song. The duration is the
        /// elapsed time cut to whole seconds, so 12.8 s gives 12.
        /// </summary>
        private void CollectLoadMusic(SyncCompletedEventArgs e)
        {
            if (this.isRefresh == false)
            {
                int count = 0;
                Int64 size = 0;
                int duration = (int)e.ElapsedTime.TotalSeconds;
                if (this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Iphone || this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Ipad)
                {
                    foreach (IPlayableMedia media in this.device.MediaManager.Medias)
                    {
                        if (media.Category == MediaCategoryType.Music)
                        {
                            count++;
                            size += media.Size;
                        }
                    }
                }
                else
                {
                    foreach (IAudio media in this.device.MusicManager.Musics)
                    {

                        count++;
                        size += media.Size;
                    }
                }
                Dictionary<string, object> dict = new Dictionary<string, object>() 
            { 
                {"Total_Number", count},
                {"Total_Size", size},
                {"Duration", duration}
            };
                IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Enter_Music_Function", dict);
            }
            else
            {
                // The refresh flag covers one load only and is cleared here.
                this.isRefresh = false;
            }
        }


        #endregion
    }
}
