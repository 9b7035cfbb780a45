/*
 * Shows a connected device's name, OS version, picture and storage usage, and offers buttons that
 * start music, podcast, TV and photo transfers. LoadDataFromDevice stores the device and starts
 * two asynchronous loads, one for device info and one for statistics. Their completion callbacks
 * go through SafeInvoke to draw the device image and the storage bars. Photo backup gathers the
 * supported photos, caps their number with RegisterHelper.TryOperation, asks for a folder and runs
 * an ExportToPcTask. Its progress appears in a TransferProgressControl overlay that is created
 * once and laid over the owner control. The needRefresh flag makes the visibility-driven storage
 * refresh wait until the first statistics load has finished.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.UI.Main;
using Syromex.Common.Register;
using WUL.Ctrls;
using WUL.Localization;

using IxtaDor.Controls;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.DeviceRes.Photo;
using IxtaDor.ToolBox;

namespace IxtaDor.DeviceInfo
{
    public class DeviceInfoPageForNoiTunes : BasePage
    {
        /// <summary>
        /// Control that the progress overlay is parented to and sized to cover, so the overlay
        /// hides the owner's whole surface and not only this page.
        /// </summary>
        GUserControl owner;
        /// <summary>
        /// Created on the first ShowTransferProgressWindow(true) and reused after that, so it is
        /// null until then; every handler below checks for null before touching it.
        /// </summary>
        protected TransferProgressControl transferingMask;
        /// <summary>
        /// Stays false until LoadOnStatistics has run once. LoadOnStatisticsEx returns early while
        /// it is false, so showing the page before statistics arrive draws nothing.
        /// </summary>
        private bool needRefresh;

        /// <summary>
        /// The DeviceManager events are static; their handlers only hide the device picker. The
        /// skin choice here only takes effect if the base page already holds a device; otherwise
        /// the designer default "imgIOSConnected" remains.
        /// </summary>
        public DeviceInfoPageForNoiTunes(GUserControl owner)
        {
            this.owner = owner;
            DeviceManager.DeviceRemoved += DeviceManager_DeviceRemoved;
            DeviceManager.DeviceInserted += DeviceManager_DeviceInserted;
            InitializeComponent();            
            labDetails.ForeColor = labDetails.LinkColor = Global.FontForeColor;
            if (device != null) {
                if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    imgDeviceConnected.SkinName = "imgAndroidConnected";
                }
                else
                {
                    imgDeviceConnected.SkinName = "imgIOSConnected";
                }
            }
        }

        /// <summary>
        /// Hides the device-to-device picker whenever a device is inserted; SafeInvoke runs the
        /// hide through the page's invoke helper.
        /// </summary>
        void DeviceManager_DeviceInserted(IMobileDevice connection)
        {
            SafeInvoke(() => this.dtDevices.Hide());
        }

        /// <summary>
        /// Hides the picker on device removal as well, for the same reason as on insertion.
        /// </summary>
        void DeviceManager_DeviceRemoved(IMobileDevice connection)
        {
            SafeInvoke(() => this.dtDevices.Hide());
        }

        /// <summary>
        /// A null device leaves the page unchanged. Device info and statistics load asynchronously,
        /// and their results arrive in OnDeviceInfoLoadCompleted and OnStatisticsLoadCompleted, not
        /// before this method returns.
        /// </summary>
        public void LoadDataFromDevice(IMobileDevice device)
        {
            if (device == null)
                return;

            this.device = device;
            // Screenshot save and refresh are offered only for Android devices. Save stays
            // disabled until deviceImage reports ScreenShotCompleted.
            this.btnSaveScreen.Visible = this.btnRefresh.Visible = device.DeviceInfo.OSPlatform == MobilePlatformID.Android;
            this.btnSaveScreen.Enabled = false;
            this.lblDeviceName.Text = this.device.DeviceInfo.DisplayName;
            this.lblDeviceVersion.Text = string.Format("{0} {1}", this.device.DeviceInfo.OSPlatform, this.device.DeviceInfo.OSVersion);
            this.deviceImage.ScreenShotCompleted += new MethodInvoker(deviceImage_ScreenShotCompleted);

            this.device.DeviceInfo.Load(OnDeviceInfoLoadCompleted);
            this.device.Statistics.Load(OnStatisticsLoadCompleted);

            // Hides photo backup unless the Photo bit is set in the capability flags. Nothing here
            // makes the button visible again for a later device.
            if ((device.Capacitabilities & MobileCapacitabilities.Photo) != MobileCapacitabilities.Photo)
            {
                btnBackUpPhoto.Visible = false;
            }
        }

        public void ResetUI()
        {
            deviceImage.LoadDefaultPhoneImage(this.Device);
        }

        /// <summary>
        /// Re-enables both buttons after btnRefresh_Click disabled them, so only one screenshot
        /// refresh can be pending from this page.
        /// </summary>
        void deviceImage_ScreenShotCompleted()
        {
            btnSaveScreen.Enabled = btnRefresh.Enabled = true;
        }

        private void OnDeviceInfoLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(LoadDeviceInfo));
        }

        /// <summary>
        /// Draws the real device image only once the info sync has reached Completed; any other
        /// state leaves the current image in place.
        /// </summary>
        private void LoadDeviceInfo()
        {
            IDeviceInfo deviceInfo = this.device.DeviceInfo;
            if (deviceInfo == null)
                return;

            if (deviceInfo.SyncState == SyncState.Completed)
            {
                this.deviceImage.LoadDeviceImage(device);
            }
        }

        /// <summary>
        /// Loads the default phone image first, then the device's own image over it. The default
        /// image is loaded even when device is null; only the skin choice is skipped.
        /// </summary>
        public void LoadDeviceImage(IMobileDevice device)
        {
            if (device != null)
            {
                if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    imgDeviceConnected.SkinName = "imgAndroidConnected";
                }
                else
                {
                    imgDeviceConnected.SkinName = "imgIOSConnected";
                }
            }
            deviceImage.LoadDefaultPhoneImage(device);
            this.deviceImage.LoadDeviceImage(device);
        }

        private void OnStatisticsLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(LoadOnStatistics));
        }

        /// <summary>
        /// Chooses one of three storage layouts. iPhoneOS and Rim use the single wide iosStorage
        /// bar. Other platforms with an external card whose Total is above 0 get a phone bar plus
        /// an SD bar. Anything else gets the single bar, for example an Android phone whose card
        /// reports Total 0.
        /// </summary>
        private void LoadOnStatistics()
        {
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iPhoneOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Rim)
            {
                iosStorage.Visible = true;
                this.labPhone.Visible = true;
                iosStorage.LoadStorageInfo(device, lblSdInfo);
            }
            else
            {
                // The null check must come first, because Total is read from ExternalCard.
                if (device.StorageInfos.ExternalCard != null && device.StorageInfos.ExternalCard.Total > 0)
                {
                    this.labPhone.Visible = this.labExSd.Visible = storageControl.Visible = true;
                    storageControl.LoadStorageInfo(device, labPhoneInfo);

                    exStorage.Visible = true;
                    exStorage.LoadStorageInfo(device, lblSdInfo, true);
                }
                else
                {
                    this.labPhone.Visible = iosStorage.Visible = true;
                    iosStorage.LoadStorageInfo(device, lblSdInfo);
                }
            }

            // Set last, after device has been dereferenced above, so LoadOnStatisticsEx can rely
            // on device being non-null once this flag is true.
            needRefresh = true;
        }


        /// <summary>
        /// Redraws the same layout as LoadOnStatistics from the already loaded StorageInfos without
        /// reloading statistics. The only difference is the extra trailing true passed to each
        /// LoadStorageInfo call.
        /// </summary>
        private void LoadOnStatisticsEx()
        {
            if (!needRefresh)
            {
                return;
            }
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iPhoneOS || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Rim)
            {
                iosStorage.Visible = true;
                this.labPhone.Visible = true;
                iosStorage.LoadStorageInfo(device, lblSdInfo,false,true);
            }
            else
            {
                if (device.StorageInfos.ExternalCard != null && device.StorageInfos.ExternalCard.Total > 0)
                {
                    this.labPhone.Visible = this.labExSd.Visible = storageControl.Visible = true;
                    storageControl.LoadStorageInfo(device, labPhoneInfo, false, true);

                    exStorage.Visible = true;
                    exStorage.LoadStorageInfo(device, lblSdInfo, true, true);
                }
                else
                {
                    this.labPhone.Visible = iosStorage.Visible = true;
                    iosStorage.LoadStorageInfo(device, lblSdInfo, false, true);
                }
            }
        }

        private void btnSaveScreen_Click(object sender, EventArgs e)
        {
            deviceImage.SaveDeviceScreenShot();
        }

        /// <summary>
        /// Disables both buttons until deviceImage_ScreenShotCompleted enables them again.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            btnSaveScreen.Enabled = btnRefresh.Enabled = false;
            deviceImage.RefreshDeviceScreenShot();
        }

        private void labDetails_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            DeviceDetailForm.ShowDeviceDetail(this.FindForm(), this.device, deviceImage);
        }

        /// <summary>
        /// Aborts if the photo loading dialog returns false. It then keeps only photos whose path
        /// matches the manager's supported extensions. TryOperation returns the allowed count in
        /// backupLimitedCount, and the first that many photos in folder order are exported.
        /// Example: 120 photos with a limit of 50 exports the first 50; a limit of 200 exports all
        /// 120.
        /// </summary>
        private void ExportPhotoToPC()
        {
            if (!PhotoLoadForm.ShowPhotoLoad(this, device))
            {
                return;
            }

            List<IPhoto> list = new List<IPhoto>();
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                foreach (IPhoto photo in folder.Items)
                {
                    if ( Global.IsSupportFile(device.PhotoManager.SupportFileExtensions,photo.Path ))
                        list.Add(photo);
                }
            }

            if (list.Count == 0)
            {
                // Pauses the UI thread for half a second before the no-photos message appears.
                Thread.Sleep(500);
                MsgBox.Show(ML.GetText("INF_NoPhotoFoundInDevice", "no photos found on your device!"));
                return;
            }

            Trace.WriteLine(".........backup photos count: " + list.Count);

            int backupLimitedCount = 0;
            // A false result ends the backup without a folder prompt; the check runs against the
            // "Photo" key with the device's platform and the export type.
            if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Photo"), list.Count, out backupLimitedCount, this, device.Connection.DeviceInfo.OSPlatform, "Photos_NoiTunesToPC", TransferLimitedType.Export2PC))
            {
                return;
            }

            List<IPhoto> selectedList = new List<IPhoto>();
            int itemIndex = 0;
            foreach (IPhoto item in list)
            {
                if (itemIndex >= backupLimitedCount)
                {
                    break;
                }
                selectedList.Add(item);
                itemIndex++;
            }
            ExportToPC(selectedList);
        }

        /// <summary>
        /// The folder dialog opens at the last export directory. Cancel or a folder failing the
        /// access check stops the export, and an accepted folder is saved as the new default before
        /// the transfer starts.
        /// </summary>
        private void ExportToPC(List<IPhoto> items)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                if(!Global.IsDicAccessControl(dlg.SelectedPath))
                {
                    MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions","No access permissions"));
                    return;
                }
                string dest = dlg.SelectedPath;
                TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = dest;
                DoExportToPC(dest, items);
            }
        }

        /// <summary>
        /// ShowTransferProgressWindow has to run first, because it creates the overlay on first
        /// use. The task then receives that overlay as TransferControl and as its displayed task.
        /// </summary>
        private void DoExportToPC(string destPath, List<IPhoto> items)
        {
            this.ShowTransferProgressWindow(true, false);
            ExportToPcTask task = new ExportToPcTask(device, items, destPath, PhotoExportType.Backup);
            task.TransferControl = this.transferingMask;
            task.StatusTextChangedEvent += transferingMask_TransferContentChanged;

            transferingMask_AsscionTask(task);
        }

        /// <summary>
        /// The picker raises this event with the chosen target device as sender; any other sender
        /// is ignored.
        /// </summary>
        private void dtDevices_ItemClicked(object sender, EventArgs e)
        {
            IMobileDevice destDevice = sender as IMobileDevice;
            if (destDevice == null)
                return;
            CopyMusicToOtherDevice(destDevice);
        }

        /// <summary>
        /// The overlay is shown before the task is attached, so transferingMask exists when
        /// transferingMask_AsscionTask assigns it. MediaCategoryType.Unknown is passed as the
        /// category.
        /// </summary>
        private void CopyMusicToOtherDevice(IMobileDevice destDevice)
        {
            ExportToOtherDeviceTask task = new ExportToOtherDeviceTask(this, device, destDevice, MediaCategoryType.Unknown);
            ShowTransferProgressWindow(true, false);
            transferingMask_AsscionTask(task);
            task.StatusTextChangedEventHandler += transferingMask_TransferContentChanged;
        }

        /// <summary>
        /// Does nothing while the page is hidden or being disposed. hideButtons only matters when
        /// the overlay is first built, and later calls reuse that instance. Every show resets
        /// progress to 0 and brings the overlay above the owner's other children; hiding keeps the
        /// instance for reuse.
        /// </summary>
        public void ShowTransferProgressWindow(bool visible, bool hideButtons = false)
        {
            if (!this.Visible || this.Disposing || this.IsDisposed) return;

            if (visible)
            {
                if (this.transferingMask == null)
                {
                    this.transferingMask = new TransferProgressControl(hideButtons);
                    this.transferingMask.CancelEventHandler += transferingMask_CancelEventHandler;
                    this.transferingMask.Parent = this.owner;
                    this.transferingMask.SetBounds(0, 0, this.owner.Width, this.owner.Height);
                }
                this.transferingMask.ProgressPercentage = 0;
                this.transferingMask.Show();
                this.transferingMask.BringToFront();
            }
            else
            {
                if (this.transferingMask != null)
                    this.transferingMask.Hide();
            }
        }

        /// <summary>
        /// The overlay is hidden only once the control reports IsCanceled.
        /// </summary>
        void transferingMask_CancelEventHandler(object sender, EventArgs e)
        {
            if (this.transferingMask.IsCanceled)
            {
                this.ShowTransferProgressWindow(false, false);
            }
        }

        /// <summary>
        /// Progress can be reported from outside the UI thread, so it is forwarded through
        /// SafeInvoke before the overlay is updated.
        /// </summary>
        public void  transferingMask_TransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(
                new ProgressChangedEventHandler(OnTransferProgressChanged),
                sender, e);
        }

        private void OnTransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.transferingMask != null)
            {
                this.transferingMask.ProgressPercentage = e.ProgressPercentage;
            }
        }
      
        /// <summary>
        /// Status text from tasks is marshalled the same way; it is dropped if no overlay exists.
        /// </summary>
        public void transferingMask_TransferContentChanged(string content)
        {
            SafeInvoke(new MethodInvoker(() =>
                {
                    if (this.transferingMask != null)
                        this.transferingMask.ProgressInfo = content;
                }));
        }

        /// <summary>
        /// A null task is ignored. The task is attached only when the overlay has already been
        /// created.
        /// </summary>
        public void transferingMask_AsscionTask(IAsyncTask task)
        {
            if (task == null)
                return;
            if (this.transferingMask != null)
                this.transferingMask.Task = task;
        }

        /// <summary>
        /// Rebuilds the button titles from a localized template. For example, "Transfer {0} between
        /// Device and PC" gets the music library's display name in place of {0}.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);

            this.labExSd.Text = ML.GetText("INF_SD_Place", "SD Card");

            string opTitle = ML.GetText("INF_BtnTransferPCAndDevice", "Transfer {0} between Device and PC");
            this.btnTransferMusic.MainTitle = string.Format(opTitle, LibraryMgrHelper.libraryName(LibraryType.music));
            this.btnTransferPoadcasts.MainTitle = string.Format(opTitle, LibraryMgrHelper.libraryName(LibraryType.podcast));
            this.btnTransferTV.MainTitle = string.Format(opTitle, LibraryMgrHelper.libraryName(LibraryType.movie));
            this.btnBackUpPhoto.MainTitle = ML.GetText("INF_BtnBackupPhotoToPC", "Backup Photos to Mac");
        }

        private void btnTransferMusicClickHandle(object sender, EventArgs e)
        {
            transfer(LibraryType.music);
        }

        /// <summary>
        /// Only this transfer checks that some device is connected; music and TV rely on the online
        /// check inside transfer.
        /// </summary>
        private void btnTransferPodcastsClickHandle(object sender, EventArgs e)
        {
            if(DeviceManager.Devices.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_NoDeviceDetected", "No device detected."));
                return;
            }
            transfer(LibraryType.podcast);
        }

        /// <summary>
        /// Checks that the current device is online before it records the "Do_Transfer" analytics
        /// event. Any exception from the export is written to the trace and swallowed, so a failed
        /// backup does not escape the click handler.
        /// </summary>
        private void btnTransferPhotoClickHandle(object sender, EventArgs e)
        {
            try
            {
                if (device == null || device.Connection == null || !device.Connection.IsOnline)
                {
                    Trace.WriteLine("<TG_Copy2iTunesForm> device is null or disonline....");
                    Program.MainForm.CheckCurrDeviceIsOnline();
                    return;
                }

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("Transfer_HomeEntrance", "PhototoPC");
                GACollectHelper.CollectDataByThread("Do_Transfer", dic);

                ExportPhotoToPC();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Export Photo Exception: " + ex.Message);
            }
        }

        private void btnTransferTVClickHandle(object sender, EventArgs e)
        {
            Trace.WriteLine("Transfer TV");
            transfer(LibraryType.movie);
        }

        /// <summary>
        /// Clicking the Phone label reloads statistics; the result is redrawn through
        /// OnStatisticsLoadCompleted like the first load.
        /// </summary>
        private void labPhone_Click(object sender, EventArgs e)
        {
            device.Statistics.Load(OnStatisticsLoadCompleted);
        }

        /// <summary>
        /// Each time the page becomes visible, the storage bars are redrawn, once the first
        /// statistics load has set needRefresh.
        /// </summary>
        private void DeviceInfoPage_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
                this.LoadOnStatisticsEx();
        }

        /// <summary>
        /// Centres the version label and Details link as a pair in pnlinfo. Example: pnlinfo width
        /// 223, version 72, details 42 gives Left = (223 - 72 - 42) / 2 = 54, and the link is
        /// placed 6 px after the label at 132.
        /// </summary>
        private void lblDeviceVersion_SizeChanged(object sender, EventArgs e)
        {
            lblDeviceVersion.Left = (pnlinfo.Width - lblDeviceVersion.Width - labDetails.Width) / 2;
            this.labDetails.Left = this.lblDeviceVersion.Right + 6;
        }

        /// <summary>
        /// The library type is set statically before loading, so the form opened afterwards works
        /// on that library. Music loads through iTunesLibraryHelper and every other type through
        /// LibraryMgrHelper.
        /// </summary>
        private void transfer(LibraryType type)
        {
            if (device == null || device.Connection == null || !device.Connection.IsOnline)
            {
                Trace.WriteLine("<TG_Copy2iTunesForm> device is null or disonline....");
                Program.MainForm.CheckCurrDeviceIsOnline();
                return;
            }

            LibraryMgrHelper.libraryType = type;
            if (type == LibraryType.music)
                iTunesLibraryHelper.LoadLibrary();
            else 
                LibraryMgrHelper.loadCurrentLibrary();

            TransferiTunesToDeviceForm.ShowiTunes2DeviceForm(device);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.InfoPanel = new GPanel();
            this.btnSaveScreen = new GButton();
            this.btnRefresh = new GButton();
            this.lblDeviceName = new GLabel();
            this.deviceImage = new IxtaDor.DeviceInfo.DeviceImageControl();
            this.imgDeviceConnected = new GImage();
            this.pnlinfo = new GPanel();
            this.lblDeviceVersion = new GLabel();
            this.labDetails = new GLinkLabel();
            this.lblSdInfo = new GLabel();
            this.storageControl = new StorageControl();
            this.dtDevices = new IxtaDor.Controls.DeviceTootips();
            this.exStorage = new StorageControl();
            this.labPhoneInfo = new GLabel();
            this.labPhone = new GLabel();
            this.labExSd = new GLabel();
            this.iosStorage = new StorageControl();
            this.btnTransferMusic = new IxtaDor.Controls.ListButtonControl();
            this.btnTransferPoadcasts = new IxtaDor.Controls.ListButtonControl();
            this.btnBackUpPhoto = new IxtaDor.Controls.ListButtonControl();
            this.gLabel3 = new GLabel();
            this.btnTransferTV = new IxtaDor.Controls.ListButtonControl();
            this.InfoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgDeviceConnected)).BeginInit();
            this.pnlinfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // InfoPanel
            // 
            this.InfoPanel.BackColor = System.Drawing.Color.Transparent;
            this.InfoPanel.GControls.Add(this.btnSaveScreen);
            this.InfoPanel.GControls.Add(this.btnRefresh);
            this.InfoPanel.GControls.Add(this.lblDeviceName);
            this.InfoPanel.GControls.Add(this.deviceImage);
            this.InfoPanel.GControls.Add(this.imgDeviceConnected);
            this.InfoPanel.GControls.Add(this.pnlinfo);
            this.InfoPanel.Location = new System.Drawing.Point(48, 19);
            this.InfoPanel.Name = "InfoPanel";
            this.InfoPanel.Size = new System.Drawing.Size(300, 476);
            this.InfoPanel.TabIndex = 64;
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
            this.lblDeviceName.AutoEllipsis = true;
            this.lblDeviceName.AutoHeight = true;
            this.lblDeviceName.Font = new System.Drawing.Font("Tahoma", 11.5F);
            this.lblDeviceName.Location = new System.Drawing.Point(3, 8);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(294, 19);
            this.lblDeviceName.TabIndex = 12;
            this.lblDeviceName.Text = "Name";
            this.lblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDeviceName.WordWrap = false;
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
            // imgDeviceConnected
            // 
            this.imgDeviceConnected.Location = new System.Drawing.Point(25, 27);
            this.imgDeviceConnected.Name = "imgDeviceConnected";
            this.imgDeviceConnected.Size = new System.Drawing.Size(250, 426);
            this.imgDeviceConnected.SkinName = "imgIOSConnected";
            // 
            // pnlinfo
            // 
            this.pnlinfo.GControls.Add(this.lblDeviceVersion);
            this.pnlinfo.GControls.Add(this.labDetails);
            this.pnlinfo.Location = new System.Drawing.Point(38, 427);
            this.pnlinfo.Name = "pnlinfo";
            this.pnlinfo.Size = new System.Drawing.Size(223, 25);
            // 
            // lblDeviceVersion
            // 
            this.lblDeviceVersion.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblDeviceVersion.AutoEllipsis = true;
            this.lblDeviceVersion.AutoSize = true;
            this.lblDeviceVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(191)))), ((int)(((byte)(200)))));
            this.lblDeviceVersion.Location = new System.Drawing.Point(-87, 6);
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
            this.labDetails.Location = new System.Drawing.Point(150, 6);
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
            this.lblSdInfo.Location = new System.Drawing.Point(896, 464);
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
            this.storageControl.Location = new System.Drawing.Point(496, 453);
            this.storageControl.Name = "storageControl";
            this.storageControl.Size = new System.Drawing.Size(219, 5);
            this.storageControl.TabStop = true;
            this.storageControl.Visible = false;
            // 
            // dtDevices
            // 
            this.dtDevices.BackgroundSkin = "TBToDeviceTootpis";
            this.dtDevices.Location = new System.Drawing.Point(550, 394);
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
            this.exStorage.Location = new System.Drawing.Point(725, 453);
            this.exStorage.Name = "exStorage";
            this.exStorage.Size = new System.Drawing.Size(249, 5);
            this.exStorage.TabIndex = 69;
            this.exStorage.TabStop = true;
            this.exStorage.Visible = false;
            // 
            // labPhoneInfo
            // 
            this.labPhoneInfo.AutoSize = true;
            this.labPhoneInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.labPhoneInfo.Location = new System.Drawing.Point(645, 464);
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
            this.labPhone.Location = new System.Drawing.Point(493, 464);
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
            this.labExSd.Location = new System.Drawing.Point(722, 464);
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
            this.iosStorage.Location = new System.Drawing.Point(496, 453);
            this.iosStorage.Name = "iosStorage";
            this.iosStorage.Size = new System.Drawing.Size(478, 5);
            this.iosStorage.TabIndex = 73;
            this.iosStorage.TabStop = true;
            this.iosStorage.Visible = false;
            // 
            // btnTransferMusic
            // 
            this.btnTransferMusic.BackgroundSkin = "ImgListButtonBK";
            this.btnTransferMusic.ICONSkinName = "btnCopyToiTunes";
            this.btnTransferMusic.Location = new System.Drawing.Point(496, 151);
            this.btnTransferMusic.MainTitle = "Transfer Music between Device and PC";
            this.btnTransferMusic.MinimumSize = new System.Drawing.Size(390, 66);
            this.btnTransferMusic.Name = "btnTransferMusic";
            this.btnTransferMusic.Padding = new System.Windows.Forms.Padding(0, 6, 0, 9);
            this.btnTransferMusic.Size = new System.Drawing.Size(478, 90);
            this.btnTransferMusic.TabStop = true;
            this.btnTransferMusic.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnTransferMusic.ListButtonClick += new System.EventHandler(this.btnTransferMusicClickHandle);
            // 
            // btnTransferPoadcasts
            // 
            this.btnTransferPoadcasts.BackgroundSkin = "ImgListButtonBK";
            this.btnTransferPoadcasts.ICONSkinName = "btnCopytoDevice";
            this.btnTransferPoadcasts.Location = new System.Drawing.Point(496, 247);
            this.btnTransferPoadcasts.MainTitle = "Transfer Podcasts between Device and PC";
            this.btnTransferPoadcasts.MinimumSize = new System.Drawing.Size(390, 66);
            this.btnTransferPoadcasts.Name = "btnTransferPoadcasts";
            this.btnTransferPoadcasts.Padding = new System.Windows.Forms.Padding(0, 6, 0, 9);
            this.btnTransferPoadcasts.Size = new System.Drawing.Size(478, 82);
            this.btnTransferPoadcasts.TabIndex = 74;
            this.btnTransferPoadcasts.TabStop = true;
            this.btnTransferPoadcasts.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnTransferPoadcasts.ListButtonClick += new System.EventHandler(this.btnTransferPodcastsClickHandle);
            // 
            // btnBackUpPhoto
            // 
            this.btnBackUpPhoto.BackgroundSkin = "ImgListButtonBK";
            this.btnBackUpPhoto.ICONSkinName = "btnBackupPhotoToPc";
            this.btnBackUpPhoto.Location = new System.Drawing.Point(496, 46);
            this.btnBackUpPhoto.MainTitle = "Transfer Device Photos to PC";
            this.btnBackUpPhoto.MinimumSize = new System.Drawing.Size(390, 66);
            this.btnBackUpPhoto.Name = "btnBackUpPhoto";
            this.btnBackUpPhoto.Padding = new System.Windows.Forms.Padding(0, 6, 0, 9);
            this.btnBackUpPhoto.Size = new System.Drawing.Size(478, 98);
            this.btnBackUpPhoto.TabIndex = 75;
            this.btnBackUpPhoto.TabStop = true;
            this.btnBackUpPhoto.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnBackUpPhoto.ListButtonClick += new System.EventHandler(this.btnTransferPhotoClickHandle);
            // 
            // gLabel3
            // 
            this.gLabel3.BackColor = System.Drawing.Color.Silver;
            this.gLabel3.Location = new System.Drawing.Point(402, 46);
            this.gLabel3.Name = "gLabel3";
            this.gLabel3.Size = new System.Drawing.Size(1, 443);
            this.gLabel3.TabIndex = 76;
            // 
            // btnTransferTV
            // 
            this.btnTransferTV.BackgroundSkin = "ImgListButtonBK";
            this.btnTransferTV.ICONSkinName = "btnBackupPhotoToPc";
            this.btnTransferTV.Location = new System.Drawing.Point(496, 336);
            this.btnTransferTV.MainTitle = "Transfer TV between Device and PC";
            this.btnTransferTV.MinimumSize = new System.Drawing.Size(390, 66);
            this.btnTransferTV.Name = "btnTransferTV";
            this.btnTransferTV.Padding = new System.Windows.Forms.Padding(0, 6, 0, 9);
            this.btnTransferTV.Size = new System.Drawing.Size(478, 98);
            this.btnTransferTV.TabIndex = 75;
            this.btnTransferTV.TabStop = true;
            this.btnTransferTV.TitleFont = new System.Drawing.Font("Tahoma", 11.5F);
            this.btnTransferTV.ListButtonClick += new System.EventHandler(this.btnTransferTVClickHandle);
            // 
            // DeviceInfoPageForNoiTunes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.InfoPanel);
            this.GControls.Add(this.lblSdInfo);
            this.GControls.Add(this.storageControl);
            this.GControls.Add(this.exStorage);
            this.GControls.Add(this.labPhoneInfo);
            this.GControls.Add(this.labPhone);
            this.GControls.Add(this.labExSd);
            this.GControls.Add(this.iosStorage);
            this.GControls.Add(this.btnTransferMusic);
            this.GControls.Add(this.btnTransferPoadcasts);
            this.GControls.Add(this.btnTransferTV);
            this.GControls.Add(this.btnBackUpPhoto);
            this.GControls.Add(this.gLabel3);
            this.GControls.Add(this.dtDevices);
            this.Name = "DeviceInfoPageForNoiTunes";
            this.Size = new System.Drawing.Size(1130, 543);
            this.VisibleChanged += new System.EventHandler(this.DeviceInfoPage_VisibleChanged);
            this.InfoPanel.ResumeLayout(false);
            this.InfoPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgDeviceConnected)).EndInit();
            this.pnlinfo.ResumeLayout(false);
            this.pnlinfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion

        private GPanel InfoPanel;
        private GButton btnSaveScreen;
        private GLabel lblDeviceVersion;
        private GLinkLabel labDetails;
        private GButton btnRefresh;
        private GLabel lblDeviceName;
        private GLabel lblSdInfo;
        /// <summary>
        /// Shows the device picture or the Android screenshot, and raises ScreenShotCompleted when
        /// a refresh finishes.
        /// </summary>
        private DeviceImageControl deviceImage;
        /// <summary>
        /// Phone storage bar, used only when an external card is present; its text goes to
        /// labPhoneInfo.
        /// </summary>
        private StorageControl storageControl;
        private IxtaDor.Controls.DeviceTootips dtDevices;

        private int[] tops = new int[3];
        /// <summary>
        /// External card bar shown next to storageControl; its text goes to lblSdInfo.
        /// </summary>
        private StorageControl exStorage;

        private GLabel labPhoneInfo;
        private GLabel labPhone;
        private GLabel labExSd;
        /// <summary>
        /// Single full-width storage bar, used for iPhoneOS and Rim and for devices without a
        /// usable external card.
        /// </summary>
        private StorageControl iosStorage;
        private IxtaDor.Controls.ListButtonControl btnTransferMusic;
        private IxtaDor.Controls.ListButtonControl btnTransferPoadcasts;
        private IxtaDor.Controls.ListButtonControl btnBackUpPhoto;
        private GPanel pnlinfo;
        private GLabel gLabel3;
        private GImage imgDeviceConnected;
        private IxtaDor.Controls.ListButtonControl btnTransferTV;
    }
}
