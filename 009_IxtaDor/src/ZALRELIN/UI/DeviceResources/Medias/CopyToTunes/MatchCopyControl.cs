/*
 * Scans a connected device's media against the desktop media library, then copies the differences
 * the user selects into that library. StartMatch fills the list with one disabled row per eligible
 * category, plus a playlist row unless InitListView returns early. It then loads the device's
 * media and playlists, and runs a DeviceMediasMatchTask whose result RefreshUI spreads into the
 * rows. StartTrans turns the checked rows into export items, trims them to the count
 * RegisterHelper allows, and hands them to a BatchExportTask whose per-item events update the row
 * counters. Each phase change goes through the private State setter, and btnOperate_Click acts on
 * the current state.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using ZALRELIN.Device;
using ZALRELIN.UI.Main;
using ZALRELIN.Utilities;

using WUL.Core;
using WUL.Core.Utils;
using WUL.Ctrls;
using WUL.Localization;
using IxtaDor;
using IxtaDor.DeviceRes.MediaCommon;
using Syromex.Common.Register;

#endregion

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// Control whose workflow hangs off the state field. Nothing scans until the owner calls
    /// StartMatch, and the owner is told to dismiss the control through the Close event.
    /// </summary>
    [ToolboxItem(true)]
    public class MatchCopyControl : GUserControl
    {
        /// <summary>
        /// Phases of the scan-then-copy workflow. The State setter maps each value to a header
        /// page, an image and a button caption, and btnOperate_Click maps each to an action. Init
        /// is never assigned and exists only as the starting value. ForceClose is written straight
        /// to the field by ForeceClose, so the completion handlers can tell that a forced shutdown
        /// was requested.
        /// </summary>
        private enum ScanCopyState
        {
            Init,
            Matching,
            Matched,
            MatchedCancel,
            MatchedEmpty,
            Copying,
            CopyCancel,
            Copyed,
            CopyedActive,
            CopyError,
            ForceClose
        }
        /// <summary>
        /// Backing field of State. It starts as Init, so the first StartMatch always counts as a
        /// change and redraws the UI. ForeceClose and the Matched/MatchedEmpty cases write it
        /// directly to set the phase without a second pass through the setter.
        /// </summary>
        private ScanCopyState state;
        /// <summary>
        /// Header pages that the State setter swaps in headerPage. The progress page is used while
        /// scanning or copying, the cancel page after an interrupted phase, the finish page after a
        /// scan or a registered copy, and the active-finished page after an unregistered copy.
        /// </summary>
        private ProgressHeaderControl progressHeaderControl = new ProgressHeaderControl();
        private CancelHeaderControl cancelHeaderControl = new CancelHeaderControl();
        private FinishedHeaderControl finishHeaderControl = new FinishedHeaderControl();

        private ActiveFinishedHeaderControl activeFinishedHeaderControl = new ActiveFinishedHeaderControl();

        /// <summary>
        /// Non-null only while the device media load is running, because OnLoadMedias clears it.
        /// Cancel uses this to decide whether to stop the load or the match task.
        /// </summary>
        private IAsyncTask mediaLoadTask;
        /// <summary>
        /// Match task of the current scan. StartMatch() replaces it each time, so a rescan starts
        /// from a fresh task.
        /// </summary>
        private DeviceMediasMatchTask matchTask;

        /// <summary>
        /// Device of the current scan, set by StartMatch(device) and read by the load callbacks and
        /// the header Rescan handler. The button's Rescan path passes the device field instead.
        /// </summary>
        private IMobileDevice curDevice;

        /// <summary>
        /// Copy task created by StartTrans. Cancel stops it while the state is Copying.
        /// </summary>
        private BatchExportTask copyTask;

        /// <summary>
        /// Row whose export item began most recently, set by exportItem_Begin and cleared at each
        /// scan. After an unsuccessful copy, a non-null value means at least one export started;
        /// that selects CopyCancel over CopyError and gives the CopyCancel case a row to call
        /// StopExport on.
        /// </summary>
        private CategoryListViewItem currentListViewItem;
        /// <summary>
        /// Timer started in each StartTrans; only a successful copy stops and resets it.
        /// </summary>
        private Stopwatch watch;
        /// <summary>
        /// Device passed to the constructor. It picks the phone image and supplies the platform for
        /// the register check and for tracking.
        /// </summary>
        private IMobileDevice device;

        private System.ComponentModel.IContainer components;
        private WUL.Ctrls.GPageControl headerPage;
        private WUL.Ctrls.GCustomListView lvMatchResult;
        private WUL.Ctrls.GHeader.GHeaderItem hCkeck;
        private WUL.Ctrls.GHeader.GHeaderItem hTitle;
        private WUL.Ctrls.GHeader.GHeaderItem hSize;
        private WUL.Ctrls.GHeader.GHeaderItem hStatus;
        private WUL.Ctrls.GImage imgDeviceImage;
        private WUL.Ctrls.GButton btnOperate;

        /// <summary>
        /// Key for the Close handler in the control's Events list, so no delegate field is needed.
        /// </summary>
        private static readonly object EVENT_CLOSE = new object();

        /// <summary>
        /// device must be assigned before InitPageControl, because that method calls
        /// setDeviceDefaultImage, which reads device.Connection.
        /// </summary>
        public MatchCopyControl(IMobileDevice device)
        {
            InitializeComponent();
            this.device = device;
            InitPageControl();

            // Localized caption set after InitializeComponent, which assigns the literal "Cancel"
            // as designer text.
            this.btnOperate.Text = ML.GetText("INF_Cancel", "Cancel");
            // Right-aligns the button with a 12 margin once its text width is known;
            // btnOperate_TextChanged repeats this on every later caption change.
            Global.AdjustPositionAndWidth(this.btnOperate, HorizontalAlignment.Right, 12, false);
        }


        /// <summary>
        /// Close is stored in the component Events list under EVENT_CLOSE and raised by OnClose.
        /// </summary>
        public event EventHandler Close
        {
            add { Events.AddHandler(EVENT_CLOSE, value); }
            remove { Events.RemoveHandler(EVENT_CLOSE, value); }
        }

        /// <summary>
        /// Returns true when the control can close at once. During Matching or Copying it cancels
        /// the running task, marks the state ForceClose and returns false; the completion handler
        /// then sees ForceClose and raises Close. Any other state, including Init, returns true
        /// with nothing changed.
        /// </summary>
        public bool ForeceClose()
        {
            bool result;
            ScanCopyState oldState = this.state;

            // Cancel runs first because it checks State for Matching or Copying. Setting
            // ForceClose before it would make Cancel do nothing.
            if (oldState == ScanCopyState.Matching || oldState == ScanCopyState.Copying)
            {
                this.Cancel();
                result = false;
                // Written to the field, not through State, so no page or caption changes while the
                // cancelled task winds down.
                state = ScanCopyState.ForceClose;
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Wires the Rescan events, registers the four header pages, shows the progress page, sets
        /// the device image and copies the global list colours. Called once from the constructor.
        /// </summary>
        private void InitPageControl()
        {
            // The cancel page and the finish page both restart the scan through the same handler.
            cancelHeaderControl.Rescan += new EventHandler(cancelHeaderControl_Rescan);
            finishHeaderControl.Rescan += new EventHandler(cancelHeaderControl_Rescan);

            // Every page must be in headerPage.Pages before the State setter can make it the
            // ActivePage.
            headerPage.Pages.Add(progressHeaderControl);
            headerPage.Pages.Add(cancelHeaderControl);
            headerPage.Pages.Add(finishHeaderControl);
            headerPage.Pages.Add(activeFinishedHeaderControl);

            headerPage.ActivePage = progressHeaderControl;

            // The progress bar runs 0 to 100. Scan progress is split so that media loading fills 0
            // to 50 and matching fills 50 to 100.
            this.progressHeaderControl.ProgressMax = 100;

            this.setDeviceDefaultImage();
            this.lvMatchResult.HotlightBackColor = Global.HotlightBackColor;
            this.lvMatchResult.HighlightBackColor = Global.HighlightBackColor;
            this.lvMatchResult.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            this.lvMatchResult.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            this.lvMatchResult.HotlightForeColor = Global.HotlightForeColor;
            this.lvMatchResult.HighlightForeColor = Global.HighlightForeColor;
            this.lvMatchResult.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
        }

        /// <summary>
        /// iOS and WP devices get the iOS phone image; every other platform gets the Android one.
        /// Called whenever a state leaves an animation.
        /// </summary>
        private void setDeviceDefaultImage()
        {
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.WP)
                this.imgDeviceImage.SkinName = "ImgIOSPhone";
            else
                this.imgDeviceImage.SkinName = "ImgAndroidPhone";
        }

        /// <summary>
        /// Rebuilds the rows before each scan. Each category that passes the filters, plus the
        /// playlist row, starts unchecked, disabled and unselectable until the State setter enables
        /// the rows that have differences.
        /// </summary>
        private void InitListView(bool supportiTunesU, IMediaCategoryList supportCategorys)
        {
            try
            {
                currentListViewItem = null;
                // BeginUpdate pairs with the EndUpdate in the finally block, so the list redraws
                // once even if building a row throws.
                lvMatchResult.BeginUpdate();
                lvMatchResult.Items.Clear();
                CategoryListViewItem item;

                // When hasBeyond1015System is set, only the categories allowed for the current
                // library type are shown. For example, a Normal library shows only Music, and an
                // iPod library shows the four video categories.
                ArrayList showList = showCategoryForNoiTunes();
                bool isShowForiTunes = Global.hasBeyond1015System;
                foreach (IMediaCategory category in supportCategorys)
                {
                    // Categories outside the allowed list are skipped only in that mode; otherwise
                    // every category the device reports is a candidate.
                    if (isShowForiTunes && !showList.Contains(category.CategoryType))
                    {
                        continue;
                    }

                    // iTunes U rows appear only when StartMatch found an iOS device with major
                    // version 11 or lower.
                    if (category.CategoryType == MediaCategoryType.iTunesU && !supportiTunesU)
                    {
                        continue;
                    }

                    // Tones are skipped when the library has no Tones playlist to receive them.
                    if (category.CategoryType == MediaCategoryType.Tones && iTunesLibraryHelper.Library.Playlists.Tones == null)
                    {
                        continue;
                    }
                    // Category rows carry their MediaCategoryType. RefreshUI and the tracking
                    // methods key on that type, so two rows with the same type would make
                    // RefreshUI's dictionary Add throw.
                    item = new CategoryListViewItem(category.CategoryType, ((ITitledObject)category).Title);
                    lvMatchResult.Items.Add(item);

                    item.Checked = false;
                    item.Enabled = false;
                    item.Selectable = false;
                }
                // In the filtered mode the playlist row is added only for a Normal library; other
                // library types end the list after the category rows.
                if (isShowForiTunes && LibraryMgrHelper.libraryType != LibraryType.Normal)
                {
                    return;
                }
                // The playlist row is built from a caption alone. The tracking code finds it by
                // IsPlaylist together with category None.
                item = new CategoryListViewItem(ML.GetText("INF_Playlist", "Playlist"));
                lvMatchResult.Items.Add(item);

                item.Checked = false;
                item.Enabled = false;
                item.Selectable = false;
            }
            finally
            {
                // Ends the update on every path, including the early return above.
                lvMatchResult.EndUpdate();
            }
        }

        /// <summary>
        /// Maps the current library type to the categories it accepts: Normal gets Music, Mac gets
        /// Podcast, iPod gets Movie, TVShow, HomeVidoe and MusicVideo, and any other type gets an
        /// empty list. The result filters rows in InitListView and is also passed to
        /// DeviceMediasMatchTask.
        /// </summary>
        private ArrayList showCategoryForNoiTunes()
        {

            ArrayList value = new ArrayList();
            switch (LibraryMgrHelper.libraryType)
            {
                case LibraryType.Normal:
                    value.Add(MediaCategoryType.Music);
                    break;
                case LibraryType.Mac:
                    value.Add(MediaCategoryType.Podcast);
                    break;
                case LibraryType.iPod:
                    value.Add(MediaCategoryType.Movie);
                    value.Add(MediaCategoryType.TVShow);
                    value.Add(MediaCategoryType.HomeVidoe);
                    value.Add(MediaCategoryType.MusicVideo);
                    break;
                default:
                    break;
            }
            return value;

        }

        /// <summary>
        /// Enables the action button while at least one row is checked, stopping the scan at the
        /// first checked row.
        /// </summary>
        void lvMatchResult_ItemCheck(object sender, GCustomListItemCheckEventArgs e)
        {
            bool ok = false;
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                if (item.Checked)
                {
                    ok = true;
                    break;
                }
            }
            btnOperate.Enabled = ok;
        }

        /// <summary>
        /// Closes the control from the active-finished page.
        /// </summary>
        private void activeFinishedHeaderControl_OK(object sender, EventArgs e)
        {
            OnClose();

        }

        /// <summary>
        /// Acts on the finish page's confirmation. In Matched it starts the copy; in the terminal
        /// states it closes; during Copying and in all other states it does nothing.
        /// </summary>
        void finishHeaderControl_OK(object sender, EventArgs e)
        {
            switch (State)
            {
                case ScanCopyState.Matched:
                    StartTrans();
                    break;
                case ScanCopyState.MatchedCancel:
                case ScanCopyState.MatchedEmpty:
                case ScanCopyState.CopyCancel:
                case ScanCopyState.Copyed:
                    OnClose();
                    break;
                case ScanCopyState.Copying:
                default:
                    break;
            }
        }

        /// <summary>
        /// Rescans with curDevice, the device of the previous StartMatch call.
        /// </summary>
        void cancelHeaderControl_Rescan(object sender, System.EventArgs e)
        {
            StartMatch(curDevice);
        }

        private void cancelHeaderControl_OK(object sender, EventArgs e)
        {
            OnClose();
        }

        /// <summary>
        /// Cancel from the progress page behaves the same as the button's Cancel during Matching or
        /// Copying.
        /// </summary>
        void progressHeaderControl_Cancel(object sender, EventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Stops whichever task belongs to the current phase and has no effect in other states. The
        /// outcome arrives later through the task's completion callback, which sets the cancel
        /// state.
        /// </summary>
        private void Cancel()
        {
            if (this.State == ScanCopyState.Matching)
            {
                // While the media load is running, mediaLoadTask is non-null and is stopped. Once
                // OnLoadMedias clears it, the match task is stopped instead.
                if (this.mediaLoadTask != null)
                {
                    this.mediaLoadTask.Cancel();
                }

                else if (this.matchTask != null)
                {
                    this.matchTask.Cancel();
                }
            }

            else if (this.State == ScanCopyState.Copying)
            {
                if (this.copyTask != null)
                {
                    this.copyTask.Cancel();
                }
            }
        }

        /// <summary>
        /// Starts a scan: resets progress, switches to Matching, rebuilds the list and begins
        /// loading the device's media. On success the chain continues through OnLoadMedias,
        /// OnPlaylistsLoaded, StartMatch() and matchTask_Finish. An exception while starting is
        /// only traced, so the UI stays in Matching.
        /// </summary>
        public void StartMatch(IMobileDevice device)
        {
            try
            {
                // Start time for the scan duration reported by CollectScanResult, which resets it
                // to 0 after use.
                this.startScanSTime = Program.GetTimesStamp();
                this.curDevice = device;
                progressHeaderControl.ProgressValue = 0;

                // Set before InitListView so the Matching case's row loop runs over the old rows;
                // the rows built next are already unchecked and disabled.
                State = ScanCopyState.Matching;

                // iTunes U is offered only for iOS with major version up to 11. For example, 11
                // qualifies and 12 does not.
                bool supportiTunesU = curDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS && curDevice.DeviceInfo.OSVersionCode.Major <= 11;

                InitListView(supportiTunesU, curDevice.MediaManager.Categories);

                mediaLoadTask = null;
                // Load takes OnLoadMedias as its completion callback. Its returned task is kept so
                // Cancel can stop the load.
                mediaLoadTask = device.MediaManager.Load(OnLoadMedias, null);
                // Subscribed after Load returns, so only progress reports raised after this line
                // reach the progress bar.
                mediaLoadTask.ProgressChanged += new ProgressChangedEventHandler(mediaLoadTask_ProgressChanged);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(String.Format("MatchCopyControl StatMatch Except {0}", exc.Message));
            }

        }

        /// <summary>
        /// Completion of the media load. OK continues to the playlist load. Cancel shows the cancel
        /// page. Any other result runs the device error check, forces the close path and raises
        /// Close. Each outcome is reported under Do_Transfer.
        /// </summary>
        void OnLoadMedias(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke((MethodInvoker)delegate
            {
                // Clearing the task first makes a later Cancel target the match task rather than a
                // finished load.
                this.mediaLoadTask = null;
                // Reports only cancel or failure here; on OK this overload returns without
                // tracking, and the success event comes from RefreshUI after matching.
                this.CollectScanResult(e);

                if (e.Result == SyncResult.OK)
                {
                    // Playlists must be loaded before matching, because RefreshUI reads playlist
                    // match results.
                    curDevice.MediaManager.Playlists.Load(this.OnPlaylistsLoaded, null);
                }

                else if (e.Result == SyncResult.Cancel)
                {
                    State = ScanCopyState.MatchedCancel;
                }

                else
                {
                    IxtaDor.DeviceManagerUtil.IsDBorCDBError(e, curDevice);
                    // The state here is still Matching, so ForeceClose runs Cancel and sets
                    // ForceClose before Close is raised.
                    this.ForeceClose();
                    this.OnClose();
                }


                // The load result's enum name is reported for every outcome, including OK.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("Transfer_MediaLoad", e.Result.ToString());
                IxtaDor.GACollectHelper.CollectDataByThread("Do_Transfer", dic);
            });
        }

        /// <summary>
        /// Playlist-load completion. It only posts the work through SafeBeginInvoke to
        /// SafeOnPlaylistsLoaded.
        /// </summary>
        private void OnPlaylistsLoaded(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(new SyncCompletedHandler(this.SafeOnPlaylistsLoaded), sender, e);
        }

        /// <summary>
        /// A successful playlist load starts the match phase. Any other result, including cancel,
        /// goes through the device error check and closes.
        /// </summary>
        private void SafeOnPlaylistsLoaded(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke((MethodInvoker)delegate
            {
                if (e.Result == SyncResult.OK)
                {
                    StartMatch();
                }

                else
                {
                    IxtaDor.DeviceManagerUtil.IsDBorCDBError(e, curDevice);
                    this.ForeceClose();
                    this.OnClose();
                }
            });
        }

        /// <summary>
        /// Maps media-load progress onto the first half of the bar. For example, 60 percent becomes
        /// 30.
        /// </summary>
        void mediaLoadTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke((MethodInvoker)delegate
            {
                progressHeaderControl.ProgressValue = e.ProgressPercentage / 2;
            });
        }

        /// <summary>
        /// Maps match progress onto the second half of the bar. For example, 60 percent becomes 30
        /// + 50 = 80.
        /// </summary>
        void asncyMediaMatch_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke((MethodInvoker)delegate
            {
                progressHeaderControl.ProgressValue = e.ProgressPercentage / 2 + 50;
            });
        }

        /// <summary>
        /// Builds and starts the match task for curDevice with the allowed-category list. Its
        /// progress fills 50 to 100 and matchTask_Finish handles the result.
        /// </summary>
        private void StartMatch()
        {
            // Usually already Matching, in which case the setter skips its redraw.
            State = ScanCopyState.Matching;
            currentListViewItem = null;

            matchTask = new DeviceMediasMatchTask(this.curDevice, this.showCategoryForNoiTunes());
            this.matchTask.ProgressChanged += new ProgressChangedEventHandler(asncyMediaMatch_ProgressChanged);
            this.matchTask.Completed += this.matchTask_Finish;
            matchTask.Start();
        }

        /// <summary>
        /// Copies the match result into the rows. Each changed media goes to its category row's
        /// ChangedMedias, changed non-generic playlists go to the playlist row, and each row's
        /// TotalTransferCount and ScanSize are recomputed. The success tracking event is sent at
        /// the end. It must run before State becomes Matched, because the Matched case reads these
        /// counts.
        /// </summary>
        private void RefreshUI(MatchResult matchResult)
        {
            currentListViewItem = null;
            // Index of category rows by type; the playlist row is kept aside. A second row with
            // the same category would make Add throw.
            Dictionary<MediaCategoryType, CategoryListViewItem> itemViews = new Dictionary<MediaCategoryType, CategoryListViewItem>();
            CategoryListViewItem matchListViewItem = null;

            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                if (item.IsPlaylist)
                {
                    matchListViewItem = item;
                }

                else
                {
                    itemViews.Add(item.Category, item);
                }
            }

            foreach (var pair in matchResult.Media)
            {
                MediaMatchInfo info = pair.Value;
                if (info != null)
                {
                    // A media counts as changed when it is missing from the library, or present
                    // but different.
                    if (!info.IsExsistInItunes || (info.IsExsistInItunes && info.HasDifference))
                    {
                        CategoryListViewItem view;
                        if (itemViews.TryGetValue(info.Media.Category, out view))
                        {
                            view.ChangedMedias.Add(info);
                            // TotalTransferCount always equals the number of changed entries
                            // collected so far, so it grows by one per added entry.
                            view.TotalTransferCount = view.ChangedMedias.Count;
                            // Only missing media add to ScanSize; media that exist but differ
                            // count toward the total without adding bytes.
                            if (!info.IsExsistInItunes)
                            {
                                view.ScanSize += info.Media.Size;
                            }
                        }
                    }
                }
            }

            // Playlists are counted only when InitListView added a playlist row.
            if (matchListViewItem != null)
            {
                foreach (var pair in matchResult.Playlist)
                {
                    PlaylistMatchInfo info = pair.Value;
                    if (info != null)
                    {
                        if (!info.IsExsistInItunes || (info.IsExsistInItunes && info.HasDifference))
                        {
                            // Generic playlists are never offered for transfer, even when they
                            // differ.
                            if (info.Playlist.Kind == MediaFolderKind.Generic) continue;
                            matchListViewItem.ChangedPlaylists.Add(info);
                            matchListViewItem.TotalTransferCount =
                                matchListViewItem.ChangedPlaylists.Count;

                            // The playlist row's ScanSize adds the size of each difference item
                            // that is missing from the library. The same media may already be
                            // counted in its category row.
                            foreach (var dkey in info.DifferenceItems)
                            {
                                MediaMatchInfo diInfo;
                                if (matchResult.Media.TryGetValue(dkey, out diInfo))
                                {
                                    if (!diInfo.IsExsistInItunes || (diInfo.IsExsistInItunes && diInfo.HasDifference))
                                    {
                                        if (!diInfo.IsExsistInItunes)
                                        {
                                            matchListViewItem.ScanSize += diInfo.Media.Size;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // A row with changes but zero counted bytes gets ScanSize 1048, so its size is
            // non-zero. For example, a row whose only changes are media that exist but differ.
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                if (item.ChangedMedias.Count > 0 || item.ChangedPlaylists.Count > 0)
                {
                    if (item.ScanSize == 0)
                    {
                        item.ScanSize = 1048;
                    }
                }
            }

            CollectScanResult(itemViews, matchListViewItem);
        }

        /// <summary>
        /// Completion of the match task. It reports non-OK outcomes, closes if a force close was
        /// requested, and bails out with HandleResult when the library did not load. Otherwise OK
        /// fills the rows and enters Matched, Cancel enters MatchedCancel, and any other result
        /// leaves the state in Matching.
        /// </summary>
        void matchTask_Finish(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke((MethodInvoker)delegate
            {
                this.CollectScanResult(e);

                // Close is raised here, but the method goes on, so the checks below still run
                // after a forced close.
                if (this.state == ScanCopyState.ForceClose)
                {
                    this.OnClose();
                }

                // If the desktop library did not load, there is nothing to compare against: the
                // bar is filled, HandleResult reacts for this control, the state becomes Matched
                // and the control closes.
                if (IxtaDor.DeviceRes.MediaCommon.iTunesLibraryHelper.LoadState != IxtaDor.DeviceRes.MediaCommon.LoadState.Success)
                {
                    progressHeaderControl.ProgressValue = 100;
                    IxtaDor.DeviceRes.MediaCommon.iTunesLibraryHelper.HandleResult(this);
                    this.State = ScanCopyState.Matched;
                    this.OnClose();
                    return;
                }

                // sender is the DeviceMediasMatchTask that completed; its MatchResult is read only
                // on OK.
                DeviceMediasMatchTask task = sender as DeviceMediasMatchTask;
                switch (e.Result)
                {
                    case SyncResult.OK:
                        RefreshUI(task.MatchResult);
                        // RefreshUI must fill the counts first, because the Matched case switches
                        // to MatchedEmpty when the total is zero.
                        State = ScanCopyState.Matched;
                        break;
                    case SyncResult.Cancel:
                        State = ScanCopyState.MatchedCancel;
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// Starts the copy. It gathers export items from checked rows, limits them by the register
        /// check, checks disk space and runs a BatchExportTask. Any exception is traced, and the
        /// state stays Matched.
        /// </summary>
        private void StartTrans()
        {
            try
            {
                watch = new Stopwatch();
                watch.Start();

                // Media export items are keyed by MediaId. A media changed in several rows, or
                // also inside a playlist, is exported once, tagged with the first row that claimed
                // it.
                Dictionary<Object, SmartMediaExportItem> exportMedias = new Dictionary<Object, SmartMediaExportItem>();
                List<SmartPlaylistExportItem> exportPlaylists = new List<SmartPlaylistExportItem>();

                foreach (CategoryListViewItem item in lvMatchResult.Items)
                {
                    if (item.HasDifferent && item.Checked)
                    {
                        foreach (MediaMatchInfo info in item.ChangedMedias)
                        {
                            // Category rows come before the playlist row in the list, so a
                            // category row wins the tag when both hold the same media.
                            if (!exportMedias.ContainsKey(info.MediaId))
                            {
                                SmartMediaExportItem exportItem = new SmartMediaExportItem(info);
                                // The Tag ties the item back to its row, so the Begin and Complete
                                // handlers know which row's counters to update.
                                exportItem.Tag = item;
                                exportItem.Begin += new EventHandler(exportItem_Begin);
                                exportItem.Complete += new EventHandler(exportItem_Complete);
                                exportMedias.Add(info.MediaId, exportItem);
                            }
                        }
                        // For each changed playlist, its missing or different media are queued
                        // first, then one playlist export item for the playlist itself.
                        foreach (PlaylistMatchInfo info in item.ChangedPlaylists)
                        {
                            foreach (MediaMatchInfo d in info.DifferenceItems)
                            {
                                if (!exportMedias.ContainsKey(d.MediaId))
                                {
                                    if (!d.IsExsistInItunes || (d.IsExsistInItunes && d.HasDifference))
                                    {
                                        SmartMediaExportItem exportItem = new SmartMediaExportItem(d);
                                        exportItem.Tag = item;
                                        exportItem.Begin += new EventHandler(exportItem_Begin);
                                        exportItem.Complete += new EventHandler(exportItem_Complete);
                                        exportMedias.Add(d.MediaId, exportItem);
                                    }
                                }
                            }

                            SmartPlaylistExportItem exportParlyListItem = new SmartPlaylistExportItem(info);
                            exportParlyListItem.Tag = item;
                            exportParlyListItem.Begin += new EventHandler(exportItem_Begin);
                            exportParlyListItem.Complete += new EventHandler(exportItem_Complete);
                            exportPlaylists.Add(exportParlyListItem);
                        }
                    }
                }
                // Order is all media items first, then all playlist items, so a trimmed list keeps
                // media before playlists.
                ArrayList tracks = new ArrayList();
                tracks.AddRange(exportMedias.Values);
                tracks.AddRange(exportPlaylists);

                int registerChecked = 0;
                // TryOperation reports through registerChecked how many of the tracks may be
                // transferred; when it returns false, no copy starts.
                if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Media"), tracks.Count, out registerChecked, this, device.Connection.DeviceInfo.OSPlatform, "Home_DMTI", TransferLimitedType.Media))
                {
                    CollectTransStart();
                    ArrayList checkedTracks = new ArrayList(tracks);
                    // When the allowance is at most the track count, the list is cut to the first
                    // registerChecked items. For example, 10 tracks with an allowance of 3 copy
                    // only the first 3; with an allowance of 12, all 10 are kept.
                    if (tracks.Count >= registerChecked)
                    {
                        checkedTracks = tracks.GetRange(0, registerChecked);
                    }
                    // An empty list raises Close; execution still continues to the disk-space
                    // check.
                    if (checkedTracks.Count == 0)
                    {
                        OnClose();
                    }
                    // Insufficient space in the library media path ends here with the state still
                    // Matched, so the button can start the copy again.
                    if (!BatchExportTask.CheckExportDiskSpace(this, iTunesLibraryHelper.ItunesMediaPath, checkedTracks))
                    {
                        return;
                    }
                    this.copyTask = new BatchExportTask(false, null, null);
                    // Handlers are attached before Start, so progress and completion from the
                    // start of the copy reach this control.
                    this.copyTask.ProgressChanged += this.copyTask_ProgressChanged;

                    this.copyTask.Finish += copyTask_Finish;
                    progressHeaderControl.ProgressMax = 100;
                    progressHeaderControl.ProgressValue = 0;
                    progressHeaderControl.Caption = string.Empty;
                    // Entering Copying disables the rows and switches to the progress page before
                    // the task starts.
                    State = ScanCopyState.Copying;
                    copyTask.Start(checkedTracks);
                }
                else
                {
                    // The transfer-start event is still sent, and the state stays Matched. Since
                    // the value does not change, the setter only re-enables the button.
                    CollectTransStart();
                    State = ScanCopyState.Matched;
                }

            }
            catch (Exception exc)
            {
                Trace.WriteLine("StartTrans Exception:" + exc.ToString());
            }
        }

        /// <summary>
        /// Start times for the scan and transfer durations. Each collector resets its value to 0
        /// after reporting.
        /// </summary>
        long startScanSTime = 0;
        long startTransTime = 0;

        /// <summary>
        /// Completion of the copy task. It picks a result label for tracking, moves to Copyed or
        /// CopyedActive on success, commits the success count to the register, and otherwise to a
        /// failure state. The transfer result is tracked last.
        /// </summary>
        void copyTask_Finish(object sender, EventArgs e)
        {
            try
            {
                SafeInvoke((MethodInvoker)delegate
                {
                    // Close is raised after a forced close, but the result is still processed and
                    // tracked below.
                    if (state == ScanCopyState.ForceClose)
                    {
                        OnClose();
                    }

                    // The total and failed sums are computed but not used; the success count feeds
                    // the register commit.
                    GetTotalNeedTransferCount();
                    int successCount = GetSuccessTransferedCount();
                    GetFailedTransferedCount();

                    // The label follows the same order as the state choice below: success, library
                    // not loaded, cancel after an export began, then failure.
                    string log = "Success";
                    BatchExportTask task = sender as BatchExportTask;
                    if (task.IsSuccess)
                    {
                        log = "Success";
                    }
                    else if (IxtaDor.DeviceRes.MediaCommon.iTunesLibraryHelper.LoadState != IxtaDor.DeviceRes.MediaCommon.LoadState.Success)
                    {
                        log = "Failed";
                    }
                    else if (task.IsCancelled && currentListViewItem != null)
                    {
                        log = "Cancel";
                    }
                    else
                    {
                        log = "Failed";
                    }
                    IxtaDor.GACollectHelper.CollectDataByPlatfrom("MediaTo", "ToiTunes_State", log, device);


                    // On success, a registered build shows the finish page; an unregistered one
                    // shows the active-finished page.
                    if (task.IsSuccess)
                    {
                        if (RegisterHelper.Registered)
                        {
                            State = ScanCopyState.Copyed;
                        }
                        else
                        {
                            State = ScanCopyState.CopyedActive;
                        }

                        // The register is charged with the number of items that completed OK, not
                        // the number queued.
                        RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), successCount);
                        watch.Stop();
                        watch.Reset();
                    }
                    else
                    {
                        // A library that failed to load takes precedence over cancel. HandleResult
                        // reacts and the control closes.
                        if (IxtaDor.DeviceRes.MediaCommon.iTunesLibraryHelper.LoadState != IxtaDor.DeviceRes.MediaCommon.LoadState.Success)
                        {
                            IxtaDor.DeviceRes.MediaCommon.iTunesLibraryHelper.HandleResult(this);
                            this.OnClose();
                        }
                        else if (task.IsCancelled && currentListViewItem != null)
                        {
                            State = ScanCopyState.CopyCancel;
                        }
                        else
                        {
                            State = ScanCopyState.CopyError;
                        }
                    }

                    CollectTransResult(task);
                });
            }
            catch (Exception exc)
            {
                Trace.WriteLine("copyTask_Finish:" + exc.ToString());
            }
        }

        /// <summary>
        /// Marks the row of the starting export item as copying and makes it currentListViewItem.
        /// </summary>
        void exportItem_Begin(object sender, EventArgs e)
        {
            SafeInvoke((MethodInvoker)delegate
            {
                CategoryListViewItem item = (sender as IExportItem).Tag as CategoryListViewItem;
                currentListViewItem = item;
                item.IsCopying = true;
            });
        }

        /// <summary>
        /// Counts each finished export against its row: OK adds a success, Failed adds a failure,
        /// and any other result is ignored. These counters drive the final messages, the register
        /// commit and tracking.
        /// </summary>
        void exportItem_Complete(object sender, EventArgs e)
        {
            CategoryListViewItem item = (sender as IExportItem).Tag as CategoryListViewItem;
            ExportResult result = (sender as IExportItem).Result;
            switch (result)
            {
                case ExportResult.OK:
                    item.TransferedSucessCount++;
                    break;
                case ExportResult.Failed:
                    item.TransferedFailedCount++;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Copy progress maps directly onto the 0 to 100 bar, unlike the halved scan progress.
        /// </summary>
        void copyTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke((MethodInvoker)delegate
            {
                progressHeaderControl.ProgressValue = e.ProgressPercentage;
            });
        }

        /// <summary>
        /// Sum of TotalTransferCount over all rows, including unchecked ones. Zero selects
        /// MatchedEmpty, and one versus more picks the singular or plural text.
        /// </summary>
        private int GetTotalNeedTransferCount()
        {
            int needTransferCount = 0;
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                needTransferCount += item.TotalTransferCount;
            }
            return needTransferCount;
        }

        /// <summary>
        /// Sum of per-row success counts, as filled by exportItem_Complete.
        /// </summary>
        private int GetSuccessTransferedCount()
        {
            int count = 0;
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                count += item.TransferedSucessCount;
            }
            return count;
        }

        /// <summary>
        /// Sum of per-row failure counts, as filled by exportItem_Complete.
        /// </summary>
        private int GetFailedTransferedCount()
        {
            int count = 0;
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                count += item.TransferedFailedCount;
            }
            return count;
        }

        /// <summary>
        /// Sum of ScanSize over all rows.
        /// </summary>
        private long GetListViewFileSize()
        {
            long size = 0;
            foreach (CategoryListViewItem item in lvMatchResult.Items)
            {
                size += item.ScanSize;
            }
            return size;
        }

        /// <summary>
        /// Raises Close with this control as sender. With no handler attached it does nothing.
        /// </summary>
        public void OnClose()
        {
            EventHandler handler = Events[EVENT_CLOSE] as EventHandler;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// All phase changes go through this setter. When the value changes it updates the image,
        /// header page, captions and row states for the new phase, then recentres the image. The
        /// button is re-enabled on every assignment, changed or not.
        /// </summary>
        private ScanCopyState State
        {
            get { return state; }
            set
            {
                // Assigning the current value skips the whole switch; only the button enabling
                // below runs.
                if (state !=value)
                {
                    state = value;

                    switch ((ScanCopyState)state)
                    {
                        case ScanCopyState.Matching:
                            imgDeviceImage.SkinName = "DeviceScamAnimate";
                            progressHeaderControl.Caption = ML.GetText("INF_MatchingiTunes", "Scanning Device…");
                            btnOperate.Text = ML.GetText("INF_Cancel", "Cancel");
                            foreach (CategoryListViewItem item in lvMatchResult.Items)
                            {
                                item.Checked = false;
                                item.Enabled = false;
                                item.Selectable = false;
                            }
                            headerPage.ActivePage = progressHeaderControl;
                            break;
                        case ScanCopyState.Matched:
                            setDeviceDefaultImage();
                            string msg = ML.GetText("INF_MatchFinished", "Scan Complete.");
                            finishHeaderControl.Caption = msg;
                            // With nothing to transfer, control jumps to the MatchedEmpty case,
                            // which overwrites the field and shows the "no file" text instead.
                            if (GetTotalNeedTransferCount() <= 0)
                            {
                                goto case ScanCopyState.MatchedEmpty;
                            }

                            this.state = ScanCopyState.Matched;
                            // More than one file uses the plural text; exactly one uses the
                            // singular text.
                            if (GetTotalNeedTransferCount() > 1)
                            {
                                this.finishHeaderControl.Content = string.Format(ML.GetText("INF_MatchiTunesFilesResult", "Files ({0}) need to be copied to {1} library."),
                                    GetTotalNeedTransferCount(), Global.libraryAppName);
                            }
                            else
                            {
                                this.finishHeaderControl.Content = string.Format(ML.GetText("INF_MatchiTunesFileResult", "File ({0}) need to be copied to {1} library."),
                                GetTotalNeedTransferCount(), Global.libraryAppName);
                            }

                            btnOperate.Text = ML.GetText("INF_CopyToiTunes", "Copy to iTunes.");
                            headerPage.ActivePage = finishHeaderControl;

                            // Only rows with differences start checked and enabled. The others
                            // stay disabled, so the user can only deselect categories, not add
                            // empty ones.
                            foreach (CategoryListViewItem item in lvMatchResult.Items)
                            {
                                bool has = item.HasDifferent;
                                item.Checked = has;
                                item.Enabled = has;
                                item.CheckBox.Enabled = has;
                                item.Selectable = has;
                            }

                            break;
                        // After a cancelled scan the bar is reset and the button becomes Rescan;
                        // the rows stay disabled.
                        case ScanCopyState.MatchedCancel:
                            setDeviceDefaultImage();
                            progressHeaderControl.ProgressValue = 0;
                            msg = ML.GetText("INF_MatchCancel", "Scan Cancelled");
                            cancelHeaderControl.Caption = msg;

                            btnOperate.Text = ML.GetText("INF_RebuildRescanBtn", "Rescan");
                            headerPage.ActivePage = cancelHeaderControl;

                            foreach (CategoryListViewItem item in lvMatchResult.Items)
                            {
                                item.Checked = false;
                                item.Enabled = false;
                                item.Selectable = false;
                            }

                            break;
                        case ScanCopyState.MatchedEmpty:
                            setDeviceDefaultImage();
                            // Written directly because this case is also reached by goto from
                            // Matched, when the field still holds Matched.
                            this.state = ScanCopyState.MatchedEmpty;
                            msg = ML.GetText("INF_MatchFinished", "Scan Complete.");
                            finishHeaderControl.Caption = msg;

                            finishHeaderControl.Content = ML.GetText("INF_MatchiTunesNoFileResult",
                                "Scan complete. No file needs to be transferred.");

                            btnOperate.Text = ML.GetText("INF_OK", "OK");
                            headerPage.ActivePage = finishHeaderControl;
                            foreach (CategoryListViewItem item in lvMatchResult.Items)
                            {
                                bool has = item.HasDifferent;

                                item.Checked = has;
                                item.Enabled = has;
                                item.CheckBox.Enabled = has;
                                item.Selectable = has;
                            }
                            break;

                        // During copy the rows are disabled but keep their check marks, which
                        // StartTrans has already read.
                        case ScanCopyState.Copying:
                            imgDeviceImage.SkinName = "FileToiTunesAnimate";
                            progressHeaderControl.Caption = ML.GetText("INF_ExportToiTunes", "Copying file…");
                            foreach (CategoryListViewItem item in lvMatchResult.Items)
                            {
                                item.Enabled = false;
                            }
                            btnOperate.Text = ML.GetText("INF_Cancel", "Cancel");
                            headerPage.ActivePage = progressHeaderControl;
                            break;

                        // The cancel page shows how many files completed before the cancel.
                        // StopExport is then called on the row that was being copied.
                        case ScanCopyState.CopyCancel:
                            setDeviceDefaultImage();
                            progressHeaderControl.ProgressValue = 0;
                            int count = GetSuccessTransferedCount();
                            msg = ML.GetText("INF_CopyToiTunesCancel", "Copy Cancelled");
                            cancelHeaderControl.Caption = msg;
                            cancelHeaderControl.Content = string.Format(ML.GetText("INF_CopyToiTunesFileCancel", "{0} files have been copied to your {1} library."), count, Global.libraryAppName);

                            btnOperate.Text = ML.GetText("INF_RebuildRescanBtn", "Rescan");
                            headerPage.ActivePage = cancelHeaderControl;

                            // copyTask_Finish sets CopyCancel only when currentListViewItem is
                            // non-null, so this call has a row to act on.
                            this.currentListViewItem.StopExport();

                            break;
                        // Platform picks the finished image. The message depends on success and
                        // failure counts; for example, 3 copied and 1 failed shows the plural
                        // error text with 3 and 1.
                        case ScanCopyState.Copyed:

                            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.WP)
                            {
                                imgDeviceImage.SkinName = "imgIostransferFinished";
                            }
                            else
                            {
                                imgDeviceImage.SkinName = "imgAndroidtransferFinished";
                            }

                            count = GetSuccessTransferedCount();
                            int failCount = GetFailedTransferedCount();
                            string fileResult = string.Empty;
                            // With no failures, the text is picked by success count: none, one, or
                            // many.
                            if (failCount == 0)
                            {
                                msg = ML.GetText("INF_CopyComplete", "Copy complete!");
                                if (count == 0)
                                {
                                    fileResult = ML.GetText("INF_CopyToiTunesNoFileFinished",
                                        "No file has been transferred. <a>Rescan</a>");
                                }
                                else if (count == 1)
                                {
                                    fileResult = string.Format(ML.GetText("INF_CopyToiTunesFileFinished", "1 file have been successfully copied to {0}."),
                                        Global.libraryAppName);
                                }
                                else
                                {
                                    fileResult = string.Format(ML.GetText("INF_CopyToiTunesFilesFinished", " {0} files have been successfully copied to {1}."),
                                        count, Global.libraryAppName);
                                }
                            }
                            else
                            {
                                msg = ML.GetText("INF_CopyComplete", "Copy complete!");

                                if (count == 0)
                                {

                                    fileResult = ML.GetText("INF_CopyToiTunesNoFileFinished",
                                        "No file has been transferred. <a>Rescan</a>");

                                }
                                else if (count == 1)
                                {
                                    fileResult = string.Format(ML.GetText("INF_CopyToiTunesFileErrorFinished", "1 file have been successfully copied to {0}, {1} failed. <a>Rescan</a>"),
                                        Global.libraryAppName, failCount);
                                }
                                else
                                {
                                    fileResult = string.Format(ML.GetText("INF_CopyToiTunesFilesErrorFinished", "{0} files have been successfully copied to {1}, {2} failed. <a>Rescan</a>"),
                                        count, Global.libraryAppName, failCount);
                                }
                            }
                            finishHeaderControl.Caption = msg;
                            finishHeaderControl.Content = fileResult;
                            btnOperate.Text = ML.GetText("INF_OK", "OK");
                            headerPage.ActivePage = finishHeaderControl;
                            break;
                        // Unregistered completion shows how many files were copied, using the
                        // singular text for 0 or 1.
                        case ScanCopyState.CopyedActive:
                            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.WP)
                            {
                                imgDeviceImage.SkinName = "imgIostransferFinished";
                            }
                            else
                            {
                                imgDeviceImage.SkinName = "imgAndroidtransferFinished";
                            }
                            count = GetSuccessTransferedCount();
                            fileResult = string.Empty;
                            activeFinishedHeaderControl.Caption = ML.GetText("INF_CopyComplete", "Copy complete!");

                            if (count <= 1)
                            {
                                fileResult = string.Format(ML.GetText("INF_ActiveCopyToiTunesFileFinished", "{0} file has been successfully copied to {1}. Click to <a>activate</a> and copy more files."),
                                    count, Global.libraryAppName);
                            }
                            else
                            {
                                fileResult = string.Format(ML.GetText("INF_ActiveCopyToiTunesFilesFinished", "{0} files have been successfully copied to {1}. Click to <a>activate</a> and copy more files."),
                                    count, Global.libraryAppName);
                            }
                            activeFinishedHeaderControl.Content = fileResult;
                            btnOperate.Text = ML.GetText("INF_OK", "OK");
                            // Checked rows whose successes plus failures fall short of their total
                            // still have unprocessed items, and StopExport is called on them. For
                            // example, a row with 10 changes and 3 successes.
                            foreach (CategoryListViewItem item in lvMatchResult.Items)
                            {
                                if (item.Checked)
                                {
                                    if (item.TransferedFailedCount + item.TransferedSucessCount < item.TotalTransferCount)
                                    {
                                        item.StopExport();
                                    }
                                }
                            }
                            headerPage.ActivePage = activeFinishedHeaderControl;
                            break;
                        // CopyError changes no page or caption; only the recentring and button
                        // enabling below apply.
                        case ScanCopyState.CopyError:
                            break;
                    }

                    // After any change the image is centred vertically, since its skin and size
                    // may have changed.
                    this.imgDeviceImage.Top = (this.Height - this.imgDeviceImage.Height) / 2;
                    this.imgDeviceImage.Left = Global.Adjust(80);
                }
                // Runs on every assignment, so after each phase the button is usable, even if it
                // was disabled by unchecking all rows.
                btnOperate.Enabled = true;
            }
        }

        /// <summary>
        /// The single button acts by state: cancel a running task, start copying after a scan,
        /// close after a finished or empty result, or rescan the constructor's device after a
        /// cancel. CopyError and the other states do nothing.
        /// </summary>
        void btnOperate_Click(object sender, EventArgs e)
        {
            switch (State)
            {
                case ScanCopyState.Matching:
                case ScanCopyState.Copying:
                    Cancel();
                    break;
                case ScanCopyState.Matched:
                    StartTrans();
                    break;
                case ScanCopyState.MatchedEmpty:
                case ScanCopyState.Copyed:
                case ScanCopyState.CopyedActive:
                    OnClose();
                    break;
                case ScanCopyState.MatchedCancel:
                case ScanCopyState.CopyCancel:
                    StartMatch(device);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Tracks a scan that ended in cancel or failure with its duration and error details. OK
        /// returns at once, because the successful scan is tracked by the overload called from
        /// RefreshUI.
        /// </summary>
        private void CollectScanResult(SyncCompletedEventArgs e)
        {
            string result = null;
            switch (e.Result)
            {
                case SyncResult.OK:
                    return;
                case SyncResult.Cancel:
                    result = "Cancel";
                    break;
                default:
                    result = "Fail";
                    break;
            }
            // Duration is the timestamp difference since StartMatch; the start is then zeroed.
            int duration = (int)(Program.GetTimesStamp() - this.startScanSTime);
            this.startScanSTime = 0;
            Dictionary<string, object> properties = new Dictionary<string, object>()
            {
                { "Duration", duration },
                { "Fail_Msg", e.ErrorText },
                { "Fail_Code", e.ErrorCode },
                { "Result", result }
            };
            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Home_DMTI_PopUp_ScanDone", properties);
        }

        /// <summary>
        /// Tracks a successful scan. Each known category gets its change count and size, the
        /// playlist row adds its own, and the totals sum them all.
        /// </summary>
        private void CollectScanResult(Dictionary<MediaCategoryType, CategoryListViewItem> itemViews, CategoryListViewItem matchResult)
        {
            int duration = (int)(Program.GetTimesStamp() - this.startScanSTime);
            this.startScanSTime = 0;
            Dictionary<string, object> properties = new Dictionary<string, object>()
            {
                { "Result", "Success" },
                { "Duration", duration },
                { "Total_Number", 0 },
                { "Total_Size", 0 },
                { "Music_Number", 0 },
                { "Music_Size", 0 },
                { "Movies_Number", 0 },
                { "Movies_Size", 0 },
                { "Podcasts_Number", 0 },
                { "Podcasts_Size", 0 },
                { "TVShows_Number", 0 },
                { "TVShows_Size", 0 },
                { "Music_Videos_Number", 0 },
                { "Music_Videos_Size", 0 },
                { "AudioBooks_Number", 0 },
                { "AudioBooks_Size", 0 },
                { "Home_Videos_Number", 0 },
                { "Home_Videos_Size", 0 },
                { "Recordings_Number", 0 },
                { "Recordings_Size", 0 },
                { "Playlist_Number", 0 },
                { "Playlist_Size", 0 }
            };
            int resultCount = 0;
            long resultSize = 0;
            // Every category row adds to the totals, but only the listed categories get their own
            // fields; others, such as iTunes U or Tones, stay in the totals alone.
            foreach (var view in itemViews.Values)
            {
                resultCount += view.TotalTransferCount;
                resultSize += view.ScanSize;
                switch (view.Category)
                {
                    case MediaCategoryType.Music:
                        properties["Music_Number"] = view.TotalTransferCount;
                        properties["Music_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.Movie:
                        properties["Movies_Number"] = view.TotalTransferCount;
                        properties["Movies_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.Recording:
                        properties["Recordings_Number"] = view.TotalTransferCount;
                        properties["Recordings_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.Podcast:
                        properties["Podcasts_Number"] = view.TotalTransferCount;
                        properties["Podcasts_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.MusicVideo:
                        properties["Music_Videos_Number"] = view.TotalTransferCount;
                        properties["Music_Videos_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.TVShow:
                        properties["TVShows_Number"] = view.TotalTransferCount;
                        properties["TVShows_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.AudioBook:
                        properties["AudioBooks_Number"] = view.TotalTransferCount;
                        properties["AudioBooks_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.HomeVidoe:
                        properties["Home_Videos_Number"] = view.TotalTransferCount;
                        properties["Home_Videos_Size"] = view.ScanSize;
                        break;

                }
            }
            // The playlist row is absent when InitListView returned before adding it.
            if (matchResult != null)
            {
                resultCount += matchResult.TotalTransferCount;
                resultSize += matchResult.ScanSize;
                properties["Playlist_Number"] = matchResult.TotalTransferCount;
                properties["Playlist_Size"] = matchResult.ScanSize;
            }

            properties["Total_Number"] = resultCount;
            properties["Total_Size"] = resultSize;

            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Home_DMTI_PopUp_ScanDone", properties);
        }

        /// <summary>
        /// Records the transfer start time and tracks the transfer click. Only checked rows with
        /// differences are counted, and the trigger depends on whether the build is registered.
        /// </summary>
        private void CollectTransStart()
        {
            this.startTransTime = Program.GetTimesStamp();
            string trigger = string.Empty;
            if (RegisterHelper.Registered)
            {
                trigger = "Transfer_Process";
            }
            else
            {
                trigger = "Buy_PopUp";
            }
            Dictionary<string, object> properties = new Dictionary<string, object>()
            {
                { "Trigger_Func", trigger },
                { "Total_Number", 0 },
                { "Total_Size", 0 },
                { "Music_Number", 0 },
                { "Music_Size", 0 },
                { "Movies_Number", 0 },
                { "Movies_Size", 0 },
                { "Podcasts_Number", 0 },
                { "Podcasts_Size", 0 },
                { "TVShows_Number", 0 },
                { "TVShows_Size", 0 },
                { "Music_Videos_Number", 0 },
                { "Music_Videos_Size", 0 },
                { "AudioBooks_Number", 0 },
                { "AudioBooks_Size", 0 },
                { "Home_Videos_Number", 0 },
                { "Home_Videos_Size", 0 },
                { "Recordings_Number", 0 },
                { "Recordings_Size", 0 },
                { "Playlist_Number", 0 },
                { "Playlist_Size", 0 }
            };
            int resultCount = 0;
            long resultSize = 0;
            foreach (CategoryListViewItem view in lvMatchResult.Items)
            {
                // Unchecked or unchanged rows add nothing, so the totals match what the user
                // chose, before any register trimming.
                if (view.HasDifferent && view.Checked)
                {
                    resultCount += view.TotalTransferCount;
                    resultSize += view.ScanSize;
                    switch (view.Category)
                    {
                        // The playlist row has category None and is found by IsPlaylist.
                        case MediaCategoryType.None:
                            if (view.IsPlaylist)
                            {
                                properties["Playlist_Number"] = view.TotalTransferCount;
                                properties["Playlist_Size"] = view.ScanSize;
                            }
                            break;
                        case MediaCategoryType.Music:
                            properties["Music_Number"] = view.TotalTransferCount;
                            properties["Music_Size"] = view.ScanSize;
                            break;
                        case MediaCategoryType.Movie:
                            properties["Movies_Number"] = view.TotalTransferCount;
                            properties["Movies_Size"] = view.ScanSize;
                            break;
                        case MediaCategoryType.Recording:
                            properties["Recordings_Number"] = view.TotalTransferCount;
                            properties["Recordings_Size"] = view.ScanSize;
                            break;
                        case MediaCategoryType.Podcast:
                            properties["Podcasts_Number"] = view.TotalTransferCount;
                            properties["Podcasts_Size"] = view.ScanSize;
                            break;
                        case MediaCategoryType.MusicVideo:
                            properties["Music_Videos_Number"] = view.TotalTransferCount;
                            properties["Music_Videos_Size"] = view.ScanSize;
                            break;
                        case MediaCategoryType.TVShow:
                            properties["TVShows_Number"] = view.TotalTransferCount;
                            properties["TVShows_Size"] = view.ScanSize;
                            break;
                        case MediaCategoryType.AudioBook:
                            properties["AudioBooks_Number"] = view.TotalTransferCount;
                            properties["AudioBooks_Size"] = view.ScanSize;
                            break;
                        case MediaCategoryType.HomeVidoe:
                            properties["Home_Videos_Number"] = view.TotalTransferCount;
                            properties["Home_Videos_Size"] = view.ScanSize;
                            break;
                    }
                }
            }
            properties["Total_Number"] = resultCount;
            properties["Total_Size"] = resultSize;
            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Home_DMTI_PopUp_ClickTransfer", properties);
        }

        /// <summary>
        /// Tracks the transfer outcome with duration, per-category counts and the task's error text
        /// and code. The result label mirrors copyTask_Finish, but failures with at least one
        /// success are reported as Partial_Success.
        /// </summary>
        private void CollectTransResult(BatchExportTask task)
        {
            int duration = (int)(Program.GetTimesStamp() - this.startTransTime);
            this.startTransTime = 0;

            string result = string.Empty;
            int successCount = GetSuccessTransferedCount();
            // Success is checked first, then a library that did not load, then a cancel after an
            // export began. For example, a failed task with 2 successes reports Partial_Success.
            if (task.IsSuccess)
            {
                result = "Success";
            }
            else if (IxtaDor.DeviceRes.MediaCommon.iTunesLibraryHelper.LoadState != IxtaDor.DeviceRes.MediaCommon.LoadState.Success)
            {
                result = successCount > 0 ? "Partial_Success" : "Failed";
            }
            else if (task.IsCancelled && currentListViewItem != null)
            {
                result = "Cancel";
            }
            else
            {
                result = successCount > 0 ? "Partial_Success" : "Failed";
            }

            Dictionary<string, object> properties = new Dictionary<string, object>()
            {
                { "Result", result },
                { "Duration", duration },
                { "Total_Number", 0 },
                { "Total_Size", 0 },
                { "Music_Number", 0 },
                { "Music_Size", 0 },
                { "Movies_Number", 0 },
                { "Movies_Size", 0 },
                { "Podcasts_Number", 0 },
                { "Podcasts_Size", 0 },
                { "TVShows_Number", 0 },
                { "TVShows_Size", 0 },
                { "Music_Videos_Number", 0 },
                { "Music_Videos_Size", 0 },
                { "AudioBooks_Number", 0 },
                { "AudioBooks_Size", 0 },
                { "Home_Videos_Number", 0 },
                { "Home_Videos_Size", 0 },
                { "Recordings_Number", 0 },
                { "Recordings_Size", 0 },
                { "Playlist_Number", 0 },
                { "Playlist_Size", 0 },
                { "Fail_Msg", task.ErrorText },
                { "Fail_Code", task.ErrorCode },
            };
            int resultCount = 0;
            long resultSize = 0;
            // Category counts use successful transfers, but sizes are the scanned sizes of every
            // row, whether or not it was checked or copied.
            foreach (CategoryListViewItem view in lvMatchResult.Items)
            {
                resultCount += view.TransferedSucessCount;
                resultSize += view.ScanSize;
                switch (view.Category)
                {
                    // The playlist row reports its planned total, not its successes.
                    case MediaCategoryType.None:
                        if (view.IsPlaylist)
                        {
                            properties["Playlist_Number"] = view.TotalTransferCount;
                            properties["Playlist_Size"] = view.ScanSize;
                        }
                        break;
                    case MediaCategoryType.Music:
                        properties["Music_Number"] = view.TransferedSucessCount;
                        properties["Music_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.Movie:
                        properties["Movies_Number"] = view.TransferedSucessCount;
                        properties["Movies_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.Recording:
                        properties["Recordings_Number"] = view.TransferedSucessCount;
                        properties["Recordings_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.Podcast:
                        properties["Podcasts_Number"] = view.TransferedSucessCount;
                        properties["Podcasts_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.MusicVideo:
                        properties["Music_Videos_Number"] = view.TransferedSucessCount;
                        properties["Music_Videos_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.TVShow:
                        properties["TVShows_Number"] = view.TransferedSucessCount;
                        properties["TVShows_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.AudioBook:
                        properties["AudioBooks_Number"] = view.TransferedSucessCount;
                        properties["AudioBooks_Size"] = view.ScanSize;
                        break;
                    case MediaCategoryType.HomeVidoe:
                        properties["Home_Videos_Number"] = view.TransferedSucessCount;
                        properties["Home_Videos_Size"] = view.ScanSize;
                        break;
                }
            }
            properties["Total_Number"] = resultCount;
            properties["Total_Size"] = resultSize;

            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Home_DMTI_Transfer_Done", properties);
        }
        /// <summary>
        /// Every caption change re-aligns the button, since its width follows the text.
        /// </summary>
        private void btnOperate_TextChanged(object sender, EventArgs e)
        {
            Global.AdjustPositionAndWidth(this.btnOperate, HorizontalAlignment.Right, 12, false);
        }

        /// <summary>
        /// Releases the designer components container, then the base control.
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
        /// Designer layout: creates the header page, the list with its four columns, the device
        /// image and the action button, and wires the list's ItemCheck and the button's Click and
        /// TextChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.headerPage = new WUL.Ctrls.GPageControl();
            this.lvMatchResult = new WUL.Ctrls.GCustomListView();
            this.hCkeck = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hTitle = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hSize = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hStatus = new WUL.Ctrls.GHeader.GHeaderItem();
            this.imgDeviceImage = new WUL.Ctrls.GImage();
            this.btnOperate = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.headerPage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgDeviceImage)).BeginInit();
            this.SuspendLayout();
            // 
            // headerPage
            // 
            this.headerPage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headerPage.Location = new System.Drawing.Point(352, 30);
            this.headerPage.Name = "headerPage";
            this.headerPage.Size = new System.Drawing.Size(500, 75);
            this.headerPage.TabStop = false;
            // 
            // lvMatchResult
            // 
            this.lvMatchResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvMatchResult.BorderColor = System.Drawing.Color.FromArgb(228, 228, 228);
            this.lvMatchResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvMatchResult.CheckBoxes = true;
            this.lvMatchResult.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
            this.hCkeck,
            this.hTitle,
            this.hSize,
            this.hStatus});
            this.lvMatchResult.FixedItemSize = 32;
            this.lvMatchResult.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvMatchResult.Location = new System.Drawing.Point(352, 111);
            this.lvMatchResult.Name = "lvMatchResult";
            this.lvMatchResult.OddLineColor = System.Drawing.Color.FromArgb(243, 246, 250);
            this.lvMatchResult.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.lvMatchResult.ShowZebras = true;
            this.lvMatchResult.Size = new System.Drawing.Size(500, 302);
            this.lvMatchResult.TabStop = true;
            this.lvMatchResult.ItemCheck += new WUL.Ctrls.GCustomListItemCheckEventHandler(this.lvMatchResult_ItemCheck);
            // 
            // hCkeck
            // 
            this.hCkeck.Name = "hCkeck";
            this.hCkeck.Width = 40;
            // 
            // hTitle
            // 
            this.hTitle.Name = "hTitle";
            this.hTitle.Width = 310;
            // 
            // hSize
            // 
            this.hSize.Name = "hSize";
            this.hSize.Width = 100;
            // 
            // hStatus
            // 
            this.hStatus.Name = "hStatus";
            this.hStatus.Width = 40;
            // 
            // imgDeviceImage
            // 
            this.imgDeviceImage.Location = new System.Drawing.Point(80, 41);
            this.imgDeviceImage.Name = "imgDeviceImage";
            this.imgDeviceImage.Size = new System.Drawing.Size(200, 399);
            this.imgDeviceImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgDeviceImage.SkinName = "DeviceScamAnimate";
            this.imgDeviceImage.TabIndex = 1;
            // 
            // btnOperate
            // 
            this.btnOperate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOperate.BackgroundSkin = "BlueButton";
            this.btnOperate.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnOperate.Location = new System.Drawing.Point(735, 430);
            this.btnOperate.Name = "btnOperate";
            this.btnOperate.Size = new System.Drawing.Size(120, 31);
            this.btnOperate.TabIndex = 5;
            this.btnOperate.Text = "Cancel";
            this.btnOperate.TextChanged += new System.EventHandler(this.btnOperate_TextChanged);
            this.btnOperate.Click += new System.EventHandler(this.btnOperate_Click);
            // 
            // MatchCopyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.headerPage);
            this.GControls.Add(this.lvMatchResult);
            this.GControls.Add(this.imgDeviceImage);
            this.GControls.Add(this.btnOperate);
            this.Name = "MatchCopyControl";
            this.Size = new System.Drawing.Size(884, 481);
            ((System.ComponentModel.ISupportInitialize)(this.headerPage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgDeviceImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
