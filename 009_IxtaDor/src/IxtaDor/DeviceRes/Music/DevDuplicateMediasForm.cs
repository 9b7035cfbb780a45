/*
 * Scans a connected mobile device for duplicate music, lists each duplicate group in lvMedias, and
 * deletes the selected rows in rounds while a marker moves across the top panel to show progress.
 * A DeviceMediasRemoveDuplicateTask does the scan and holds the current step (OptStep). The form
 * reacts to its OptStepChanged event, and the single button btnOperate acts according to that
 * step: scan, cancel, delete or rescan. Each delete round removes at most delRefreshFre items and
 * saves; the save callback starts the next round until nothing is selected. iOS and STMPhone
 * devices commit through a media-manager transaction, and other devices save through MusicManager.
 * The isCanced flag is shared by every round and callback and stops further rounds.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IxtaDor.Util;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Diagrams;
using WUL.Localization;
using ML = WUL.Localization.ML;

#endregion

namespace IxtaDor.DeviceRes.Music
{
    public partial class DevDuplicateMediasForm : BaseForm
    {
        /// <summary>
        /// Prompt texts are read from ML once, when the form is built; the second argument is the
        /// fallback text used by GetText.
        /// </summary>
        readonly string sDelAndroidSingleTips = ML.GetText("INF_DelAndroidSingleTips", "Are you sure you want to delete the duplicate?");
        readonly string sDelAndroidMutiTips = ML.GetText("INF_DelAndroidMutiTips", "Are you sure you want to delete the duplicates?");
        readonly string sDelIOSSingleTips = ML.GetText("INF_DelIOSSingleTips", "Are you sure you want to delete the duplicate?(Cloud files can't be deleted.)");
        readonly string sDelIOSMutiTips = ML.GetText("INF_DelIOSMutiTips", "Are you sure you want to delete the duplicates?(Cloud files can't be deleted.)");
        readonly string sScanning = ML.GetText("INF_DevDeplicateInfo2", "Scanning duplicate music in your device…");
        readonly string sScanFinished = ML.GetText("INF_DevDeplicateInfo3", "Select one or more columns that may contain duplicates.");
        readonly string sScanFinishedNoDuplicateMedia = ML.GetText("INF_DevDeplicateInfo6", "No duplicate music found in your device.");
        readonly string sDeleting = ML.GetText("INF_DevDeplicateInfo4", "Deleting duplicate music in your device…");
        readonly string sDeleteFinished = ML.GetText("INF_DevDeplicateInfo5", "Done. All duplicates have been deleted.");
        readonly string sScanningCancelTips = ML.GetText("INF_ScanningCancelTips", "It is scanning duplicate music. Are you sure you want to cancel?");
        readonly string sDeletingCanceTips = ML.GetText("INF_DetetingCancelTips", "It is deleting duplicate music. Are you sure you want to cancel?");
        readonly string sScanningCloseTips = ML.GetText("INF_ScanningCancelTips", "It is scanning duplicate music. Are you sure you want to close the window?");
        readonly string sDeletingCloseTips = ML.GetText("INF_DetetingCancelTips", "It is deleting duplicate music.，Are you sure you want to close the window?");
        /// <summary>
        /// Number of items deleted per round. StartDeleteDuplicateMedias overwrites it from
        /// CalDelRefreshFrequency before the first round, so 5 only stands until then.
        /// </summary>
        private int delRefreshFre = 5;
        /// <summary>
        /// Replaced by a new task on every scan; null until the Load handler starts the first scan,
        /// and most handlers below read it without a null check.
        /// </summary>
        private DeviceMediasRemoveDuplicateTask curDuplicateTask;
        private IMobileDevice curDevice;
        /// <summary>
        /// Passed unchanged to every new scan task; it may be null, which is the constructor's
        /// default.
        /// </summary>
        private List<MediaCategoryType> categoryTypeList;
        /// <summary>
        /// Set by EndTask and cleared at the start of each scan and delete. Delete loops and
        /// completion callbacks read it to stop, and FormClosing reads it to skip the close prompt.
        /// </summary>
        private bool isCanced;
        /// <summary>
        /// Selection count when a delete starts; it is the denominator of every later progress
        /// value for that delete.
        /// </summary>
        private int needDelMedias;
        /// <summary>
        /// Latest commit task of an iOS round, kept so EndTask can cancel it.
        /// </summary>
        private IAsyncTask IOSCommitTask;
        /// <summary>
        /// Guards BeginTransaction so that a round opens at most one transaction;
        /// OnDeleteIOSSavePlaylist clears it when the commit ends.
        /// </summary>
        private bool inTransaction;
        /// <summary>
        /// Rows whose media were deleted in the current iOS round; they are removed from the list
        /// only after the commit completes.
        /// </summary>
        List<DevDuplicateListItem> deletedItems = new List<DevDuplicateListItem>();
        /// <summary>
        /// Counts non-header rows while the list loads, then tracks the selection count after each
        /// selection change; lbNum shows it.
        /// </summary>
        private int duplicateMediaNum;
        /// <summary>
        /// Scan pseudo-progress, advanced by timer1; SetProgress also compares pixel offsets
        /// against it.
        /// </summary>
        private int nprogress;

        /// <summary>
        /// The device is stored here, and the scan starts later from the Load handler, not from the
        /// constructor.
        /// </summary>
        public DevDuplicateMediasForm(IMobileDevice device, List<MediaCategoryType> categoryList = null)
        {
            // Must run first, because every call after it touches controls that the designer
            // creates.
            InitializeComponent();
            initUILocation();
            InitLangauages();
            InitListView();
            curDevice = device;
            // The select-all box is moved into the header cell of the check column and centred.
            // For example, a 40 px column and a 16 px box give (40 - 16) / 2 = 12, minus
            // Global.Adjust(2).
            chkSelectAll.Parent = hChecked;
            chkSelectAll.Location = new Point((hChecked.Width - chkSelectAll.Width) / 2 - Global.Adjust(2),
                (hChecked.Height - chkSelectAll.Height) / 2);
            lbNum.ForeColor = Global.FontForeColor;
            categoryTypeList = categoryList;
        }

        /// <summary>
        /// Replaces the designer colours of the list with the shared Global theme, and scales the
        /// header height by Global.Adjust.
        /// </summary>
        void InitListView()
        {
            lvMedias.GridLinesColor = Color.FromArgb(236, 238, 233);
            lvMedias.HotlightBackColor = Global.HotlightBackColor;
            lvMedias.HighlightBackColor = Global.HighlightBackColor;
            lvMedias.HighlightForeColor = Global.HighlightForeColor;
            lvMedias.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            lvMedias.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
            lvMedias.HotlightForeColor = Global.HotlightForeColor;
            lvMedias.HeaderHeight = Global.Adjust(30);
        }

        void InitLangauages()
        {
            Text = ML.GetText("INF_FormTitle", "DrFoneTransfer");
            // Each checkbox shares its text with the matching column header, so a language lookup
            // updates both.
            chkName.Text = hName.Text = ML.GetText("INF_Name", "Name");
            chkArtist.Text = hArtist.Text = ML.GetText("INF_Artist", "Artist");
            chkAlbum.Text = hAlbum.Text = ML.GetText("INF_Album", "Album");
            hFormat.Text = ML.GetText("INF_Format", "Format");
            hDuration.Text = ML.GetText("INF_TimeLength", "Duration");
            hSize.Text = ML.GetText("INF_MediaFileSize", "Size");
            lbState.Text = ML.GetText("INF_DevDeplicateInfo1", "Select one or more colums that may contains duplicates");
        }

        private void DevDuplicateMediasForm_Load(object sender, EventArgs e)
        {
            SensorsHelper.TrackerEvent("FoneM_Music_Deduplicate_PopUp");
            // Starting the scan here gives curDuplicateTask a value before any button or checkbox
            // handler can use it.
            StartScanDuplicateMedias();
        }

        #region Event Member

        /// <summary>
        /// Dispatches on the task's current step. ReadyScan, ReScan and RemoveFinished start a new
        /// scan, ScanFinished deletes the selection, and Scanning and Removing ask to cancel, then
        /// close the form if the user confirms.
        /// </summary>
        private void btnScan_Click(object sender, EventArgs e)
        {
            switch (curDuplicateTask.OptStep)
            {
                case DeviceRemoveDuplicateMediaStep.ReadyScan:
                case DeviceRemoveDuplicateMediaStep.ReScan:
                    chkEnabledSet(true);
                    StartScanDuplicateMedias();
                    break;
                case DeviceRemoveDuplicateMediaStep.Scanning:
                    chkEnabledSet(false);
                    // CancelDuplicateMediasOpt cancels the task only after a confirmed prompt, and
                    // the form closes only in that case.
                    if (CancelDuplicateMediasOpt())
                    {
                        Close();
                    }
                    break;
                case DeviceRemoveDuplicateMediaStep.ScanFinished:
                    chkEnabledSet(true);
                    StartDeleteDuplicateMedias();
                    break;
                case DeviceRemoveDuplicateMediaStep.Removing:
                    chkEnabledSet(false);
                    if (CancelDuplicateMediasOpt())
                    {
                        Close();
                    }
                    break;
                case DeviceRemoveDuplicateMediaStep.RemoveFinished:
                    chkEnabledSet(true);
                    StartScanDuplicateMedias();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the artist and album boxes are toggled; the name box stays disabled as the designer
        /// sets it.
        /// </summary>
        private void chkEnabledSet(bool bEnabled)
        {
            chkAlbum.Enabled = bEnabled;
            chkArtist.Enabled = bEnabled;
        }

        /// <summary>
        /// With no task, or in any step other than Scanning or Removing, closing needs no prompt.
        /// During those two steps the close goes ahead only when the answer is DialogResult.OK.
        /// </summary>
        bool CloseFormConfirm()
        {
            if (curDuplicateTask == null)
            {
                return true;
            }
            if (curDuplicateTask.OptStep == DeviceRemoveDuplicateMediaStep.Scanning ||
                curDuplicateTask.OptStep == DeviceRemoveDuplicateMediaStep.Removing)
            {
                string sTips = string.Empty;
                sTips = curDuplicateTask.OptStep == DeviceRemoveDuplicateMediaStep.Scanning
                    ? sScanningCloseTips
                    : sDeletingCloseTips;
                return MsgBox.ShowQuestion(this, sTips) == DialogResult.OK;
            }
            return true;
        }

        bool CancelDuplicateMediasOpt()
        {
            // A declined prompt leaves the task running and the flags unchanged.
            if (!CancelConfirm())
            {
                return false;
            }

            EndTask();

            return true;
        }

        /// <summary>
        /// isCanced is set before either cancel, so a completion callback finds the flag already
        /// set whenever it runs. Both the scan or delete task and any pending iOS commit are
        /// cancelled.
        /// </summary>
        void EndTask()
        {
            isCanced = true;
            if (curDuplicateTask != null)
            {
                curDuplicateTask.Cancel();
            }
            if (IOSCommitTask != null)
            {
                IOSCommitTask.Cancel();
            }
        }

        /// <summary>
        /// The scanning text is used only for Scanning; every other step gets the deleting text.
        /// Only DialogResult.Yes counts as confirmed.
        /// </summary>
        bool CancelConfirm()
        {
            string sTips = string.Empty;
            sTips = curDuplicateTask.OptStep == DeviceRemoveDuplicateMediaStep.Scanning
                ? sScanningCancelTips
                : sDeletingCanceTips;
            return MsgBox.ShowQuestion(this, sTips) == DialogResult.Yes;
        }

        #endregion

        //scan device medias association

        #region ScanDevice Medias

        void StartDeleteDuplicateMedias()
        {
            // Runs one whole delete. It confirms, records the starting count, switches the step to
            // Removing and starts the first round for the device's platform; later rounds are
            // started by the save callbacks.
            SensorsHelper.TrackerEvent("FoneM_Music_Click_DeleteDuplicates");
            if (!DeleteConfirm())
            {
                return;
            }
            // needDelMedias fixes the progress base. For example, with 23 selected and 13 still
            // selected after a round, progress is (23 - 13) * 100 / 23 ≈ 43.5.
            isCanced = false;
            needDelMedias = lvMedias.SelectedItems.Count;
            if (needDelMedias > 0)
            {
                SetProgress(0);
            }
            // The step is Removing before the first round runs, so a click on btnOperate during
            // deletion takes the cancel branch.
            curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.Removing;
            // The batch size depends on the selection; for example, 23 selected items give 10
            // deletions per round.
            delRefreshFre = CalDelRefreshFrequency();
            // iOS and STMPhone devices go through the transaction-based path; every other platform
            // uses the MusicManager path.
            if (curDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS ||
                curDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.STMPhone)
            {
                DeleteIOSDeviceMedias();
            }
            else
            {
                DeleteAndroidMedias();
            }
        }

        /// <summary>
        /// Returns false without a prompt when nothing is selected. Otherwise the wording is
        /// singular or plural by count, and the iOS/STMPhone wording adds the cloud-file note.
        /// </summary>
        bool DeleteConfirm()
        {
            // do not select any item
            var sTips = string.Empty;
            var count = lvMedias.SelectedItems.Count;
            if (count == 0)
            {
                return false;
            }

            if (curDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS ||
                curDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.STMPhone)
            {
                sTips = count > 1 ? sDelIOSMutiTips : sDelIOSSingleTips;
            }
            else
            {
                sTips = count > 1 ? sDelAndroidMutiTips : sDelAndroidSingleTips;
            }
            return MsgBox.ShowQuestion(this, sTips) == DialogResult.Yes;
        }

        void StartScanDuplicateMedias()
        {
            isCanced = false;

            // A new task is built on every scan from the current artist and album choices, so
            // changing a checkbox only takes effect on the next scan;
            // curDuplicateTaskScan_Completed runs when the scan ends.
            curDuplicateTask = new DeviceMediasRemoveDuplicateTask(curDevice, lvMedias, chkArtist.Checked, chkAlbum.Checked, false, curDuplicateTaskScan_Completed, null,
                categoryTypeList);

            // The handler is attached to the new task only, so step changes drive the UI for the
            // task that is current.
            curDuplicateTask.OptStepChanged += CurDuplicateTask_OptStepChanged;

            curDuplicateTask.Start();

            // Starts the pseudo-progress ticks; curDuplicateTaskScan_Completed stops them.
            timer1.Enabled = true;
        }

        void CurDuplicateTask_OptStepChanged(DeviceRemoveDuplicateMediaStep operateStep, DeviceRemoveDuplicateMediaStep OldoperateStep)
        {
            // SafeInvoke moves the update onto the form's thread, and any exception inside is
            // swallowed, so a failed update leaves the UI as it was.
            this.SafeInvoke(() =>
                            {
                                try
                                {
                                    // Select-all is usable only while the result list is ready for
                                    // deletion.
                                    chkSelectAll.Enabled = operateStep == DeviceRemoveDuplicateMediaStep.ScanFinished;
                                    switch (operateStep)
                                    {
                                        case DeviceRemoveDuplicateMediaStep.ReadyScan:
                                            {
                                                btnOperate.Enabled = true;
                                                lbState.Text = sScanFinishedNoDuplicateMedia;
                                                btnOperate.Text = ML.GetText("INF_Scan", "Scan");
                                                UpdateProgressImageVisible();
                                                break;
                                            }
                                        case DeviceRemoveDuplicateMediaStep.Scanning:
                                            {
                                                lbState.Text = sScanning;
                                                btnOperate.Text = ML.GetText("INF_Cancel", "Cancel");
                                                break;
                                            }
                                        case DeviceRemoveDuplicateMediaStep.ScanFinished:
                                            {
                                                UpdateProgressImageVisible();
                                                // A step of ScanFinished still falls back to ReScan
                                                // when no two rows in the list share a group, so the
                                                // button then offers a rescan and not a delete.
                                                if (HasDuplicateGroupsFromLvMedias())
                                                {
                                                    lbState.Text = sScanFinished;
                                                    btnOperate.Text = ML.GetText("INF_DevDelDuplicate", "Delete Duplicates");
                                                    // Delete stays disabled until at least one duplicate
                                                    // is counted or selected.
                                                    btnOperate.Enabled = duplicateMediaNum > 0;
                                                }
                                                else
                                                {
                                                    lbState.Text = sScanFinishedNoDuplicateMedia;
                                                    curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.ReScan;
                                                }
                                                break;
                                            }
                                        case DeviceRemoveDuplicateMediaStep.Removing:
                                            {
                                                lbState.Text = sDeleting;
                                                btnOperate.Text = ML.GetText("INF_Cancel", "Cancel");
                                                break;
                                            }
                                        case DeviceRemoveDuplicateMediaStep.RemoveFinished:
                                            {
                                                UpdateProgressImageVisible();
                                                // After a delete, any group that still has two or
                                                // more rows sends the step back to ScanFinished, so
                                                // more rows can be deleted. Otherwise the done text
                                                // shows and initUILocation(true) replaces the number
                                                // with the completion image.
                                                if (HasDuplicateGroupsFromLvMedias())
                                                {
                                                    lbNum.Text = lvMedias.SelectedItems.Count.ToString();
                                                    curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.ScanFinished;
                                                }
                                                else
                                                {
                                                    lbState.Text = sDeleteFinished;
                                                    curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.ReScan;
                                                    initUILocation(true);
                                                }
                                                break;
                                            }
                                        case DeviceRemoveDuplicateMediaStep.ReScan:
                                            {
                                                btnOperate.Enabled = true;
                                                lbState.Text = sScanFinishedNoDuplicateMedia;
                                                btnOperate.Text = ML.GetText("INF_RebuildRescanBtn", "Rescan");
                                                break;
                                            }
                                        default:
                                            break;
                                    }
                                }
                                catch
                                {
                                }
                            });
        }

        /// <summary>
        /// Runs when the scan task completes. Zero groups with more than one media, or a cancel,
        /// shows the pnlEmpty overlay over the list.
        /// </summary>
        void curDuplicateTaskScan_Completed(object sender, SyncCompletedEventArgs e)
        {
            if (GetDuplicateGroups() == 0 || isCanced)
            {
                initUILocation();
                pnlEmpty.Visible = true;
            }
            else
            {
                pnlEmpty.Visible = false;
            }

            timer1.Enabled = false;
            // After a cancel the list is not rebuilt; the marker jumps to 100 and the step becomes
            // ReScan.
            if (!isCanced)
            {
                LoadMedias();
            }
            else
            {
                SetProgress(100);
                curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.ReScan;
            }
        }

        /// <summary>
        /// Counts groups with more than one media. For example, group sizes 3, 1 and 2 give 2.
        /// </summary>
        int GetDuplicateGroups()
        {
            int iCount = 0;
            foreach (KeyValuePair<string, List<IPlayableMedia>> item in curDuplicateTask.DuplicateMediaGroup)
            {
                if (item.Value.Count > 1)
                {
                    iCount++;
                }
            }
            return iCount;
        }

        /// <summary>
        /// Returns true as soon as a second DevDuplicateListItem with an already seen GroupName
        /// turns up. Separator rows are skipped, so one row left per group means no duplicates
        /// remain.
        /// </summary>
        bool HasDuplicateGroupsFromLvMedias()
        {
            List<string> lstGroupNames = new List<string>();
            foreach (var item in lvMedias.Items)
            {
                if (item is DevDuplicateListItem)
                {
                    DevDuplicateListItem dupItem = (DevDuplicateListItem)item;
                    if (lstGroupNames.Contains(dupItem.GroupName))
                    {
                        return true;
                    }
                    else
                    {
                        lstGroupNames.Add(dupItem.GroupName);
                    }
                }
            }
            return false;
        }

        void LoadMedias()
        {
            // The whole rebuild runs on the form's thread. Its catch swallows errors, and the
            // finally always ends the update and re-attaches the selection handler.
            this.SafeInvoke(() =>
                            {
                                try
                                {
                                    lvMedias.BeginUpdate();
                                    lvMedias.Items.Clear();
                                    duplicateMediaNum = 0;
                                    // Detached so that adding rows does not run
                                    // UpdateChkSelectAllStatus once per row; the finally attaches
                                    // it again.
                                    lvMedias.SelectedIndexChanged -= lvMedias_SelectedIndexChanged;

                                    int curGroup = 0;

                                    if (GetDuplicateGroups() > 0)
                                        SetProgress(0);
                                    bool isFirstItems = true;
                                    foreach (KeyValuePair<string, List<IPlayableMedia>> item in curDuplicateTask.DuplicateMediaGroup)
                                    {
                                        // Counted before singletons are skipped, so curGroup
                                        // divided by DuplicateMediaGroup.Count reaches 1 at the
                                        // last group.
                                        curGroup++;
                                        if (item.Value.Count <= 1)
                                        {
                                            continue;
                                        }
                                        if (isFirstItems)
                                        {
                                            isFirstItems = false;
                                        }
                                        else
                                        {
                                            // A ViewListLineItem separator goes before every
                                            // listed group except the first.
                                            lvMedias.Items.Add(new ViewListLineItem());
                                        }

                                        bool isHeader = true;
                                        // Sorted largest first, so the biggest file becomes the
                                        // group header; each row after it adds one to
                                        // duplicateMediaNum.
                                        item.Value.Sort(CompareDuplicateMedia);
                                        foreach (IPlayableMedia media in item.Value)
                                        {
                                            DevDuplicateListItem curItem = new DevDuplicateListItem(curDevice, media,
                                                isHeader, item.Key, null);

                                            if (!isHeader)
                                            {
                                                IncDuplicateMediaNum();
                                            }

                                            isHeader = false;

                                            lvMedias.Items.Add(curItem);
                                        }

                                        // Every CalRefreshFrequency groups, singletons included,
                                        // the update is closed, progress is shown and
                                        // Application.DoEvents lets the window repaint. For
                                        // example, 50 groups give a frequency of 10, and group 10
                                        // shows 20%.
                                        if (curGroup % CalRefreshFrequency() == 0)
                                        {
                                            lvMedias.EndUpdate();
                                            SetProgress( (curGroup*1.0/curDuplicateTask.DuplicateMediaGroup.Count)*100);
                                            Application.DoEvents();
                                            lvMedias.BeginUpdate();
                                        }
                                    }
                                    SetProgress(100);
                                    // The step is set before the select-all box is shown as
                                    // checked, so the ScanFinished handling sees the finished
                                    // list.
                                    curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.ScanFinished;
                                    chkSelectAll.CheckState = CheckState.Checked;
                                }
                                catch
                                {

                                }
                                finally
                                {
                                    lvMedias.EndUpdate();
                                    initUILocation();
                                    UpdateProgressImageVisible();
                                    lvMedias.SelectedIndexChanged += lvMedias_SelectedIndexChanged;
                                }

                            });
        }

        /// <summary>
        /// Negating the size comparison sorts descending; a 5 MB file comes before a 3 MB one.
        /// </summary>
        static int CompareDuplicateMedia(IPlayableMedia x, IPlayableMedia y)
        {
            return -x.Size.CompareTo(y.Size);
        }

        /// <summary>
        /// Hides the moving progress marker once a scan or delete phase ends.
        /// </summary>
        void UpdateProgressImageVisible(bool bVisible = false)
        {
            ProgressImage.Visible = false;
        }

        /// <summary>
        /// Picks the repaint interval from the total group count: under 10 gives 5, under 100 gives
        /// 10, under 500 gives 20, under 1000 gives 50, and anything larger gives 100. For example,
        /// 250 groups repaint every 20 groups.
        /// </summary>
        int CalRefreshFrequency()
        {
            int refreshFre = 1;
            if (curDuplicateTask.DuplicateMediaGroup.Count < 10)
            {
                refreshFre = 5;
            }
            else if (curDuplicateTask.DuplicateMediaGroup.Count < 100)
            {
                refreshFre = 10;
            }
            else if (curDuplicateTask.DuplicateMediaGroup.Count < 500)
            {
                refreshFre = 20;
            }
            else if (curDuplicateTask.DuplicateMediaGroup.Count < 1000)
            {
                refreshFre = 50;
            }
            else
            {
                refreshFre = 100;
            }
            return refreshFre;
        }

        void chkChecked_Click(object sender, EventArgs e)
        {
            UpdateChkSelectAllStatus();
        }

        void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Applies the select-all state to every row except group headers and cloud media, so those
        /// rows are never checked by it. Events are suspended during the loop, and the count is
        /// refreshed once at the end.
        /// </summary>
        void chkSelectAll_Click(object sender, EventArgs e)
        {
            lvMedias.BeginUpdate();
            lvMedias.SelectedIndexChanged -= lvMedias_SelectedIndexChanged;
            try
            {
                foreach (var item in lvMedias.Items)
                {
                    if (item is DevDuplicateListItem)
                    {
                        DevDuplicateListItem devItem = item as DevDuplicateListItem;
                        if (!devItem.SourceMedia.IsCloudMedia() && !devItem.IsGroupHeader)
                        {
                            devItem.Checked = chkSelectAll.Checked;
                        }
                    }
                }
            }
            finally
            {
                lvMedias.EndUpdate();
                lvMedias.SelectedIndexChanged += lvMedias_SelectedIndexChanged;
                UpdateDuplicateMediasNum();
            }
        }

        /// <summary>
        /// Counts the distinct groups that have at least one checked row and compares that with the
        /// task's groups of more than one media: all of them give Checked, none give Unchecked, and
        /// any other number gives Indeterminate. For example, 2 of 4 gives Indeterminate.
        /// </summary>
        void UpdateChkSelectAllStatus()
        {
            List<string> lstGroupNames = new List<string>();
            foreach (var item in lvMedias.Items)
            {
                if (item is DevDuplicateListItem)
                {
                    DevDuplicateListItem dupListItem = item as DevDuplicateListItem;
                    if (dupListItem.Checked && !lstGroupNames.Contains(dupListItem.GroupName))
                    {
                        lstGroupNames.Add(dupListItem.GroupName);
                    }
                }
            }
            int iGroupCount = 0;
            foreach (KeyValuePair<string, List<IPlayableMedia>> item in curDuplicateTask.DuplicateMediaGroup)
            {
                if (item.Value.Count > 1)
                {
                    iGroupCount++;
                }
            }
            if (lstGroupNames.Count == iGroupCount)
            {
                chkSelectAll.CheckState = CheckState.Checked;
            }
            else if (lstGroupNames.Count == 0)
            {
                chkSelectAll.CheckState = CheckState.Unchecked;
            }
            else
            {
                chkSelectAll.CheckState = CheckState.Indeterminate;
            }
            UpdateDuplicateMediasNum();
        }

        /// <summary>
        /// The label shows the selected row count. The button is enabled or disabled only while the
        /// step is ScanFinished, so during a scan or delete its state is left alone.
        /// </summary>
        void UpdateDuplicateMediasNum()
        {
            duplicateMediaNum = lvMedias.SelectedItems.Count;
            lbNum.Text = duplicateMediaNum.ToString();


            if (curDuplicateTask.OptStep == DeviceRemoveDuplicateMediaStep.ScanFinished)
            {
                btnOperate.Enabled = duplicateMediaNum > 0;
            }
        }

        /// <summary>
        /// done=false restores the number layout. done=true hides the number, shows the completion
        /// image between the two edge images and resizes the title panel around it.
        /// </summary>
        private void initUILocation(bool done = false)
        {
            if (!done)
            {
                ResetUILocation();
                return;
            }
            imgFixMediaInfoAllComplate.Visible = true;
            imgFixMediaInfoAllComplate.Left = imgLeft.Right;
            lbNum.Visible = false;

            imgRight.Left = imgFixMediaInfoAllComplate.Right - Global.Adjust(3);
            plTitle.Width = imgLeft.Width
                            + imgLeft.Width
                            + imgFixMediaInfoAllComplate.Width;
            // pnlInfo is only ever pushed right when the title panel overlaps it, and is then kept
            // 20 scaled pixels clear of it.
            if (pnlInfo.Left < plTitle.Right)
            {
                pnlInfo.Left = plTitle.Right + Global.Adjust(20);
                pnlInfo.Width = btnOperate.Left - plTitle.Right - Global.Adjust(10);
            }
        }

        /// <summary>
        /// The number sits right after the left edge image, and the right edge image overlaps the
        /// number by 3 scaled pixels.
        /// </summary>
        void ResetUILocation()
        {
            lbNum.Visible = true;
            imgFixMediaInfoAllComplate.Visible = false;
            lbNum.Left = imgLeft.Right;

            imgRight.Left = lbNum.Right - Global.Adjust(3);
            plTitle.Width = imgLeft.Width
                            + imgLeft.Width
                            + lbNum.Width;
            if (pnlInfo.Left < plTitle.Right)
            {
                pnlInfo.Left = plTitle.Right + Global.Adjust(20);
                pnlInfo.Width = btnOperate.Left - plTitle.Right - Global.Adjust(10);
            }
        }

        /// <summary>
        /// Wired to MouseDown of both pnlTop and lbState. It releases mouse capture and sends a
        /// fixed system message to the form's own handle.
        /// </summary>
        private void lbState_MouseDown(object sender, MouseEventArgs e)
        {
            Global.ReleaseCapture();
            Global.SendMessage(Handle, 0x0112, 0xF012, 0);
        }

        /// <summary>
        /// lbNum auto-sizes, so each text change can change its width and needs a new layout. This
        /// always calls the number layout, even after the completion image was shown.
        /// </summary>
        private void lbNum_SizeChanged(object sender, EventArgs e)
        {
            initUILocation();
        }

        /// <summary>
        /// Same thresholds as CalRefreshFrequency, but applied to the selection count and used as
        /// the batch size of each delete round. For example, 150 selected items give 20 per round,
        /// so 8 rounds.
        /// </summary>
        private int CalDelRefreshFrequency()
        {
            int refreshFre = 1;
            if (lvMedias.SelectedItems.Count < 10)
            {
                refreshFre = 5;
            }
            else if (lvMedias.SelectedItems.Count < 100)
            {
                refreshFre = 10;
            }
            else if (lvMedias.SelectedItems.Count < 500)
            {
                refreshFre = 20;
            }
            else if (lvMedias.SelectedItems.Count < 1000)
            {
                refreshFre = 50;
            }
            else
            {
                refreshFre = 100;
            }
            return refreshFre;
        }

        /// <summary>
        /// One Android delete round. For each selected row it removes the matching playlist
        /// entries, deletes the media and removes the row, stopping after delRefreshFre deletions.
        /// The save callback then starts the next round.
        /// </summary>
        private void DeleteAndroidMedias()
        {
            lvMedias.BeginUpdate();
            try
            {
                int curDelCount = 0;
                foreach (DevDuplicateListItem item in lvMedias.SelectedItems)
                {
                    if (isCanced)
                    {
                        break;
                    }
                    // Playlist entries that point at the media are deleted before the media
                    // itself.
                    foreach (IPlaylist playlist in curDevice.MusicManager.Playlists)
                    {
                        foreach (IPlaylistItem playlistItem in playlist.Items)
                        {
                            if (playlistItem.MediaId.Equals(item.SourceMedia.Id))
                            {
                                playlistItem.Delete();
                            }
                        }
                    }
                    item.SourceMedia.Delete();
                    lvMedias.Items.Remove(item);
                    curDelCount++;
                    DeDuplicateMediaNum();
                    // Ends the round once delRefreshFre items are gone; the rest are handled by
                    // the rounds the save callback starts.
                    if (curDelCount % delRefreshFre == 0)
                    {
                        break;
                    }
                }
                curDevice.MusicManager.Playlists.Save();
                // OnAndroidDeleteSavePlaylist runs when the save completes and decides whether
                // another round follows.
                curDevice.MusicManager.Save(OnAndroidDeleteSavePlaylist);
                // Deleted rows can leave separators next to each other or at the ends of the list,
                // and this removes them.
                DeleteSingleLine();
            }
            finally
            {
                lvMedias.EndUpdate();
            }
        }

        /// <summary>
        /// Walks from the last row to the first, removing separators that are first, last or
        /// directly before another separator. For example, [L, A, L, L, B, L] becomes [A, L, B].
        /// </summary>
        void DeleteSingleLine()
        {
            bool containsLine = false;
            for (int i = lvMedias.Items.Count - 1; i >= 0; i--)
            {
                if (lvMedias.Items[i] is ViewListLineItem)
                {
                    if (i == 0 || i == lvMedias.Items.Count - 1)
                    {
                        lvMedias.Items.RemoveAt(i);
                        // When the first row is a separator and the row after it was also one,
                        // both are removed, so [L, L, A] becomes [A].
                        if (i == 0 && containsLine)
                            lvMedias.Items.RemoveAt(i); //deal with the last two lines at the beginning
                        continue;
                    }

                }
                // containsLine is true only when the row just visited below this one was a
                // separator, so this drops the earlier of two adjacent separators.
                if (lvMedias.Items[i] is ViewListLineItem && containsLine)
                {
                    lvMedias.Items.RemoveAt(i);
                    continue;
                }
                else if (lvMedias.Items[i] is ViewListLineItem)
                {
                    containsLine = true;
                }
                else
                {
                    containsLine = false;
                }
            }
        }

        /// <summary>
        /// Ends an Android round. With rows still selected and no cancel, it updates progress and
        /// starts the next round; a cancel returns the step to ScanFinished, and an empty selection
        /// finishes at 100%.
        /// </summary>
        void OnAndroidDeleteSavePlaylist(object sender, SyncCompletedEventArgs e)
        {
            NeedReloadDate = true;
            if (lvMedias.SelectedItems.Count > 0)
            {
                if (!isCanced)
                {
                    // For example, needDelMedias 23 with 3 still selected gives (23 - 3) * 100 /
                    // 23 ≈ 87.
                    SetProgress((needDelMedias - lvMedias.SelectedItems.Count) * 100.0 / needDelMedias);
                    DeleteAndroidMedias();
                }
                else
                {
                    curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.ScanFinished;
                }
            }
            else
            {
                SetProgress(100);
                curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.RemoveFinished;
            }
            // Telemetry is sent once for every round, not once for the whole delete.
            CollcetDeleteCompleted(e);
        }

        #region IOS Delete

        /// <summary>
        /// One iOS/STMPhone delete round. Non-cloud items open a transaction and lose their entries
        /// in every playlist except the media library. Delete is called on each visited item, and
        /// rows are kept in deletedItems until the commit finishes.
        /// </summary>
        void DeleteIOSDeviceMedias()
        {
            try
            {
                int curDelCount = 0;
                deletedItems.Clear();
                foreach (DevDuplicateListItem item in lvMedias.SelectedItems)
                {
                    if (isCanced)
                    {
                        break;
                    }
                    if (!item.SourceMedia.IsCloudMedia())
                    {
                        BeginTransaction();
                        foreach (IPlaylist playlist in curDevice.MediaManager.Playlists)
                        {
                            if (playlist.Kind != MediaFolderKind.MediaLibrary)
                            {
                                // The loop walks backwards so that removing an entry does not
                                // shift the indexes still to be visited.
                                for (int i = playlist.Items.Count - 1; i >= 0; i--)
                                {
                                    IPlaylistItem playlistItem = playlist.Items[i];
                                    if (playlistItem.MediaId.Equals(item.SourceMedia.Id))
                                    {
                                        playlist.Items.Remove(playlistItem);
                                    }
                                }
                            }
                        }
                    }
                    item.SourceMedia.Delete();
                    deletedItems.Add(item);
                    curDelCount++;
                    // The round ends after delRefreshFre deletions; OnDeleteIOSSavePlaylist starts
                    // the next one.
                    if (curDelCount > 0
                        && curDelCount % delRefreshFre == 0)
                    {
                        break;
                    }
                }

                curDevice.MediaManager.Playlists.Save();
                curDevice.MediaManager.Save();
            }
            catch (Exception exe)
            {
                // Errors are only logged, so the finally still tries the commit for what was done.
                Loger.WriteLine("DevDuplicateMediasForm DeleteIOSDeviceMedias except:", exe);
            }
            finally
            {
                // A commit is made only when this round opened a transaction; its completion goes
                // to OnDeleteIOSSavePlaylist.
                CommitTransaction(OnDeleteIOSSavePlaylist);
            }
        }

        void RemoveItemFromLvMedias()
        {
            // Rows are removed on the form's thread, and separator cleanup runs before EndUpdate
            // so the list repaints once.
            this.SafeInvoke(() =>
                            {
                                lvMedias.BeginUpdate();
                                try
                                {
                                    for (int i = 0; i < deletedItems.Count; i++)
                                    {
                                        var item = deletedItems[i];
                                        lvMedias.Items.Remove(item);
                                    }
                                }
                                finally
                                {
                                    DeleteSingleLine();
                                    lvMedias.EndUpdate();
                                }

                            });
        }

        void OnDeleteIOSSavePlaylist(object sender, SyncCompletedEventArgs e)
        {
            // Cleared first, so the next round's BeginTransaction can open a new transaction.
            inTransaction = false;
            NeedReloadDate = true;
            if (isCanced)
            {
                // After a cancel the deleted rows are not removed from the list, and the step
                // returns to ScanFinished.
                curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.ScanFinished;
            }
            else
            {

                RemoveItemFromLvMedias();
                // Recounts from the selection after the rows are removed, so the loop below sees
                // only what is left.
                UpdateDuplicateMediasNum();
                if (lvMedias.SelectedItems.Count > 0)
                {
                    SetProgress((needDelMedias - lvMedias.SelectedItems.Count) * 100.0 / needDelMedias);
                    DeleteIOSDeviceMedias();
                }
                else
                {
                    SetProgress(100);
                    curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.RemoveFinished;
                }
            }
            CollcetDeleteCompleted(e);
        }

        void BeginTransaction()
        {
            // Opens a transaction only when the media manager supports one and none is open yet;
            // later calls in the same round do nothing.
            if (curDevice.MediaManager is IMobileTransaction
                && !inTransaction)
            {
                ((IMobileTransaction)curDevice.MediaManager).BeginTransaction();
                inTransaction = true;
            }
        }

        void CommitTransaction(SyncCompletedHandler commitFinished)
        {
            // The returned task is stored so that EndTask can cancel a commit that is still
            // running.
            if (curDevice.MediaManager is IMobileTransaction && inTransaction)
                IOSCommitTask = IMobileTransactionHelper.Commit(((IMobileTransaction)curDevice.MediaManager),
                    commitFinished);
        }

        #endregion

        /// <summary>
        /// Converts a percentage into an x offset across pnlTop; a width of 912 and 50% gives 456.
        /// Each call writes the value to the log.
        /// </summary>
        internal void SetProgress(double progress)
        {
            this.SafeInvoke(() =>
            {
                Loger.WriteLine(string.Format("progress= {0}", progress),
                        LogLevel.ERROR);
                double s = pnlTop.Width * progress / 100;
                // The marker moves only when the new pixel offset is greater than nprogress.
                if (s > nprogress)
                {
                    Point p = ProgressImage.Location;
                    ProgressImage.Location = new Point((int)s, p.Y);

                    ProgressImage.Visible = true;
                }
            }

                            );
        }

        /// <summary>
        /// Used by the Android rounds after each deletion; the label follows the counter at once.
        /// </summary>
        public void DeDuplicateMediaNum()
        {
            duplicateMediaNum--;
            lbNum.Text = duplicateMediaNum.ToString();
        }

        /// <summary>
        /// Called for each non-header row while the list loads.
        /// </summary>
        public void IncDuplicateMediaNum()
        {
            duplicateMediaNum++;
            lbNum.Text = duplicateMediaNum.ToString();
        }

        #endregion

        /// <summary>
        /// Shared by all three criteria boxes. It clears the list, marks the step ReScan and runs
        /// btnScan_Click, whose ReScan branch starts a new scan with the new criteria.
        /// </summary>
        private void chkName_CheckedChanged(object sender, EventArgs e)
        {
            lvMedias.BeginUpdate();
            lvMedias.Items.Clear();
            lvMedias.EndUpdate();
            curDuplicateTask.OptStep = DeviceRemoveDuplicateMediaStep.ReScan;
            btnOperate.Text = ML.GetText("INF_RebuildRescanBtn", "Rescan");
            btnScan_Click(btnOperate, e);
        }

        /// <summary>
        /// Any change in selection updates the select-all state and the count.
        /// </summary>
        void lvMedias_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateChkSelectAllStatus();
        }

        /// <summary>
        /// After a confirmed cancel the form closes without another prompt; otherwise
        /// CloseFormConfirm can stop the close.
        /// </summary>
        private void DevDuplicateMediasForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (isCanced)
            {
                return;
            }
            if (!CloseFormConfirm())
            {
                e.Cancel = true;
            }
        }

        private void pnlBotton_SizeChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Set to true each time a delete round's save completes.
        /// </summary>
        public bool NeedReloadDate { get; set; }

        /// <summary>
        /// Runs every 500 ms, as set in the designer. It counts nprogress up from 0, and once it
        /// reaches 100 the values alternate between 99 and 100.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            SetProgress(nprogress);
            nprogress = (nprogress < 100) ? nprogress + 1 : 99;
        }

        private void btnOperate_TextChanged(object sender, EventArgs e)
        {
            // The button text changes with the step and the language, so the button is refit to
            // gPanel1's width.
            Global.AdjustCtrlWidth(btnOperate, (int)gPanel1.Width, (int)gPanel1.Width);
        }

        /// <summary>
        /// Keeps at least 8 px between the name, artist and album boxes after their texts change
        /// width. Boxes are only pushed right, never pulled back.
        /// </summary>
        private void DevDuplicateMediasForm_LanguageChanged(object sender, EventArgs e)
        {
            if (chkArtist.Left < (chkName.Left + chkName.Width + 8))
            {
                chkArtist.Left = chkName.Left + chkName.Width + 8;
            }
            if (chkAlbum.Left < (chkArtist.Left + chkArtist.Width + 8))
            {
                chkAlbum.Left = chkArtist.Left + chkArtist.Width + 8;
            }
        }

        /// <summary>
        /// Reports one delete round as telemetry. A cancel overrides the result text, an unlisted
        /// result stays empty, and an error code of "0" clears the message; the duration is in
        /// milliseconds.
        /// </summary>
        void CollcetDeleteCompleted(SyncCompletedEventArgs e)
        {
            string Result = String.Empty;
            switch (e.Result)
            {
                case SyncResult.Success:
                    Result = "Success";
                    break;
                case SyncResult.Fail:
                    Result = "Fail";
                    break;
                case SyncResult.Cancel:
                    Result = "Cancel";
                    break;
                default:
                    break;
            }
            if (isCanced)
            {
                Result = "Cancel";
            }
            double Duration = e.ElapsedTime.TotalMilliseconds;
            string Fail_Code = e.ErrorCode.ToString();
            string Fail_Msg = e.ErrorText;
            if (Fail_Code == "0")
            {
                Fail_Msg = "";
            }
            Dictionary<String, Object> Value = new Dictionary<string, object>() { { "Result", Result }, { "Duration", Duration }, { "Fail_Msg", Fail_Msg }, { "Fail_Code", Fail_Code } };
            SensorsHelper.TrackerEvent("FoneM_Music_DeleteDuplicates_Done", Value);

        }
    }
}
