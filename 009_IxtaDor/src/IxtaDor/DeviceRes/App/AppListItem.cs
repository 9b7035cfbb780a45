/*
 * Shows one app as a row in a device app list, for either an app already on a connected Android or
 * iOS device or a local package file queued for install, and runs install, uninstall and export
 * for that app. The install methods start a task through IDeviceAppItemHelper.Install. Progress
 * and completion callbacks pass through SafeInvoke or SafeBeginInvoke before they touch any
 * control. AppState is the shared state: setting it redraws the status label and progress bar, and
 * the uninstall paths branch on its value. Uninstall expects WaitUninstall to run first, as
 * ActionUninstall does. Icons are cached as PNG files per device and loaded lazily on first paint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Localization;
using WUL.Forms;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.IOS;
using ZALRELIN.Common;
using ZALRELIN.UI.Main;
using WUL.Ctrls;
using WUL.Helper;
using System.Drawing.Drawing2D;

namespace IxtaDor.DeviceRes.App
{
    public class AppListItem : GCustomListViewItem
    {
        /// <summary>
        /// Device this row belongs to; every platform check in the row reads its DeviceInfo.
        /// </summary>
        private IMobileDevice curDevice = null;

        /// <summary>
        /// Device-side app record; null for a row built only from a package file until Install
        /// returns one.
        /// </summary>
        private IDeviceAppItem appItem = null;

        /// <summary>
        /// Lifecycle state behind AppState; starts as Normal, so the constructor setting Normal
        /// does not refresh the UI.
        /// </summary>
        private AppStates appState = AppStates.Normal;

        /// <summary>
        /// Raised by OnUninstallSeft, with null event args, just before a removable Android app
        /// starts uninstalling.
        /// </summary>
        public event EventHandler UninstallSeft;

        /// <summary>
        /// Size shown while there is no appItem; AppSize returns this only in that case.
        /// </summary>
        private long appSize = 0;

        /// <summary>
        /// Data size used while there is no appItem; DocumentSize returns this only in that case.
        /// </summary>
        private long documentSize = 0;

        /// <summary>
        /// Time used by InstallTime while there is no appItem.
        /// </summary>
        private DateTime installingTime = DateTime.MinValue;

        /// <summary>
        /// Storage medium requested for the pending install; UpdatePlace uses it while the state is
        /// Installing.
        /// </summary>
        private AppInstallMedia installingMedia = AppInstallMedia.None;

        /// <summary>
        /// Path of the local package to install; empty for rows of apps already on the device.
        /// </summary>
        private string installingSrcFile;

        /// <summary>
        /// Multicast callback invoked with the result of each uninstall path; both uninstall
        /// methods add the caller's handler to it.
        /// </summary>
        public SyncCompletedHandler UninstallCompleted;

        /// <summary>
        /// Caller's install callback, stored by AndroidAppInstall or IOSAppInstall and invoked once
        /// the result is known.
        /// </summary>
        private SyncCompletedHandler installCompleted = null;

        private SyncCompletedHandler moveplaceCompleted = null;

        /// <summary>
        /// Running install task; CancelTasks and SafeOnAndroidInstallComplete clear it.
        /// </summary>
        private IAsyncTask installTask = null;

        /// <summary>
        /// Running uninstall task; a previous one is cancelled before Save replaces it.
        /// </summary>
        private IAsyncTask unInstallTask = null;

        /// <summary>
        /// Pending thumbnail fetch; CancelTasks cancels it and SafeGetAppIconCompleted clears it.
        /// </summary>
        private IAsyncTask loadIconTask = null;

        /// <summary>
        /// Becomes true once a paint finds the icon image shown, so later paints stop calling
        /// LoadAppIcon.
        /// </summary>
        private bool isIconPainted = false;

        /// <summary>
        /// Handler last assigned through BtnExportClick.
        /// </summary>
        private EventHandler handler;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Name column; it also hosts the icon image, which the 80-pixel left padding makes room
        /// for.
        /// </summary>
        private WUL.Ctrls.GCustomListViewSubItem NameItem;

        private WUL.Ctrls.GCustomListViewSubItem SizeItem;

        private WUL.Ctrls.GImage imIcon;

        private WUL.Ctrls.GCustomListViewSubItem DocumentSizeItem;

        /// <summary>
        /// Status column that hosts the progress bar, status label, action buttons and error links,
        /// which overlap at the same spot.
        /// </summary>
        private WUL.Ctrls.GCustomListViewSubItem FeedItem;

        private WUL.Ctrls.GProgressBar pbAddPro;

        private WUL.Ctrls.GLabel lblDoing;

        private WUL.Ctrls.GCustomListViewSubItem CheckItem;

        private WUL.Ctrls.GCheckBox chkSelect;

        /// <summary>
        /// Install-location column; InitItem removes it on non-Android devices.
        /// </summary>
        private WUL.Ctrls.GCustomListViewSubItem PlaceItem;

        private WUL.Ctrls.GButton btnProperty;

        private WUL.Ctrls.GButton btnUninstall;

        private WUL.Ctrls.GButton btnExport;

        private WUL.Ctrls.GLinkLabel lnkFailedRequestRoot;

        private WUL.Ctrls.GCustomListViewSubItem VersionItem;

        private WUL.Ctrls.GLinkLabel lnkErrorText;

        /// <summary>
        /// Reads appItem directly, so it needs a row that already has an app record.
        /// </summary>
        public bool isSystem
        {
            get
            {
                return this.appItem.IsSystem;
            }
        }

        /// <summary>
        /// Assigning a record refreshes every column through InitItem with no source file, then
        /// starts loading its icon.
        /// </summary>
        public IDeviceAppItem AppData
        {
            get
            {
                return this.appItem;
            }
            set
            {
                this.appItem = value;
                this.InitItem("", AppInstallMedia.None);
                this.LoadAppIcon();
            }
        }

        /// <summary>
        /// The setter acts only on a real change, so setting the current state again does not reset
        /// the progress bar to zero.
        /// </summary>
        public AppStates AppState
        {
            get
            {
                return this.appState;
            }

            set
            {
                if (this.appState != value)
                {
                    this.appState = value;
                    this.UpdateItemStatesText();
                }
            }
        }

        /// <summary>
        /// Hides the root-failure link and the status label and shows the text as a clickable error
        /// link; the progress bar's visibility is left as it is.
        /// </summary>
        public string ErrorText
        {
            set
            {

                this.lnkFailedRequestRoot.Visible = false;
                this.lblDoing.Visible = false;
                this.lnkErrorText.Visible = true;
                this.lnkErrorText.Text = value;
            }
        }

        /// <summary>
        /// True shows the root-failure link in place of the progress bar and status label; false
        /// swaps them back.
        /// </summary>
        public bool ShowFailRequestRoot
        {
            set
            {
                this.lnkFailedRequestRoot.Visible = value;
                this.lnkFailedRequestRoot.Text = ML.GetText("INF_Request_Root_Failed", "Request Root Failed!");
                this.pbAddPro.Visible = !value;
                this.lblDoing.Visible = !value;
            }
        }

        /// <summary>
        /// Row for an app already on the device: with no source file the state stays Normal.
        /// </summary>
        public AppListItem(IMobileDevice device, IDeviceAppItem appItem)
            : this(device, string.Empty, appItem, AppInstallMedia.Auto)
        {

        }

        /// <summary>
        /// Row for a local package waiting to install; appItem stays null until an install method
        /// runs.
        /// </summary>
        public AppListItem(IMobileDevice device, string srcFile, AppInstallMedia installMedia)
            : this(device, srcFile, null, installMedia)
        {

        }

        public AppListItem(IMobileDevice device, string srcFile, IDeviceAppItem appItem,
            AppInstallMedia installMedia)
        {
            // Must run first, because every line below uses the controls it creates.
            this.InitializeComponent();

            this.curDevice = device;
            this.installingSrcFile = srcFile;
            this.appItem = appItem;
            this.installingMedia = installMedia;
            // Icon loading is deferred to the first paint of the image control.
            this.imIcon.Paint += imIcon_Paint;

            // Fills the columns before the state is set, from the app record if there is one,
            // otherwise from the package file.
            this.InitItem(srcFile, installMedia);

            // 初始化状态
            if (string.IsNullOrEmpty(srcFile))
            {
                // An empty source file means an existing app; a file path queues the row with
                // WaitInstal, which shows "Waiting..." without a progress bar.
                this.AppState = AppStates.Normal;
            }
            else
            {
                this.AppState = AppStates.WaitInstal;
            }



            // Android apps whose data size is not yet known fetch their full info asynchronously;
            // SyncLoadAllInfoCompleted then copies the size into the DocumentSize column.
            if (appItem != null && appItem.DataSize <= 0 && device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                ((appItem as IAndroidDeviceAppItem)).LoadAllInfo(SyncLoadAllInfoCompleted, null);
            }
            // Placeholder icon by platform; every non-Android device gets the iOS skin, and
            // LoadAppIcon replaces it once an image is available.
            if (curDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android)
            {
                this.imIcon.SkinName = "IOSDefaultAppImg";
            }
            else
            {
                this.imIcon.SkinName = "AndroidDefaultAppImg"; 
            }
            
        }
        /// <summary>
        /// Reapplies the localized tooltips of the two hover buttons after a language switch.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);


            this.btnUninstall.ToolTip = ML.GetText("INF_UnInstallToolTip", "Uninstall");
            this.btnExport.ToolTip = ML.GetText("INF_Export", "Export");
        }


        private void SyncLoadAllInfoCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Moves the size update onto the control's thread before touching the column.
            this.SafeInvoke(new MethodInvoker(StAppListItemSafeGetAppDataSize));
        }

        /// <summary>
        /// Copies the loaded data size into DocumentSize, which shows "--" for zero or less; any
        /// failure is only traced.
        /// </summary>
        private void StAppListItemSafeGetAppDataSize()
        {
            try
            {
                this.DocumentSize = this.appItem.DataSize;
            }
            catch (Exception exp)
            {
                Trace.Write("[SyncLoadAllInfoCompleted] : " + exp);

            }
        }

        #region Icon
        /// <summary>
        /// Retries LoadAppIcon on each paint until an image is shown. LoadAppIcon clears SkinName
        /// exactly when it displays a cached file, and that is the signal that stops the retries.
        /// </summary>
        private void imIcon_Paint(object sender, SkinPaintEventArgs e)
        {
            if (!isIconPainted)
            {
                this.LoadAppIcon();
                if (string.IsNullOrEmpty(this.imIcon.SkinName))
                {
                    isIconPainted = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns false with isUpdating false and resets the state to Normal when the package file
        /// is gone. Otherwise it marks the row Installing, receives the app record and task from
        /// Install, wires progress and completion, and reports whether a record came back.
        /// </summary>
        public bool AndroidAppInstall(SyncCompletedHandler installCompleted, out bool isUpdating)
        {
            this.installCompleted = installCompleted;

            if (!File.Exists(this.installingSrcFile))
            {
                this.AppState = AppStates.Normal;

                isUpdating = false;
                return false;
            }
            else
            {
                this.AppState = AppStates.Installing;

                // Install returns the target app record and hands out the task through
                // installTask; completion goes to OnAndroidInstallComplete.
                this.appItem = IDeviceAppItemHelper.Install(this.curDevice.AppManager.Applications,
                this.installingSrcFile, null, installingMedia, false, this.OnAndroidInstallComplete,
                null, out installTask);
            }

            if (installTask != null)
            {
                this.installTask.ProgressChanged += this.OnInstallProgressChanged;
                this.installTask.Completed += this.installTask_Completed;

                // An Android AppInstallTask is started explicitly here after its events are
                // attached, so no early progress is missed.
                if (installTask is ZALRELIN.Device.Android.AppInstallTask)
                {
                    (installTask as ZALRELIN.Device.Android.AppInstallTask).Start();
                }
            }

            // Decides whether this install is an upgrade of an app already listed and sets the out
            // flag.
            CheckApp(out isUpdating);

            return this.appItem != null;
        }

        /// <summary>
        /// Same flow as the Android one, but completion goes to OnIOSInstallComplete, no Completed
        /// handler is attached and no upgrade check runs. Once the file exists it always returns
        /// true with isUpdating false.
        /// </summary>
        public bool IOSAppInstall(SyncCompletedHandler installCompleted, out bool isUpdating)
        {
            this.installCompleted = installCompleted;

            if (!File.Exists(this.installingSrcFile))
            {
                this.AppState = AppStates.Normal;
                isUpdating = false;
                return false;
            }
            else
            {
                this.AppState = AppStates.Installing;

                this.appItem = IDeviceAppItemHelper.Install(this.curDevice.AppManager.Applications,
                this.installingSrcFile, null, installingMedia, false, this.OnIOSInstallComplete,
                null, out installTask);
            }

            if (installTask != null)
            {
                this.installTask.ProgressChanged += this.OnInstallProgressChanged;

                if (installTask is ZALRELIN.Device.Android.AppInstallTask)
                {
                    (installTask as ZALRELIN.Device.Android.AppInstallTask).Start();
                }
            }

            isUpdating = false;
            return true;
        }

        /// <summary>
        /// Forwards task completion to WiFiInstallCompleted with a null sender.
        /// </summary>
        private void installTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            this.WiFiInstallCompleted(null, null);
        }

        #region App安装
        /// <summary>
        /// Counts as an upgrade when the returned record is not a newly Added one and the task is
        /// not a DummyAsyncTask. The row then shows that existing app's details with "Upgrading..."
        /// as status.
        /// </summary>
        private void CheckApp(out bool isUpdating)
        {
            isUpdating = false;
            if (this.appItem.ItemState != DataItemState.Added && !(this.installTask is DummyAsyncTask))
            {
                isUpdating = true;
                this.UpdateItemView(this.appItem);
                this.lblDoing.Text = ML.GetText("INF_Upgrading", "Upgrading...");
            }
        }
        /// <summary>
        /// On success it notifies the caller while the state field reads Normal, then puts
        /// Installing back without a UI refresh. The posted UI update can then still move from
        /// Installing to Normal; the AppState setter would ignore Normal-to-Normal and leave the
        /// progress bar showing. On failure the caller is notified later, from
        /// UpdateAndroidInstallFailedUI.
        /// </summary>
        private void OnAndroidInstallComplete(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Successful && this.installCompleted != null)
            {
                appState = AppStates.Normal;
                this.installCompleted(this, e);
                appState = AppStates.Installing;
            }
            this.SafeBeginInvoke(new SyncCompletedHandler(SafeOnAndroidInstallComplete), sender, e);
        }

        /// <summary>
        /// On success it replaces appItem with the device's current record for the same package
        /// name, so the row shows the installed app; a failed lookup is logged and the old record
        /// kept. The caller is notified from SafeOnIOSInstallComplete.
        /// </summary>
        private void OnIOSInstallComplete(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Successful && this.installCompleted != null)
            {
                try
                {
                    this.appItem = this.curDevice.AppManager.Applications.Find(appItem.PackageName);
                }
                catch (Exception exp)
                {
                    Loger.WriteLine(exp.ToString());
                }
            }
            this.SafeBeginInvoke(new SyncCompletedHandler(SafeOnIOSInstallComplete), sender, e);
        }
        /// <summary>
        /// Android App 安装成功
        /// </summary>
        private void UpdateAndroidInstallSuccessUI()
        {
            // Normal hides the progress bar and label. The cached icon is deleted first so that
            // LoadAppIcon fetches a fresh thumbnail of the installed app.
            this.AppState = AppStates.Normal;
            this.DeleteAppIconFile();;
            InitItem();
            LoadAppIcon();

            // In MTP mode the user must still confirm on the phone, so that prompt is shown as the
            // row's error link.
            if(curDevice.Connection.Mode == DeviceConnectionMode.MTP)
            {
                this.ErrorText = ML.GetText("INF_InstallOnYouDevice", "Please click Install on your device.");
            }

        }
        /// <summary>
        /// IOS App 安装成功
        /// </summary>
        private void UpdateIOSInstallSuccessUI()
        {
            // Same refresh as the Android success path, but it keeps the cached icon file.
            this.AppState = AppStates.Normal;
            InitItem();
            LoadAppIcon();
        }

        /// <summary>
        /// Maps an Android install error number onto AndroidAppInstallErrorCode and returns its
        /// localized text. Numbers without a case return the errorText passed in, for example a
        /// code outside the listed members yields the raw text unchanged.
        /// </summary>
        public static string AndroidAppInstallFailDetail(int errorCode, string errorText)
        {
            AndroidAppInstallErrorCode code = (AndroidAppInstallErrorCode)errorCode;
            string strErr = string.Empty;
            switch (code)
            {
                case AndroidAppInstallErrorCode.Failed_No_Space:
                    strErr = ML.GetText("INF_Failed_No_Space", "Failed_No_Space");
                    break;
                case AndroidAppInstallErrorCode.Failed_Miss_Component:
                    strErr = ML.GetText("INF_Failed_Miss_Component", "Failed_Miss_Component");
                    break;
                case AndroidAppInstallErrorCode.Failed_Container_Error:
                    strErr = ML.GetText("INF_Failed_Container_Error", "Failed_Container_Error");
                    break;
                case AndroidAppInstallErrorCode.Failed_Older_Sdk:
                    strErr = ML.GetText("INF_Failed_Older_Sdk", "Failed_Older_Sdk");
                    break;
                case AndroidAppInstallErrorCode.Failed_Shared_User_Incompatible:
                    strErr = ML.GetText("INF_Failed_Shared_User_Incompatible", "Failed_Shared_User_Incompatible");
                    break;
                case AndroidAppInstallErrorCode.Failed_Update_Incompatible:
                    strErr = ML.GetText("INF_Failed_Update_Incompatible", "Failed_Update_Incompatible");
                    break;
                case AndroidAppInstallErrorCode.Failed_Dexopt:
                    strErr = ML.GetText("INF_Failed_Dexopt", "Failed_Dexopt");
                    break;
                case AndroidAppInstallErrorCode.Failed_Already_Exists:
                    strErr = ML.GetText("INF_Failed_Already_Exists", "Failed_Already_Exists");
                    break;
                case AndroidAppInstallErrorCode.Failed_Conflicting_Provider:
                    strErr = ML.GetText("INF_Failed_Conflicting_Provider", "Failed_Conflicting_Provider");
                    break;
                case AndroidAppInstallErrorCode.Failed_Inconsistent_Certificates:
                    strErr = ML.GetText("INF_Failed_Inconsistent_Certificates", "Failed_Inconsistent_Certificates");
                    break;
                case AndroidAppInstallErrorCode.Failed_Manifest_Malformed:
                    strErr = ML.GetText("INF_Failed_Manifest_Malformed", "Failed_Manifest_Malformed");
                    break;
                case AndroidAppInstallErrorCode.Failed_Unexpected_Exception:
                    strErr = ML.GetText("INF_Failed_Unexpected_Exception", "Failed_Unexpected_Exception");
                    break;
                case AndroidAppInstallErrorCode.Failed_No_Certificates:
                    strErr = ML.GetText("INF_Failed_No_Certificates", "Failed_No_Certificates");
                    break;
                case AndroidAppInstallErrorCode.Install_failed_invalid_apk:
                    strErr = ML.GetText("INF_Install_failed_invalid_apk", "install_failed_invalid_apk");
                    break;
                case AndroidAppInstallErrorCode.Install_failed_media_unavalable:
                    strErr = ML.GetText("INF_Install_failed_media_unavalable", "install_failed_media_unavailable");
                    break;
                default:
                    strErr = errorText;
                    break;
            }
            return strErr;
        }

        /// <summary>
        /// Localized text for Android uninstall error numbers; any number without a case gives an
        /// empty string.
        /// </summary>
        public static string AndroidAppUnInstallFailDetail(int errorCode)
        {
            string strErr = string.Empty;
            switch ((ZALRELIN.Device.Android.AndroidAppUninstallErrorCode)errorCode)
            {
                case AndroidAppUninstallErrorCode.noRoot:
                    strErr = ML.GetText("INF_Uninstall_system_app_noRoot", "uninstall system app for unroot");
                    // Android 非root 系统App 不可以卸载提示信息
                    break;
                case AndroidAppUninstallErrorCode.deletesystemApkFailed:
                    strErr = ML.GetText("INF_Uninstall_system_app_delete_apk_failed", "delete system file failed");
                    break;
                case AndroidAppUninstallErrorCode.remountBlockFailed:
                    strErr = ML.GetText("INF_Remount_block_failed", "remount block failed");
                    break;
                default:
                    break;
            }

            return strErr;
        }

        /// <summary>
        /// Marks the row Failed, shows the generic "Install Failed" link and passes the original
        /// args, possibly null, to the caller.
        /// </summary>
        private void UpdateAndroidInstallFailedUI(SyncCompletedEventArgs e, string errorText)
        {
            this.AppState = AppStates.Failed;
            this.ErrorText = ML.GetText("INF_AppInstallFailed", "Install Failed");
            if (this.installCompleted != null)
            {
                this.installCompleted(this, e);
            }
        }
        /// <summary>
        /// 操作IOS App安装失败
        /// </summary>
        /// <param name="e"></param>
        /// <param name="errorText"></param>
        private void UpdateIOSInstallFailedUI(SyncCompletedEventArgs e, string errorText)
        {
            this.AppState = AppStates.Failed;
            this.ErrorText = ML.GetText("INF_AppInstallFailed", "Install Failed");
            if (this.installCompleted != null)
            {
                this.installCompleted(this, e);
            }
        }

        /// <summary>
        /// Runs on the control's thread. Null args count as failure, and installTask is cleared on
        /// every outcome.
        /// </summary>
        private void SafeOnAndroidInstallComplete(object sender, SyncCompletedEventArgs e)
        {
            if (e != null && e.Result == SyncResult.Successful)
            {
                UpdateAndroidInstallSuccessUI();
            }
            else if (e != null)
            {
                UpdateAndroidInstallFailedUI(e, e.ErrorText);
            }
            else
            {
                UpdateAndroidInstallFailedUI(e, ML.GetText("INF_InstallFailed", "Failed to Install"));
            }

            this.installTask = null;
        }

        /// <summary>
        /// A successful iOS install refreshes the row first and then notifies the caller; failures
        /// notify the caller inside UpdateIOSInstallFailedUI.
        /// </summary>
        private void SafeOnIOSInstallComplete(object sender, SyncCompletedEventArgs e)
        {
            if (e != null && e.Result == SyncResult.Successful)
            {
                UpdateIOSInstallSuccessUI();
                if (this.installCompleted != null)
                {
                    this.installCompleted(this, e);
                }
            }
            else if (e != null)
            {
                UpdateIOSInstallFailedUI(e, e.ErrorText);
            }
            else
            {
                UpdateIOSInstallFailedUI(e, ML.GetText("INF_InstallFailed", "Failed to Install"));
            }
        }

        /// <summary>
        /// Reacts only when the sender is this row's own app record, then runs SafeWifiInstall
        /// synchronously on the control's thread.
        /// </summary>
        private void WiFiInstallCompleted(object sender, EventArgs e)
        {
            IDeviceAppItem tmp = sender as IDeviceAppItem;
            if (this.appItem == tmp)
            {
                this.SafeInvoke(new EventHandler(SafeWifiInstall), sender, e);
            }
        }

        /// <summary>
        /// Ends a Wi-Fi install: the state returns to Normal, the row shows a prompt to confirm the
        /// install on the device, and the handler unsubscribes itself so the event is handled once.
        /// Both the install callback and the move callback receive a success result.
        /// </summary>
        private void SafeWifiInstall(object sender, EventArgs e)
        {
            this.AppState = AppStates.Normal;
            //提示： “Click Open to start the program.
            this.InitItem();
            this.ErrorText = ML.GetText("INF_InstallOnYouDevice", "Please click \"Install\" on your device.");
            this.appItem.WiFiInstallCompleted -= WiFiInstallCompleted;
            if (this.installCompleted != null)
                this.installCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));

            if (this.moveplaceCompleted != null)
                this.moveplaceCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
        }
        #endregion

        #region Progress
        /// <summary>
        /// 进度条属性
        /// </summary>
        public int Percent
        {
            // Mirrors the progress bar value; the private setter skips the write when the value is
            // unchanged.
            get
            {
                return this.pbAddPro.Value;
            }
            private set
            {
                if (this.pbAddPro.Value != value)
                {
                    this.pbAddPro.Value = value;
                }
            }
        }

        private void OnInstallProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress reports are moved onto the control's thread before the bar is touched.
            this.SafeInvoke(new ProgressChangedEventHandler(SafeOnInstallProgressChanged), sender, e);
        }

        private void SafeOnInstallProgressChanged(object sender, ProgressChangedEventArgs e)
        {

            // Progress only moves forward: with the bar at 40, a report of 35 is ignored and 55 is
            // applied. UpdateItemStatesText resets it to 0 whenever a busy state is entered.
            if (e != null && e.ProgressPercentage >= this.Percent)
            {
                this.Percent = e.ProgressPercentage;
            }
        }
        #endregion

        /// <summary>
        /// 卸载Android 应用程序
        /// </summary>
        public void AndroidAppUninstall(SyncCompletedHandler uninstallCompleted = null)
        {
            // Registers the caller's handler without stacking duplicates: removing it before
            // adding it means repeated calls with the same handler leave one copy, and a null
            // handler changes nothing.
            if (UninstallCompleted == null)
            {
                UninstallCompleted = uninstallCompleted;
            }
            else
            {
                UninstallCompleted -= uninstallCompleted;
                UninstallCompleted += uninstallCompleted;
            }

            // A row whose app already existed when its install failed just leaves the list and
            // reports success, without touching the device.
            if (this.appState == AppStates.AppExsitInstallFail)
            {
                if (this.Owner != null)
                {
                    this.Owner.Items.Remove(this);
                }
                if (this.UninstallCompleted != null)
                {
                    this.UninstallCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
                }
                return;
            }
            
            // Only a row in WaitUninstall or MoveFailed is uninstalled on the device; other states
            // merely drop the row.
            if (this.IsWaitUninstall())
            {
                if (this.appItem == null)
                {
                    return;
                }

                // A system app on an unrooted device needs root, so it is refused instead of
                // uninstalled.
                bool requestRoot = !curDevice.DeviceInfo.HasRoot && this.appItem.IsSystem;

                //这个判断，用来判断像FB这样的应用程序是否可以进行卸载删除的操作
                if ((this.appItem.AppAttributes & AppAttributes.NotRemovable) != AppAttributes.NotRemovable && !requestRoot)
                {
                    // Order matters: listeners hear of the removal, icon and install tasks are
                    // cancelled, Unistalling resets the bar to 0, the cached icon is deleted, and
                    // the record is marked deleted so Save performs the uninstall.
                    this.OnUninstallSeft();
                    this.CancelTasks();
                    this.AppState = AppStates.Unistalling;
                    DeleteAppIconFile();
                    this.appItem.Delete();
                    if (this.unInstallTask != null)
                    {
                        this.unInstallTask.Cancel();
                    }
                    // Save reports to ApkUninstallComplete; its progress feeds the same
                    // forward-only bar.
                    this.unInstallTask = this.appItem.Save(ApkUninstallComplete, null);
                    if (this.unInstallTask != null)
                    {
                        this.unInstallTask.ProgressChanged += ApkUninstallProgressChanged;
                    }
                    else
                    {
                        // With no task to wait on, success is reported here directly.
                        if (this.UninstallCompleted != null)
                        {
                            this.UninstallCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
                        }
                    }
                }
                else
                {
                    //无法卸载的App会自动从视图里面抹去
                    AppState = AppStates.Failed;
                    // A root refusal shows the root-failure link, hiding the label and bar; any
                    // other refusal shows the generic error link. The caller gets a Failed result
                    // either way.
                    if (requestRoot)
                    {
                        // android 系统App 非root 不可以卸载提示信息
                        ShowFailRequestRoot = true;
                    }
                    else
                    {
                        ErrorText = ML.GetText("INF_UnstallFailed", "Unstall Failed");
                    }
                    if (this.UninstallCompleted != null)
                    {
                        this.UninstallCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Failed, 0, string.Empty));
                    }
                }
            }
            else
            {
                // A failed system app on an unrooted device stays listed and reports failure
                // instead of being dropped.
                if (this.appState == AppStates.Failed
                      && appItem.IsSystem && !curDevice.DeviceInfo.HasRoot)
                {
                    //isSystem 列表初始化时根据安装信息进行设置，无法保证准确性，列表出错后，进行不可以删除判定

                    if (this.UninstallCompleted != null)
                    {
                        this.UninstallCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Failed, 0, string.Empty));
                    }
                    return;
                }

                //不卸载有的应用程序，也一样可以从列表中删除掉
                if (this.Owner != null)
                {
                    // Any other row is removed from the list; its record is marked deleted and
                    // accepted locally rather than saved through a task, then success is reported.
                    this.Owner.Items.Remove(this);
                }
                if (this.appItem != null)
                {
                    this.appItem.Delete();
                    this.appItem.AcceptChanges();
                }
                if (this.UninstallCompleted != null)
                {
                    this.UninstallCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
                }
            }
        }

        /// <summary>
        /// 卸载IOS应用程序
        /// </summary>
        public void IOSAppUninstall(SyncCompletedHandler uninstallCompleted = null)
        {
            // Same handler registration as the Android method; iOS has no root or removability
            // checks before Save.
            if (UninstallCompleted == null)
            {
                UninstallCompleted = uninstallCompleted;
            }
            else
            {
                UninstallCompleted -= uninstallCompleted;
                UninstallCompleted += uninstallCompleted;
            }

            // Rows whose install failed on an existing app just leave the list and report success.
            if (this.appState == AppStates.AppExsitInstallFail)
            {
                if (this.Owner != null)
                {
                    this.Owner.Items.Remove(this);
                }
                if (this.UninstallCompleted != null)
                {
                    this.UninstallCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
                }
                return;
            }
            
            // Rows not waiting for uninstall are dropped from the list and reported as successful
            // without any device call.
            if (!this.IsWaitUninstall())
            {
                if (this.Owner != null)
                {
                    this.Owner.Items.Remove(this);
                }
                if (this.UninstallCompleted != null)
                {
                    this.UninstallCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
                }
            }
            else
            {
                // Marks the record deleted and runs Save, cancelling any earlier uninstall task
                // first; completion and progress go to the same handlers as on Android.
                this.appItem.Delete();
                if (this.unInstallTask != null)
                {
                    this.unInstallTask.Cancel();
                }
                this.unInstallTask = this.appItem.Save(ApkUninstallComplete, null);
                if (this.unInstallTask != null)
                {
                    this.unInstallTask.ProgressChanged += ApkUninstallProgressChanged;
                }
            }
        }

        /// <summary>
        ///删除自己时触发的事件
        /// </summary>
        private void OnUninstallSeft()
        {
            // Sender is this row and the event args are null.
            if (this.UninstallSeft != null)
            {
                this.UninstallSeft(this, null);
            }
        }

        /// <summary>
        ///设置列表项为等待卸载状态 
        /// </summary>
        public void WaitUninstall()
        {
            // Cancels the icon and install work first. A row in AppExsitInstallFail keeps that
            // state so both uninstall methods take their shortcut.
            this.CancelTasks();
            if (this.appState != AppStates.AppExsitInstallFail)
            {
                this.AppState = AppStates.WaitUninstall;
            }
        }

        private void CancelTasks()
        {
            // Only icon and install tasks are cancelled here; a running uninstall task is left
            // alone.
            if (this.loadIconTask != null)
            {
                this.loadIconTask.Cancel();
                this.loadIconTask = null;
            }
            if (this.installTask != null)
            {
                this.installTask.Cancel();
                this.installTask = null;
            }
        }

        /// <summary>
        /// 判断列表项是否处了等待卸载状态
        /// </summary>
        /// <returns>列表项是否处了等待卸载状态</returns>
        public bool IsWaitUninstall()
        {
            // MoveFailed also counts, so a row whose move failed still goes through the full
            // device uninstall.
            return this.appState == AppStates.WaitUninstall || this.appState == AppStates.MoveFailed;
        }

        private void btnUninstall_Click(object sender, EventArgs e)
        {
            // Calls GACollectHelper with the uninstall labels and the current device, then runs
            // the confirmed uninstall.
            GACollectHelper.CollectDataByPlatfrom("App1", "AppsUninstall", "", MainForm.CurrentDevice);

            this.ActionUninstall();
        }

        /// <summary>
        /// 用户的操作卸载
        /// </summary>
        public void ActionUninstall()
        {
            // Nothing happens unless the user answers Yes. The row then enters WaitUninstall, so
            // IsWaitUninstall passes, and every non-Android device takes the iOS path. A null
            // handler means only existing UninstallCompleted subscribers are told.
            if (MsgBox.ShowQuestion(ML.GetText("INF_UninstallComfirm", "Are you sure to uninstall the selected Application?")) == DialogResult.Yes)
            {
                this.WaitUninstall();
                if (curDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                    this.AndroidAppUninstall(null);
                else
                    this.IOSAppUninstall(null);
            }
        }

        private void ApkUninstallComplete(object sender, SyncCompletedEventArgs e)
        {
            // Posts the result to the control's thread asynchronously.
            this.SafeBeginInvoke(new SyncCompletedHandler(SafeApkUninstallComplete), sender, e);
        }

        private void SafeApkUninstallComplete(object sender, SyncCompletedEventArgs e)
        {
            // Success removes the row from its list. Failure sets Failed; error code 2 shows a
            // "wait for confirmation" box instead of the error link. UninstallCompleted always
            // receives the original args.
            if (e != null && e.Result == SyncResult.Successful)
            {
                //列表中删除自己
                this.AppState = AppStates.Normal;
                if (this.Owner != null)
                {
                    this.Owner.Items.Remove(this);
                }
            }
            else
            {
                this.AppState = AppStates.Failed;
                if (e != null && e.ErrorCode == 2)
                {
                    //wifi操作确认
                    MsgBox.ShowInfo(ML.GetText("INF_WifiTip", "Wait for confirmation."));
                }
                else
                {
                    this.ErrorText = ML.GetText("INF_UnstallFailed", "Uninstall Failed");
                }
            }
            if (this.UninstallCompleted != null)
            {
                this.UninstallCompleted(this, e);
            }
        }

        /// <summary>
        /// Wifi 卸载成功 
        /// </summary>
        private void SafeWiFiUnInstallCompleted(object sender, object value)
        {
            // Drops the row from its owner's list and reports success to UninstallCompleted.
            if (this.Owner != null)
            {
                this.Owner.Items.Remove(this);
            }
            //删除自己
            if (this.UninstallCompleted != null)
            {
                this.UninstallCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
            }
        }

        private void ApkUninstallProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress is moved onto the control's thread, as during install.
            this.SafeInvoke(new ProgressChangedEventHandler(SafeApkUninstallProgressChanged), sender, e);
        }

        private void SafeApkUninstallProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Same forward-only rule as install progress.
            if (e != null && e.ProgressPercentage >= this.Percent)
            {
                this.Percent = e.ProgressPercentage;
            }
        }

        private void DeleteAppIconFile()
        {


            // Uses the same cache path LoadAppIcon reads, so the next load fetches a fresh
            // thumbnail; a delete failure is only traced.
            string imgIfle = this.IconImagePath;


            if (File.Exists(imgIfle))
            {
                try
                {
                    File.Delete(imgIfle);
                }
                catch (Exception exp)
                {
                    Trace.WriteLine("Delete appIcon error: ", exp.Message);
                }
            }
        }

        public string AppName
        {
            get { return this.NameItem.Text; }
            set
            {
                // The row is repainted only when the name really changes.
                if (value != this.NameItem.Text)
                {
                    this.NameItem.Text = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Reads the record's AddedTime when there is one, otherwise the stored time.
        /// </summary>
        public DateTime InstallTime
        {
            get
            {
                if (this.appItem == null)
                {
                    return this.installingTime;
                }
                else
                {
                    return this.appItem.AddedTime;
                }
            }
            set
            {
                this.installingTime = value;
                // Today's date shows only the time, for example 14:05; any other day, past or
                // future, shows the short date. The text goes into DocumentSizeItem, and InitItem
                // and UpdateItemView set DocumentSize right afterwards, which overwrites it.
                if ((DateTime.Now.Date - value.Date).Days == 0)
                {
                    this.DocumentSizeItem.Text = value.ToShortTimeString();
                }
                else
                {
                    this.DocumentSizeItem.Text = value.ToShortDateString();
                }
            }
        }

        public string AppVersion
        {
            get { return this.VersionItem.Text; }
            set
            {
                this.VersionItem.Text = value;
            }
        }

        /// <summary>
        /// Path of the local package the install methods read; setting it changes which file the
        /// next install uses.
        /// </summary>
        public string AppLocalPath
        {
            get
            {
                return this.installingSrcFile;
            }
            set
            {
                this.installingSrcFile = value;
            }
        }

        public AppInstallMedia InstallMedia
        {
            get
            {
                if (this.appItem == null)
                {
                    return this.installingMedia;
                }
                else
                {
                    // Maps the record's storage medium: Memory stays Memory and every other medium
                    // is reported as SDCard.
                    return this.appItem.StoreMedium == StoreMedium.Memory ? AppInstallMedia.Memory : AppInstallMedia.SDCard;
                }
            }
        }

        public long AppSize
        {
            get
            {
                if (this.appItem == null)
                {
                    return this.appSize;
                }
                else
                {
                    // Reads the record's size when there is one; the setter only stores the
                    // fallback and formats the column.
                    return this.appItem.Size;
                }
            }
            set
            {
                this.appSize = value;
                this.SizeItem.Text = Global.GetFileSizeStr(value);
            }
        }

        public long DocumentSize
        {
            get
            {
                if (this.appItem == null)
                {
                    return this.documentSize;
                }
                else
                {
                    return this.appItem.DataSize;
                }
            }
            set
            {
                this.documentSize = value;
                // Zero or a negative size shows "--" rather than a formatted size, which covers
                // data not yet loaded.
                if (value > 0)
                {
                    this.DocumentSizeItem.Text = Global.GetFileSizeStr(value);
                }
                else
                {
                    this.DocumentSizeItem.Text = "--";
                }
            }
        }

        public string IconImagePath
        {
            get
            {
                // Cache files are grouped per device serial; without one, a new GUID is made on
                // every read, so two reads give different paths.
                string serial = curDevice.DeviceInfo.SerialNumber;
                if (string.IsNullOrEmpty(serial))
                {
                    serial = Guid.NewGuid().ToString();
                }

                // The cache file name is the app's device-side path with its extension swapped,
                // for example "/data/app/x.apk" becomes "/data/app/x.png".
                string fn = System.IO.Path.ChangeExtension(appItem.Path, ".png");
                return TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath, serial, fn, null, true);
            }
        }

        public string PackageName
        {
            get
            {
                if (this.appItem != null)
                {
                    // While the row waits to install, the stored name wins even if a record
                    // exists; otherwise the record's package name is used.
                    if (this.AppState == AppStates.WaitInstal)
                    {
                        return this.packageName;
                    }
                    else
                    {
                        return this.appItem.PackageName;
                    }
                }
                else
                {
                    return this.packageName;
                }
            }

            set
            {
                this.packageName = value;
            }
        }

        //根据Item是否绘制导出或删除按钮
        #region override

        protected override void OnMouseHover(EventArgs e)
        {
            // While any progress, status or error text is showing, the hover buttons stay hidden
            // so they do not cover it; the property button is never shown by hovering.
            base.OnMouseHover(e);
            if ((this.pbAddPro != null && this.pbAddPro.Visible) || (this.lblDoing != null && this.lblDoing.Visible)
                 || (this.lnkFailedRequestRoot != null && this.lnkFailedRequestRoot.Visible) || (this.lnkErrorText != null && this.lnkErrorText.Visible))
            {
                this.btnUninstall.Visible = this.btnExport.Visible = this.btnProperty.Visible = false;
            }
            else
            {
                this.btnUninstall.Visible = this.btnExport.Visible = true;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the row always hides all three buttons.
            this.btnUninstall.Visible = this.btnExport.Visible = this.btnProperty.Visible = false;
        }

        protected override void OnSelectedChanged(GCustomListSelectItemEventArgs e)
        {
            base.OnSelectedChanged(e);
        }

        protected override void OnOwnerFocusChanged(GCustomListSelectItemEventArgs e)
        {
            base.OnOwnerFocusChanged(e);
        }
        #endregion override

        /// <summary>
        /// Each assignment adds its handler to the button's Click on top of the designer's
        /// btnExport_Click and any earlier handler; the getter returns only the latest one.
        /// </summary>
        public EventHandler BtnExportClick
        {
            get
            {
                return this.handler;
            }
            set
            {
                this.handler = value;
                this.btnExport.Click += this.handler;
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // AppMainPage decides whether export is allowed; when it is not, the user gets an info
            // message and nothing is exported.
            if (AppMainPage.Instance.CanExportApp() == false)
            {
                MsgBox.ShowInfo(ML.GetText("INF_ExportIOS9AppMessage", "IOS 9 do not surport App Export."));
                return;
            }

            AppMainPage.Instance.ExportSingleApp(this);
        }

        /// <summary>
        /// Returns null when RegisterHelper refuses the operation, the dialog is cancelled or the
        /// disk is too small. Otherwise it returns a new ExportAppTask for the chosen file, which
        /// this method does not start.
        /// </summary>
        public ExportAppTask Export()
        {
            ExportAppTask task = null;

            if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("App"), this, this.curDevice.Connection.DeviceInfo.OSPlatform, "App_Export_PC"))
            {
                return task;
            }

            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                // Failing to prepare the remembered folder is only logged; the dialog still opens.
                try
                {
                    if (this.curDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
                    {
                        saveFileDialog.InitialDirectory = AppUtil.ExportIOSAppPath;
                    }
                    else
                    {
                        saveFileDialog.InitialDirectory = AppUtil.ExrpotAndroidAppPath;
                    }
                    if (!Directory.Exists(saveFileDialog.InitialDirectory))
                    {
                        Directory.CreateDirectory(saveFileDialog.InitialDirectory);
                    }
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("Export", ex);
                }

                // The suggested name is the display name with invalid file name characters
                // replaced by '_'.
                saveFileDialog.FileName = Global.ReplaceFileNameInvliadChars(AppData.DisplayName, '_');
                // Android exports keep the extension of the app's device path; Apple exports use
                // "ipa".
                if (curDevice.DeviceInfo.OSPlatform != MobilePlatformID.Apple)
                {
                    saveFileDialog.DefaultExt = Global.GetExtension(AppData.Path);
                }
                else
                {
                    saveFileDialog.DefaultExt = "ipa";
                }

                saveFileDialog.AddExtension = true;

                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen folder is remembered per platform for the next export.
                    if (this.curDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
                    {
                        AppUtil.ExportIOSAppPath = Global.GetDirectoryName(saveFileDialog.FileName);
                    }
                    else
                    {
                        AppUtil.ExrpotAndroidAppPath = Global.GetDirectoryName(saveFileDialog.FileName);
                    }
                    DriveInfo di = new DriveInfo(Global.GetPathRoot(saveFileDialog.FileName));
                    long dataSize = this.AppData.Size;
                    // Free space must exceed the app size: with 100 MB free and a 100 MB app the
                    // export is refused.
                    if (di.AvailableFreeSpace <= dataSize)
                    {
                        MsgBox.ShowError(ML.GetText("INF_DiskSpace", "The selected disk has no enough space! Please select another disk."));
                        return task;
                    }
                    task = new ExportAppTask(
                        this.curDevice,
                        this.appItem,
                        saveFileDialog.FileName);
                }
            }

            return task;
        }

        /// <summary>
        /// Shows the cached PNG when it exists and is non-empty; otherwise it asks the record to
        /// write a thumbnail to that path, except for New records. Any exception falls back to the
        /// platform placeholder.
        /// </summary>
        private void LoadAppIcon()
        {
            if (this.appItem == null)
            {
                return;
            }
            try
            {

                string tmpFn = this.IconImagePath;

                FileInfo fi = string.IsNullOrEmpty(this.IconImagePath) ? null : new FileInfo(tmpFn);

                if (fi != null && fi.Exists && fi.Length > 0)
                {
                    // Clearing SkinName lets ImageLocation take effect, and it is also the flag
                    // imIcon_Paint checks.
                    this.imIcon.SkinName = string.Empty;
                    this.imIcon.ImageLocation = tmpFn;
                }
                else
                {
                    if (this.appItem.ItemState != DataItemState.New)
                    {
                        if (string.IsNullOrEmpty(tmpFn))
                        {
                            return;
                        }
                        // The thumbnail is written straight into the cache file;
                        // OnGetAppIconCompleted shows it once the task finishes.
                        loadIconTask = this.appItem.GetThumbnail(ZALRELIN.Device.FileConsumer.FromFile(tmpFn), Size.Empty, this.OnGetAppIconCompleted, null);
                    }
                }
            }
            catch (Exception)
            {
                if (curDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android)
                {
                    this.imIcon.SkinName = "IOSDefaultAppImg";
                }
                else
                {
                    this.imIcon.SkinName = "AndroidDefaultAppImg";
                }
            }
        }

        private void OnGetAppIconCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Icon results are handled on the control's thread.
            this.SafeInvoke(new SyncCompletedHandler(SafeGetAppIconCompleted), sender, e);
        }

        private void SafeGetAppIconCompleted(object sender, SyncCompletedEventArgs e)
        {
            try
            {
                if (e.Result == SyncResult.Successful)
                {
                    // A FileStream in the user state is closed before the file is read back, so
                    // the image control can open it.
                    if (e.UserState is FileStream)
                    {
                        ((FileStream)e.UserState).Close();
                    }
                    string tmpFn = this.IconImagePath;
                    FileInfo fi = new FileInfo(tmpFn);
                    // An empty or missing result file falls back to the placeholder, like a failed
                    // fetch.
                    if (fi.Exists && fi.Length > 0)
                    {
                        this.imIcon.SkinName = string.Empty;
                        this.imIcon.ImageLocation = tmpFn;
                    }
                    else
                    {
                        if (curDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android)
                        {
                            this.imIcon.SkinName = "IOSDefaultAppImg";
                        }
                        else
                        {
                            this.imIcon.SkinName = "AndroidDefaultAppImg";
                        }
                    }
                }
                else
                {
                    if (curDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android)
                    {
                        this.imIcon.SkinName = "IOSDefaultAppImg";
                    }
                    else
                    {
                        this.imIcon.SkinName = "AndroidDefaultAppImg";
                    }
                }
                this.loadIconTask = null;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// 加载列表项
        /// </summary>
        /// <param name="e">空</param>
        protected override void OnLoad(EventArgs e)
        {
            // Adds nothing to the base load.
            base.OnLoad(e);

        }
        #region InitItem
        private void InitItem(string srcFile = "", AppInstallMedia installingMedia = AppInstallMedia.None)
        {
            // Non-Android devices have no install location, so that column is removed.
            if (curDevice.DeviceInfo.OSPlatform != ZALRELIN.Device.MobilePlatformID.Android)
            {
                this.SubItems.Remove(PlaceItem);
            }

            if (this.appItem != null)
            {
                // A record provides every column itself; the early return also skips clearing the
                // version and resetting the icon.
                this.UpdateItemView(this.appItem);
                return;
            }
            else if (!string.IsNullOrEmpty(srcFile))
            {
                FileInfo fi = new FileInfo(srcFile);
                // A package row keeps a name already set, otherwise it uses the file name; size
                // comes from the file, time is now, and the data column shows "--".
                this.AppName = string.IsNullOrEmpty(this.AppName) ? fi.Name : this.AppName;
                this.AppSize = fi.Length;
                this.InstallTime = DateTime.Now;
                this.DocumentSize = 0;
                this.UpdatePlace(installingMedia);
            }
            else
            {
                this.AppName = string.Empty;
            }
            // Rows without a record have no version and show the platform placeholder icon.
            this.AppVersion = string.Empty;


            if (curDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android)
            {
                this.imIcon.SkinName = "IOSDefaultAppImg";
            }
            else
            {
                this.imIcon.SkinName = "AndroidDefaultAppImg";
            }
        }

        private void UpdateItemView(IDeviceAppItem item)
        {
            if (item != null)
            {
                // Copies the record's fields into the columns. DocumentSize runs after InstallTime
                // and overwrites the shared column.
                this.AppName = item.DisplayName;
                this.AppSize = item.Size;
                this.InstallTime = item.AddedTime;
                this.DocumentSize = item.DataSize;
                this.AppVersion = item.Version;
                this.UpdatePlace();
            }
        }

        private void UpdateItemStatesText()
        {
            // Normal, Failed and MoveFailed count as finished and hide the bar and label; every
            // other state shows them.
            bool isFinished = (this.appState == AppStates.Normal || this.appState == AppStates.Failed || this.appState == AppStates.MoveFailed);
            this.pbAddPro.Visible = !isFinished;
            this.lblDoing.Visible = !isFinished;
            string itemText = string.Empty;
            string pbSkin = string.Empty;
            switch (this.appState)
            {
                case AppStates.WaitInstal:
                    itemText = ML.GetText("INF_Waiting", "Waiting...");
                    // Waiting shows only the label: isFinished is false here, so this hides the
                    // bar, and any earlier error link is cleared.
                    this.pbAddPro.Visible = isFinished;
                    this.lnkErrorText.Visible = false;
                    break;
                case AppStates.Installing:
                    itemText = ML.GetText("INF_Installing", "Installing...");
                    pbSkin = "ProgressBar";
                    break;
                case AppStates.WaitUninstall:
                case AppStates.Unistalling:
                    itemText = ML.GetText("INF_Unstalling", "Uninstalling...");
                    pbSkin = "ProgressBar";
                    break;
                case AppStates.WaitMovePlace:
                case AppStates.MovingPlace:
                    itemText = ML.GetText("INF_MovingPlace", "Moving Place");
                    pbSkin = "ProgressBar";
                    break;
                case AppStates.Failed:
                    itemText = ML.GetText("INF_InstallFailed", "Install failed");
                    break;
                default:
                    break;
            }
            this.lblDoing.Text = itemText;
            // Busy states restart the bar at 0 with the progress skin; finished states turn the
            // label red.
            if (!isFinished)
            {
                this.Percent = 0;
                this.pbAddPro.SkinName = pbSkin;
                this.lblDoing.ForeColor = Color.Empty;
            }
            else
            {
                this.lblDoing.ForeColor = Color.Red;
            }
        }

        private void UpdatePlace(AppInstallMedia installingMedia = AppInstallMedia.None)
        {
            // Location is shown only for Android devices.
            if (curDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android)
            {
                return;
            }

            AppInstallMedia media = installingMedia;
            string text = string.Empty;
            // While installing, the requested medium is shown; otherwise the record's medium is
            // used. System apps always read "System", whatever the medium.
            if (this.AppState == AppStates.Installing)
            {
                media = installingMedia;
            }
            else if (this.appItem != null)
            {
                media = this.appItem.StoreMedium == StoreMedium.Memory ? AppInstallMedia.Memory : AppInstallMedia.SDCard;
            }
            if (this.appItem != null && this.appItem.IsSystem)
            {
                text = ML.GetText("INF_System_Place", "System");
            }
            else if (media == AppInstallMedia.SDCard)
            {
                text = ML.GetText("INF_SD_Place", "SD");
            }
            else
            {
                text = ML.GetText("INF_Memory_Place", "Memory");
            }
            this.PlaceItem.Text = text;
        }

        #endregion

        protected override GCheckBox InitCheckBox()
        {
            // Gives the base list item this row's selection check box.
            return this.chkSelect;
        }

        private void lnkFailedRequestRoot_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // Both error links open the same InstallAppFailed page through Global.OpenNewUrl.
            Global.OpenNewUrl(JumpType.InstallAppFailed, false);
        }

        private void lnkErrorText_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            Global.OpenNewUrl(JumpType.InstallAppFailed, false);
        }

        /// <summary>
        /// Backing value for PackageName, used while the row waits to install or has no record.
        /// </summary>
        private string packageName = string.Empty;

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container before the base cleanup.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the row's controls. The order of SubItems sets the columns: check box, name with
        /// icon, version, size, data size, location, status. The status column stacks the label,
        /// bar, buttons and links at overlapping positions, and visibility decides which one shows.
        /// </summary>
        private void InitializeComponent()
        {
            this.imIcon = new WUL.Ctrls.GImage();
            this.NameItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.SizeItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.DocumentSizeItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.FeedItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.lblDoing = new WUL.Ctrls.GLabel();
            this.pbAddPro = new WUL.Ctrls.GProgressBar();
            this.btnProperty = new WUL.Ctrls.GButton();
            this.btnUninstall = new WUL.Ctrls.GButton();
            this.btnExport = new WUL.Ctrls.GButton();
            this.lnkFailedRequestRoot = new WUL.Ctrls.GLinkLabel();
            this.lnkErrorText = new WUL.Ctrls.GLinkLabel();
            this.CheckItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.chkSelect = new WUL.Ctrls.GCheckBox();
            this.PlaceItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.VersionItem = new WUL.Ctrls.GCustomListViewSubItem();
            ((System.ComponentModel.ISupportInitialize)(this.imIcon)).BeginInit();
            this.NameItem.SuspendLayout();
            this.FeedItem.SuspendLayout();
            this.CheckItem.SuspendLayout();
            this.SuspendLayout();
            // 
            // imIcon
            // 
            this.imIcon.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            this.imIcon.Location = new System.Drawing.Point(11, 5);
            this.imIcon.Margin = new System.Windows.Forms.Padding(0);
            this.imIcon.Name = "imIcon";
            this.imIcon.Size = new System.Drawing.Size(50, 50);
            this.imIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imIcon.SkinName = "EmptyAppImg";
            this.imIcon.WaitOnLoad = true;
            // 
            // NameItem
            // 
            this.NameItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.NameItem.GControls.Add(this.imIcon);
            this.NameItem.Name = "NameItem";
            this.NameItem.Padding = new System.Windows.Forms.Padding(80, 0, 0, 0);
            this.NameItem.Width = 220;
            // 
            // SizeItem
            // 
            this.SizeItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.SizeItem.Name = "SizeItem";
            this.SizeItem.Width = 127;
            // 
            // DocumentSizeItem
            // 
            this.DocumentSizeItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.DocumentSizeItem.Name = "DocumentSizeItem";
            this.DocumentSizeItem.TabIndex = 1;
            this.DocumentSizeItem.Width = 150;
            // 
            // FeedItem
            // 
            this.FeedItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.FeedItem.GControls.Add(this.lblDoing);
            this.FeedItem.GControls.Add(this.pbAddPro);
            this.FeedItem.GControls.Add(this.btnProperty);
            this.FeedItem.GControls.Add(this.btnUninstall);
            this.FeedItem.GControls.Add(this.btnExport);
            this.FeedItem.GControls.Add(this.lnkFailedRequestRoot);
            this.FeedItem.GControls.Add(this.lnkErrorText);
            this.FeedItem.Name = "FeedItem";
            this.FeedItem.TabIndex = 2;
            this.FeedItem.Width = 170;
            // 
            // lblDoing
            // 
            this.lblDoing.AutoHeight = true;
            this.lblDoing.AutoSize = true;
            this.lblDoing.Location = new System.Drawing.Point(9, 17);
            this.lblDoing.Name = "lblDoing";
            this.lblDoing.Size = new System.Drawing.Size(150, 14);
            this.lblDoing.Text = "installing...";
            this.lblDoing.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDoing.Visible = false;
            // 
            // pbAddPro
            // 
            this.pbAddPro.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbAddPro.Font = new System.Drawing.Font("Tahoma", 7F);
            this.pbAddPro.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(69)))), ((int)(((byte)(69)))));
            this.pbAddPro.Location = new System.Drawing.Point(9, 31);
            this.pbAddPro.Name = "pbAddPro";
            this.pbAddPro.NewStyle = true;
            this.pbAddPro.Size = new System.Drawing.Size(150, 13);
            this.pbAddPro.TabStop = false;
            this.pbAddPro.Visible = false;
            // 
            // btnProperty
            // 
            this.btnProperty.BackgroundSkin = "";
            this.btnProperty.GlyphSkin = "FbBtn";
            this.btnProperty.Location = new System.Drawing.Point(36, 19);
            this.btnProperty.Name = "btnProperty";
            this.btnProperty.Size = new System.Drawing.Size(20, 21);
            this.btnProperty.ToolTip = "Share";
            this.btnProperty.UseSysBackground = false;
            this.btnProperty.Visible = false;
            // 
            // btnUninstall
            // 
            this.btnUninstall.BackgroundSkin = "";
            this.btnUninstall.GlyphSkin = "btnDeleteApp";
            this.btnUninstall.Location = new System.Drawing.Point(10, 14);
            this.btnUninstall.Name = "btnUninstall";
            this.btnUninstall.Size = new System.Drawing.Size(33, 33);
            this.btnUninstall.TabIndex = 1;
            this.btnUninstall.ToolTip = "Uninstall";
            this.btnUninstall.UseSysBackground = false;
            this.btnUninstall.Visible = false;
            this.btnUninstall.Click += new System.EventHandler(this.btnUninstall_Click);
            // 
            // btnExport
            // 
            this.btnExport.BackgroundSkin = "";
            this.btnExport.GlyphSkin = "btnAppItemExport";
            this.btnExport.Location = new System.Drawing.Point(49, 14);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(33, 33);
            this.btnExport.TabIndex = 2;
            this.btnExport.ToolTip = "Export";
            this.btnExport.UseSysBackground = false;
            this.btnExport.Visible = false;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // lnkFailedRequestRoot
            // 
            this.lnkFailedRequestRoot.AutoEllipsis = true;
            this.lnkFailedRequestRoot.AutoHeight = true;
            this.lnkFailedRequestRoot.AutoSize = true;
            this.lnkFailedRequestRoot.ForeColor = System.Drawing.Color.Red;
            this.lnkFailedRequestRoot.LinkColor = System.Drawing.Color.Red;
            this.lnkFailedRequestRoot.Location = new System.Drawing.Point(9, 19);
            this.lnkFailedRequestRoot.Name = "lnkFailedRequestRoot";
            this.lnkFailedRequestRoot.Size = new System.Drawing.Size(150, 14);
            this.lnkFailedRequestRoot.TabStop = true;
            this.lnkFailedRequestRoot.Text = "FailedRequestRoot";
            this.lnkFailedRequestRoot.Visible = false;
            this.lnkFailedRequestRoot.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lnkFailedRequestRoot_LinkClicked);
            // 
            // lnkErrorText
            // 
            this.lnkErrorText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkErrorText.AutoSize = true;
            this.lnkErrorText.LinkColor = System.Drawing.Color.Red;
            this.lnkErrorText.Location = new System.Drawing.Point(9, 17);
            this.lnkErrorText.Name = "lnkErrorText";
            this.lnkErrorText.Size = new System.Drawing.Size(173, 14);
            this.lnkErrorText.TabStop = true;
            this.lnkErrorText.Text = "Failed to uninstall: Not allowed";
            this.lnkErrorText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkErrorText.Visible = false;
            this.lnkErrorText.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lnkErrorText_LinkClicked);
            // 
            // CheckItem
            // 
            this.CheckItem.GControls.Add(this.chkSelect);
            this.CheckItem.Name = "CheckItem";
            this.CheckItem.Width = 33;
            // 
            // chkSelect
            // 
            this.chkSelect.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkSelect.Location = new System.Drawing.Point(1, 4);
            this.chkSelect.Name = "chkSelect";
            this.chkSelect.Size = new System.Drawing.Size(39, 56);
            this.chkSelect.Spacing = 0;
            this.chkSelect.TabStop = true;
            // 
            // PlaceItem
            // 
            this.PlaceItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.PlaceItem.Name = "PlaceItem";
            this.PlaceItem.Width = 126;
            // 
            // VersionItem
            // 
            this.VersionItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.VersionItem.Name = "VersionItem";
            this.VersionItem.Width = 100;
            // 
            // AppListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.CheckItem);
            this.GControls.Add(this.NameItem);
            this.GControls.Add(this.VersionItem);
            this.GControls.Add(this.SizeItem);
            this.GControls.Add(this.DocumentSizeItem);
            this.GControls.Add(this.PlaceItem);
            this.GControls.Add(this.FeedItem);
            this.Name = "AppListItem";
            this.Size = new System.Drawing.Size(1060, 63);
            this.SubItems.Add(this.CheckItem);
            this.SubItems.Add(this.NameItem);
            this.SubItems.Add(this.VersionItem);
            this.SubItems.Add(this.SizeItem);
            this.SubItems.Add(this.DocumentSizeItem);
            this.SubItems.Add(this.PlaceItem);
            this.SubItems.Add(this.FeedItem);
            this.View = System.Windows.Forms.View.Details;
            ((System.ComponentModel.ISupportInitialize)(this.imIcon)).EndInit();
            this.NameItem.ResumeLayout(false);
            this.FeedItem.ResumeLayout(false);
            this.FeedItem.PerformLayout();
            this.CheckItem.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
