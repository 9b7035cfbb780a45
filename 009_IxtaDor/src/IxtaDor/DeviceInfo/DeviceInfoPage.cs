/*
 * Shows a connected phone's picture, name, OS version and storage bars, plus a grid of action
 * buttons that start transfers, switch pages or show a short-lived "coming soon" popup.
 * LoadDataFromDevice stores the device, lays out the buttons by platform and starts two
 * asynchronous loads, device info and statistics. Their callbacks post back through
 * SafeBeginInvoke to fill the image and the storage bars. The photo backup path runs
 * ExportPhotoToPC, then ExportToPC, then DoExportToPC. The resulting ExportToPcTask runs behind
 * the shared transferingMask overlay, and its completion is reported as a tracking event by
 * CollectResult.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using ZALRELIN;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using WUL;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Diagrams;
using WUL.Drawing;
using WUL.Localization;
using WUL.Win32;
using IxtaDor.Controls;
using IxtaDor.DeviceRes;
using IxtaDor.DeviceRes.Photo;
using IxtaDor.ToolBox;
using IxtaDor.Util;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;
using WUL.Serialization;
using IxtaDor.DeviceRes.MediaCommon;
using Syromex.Common.Register;
using IxtaDor;
using ZALRELIN.UI.DeviceResources.Medias.CopyToTunes;

namespace IxtaDor.DeviceInfo
{
    /// <summary>
    /// 设备基本信息页面
    /// </summary>
    public class DeviceInfoPage : BasePage
    {
        /// <summary>
        /// Overlay created on first use by ShowTransferProgressWindow, parented to owner and reused
        /// for every later transfer. Tasks are attached to it through transferingMask_AsscionTask,
        /// which does nothing while this is null.
        /// </summary>
        protected TransferProgressControl transferingMask;
        #region Locals

        private int[] tops = new int[3];

        /// <summary>
        /// Host control for the transfer overlay; the overlay is sized to cover its full Width and
        /// Height when it is created.
        /// </summary>
        private GUserControl owner;
        /// <summary>
        /// Stays false until the first LoadOnStatistics completes. LoadOnStatisticsEx returns early
        /// until then, so making the page visible before statistics exist does not touch storage
        /// data.
        /// </summary>
        bool needRefresh = false;
        /// <summary>
        /// Created by the first ShowInfoPopup call and restarted on each later one; each tick hides
        /// plInfoPopup after 5000 ms.
        /// </summary>
        private Timer timeInfoPopup;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Construct

        public DeviceInfoPage(GUserControl owner)
        {
            this.owner = owner;
            // Both device insert and device remove only hide the dtDevices tooltip; neither one
            // reloads this page.
            DeviceManager.DeviceRemoved += DeviceManager_DeviceRemoved;
            DeviceManager.DeviceInserted += DeviceManager_DeviceInserted;
            InitializeComponent();

            // Both the normal colour and the link colour take the global font colour, replacing
            // the blue set in the designer.
            labDetails.ForeColor = labDetails.LinkColor = Global.FontForeColor;

            // Chooses between the connected look and the no-connect look. A null device shows
            // labNoConnect and, through IsNoConnectInterface(true), the non-iOS button grid.
            if (device != null)
            {
                // Here the test is "not iOS", so every non-iOS platform gets the Android image.
                // LoadDeviceImage instead tests "== Android", so there every non-Android platform
                // gets the iOS image.
                if (device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.iOS)
                {
                    imgDeviceConnected.SkinName = "imgAndroidConnected";
                }
                else
                {
                    imgDeviceConnected.SkinName = "imgIOSConnected";
                }
                IsNoConnectInterface(false);
            }
            else
            {
                imgDeviceConnected.SkinName = "imgNoConnectAndroid";
                IsNoConnectInterface(true);
            }
        }

        /// <summary>
        /// Places six 360x128 list buttons into a two-column, three-row grid: columns at x 362 and
        /// 721, rows at y 29, 149 and 269. For iOS, btnCleanSimilarPhotos takes the top-left slot
        /// and btnRebuild the top-right. Otherwise btnCollaborat takes top-left, btnBackUpPhoto
        /// moves to top-right and btnRebuild drops to middle-left.
        /// </summary>
        private void InitializesButtonPosition(bool isIos = true)
        {
            Point leftTopPoint = new Point(362, 29);
            Point rightTopPoint = new Point(721, 29);
            Point leftCenterPoint = new Point(362, 149);
            Point rightCenterPoint = new Point(721, 149);
            Point leftBottomPoint = new Point(362, 269);
            Point rightBottomPoint = new Point(721, 269);
            if (isIos)
            {
                btnCleanSimilarPhotos.Location = leftTopPoint;
                btnRebuild.Location = rightTopPoint;
                btnBackUpPhoto.Location = leftCenterPoint;
                btniTunesToDevice.Location = rightCenterPoint;
                btniCloud.Location = leftBottomPoint;
                btnMirror.Location = rightBottomPoint;
            }
            else
            {
                btnCollaborat.Location = leftTopPoint;
                btnBackUpPhoto.Location = rightTopPoint;
                btnRebuild.Location = leftCenterPoint;
                btniTunesToDevice.Location = rightCenterPoint;
                btniCloud.Location = leftBottomPoint;
                btnMirror.Location = rightBottomPoint;
            }
            // btnCollaborat and btnCleanSimilarPhotos share the top-left slot, so exactly one of
            // them is shown.
            btnCollaborat.Visible = !isIos;
            btnCleanSimilarPhotos.Visible = isIos;
        }

        private void DeviceManager_DeviceInserted(ZALRELIN.Device.IMobileDevice connection)
        {
            SafeInvoke(() =>
            {
                dtDevices.Hide();
            });
        }

        private void DeviceManager_DeviceRemoved(ZALRELIN.Device.IMobileDevice connection)
        {
            SafeInvoke(() =>
            {
                dtDevices.Hide();
            });
        }

        #endregion

        /// <summary>
        /// A null device is ignored, leaving the previous device and UI untouched. The two Load
        /// calls complete in no fixed order, and each callback updates its own part of the page
        /// independently.
        /// </summary>
        public void LoadDataFromDevice(IMobileDevice device)
        {
            if (device == null)
            {
                return;
            }
            this.device = device;
            InitializesButtonPosition(device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS);
            // The screenshot save and refresh buttons exist only for Android. Save stays disabled
            // until deviceImage raises ScreenShotCompleted.
            btnSaveScreen.Visible = btnRefresh.Visible = device.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android;
            btnSaveScreen.Enabled = false;
            lblDeviceName.Text = this.device.DeviceInfo.DisplayName;
            // Formats the platform enum name and the OS version, for example "Android 11". The
            // label's SizeChanged handler then re-centres it together with labDetails.
            lblDeviceVersion.Text = string.Format("{0} {1}", this.device.DeviceInfo.OSPlatform, this.device.DeviceInfo.OSVersion);
            deviceImage.ScreenShotCompleted += deviceImage_ScreenShotCompleted;
            this.device.DeviceInfo.Load(OnDeviceInfoLoadCompleted, null);
            this.device.Statistics.Load(OnStatisticsLoadCompleted, null);
            // Bitmask test: btnBackUpPhoto is hidden when the PhotoManager flag is absent from the
            // device's capabilities.
            if ((this.device.Capacitabilities & ZALRELIN.Device.Capacitability.PhotoManager) != ZALRELIN.Device.Capacitability.PhotoManager)
            {
                btnBackUpPhoto.Visible = false;
            }
        }

        /// <summary>
        /// Redraws the placeholder phone picture for the page's Device.
        /// </summary>
        public void ResetUI()
        {
            deviceImage.LoadDefaultPhoneImage(this.Device);
        }

        /// <summary>
        /// Passing true hides the name and info panel, shows labNoConnect and switches to the
        /// non-iOS grid. Passing false only flips visibility and leaves button positions as they
        /// were.
        /// </summary>
        private void IsNoConnectInterface(bool isShow)
        {
            lblDeviceName.Visible = !isShow;
            pnlinfo.Visible = !isShow;
            labNoConnect.Visible = isShow;
            if (isShow)
            {
                InitializesButtonPosition(false);
            }
        }

        /// <summary>
        /// Pairs with btnRefresh_Click, which disables both buttons until a new screenshot
        /// completes.
        /// </summary>
        void deviceImage_ScreenShotCompleted()
        {
            btnSaveScreen.Enabled = btnRefresh.Enabled = true;
        }

        /// <summary>
        /// Posts LoadDeviceInfo through SafeBeginInvoke instead of touching controls inside the
        /// load callback.
        /// </summary>
        private void OnDeviceInfoLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            SafeBeginInvoke(LoadDeviceInfo);
        }

        private void LoadDeviceInfo()
        {
            IDeviceInfo info = device.DeviceInfo;
            if (info == null)
            {
                return;
            }
            // The real device image is drawn only when the info sync reached Completed. Any other
            // state leaves the current picture as it is.
            if (info.SyncState == SyncState.Completed)
            {
                this.deviceImage.LoadDeviceImage(this.device);
            }
        }
        /// <summary>
        /// 更新设备图片
        /// </summary>
        public void LoadDeviceImage(IMobileDevice device)
        {
            // Same connected versus no-connect switch as the constructor, with the platform test
            // reversed. Both deviceImage calls below run even when device is null.
            if (device != null)
            {
                if (device.Connection.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                {
                    imgDeviceConnected.SkinName = "imgAndroidConnected";
                }
                else
                {
                    imgDeviceConnected.SkinName = "imgIOSConnected";
                }
                IsNoConnectInterface(false);
            }
            else
            {
                imgDeviceConnected.SkinName = "imgNoConnectAndroid";
                IsNoConnectInterface(true);
            }
            // The default phone image is drawn first, then LoadDeviceImage replaces it with the
            // device's own picture when one is available.
            deviceImage.LoadDefaultPhoneImage(device);
            deviceImage.LoadDeviceImage(device);
        }

        private void OnStatisticsLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            SafeBeginInvoke(LoadOnStatistics);
        }

        /// <summary>
        /// Chooses the storage bar layout. iOS, or the raw platform value 128, uses the single
        /// 264-wide iosStorage bar. Android with an external card whose Total is above 0 uses two
        /// 124-wide bars: storageControl writes internal storage into labPhoneInfo, and exStorage
        /// (third argument true) writes the card into lblSdInfo. Any other Android case falls back
        /// to the single iosStorage bar.
        /// </summary>
        private void LoadOnStatistics()
        {
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS || (int)device.Connection.DeviceInfo.OSPlatform == 128)
            {
                iosStorage.Visible = true;
                labPhone.Visible = true;
                iosStorage.LoadStorageInfo(this.device, this.lblSdInfo, false, false);
            }
            else
            {
                if (device.StorageInfos.ExternalCard != null && device.StorageInfos.ExternalCard.Total > 0)
                {
                    storageControl.Visible = labPhone.Visible = labExSd.Visible = true;
                    storageControl.LoadStorageInfo(this.device, this.labPhoneInfo, false, false);
                    exStorage.Visible = true;
                    exStorage.LoadStorageInfo(this.device, this.lblSdInfo, true, false);
                }
                else
                {
                    iosStorage.Visible = labPhone.Visible = true;
                    iosStorage.LoadStorageInfo(this.device, this.lblSdInfo, false, false);
                }
            }
            // Enables LoadOnStatisticsEx, which runs whenever the page becomes visible again.
            needRefresh = true;
        }

        /// <summary>
        /// Same branch structure as LoadOnStatistics. The only difference is that the last
        /// LoadStorageInfo argument is true, and it is skipped entirely until needRefresh is set.
        /// </summary>
        private void LoadOnStatisticsEx()
        {
            if (!needRefresh)
                return;
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS || (int)device.Connection.DeviceInfo.OSPlatform == 128)
            {
                iosStorage.Visible = true;
                labPhone.Visible = true;
                iosStorage.LoadStorageInfo(this.device, this.lblSdInfo, false, true);
            }
            else
            {
                if (device.StorageInfos.ExternalCard != null && device.StorageInfos.ExternalCard.Total > 0)
                {
                    storageControl.Visible = labPhone.Visible = labExSd.Visible = true;
                    storageControl.LoadStorageInfo(this.device, this.labPhoneInfo, false, true);
                    exStorage.Visible = true;
                    exStorage.LoadStorageInfo(this.device, this.lblSdInfo, true, true);
                }
                else
                {
                    iosStorage.Visible = labPhone.Visible = true;
                    iosStorage.LoadStorageInfo(this.device, this.lblSdInfo, false, true);
                }
            }
        }

        private void btnSaveScreen_Click(object sender, EventArgs e)
        {
            this.deviceImage.SaveDeviceScreenShot();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Both buttons are disabled until deviceImage_ScreenShotCompleted re-enables them, so
            // a second refresh cannot start mid-capture.
            btnSaveScreen.Enabled = btnRefresh.Enabled = false;
            deviceImage.RefreshDeviceScreenShot();
        }

        private void labDetails_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // The details dialog is given the owning form and the current deviceImage control
            // along with the device.
            DeviceDetailsPage.ShowDeviceDetail(FindForm(), this.device, this.deviceImage);
        }

        #region Menu Event
        /// <summary>
        /// Backs up photos in five steps: wait for PhotoLoadForm, gather photos with supported
        /// extensions, ask RegisterHelper how many may be transferred, cut the list to that count,
        /// then hand it to ExportToPC. A false result from PhotoLoadForm or TryOperation ends the
        /// flow with no transfer.
        /// </summary>
        private void ExportPhotoToPC()
        {
            if (!PhotoLoadForm.ShowPhotoLoad(this, device))
            {
                return;
            }
            var photos = new List<IPhoto>();
            foreach (var iFolder in device.PhotoManager.Folders)
            {
                // Each folder is cast to IPhotoFolder so that its Items can be enumerated as
                // IPhoto.
                var pfolder = iFolder as IPhotoFolder;
                foreach (IPhoto item in pfolder.Items)
                {
                    if (!Global.IsSupportFile(device.PhotoManager.SupportFileExtensions, item.Path))
                        continue;
                    photos.Add(item);
                }
            }

            if (photos.Count == 0)
            {
                // Waits 500 ms on the calling thread before the "no photos" message box.
                System.Threading.Thread.Sleep(500);
                MsgBox.Show(ML.GetText("INF_NoPhotoFoundInDevice", "no photos found on your device!"));
                return;
            }

            Trace.WriteLine(".........backup photos count: "+photos.Count);

            int num = 0;
            // num receives the allowed count. For example, with 40 photos and num 20, only the
            // first 20 in folder order are exported; with num at or above 40, all are exported.
            if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), photos.Count, out num, this,
                device.Connection.DeviceInfo.OSPlatform, "Home_DPTC", TransferLimitedType.DeviceToPc))
            {
                return;
            }

            // Copies photos in order until num items are taken; a num of 0 or less yields an empty
            // list.
            var items = new List<IPhoto>();
            var i = 0;
            foreach (var iPhoto in photos)
            {
                if (i >= num)
                {
                    break;
                }
                items.Add(iPhoto);
                i++;
            }
            ExportToPC(items);

        }
        /// <summary>
        /// 备份图片任务 上报参数和结果
        /// </summary>
        private void ExportPhotoTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            CollectResult(sender, e);
        }
        /// <summary>
        /// 收集结果
        /// </summary>
        private void CollectResult(object sender, SyncCompletedEventArgs e)
        {
            // Only ExportToPcTask senders are reported; any other sender produces no event.
            if (sender is ExportToPcTask)
            {
                ExportToPcTask task = sender as ExportToPcTask;
                var result = string.Empty;
                string errorMessage = string.Empty;
                string errorCode = "0";
                // totalCount is FinishedCount plus FailedCount. Duration is truncated to whole
                // seconds, so an elapsed time of 12.9 s is sent as 12.
                var totalCount = task.FinishedCount + task.FailedCount;
                int duration = (int)e.ElapsedTime.TotalSeconds;
                // Any SyncResult not listed below leaves result empty, errorMessage empty and
                // errorCode "0".
                switch (e.Result)
                {
                    case SyncResult.Success:
                        {
                            result = "Success";
                        }
                        break;
                    case SyncResult.Error:
                    case SyncResult.FileStorageFative:
                    case SyncResult.FileStorageLow:
                        {
                            errorMessage = e.ErrorText;
                            errorCode = e.ErrorCode.ToString();
                            // With FinishedCount 3 and FailedCount 2 the result is
                            // Partial_Success. With FinishedCount 0 it is Fail.
                            result = task.FinishedCount > 0 && task.FailedCount >= 0 ? "Partial_Success" : "Fail";
                        }
                        break;
                    case SyncResult.Cancel:
                        {
                            errorMessage = e.ErrorText;
                            errorCode = e.ErrorCode.ToString();
                            result = "Cancel";
                        }
                        break;

                }
                // The parameter names are sent exactly as written, including "Total_Numbe".
                Dictionary<string, object> parms = new Dictionary<string, object>()
                {
                    {"Result",result},
                    {"Duration",duration},
                    {"Total_Numbe",totalCount},
                    {"Fail_Msg",errorMessage},
                    {"Fail_Code",errorCode}
                };
                SensorsHelper.TrackerEvent("FoneM_Home_DPTP_Transfer_Done", parms);
            }
        }

        /// <summary>
        /// The folder dialog opens at the last export directory and sends tracking events for
        /// popup, confirm and cancel. A folder that fails Global.IsDicAccessControl shows a
        /// message, and its path is not saved as the new export directory.
        /// </summary>
        private void ExportToPC(List<IPhoto> items)
        {
            Collect("FoneM_Home_DPTP_ChosePath_PopUp");
            using (var fbd = new FolderBrowserDialog())
            {
                fbd.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory;
                if (fbd.ShowDialog(this) == DialogResult.OK)
                {
                    Collect("FoneM_Home_DPTP_ChosePath_Confirm");
                    if (!Global.IsDicAccessControl(fbd.SelectedPath))
                    {
                        MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                        return;
                    }
                    var destPath = fbd.SelectedPath;
                    // The chosen folder is remembered before the export starts, so the next dialog
                    // opens there.
                    TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = destPath;
                    DoExportToPC(destPath, items);
                }
                else
                {
                    Collect("FoneM_Home_DPTP_ChosePath_Cancel");
                }
            }
        }
        /// <summary>
        /// 备份图片到电脑
        /// </summary>
        /// <param name="destPath">备份路径</param>
        /// <param name="items">备份内容</param>
        private void DoExportToPC(string destPath, List<IPhoto> items)
        {
            // ShowTransferProgressWindow must run first. It creates transferingMask on first use,
            // and both task.TransferControl and transferingMask_AsscionTask read that field.
            ShowTransferProgressWindow(true);
            ExportToPcTask task = new ExportToPcTask(device, items, destPath, PhotoExportType.Backup);
            task.TransferControl = transferingMask;
            task.StatusTextChangedEvent += transferingMask_TransferContentChanged;
            // When the task completes, ExportPhotoTask_Completed sends the result through
            // CollectResult.
            task.Completed += ExportPhotoTask_Completed;
            transferingMask_AsscionTask(task);
        }
        #endregion

        private void dtDevices_ItemClicked(object sender, EventArgs e)
        {
            IMobileDevice destDevice = sender as IMobileDevice;
            if (destDevice == null)
            {
                return;
            }
            CopyMusicToOtherDevice(destDevice);
        }

        private void CopyMusicToOtherDevice(IMobileDevice destDevice)
        {
            var task = new ExportToOtherDeviceTask(this, this.device, destDevice, MediaCategoryType.All);
            ShowTransferProgressWindow(true);
            transferingMask_AsscionTask(task);
            task.StatusTextChangedEventHandler += transferingMask_TransferContentChanged;
        }

        #region Public transferingMask

        /// <summary>
        /// Returns at once if the page is hidden or being disposed. hideButtons matters only when
        /// the overlay is first created; later calls reuse the existing overlay whatever is passed.
        /// Each show resets the percentage to 0 and brings the overlay above the owner's other
        /// controls.
        /// </summary>
        public void ShowTransferProgressWindow(bool visible, bool hideButtons = false)
        {
            if (!Visible || Disposing || IsDisposed)
            {
                return;
            }
            if (visible)
            {
                if (transferingMask == null)
                {
                    transferingMask = new TransferProgressControl(hideButtons);
                    transferingMask.CancelEventHandler += transferingMask_CancelEventHandler;
                    transferingMask.Parent = owner;
                    // Covers the whole owner area from (0,0), so the overlay masks every control
                    // beneath it.
                    transferingMask.SetBounds(0, 0, owner.Width, owner.Height);
                }
                transferingMask.ProgressPercentage = 0;
                transferingMask.Show();
                transferingMask.BringToFront();
            }
            else
            {
                if (transferingMask != null)
                {
                    transferingMask.Hide();
                }
            }
        }

        void transferingMask_CancelEventHandler(object sender, EventArgs e)
        {
            // Hides the overlay only once the overlay reports IsCanceled.
            if (transferingMask.IsCanceled)
            {
                ShowTransferProgressWindow(false);
            }
        }

        public void transferingMask_TransferProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Marshals the progress update through SafeInvoke by passing a delegate together with
            // its sender and args.
            this.SafeInvoke(new System.ComponentModel.ProgressChangedEventHandler(OnTransferProgressChanged), new object[] { sender, e });
        }

        private void OnTransferProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (transferingMask != null)
            {
                transferingMask.ProgressPercentage = e.ProgressPercentage;
            }
        }

        public void transferingMask_TransferContentChanged(string content)
        {
            SafeInvoke(() =>
            {

                // Text updates that arrive while no overlay exists are dropped.
                if (transferingMask != null)
                {
                    transferingMask.ProgressInfo = content;
                }
            });
        }

        public void transferingMask_AsscionTask(IAsyncTask task)
        {
            if (task == null)
            {
                return;
            }

            // With no overlay yet, the task is not attached to anything.
            if (transferingMask != null)
            {
                transferingMask.Task = task;
            }
        }

        #endregion
        /// <summary>
        /// Re-reads every button title and label for the current language. The second argument of
        /// ML.GetText is the English fallback text.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            labExSd.Text = ML.GetText("INF_SD_Place", "SD Card");
            btnRebuild.MainTitle = ML.GetText("INF_BtnRebuildTitle", "Rebuild iTunes Library");
            btniTunesToDevice.MainTitle = ML.GetText("INF_BtniTuneToDeviceTitle", "Transfer iTunes Media to Device");
            btnBackUpPhoto.MainTitle = ML.GetText("INF_BtnBackupPhotoToPC", "Backup Photos to PC");
            btnCleanSimilarPhotos.MainTitle = ML.GetText("INF_BtnCleanSimilarPhotos", "Clean similar photos");
            btnCollaborat.MainTitle = ML.GetText("INF_BtnCollaborat", "Wirelessly Transfer Files to Device");
            btniCloud.MainTitle = ML.GetText("INF_BtnTransferiCloud", "Transfer iCloud Media to Device");
            btnMirror.MainTitle = ML.GetText("INF_BtnMirrorDevice", "Mirror Device Screen to PC");
            labInfoPopup.Text = ML.GetText("INF_NewFeatures", "New features coming soon！");
        }

        /// <summary>
        /// Sends tracking events first. With no devices at all, or no page device, it raises
        /// SwitchConnectPageEvent instead of opening the copy form. With a device whose connection
        /// is offline, nothing further happens.
        /// </summary>
        private void btnRebuild_ListButtonClick(object sender, EventArgs e)
        {
            Collect("FoneM_Home_Click_DMTI");
            Dictionary<string, string> extParms = new Dictionary<string, string>();
            extParms.Add("Transfer_HomeEntrance", "MediatoiTunes");
            GACollectHelper.CollectDataByThread("Do_Transfer", extParms);
            if (DeviceManager.Devices.Count == 0 || device == null)
            {
                OnSwitchConnectPage(sender, e);
                return;
            }
            if (device != null && device.Connection != null && device.Connection.IsOnline)
            {
                SmartExportToItunesForm.ShowCopy2iTunesForm(device);
            }
        }

        /// <summary>
        /// Same guard pattern as btnRebuild_ListButtonClick: no device switches to the connect
        /// page, and an offline device does nothing.
        /// </summary>
        private void btniTunesToDevice_ListButtonClick(object sender, EventArgs e)
        {
            Collect("FoneM_Home_Click_IMTD");
            Dictionary<string, string> extParms = new Dictionary<string, string>();
            extParms.Add("Transfer_HomeEntrance", "MediatoDevice");
            GACollectHelper.CollectDataByThread("Do_Transfer", extParms);
            if (DeviceManager.Devices.Count == 0 || device == null)
            {
                OnSwitchConnectPage(sender, e);
                return;
            }
            if (device != null && device.Connection != null && device.Connection.IsOnline)
            {
                TransferiTunesToDeviceForm.ShowiTunes2DeviceForm(device);
            }
        }

        private void btnBackUpPhoto_ListButtonClick(object sender, EventArgs e)
        {
            Dictionary<string, string> extParms = new Dictionary<string, string>();
            extParms.Add("Transfer_HomeEntrance", "PhototoPC");
            GACollectHelper.CollectDataByThread("Do_Transfer", extParms);

            // The tracking value depends only on RegisterHelper.Registered and is sent before the
            // device checks, so it is sent even when no device is connected.
            var successText = string.Empty;
            if (RegisterHelper.Registered)
            {
                successText = "Transfer_Process";
            }
            else successText = "Buy_PopUp";
            SensorsHelper.TrackerEvent("FoneM_Home_Click_DPTP", "Trigger_Func", successText);
            if (DeviceManager.Devices.Count == 0 || device == null)
            {
                OnSwitchConnectPage(sender, e);
                return;
            }
            if (device != null && device.Connection != null && device.Connection.IsOnline)
            {
                ExportPhotoToPC();
            }
        }
        private void labPhone_Click(object sender, EventArgs e)
        {
            // Reloads statistics; completion goes through OnStatisticsLoadCompleted and redraws
            // the storage bars.
            device.Statistics.Load(OnStatisticsLoadCompleted, null);
        }

        private void DeviceInfoPage_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                // Becomes a no-op until the first statistics load has set needRefresh.
                LoadOnStatisticsEx();
            }
        }

        private void lblDeviceVersion_SizeChanged(object sender, EventArgs e)
        {
            // Centres the version label plus the details link inside pnlinfo. With pnlinfo 223
            // wide, the version label 72 wide and the link 42 wide, the version label's left edge
            // is (223-72-42)/2 = 54 by integer division. The link then starts at 54+72+6 = 132.
            lblDeviceVersion.Left = (pnlinfo.Width - lblDeviceVersion.Width - labDetails.Width) / 2;
            labDetails.Left = lblDeviceVersion.Right + 6;
        }
        /// <summary>
        /// 埋点
        /// </summary>
        private void Collect(string sensorsEvent)
        {
            SensorsHelper.TrackerEvent(sensorsEvent, null);
        }
        private void btnClean_ListButtonClick(object sender, EventArgs e)
        {
            // Without a MainForm no page switch happens, but the tracking event below is still
            // sent.
            if (Program.MainForm != null)
            {
                // The flag is set before PageSwitch so that it is already in place when the Photo
                // page is shown.
                TGConfig.IsClearFunction = true;
                Program.MainForm.PageSwitch(PageType.Photo);
            }
            SensorsHelper.TrackerEvent("FoneM_Home_Clean_Similar_Photos");
        }

        private void btniCloud_ListButtonClick(object sender, EventArgs e)
        {
            // Records the click and shows the "coming soon" popup under this button; no transfer
            // is started.
            SensorsHelper.TrackerEvent("FoneM_Home_Click_iCTD");
            ShowInfoPopup(this.btniCloud);
        }

        private void btnMirror_ListButtonClick(object sender, EventArgs e)
        {
            SensorsHelper.TrackerEvent("FoneM_Home_Click_Mirror_Device");
            ShowInfoPopup(this.btnMirror);
        }

        private void btnTransfer_ListButtonClick(object sender, EventArgs e)
        {
            // Unlike btnClean_ListButtonClick, the tracking event here is sent only when MainForm
            // exists.
            if (Program.MainForm != null)
            {
                TGConfig.IsClearFunction = true;
                CollaboratMainForm.sourceTag = "FoneM_Home_Click_WIFI_Transfer";
                Program.MainForm.PageSwitch(PageType.Collaborat);
                SensorsHelper.TrackerEvent("FoneM_Home_Click_WIFI_Transfer");
            }
        }
        /// <summary>
        /// Places the popup Adjust(16) right of the button's left edge and Adjust(10) below its
        /// bottom edge. For btnMirror at (721,269) with height 128, that is x 721+Adjust(16) and y
        /// 397+Adjust(10). The timer is started or restarted, so repeated clicks keep the popup
        /// open for a full 5 seconds after the latest click.
        /// </summary>
        private void ShowInfoPopup(GControl sender)
        {
            plInfoPopup.Visible = true;
            plInfoPopup.Location = new Point(sender.Location.X + Global.Adjust(16), sender.Location.Y + sender.Size.Height + Global.Adjust(10));
            SafeBeginInvoke(() =>
            {
                if (timeInfoPopup == null)
                {
                    timeInfoPopup = new Timer();
                    timeInfoPopup.Interval = 5000;
                    timeInfoPopup.Tick += timeInfoPopup_Tick;
                    timeInfoPopup.Start();
                }
                else
                {
                    timeInfoPopup.Stop();
                    timeInfoPopup.Start();
                }
            });
        }
        private void timeInfoPopup_Tick(object sender, EventArgs e)
        {
            // Hides the popup and stops the timer, so it fires once per popup.
            SafeInvoke(() =>
            {
                plInfoPopup.Visible = false;
                timeInfoPopup.Stop();
            });
        }
        private void OnSwitchConnectPage(object sender, EventArgs e)
        {
            // With no subscribers the event is simply not raised, and the clicked button does
            // nothing more.
            if (SwitchConnectPageEvent != null)
            {
                SwitchConnectPageEvent(sender, e);
            }
        }
        /// <summary>
        /// Raised by the rebuild, media-to-device and photo backup buttons when no device is
        /// available.
        /// </summary>
        public event EventHandler SwitchConnectPageEvent;
        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only on an explicit dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgDeviceConnected = new WUL.Ctrls.GImage();
            this.lblDeviceVersion = new WUL.Ctrls.GLabel();
            this.labDetails = new WUL.Ctrls.GLinkLabel();
            this.lblSdInfo = new WUL.Ctrls.GLabel();
            this.storageControl = new IxtaDor.DeviceInfo.StorageControl();
            this.dtDevices = new IxtaDor.Controls.DeviceTootips();
            this.exStorage = new IxtaDor.DeviceInfo.StorageControl();
            this.labPhoneInfo = new WUL.Ctrls.GLabel();
            this.labPhone = new WUL.Ctrls.GLabel();
            this.labExSd = new WUL.Ctrls.GLabel();
            this.iosStorage = new IxtaDor.DeviceInfo.StorageControl();
            this.btnRebuild = new IxtaDor.Controls.ListButtonControl();
            this.btniTunesToDevice = new IxtaDor.Controls.ListButtonControl();
            this.btnBackUpPhoto = new IxtaDor.Controls.ListButtonControl();
            this.labLInk = new WUL.Ctrls.GLabel();
            this.btnSaveScreen = new WUL.Ctrls.GButton();
            this.btnRefresh = new WUL.Ctrls.GButton();
            this.lblDeviceName = new WUL.Ctrls.GLabel();
            this.pnlinfo = new WUL.Ctrls.GPanel();
            this.InfoPanel = new WUL.Ctrls.GPanel();
            this.deviceImage = new IxtaDor.DeviceInfo.DeviceImageControl();
            this.labNoConnect = new WUL.Ctrls.GLabel();
            this.btnCleanSimilarPhotos = new IxtaDor.Controls.ListButtonControl();
            this.btniCloud = new IxtaDor.Controls.ListButtonControl();
            this.btnMirror = new IxtaDor.Controls.ListButtonControl();
            this.btnCollaborat = new IxtaDor.Controls.ListButtonControl();
            this.plInfoPopup = new WUL.Ctrls.GPanel();
            this.labInfoPopup = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.imgDeviceConnected)).BeginInit();
            this.pnlinfo.SuspendLayout();
            this.InfoPanel.SuspendLayout();
            this.plInfoPopup.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgDeviceConnected
            // 
            this.imgDeviceConnected.Location = new System.Drawing.Point(25, 3);
            this.imgDeviceConnected.Name = "imgDeviceConnected";
            this.imgDeviceConnected.Size = new System.Drawing.Size(250, 426);
            this.imgDeviceConnected.SkinName = "imgIOSConnected";
            // 
            // lblDeviceVersion
            // 
            this.lblDeviceVersion.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblDeviceVersion.AutoEllipsis = true;
            this.lblDeviceVersion.AutoSize = true;
            this.lblDeviceVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(191)))), ((int)(((byte)(200)))));
            this.lblDeviceVersion.Location = new System.Drawing.Point(-145, 6);
            this.lblDeviceVersion.Name = "lblDeviceVersion";
            this.lblDeviceVersion.Size = new System.Drawing.Size(72, 14);
            this.lblDeviceVersion.TabIndex = 1;
            this.lblDeviceVersion.Text = "Android {0}";
            this.lblDeviceVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblDeviceVersion.SizeChanged += new System.EventHandler(this.lblDeviceVersion_SizeChanged);
            // 
            // labDetails
            // 
            this.labDetails.AutoSize = true;
            this.labDetails.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(159)))), ((int)(((byte)(240)))));
            this.labDetails.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(159)))), ((int)(((byte)(240)))));
            this.labDetails.Location = new System.Drawing.Point(145, 6);
            this.labDetails.Name = "labDetails";
            this.labDetails.Size = new System.Drawing.Size(42, 14);
            this.labDetails.TabStop = true;
            this.labDetails.Text = "Details";
            this.labDetails.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.labDetails_LinkClicked);
            // 
            // lblSdInfo
            // 
            this.lblSdInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSdInfo.AutoSize = true;
            this.lblSdInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.lblSdInfo.Location = new System.Drawing.Point(226, 490);
            this.lblSdInfo.Name = "lblSdInfo";
            this.lblSdInfo.Size = new System.Drawing.Size(58, 14);
            this.lblSdInfo.TabIndex = 68;
            this.lblSdInfo.Text = "{0} / {1}";
            this.lblSdInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSdInfo.Visible = false;
            // 
            // storageControl
            // 
            this.storageControl.Font = new System.Drawing.Font("Tahoma", 9F);
            this.storageControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.storageControl.Location = new System.Drawing.Point(26, 473);
            this.storageControl.Name = "storageControl";
            this.storageControl.Size = new System.Drawing.Size(124, 8);
            this.storageControl.TabStop = true;
            this.storageControl.Visible = false;
            // 
            // dtDevices
            // 
            this.dtDevices.BackgroundSkin = "TBToDeviceTootpis";
            this.dtDevices.Location = new System.Drawing.Point(919, 256);
            this.dtDevices.Name = "dtDevices";
            this.dtDevices.OpType = IxtaDor.Controls.OperateType.DeviceToDevice;
            this.dtDevices.Padding = new System.Windows.Forms.Padding(8);
            this.dtDevices.Size = new System.Drawing.Size(208, 127);
            this.dtDevices.TabStop = true;
            this.dtDevices.Visible = false;
            // 
            // exStorage
            // 
            this.exStorage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.exStorage.Font = new System.Drawing.Font("Tahoma", 9F);
            this.exStorage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.exStorage.Location = new System.Drawing.Point(165, 473);
            this.exStorage.Name = "exStorage";
            this.exStorage.Size = new System.Drawing.Size(124, 8);
            this.exStorage.TabIndex = 69;
            this.exStorage.TabStop = true;
            this.exStorage.Visible = false;
            // 
            // labPhoneInfo
            // 
            this.labPhoneInfo.AutoSize = true;
            this.labPhoneInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.labPhoneInfo.Location = new System.Drawing.Point(87, 490);
            this.labPhoneInfo.Name = "labPhoneInfo";
            this.labPhoneInfo.Size = new System.Drawing.Size(54, 14);
            this.labPhoneInfo.TabIndex = 70;
            this.labPhoneInfo.Text = "{0} /{1}";
            this.labPhoneInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labPhoneInfo.Visible = false;
            // 
            // labPhone
            // 
            this.labPhone.AutoSize = true;
            this.labPhone.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.labPhone.Location = new System.Drawing.Point(23, 490);
            this.labPhone.Name = "labPhone";
            this.labPhone.Size = new System.Drawing.Size(42, 14);
            this.labPhone.TabIndex = 71;
            this.labPhone.Text = "Phone";
            this.labPhone.Visible = false;
            this.labPhone.Click += new System.EventHandler(this.labPhone_Click);
            // 
            // labExSd
            // 
            this.labExSd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labExSd.AutoSize = true;
            this.labExSd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.labExSd.Location = new System.Drawing.Point(163, 490);
            this.labExSd.Name = "labExSd";
            this.labExSd.Size = new System.Drawing.Size(50, 14);
            this.labExSd.TabIndex = 72;
            this.labExSd.Text = "SD Card";
            this.labExSd.Visible = false;
            // 
            // iosStorage
            // 
            this.iosStorage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.iosStorage.Font = new System.Drawing.Font("Tahoma", 9F);
            this.iosStorage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.iosStorage.Location = new System.Drawing.Point(26, 473);
            this.iosStorage.Name = "iosStorage";
            this.iosStorage.Size = new System.Drawing.Size(264, 8);
            this.iosStorage.TabIndex = 73;
            this.iosStorage.TabStop = true;
            this.iosStorage.Visible = false;
            // 
            // btnRebuild
            // 
            this.btnRebuild.BackgroundSkin = "ImgListButtonBK";
            this.btnRebuild.ICONSkinName = "btnCopyToiTunes";
            this.btnRebuild.Location = new System.Drawing.Point(362, 269);
            this.btnRebuild.MainTitle = "Rebuild iTunes Library";
            this.btnRebuild.MaximumSize = new System.Drawing.Size(360, 128);
            this.btnRebuild.MinimumSize = new System.Drawing.Size(360, 128);
            this.btnRebuild.Name = "btnRebuild";
            this.btnRebuild.Size = new System.Drawing.Size(360, 128);
            this.btnRebuild.TabStop = true;
            this.btnRebuild.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnRebuild.ListButtonClick += new System.EventHandler(this.btnRebuild_ListButtonClick);
            // 
            // btniTunesToDevice
            // 
            this.btniTunesToDevice.BackgroundSkin = "ImgListButtonBK";
            this.btniTunesToDevice.ICONSkinName = "btnCopytoDevice";
            this.btniTunesToDevice.Location = new System.Drawing.Point(721, 149);
            this.btniTunesToDevice.MainTitle = "Transfer iTunes Media to Device";
            this.btniTunesToDevice.MaximumSize = new System.Drawing.Size(360, 128);
            this.btniTunesToDevice.MinimumSize = new System.Drawing.Size(360, 128);
            this.btniTunesToDevice.Name = "btniTunesToDevice";
            this.btniTunesToDevice.Size = new System.Drawing.Size(360, 128);
            this.btniTunesToDevice.TabIndex = 74;
            this.btniTunesToDevice.TabStop = true;
            this.btniTunesToDevice.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btniTunesToDevice.ListButtonClick += new System.EventHandler(this.btniTunesToDevice_ListButtonClick);
            // 
            // btnBackUpPhoto
            // 
            this.btnBackUpPhoto.BackgroundSkin = "ImgListButtonBK";
            this.btnBackUpPhoto.ICONSkinName = "btnBackupPhotoToPc";
            this.btnBackUpPhoto.Location = new System.Drawing.Point(721, 29);
            this.btnBackUpPhoto.MainTitle = "Backup Photos to PC";
            this.btnBackUpPhoto.MaximumSize = new System.Drawing.Size(360, 128);
            this.btnBackUpPhoto.MinimumSize = new System.Drawing.Size(360, 128);
            this.btnBackUpPhoto.Name = "btnBackUpPhoto";
            this.btnBackUpPhoto.Size = new System.Drawing.Size(360, 128);
            this.btnBackUpPhoto.TabIndex = 75;
            this.btnBackUpPhoto.TabStop = true;
            this.btnBackUpPhoto.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnBackUpPhoto.ListButtonClick += new System.EventHandler(this.btnBackUpPhoto_ListButtonClick);
            // 
            // labLInk
            // 
            this.labLInk.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(220)))), ((int)(((byte)(223)))));
            this.labLInk.Location = new System.Drawing.Point(314, 32);
            this.labLInk.Name = "labLInk";
            this.labLInk.Size = new System.Drawing.Size(1, 484);
            this.labLInk.TabIndex = 76;
            // 
            // btnSaveScreen
            // 
            this.btnSaveScreen.BackgroundSkin = "ButtonEx";
            this.btnSaveScreen.Enabled = false;
            this.btnSaveScreen.GlyphSkin = "ScreenShot";
            this.btnSaveScreen.Location = new System.Drawing.Point(117, 414);
            this.btnSaveScreen.MinimumSize = new System.Drawing.Size(32, 28);
            this.btnSaveScreen.Name = "btnSaveScreen";
            this.btnSaveScreen.ShadowColor = System.Drawing.Color.Empty;
            this.btnSaveScreen.Size = new System.Drawing.Size(32, 28);
            this.btnSaveScreen.TabIndex = 10;
            this.btnSaveScreen.ToolTip = "Save Snapshot";
            this.btnSaveScreen.Visible = false;
            this.btnSaveScreen.Click += new System.EventHandler(this.btnSaveScreen_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackgroundSkin = "ButtonEx";
            this.btnRefresh.GlyphSkin = "RefreshScreen";
            this.btnRefresh.Location = new System.Drawing.Point(152, 414);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.ShadowColor = System.Drawing.Color.Empty;
            this.btnRefresh.Size = new System.Drawing.Size(32, 28);
            this.btnRefresh.TabIndex = 11;
            this.btnRefresh.ToolTip = "Refresh screen";
            this.btnRefresh.Visible = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDeviceName.AutoHeight = true;
            this.lblDeviceName.AutoSize = true;
            this.lblDeviceName.Font = new System.Drawing.Font("Tahoma", 11.5F);
            this.lblDeviceName.Location = new System.Drawing.Point(31, 388);
            this.lblDeviceName.MaximumSize = new System.Drawing.Size(238, 0);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(238, 19);
            this.lblDeviceName.TabIndex = 12;
            this.lblDeviceName.Text = "Name";
            this.lblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDeviceName.WordWrap = false;
            // 
            // pnlinfo
            // 
            this.pnlinfo.GControls.Add(this.lblDeviceVersion);
            this.pnlinfo.GControls.Add(this.labDetails);
            this.pnlinfo.Location = new System.Drawing.Point(38, 411);
            this.pnlinfo.Name = "pnlinfo";
            this.pnlinfo.Size = new System.Drawing.Size(223, 25);
            // 
            // InfoPanel
            // 
            this.InfoPanel.BackColor = System.Drawing.Color.Transparent;
            this.InfoPanel.GControls.Add(this.btnSaveScreen);
            this.InfoPanel.GControls.Add(this.btnRefresh);
            this.InfoPanel.GControls.Add(this.deviceImage);
            this.InfoPanel.GControls.Add(this.imgDeviceConnected);
            this.InfoPanel.GControls.Add(this.lblDeviceName);
            this.InfoPanel.GControls.Add(this.pnlinfo);
            this.InfoPanel.GControls.Add(this.labNoConnect);
            this.InfoPanel.Location = new System.Drawing.Point(7, 10);
            this.InfoPanel.Name = "InfoPanel";
            this.InfoPanel.Size = new System.Drawing.Size(300, 448);
            this.InfoPanel.TabIndex = 64;
            // 
            // deviceImage
            // 
            this.deviceImage.AutoSize = true;
            this.deviceImage.Device = null;
            this.deviceImage.Font = new System.Drawing.Font("Tahoma", 9F);
            this.deviceImage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.deviceImage.Location = new System.Drawing.Point(38, 40);
            this.deviceImage.Name = "deviceImage";
            this.deviceImage.Size = new System.Drawing.Size(228, 333);
            this.deviceImage.SyncVersion = 0;
            this.deviceImage.TabStop = true;
            this.deviceImage.Visible = false;
            // 
            // labNoConnect
            // 
            this.labNoConnect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labNoConnect.AutoHeight = true;
            this.labNoConnect.AutoSize = true;
            this.labNoConnect.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labNoConnect.Location = new System.Drawing.Point(21, 396);
            this.labNoConnect.MaximumSize = new System.Drawing.Size(258, 0);
            this.labNoConnect.Name = "labNoConnect";
            this.labNoConnect.Size = new System.Drawing.Size(258, 28);
            this.labNoConnect.TabIndex = 13;
            this.labNoConnect.Text = "Connect a device with USB cable, or connect the phone to the same WiFi with your " +
    "PC";
            this.labNoConnect.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // btnCleanSimilarPhotos
            // 
            this.btnCleanSimilarPhotos.BackgroundSkin = "ImgListButtonBK";
            this.btnCleanSimilarPhotos.ICONSkinName = "btnCleanDevice";
            this.btnCleanSimilarPhotos.Location = new System.Drawing.Point(362, 149);
            this.btnCleanSimilarPhotos.MainTitle = "Clean similar photos";
            this.btnCleanSimilarPhotos.MaximumSize = new System.Drawing.Size(360, 128);
            this.btnCleanSimilarPhotos.MinimumSize = new System.Drawing.Size(360, 128);
            this.btnCleanSimilarPhotos.Name = "btnCleanSimilarPhotos";
            this.btnCleanSimilarPhotos.Size = new System.Drawing.Size(360, 128);
            this.btnCleanSimilarPhotos.TabIndex = 77;
            this.btnCleanSimilarPhotos.TabStop = true;
            this.btnCleanSimilarPhotos.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnCleanSimilarPhotos.ListButtonClick += new System.EventHandler(this.btnClean_ListButtonClick);
            // 
            // btniCloud
            // 
            this.btniCloud.BackgroundSkin = "ImgListButtonBK";
            this.btniCloud.ICONSkinName = "btniCloudtoDevice";
            this.btniCloud.Location = new System.Drawing.Point(362, 389);
            this.btniCloud.MainTitle = "Transfer iCloud Media to Device";
            this.btniCloud.MaximumSize = new System.Drawing.Size(360, 128);
            this.btniCloud.MinimumSize = new System.Drawing.Size(360, 128);
            this.btniCloud.Name = "btniCloud";
            this.btniCloud.Size = new System.Drawing.Size(360, 128);
            this.btniCloud.TabIndex = 78;
            this.btniCloud.TabStop = true;
            this.btniCloud.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btniCloud.ListButtonClick += new System.EventHandler(this.btniCloud_ListButtonClick);
            // 
            // btnMirror
            // 
            this.btnMirror.BackgroundSkin = "ImgListButtonBK";
            this.btnMirror.ICONSkinName = "btnMirrorGo";
            this.btnMirror.Location = new System.Drawing.Point(721, 269);
            this.btnMirror.MainTitle = "Mirror Device Screen to PC";
            this.btnMirror.MaximumSize = new System.Drawing.Size(360, 128);
            this.btnMirror.MinimumSize = new System.Drawing.Size(360, 128);
            this.btnMirror.Name = "btnMirror";
            this.btnMirror.Size = new System.Drawing.Size(360, 128);
            this.btnMirror.TabIndex = 79;
            this.btnMirror.TabStop = true;
            this.btnMirror.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnMirror.ListButtonClick += new System.EventHandler(this.btnMirror_ListButtonClick);
            // 
            // btnCollaborat
            // 
            this.btnCollaborat.BackgroundSkin = "ImgListButtonBK";
            this.btnCollaborat.ICONSkinName = "imgTransferListBtn";
            this.btnCollaborat.Location = new System.Drawing.Point(362, 29);
            this.btnCollaborat.MainTitle = "Wirelessly Transfer Files to Device";
            this.btnCollaborat.MaximumSize = new System.Drawing.Size(360, 128);
            this.btnCollaborat.MinimumSize = new System.Drawing.Size(360, 128);
            this.btnCollaborat.Name = "btnCollaborat";
            this.btnCollaborat.Size = new System.Drawing.Size(360, 128);
            this.btnCollaborat.TabIndex = 80;
            this.btnCollaborat.TabStop = true;
            this.btnCollaborat.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnCollaborat.ListButtonClick += new System.EventHandler(this.btnTransfer_ListButtonClick);
            // 
            // plInfoPopup
            // 
            this.plInfoPopup.BackgroundSkin = "InfoPopupForm";
            this.plInfoPopup.GControls.Add(this.labInfoPopup);
            this.plInfoPopup.Location = new System.Drawing.Point(741, 414);
            this.plInfoPopup.Name = "plInfoPopup";
            this.plInfoPopup.Size = new System.Drawing.Size(329, 80);
            this.plInfoPopup.Visible = false;
            // 
            // labInfoPopup
            // 
            this.labInfoPopup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labInfoPopup.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.labInfoPopup.Location = new System.Drawing.Point(0, 0);
            this.labInfoPopup.Name = "labInfoPopup";
            this.labInfoPopup.Padding = new System.Windows.Forms.Padding(10);
            this.labInfoPopup.Size = new System.Drawing.Size(329, 80);
            this.labInfoPopup.Text = "New features coming soon!";
            this.labInfoPopup.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DeviceInfoPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.iosStorage);
            this.GControls.Add(this.InfoPanel);
            this.GControls.Add(this.lblSdInfo);
            this.GControls.Add(this.dtDevices);
            this.GControls.Add(this.storageControl);
            this.GControls.Add(this.exStorage);
            this.GControls.Add(this.labPhoneInfo);
            this.GControls.Add(this.labPhone);
            this.GControls.Add(this.labExSd);
            this.GControls.Add(this.btnRebuild);
            this.GControls.Add(this.btniTunesToDevice);
            this.GControls.Add(this.btnBackUpPhoto);
            this.GControls.Add(this.labLInk);
            this.GControls.Add(this.btnCleanSimilarPhotos);
            this.GControls.Add(this.btniCloud);
            this.GControls.Add(this.btnMirror);
            this.GControls.Add(this.btnCollaborat);
            this.GControls.Add(this.plInfoPopup);
            this.Name = "DeviceInfoPage";
            this.Size = new System.Drawing.Size(1130, 543);
            this.VisibleChanged += new System.EventHandler(this.DeviceInfoPage_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.imgDeviceConnected)).EndInit();
            this.pnlinfo.ResumeLayout(false);
            this.pnlinfo.PerformLayout();
            this.InfoPanel.ResumeLayout(false);
            this.InfoPanel.PerformLayout();
            this.plInfoPopup.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GImage imgDeviceConnected;
        private GLabel lblDeviceVersion;
        private GLinkLabel labDetails;
        private GLabel lblSdInfo;
        /// <summary>
        /// Internal-storage bar, used only when an Android device has an external card.
        /// </summary>
        private StorageControl storageControl;
        private DeviceTootips dtDevices;
        /// <summary>
        /// External-card bar, paired with lblSdInfo.
        /// </summary>
        private StorageControl exStorage;
        private GLabel labPhoneInfo;
        private GLabel labPhone;
        private GLabel labExSd;
        /// <summary>
        /// Full-width single bar, used for iOS and for Android without an external card.
        /// </summary>
        private StorageControl iosStorage;
        private ListButtonControl btnRebuild;
        private ListButtonControl btniTunesToDevice;
        private ListButtonControl btnBackUpPhoto;
        private GLabel labLInk;
        private GButton btnSaveScreen;
        private GButton btnRefresh;
        private GLabel lblDeviceName;
        private GPanel pnlinfo;
        private GPanel InfoPanel;
        private DeviceImageControl deviceImage;
        private ListButtonControl btnCleanSimilarPhotos;
        private ListButtonControl btniCloud;
        private ListButtonControl btnMirror;
        private ListButtonControl btnCollaborat;
        private GLabel labNoConnect;
        private GPanel plInfoPopup;
        private GLabel labInfoPopup;
    }
}
