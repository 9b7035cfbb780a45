/*
 * The app list page. LoadData starts an asynchronous load of AppManager.Applications; on success,
 * ShowApps is marshalled to the UI thread and rebuilds every row. Installs insert a row at the top
 * whose own task runs the platform's install. On success, other rows with the same package name
 * are removed. Uninstall and both exports act on the checked rows that carry AppData. Export to
 * the computer passes an iOS 9 check, a registration gate and a folder choice before ExportForm
 * runs it. Export to device offers only other devices of this platform in a menu. Each new page
 * replaces the static Instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IxtaDor.Controls;
using IxtaDor.DeviceRes.App.Export;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace IxtaDor.DeviceRes.App
{
    /// <summary>
    /// The Apps page: lists the device's apps as AppListItems and installs packages from the
    /// computer, uninstalls, exports apps to the computer and copies them to another device.
    /// </summary>
    public class AppMainPage : NavigatePage
    {
        private static AppMainPage instance;

        /// <summary>
        /// Created on the first single-app export and reused afterwards. It is null until then,
        /// which OnExportStatusChanged checks.
        /// </summary>
        private TransferProgressControl transferingMask;

        private GPanel pnlTools;
        private GButton btnInstall;
        private GButton btnExport;
        private GButton btnExportToDevice;
        private GButton btnUninstall;
        private GButton btnRefresh;
        private GLabel lblCount;
        private GCustomListView lvApps;
        private ContextMenuStrip deviceMenu;

        /// <summary>The page most recently created; rows and export tasks report through it.</summary>
        public static AppMainPage Instance
        {
            get { return instance; }
        }

        public AppMainPage(IMobileDevice device)
            : base(device, PageType.App)
        {
            InitializeComponent();
            // Set only after InitializeComponent, so Instance never exposes a page whose controls
            // do not exist yet.
            instance = this;
            this.device = device;
            InitLanguage();
        }

        private void InitLanguage()
        {
            btnInstall.ToolTip = ML.GetText("INF_Install", "Install");
            btnExport.ToolTip = ML.GetText("INF_Export", "Export");
            btnExportToDevice.ToolTip = ML.GetText("INF_ExportToDevice", "Export to device");
            btnUninstall.ToolTip = ML.GetText("INF_UnInstallToolTip", "Uninstall");
            btnRefresh.ToolTip = ML.GetText("INF_Refresh", "Refresh");
        }

        private MobilePlatformID Platform
        {
            // Read from the device info on each use, not cached, so every platform check follows
            // what the device reports at that moment.
            get { return device.DeviceInfo.OSPlatform; }
        }

        #region List

        /// <summary>Reads the device's apps again and lists them.</summary>
        public override void LoadData()
        {
            // With no device the page keeps whatever rows it already shows.
            if (device == null)
            {
                return;
            }
            device.AppManager.Applications.Load(OnAppsLoaded, null);
        }

        private void OnAppsLoaded(object sender, SyncCompletedEventArgs e)
        {
            // On failure or cancellation nothing changes: the old rows and count stay on screen.
            if (e.Result == SyncResult.Successful)
            {
                // The load completes through a callback, and ShowApps touches controls, so it is
                // queued onto the UI thread.
                SafeBeginInvoke(new MethodInvoker(ShowApps));
            }
        }

        private void ShowApps()
        {
            // BeginUpdate/EndUpdate sit in try/finally so the list is released for drawing even if
            // building a row throws.
            lvApps.BeginUpdate();
            try
            {
                // Clearing drops every row, including install rows that InstallApps inserted and
                // that are still in progress.
                lvApps.Items.Clear();
                foreach (IDeviceAppItem app in device.AppManager.Applications)
                {
                    lvApps.Items.Add(new AppListItem(device, app));
                }
            }
            finally
            {
                lvApps.EndUpdate();
            }
            UpdateCount();
        }

        private void UpdateCount()
        {
            // The count covers every row, install rows included. For example, 12 rows give "12
            // items" with the default text.
            lblCount.Text = string.Format(ML.GetText("INF_SearchFileCount", "{0} items"), lvApps.Items.Count);
        }

        private List<AppListItem> CheckedItems()
        {
            List<AppListItem> items = new List<AppListItem>();
            foreach (GCustomListItem item in lvApps.Items)
            {
                AppListItem appItem = item as AppListItem;
                // Rows whose AppData is null are skipped even when checked, so they take no part
                // in uninstall or export.
                if (appItem != null && appItem.Checked && appItem.AppData != null)
                {
                    items.Add(appItem);
                }
            }
            return items;
        }

        private List<IDeviceAppItem> CheckedApps()
        {
            List<IDeviceAppItem> apps = new List<IDeviceAppItem>();
            foreach (AppListItem item in CheckedItems())
            {
                apps.Add(item.AppData);
            }
            return apps;
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        #endregion

        #region Install

        private void btnInstall_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Multiselect = true;
                dlg.Filter = AppUtil.GetAppFormat(Platform);
                // The start folder is remembered separately for Android and for iOS.
                dlg.InitialDirectory = Platform == MobilePlatformID.Android ? AppUtil.AndroidAddAppPath : AppUtil.IOSAddAppPath;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                if (Platform == MobilePlatformID.Android)
                {
                    // With several files chosen, FileName is the first one, so its folder becomes
                    // the next start folder.
                    AppUtil.AndroidAddAppPath = Global.GetDirectoryName(dlg.FileName);
                }
                else
                {
                    AppUtil.IOSAddAppPath = Global.GetDirectoryName(dlg.FileName);
                }
                InstallApps(dlg.FileNames);
            }
        }

        /// <summary>
        /// Installs the package files of this device's platform; each gets a row at the top of the
        /// list that shows its progress.
        /// </summary>
        public void InstallApps(string[] files)
        {
            foreach (string file in files)
            {
                // Files whose extension AppUtil.IsSupportApp rejects for this platform get no row
                // and no message.
                if (!AppUtil.IsSupportApp(Path.GetExtension(file), Platform))
                {
                    continue;
                }
                AppListItem item = new AppListItem(device, file, AppInstallMedia.Auto);
                // New install rows go to the top. SafeOnInstallCompleted later matches them to
                // older rows only by package name.
                lvApps.Items.Insert(0, item);
                bool isUpdating;
                if (Platform == MobilePlatformID.Android)
                {
                    item.AndroidAppInstall(OnInstallCompleted, out isUpdating);
                }
                else
                {
                    item.IOSAppInstall(OnInstallCompleted, out isUpdating);
                }
            }
            UpdateCount();
        }

        private void OnInstallCompleted(object sender, SyncCompletedEventArgs e)
        {
            // SafeOnInstallCompleted removes rows from lvApps, so it is queued onto the UI thread.
            SafeBeginInvoke(new SyncCompletedHandler(SafeOnInstallCompleted), sender, e);
        }

        /// <summary>A package that replaced an installed app leaves one row for the app.</summary>
        private void SafeOnInstallCompleted(object sender, SyncCompletedEventArgs e)
        {
            AppListItem installed = sender as AppListItem;
            // A failed or cancelled install leaves the list as is, including its own row.
            if (installed == null || e == null || e.Result != SyncResult.Successful)
            {
                return;
            }
            // The loop walks backwards so RemoveAt never shifts a row still to be visited. For
            // example, removing index 3 leaves indexes 0–2 in place. Only rows with AppData and
            // the same PackageName as the new row are removed, never the new row itself.
            for (int i = lvApps.Items.Count - 1; i >= 0; i--)
            {
                AppListItem item = lvApps.Items[i] as AppListItem;
                if (item != null && item != installed && item.AppData != null && item.PackageName == installed.PackageName)
                {
                    lvApps.Items.RemoveAt(i);
                }
            }
            UpdateCount();
        }

        #endregion

        #region Uninstall

        private void btnUninstall_Click(object sender, EventArgs e)
        {
            List<AppListItem> items = CheckedItems();
            if (items.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_SelectApp", "Please select the apps first."));
                return;
            }
            if (MsgBox.ShowQuestion(ML.GetText("INF_UninstallComfirm", "Are you sure to uninstall the selected Application?")) != DialogResult.Yes)
            {
                return;
            }
            foreach (AppListItem item in items)
            {
                item.WaitUninstall();
                if (Platform == MobilePlatformID.Android)
                {
                    item.AndroidAppUninstall(OnUninstallCompleted);
                }
                else
                {
                    item.IOSAppUninstall(OnUninstallCompleted);
                }
            }
        }

        private void OnUninstallCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Only the count is refreshed, on the UI thread; this handler removes no row.
            SafeBeginInvoke(new MethodInvoker(UpdateCount));
        }

        #endregion

        #region Export to PC

        /// <summary>iOS 9 and later give no app packages out.</summary>
        public bool CanExportApp()
        {
            // Examples: an iOS OSVersionCode of 9.3 has Major 9 and gives false, while 8.4 gives
            // true. Android always gives true, and an iOS device with no version code is treated
            // as exportable.
            return !(Platform == MobilePlatformID.iOS && device.DeviceInfo.OSVersionCode != null && device.DeviceInfo.OSVersionCode.Major >= 9);
        }

        /// <summary>
        /// Exports one row's app: the row asks the trial gate and the file name, then the export
        /// runs under the page's progress mask, which shows its end and the Open Folder button.
        /// </summary>
        public void ExportSingleApp(AppListItem item)
        {
            ExportAppTask task = item.Export();
            // With a null task no progress mask is shown.
            if (task == null)
            {
                return;
            }
            // The mask is shown, with its progress reset to 0, before the status handler and task
            // are attached, so no status text arrives for a hidden mask.
            ShowTransferProgressWindow(true);
            task.StatusTextChangedEvent += OnExportStatusChanged;
            transferingMask.Task = task;
        }

        private void OnExportStatusChanged(string text)
        {
            SafeInvoke(new MethodInvoker(delegate
            {
                if (transferingMask != null)
                {
                    transferingMask.ProgressInfo = text;
                }
            }));
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            List<IDeviceAppItem> apps = CheckedApps();
            if (apps.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_SelectApp", "Please select the apps first."));
                return;
            }
            if (!CanExportApp())
            {
                MsgBox.ShowInfo(ML.GetText("INF_ExportIOS9AppMessage", "IOS 9 do not surport App Export."));
                return;
            }
            // The registration gate runs after the selection and iOS checks and before the folder
            // dialog. A blocked user is therefore not asked for a folder.
            if (!RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("App"), this, Platform, "App_Export_PC"))
            {
                return;
            }
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                // The chosen folder is stored for the platform only when the dialog ends with OK.
                dlg.SelectedPath = Platform == MobilePlatformID.Android ? AppUtil.ExrpotAndroidAppPath : AppUtil.ExportIOSAppPath;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                if (Platform == MobilePlatformID.Android)
                {
                    AppUtil.ExrpotAndroidAppPath = dlg.SelectedPath;
                }
                else
                {
                    AppUtil.ExportIOSAppPath = dlg.SelectedPath;
                }
                ExportApps(apps, dlg.SelectedPath);
            }
        }

        /// <summary>Writes the apps into the folder of the computer, asking before it replaces a file.</summary>
        public void ExportApps(List<IDeviceAppItem> apps, string folder)
        {
            // CheckFilesOnPC may drop apps from the list. When none remain, no export form opens.
            apps = AppUtil.CheckFilesOnPC(this, folder, apps);
            if (apps.Count > 0)
            {
                ExportForm.ShowExportToPcForm(this, device, apps, folder);
            }
        }

        #endregion

        #region Export to device

        private void btnExportToDevice_Click(object sender, EventArgs e)
        {
            if (CheckedApps().Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_SelectApp", "Please select the apps first."));
                return;
            }
            if (!CanExportApp())
            {
                MsgBox.ShowInfo(ML.GetText("INF_ExportIOS9AppMessage", "IOS 9 do not surport App Export."));
                return;
            }
            // A package installs only on a phone of its own platform.
            List<IMobileDevice> devices = OtherUsableDevices().FindAll(other => other.DeviceInfo.OSPlatform == Platform);
            // Only devices of the same platform count. Other connected devices of another platform
            // still lead to this message.
            if (devices.Count == 0)
            {
                MsgBox.ShowInfo(ML.GetText("INF_NoOtherDevice", "Please connect another device."));
                return;
            }
            // The menu is rebuilt on each click from the devices usable at that moment.
            deviceMenu.Items.Clear();
            foreach (IMobileDevice other in devices)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem(other.DeviceInfo.DisplayName);
                menuItem.Tag = other;
                menuItem.Click += deviceMenuItem_Click;
                deviceMenu.Items.Add(menuItem);
            }
            // The offset equal to the button's height opens the menu just below the button.
            deviceMenu.Show(btnExportToDevice, new Point(0, btnExportToDevice.Height));
        }

        private void deviceMenuItem_Click(object sender, EventArgs e)
        {
            // The device was stored in the Tag when the menu was built.
            ExportAppsToDevice((IMobileDevice)((ToolStripMenuItem)sender).Tag);
        }

        /// <summary>Copies the checked apps to the other device: each is exported to a temporary file and installed there.</summary>
        public void ExportAppsToDevice(IMobileDevice dstDevice)
        {
            // The checked rows are read again at menu click time, so ticks changed while the menu
            // was open still count.
            List<IDeviceAppItem> apps = CheckedApps();
            if (apps.Count > 0)
            {
                ExportForm.ShowExportToDeviceForm(this, device, apps, dstDevice, OnAppInstalledToDevice);
            }
        }

        private void OnAppInstalledToDevice(object sender, ExportForm.ExportCompleteEventArgs e)
        {
            // The install on the other device is only logged; this page's list is not reloaded.
            Loger.WriteLine(string.Format("App {0} installed on {1}", e.App.PackageName, e.DesDevice.DeviceInfo.DisplayName));
        }

        #endregion

        #region Progress mask

        private void ShowTransferProgressWindow(bool visible)
        {
            if (visible)
            {
                if (transferingMask == null)
                {
                    transferingMask = new TransferProgressControl(false);
                    transferingMask.CancelEventHandler += transferingMask_CancelEventHandler;
                    transferingMask.Parent = this;
                    // The bounds are set once, at creation, to the page's size then. No anchor or
                    // dock is set here.
                    transferingMask.SetBounds(0, 0, Width, Height);
                }
                // The progress is reset on every show, so a second export does not start at the
                // previous percentage.
                transferingMask.ProgressPercentage = 0;
                transferingMask.Show();
                transferingMask.BringToFront();
            }
            else if (transferingMask != null)
            {
                transferingMask.Hide();
            }
        }

        private void transferingMask_CancelEventHandler(object sender, EventArgs e)
        {
            // The mask is hidden only when it reports that it was cancelled.
            if (transferingMask.IsCanceled)
            {
                ShowTransferProgressWindow(false);
            }
        }

        #endregion

        /// <summary>
        /// The five tool buttons are 48 wide and 58 apart from x=20, at 20, 78, 136, 194 and 252.
        /// left ends at 310, so the count label sits at x=330.
        /// </summary>
        private void InitializeComponent()
        {
            pnlTools = new GPanel();
            btnInstall = new GButton();
            btnExport = new GButton();
            btnExportToDevice = new GButton();
            btnUninstall = new GButton();
            btnRefresh = new GButton();
            lblCount = new GLabel();
            lvApps = new GCustomListView();
            deviceMenu = new ContextMenuStrip();
            SuspendLayout();

            pnlTools.Dock = DockStyle.Top;
            pnlTools.Height = 56;
            pnlTools.Name = "pnlTools";
            int left = 20;
            foreach (GButton button in new GButton[] { btnInstall, btnExport, btnExportToDevice, btnUninstall, btnRefresh })
            {
                button.Location = new Point(left, 12);
                button.Size = new Size(48, 32);
                button.UseSysBackground = false;
                pnlTools.GControls.Add(button);
                left += 58;
            }
            btnInstall.Name = "btnInstall";
            btnInstall.GlyphSkin = "btnImport";
            btnInstall.Click += btnInstall_Click;
            btnExport.Name = "btnExport";
            btnExport.GlyphSkin = "btnExport";
            btnExport.Click += btnExport_Click;
            btnExportToDevice.Name = "btnExportToDevice";
            btnExportToDevice.GlyphSkin = "btnExportToDevice";
            btnExportToDevice.Click += btnExportToDevice_Click;
            btnUninstall.Name = "btnUninstall";
            btnUninstall.GlyphSkin = "btnDelete";
            btnUninstall.Click += btnUninstall_Click;
            btnRefresh.Name = "btnRefresh";
            btnRefresh.GlyphSkin = "btnRefresh";
            btnRefresh.Click += btnRefresh_Click;
            lblCount.Location = new Point(left + 20, 20);
            lblCount.Size = new Size(300, 16);
            lblCount.Name = "lblCount";
            pnlTools.GControls.Add(lblCount);

            lvApps.Dock = DockStyle.Fill;
            lvApps.Name = "lvApps";
            lvApps.View = View.Details;
            lvApps.CheckBoxes = true;

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            GControls.Add(lvApps);
            GControls.Add(pnlTools);
            Name = "AppMainPage";
            Size = new Size(1060, 600);
            ResumeLayout(false);
        }
    }
}
