/*
 * Drives a modal dialog for moving media between a connected device and a media library.
 * showPrepareTransferForm checks that the library is installed and loads it, requires an online
 * device, shows the form, and afterwards opens the repair dialog when ShowFixForm was set.
 * Clicking a start-page image picks a direction. Library-to-device hands off to another form and
 * closes this one. Device-to-library runs the device fix check, and its OnEndChecked result either
 * flags a repair and closes, or moves to the match page and starts matching. The match page can
 * veto every close in OnFormClosing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Localization;
using ZALRELIN.Device.Android;
using IxtaDor;
using IxtaDor.ToolBox.Repair;
using IxtaDor.ToolBox;
using IxtaDor.DeviceRes.MediaCommon;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    public partial class PrepareTransferForm : IxtaDor.BaseForm
    {
        private StartControlForNoiTunes startControl;
        /// <summary>
        /// Second page; it also decides in OnFormClosing whether the dialog may close.
        /// </summary>
        private MatchCopyControl matchCopyControl;
        private IMobileDevice device;

        public PrepareTransferForm(IMobileDevice device, LibraryType type)
        {
            InitializeComponent();
            this.Icon = GetAppIcon();
            this.device = device;
            string deviceName = string.Empty;
            // Uses the custom name when it is set, otherwise the connection's display name; the
            // name stays empty if device or its DeviceInfo is null.
            if (device != null && device.DeviceInfo != null)
            {
                deviceName = string.IsNullOrEmpty(device.DeviceInfo.CustomName) ? device.Connection.DeviceInfo.DisplayName : device.DeviceInfo.CustomName;
            }
            this.startControl = new StartControlForNoiTunes(deviceName,type);

            this.startControl.ImageHandleForDeviceToPC += new EventHandler(this.transferData_DeviceToPC);
            this.startControl.ImageHandleForPCToDevice += new EventHandler(this.transferData_PCToDevice);
            this.matchCopyControl = new MatchCopyControl(device);
            this.matchCopyControl.Close += new EventHandler(toiTunesControl_CloseClick);
            this.pageMain.Pages.Add(startControl);
            this.pageMain.Pages.Add(matchCopyControl);
            // The start page shows first; OnEndChecked later switches ActivePage to the match
            // page.
            this.pageMain.ActivePage = startControl;

        }

        #region Static Method

        public static void showPrepareTransferForm(IMobileDevice device, LibraryType type)
        {
            Trace.WriteLine("<TG_Copy2iTunesForm> start load itunes....");
            IWin32Window handler = IxtaDor.Program.MainForm as IWin32Window;
            // If the library application is not installed, the info dialog is shown instead of
            // this form.
            if (!LibraryMgrHelper.checkInstall(type))
            {
                ItunesInfoForm.ShowItunesInfo(handler);
                return;
            }
            // Sets the shared static type before loading; StartControlForNoiTunes.loadSkin reads
            // the same value to pick its images.
            LibraryMgrHelper.libraryType = type;
            LibraryMgrHelper.loadCurrentLibrary();
            if (LibraryMgrHelper.currentLoadState != LoadState.Success)
            {
                iTunesLibraryHelper.HandleResult(handler);
                return;
            }
            // A missing or offline device ends the flow with only a trace.
            if (device == null || device.Connection == null || !device.Connection.IsOnline)
            {
                Trace.WriteLine("<TG_Copy2iTunesForm> device is null or disonline....");
                return;
            }
            Trace.WriteLine("<TG_Copy2iTunesForm> end load itunes....");
            // ShowFixForm is read after ShowDialog returns but before the using block disposes the
            // form.
            using (PrepareTransferForm popTo = new PrepareTransferForm(device, type))
            {
                popTo.ShowDialog(handler);
                if (popTo.ShowFixForm)
                {
                    Trace.WriteLine("<TG_Copy2iTunesForm> show fix ipod dialog....");
                    RepairForm.ShowRepair(handler, device);
                }

            }
        }

        #endregion

        #region Override

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A false result cancels the close, which also blocks the Close calls in transferData
            // and OnEndChecked; Cancel is set before the base call so FormClosing subscribers see
            // it.
            if (!this.matchCopyControl.ForeceClose())
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }
        #endregion

        #region  Event Handler
        private void toiTunesControl_CloseClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void startControl_OkClick(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom(
            "Tools", "RebuildiTunes_StartStart", "", MainForm.CurrentDevice);
            DeviceManagerUtil.IsiPodNeedFix(device, new EventHandler(OnStartChecked),
                new DeviceManagerUtil.EndCheckiPodStausHandler(OnEndChecked), this, false);
        }

        private void transferData_DeviceToPC(object sender, EventArgs e)
        {
            this.transferData(startControl.currentTransferType, false);
        }

        private void transferData_PCToDevice(object sender, EventArgs e)
        {
            this.transferData(startControl.currentTransferType, true);
        }

        #endregion

        #region Handle Transfer

        void transferData(LibraryType type, bool toDevice)
        {
            if (toDevice)
            {
                // BeginInvoke queues the next form instead of opening it inline; this form closes
                // right after.
                this.BeginInvoke(new MethodInvoker(()=>{
                    TransferiTunesToDeviceForm.ShowiTunes2DeviceForm(device);
                }));

                this.Close();
            }
            else
            {
                // No start callback is passed here; every step after the check continues in
                // OnEndChecked.
                DeviceManagerUtil.IsiPodNeedFix(device, null, new DeviceManagerUtil.EndCheckiPodStausHandler(OnEndChecked), this, false);
            }

        }

        private void transferMusic(bool toDevice)
        {
            Trace.WriteLine(toDevice?"Music to device":"Device to Music");
        }

        private void transferPodcasts(bool toDevice)
        {
            Trace.WriteLine(toDevice ? "Podcasts to device" : "Device to Podcasts");
        }

        private void transferTV(bool toDevice)
        {
            Trace.WriteLine(toDevice ? "TV to device" : "Device to TV");
        }

        #endregion

        #region Subscribe Event

        void OnStartChecked(object sender, EventArgs e)
        {
        }

        void OnEndChecked(DeviceManagerUtil.FixDialogResult result)
        {
            // Runs on the form's thread through SafeBeginInvoke, because each branch changes pages
            // or closes the form.
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                switch (result)
                {
                    // Repair accepted: the flag makes showPrepareTransferForm open RepairForm once
                    // the dialog returns.
                    case IxtaDor.DeviceManagerUtil.FixDialogResult.NeedFixingAndYes:
                        ShowFixForm = true;
                        this.Close();
                        break;
                    // Repair refused: nothing changes and the dialog stays on the start page.
                    case IxtaDor.DeviceManagerUtil.FixDialogResult.NeedFixingButRefuse:
                        break;
                    case IxtaDor.DeviceManagerUtil.FixDialogResult.NoNeedFixing:
                        // No repair needed: show the match page and start matching this device.
                        this.pageMain.ActivePage = matchCopyControl;
                        matchCopyControl.StartMatch(device);
                        break;
                    default:
                        break;
                }

            }));

        }

        #endregion

        #region Properties

        public bool ShowFixForm { get; set; }

        #endregion

    }
}
