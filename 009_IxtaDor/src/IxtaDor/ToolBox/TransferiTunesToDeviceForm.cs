/*
 * Shows a modal dialog that holds a single transfer page for moving media from the desktop media
 * library onto a connected device. The static entry point first checks that the library
 * application is installed and loaded, then checks that the device is online, and only then opens
 * the dialog. While the dialog is open, it listens for device removal and for the device's
 * connection completing. It closes itself when devices go away, and it re-selects the page when
 * the device comes back online. After the dialog closes, the page can ask for a repair dialog to
 * be shown.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using ZALRELIN.Device;
using WUL.Ctrls;
using IxtaDor.ToolBox.Repair;
using ZALRELIN.Device.Management;
using IxtaDor.DeviceRes.MediaCommon;

namespace IxtaDor.ToolBox
{
    public class TransferiTunesToDeviceForm : BaseForm
    {
        IMobileDevice device;
        private TransferiTunesMediasToDevicePage transferPage;
        /// <summary>
        /// When false, the page cannot switch devices, so removing this device closes the form.
        /// </summary>
        bool canSelectDevice;
        private System.ComponentModel.IContainer components;
        private GPageControl pageMain;

        public TransferiTunesToDeviceForm(IMobileDevice device, bool canSelectDevice = true)
        {
            // This must run before InitUI, because it creates pageMain, which InitUI adds the page
            // to.
            InitializeComponent();
            this.canSelectDevice = canSelectDevice;
            DeviceManager.DeviceRemoved += DeviceManager_DeviceRemoved;
            this.device = device;
            // This reads device.Connection directly, so the device and its connection must be
            // non-null.
            device.Connection.EndConnected += OnDeviceEndConnected;
            InitUI();
            // The {0} placeholder receives Global.libraryAppName.
            string transferiTunes = WUL.Localization.ML.GetText("INF_TransferItunesToDeviceFormText", "Transfer from {0} to Device");
            string text = string.Format(transferiTunes, Global.libraryAppName);
            this.Text = text;
        }

        public static void ShowiTunes2DeviceForm(IMobileDevice device)
        {
            Trace.WriteLine("<TG_iTunes2Device> start load itunes....");
            IWin32Window window = Program.MainForm;
            // The install check only runs when the config allows showing the download prompt.
            if (TGConfig.AppConfig.System.ShowDownloadiTunes && !Global.CheckitunesInstall())
            {
                ItunesInfoForm.ShowItunesInfo(window);
                return;
            }
            // The library loads only if an earlier load did not succeed, and then the state is
            // checked again.
            if (iTunesLibraryHelper.LoadState != LoadState.Success)
            {
                iTunesLibraryHelper.LoadLibrary();
            }
            if (iTunesLibraryHelper.LoadState != LoadState.Success)
            {
                iTunesLibraryHelper.HandleResult(window);
                return;
            }

            Trace.WriteLine("<TG_iTunes2Device> end load itunes....");

            if (device == null || device.Connection == null || !device.Connection.IsOnline)
            {
                Trace.WriteLine("<TG_iTunes2Device> device is null or disonline....");
                return;
            }
            // Passes false so the user cannot pick another device and the form follows this one
            // only.
            using (TransferiTunesToDeviceForm transferiTunesForm = new TransferiTunesToDeviceForm(device,false))
            {
                transferiTunesForm.ShowDialog(window);
                // Read after ShowDialog returns, so the repair dialog opens only once the transfer
                // form has closed.
                if (transferiTunesForm.transferPage != null
                    && transferiTunesForm.transferPage.ShowFixForm)
                {
                    Trace.WriteLine("<TG_iTunes2Device> start show fix ipod dialog....");
                    RepairForm.ShowRepair(window, device);
                }
            }
        }

        void OnDeviceEndConnected(object sender, EventArgs e)
        {
            if (device != null && device.Connection.Status == DeviceConnectionStatus.Online)
            {
                this.SafeInvoke(new MethodInvoker(() =>
                {
                    pageMain.ActivePage = transferPage;
                }));
            }
        }

        void DeviceManager_DeviceRemoved(IMobileDevice device)
        {
            // With zero devices left, the form always closes. Otherwise it closes only when
            // selection is fixed and the removed device is the same instance as this.device.
            if (DeviceManager.Devices.Count == 0)
            {
                this.SafeInvoke(new MethodInvoker(this.Close));
            }
            else
            {
                if (!canSelectDevice && device == this.device)
                {
                    this.SafeInvoke(new MethodInvoker(this.Close));
                }
            }
        }

        void InitUI()
        {
            transferPage = new TransferiTunesMediasToDevicePage(device, this,canSelectDevice);
            transferPage.Close += toiTunesControl_CloseClick;

            pageMain.Pages.Add(transferPage);
            pageMain.ActivePage = transferPage;
        }

        void toiTunesControl_CloseClick(object sender, EventArgs e)
        {
            // Detaches from the static DeviceRemoved event before closing.
            DeviceManager.DeviceRemoved -= DeviceManager_DeviceRemoved;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pageMain = new GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.pageMain)).BeginInit();
            this.SuspendLayout();
            // 
            // pageMain
            // 
            this.pageMain.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                | AnchorStyles.Left)
                | AnchorStyles.Right)));
            this.pageMain.Dock = DockStyle.Fill;
            this.pageMain.DockWithMargin = true;
            this.pageMain.Location = new Point(0, 0);
            this.pageMain.Margin = new Padding(0);
            this.pageMain.Name = "pageMain";
            this.pageMain.Size = new Size(884, 481);
            this.pageMain.TabIndex = 1;
            this.pageMain.TabStop = false;
            // 
            // TransferiTunesToDeviceForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(884, 481);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.GControls.Add(this.pageMain);
            this.Name = "TransferiTunesToDeviceForm";
            this.SkinName = "SkinForm";
            this.Text = "Transfer iTunes to Device";
            ((System.ComponentModel.ISupportInitialize)(this.pageMain)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
