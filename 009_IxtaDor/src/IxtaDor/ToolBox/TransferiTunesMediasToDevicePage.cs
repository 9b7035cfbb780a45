/*
 * Shows a page that lists playlists from a media library, lets the user check some, and copies
 * their tracks to a connected mobile device. On Load, InitDataEx runs InitDataCallBack on an
 * AsyncTask to fill lvPlayList with iTunesResListItem rows. CalSelectTrackSizeFinished then shows
 * the selected count and size, plus a warning when device space is short. Checking rows reruns
 * that size task. btnSync_Click checks the device state and the registration quota, then
 * SyncStartUpdateUI calls StartSync, which uploads the checked rows one after another until
 * SyncedALLFinished shows the result. The device field, the size and count totals and syncedMedias
 * are shared by these steps, and callbacks from worker tasks change controls only through
 * SafeInvoke or SafeBeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using DevForce = ZALRELIN.Device;
using iTunesApp = Syromex.iTunes;
using WUL.Core;
using WUL.Localization;
using ZALRELIN.UI.Main;
using WUL.Ctrls.Html;
using ZALRELIN.Common;
using IxtaDor.DeviceRes;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.Util;


namespace IxtaDor.ToolBox
{
    /// <summary>
    /// Each row of lvPlayList is an iTunesResListItem, and the loops in this class cast every item
    /// to that type, so only that type may be added to the list.
    /// </summary>
    [ToolboxItem(true)]
    public class TransferiTunesMediasToDevicePage : GUserControl
    {
        /// <summary>
        /// Target device for sizing and upload; cbDeviceLists_SelectedIndexChanged replaces it, and
        /// ConnectForm.ShowConnect may replace it through its ref argument.
        /// </summary>
        DevForce.IMobileDevice device;
        /// <summary>
        /// Passed to every list item; SyncStartUpdateUI calls InitExistsMedias on the current
        /// device just before each transfer run.
        /// </summary>
        MediaDeduplicationUtil mediaDpUtil = new MediaDeduplicationUtil();
        /// <summary>
        /// Also passed to every list item; StartSync calls ReGetDeviceStorage before each item
        /// begins uploading.
        /// </summary>
        DeviceStorageUtil deviceStorageUtil = new DeviceStorageUtil();

        /// <summary>
        /// When false, the device-list handlers return at once and only labCustomerName names the
        /// device.
        /// </summary>
        private bool canSelectDevice;

        /// <summary>
        /// Set by btnCancel_Click and cleared by SyncStartUpdateUI; StartSync and UpdateProgressBar
        /// stop reacting while it is true.
        /// </summary>
        private bool isCanceled;

        /// <summary>
        /// The list is built only on the first InitDataCallBack; later runs only point the existing
        /// rows at the current device.
        /// </summary>
        bool playlistInited;

        /// <summary>
        /// Host form, passed to the device-fix check and closed when the user accepts a fix.
        /// </summary>
        private GHostForm owner;

        /// <summary>
        /// Passed by ref to each item's UploadMediasToDevice, so one dictionary is shared by all
        /// items in a run; InitData clears it.
        /// </summary>
        Dictionary<object, DevForce.IPlayableMedia> syncedMedias = new Dictionary<object, DevForce.IPlayableMedia>();


        /// <summary>
        /// Only the keys are read (ContainsKey against a built-in playlist's DistinguishedKind);
        /// the values are never used here.
        /// </summary>
        private Dictionary<int, object> ConstPlaylist = new Dictionary<int, object>{
            {4,2},
            {2,2},
            {3,2},
            {47,2},
            {205,2},
			{48,2},
			{31,2},
			{10,2},
			{58,2}
        };

        /// <summary>
        /// Seen-set of playlists already examined; its values are always null. Playlists are
        /// recorded even when they produce no row, so a later scan does not process them again;
        /// InitData clears it.
        /// </summary>
        Dictionary<iTunesApp.Playlist, object> iTunesResPlaylist = new Dictionary<iTunesApp.Playlist, object>();



        /// <summary>
        /// InitData runs before InitDeviceLists because InitData, through LoadDeviceInfo, puts the
        /// device name into labCustomerName, and InitDeviceLists copies that text into the combo
        /// box.
        /// </summary>
        public TransferiTunesMediasToDevicePage(DevForce.IMobileDevice device, GHostForm owner, bool canSelectDevice = true)
        {
            InitializeComponent();

            this.device = device;
            this.owner = owner;
            // These subscriptions are on the static DeviceManager, so the handlers run for any
            // device plugged in or removed, not just this page's device.
            DevForce.Management.DeviceManager.DeviceInserted += DeviceManager_DeviceInserted;
            DevForce.Management.DeviceManager.DeviceRemoved += DeviceManager_DeviceRemoved;
            device.Connection.EndConnected += new ZALRELIN.Device.DeviceConnectingEventHandler(OnDeviceEndConnected);
            btnSync.Text = ML.GetText("INF_Transfer", "Transfer");
            this.lblTips.Text = ML.GetText("INF_SelectedThanDeviceSpage", "The selected files may use up all the space on your device. Do you want to transfer anyway?");
            // The label text depends on which library mode Global.hasBeyond1015System selects, and
            // that mode also decides which loader fills the list.
            this.lbEntirelibrary.Text = Global.hasBeyond1015System ? string.Format(ML.GetText("INF_EntirelibraryForNoiTunes", "Entire {0} library"), Global.libraryAppName) : ML.GetText("INF_Entirelibrary", "Entire library");
            this.lbTitle.Text = ML.GetText("INF_SelectiTunesPlaylist", "Select a playlist to transfer");
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            this.BtnOk.Text = ML.GetText("INF_OK", "OK");

            InitData(device);

            this.canSelectDevice = canSelectDevice;
            if (this.canSelectDevice)
            {
                InitDeviceLists();
            }

            // The three buttons share one location, so all are right-aligned the same way and only
            // visibility decides which one shows.
            Global.AdjustPositionAndWidth(this.BtnOk, HorizontalAlignment.Right, 12, false);
            Global.AdjustPositionAndWidth(this.btnSync, HorizontalAlignment.Right, 12, false);
            Global.AdjustPositionAndWidth(this.btnCancel, HorizontalAlignment.Right, 12, false);
            lvPlayList.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            lvPlayList.HotlightBackColor = Global.HotlightBackColor;
            lvPlayList.HighlightBackColor = Global.HighlightBackColor;
            lvPlayList.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            lvPlayList.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            lvPlayList.HotlightForeColor = Global.HotlightForeColor;
            lvPlayList.HighlightForeColor = Global.HighlightForeColor;
            lvPlayList.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
            // Sends a tracking event whose value comes from btnSync.Visible, which InitData has
            // just set to true.
            CellectEnter();
        }

        /// <summary>
        /// Rebuilds the combo box from the devices that remain. If the displayed device is gone, it
        /// selects the first remaining one and copies its name into the label. Example: devices A
        /// and B with A shown; A is removed, so the list becomes [B], findDevice stays false, index
        /// 0 selects B, the combo hides because only one device is left, and the label shows B.
        /// </summary>
        void DeviceManager_DeviceRemoved(DevForce.IMobileDevice connection)
        {
            if (!this.canSelectDevice)
            {
                return;
            }

            SafeInvoke(delegate
            {
                this.cbDeviceLists.Items.Clear();
                bool findDevice = false;
                // With no devices left, the combo is emptied and the label keeps the old name.
                if (DevForce.Management.DeviceManager.Devices.Count > 0)
                {
                    foreach (var device in DevForce.Management.DeviceManager.Devices)
                    {
                        this.cbDeviceLists.Items.Add(device.DeviceInfo.DisplayName);
                        if (labCustomerName.Text == device.DeviceInfo.DisplayName)
                        {
                            findDevice = true;
                        }
                    }

                    cbDeviceLists.Visible = this.canSelectDevice && DevForce.Management.DeviceManager.Devices.Count > 1;
                    labCustomerName.Visible = !this.canSelectDevice || DevForce.Management.DeviceManager.Devices.Count <= 1;
                    if (!findDevice)
                    {
                        this.cbDeviceLists.SelectedIndex = 0;
                        labCustomerName.Text = cbDeviceLists.Text;
                    }
                }
            });
        }

        /// <summary>
        /// A new device only refreshes the combo box; the current target stays the same.
        /// </summary>
        void DeviceManager_DeviceInserted(ZALRELIN.Device.IMobileDevice connection)
        {
            SafeInvoke(delegate
            {
                InitDeviceLists();
            });
        }

        /// <summary>
        /// Resets the per-device caches and returns the page to its selection state: progress is
        /// zeroed, the select panel and Transfer button are shown, and Cancel and OK are hidden.
        /// </summary>
        void InitData(DevForce.IMobileDevice device)
        {
            this.device = device;
            iTunesResPlaylist.Clear();
            syncedMedias.Clear();

            LoadDeviceInfo();
            if (device.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
            {
                this.imgPhone.SkinName = "ImgAndroidPhone";
            }
            else
            {
                this.imgPhone.SkinName = "imgIOSPhone";
            }


            this.progressBar.Value = 0;
            this.pnlSelect.Visible = true;
            this.pnlProgress.Visible = false;
            this.btnSync.Visible = true;
            this.btnCancel.Visible = this.BtnOk.Visible = false;
            
        }

        /// <summary>
        /// Fills the combo only when more than one device is connected; with one device, the combo
        /// stays hidden from the designer default and the label shows the name.
        /// </summary>
        void InitDeviceLists()
        {
            if (!this.canSelectDevice)
            {
                return;
            }
            cbDeviceLists.Items.Clear();
            if (DevForce.Management.DeviceManager.Devices.Count > 1)
            {
                foreach (var device in DevForce.Management.DeviceManager.Devices)
                {
                    this.cbDeviceLists.Items.Add(device.DeviceInfo.DisplayName);
                }
                cbDeviceLists.Visible = this.canSelectDevice;
                // Setting Text to the label's name selects the entry for the current device.
                this.cbDeviceLists.Text = labCustomerName.Text;
                labCustomerName.Visible = !this.canSelectDevice;
            }
        }

        /// <summary>
        /// Runs on the AsyncTask worker, started from InitDataCallBack. In the legacy mode it
        /// clears the list itself. In library-manager mode it appends to the rows
        /// initLibraryMediaData just added. The finally block shows the list again even on the
        /// early return when no library is loaded.
        /// </summary>
        void InitAlliTunesLibraryChildNodes()
        {
            if (!Global.hasBeyond1015System)
            {
                SafeInvoke(delegate
                {
                    this.lvPlayList.Items.Clear();
                    this.lvPlayList.Visible = false;
                    this.lvPlayList.BeginUpdate();
                });
            }
            try
            {
                if (iTunesLibraryHelper.Library == null)
                {
                    return;
                }

                // Each playlist passes three filters: not the library itself, built-ins only when
                // allowed, and some kinds only for iOS or WinPhone targets.
                foreach (iTunesApp.Playlist plist in iTunesLibraryHelper.Library.Playlists)
                {
                    
                    if (plist.Kind == iTunesApp.PlaylistKind.Library)
                    {
                        continue;
                    }
                    if (plist.Kind == iTunesApp.PlaylistKind.Builtin)
                    {
                        // A built-in playlist is kept only if its kind is a ConstPlaylist key and
                        // it either has items or is kind 2 or 4. Example: kind 47 with 0 items is
                        // skipped; kind 4 with 0 items passes the filter, but the count below is
                        // then 0, so no row is added.
                        if(!(ConstPlaylist.ContainsKey(plist.DistinguishedKind) && (plist.ItemCount > 0 || plist.DistinguishedKind == 2 || plist.DistinguishedKind == 4)))
                        {
                            continue;
                        }
                    }
                    // For Android and other targets, kinds 5, 58 and 3 are dropped whether or not
                    // they are built-in.
                    if (device.DeviceInfo.OSPlatform != ZALRELIN.Device.MobilePlatformID.iOS
                       && ZALRELIN.Device.MobilePlatformID.WinPhone != device.DeviceInfo.OSPlatform
                        && (plist.DistinguishedKind == 5
                            || plist.DistinguishedKind == 58
                            || plist.DistinguishedKind == 3)
                    )
                    {
                        continue;
                    }
                    if (!iTunesResPlaylist.ContainsKey(plist))
                    {
                        ZALRELIN.Common.Loger.WriteLine(plist.Name + "_" + plist.Kind.ToString() + "_" + plist.DistinguishedKind + "_" + plist.Type + "_" + plist.ItemCount);
                        Console.WriteLine(plist.Name + "_" + plist.Kind.ToString() + "_" + plist.DistinguishedKind + "_" + plist.Type + "_" + plist.ItemCount);
                       
                        // Counts tracks that resolve to a non-empty local path, excluding http
                        // paths and paths ending in .pdf (case-insensitive). Example: one http
                        // stream, one ".PDF" and one local audio file give a count of 1, so the
                        // row is added.
                        int count = 0;
                        foreach (iTunesApp.PlaylistItem item in plist.Items)
                        {
                            iTunesApp.Track track = iTunesLibraryHelper.Library.Tracks.Find(item.TrackId);
                            string strURL = null != track ? Global.urlToStringForMac(track.Path) : null;
                            if (null != track && !string.IsNullOrEmpty(strURL)
                                && !strURL.StartsWith("http")
                                && !strURL.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                            {
                                count++;
                            }
                        }
                        if (count > 0)
                        {
                            SafeInvoke(delegate
                            {
                                iTunesResListItem item = new iTunesResListItem(plist, plist.Name, device, this.mediaDpUtil, this.deviceStorageUtil);
                                lvPlayList.Items.Add(item);
                            });
                        }
                        // Recorded even when count is 0, so that playlist is not rescanned.
                        iTunesResPlaylist.Add(plist, null);

                    }
                }
            }
            finally
            {
                SafeInvoke(delegate
                {
                    this.lvPlayList.Visible = true;
                    this.lvPlayList.EndUpdate();
                });
            }
        }

        /// <summary>
        /// Library-manager mode: first adds one row for the whole MediaList, titled with
        /// currentLibraryTitle, then one row per playlist that is not of type Library, Other or
        /// Subscription and has items. Exceptions are written to the console and swallowed, and the
        /// finally block shows the list again.
        /// </summary>
        void initLibraryMediaData()
        {
            SafeInvoke(delegate
            {
                this.lvPlayList.Items.Clear();
                this.lvPlayList.Visible = false;
                this.lvPlayList.BeginUpdate();
            });
            try
            {
                var mediaList = LibraryMgrHelper.currentLibraryManager.MediaList;
                // Logs only whether the media list is empty, not how many items it holds.
                System.Diagnostics.Trace.WriteLine("media count " + (mediaList.Count == 0 ? "0" : "all"));
                if (mediaList.Count > 0)
                {
                    SafeInvoke(delegate
                    {
                        string title = LibraryMgrHelper.currentLibraryTitle;
                        iTunesResListItem li = new iTunesResListItem(mediaList, title, device, mediaDpUtil, deviceStorageUtil);
                        lvPlayList.Items.Add(li);
                    });                    
                }
                foreach (var list in LibraryMgrHelper.currentLibraryManager.PlaylistList)
                {
                    if (list.Type != DevForce.PlaylistType.Library &&
                        list.Type != DevForce.PlaylistType.Other && list.Type != DevForce.PlaylistType.Subscription &&
                        list.Items.Count > 0)
                    {
                        SafeInvoke(delegate
                        {
                            iTunesResListItem li = new iTunesResListItem(list, list.Title, device, mediaDpUtil, deviceStorageUtil);
                            lvPlayList.Items.Add(li);
                        });
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Load media data ex: " + e.Message);
            }
            finally
            {
                SafeInvoke(delegate
                {
                    this.lvPlayList.Visible = true;
                    this.lvPlayList.EndUpdate();
                });
            }
        }

        #region List item opertate
        /// <summary>
        /// Holds either the selection recount or the initial load (InitDataEx). Both report to
        /// CalSelectTrackSizeFinished, which reads this field to detect cancellation.
        /// </summary>
        DevForce.AsyncTask CalSizeTask;
        /// <summary>
        /// Bytes of the unique tracks in checked rows; compared with AvailableSize plus a
        /// 52428800-byte (50 MiB) margin.
        /// </summary>
        long totalSize = 0;
        /// <summary>
        /// Number of unique tracks in checked rows; Transfer is enabled only when it is above 0,
        /// and it is the count sent to the registration check.
        /// </summary>
        int totalSelectCount = 0;
        /// <summary>
        /// Sum of TraksCount over checked rows, set by SetTotalProgress; this is the count shown in
        /// labInfo and the progress maximum.
        /// </summary>
        int totalTasks = 0;
        /// <summary>
        /// Cancels and waits for any running recount before starting a new one, so only one task
        /// writes the totals at a time. Transfer stays disabled until EndCalSize.
        /// </summary>
        void RunCalSelectTracksTotalSizeTask()
        {
            BeginCalSize();

            if (CalSizeTask != null && !CalSizeTask.IsCompleted)
            {
                CalSizeTask.Cancel();
                CalSizeTask.WaitDone();
            }
            this.btnSync.Enabled = false;
            CalSizeTask = new DevForce.AsyncTask(CalSelectTrackTotalSize, null, CalSelectTrackSizeFinished, null);
            CalSizeTask.Start();
        }

        void BeginCalSize()
        {
            SafeInvoke(delegate
            {
                this.rbEntirelibrary.Enabled = false;
                this.pnlBk.Visible = true;
                this.btnSync.Enabled = false;
            });
        }

        /// <summary>
        /// Transfer is enabled only when the last count found at least one track, and the
        /// select-all box is set to match the rows.
        /// </summary>
        void EndCalSize()
        {
            SafeInvoke(delegate
            {
                this.rbEntirelibrary.Enabled = true;
                this.pnlBk.Visible = false;
                this.btnSync.Enabled = totalSelectCount > 0;
                SetSelectAllStatus();
            });
        }

        /// <summary>
        /// Sums the sizes of checked rows and counts each media or track object once, even when it
        /// appears in several playlists. Example: A holds x (3 MB) and y (4 MB), and B holds y and
        /// z (5 MB); checking both gives 12 MB and a count of 3. A cancel stops the loops early,
        /// and the method still returns true.
        /// </summary>
        bool CalSelectTrackTotalSize(DevForce.AsyncTask sender, object userState)
        {
            totalSize = 0;
            totalSelectCount = 0;

            Dictionary<object, object> calculatedMedias = new Dictionary<object, object>();

            foreach (iTunesResListItem list in lvPlayList.Items)
            {
                if (sender.IsCancelled)
                {
                    break;
                }
                if (list.Checked)
                {
                    // Library-manager rows expose currentMedias, while legacy rows expose
                    // CurTracks, so the same mode flag must pick the collection.
                    if (Global.hasBeyond1015System)
                    {
                        foreach (var media in list.currentMedias)
                        {
                            if (sender.IsCancelled)
                            {
                                break;
                            }
                            if (!calculatedMedias.ContainsKey(media))
                            {
                                totalSize += media.Size;
                                totalSelectCount++;

                                calculatedMedias.Add(media, null);
                            }

                        }
                    }else{
                        foreach (iTunesApp.Track track in list.CurTracks)
                        {
                            if (sender.IsCancelled)
                            {
                                break;
                            }
                            if (!calculatedMedias.ContainsKey(track))
                            {
                                totalSize += track.Size;
                                totalSelectCount++;

                                calculatedMedias.Add(track, null);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Tri-state mirror of the rows: all checked gives Checked, some gives Indeterminate, none
        /// gives Unchecked. An empty list gives 0 == 0, so it shows Checked.
        /// </summary>
        private void SetSelectAllStatus()
        {
            int checkNum = 0;
            foreach (iTunesResListItem list in lvPlayList.Items)
            {
                if (list.Checked)
                {
                    checkNum++;
                }
            }
            if (checkNum == lvPlayList.Items.Count)
            {
                rbEntirelibrary.CheckState = CheckState.Checked;
            }
            else if (checkNum > 0)
            {
                rbEntirelibrary.CheckState = CheckState.Indeterminate;
            }
            else
            {
                rbEntirelibrary.CheckState = CheckState.Unchecked;
            }
        }


        /// <summary>
        /// Completion callback for both the recount and the initial load. It returns early if the
        /// task was cancelled or the device info is not loaded. It loads storage info synchronously
        /// when it is neither loaded nor loading. The finally block re-enables the combo and ends
        /// the busy state even on those early returns.
        /// </summary>
        void CalSelectTrackSizeFinished(object sender, DevForce.SyncCompletedEventArgs e)
        {
            try
            {
                if (CalSizeTask != null && CalSizeTask.IsCancelled)
                {
                    return;
                }
                if (device.DeviceInfo.SyncState != DevForce.SyncState.Done)
                {
                    return;
                }
                if ((device.StorageInfos.SyncState != DevForce.SyncState.Done) && (device.StorageInfos.SyncState != DevForce.SyncState.Syncing))
                {
                    device.StorageInfos.Load().WaitDone();
                }
                SafeInvoke(delegate
                {
                    // In library-manager mode with a non-default library, only the item count is
                    // shown and the size is left out.
                    if (Global.hasBeyond1015System && LibraryMgrHelper.libraryType != DevForce.LibraryType.Default)
                    {
                        // Picks the singular text when exactly one item is selected.
                        string key = totalTasks == 1 ? "INF_SelectedOneItemInfoForNoiTunes" : "INF_SelectedItemInfoForNoiTunes";
                        labInfo.Text = string.Format(ML.GetText(key, "{0} items selected"), totalTasks);
                    }
                    else
                    {
                        labInfo.Text = string.Format(ML.GetText("INF_SelectedItemInfo", "{0} items selected, {1}"),
                                                                                    totalTasks, Global.GetFileSizeStr(totalSize));
                    }
                  
                    ZALRELIN.Common.Loger.WriteLine(string.Format("TrasferiTunesMediasToDevicePage CalSelectTrackSizeFinished MediaTotalSize ={0},DeviceAvailableSize ={1}, preleftSize =  52428800", totalSize, AvailableSize),  ZALRELIN.Common.LogLevel.Info);
                    this.labInfo.Visible = totalSelectCount > 0;

                    // Example: totalSize 1,000,000,000 and AvailableSize 1,040,000,000 give
                    // 1,052,428,800, which is more than the space left, so the red warning shows.
                    if (totalSize + 52428800L > AvailableSize)
                    {
                        this.lblTips.Visible = true;
                    }
                    else
                    {
                        this.lblTips.Visible = false;
                    }
                });
            }
            finally
            {
                cbDeviceLists.Enabled = true;
                EndCalSize();
            }
        }

        /// <summary>
        /// Detaches ItemCheck while checking rows in bulk, so each row does not start its own
        /// recount; the callers then run a single recount. The finally block reattaches the
        /// handler.
        /// </summary>
        void CheckAllPlaylist(bool bcheck)
        {
            try
            {
                this.lvPlayList.ItemCheck -= new GCustomListItemCheckEventHandler(lvPlayList_ItemCheck);
                lvPlayList.BeginUpdate();
                foreach (iTunesResListItem list in lvPlayList.Items)
                {
                    list.Checked = bcheck;
                }
            }
            finally
            {
                this.lvPlayList.ItemCheck += new GCustomListItemCheckEventHandler(lvPlayList_ItemCheck);
                lvPlayList.EndUpdate();
            }
        }
        #endregion
        

        /// <summary>
        /// iOS and WinPhone targets add Memory and Card space. Other platforms also add
        /// ExternalCard space and log all six storage figures first.
        /// </summary>
        public long AvailableSize
        {
            get
            {
                if (device.Connection.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.iOS
                    || device.Connection.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.WinPhone)
                {
                    return device.StorageInfos.Memory.Available + device.StorageInfos.Card.Available;
                }

                ZALRELIN.Common.Loger.WriteLine((string.Format("Andrice Device Memory.Total ={0}; Memory.Available = {1}; ExternalCard.Total = {2},ExternalCard.Available = {3},Card.Total={4},Card.Available={5}",
                            device.StorageInfos.Memory.Total, device.StorageInfos.Memory.Available,
                            device.StorageInfos.ExternalCard.Total, device.StorageInfos.ExternalCard.Available,
                            device.StorageInfos.Card.Total, device.StorageInfos.Card.Available)), ZALRELIN.Common.LogLevel.Info);


                return device.StorageInfos.Memory.Available + device.StorageInfos.ExternalCard.Available + device.StorageInfos.Card.Available;
            }
        }

        /// <summary>
        /// After the device reconnects, only the displayed name is refreshed.
        /// </summary>
        private void OnDeviceEndConnected(object sender, EventArgs e)
        {
            SafeInvoke(delegate
            {                               
                LoadDeviceInfo();                
            });            
        }

        #region event
        /// <summary>
        /// The Close handlers are kept in the control's Events list under this key; OnClose raises
        /// them, for example when a reconnect attempt fails.
        /// </summary>
        private static readonly object EVENT_CLOSE = new object();
        public event EventHandler Close
        {
            add { Events.AddHandler(EVENT_CLOSE, value); }
            remove { Events.RemoveHandler(EVENT_CLOSE, value); }
        }

        public void OnClose()
        {
            EventHandler ev = (EventHandler)Events[EVENT_CLOSE];
            if (ev != null)
            {
                ev(this, new EventArgs());
            }
        }
        #endregion

        private void devInfo_Changed(object sender, EventArgs e)
        {
            SafeInvoke(LoadDeviceInfo);
        }

        /// <summary>
        /// If the device info is already loaded, it shows the name and subscribes to Changed,
        /// removing the handler first so it is never attached twice. Otherwise it unsubscribes and
        /// starts a load; OnLoadDeviceInfo calls back here on success, which then takes the loaded
        /// branch. A failed load changes nothing.
        /// </summary>
        private void LoadDeviceInfo()
        {
            DevForce.IDeviceInfo device = this.device.DeviceInfo;
            if (device != null)
            {
                if (device.SyncState == DevForce.SyncState.Done)
                {
                    LoadDeviceInfo(device);
                    this.device.DeviceInfo.Changed -= devInfo_Changed;
                    this.device.DeviceInfo.Changed += devInfo_Changed;
                }
                else
                {
                    this.device.DeviceInfo.Changed -= devInfo_Changed;
                    device.Load(OnLoadDeviceInfo);
                }
            }
        }

        private void OnLoadDeviceInfo(object sender, DevForce.SyncCompletedEventArgs e)
        {
            if (e.Result == DevForce.SyncResult.Success)
            {
                SafeInvoke(LoadDeviceInfo);
            }
        }

        private void LoadDeviceInfo(DevForce.IDeviceInfo devInfo)
        {
            this.labCustomerName.Text = devInfo.DisplayName;
        }

        #region main operate 
        /// <summary>
        /// The fix check reports through two callbacks: OnStartCheck shows the loading image, and
        /// OnEndChecked decides whether the transfer starts.
        /// </summary>
        private void btnSync_Click(object sender, EventArgs e)
        {
            DeviceManagerUtil.IsiPodNeedFix(this.Device, new EventHandler(OnStartCheck), new DeviceManagerUtil.EndCheckiPodStausHandler(OnEndChecked), owner, false);
        }

        private void OnStartCheck(object sender, EventArgs e)
        {
            this.imgFixLoading.Visible = true;
        }

        /// <summary>
        /// Marshalled with SafeBeginInvoke, so the result is handled on the UI thread after the
        /// check returns.
        /// </summary>
        private void OnEndChecked(DeviceManagerUtil.FixDialogResult result)
        {
            SafeBeginInvoke(delegate
            {
                switch (result)
                {
                    case DeviceManagerUtil.FixDialogResult.NoNeedFixing:
                        #region
                        imgFixLoading.Visible = false;
                        // Uses the same 50 MiB margin as the warning, but refuses the transfer
                        // when the sum is greater than or equal to the available space.
                        if (totalSize + 52428800L >= AvailableSize)
                        {
                            MsgBox.ShowInfo(ML.GetText("INF_NoSpace", "No enough space to transfer, Please organize your target device storage first."));
                        }
                        else
                        {  
                            int restCount;
                            // The registration check is given the unique track count. When it
                            // passes, the transfer is recorded and started. When it fails, only
                            // the tracking event is sent, and it reports Buy_PopUp if the app is
                            // unregistered.
                            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Media"), this.totalSelectCount, out restCount, this, device.Connection.DeviceInfo.OSPlatform, "Home_IMTD", Syromex.Common.Register.TransferLimitedType.Media))
                            {
                                CollectTransfer();
                                SyncStartUpdateUI();
                            }
                            else
                            {
                                CollectTransfer();
                            }
                        }
                        #endregion
                        break;
                    case DeviceManagerUtil.FixDialogResult.NeedFixingAndYes:
                        // Tells the caller that a fix was accepted, then closes the host form.
                        this.ShowFixForm = true;
                        owner.Close();
                        break;
                    case DeviceManagerUtil.FixDialogResult.NeedFixingButRefuse:
                        this.imgFixLoading.Visible = false;
                        break;
                }
            });
        }

        public bool ShowFixForm { get; set; }

        /// <summary>
        /// Prepares a run: snapshots the device's existing media, places the caption above the bar,
        /// sets the progress maximum, swaps to the progress panel, and locks the combo and list.
        /// isCanceled is cleared before StartSync so the new run is not stopped at once.
        /// </summary>
        void SyncStartUpdateUI()
        {
            mediaDpUtil.InitExistsMedias(device);
            lblCaption.Text = ML.GetText("INF_Waiting", "Waiting");
            this.lblCaption.Visible = true;
            this.labStatus.Visible = false;
            this.lblCaption.Top = this.progressBar.Top - Global.Adjust(10) - this.lblCaption.Height;
            this.labFileName.Top = this.lblCaption.Top;
            SetTotalProgress();

            this.btnCancel.Visible = true;
            this.BtnOk.Visible = false;
            this.btnSync.Visible = false;
            this.pnlProgress.Visible = true;
            this.progressBar.Visible = true;
            this.pnlSelect.Visible = false;
            this.cbDeviceLists.Enabled = false;
            imgPhone.SkinName = device.Connection.DeviceInfo.OSPlatform == DevForce.MobilePlatformID.Android ? "TransferFileAnimate" : "TransferFileAnimate";
            this.lvPlayList.Enabled = false;
            isCanceled = false;
            StartSync();
        }

        /// <summary>
        /// Registered copies always pass. Unregistered copies stop when the remaining quota read
        /// from RegisterHelper is 0 or less.
        /// </summary>
        bool TrialCountCheck()
        {
            bool start_tranfer = true;
            if (!RegisterHelper.Registered)
            {
                int maximum = 10;
                int sum = 0;
                RegisterHelper.GetValue(RegisterHelper.GetCurrentKey("Media"), out maximum, out sum);
                if (sum <= 0)
                {
                    start_tranfer = false;
                }
            }
            return start_tranfer;
        }

        /// <summary>
        /// Uploads one checked row at a time. Its completion callback, SingleSyncedHandler, calls
        /// back into this method, which picks the next checked row still marked Waiting or
        /// Canceled. When none is left, SyncedALLFinished runs.
        /// </summary>
        private void StartSync()
        {
            if (!TrialCountCheck())
            {
                SyncedALLFinished();
                return;
            }
            iTunesResListItem listItem = null;

            // After a cancel, the completion of the interrupted row ends here, so no further row
            // starts and the finish screen is not shown.
            if (isCanceled)
            {
                return;
            }

            foreach (iTunesResListItem list in lvPlayList.Items)
            {
                if (list.Checked)
                {
                    if ((int)list.ItemStatus == (int)SyncStatus.Waiting || list.ItemStatus == SyncStatus.Canceled)
                    {
                        listItem = list;
                        break;
                    }
                }
            }
            if (listItem != null)
            {
                curSyncItem = listItem;
                // Storage is re-read before each row so every upload sees current free space.
                this.deviceStorageUtil.ReGetDeviceStorage(device);
                // Passing syncedMedias by ref lets every row share one record of what has already
                // been sent in this run.
                listItem.UploadMediasToDevice(ref syncedMedias, SingleSyncedHandler, UpdateProgressBar);
                listItem.EnsureVisible();
            }
            else
            {
                SyncedALLFinished();
            }
        }

        private iTunesResListItem curSyncItem;

        private void SingleSyncedHandler(object sender, DevForce.SyncCompletedEventArgs e)
        {
            StartSync();
        }

        /// <summary>
        /// Example: checked rows with 10 and 5 tracks set totalTasks and the progress maximum to
        /// 15, even when the rows share tracks.
        /// </summary>
        void SetTotalProgress()
        {
            int totalCount = 0;
            foreach (iTunesResListItem list in lvPlayList.Items)
            {
                if (list.Checked)
                {
                    totalCount += list.TraksCount;
                }
            }
            totalTasks = totalCount;
            progressBar.Maximum = totalTasks;
        }

        /// <summary>
        /// Adds FailCount over every row, checked or not; 0 selects the success message and the
        /// Success result.
        /// </summary>
        int GetSyncFailCount()
        {
            int failCount = 0;
            foreach (iTunesResListItem list in lvPlayList.Items)
            {
                failCount += list.FailCount;
            }
            return failCount;
        }

        /// <summary>
        /// Called per transferred file; the bar stops at Maximum, and the caption shows, for
        /// example, "Syncing 3/15 items:" with the current file name.
        /// </summary>
        private void UpdateProgressBar(object sender, EventArgs e)
        {
            SafeInvoke(delegate
            {
                if (!isCanceled)
                {
                    if (progressBar.Value < progressBar.Maximum)
                    {
                        progressBar.Value++;
                    }
                    this.labStatus.Visible = false;
                    this.progressBar.Visible = true;
                    this.lblCaption.Text = string.Format(ML.GetText("INF_SyncingEx", "Syncing {0}/{1} items:"), progressBar.Value, progressBar.Maximum);
                    this.lblCaption.Visible = this.labFileName.Visible = true;
                    this.labFileName.Text = curSyncItem.SyncingFileName;

                }
            });
        }

        /// <summary>
        /// Shows the OK button and the final status. The full-success text is used only when no row
        /// reports a failure. Then the run result is sent.
        /// </summary>
        private void SyncedALLFinished()
        {
            SafeInvoke(delegate
            {
                this.btnCancel.Visible = false;
                this.btnSync.Visible = false;
                this.BtnOk.Visible = true;
                imgPhone.SkinName = device.Connection.DeviceInfo.OSPlatform == DevForce.MobilePlatformID.Android ? "imgAndroidtransferFinished" : "imgIostransferFinished";
                if (GetSyncFailCount() == 0)
                {
                    string result = string.Format(ML.GetText("INF_TransferToDeviceSuccess", "Your {0} music files have been transferred to your device successfully."), Global.libraryAppName);
                    this.labStatus.Text = result;
                }
                else
                {
                    this.labStatus.Text = ML.GetText("INF_SyncFinished", "Completed");
                }
                this.labStatus.Visible = true;
                this.progressBar.Visible = false;
                this.lblCaption.Visible = this.labFileName.Visible = false;
                this.lvPlayList.Enabled = true;

                this.lblCaption.Top = (this.pnlProgress.Height - this.lblCaption.Height) / 2;
                this.cbDeviceLists.Enabled = true;
                CollectTransResult();
            });
        }

        private void CancelSync()
        {
            if (curSyncItem != null)
            {
                curSyncItem.CancelSync();
            }
        }
        #endregion


        #region Other operater
        /// <summary>
        /// Any check change recounts the selection and returns a finished page to its selection
        /// state.
        /// </summary>
        private void lvPlayList_ItemCheck(object sender, GCustomListItemCheckEventArgs e)
        {
            RunCalSelectTracksTotalSizeTask();
            ResetDefault();
        }

        /// <summary>
        /// Moves the EndConnected and Changed subscriptions from the old device to the matching
        /// one. The combo stays disabled until CalSelectTrackSizeFinished re-enables it. If the new
        /// device is offline, ShowConnect may replace it, and a failed connect raises Close. The
        /// page then reloads; since the list already exists, rows are only re-pointed at the new
        /// device.
        /// </summary>
        private void cbDeviceLists_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (var device in DevForce.Management.DeviceManager.Devices)
            {
                if (device.DeviceInfo.DisplayName.CompareTo(cbDeviceLists.Text) == 0)
                {
                    this.device.Connection.EndConnected -= new ZALRELIN.Device.DeviceConnectingEventHandler(OnDeviceEndConnected);
                    this.device.DeviceInfo.Changed -= devInfo_Changed;

                    this.device = device;

                    this.device.Connection.EndConnected += OnDeviceEndConnected;
                    this.device.DeviceInfo.Changed += new System.EventHandler(this.devInfo_Changed);

                    this.cbDeviceLists.Enabled = false;
                    if (!this.device.Connection.IsOnline)
                    {
                        if (!IxtaDor.Connection.ConnectForm.ShowConnect(this, ref this.device))
                        {
                            this.OnClose();
                        }
                    }



                    InitData(this.device);
                    BeginCalSize();
                    InitDataEx();
                    break;
                }
            }
        }

        /// <summary>
        /// Returns to the selection panel with a zeroed bar and a progress maximum recomputed from
        /// the current checks.
        /// </summary>
        private void ResetDefault()
        {
            this.progressBar.Value = 0;
            imgPhone.SkinName = device.Connection.DeviceInfo.OSPlatform == DevForce.MobilePlatformID.Android ? "ImgAndroidPhone" : "imgIOSPhone";
            this.pnlSelect.Visible = true;
            this.pnlProgress.Visible = false;
            this.btnSync.Visible = true;
            this.btnCancel.Visible = this.BtnOk.Visible = false;
            SetTotalProgress();
        }

        public ZALRELIN.Device.IMobileDevice Device
        {
            get{
                return device;
            }
        }
        
        /// <summary>
        /// The first load shows the busy overlay while the list is built on the worker task.
        /// </summary>
        private void TransferiTunesMediasToDevicePage_Load(object sender, EventArgs e)
        {
            this.imgFixLoading.Visible = false;

            BeginCalSize();
            InitDataEx();
        }

        /// <summary>
        /// Stored in CalSizeTask so a later RunCalSelectTracksTotalSizeTask can cancel it, and so
        /// the finished callback can read its state.
        /// </summary>
        private void InitDataEx()
        {
            this.CalSizeTask = new DevForce.AsyncTask(InitDataCallBack, null, CalSelectTrackSizeFinished, null);
            this.CalSizeTask.Start();
        }

        /// <summary>
        /// First run: builds the rows (in library-manager mode both loaders append) and checks all
        /// of them when rbEntirelibrary is checked, which is its designer default. Later runs only
        /// set each row's DestDevice. Either way the totals are counted on this worker, and the
        /// finished callback then updates the labels.
        /// </summary>
        bool InitDataCallBack(DevForce.AsyncTask sender, object userState)
        {
            if (!playlistInited)
            {
                //init iTunes library，main playlist and all childnodes
                if (Global.hasBeyond1015System)
                {
                    this.initLibraryMediaData();
                    InitAlliTunesLibraryChildNodes();
                }
                else
                {
                    InitAlliTunesLibraryChildNodes();
                }

                CheckAllPlaylist(this.rbEntirelibrary.Checked);
                playlistInited = true;
            }
            else
            {
                foreach (iTunesResListItem li in this.lvPlayList.Items)
                {
                    li.DestDevice = this.device;
                }
            }

            CalSelectTrackTotalSize(this.CalSizeTask, null);
            SetTotalProgress();
            return true;
        }

        /// <summary>
        /// After confirmation it cancels the current row and sets isCanceled, so that row's
        /// completion does not start the next one. Then it restores the selection buttons and sends
        /// a Cancel result.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (MsgBox.ShowQuestion(ML.GetText("INF_ASKCancel", "Are your Cancel?")) != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }
            if (curSyncItem != null)
            {
                curSyncItem.CancelSync();
            }
            isCanceled = true;
            this.labStatus.Text = ML.GetText("INF_TransferCanced", "Canceled");
            this.labStatus.Visible = true;
            imgPhone.SkinName = device.Connection.DeviceInfo.OSPlatform == DevForce.MobilePlatformID.Android ? "ImgAndroidPhone" : "imgIOSPhone";
            this.progressBar.Visible = false;
            this.btnSync.Visible = true;
            this.BtnOk.Visible = false;
            this.btnCancel.Visible = false;

            this.lvPlayList.Enabled = true;

            this.lblCaption.Visible = this.labFileName.Visible = false;
            this.lblCaption.Top = (this.pnlProgress.Height - this.lblCaption.Height) / 2;
            this.cbDeviceLists.Enabled = true;
            CollectTransResult();
        }

        /// <summary>
        /// Keeps the file name just to the right of the caption, filling the rest of pnlLeft.
        /// </summary>
        private void lblCaption_SizeChanged(object sender, EventArgs e)
        {
            this.labFileName.Width = this.pnlLeft.Width - this.lblCaption.Width;
            this.labFileName.Left = this.lblCaption.Right;
        }

        /// <summary>
        /// While a run is active (Cancel visible), refusing the question keeps the form open
        /// through e.Cancel; the current row's CancelSync is still called in both cases.
        /// </summary>
        private void TransferiTunesMediasToDevicePage_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.btnCancel.Visible)
            {
                if (MsgBox.ShowQuestion(ML.GetText("INF_ASKCancel", "Are your Cancel?")) != System.Windows.Forms.DialogResult.Yes)
                {
                    e.Cancel = true;
                }
            }
            if (this.curSyncItem != null)
            {
                this.curSyncItem.CancelSync();
            }
        }

        /// <summary>
        /// Checks or unchecks every row to match the box, then runs one recount.
        /// </summary>
        private void rbEntirelibrary_Click(object sender, EventArgs e)
        {
            if (rbEntirelibrary.Checked)
            {
                this.CheckAllPlaylist(true);
            }
            else
            {
                this.CheckAllPlaylist(false);
            }
            RunCalSelectTracksTotalSizeTask();
            SetTotalProgress();
        }

        private void CellectEnter()
        {
            string enabled = this.btnSync.Visible ? "Transfer_Button_Valid" : "Transfer_Button_Invalid";
            SensorsHelper.TrackerEvent("FoneM_Home_IMTD_PopUp", "Trigger_Func", enabled);
        }
        long startTransTime = 0;

        /// <summary>
        /// Records the start time and sends the totals. TraksCount and TotalSize are summed per row
        /// without removing shared tracks. transferNumber keeps the count for CollectTransResult.
        /// </summary>
        private void CollectTransfer()
        {
            startTransTime = Program.GetTimesStamp();
            string triggerFuncValue = string.Empty;
            if (RegisterHelper.Registered)
            {
                triggerFuncValue = "Transfer_Process";
            }
            else
            {
                triggerFuncValue = "Buy_PopUp";
            }
            int totalNum = 0;
            long totalSize = 0;
            foreach (iTunesResListItem list in lvPlayList.Items)
            {
                if (list.Checked)
                {
                    totalNum += list.TraksCount;
                    totalSize += list.TotalSize;
                }
            }
            transferNumber = totalNum;
            Dictionary<string, object> parameter = new Dictionary<string, object>() { { "Trigger_Func", triggerFuncValue }, { "Total_Num", totalNum }, { "Total_Size", totalSize } };
            SensorsHelper.TrackerEvent("FoneM_Home_IMTD_PopUp_ClickTransfer", parameter);
        }
        int transferNumber = 0;
        /// <summary>
        /// Result priority: Cancel, then Success (no failures), then Fail (failures equal
        /// transferNumber), else Partial_Success. Example: transferNumber 15 with 15 failures gives
        /// Fail; 4 failures gives Partial_Success. Duration is the difference in
        /// Program.GetTimesStamp units, and the start time is then reset to 0.
        /// </summary>
        private void CollectTransResult()
        {
            string resultValue = string.Empty;
            int failCount = GetSyncFailCount();
            int duration = (int)(Program.GetTimesStamp() - startTransTime);
            startTransTime = 0;
            if (isCanceled)
            {
                resultValue = "Cancel";
            }
            else if (failCount == 0)
            {
                resultValue = "Success";
            }
            else if (failCount == transferNumber)
            {
                resultValue = "Fail";
            }
            else
            {
                resultValue = "Partial_Success";
            }
            Dictionary<string, object> parameter = new Dictionary<string, object>() { { "Result", resultValue }, { "Duration", duration }, { "Fail_Msg", "" }, { "Fail_Code", "" } };
            SensorsHelper.TrackerEvent("FoneM_Home_IMTD_Transfer_Done", parameter);
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private GPanel pnlTop;
        private GButton btnSync;
        private GLabel labCustomerName;
        private GImage imgPhone;
        private GLabel labInfo;
        private GLabel lblTips;
        private GPanel pnlLeft;
        private GCustomListView lvPlayList;
        private GImage imgSpiteLine;
        private GLabel lbEntirelibrary;
        private GPanel pnlBk;
        private GImage imgAnimate;
        private GComboBox cbDeviceLists;
        private GProgressBar progressBar;
        private GPanel pnlProgress;
        private GPanel pnlSelect;
        private GButton BtnOk;
        private GButton btnCancel;
        private GHtmlLabel lblCaption;
        private GLabel labFileName;
        private GLabel labStatus;
        private GCheckBox rbEntirelibrary;
        private GLabel lbTitle;
        private GImage imgFixLoading;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. btnSync, BtnOk, btnCancel and imgFixLoading share one location, so
        /// visibility decides which shows. btnSync starts disabled until a count finds tracks, and
        /// rbEntirelibrary starts checked, so the first load selects every row.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlTop = new WUL.Ctrls.GPanel();
            this.imgPhone = new WUL.Ctrls.GImage();
            this.labCustomerName = new WUL.Ctrls.GLabel();
            this.pnlLeft = new WUL.Ctrls.GPanel();
            this.imgSpiteLine = new WUL.Ctrls.GImage();
            this.lvPlayList = new WUL.Ctrls.GCustomListView();
            this.pnlBk = new WUL.Ctrls.GPanel();
            this.imgAnimate = new WUL.Ctrls.GImage();
            this.pnlProgress = new WUL.Ctrls.GPanel();
            this.progressBar = new WUL.Ctrls.GProgressBar();
            this.lblCaption = new WUL.Ctrls.Html.GHtmlLabel();
            this.labFileName = new WUL.Ctrls.GLabel();
            this.labStatus = new WUL.Ctrls.GLabel();
            this.pnlSelect = new WUL.Ctrls.GPanel();
            this.lbEntirelibrary = new WUL.Ctrls.GLabel();
            this.rbEntirelibrary = new WUL.Ctrls.GCheckBox();
            this.cbDeviceLists = new WUL.Ctrls.GComboBox();
            this.lbTitle = new WUL.Ctrls.GLabel();
            this.btnSync = new WUL.Ctrls.GButton();
            this.labInfo = new WUL.Ctrls.GLabel();
            this.lblTips = new WUL.Ctrls.GLabel();
            this.BtnOk = new WUL.Ctrls.GButton();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.imgFixLoading = new WUL.Ctrls.GImage();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone)).BeginInit();
            this.pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSpiteLine)).BeginInit();
            this.pnlBk.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAnimate)).BeginInit();
            this.pnlProgress.SuspendLayout();
            this.pnlSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgFixLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.Transparent;
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.GControls.Add(this.imgPhone);
            this.pnlTop.GControls.Add(this.labCustomerName);
            this.pnlTop.GControls.Add(this.pnlLeft);
            this.pnlTop.GControls.Add(this.cbDeviceLists);
            this.pnlTop.GControls.Add(this.lbTitle);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(884, 404);
            // 
            // imgPhone
            // 
            this.imgPhone.ErrorImage = null;
            this.imgPhone.InitialImage = null;
            this.imgPhone.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            this.imgPhone.Location = new System.Drawing.Point(632, 48);
            this.imgPhone.Name = "imgPhone";
            this.imgPhone.Size = new System.Drawing.Size(210, 340);
            this.imgPhone.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.imgPhone.SkinName = "TransferFileAnimate";
            this.imgPhone.TabIndex = 2;
            // 
            // labCustomerName
            // 
            this.labCustomerName.AutoHeight = true;
            this.labCustomerName.Font = new System.Drawing.Font("Tahoma", 11F);
            this.labCustomerName.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.labCustomerName.Location = new System.Drawing.Point(613, 23);
            this.labCustomerName.Name = "labCustomerName";
            this.labCustomerName.Size = new System.Drawing.Size(251, 17);
            this.labCustomerName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlLeft
            // 
            this.pnlLeft.BackColor = System.Drawing.Color.FromArgb(249, 249, 249);
            this.pnlLeft.BorderColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.pnlLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLeft.GControls.Add(this.imgSpiteLine);
            this.pnlLeft.GControls.Add(this.lvPlayList);
            this.pnlLeft.GControls.Add(this.pnlBk);
            this.pnlLeft.GControls.Add(this.pnlProgress);
            this.pnlLeft.GControls.Add(this.pnlSelect);
            this.pnlLeft.Location = new System.Drawing.Point(44, 33);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(556, 353);
            // 
            // imgSpiteLine
            // 
            this.imgSpiteLine.Location = new System.Drawing.Point(2, 56);
            this.imgSpiteLine.Name = "imgSpiteLine";
            this.imgSpiteLine.Size = new System.Drawing.Size(546, 2);
            this.imgSpiteLine.SkinName = "imgHLine";
            this.imgSpiteLine.TabIndex = 5;
            // 
            // lvPlayList
            // 
            this.lvPlayList.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.lvPlayList.BackgroundSkin = "ListBox";
            this.lvPlayList.BorderColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.lvPlayList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvPlayList.CheckBoxes = true;
            this.lvPlayList.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lvPlayList.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.lvPlayList.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(49, 106, 197);
            this.lvPlayList.FrameSelectionFillColor = System.Drawing.Color.FromArgb(127, 168, 202, 236);
            this.lvPlayList.GridLines = WUL.Ctrls.ListViewGridLines.Horizontal;
            this.lvPlayList.GridLinesColor = System.Drawing.Color.White;
            this.lvPlayList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvPlayList.HighlightBackColor = System.Drawing.SystemColors.Highlight;
            this.lvPlayList.HighlightForeColor = System.Drawing.SystemColors.HighlightText;
            this.lvPlayList.HighlightNoFocusBackColor = System.Drawing.SystemColors.ButtonFace;
            this.lvPlayList.HighlightNoFocusForeColor = System.Drawing.SystemColors.ControlText;
            this.lvPlayList.InsertMarkColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.lvPlayList.LineScroll = false;
            this.lvPlayList.Location = new System.Drawing.Point(4, 60);
            this.lvPlayList.Name = "lvPlayList";
            this.lvPlayList.ScrollBars = WUL.Ctrls.GScrollBars.Vertical;
            this.lvPlayList.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.lvPlayList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lvPlayList.Size = new System.Drawing.Size(548, 289);
            this.lvPlayList.TabIndex = 2;
            this.lvPlayList.TabStop = false;
            this.lvPlayList.ItemCheck += new WUL.Ctrls.GCustomListItemCheckEventHandler(this.lvPlayList_ItemCheck);
            // 
            // pnlBk
            // 
            this.pnlBk.GControls.Add(this.imgAnimate);
            this.pnlBk.Location = new System.Drawing.Point(188, 102);
            this.pnlBk.Name = "pnlBk";
            this.pnlBk.Size = new System.Drawing.Size(179, 169);
            this.pnlBk.TabIndex = 8;
            // 
            // imgAnimate
            // 
            this.imgAnimate.Location = new System.Drawing.Point(30, 26);
            this.imgAnimate.Name = "imgAnimate";
            this.imgAnimate.Size = new System.Drawing.Size(116, 116);
            this.imgAnimate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgAnimate.SkinName = "LoadingAnimate";
            // 
            // pnlProgress
            // 
            this.pnlProgress.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.pnlProgress.GControls.Add(this.progressBar);
            this.pnlProgress.GControls.Add(this.lblCaption);
            this.pnlProgress.GControls.Add(this.labFileName);
            this.pnlProgress.GControls.Add(this.labStatus);
            this.pnlProgress.Location = new System.Drawing.Point(1, 1);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.Size = new System.Drawing.Size(551, 55);
            this.pnlProgress.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(3, 41);
            this.progressBar.Name = "progressBar";
            this.progressBar.NewStyle = true;
            this.progressBar.ShowPercent = false;
            this.progressBar.Size = new System.Drawing.Size(544, 5);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 5;
            this.progressBar.TabStop = false;
            // 
            // lblCaption
            // 
            this.lblCaption.AutoSize = true;
            this.lblCaption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCaption.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.lblCaption.Location = new System.Drawing.Point(3, 19);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(73, 17);
            this.lblCaption.TabIndex = 10;
            this.lblCaption.TabStop = true;
            this.lblCaption.Text = "gHtmlLabel1";
            this.lblCaption.Visible = false;
            this.lblCaption.SizeChanged += new System.EventHandler(this.lblCaption_SizeChanged);
            // 
            // labFileName
            // 
            this.labFileName.AutoEllipsis = true;
            this.labFileName.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labFileName.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.labFileName.Location = new System.Drawing.Point(82, 19);
            this.labFileName.Name = "labFileName";
            this.labFileName.Size = new System.Drawing.Size(256, 17);
            this.labFileName.TabIndex = 11;
            this.labFileName.Text = "Sync iTunes to Your Device";
            this.labFileName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.labFileName.Visible = false;
            // 
            // labStatus
            // 
            this.labStatus.AutoEllipsis = true;
            this.labStatus.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labStatus.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.labStatus.Location = new System.Drawing.Point(8, 9);
            this.labStatus.Name = "labStatus";
            this.labStatus.Size = new System.Drawing.Size(540, 41);
            this.labStatus.TabIndex = 12;
            this.labStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlSelect
            // 
            this.pnlSelect.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.pnlSelect.GControls.Add(this.lbEntirelibrary);
            this.pnlSelect.GControls.Add(this.rbEntirelibrary);
            this.pnlSelect.Location = new System.Drawing.Point(1, 1);
            this.pnlSelect.Name = "pnlSelect";
            this.pnlSelect.Size = new System.Drawing.Size(551, 55);
            // 
            // lbEntirelibrary
            // 
            this.lbEntirelibrary.AutoSize = true;
            this.lbEntirelibrary.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbEntirelibrary.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.lbEntirelibrary.Location = new System.Drawing.Point(30, 18);
            this.lbEntirelibrary.Name = "lbEntirelibrary";
            this.lbEntirelibrary.Size = new System.Drawing.Size(82, 17);
            this.lbEntirelibrary.TabIndex = 6;
            this.lbEntirelibrary.Text = "Entire library";
            // 
            // rbEntirelibrary
            // 
            this.rbEntirelibrary.AutoSize = true;
            this.rbEntirelibrary.Checked = true;
            this.rbEntirelibrary.CheckState = System.Windows.Forms.CheckState.Checked;
            this.rbEntirelibrary.Location = new System.Drawing.Point(7, 19);
            this.rbEntirelibrary.Name = "rbEntirelibrary";
            this.rbEntirelibrary.Size = new System.Drawing.Size(16, 16);
            this.rbEntirelibrary.TabStop = true;
            this.rbEntirelibrary.Click += new System.EventHandler(this.rbEntirelibrary_Click);
            // 
            // cbDeviceLists
            // 
            this.cbDeviceLists.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDeviceLists.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.cbDeviceLists.Location = new System.Drawing.Point(630, 19);
            this.cbDeviceLists.Name = "cbDeviceLists";
            this.cbDeviceLists.Size = new System.Drawing.Size(213, 24);
            this.cbDeviceLists.TabStop = true;
            this.cbDeviceLists.Visible = false;
            this.cbDeviceLists.SelectedIndexChanged += new System.EventHandler(this.cbDeviceLists_SelectedIndexChanged);
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbTitle.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lbTitle.Location = new System.Drawing.Point(46, 6);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(167, 17);
            this.lbTitle.TabIndex = 3;
            this.lbTitle.Text = "Select a playlist to transfer";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnSync
            // 
            this.btnSync.BackgroundSkin = "BlueButton";
            this.btnSync.Enabled = false;
            this.btnSync.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnSync.Location = new System.Drawing.Point(679, 425);
            this.btnSync.Name = "btnSync";
            this.btnSync.Size = new System.Drawing.Size(120, 31);
            this.btnSync.Text = "sync";
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // labInfo
            // 
            this.labInfo.AutoHeight = true;
            this.labInfo.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.labInfo.Location = new System.Drawing.Point(45, 417);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new System.Drawing.Size(484, 13);
            this.labInfo.TabIndex = 1;
            this.labInfo.Text = "Sync iTunes to Your Device";
            this.labInfo.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.labInfo.Visible = false;
            // 
            // lblTips
            // 
            this.lblTips.AutoHeight = true;
            this.lblTips.ForeColor = System.Drawing.Color.Red;
            this.lblTips.Location = new System.Drawing.Point(45, 439);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(505, 13);
            this.lblTips.TabIndex = 2;
            this.lblTips.Text = "The selected files may use up all the space on your device. Do you want to transfer anyway?";
            this.lblTips.Visible = false;
            // 
            // BtnOk
            // 
            this.BtnOk.BackgroundSkin = "BlueButton";
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.BtnOk.Location = new System.Drawing.Point(679, 425);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(120, 31);
            this.BtnOk.TabIndex = 8;
            this.BtnOk.Text = "Ok";
            this.BtnOk.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundSkin = "BlueButton";
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnCancel.Location = new System.Drawing.Point(679, 425);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 31);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // imgFixLoading
            // 
            this.imgFixLoading.BackColor = System.Drawing.Color.FromArgb(49, 182, 255);
            this.imgFixLoading.Location = new System.Drawing.Point(679, 425);
            this.imgFixLoading.Name = "imgFixLoading";
            this.imgFixLoading.Size = new System.Drawing.Size(120, 31);
            this.imgFixLoading.SkinName = "iTunsToDeviceSmallLoadingAnimate";
            this.imgFixLoading.Visible = false;
            // 
            // TransferiTunesMediasToDevicePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pnlTop);
            this.GControls.Add(this.btnSync);
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.lblTips);
            this.GControls.Add(this.BtnOk);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.imgFixLoading);
            this.Name = "TransferiTunesMediasToDevicePage";
            this.Size = new System.Drawing.Size(884, 481);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TransferiTunesMediasToDevicePage_FormClosing);
            this.Load += new System.EventHandler(this.TransferiTunesMediasToDevicePage_Load);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone)).EndInit();
            this.pnlLeft.ResumeLayout(false);
            this.pnlLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSpiteLine)).EndInit();
            this.pnlBk.ResumeLayout(false);
            this.pnlBk.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAnimate)).EndInit();
            this.pnlProgress.ResumeLayout(false);
            this.pnlProgress.PerformLayout();
            this.pnlSelect.ResumeLayout(false);
            this.pnlSelect.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgFixLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
