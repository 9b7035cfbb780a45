/*
 * Shows one source collection as a list row and copies its playable local files to a connected
 * mobile device. The source can be an iTunes playlist (Syromex.iTunes.Playlist), a library
 * playlist (IPlaylist) or a library media list; the constructor counts the valid items into Tracks
 * or playMedias and adds up their size. UploadMediasToDevice starts a background task that loads
 * the device catalogs and then calls SyncTodDevice. SyncTodDevice picks a plain media upload or a
 * playlist upload, and an iTunes-track path or a library-media path. iOS uploads are queued in
 * batches inside a device transaction: each batch's commit callback re-enters SyncTodDevice, which
 * resumes at curIndex until no items remain. Results are recorded in the caller's existMedias map
 * and in plMedias, which SyncFinished links into the device playlist before raising
 * completeHandler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Data;
using System.Security.Cryptography;
using System.Threading;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Core;

using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Conversion;
using ZALRELIN.UI.Main;
using ZALRELIN.UI.DataCollectUtil;
using IxtaDor.DeviceRes.MediaCommon;

namespace IxtaDor.ToolBox
{
    /// <summary>
    /// A list row with a checkbox column and a name column. The name column shows the title, an
    /// HTML-coloured item count, a size label and a status icon. It also holds all per-item sync
    /// state, so one instance handles one upload run.
    /// </summary>
    [ToolboxItem(true)]
    public class iTunesResListItem 
         : GCustomListViewItem
     {
        #region Private member

        /// <summary>
        /// Source iTunes playlist. It is null when the row is built from an IPlaylist or a media
        /// list; UpdateProgress then titles the row with playlistTitle. IsPlaylist reads it on the
        /// non-1015 branches.
        /// </summary>
        private Syromex.iTunes.Playlist playlist;
        /// <summary>
        /// Tracks that passed ReCalCount's filters (local, not http, not PDF, file present). The
        /// iTunes-path loops walk it by index from curIndex.
        /// </summary>
        private List<Syromex.iTunes.Track> Tracks = new List<Syromex.iTunes.Track>();
        /// <summary>
        /// Duplicate detector for the device contents. LoadDeviceMedias fills it through
        /// InitExistsMedias before any upload, and each successful put adds to it, so later items
        /// can match earlier uploads.
        /// </summary>
        private MediaDeduplicationUtil mediaDpUtil;
        /// <summary>
        /// Target device. The first constructor leaves it null, so that row can only upload after
        /// DestDevice is set.
        /// </summary>
        private IMobileDevice destDevice;
        /// <summary>
        /// On Android it chooses the storage root by file size. For iOS it holds
        /// CardAvailableSpace, which each new upload reduces before being checked against a floor.
        /// </summary>
        private DeviceStorageUtil deviceStorageUtil;

        /// <summary>
        /// Most recent device task (catalog load or file put), kept so CancelSync can cancel it.
        /// </summary>
        IAsyncTask currentlyTask;
        /// <summary>
        /// Pending transaction commit, cancelled by CancelSync and cleared in CommitFinished.
        /// </summary>
        IAsyncTask commitTask;
        /// <summary>
        /// Failed items. UpdateProgress subtracts it from the done count, and ItemStatus uses it to
        /// pick the finished icon.
        /// </summary>
        int faileCount;

        /// <summary>
        /// Caller callback, raised with a null argument on every progress step.
        /// </summary>
        EventHandler updateProgressHandler;
        /// <summary>
        /// Caller callback, raised once the item has finished, either directly in SyncFinished or
        /// after the device playlist save completes.
        /// </summary>
        SyncCompletedHandler completeHandler;

        /// <summary>
        /// Counts every UpdateProgress call, whether the item was uploaded, skipped as a duplicate
        /// or failed.
        /// </summary>
        int syncedCount;
        /// <summary>
        /// Sum of source file sizes in bytes, added to by ReCalCount or checkValidMedia and never
        /// reset.
        /// </summary>
        private long totalSize = 0;

        private IPlaylist libraryPlaylist;
        private ILibaryPlayableMediaList mediaList;
        /// <summary>
        /// Library media whose local file exists, filled by checkValidMedia. The library-media
        /// loops walk it by index from curIndex.
        /// </summary>
        private List<IPlayableMedia> playMedias = new List<IPlayableMedia>();
        /// <summary>
        /// Device media that belong in the device playlist. They are gathered from duplicates,
        /// Android puts and iOS put callbacks, and RelationPlaylist adds their ids to dvplaylist.
        /// </summary>
        private List<IPlayableMedia> plMedias = new List<IPlayableMedia>();

        /// <summary>
        /// Dictionary owned by the caller, shared through UploadMediasToDevice. Keys are name plus
        /// size for iTunes tracks, or title plus id for library media; values are the matching
        /// device media.
        /// </summary>
        Dictionary<object, IPlayableMedia> existMedias;
        /// <summary>
        /// Receives the conversion task from ConverterToDevice; it is only stored.
        /// </summary>
        ConversionTaskItem conversionTaskItem;
        /// <summary>
        /// Resume position across commit batches. Each loop increments it before handling the item,
        /// so the next re-entry starts after that item even if it failed.
        /// </summary>
        int curIndex = 0;
        /// <summary>
        /// Number of iOS puts queued in the current transaction. It is reset at the start of each
        /// loop and compared with the batch size.
        /// </summary>
        int needCommitCunt = 0;
        /// <summary>
        /// Device playlist that the playlist paths find or create, and that RelationPlaylist fills.
        /// </summary>
        IPlaylist dvplaylist;
        /// <summary>
        /// True from BeginTransaction until CommitFinished. The loops use it to tell whether
        /// completion must wait for a commit callback.
        /// </summary>
        bool inTransaction = false;

        /// <summary>
        /// Number of valid items, set by ReCalCount or playlistInfo, used as the denominator in the
        /// progress label.
        /// </summary>
        private int tracksCount;
        private string playlistTitle = "";
        SyncStatus itemStatus;
        /// <summary>
        /// Filled as an out argument by GetRootPath on each Android upload.
        /// </summary>
        string CardType = "Internal";
        #endregion
        #region conponents
        
        /// <summary>
        /// Designer container, disposed with the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

            
        /// <summary>
        /// Disposes the designer components only on explicit disposal, then lets the base class
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two sub-items: a 30-pixel checkbox column and a 457-pixel name column. The name
        /// column holds the name label plus a size label and a 20x20 status image, both anchored
        /// top-right so they stay at the right edge when the width changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkHeader = new WUL.Ctrls.GCustomListViewSubItem();
            this.chkCheck = new WUL.Ctrls.GCheckBox();
            this.HeaderName = new WUL.Ctrls.GCustomListViewSubItem();
            this.labsubSize = new WUL.Ctrls.GLabel();
            this.imgState = new WUL.Ctrls.GImage();
            this.labName = new WUL.Ctrls.Html.GHtmlLabel();
            this.chkHeader.SuspendLayout();
            this.HeaderName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgState)).BeginInit();
            this.SuspendLayout();
            // 
            // chkHeader
            // 
            this.chkHeader.GControls.Add(this.chkCheck);
            this.chkHeader.Name = "chkHeader";
            this.chkHeader.Width = 30;
            // 
            // chkCheck
            // 
            this.chkCheck.AutoSize = true;
            this.chkCheck.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkCheck.Location = new System.Drawing.Point(4, 0);
            this.chkCheck.Name = "chkCheck";
            this.chkCheck.Size = new System.Drawing.Size(26, 40);
            this.chkCheck.TabIndex = 2;
            this.chkCheck.TabStop = true;
            // 
            // HeaderName
            // 
            this.HeaderName.GControls.Add(this.labsubSize);
            this.HeaderName.GControls.Add(this.imgState);
            this.HeaderName.GControls.Add(this.labName);
            this.HeaderName.Name = "HeaderName";
            this.HeaderName.Text = "gCustomListViewSubItem2";
            this.HeaderName.Width = 457;
            // 
            // labsubSize
            // 
            this.labsubSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labsubSize.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labsubSize.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.labsubSize.Location = new System.Drawing.Point(360, 12);
            this.labsubSize.Name = "labsubSize";
            this.labsubSize.Size = new System.Drawing.Size(67, 17);
            this.labsubSize.TabIndex = 6;
            // 
            // imgState
            // 
            this.imgState.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgState.Location = new System.Drawing.Point(433, 10);
            this.imgState.Name = "imgState";
            this.imgState.Size = new System.Drawing.Size(20, 20);
            this.imgState.TabIndex = 7;
            // 
            // labName
            // 
            this.labName.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labName.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.labName.Location = new System.Drawing.Point(7, 12);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(347, 17);
            this.labName.TabIndex = 9;
            this.labName.TabStop = true;
            this.labName.Text = "gHtmlLabel1";
            // 
            // iTunesResListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.chkHeader);
            this.GControls.Add(this.HeaderName);
            this.Name = "iTunesResListItem";
            this.Size = new System.Drawing.Size(503, 40);
            this.SubItems.Add(this.chkHeader);
            this.SubItems.Add(this.HeaderName);
            this.View = System.Windows.Forms.View.Details;
            this.chkHeader.ResumeLayout(false);
            this.chkHeader.PerformLayout();
            this.HeaderName.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgState)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Designer-created child controls; the checkbox is handed to the base class through
        /// InitCheckBox.
        /// </summary>
        private GCheckBox chkCheck;
        private GCustomListViewSubItem chkHeader;
        private GCustomListViewSubItem HeaderName;
        private GLabel labsubSize;
        private GImage imgState;
        private GHtmlLabel labName;

        #endregion

        /// <summary>
        /// Builds a row for an iTunes playlist with no device. ReCalCount runs here, filling
        /// Tracks, totalSize and the size label, and the count is shown in plain parentheses.
        /// </summary>
        public iTunesResListItem(Syromex.iTunes.Playlist plist, string text)
        : base()
        {
            InitializeComponent();
            this.playlist = plist;
            this.labName.Text = string.Format("{0}({1})", text, ReCalCount());
        }
        /// <summary>
        /// Gives the base list item the designer checkbox instead of letting it create its own.
        /// </summary>
        protected override GCheckBox InitCheckBox()
        {
            return chkCheck;
        }
        /// <summary>
        /// Passes the checkbox straight to the base setup.
        /// </summary>
        protected override void InitCheckBox(GCheckBox checkBox)
        {
            base.InitCheckBox(checkBox);
        }
        /// <summary>
        /// iTunes playlist row ready for upload. The two "\"" arguments put double quotes around
        /// the font face inside the HTML label; for example, text "Pop" with 12 valid tracks shows
        /// Pop (12) with the 12 in blue.
        /// </summary>
        public iTunesResListItem(Syromex.iTunes.Playlist plist, string text, IMobileDevice device, MediaDeduplicationUtil mediaDpUtil, DeviceStorageUtil deviceStorageUtil)
            : base()
        {
            InitializeComponent();
            this.playlist = plist;
            this.destDevice = device;
            this.mediaDpUtil = mediaDpUtil;
            this.deviceStorageUtil = deviceStorageUtil;
            this.labName.Text = string.Format("{0} (<font face={1}Open Sans{2} color=#00a4e9>{3}</font>)", text, "\"", "\"", ReCalCount());
        }
        /// <summary>
        /// Library playlist row. playlistInfo counts and collects the items, and the size label is
        /// hidden because this path never sets it.
        /// </summary>
        public iTunesResListItem(IPlaylist plist, string text, IMobileDevice device, MediaDeduplicationUtil mediaDpUtil, DeviceStorageUtil deviceStorageUtil)
            : base()
        {
            InitializeComponent();
            this.libraryPlaylist = plist;
            this.playlistTitle = text;
            this.destDevice = device;
            this.mediaDpUtil = mediaDpUtil;
            this.deviceStorageUtil = deviceStorageUtil;
            this.labName.Text = string.Format("{0} (<font face={1}Open Sans{2} color=#00a4e9>{3}</font>)", text, "\"", "\"", playlistInfo());
            this.labsubSize.Visible = false;
        }
        /// <summary>
        /// Row for a loose set of library media, shown like a playlist and synced through the same
        /// library-media paths.
        /// </summary>
        public iTunesResListItem(ILibaryPlayableMediaList addMedias, string text, IMobileDevice device, MediaDeduplicationUtil mediaDpUtil, DeviceStorageUtil deviceStorageUtil)
        : base()
        {
            InitializeComponent();
            this.mediaList = addMedias;
            this.playlistTitle = text;
            this.destDevice = device;
            this.mediaDpUtil = mediaDpUtil;
            this.deviceStorageUtil = deviceStorageUtil;
            this.labName.Text = string.Format("{0} (<font face={1}Open Sans{2} color=#00a4e9>{3}</font>)", text, "\"", "\"", playlistInfo());
            this.labsubSize.Visible = false;
        }
 
        /// <summary>
        /// Counts usable library items and collects them into playMedias. When no library playlist
        /// was given it walks mediaList directly. Otherwise it resolves each playlist item's
        /// MediaId through the current library manager's media list and drops ids that do not
        /// resolve. It appends without clearing, and the constructors call it once.
        /// </summary>
        private int playlistInfo()
        {
            int tempCount = 0;

            if (this.libraryPlaylist == null)
            {
                foreach (IPlayableMedia media in mediaList)
                {
                    if (checkValidMedia(media))
                        tempCount++;
                }
            }
            else
            {
                foreach (IPlaylistItem item in libraryPlaylist.Items)
                {
                    IPlayableMedia media = LibraryMgrHelper.currentLibraryManager.MediaList.Find(item.MediaId) as IPlayableMedia;
                    if (checkValidMedia(media))
                        tempCount++;
                }
            }
            this.tracksCount = tempCount;
            return tempCount;
        }
        /// <summary>
        /// Accepts media only when it is not null and its path, converted by
        /// Global.urlToStringForMac, names an existing local file. Each accepted media is appended
        /// to playMedias and its Size added to totalSize.
        /// </summary>
        private bool checkValidMedia(IPlayableMedia media)
        {
            if (media != null && File.Exists(Global.urlToStringForMac(media.Path)))
            {
                this.playMedias.Add(media);
                totalSize += media.Size;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves each playlist entry to a library track by TrackId and keeps it only if its
        /// converted path is non-empty, does not start with "http", does not end in ".pdf" (any
        /// case) and exists on disk. For example, entries for an http stream, a .PDF booklet and an
        /// existing 4 MB mp3 give a count of 1 and a size label for 4 MB. Tracks and totalSize are
        /// appended to, not reset.
        /// </summary>
        private int ReCalCount()
        {
            int tempCount = 0;
            foreach (Syromex.iTunes.PlaylistItem item in playlist.Items)
	        {
                // Entries whose TrackId is not found in the library are skipped without being
                // counted.
                Syromex.iTunes.Track track = IxtaDor.DeviceRes.MediaCommon.iTunesLibraryHelper.Library.Tracks.Find(item.TrackId);
                if (track != null)
                {
                    string path = Global.urlToStringForMac(track.Path);
                    if (!string.IsNullOrEmpty(path))
                    {
                        if (path.StartsWith("http"))
                         continue;

                        if(path.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                         continue;

                        if(!File.Exists(path))
                          continue;
                        this.Tracks.Add(track);

                        tempCount++;
                        totalSize += track.Size;
                    }
                  }
	        }
            this.tracksCount = tempCount;
            // Only the iTunes-playlist constructors fill the size label; the library constructors
            // hide it.
            this.labsubSize.Text = Global.GetFileSizeStr(totalSize);
            return tempCount;
        }
	    /// <summary>
	    /// Stores the shared map and callbacks, shows the busy icon and returns at once, leaving
	    /// the upload to a background AsyncTask. Entries added during the sync go into the caller's
	    /// dictionary object, so other items using the same map see them and reuse those uploads.
	    /// </summary>
	    public void UploadMediasToDevice(ref Dictionary<object, IPlayableMedia> medias, SyncCompletedHandler completeHandler, EventHandler updateProgressHandler)
        {
            this.existMedias = medias;
            this.updateProgressHandler = updateProgressHandler;
            this.completeHandler = completeHandler;
            ItemStatus = SyncStatus.Syncing;            
            AsyncTask task = new AsyncTask(SyncTaskCallBack);
            task.Start();            
        }
        /// <summary>
        /// Runs on the background task: loads device catalogs first, because duplicate detection
        /// needs them, then starts the upload chain. It returns true whatever the outcome.
        /// </summary>
        public bool SyncTaskCallBack(AsyncTask sender, object userState)
        {
            LoadDeviceMedias();
            SyncTodDevice();
            return true;
        }

        /// <summary>
        /// Loads only catalogs still in the NoLoad state, waiting up to 30 seconds for each load.
        /// Android devices have separate music and video managers; other platforms use the single
        /// MediaManager. After the loads, mediaDpUtil takes its snapshot of existing device media.
        /// The result is always true.
        /// </summary>
        private bool LoadDeviceMedias()
        {
            bool result = true; 

            if (destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                if (destDevice.MusicManager.SyncState == SyncState.NoLoad)
                {
                    currentlyTask = destDevice.MusicManager.Load();
                    currentlyTask.WaitDone(30000);
                    
                    currentlyTask = destDevice.MusicManager.Playlists.Load();
                    currentlyTask.WaitDone(30000);
                }

                if (destDevice.VideoManager.SyncState == SyncState.NoLoad)
                {
                    currentlyTask = destDevice.VideoManager.Load();
                    currentlyTask.WaitDone(30000);
                }
            }
            else
            {
                if (destDevice.MediaManager.SyncState == SyncState.NoLoad)
                {
                    currentlyTask = destDevice.MediaManager.Load();
                    currentlyTask.WaitDone(30000);

                    currentlyTask = destDevice.MediaManager.Playlists.Load();
                    currentlyTask.WaitDone(30000);
                }
            }

            mediaDpUtil.InitExistsMedias(destDevice);

            return result;
        }
   

        /// <summary>
        /// One progress step per handled item. It notifies the caller, bumps syncedCount and
        /// rewrites the label through SafeInvoke, because it runs on worker or callback threads.
        /// The shown done count is min(syncedCount - faileCount, tracksCount); for example, 4 steps
        /// with 1 failure out of 10 shows 3/10.
        /// </summary>
        private void UpdateProgress()
        {

            if (updateProgressHandler != null)
                updateProgressHandler(this, null);

            syncedCount++;

            this.SafeInvoke(new MethodInvoker(delegate
            {
                this.labName.Text = string.Format("{0} (<font face={1}Open Sans{2} color=#00a4e9>{3}</font>/{4})", 
                                                   this.playlist == null ? playlistTitle : playlist.Name, 
                                                   "\"", "\"", 
                                                   Math.Min((syncedCount - faileCount),tracksCount), 
                                                   tracksCount);
            }));
        }

        /// <summary>
        /// Entry point for the first pass and for every re-entry after a commit. Only the playlist
        /// branch looks at hasBeyond1015System here; AddMediasToDevice makes the same check itself.
        /// </summary>
        private void SyncTodDevice()
        {
            if (IsPlaylist)
            {
                if (Global.hasBeyond1015System)
                {
                    AddNewPlaylistToDeviceForNoiTunes();
                    return;
                }
                AddNewPlaylistToDevice();
            }
            else
                AddMediasToDevice();
        }
        /// <summary>
        /// Uploads items without creating a device playlist, in transaction-sized batches, resuming
        /// at curIndex.
        /// </summary>
        private void AddMediasToDevice()
        {
            if (Global.hasBeyond1015System)
            {
                AddMediasToDeviceForNoiTunes();
                return;
            }

            // Stays true only when the loop body never runs, meaning curIndex already reached the
            // end. The finally block then completes the sync.
            bool Finished = true;

            try
            {
                // Diagnostic trace. Its try/catch keeps any error there from stopping the upload.
                if(playlist != null)
                {
                   Trace.WriteLine(string.Format("<TG_iTunes>Playlist name:{0}, kind: {1}", playlist.Name, playlist.DistinguishedKind));
                }
            }
            catch
            {
            }

            try
            {
                needCommitCunt = 0;
                for (int i = curIndex; i < Tracks.Count; i++)
                {

                    // Each pass consumes trial quota before the item is tried. When the quota is
                    // exhausted the loop stops, but the finally block still commits what is
                    // queued.
                    if (!TrialCountCheck())
                    {
                        return;
                    }

                    // CancelSync only sets the status, so cancellation takes effect between items.
                    if (itemStatus == SyncStatus.Canceled)
                    {
                        return;
                    }

                    Finished = false;

                    // Advanced before the upload so a batch break or a failure never repeats this
                    // item on re-entry.
                    curIndex++;

                    Syromex.iTunes.Track track = Tracks[i];

                    SyncToDevice(track);

                    // Batch size: DeviceManagerUtil.UNINSTALLITUNES_UPDATA_COUNT by default, or 10
                    // when iTunes is installed or the platform is ICloudBackup.
                    int nCountNoITunesInstalled = DeviceManagerUtil.UNINSTALLITUNES_UPDATA_COUNT;

                    if (Global.CheckitunesInstall() || destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.ICloudBackup)
                    {
                        nCountNoITunesInstalled = 10;
                    }
                    // Batch full: leave so the finally block commits, and CommitFinished re-enters
                    // at curIndex. With 25 tracks and a batch of 10, commits cover indexes 0-9,
                    // 10-19 and 20-24. A final re-entry finds nothing left and calls SyncFinished.
                    if (inTransaction && needCommitCunt == nCountNoITunesInstalled)
                    {
                        return;
                    }
                }
            }
            finally
            {
                // Commits only when a transaction is open. Android uploads and runs made only of
                // duplicates never open one.
                CommitTransaction(CommitFinished);

                if (itemStatus != SyncStatus.Canceled)
                {
                    // Completes now if nothing was left to do or nothing was queued in a
                    // transaction. Otherwise completion waits for CommitFinished to re-enter with
                    // an empty range.
                    if (Finished || !inTransaction)
                    {
                        SyncFinished();
                    }
                }

            }

        }
        /// <summary>
        /// Same batched loop as AddMediasToDevice, but over library media in playMedias, uploaded
        /// through SyncToDeviceForNoiTunes.
        /// </summary>
        private void AddMediasToDeviceForNoiTunes()
        {
            bool Finished = true;

            try
            {
                needCommitCunt = 0;
                for (int i = curIndex; i < playMedias.Count; i++)
                {

                    if (!TrialCountCheck())
                    {
                        return;
                    }

                    if (itemStatus == SyncStatus.Canceled)
                    {
                        return;
                    }

                    Finished = false;

                    curIndex++;

                    IPlayableMedia track = playMedias[i];

                    SyncToDeviceForNoiTunes(track);

                    int nCountNoITunesInstalled = DeviceManagerUtil.UNINSTALLITUNES_UPDATA_COUNT;

                    if (Global.CheckitunesInstall() ||destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.ICloudBackup)
                    {
                        nCountNoITunesInstalled = 10;
                    }
                    if (inTransaction && needCommitCunt == nCountNoITunesInstalled)
                    {
                        return;
                    }
                }
            }
            finally
            {
                CommitTransaction(CommitFinished);
                if (itemStatus != SyncStatus.Canceled)
                {
                    if (Finished || !inTransaction)
                    {
                        SyncFinished();
                    }
                }
            }
        }
        /// <summary>
        /// For registered copies it always returns true. Otherwise it reads the current value for
        /// the "Media" key, refuses when that value is zero or less, and then commits 1 against the
        /// key, also when it has just refused. iMax is overwritten by the out argument before any
        /// use.
        /// </summary>
        private bool TrialCountCheck()
        {
            bool need = true;

            if (false == RegisterHelper.Registered)
            {
                int iMax = 10;

                int curValue = 0;

                RegisterHelper.GetValue(RegisterHelper.GetCurrentKey("Media"), out iMax, out curValue);

                if(curValue <= 0)
                    need = false;
            }

            if (false == RegisterHelper.Registered)
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), 1);
            }

            return need;
        }
        /// <summary>
        /// Commits -1 against the "Media" trial key when the copy is unregistered.
        /// </summary>
        private static void GoBackTrialCount()
        {
            if (false == RegisterHelper.Registered)
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), -1);
            }
        }

        /// <summary>
        /// Finds a device playlist named like the source or creates one: in MediaManager on
        /// FairPlay and ICloudBackup, in MusicManager on other platforms. It then uploads the
        /// tracks in batches. A track already in existMedias, uploaded earlier by this or another
        /// item, is reused for the playlist without an upload or trial charge.
        /// </summary>
        private void AddNewPlaylistToDevice()
        {
            bool Finished = true;

            try
            {
                if (IsPlaylist)
                {
                    //create new playlist
                    string playlist_name = playlist.Name;
                    // Runs again on every re-entry after a commit, so dvplaylist is looked up
                    // again each batch.
                    dvplaylist = DeviceManagerUtil.FindDestPlayListFromSrcPlaylist(playlist_name, destDevice);
                    if (dvplaylist == null)
                    {
                        //ADD PLAYLIST
                        if (destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.FairPlay || destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.ICloudBackup)
                        {
                            dvplaylist = destDevice.MediaManager.Playlists.Add(playlist_name);
                        }
                        else
                        {
                            dvplaylist = destDevice.MusicManager.Playlists.Add(playlist_name);
                        }
                    }

                    needCommitCunt = 0;
                    for (int i = curIndex; i < Tracks.Count; i++)
                    {


                        if (itemStatus == SyncStatus.Canceled)
                        {
                            return;
                        }


                        Finished = false;

                        curIndex++;

                        Syromex.iTunes.Track track = Tracks[i];

                        IPlayableMedia playMedia;

                        // True even when the stored value is null. That case is counted as a
                        // failure because there is no device media to link.
                        if (CheckExistMedias(track, out playMedia))
                        {
                            if( playMedia != null)
                            {
                               if (!plMedias.Contains(playMedia))
                                  plMedias.Add(playMedia);

                                this.SyncingFileName = track.Name;
                            }
                            else
                            {
                                faileCount++;
                            }

                            // A reused track gets its progress step here, since no upload callback
                            // will report it.
                            UpdateProgress();
                        }
                        else
                        {
                            // Trial quota is charged only for tracks that actually need uploading.
                            if (!TrialCountCheck())
                            {
                                return;
                            }

                            SyncToDevice(track);

                            int nCountNoITunesInstalled = DeviceManagerUtil.UNINSTALLITUNES_UPDATA_COUNT;

                            if (Global.CheckitunesInstall() || destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.ICloudBackup)
                            {
                                nCountNoITunesInstalled = 10;
                            }
                            if (inTransaction && needCommitCunt == nCountNoITunesInstalled)
                            {
                                return;
                            }
                        }
                    }
                }
            }
            finally
            {
                CommitTransaction(CommitFinished);
                if (itemStatus != SyncStatus.Canceled)
                {
                    if (Finished || !inTransaction)
                    {
                        // Short pause before SyncFinished links the collected media into the
                        // device playlist.
                        System.Threading.Thread.Sleep(100);
                        SyncFinished();
                    }
                }
            }
        }
        /// <summary>
        /// Library-media version of AddNewPlaylistToDevice. The device playlist is named after
        /// playlistTitle, and existing entries are matched by title plus id.
        /// </summary>
        private void AddNewPlaylistToDeviceForNoiTunes()
        {
            bool Finished = true;

            try
            {
                if (IsPlaylist)
                {
                    //create new playlist
                    string playlist_name = playlistTitle;
                    dvplaylist = DeviceManagerUtil.FindDestPlayListFromSrcPlaylist(playlist_name, destDevice);
                    if (dvplaylist == null)
                    {
                        //ADD PLAYLIST
                        if (destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.FairPlay || destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.ICloudBackup)
                        {
                            dvplaylist = destDevice.MediaManager.Playlists.Add(playlist_name);
                        }
                        else
                        {
                            dvplaylist = destDevice.MusicManager.Playlists.Add(playlist_name);
                        }
                    }


                    needCommitCunt = 0;

                    for (int i = curIndex; i < playMedias.Count; i++)
                    {

                        if (itemStatus == SyncStatus.Canceled)
                        {
                            return;
                        }


                        Finished = false;

                        curIndex++;

                        IPlayableMedia track = playMedias[i];


                        IPlayableMedia playMedia;

                        if (CheckExistMedias(track, out playMedia))
                        {

                            if (playMedia != null)
                            {
                                if (!plMedias.Contains(playMedia))
                                    plMedias.Add(playMedia);

                                // Library media have no Name, so the displayed file name comes
                                // from Title.
                                this.SyncingFileName = track.Title;
                            }
                            else
                            {
                                faileCount++;
                            }

                            UpdateProgress();
                        }
                        else
                        {
                            if (!TrialCountCheck())
                            {
                                 return;
                            }

                            SyncToDeviceForNoiTunes(track);

                            int nCountNoITunesInstalled = DeviceManagerUtil.UNINSTALLITUNES_UPDATA_COUNT;

                            if (Global.CheckitunesInstall() || destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.ICloudBackup)
                            {
                                nCountNoITunesInstalled = 10;
                            }
                            if (inTransaction && needCommitCunt == nCountNoITunesInstalled)
                            {
                                return;
                            }
                        }
                    }
                }
            }
            finally
            {
                CommitTransaction(CommitFinished);
                if (itemStatus != SyncStatus.Canceled)
                {
                    if (Finished || !inTransaction)
                    {
                        System.Threading.Thread.Sleep(100);
                        SyncFinished();
                    }
                }
            }
        }

        /// <summary>
        /// When RelationPlaylist starts a playlist save, completion moves to
        /// dvplaylistSaveCompletedHandler, so completeHandler still fires only once for this path.
        /// </summary>
        private void SyncFinished()
        {
            if (RelationPlaylist())
            {
                return;
            }

            // Setting Finished picks the icon from faileCount through the ItemStatus setter.
            ItemStatus = SyncStatus.Finished;

            if (this.completeHandler != null)
                this.completeHandler(this, null);
        }

        /// <summary>
        /// Opens a transaction only if the media manager supports IMobileTransaction and none is
        /// open. The iOS uploads call it on their first new file, so batches of duplicates never
        /// start one.
        /// </summary>
        private void BeginTransaction()
        {
            if (destDevice.MediaManager is IMobileTransaction && !inTransaction)
            {
                inTransaction = true;
                ((IMobileTransaction)destDevice.MediaManager).BeginTransaction();
            }
        }
        /// <summary>
        /// Hands CommitFinished to the device commit. When no transaction is open it makes no call
        /// and returns whatever commitTask holds, which is null after a CommitFinished.
        /// </summary>
        private IAsyncTask CommitTransaction(SyncCompletedHandler commitFinished)
        {
            if (destDevice.MediaManager is IMobileTransaction && inTransaction)
            {
                commitTask = ((IMobileTransaction)destDevice.MediaManager).Commit(commitFinished);
            }

            return commitTask;
        }

        /// <summary>
        /// Runs when a commit finishes and re-enters SyncTodDevice for the next batch from
        /// curIndex. It waits 500 ms first when iTunes is not installed. After CancelSync the
        /// re-entered loop returns at its cancel check, and the Canceled status stops any
        /// completion.
        /// </summary>
        public void CommitFinished(object sender, SyncCompletedEventArgs e)
        {
            inTransaction = false;
            commitTask = null;

            if (!Global.CheckitunesInstall())
                System.Threading.Thread.Sleep(500);
            SyncTodDevice();
        }

        /// <summary>
        /// FairPlay and ICloudBackup take the iOS path; every other platform takes the Android
        /// path.
        /// </summary>
        private bool SyncToDevice(Syromex.iTunes.Track track)
        {
            if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.FairPlay || destDevice.DeviceInfo.OSPlatform == MobilePlatformID.ICloudBackup)
            {

                return SyncToIosDeviceEx(track);
            }
            else
            {
                return SyncToAndroidDeviceEx(track);
            }

        }

        /// <summary>
        /// Converts the file when the device needs it and counts a failed conversion. The upload is
        /// called either way: an empty or missing converted name makes the target method fall back
        /// to the source path. The flag chooses the iOS or Android uploader, and a false result
        /// also triggers a progress step here.
        /// </summary>
        private bool SyncToDeviceForNoiTunes(IPlayableMedia media)
        {
            string convertedFileName = "";
            bool ddConvert = (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.FairPlay || destDevice.DeviceInfo.OSPlatform == MobilePlatformID.ICloudBackup);
            if (DeviceManagerUtil.NeedConvert(destDevice, media.Path)
                && !DeviceManagerUtil.ConverterToDevice(media.Path, out convertedFileName, out conversionTaskItem, destDevice, null))
            {
                faileCount++;
            }
            
            bool success = ddConvert ? SyncLibraryDataToiOSDevice(media, convertedFileName) : SyncLibraryDataToAndroidDevice(media, convertedFileName);
            if (!success)
            {
                UpdateProgress();
            }

            return success;
        }

        /// <summary>
        /// A failed conversion counts one failure and skips the upload; a successful one uploads
        /// the converted file instead of the source.
        /// </summary>
        private bool SyncToIosDeviceEx(Syromex.iTunes.Track track)
        {
            bool result;
            string convertedFileName = string.Empty;
            if (DeviceManagerUtil.NeedConvert(destDevice, track.Path))
            {
                result = DeviceManagerUtil.ConverterToDevice(track.Path, out convertedFileName, out conversionTaskItem, destDevice, null);
                if (result)
                {
                    result = SynciTunesToIOSDevice(track, convertedFileName);
                }
                else
                {
                    faileCount++;
                }
            }
            else
            {
                result = SynciTunesToIOSDevice(track);
            }

            // A false result, from a failed conversion, a low-space stop or an exception, gets a
            // progress step here.
            if (!result)
            {
                UpdateProgress();
            }

            return result;
        }
        /// <summary>
        /// Same conversion and fallback flow as the iOS version, but it sets SyncingFileName before
        /// starting and uploads synchronously.
        /// </summary>
        private bool SyncToAndroidDeviceEx(Syromex.iTunes.Track track)
        {
            bool result;
            string convertedFileName = string.Empty;
            SyncingFileName = track.Name;

            if (DeviceManagerUtil.NeedConvert(destDevice, track.Path))
            {
                result = DeviceManagerUtil.ConverterToDevice(track.Path, out convertedFileName, out conversionTaskItem, destDevice, null);
                if (result)
                {
                    result = SynciTunesToAndroidDevice(track, convertedFileName);
                }
                else
                {
                    faileCount++;
                }
            }
            else
            {
                result = SynciTunesToAndroidDevice(track);
            }

            if (!result)
            {
                UpdateProgress();
            }

            return result;
        }

        /// <summary>
        /// Synchronous Android upload of an iTunes track. Audio files get their ID3 tags fixed and
        /// the Audio category; anything else is treated as Video. The size always comes from the
        /// file actually sent. A media with the same size, name and category on the device is
        /// reused. Otherwise the file is put under the storage root and destination path, and the
        /// method waits for the put to finish. Each attempt gets exactly one progress step.
        /// </summary>
        private bool SynciTunesToAndroidDevice(Syromex.iTunes.Track track, string fileName = "")
        {
            long fsize = 0;
            bool result = true;
            // Reduces to "name empty or file missing": either way the original track path is used
            // instead of a converted file.
            if (String.Empty == fileName || (String.Empty != fileName && false == File.Exists(fileName)))
            {
                fileName = track.Path;
                fsize = track.Size;
                fileName = Global.urlToStringForMac(fileName);

            }

            MediaCategoryType category = MediaCategoryType.Video;

            if (DeviceManagerUtil.IsAudio(fileName))
            {
                DeviceManagerUtil.FixID3Info(track, fileName);
                category = MediaCategoryType.Audio;
            }
            FileInfo info = new FileInfo(fileName);
            fsize = info.Length;
            object existsMedia = null;

            //检查是否存在相同的音视频文件
            if (mediaDpUtil.CheckMediaInExistsMedias(fsize, track.Name, category, out existsMedia))
            {
                AddMediaToExistMedias(track, existsMedia);
                IPlayableMedia tempMedia = existsMedia as IPlayableMedia;
                if (!plMedias.Contains(tempMedia))
                    plMedias.Add(tempMedia);

                UpdateProgress();


            }
            else
            {
                // The root depends on the file size, and CardType receives the storage type that
                // GetRootPath chose.
                string root = this.deviceStorageUtil.GetRootPath(fsize, out CardType);
                root = destDevice.FileManager.Path.Combine(root, DeviceManagerUtil.GetDestPath(track));

                try
                {

                    if (String.Empty == fileName || (String.Empty != fileName && false == File.Exists(fileName)))
                    {
                        fileName = track.Path;
                        fileName = Global.urlToStringForMac(fileName);
                    }

                    IFileProvider fileSource = null;

                    if (DeviceManagerUtil.IsAudio(fileName))
                    {
                        IPlayableMedia audio = destDevice.MusicManager.Musics.Add(destDevice.FileManager.Path.Combine(root, Path.GetFileName(fileName)));
                        fileSource = new FileProvider(fileName);
                        // The media object passed as user state comes back to
                        // AndroidTaskSyncComplete, which only reports statistics.
                        currentlyTask = audio.Put(fileSource, AndroidTaskSyncComplete, audio);

                        // WaitDone with no timeout blocks this background thread until the put
                        // ends, which makes Android uploads one at a time.
                        if (currentlyTask.WaitDone())
                        {
                            if (!plMedias.Contains(audio))
                                plMedias.Add(audio);

                            mediaDpUtil.AddMediaToExistsMedias(audio);
                            AddMediaToExistMedias(track, audio);
                        }
                        else
                        {
                            result = false;
                            // Removes the placeholder entry created by Add so a failed upload
                            // leaves nothing listed on the device.
                            destDevice.MusicManager.Musics.Remove(audio as IAudio);
                            // A cancelled put is not counted as a failure.
                            if (!currentlyTask.IsCancelled)
                            {
                                faileCount++;
                            }
                        }
                    }
                    else
                    {
                        // Uses the folder matching the root path. If it is missing, it creates one
                        // as MyVideo, and if that also gives null, it falls back to the first
                        // existing folder.
                        IVideoFolder videoFolder = this.destDevice.VideoManager.Folders.Find(root);
                        if (videoFolder == null) videoFolder = this.destDevice.VideoManager.Folders.Add(root, MediaFolderCategory.MyVideo);

                        if (videoFolder == null && this.destDevice.VideoManager.Folders.Count > 0)
                        {
                            videoFolder = this.destDevice.VideoManager.Folders[0];
                        }

                        IVideo video = videoFolder.Items.Add(Path.GetFileName(fileName));
                        fileSource = new FileProvider(fileName);
                        currentlyTask = video.Put(fileSource, AndroidTaskSyncComplete, video);

                        if (currentlyTask.WaitDone())
                        {
                            AddMediaToExistMedias(track, video);
                            mediaDpUtil.AddMediaToExistsMedias(video);
                        }
                        else
                        {
                            result = false;
                            videoFolder.Items.Remove(video);
                            if (!currentlyTask.IsCancelled)
                            {
                                faileCount++;
                            }
                        }
                    }

                    UpdateProgress();

                }
                catch (Exception ex)
                {
                    // Any exception counts one failure and still takes a progress step, so the
                    // counter stays in line with the items.
                    faileCount++;
                    result = false;
                    UpdateProgress();

                    Loger.WriteLine("iTunesResListItem SynciTunesToAndroidDevice Except", ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Android upload for library media. It follows SynciTunesToAndroidDevice but skips the ID3
        /// fix, names audio files Title plus the source extension, builds the destination path from
        /// the media and device, and records results under the title-plus-id key.
        /// </summary>
        private bool SyncLibraryDataToAndroidDevice(IPlayableMedia playableMedia, string fileName = "")
        {
            long fsize = 0;
            bool result = true;
            if (String.Empty == fileName || (String.Empty != fileName && false == File.Exists(fileName)))
            {
                fileName = playableMedia.Path;
                fileName = Global.urlToStringForMac(fileName);
                fsize = playableMedia.Size;
            }

            MediaCategoryType category = MediaCategoryType.Video;

            if (DeviceManagerUtil.IsAudio(fileName))
            {
                category = MediaCategoryType.Audio;
            }
            FileInfo info = new FileInfo(fileName);
            fsize = info.Length;
            object existsMedia = null;

            //检查是否存在相同的音视频文件
            if (mediaDpUtil.CheckMediaInExistsMedias(fsize, playableMedia.Title, category, out existsMedia))
            {
                AddMediaToExistMedias(playableMedia, existsMedia);

                IPlayableMedia tempMedia = existsMedia as IPlayableMedia;
                if (!plMedias.Contains(tempMedia))
                    plMedias.Add(tempMedia);

                UpdateProgress();


            }
            else
            {
                string root = this.deviceStorageUtil.GetRootPath(fsize, out CardType);
                root = destDevice.FileManager.Path.Combine(root, DeviceManagerUtil.GetDestPath(playableMedia, destDevice));

                try
                {

                    if (String.Empty == fileName || (String.Empty != fileName && false == File.Exists(fileName)))
                    {
                        fileName = playableMedia.Path;
                    }

                    IFileProvider fileSource = null;

                    if (DeviceManagerUtil.IsAudio(fileName))
                    {
                        // Uses the library title, not the file's own name, as the device file
                        // name, keeping the source file's extension.
                        IPlayableMedia audio = destDevice.MusicManager.Musics.Add(destDevice.FileManager.Path.Combine(root, playableMedia.Title + Path.GetExtension(fileName)));
                        fileSource = new FileProvider(fileName);
                        currentlyTask = audio.Put(fileSource, AndroidTaskSyncComplete, audio);

                        if (currentlyTask.WaitDone())
                        {
                            if (!plMedias.Contains(audio))
                                plMedias.Add(audio);

                            mediaDpUtil.AddMediaToExistsMedias(audio);
                            AddMediaToExistMedias(playableMedia, audio);
                        }
                        else
                        {
                            result = false;
                            destDevice.MusicManager.Musics.Remove(audio as IAudio);
                            if (!currentlyTask.IsCancelled)
                            {
                                faileCount++;
                            }
                        }
                    }
                    else
                    {
                        IVideoFolder videoFolder = this.destDevice.VideoManager.Folders.Find(root);
                        if (videoFolder == null) videoFolder = this.destDevice.VideoManager.Folders.Add(root, MediaFolderCategory.MyVideo);

                        if (videoFolder == null && this.destDevice.VideoManager.Folders.Count > 0)
                        {
                            videoFolder = this.destDevice.VideoManager.Folders[0];
                        }

                        IVideo video = videoFolder.Items.Add(Path.GetFileName(fileName));
                        fileSource = new FileProvider(fileName);
                        currentlyTask = video.Put(fileSource, AndroidTaskSyncComplete, video);

                        if (currentlyTask.WaitDone())
                        {
                            AddMediaToExistMedias(playableMedia, video);
                            mediaDpUtil.AddMediaToExistsMedias(video);
                        }
                        else
                        {
                            result = false;
                            videoFolder.Items.Remove(video);
                            if (!currentlyTask.IsCancelled)
                            {
                                faileCount++;
                            }
                        }
                    }

                    UpdateProgress();

                }
                catch (Exception ex)
                {
                    faileCount++;
                    result = false;
                    UpdateProgress();

                    Loger.WriteLine("iTunesResListItem SynciTunesToAndroidDevice Except", ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Queues an iOS upload inside the device transaction without waiting. IOSTaskSyncComplete
        /// later records the result and takes the progress step. Duplicates are resolved
        /// immediately and take their progress step here. An exception counts one failure.
        /// </summary>
        private bool SynciTunesToIOSDevice(Syromex.iTunes.Track track, string fileName = "")
        {
            bool result = true;

            try
            {
                long fsize = 0;
                if (String.Empty == fileName || (String.Empty != fileName && false == File.Exists(fileName)))
                {
                    fileName = track.Path;
                    fileName = Global.urlToStringForMac(fileName);
                }
                //fix empty track info
                DeviceManagerUtil.FixID3Info(track, fileName);

                FileProvider fileSource = new FileProvider(fileName);
                fsize = fileSource.Length;
                object existsMedia = null;

                Loger.WriteLine(string.Format("iTunesResListItem SynciTunesToIOSDevice:{0}", fileName), LogLevel.Debug);


                //判断需要导入的文件是否已经存在
                MediaCategoryType category = DeviceManagerUtil.GetMediaCategoryTypeFromTrack(track);
                // Playlist kinds listed below map to fixed categories that replace the track's own
                // category. For example, an Audio track in a playlist whose DistinguishedKind is 2
                // is uploaded as Video. Any other kind keeps the track's category.
                MediaCategoryType lastCategory = MediaCategoryType.Other;
                try
                {
                    if (playlist != null)
                    {
                        if (playlist.DistinguishedKind == 4)
                        {
                            lastCategory = MediaCategoryType.Audio;
                        }
                        else if (playlist.DistinguishedKind == 47)
                        {
                            lastCategory = MediaCategoryType.Podcast;
                        }
                        else if (playlist.DistinguishedKind == 2)
                        {
                            lastCategory = MediaCategoryType.Video;
                        }
                        else if (playlist.DistinguishedKind == 48)
                        {
                            lastCategory = MediaCategoryType.Audiobook;
                        }
                        else if (playlist.DistinguishedKind == 10)
                        {
                            lastCategory = MediaCategoryType.TV;
                        }
                        else if (playlist.DistinguishedKind == 3)
                        {
                            lastCategory = MediaCategoryType.Movie;
                        }
                    }
                }
                catch
                {
                }

                // Other means no mapping applied, so the category from the track is kept.
                if (lastCategory != MediaCategoryType.Other && lastCategory != category)
                {
                    category = lastCategory;
                }

                if (!mediaDpUtil.CheckMediaInExistsMedias(fsize, track.Name, category, out existsMedia))
                {
                    // The transaction opens only when a new file is actually uploaded.
                    BeginTransaction();
                    // Reserves the file size plus 1 MB and stops below 50 MB left. With 60 MB
                    // free, a 5 MB file leaves 54 MB and is sent; the next 5 MB file would leave
                    // 48 MB and returns false. The reservation stays subtracted in that case.
                    deviceStorageUtil.CardAvailableSpace -= (fsize + 1024 * 1024);

                    if (deviceStorageUtil.CardAvailableSpace < (50 * 1024 * 1024))
                    {
                        return false;
                    }

                    IPlayableMedia playmedia = destDevice.MediaManager.Medias.Add(track.Name + Path.GetExtension(fileName), category);

                    // The put finishes later in IOSTaskSyncComplete, after or at the transaction
                    // commit.
                    currentlyTask = playmedia.Put(fileSource, IOSTaskSyncComplete, playmedia);

                    //add to Exists Medias
                    AddMediaToExistMedias(track, playmedia);
                    // Counts toward the batch limit that makes the calling loop stop and commit.
                    needCommitCunt++;
                }
                else
                {
                    Loger.WriteLine(string.Format("iTunesResListItem SynciTunesToIOSDevice:{0} Exsist", fileName), LogLevel.Debug);
                    IPlayableMedia tempMedia = existsMedia as IPlayableMedia;

                    AddMediaToExistMedias(track, tempMedia);
                    if (!plMedias.Contains(tempMedia))
                        plMedias.Add(tempMedia);

                    this.SyncingFileName = track.Name;
                    UpdateProgress();
                }
            }
            catch (Exception ex)
            {
                result = false;
                UpdateProgress();

                Loger.WriteLine(string.Format("iTunesResListItem SynciTunesToIOSDevice:{0} except", fileName), ex);
                faileCount++;
            }

            return result;
        }

        /// <summary>
        /// Library-media counterpart of SynciTunesToIOSDevice. It returns false early when the
        /// local file is missing, takes the category from the library type and names the device
        /// entry Title plus the file extension.
        /// </summary>
        private bool SyncLibraryDataToiOSDevice(IPlayableMedia playmedia, string fileName = "")
        {
           bool result = true;

            try
            {
                long fsize = 0;
                if (String.Empty == fileName || (String.Empty != fileName && false == File.Exists(fileName)))
                {
                    fileName = playmedia.Path;
                    fileName = Global.urlToStringForMac(fileName);
                }
                
                if (!File.Exists(fileName))
                {
                    return false;
                }
                
                FileProvider fileSource = new FileProvider(fileName);
                fsize = fileSource.Length;
                object existsMedia = null;

                Loger.WriteLine(string.Format("iTunesResListItem SynciTunesToIOSDevice:{0}", fileName), LogLevel.Debug);


                //判断需要导入的文件是否已经存在

                MediaCategoryType category = MediaCategoryType.Other;
                // Music maps to Audio, TVShows to TV and Movie to Video; any other library type
                // uploads as Other.
                LibraryType libType = LibraryMgrHelper.libraryType;
                if (libType == LibraryType.Music)
                {
                    category = MediaCategoryType.Audio;
                }
                else if (libType == LibraryType.TVShows)
                {
                    category = MediaCategoryType.TV;
                }
                else if (libType == LibraryType.Movie)
                {
                    category = MediaCategoryType.Video;
                }
                if (!mediaDpUtil.CheckMediaInExistsMedias(fsize, playmedia.Title, category, out existsMedia))
                {
                    BeginTransaction();
                    deviceStorageUtil.CardAvailableSpace -= (fsize + 1024 * 1024);

                    if (deviceStorageUtil.CardAvailableSpace < (50 * 1024 * 1024))
                    {
                        return false;
                    }
                    IPlayableMedia playm = destDevice.MediaManager.Medias.Add(playmedia.Title + Path.GetExtension(fileName), category);

                    currentlyTask = playm.Put(fileSource, IOSTaskSyncComplete, playm);

                    //add to Exists Medias
                    AddMediaToExistMedias(playmedia, playm);

                    needCommitCunt++;
                }
                else
                {
                    Loger.WriteLine(string.Format("iTunesResListItem SynciTunesToIOSDevice:{0} Exsist", fileName), LogLevel.Debug);
                    IPlayableMedia tempMedia = existsMedia as IPlayableMedia;

                    AddMediaToExistMedias(playmedia, tempMedia);
                    if (!plMedias.Contains(tempMedia))
                        plMedias.Add(tempMedia);

                    this.SyncingFileName = playmedia.Title;
                    UpdateProgress();
                }
            }
            catch (Exception ex)
            {
                result = false;
                UpdateProgress();

                Loger.WriteLine(string.Format("iTunesResListItem SynciTunesToIOSDevice:{0} except", fileName), ex);
                faileCount++;
            }

            return result;
        }

        

        /// <summary>
        /// Keys iTunes tracks by name followed by size, so "Song" of 4000 bytes becomes "Song4000".
        /// The first entry for a key is kept; later ones are ignored.
        /// </summary>
        private void AddMediaToExistMedias(Syromex.iTunes.Track track, object existsMedia)
        {
            string key = track.Name + track.Size.ToString();
            if (!existMedias.ContainsKey(key))
            {
                existMedias.Add(key, existsMedia as IPlayableMedia);
            }
        }

        /// <summary>
        /// Keys library media by title followed by id. A null id leaves just the title, because the
        /// ?. yields null and string concatenation treats null as empty.
        /// </summary>
        private void AddMediaToExistMedias(IPlayableMedia media, object existsMedia)
        {
            string key = media.Title + media.Id?.ToString();
            if (!existMedias.ContainsKey(key))
            {
                existMedias.Add(key, existsMedia as IPlayableMedia);
            }
        }

        /// <summary>
        /// Looks up a track by the same name-plus-size key used when recording. It returns true
        /// whenever the key exists, even if its stored media is null.
        /// </summary>
        private bool CheckExistMedias(Syromex.iTunes.Track track, out IPlayableMedia media)
        {
            media = null;
            string key = track.Name + track.Size.ToString();
            bool result = false;
            if (existMedias.ContainsKey(key))
            {
                existMedias.TryGetValue(key, out media);
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Library-media lookup using the title-plus-id key.
        /// </summary>
        private bool CheckExistMedias(IPlayableMedia playMedia, out IPlayableMedia media)
        {
            media = null;
            string key = playMedia.Title + playMedia.Id?.ToString();
            bool result = false;
            if (existMedias.ContainsKey(key))
            {
                existMedias.TryGetValue(key, out media);
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Adds to dvplaylist the id of each plMedias entry that the playlist does not already
        /// hold, comparing ids with object.Equals. If anything was added, it starts an asynchronous
        /// save and returns true, so the caller leaves completion to the save callback.
        /// Non-playlist items and a missing device playlist return false.
        /// </summary>
        private bool RelationPlaylist()
        {
            bool result = false;
            if (!IsPlaylist)
                return result;

            if (dvplaylist == null)
                return result;

            bool needAdd = false;
            foreach (IPlayableMedia media in plMedias)
            {
                bool exsits = false;
                foreach (IPlaylistItem item in dvplaylist.Items)
                {
                    if (((object)item.MediaId).Equals(media.Id))
                    {
                        exsits = true;
                        break;
                    }
                }
                if (!exsits)
                {
                    dvplaylist.Items.Add(media.Id);
                    needAdd = true;
                }
            }


            if (needAdd)
            {
                dvplaylist.Save(dvplaylistSaveCompletedHandler);
            }

            return needAdd;
        }

        /// <summary>
        /// Runs after the device playlist save. It marks the item finished and notifies the caller,
        /// in place of the direct path in SyncFinished.
        /// </summary>
        public void dvplaylistSaveCompletedHandler(object sender, SyncItemCompletedEventArgs e)
        {


            ItemStatus = SyncStatus.Finished;

            if (this.completeHandler != null)
                this.completeHandler(this, null);
        }


        /// <summary>
        /// Reports Android put outcomes to data collection only. Failure counting and progress are
        /// done by the waiting uploader. A success with no media in the user state is not reported.
        /// </summary>
        void AndroidTaskSyncComplete(object sender, SyncCompletedEventArgs e)
        {

            IPlayableMedia result = null;

            if (e.UserState != null)
            {
                result = e.UserState as IPlayableMedia;
            }
            if (e.Result == SyncResult.Success)
            {
                if (result != null)
                {
                    SimpleDataCollectHelper.MediaToDevice_CompleteCollect(destDevice.Connection.DeviceInfo.OSPlatform.ToString(), TransferFromType.iTunes.ToString(), "Success", DeviceManagerUtil.GetCardType(result), string.Empty);

                }
            }
            else
            {
                SimpleDataCollectHelper.MediaToDevice_CompleteCollect(destDevice.Connection.DeviceInfo.OSPlatform.ToString(), TransferFromType.iTunes.ToString(), "Failed", DeviceManagerUtil.GetCardType(result), string.IsNullOrEmpty(e.ErrorText) ? "WriteToDevice" : e.ErrorText);
            }
        }
        /// <summary>
        /// Completes an iOS put. On success it records the device media for the playlist and for
        /// duplicate detection. A failure that was not a cancellation counts once. Every outcome
        /// gets the item's single progress step.
        /// </summary>
        void IOSTaskSyncComplete(object sender, SyncCompletedEventArgs e)
        {
            IPlayableMedia result = null;

            if (e.UserState != null)
            {
                result = e.UserState as IPlayableMedia;
            }
            if (e.Result == SyncResult.Success)
            {
                if (result != null)
                {
                    SimpleDataCollectHelper.MediaToDevice_CompleteCollect(destDevice.Connection.DeviceInfo.OSPlatform.ToString(), TransferFromType.iTunes.ToString(), "Success", DeviceManagerUtil.GetCardType(result), string.Empty);

                    this.SyncingFileName = result.Title;

                    if (!plMedias.Contains(result))
                    {
                        plMedias.Add(result);
                    }
                    mediaDpUtil.AddMediaToExistsMedias(result);
                }
            }
            else
            {
                SimpleDataCollectHelper.MediaToDevice_CompleteCollect(destDevice.Connection.DeviceInfo.OSPlatform.ToString(), TransferFromType.iTunes.ToString(), "Failed", DeviceManagerUtil.GetCardType(result), string.IsNullOrEmpty(e.ErrorText) ? "WriteToDevice" : e.ErrorText);
                if (!e.Cancelled)
                {
                    faileCount++;
                }
            }

            UpdateProgress();
        }


        /// <summary>
        /// With hasBeyond1015System set, every item is treated as a playlist. Otherwise Android
        /// treats the source as a playlist unless its DistinguishedKind is one of the listed
        /// values. FairPlay and ICloudBackup treat it as a playlist unless it is a plain or smart
        /// iTunes playlist. Any other platform gives false.
        /// </summary>
        private bool IsPlaylist
        {
            get
            {
                bool IsPlaylist = false;
                if (Global.hasBeyond1015System)
                {
                    IsPlaylist = true;
                }
                else
                {
                    switch (destDevice.DeviceInfo.OSPlatform)
                    {
                        case MobilePlatformID.Android:
                            IsPlaylist = !(playlist.DistinguishedKind == 2
                                        || playlist.DistinguishedKind == 5
                                        || playlist.DistinguishedKind == 3
                                        || playlist.DistinguishedKind == 4
                                        || playlist.DistinguishedKind == 26
                                        || playlist.DistinguishedKind == 47
                                        || playlist.DistinguishedKind == 48);
                            break;
                        case MobilePlatformID.FairPlay:
                        case MobilePlatformID.ICloudBackup:
                            IsPlaylist = playlist.Kind != Syromex.iTunes.PlaylistKind.ITunesPlaylist && playlist.Kind != Syromex.iTunes.PlaylistKind.ITunesSmartPlaylist;
                            break;
                    }
                }

                return IsPlaylist;
            }
        }

        /// <summary>
        /// Cancels the running device task and any pending commit, then sets Canceled, which the
        /// loops check before each item and which stops completion from being raised.
        /// </summary>
        public void CancelSync()
        {

            if (this.currentlyTask != null)
            {
                currentlyTask.Cancel();
            }

            if (commitTask != null)
            {
                commitTask.Cancel();
            }
            ItemStatus = SyncStatus.Canceled;
        }

        /// <summary>
        /// Called from worker and callback threads, so the icon change goes through SafeInvoke and
        /// also makes the image visible.
        /// </summary>
        private void SetImgStateSkinName(string skinName)
        {
             this.SafeInvoke(new MethodInvoker(delegate
             {
                 this.imgState.Visible = true;
                 this.imgState.SkinName = skinName;
             }));
        }
        #region Property
        public Syromex.iTunes.Playlist Playlist
        {
            get { return this.playlist; }
        }
        /// <summary>
        /// Returns the live list that ReCalCount filled, not a copy.
        /// </summary>
        public List<Syromex.iTunes.Track> CurTracks
        {
            get { return Tracks; }
        }
        /// <summary>
        /// Returns the live list of library media collected by playlistInfo.
        /// </summary>
        public List<IPlayableMedia> currentMedias
        {
            get { return playMedias; }
        }

        public int TraksCount
        {
            get { return tracksCount; }
        }
        public long TotalSize
        {
            get
            {
                return totalSize;
            }
        }
        /// <summary>
        /// Every status change also updates the icon. Syncing shows the loading animation.
        /// Canceled, and Finished with any failure, show ExportfinishedImageB. Finished with no
        /// failures shows ExportFinishedImage. Wait leaves the icon as it is.
        /// </summary>
        public SyncStatus ItemStatus
        {
            get
            {
                return itemStatus;
            }
            set
            {
                itemStatus = value;
                switch (value)
                {
                    case SyncStatus.Syncing:
                        SetImgStateSkinName("loadingAnimateEx");
                        break;
                    case SyncStatus.Canceled:
                        SetImgStateSkinName("ExportfinishedImageB");
                        break;
                    case SyncStatus.Finished:
                        {
                            if (faileCount > 0)
                            {
                                SetImgStateSkinName("ExportfinishedImageB");
                            }
                            else
                            {
                                SetImgStateSkinName("ExportFinishedImage");
                            }
                        }
                        break;
                    case SyncStatus.Wait:
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Name of the item last handled. It is set from the worker thread and from put callbacks.
        /// </summary>
        public string SyncingFileName
        {
            get;
            set;
        }
        public int FailCount
        {
            get { return faileCount; }
        }

        /// <summary>
        /// Settable so that a row built without a device can be given one before
        /// UploadMediasToDevice.
        /// </summary>
        public IMobileDevice DestDevice
        {
            get { return destDevice; }
            set { destDevice = value; }
        }

        #endregion
    }



}
