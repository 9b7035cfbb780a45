/*
 * Shows a modal two-page dialog that copies a connected device's content into iTunes.
 * ShowCopy2iTunesForm is the entry point. It checks that iTunes is installed, loads the iTunes
 * library, and requires an online device before it opens the form. The form starts on
 * StartControl. Clicking Start runs an iPod repair check, and its result either switches to
 * MatchCopyControl and starts matching, closes the form so the caller opens the repair dialog, or
 * just hides the loading image. MatchCopyControl can veto any close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using IxtaDor;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.Util;
using System.Diagnostics;
using System.ComponentModel;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes {
    public class SmartExportToItunesForm : BaseForm {
        StartControl startControl;
        MatchCopyControl matchCopyControl;
        /// <summary>
        /// Kept so the repair check and the match started from OnEndChecked use the device this
        /// constructor received.
        /// </summary>
        IMobileDevice device;

        private System.ComponentModel.IContainer components = null;
        private GPageControl pageMain;

        public SmartExportToItunesForm(IMobileDevice device) {
            InitializeComponent();

            this.Icon = GetAppIcon();

            this.device = device;
            string deviceName = string.Empty;
            // Uses the connection's display name when the custom name is null or empty; with no
            // device or no device info the title gets an empty name.
            if (device != null && device.DeviceInfo != null) {
                deviceName = string.IsNullOrEmpty(device.DeviceInfo.CustomName) ?
                    device.Connection.DeviceInfo.DisplayName : device.DeviceInfo.CustomName;
            }
            startControl = new StartControl(deviceName);
            startControl.OkClick += new EventHandler(startControl_OkClick);
            matchCopyControl = new MatchCopyControl(device);
            matchCopyControl.Close += new EventHandler(toiTunesControl_CloseClick);

            // Both pages are added here with the start page active, so the match page appears only
            // when OnEndChecked switches to it.
            pageMain.Pages.Add(startControl);
            pageMain.Pages.Add(matchCopyControl);
            pageMain.ActivePage = startControl;
            // The loading image stays hidden until OnStartChecked shows it when the repair check
            // begins.
            startControl.LoadingImgVisible = false;

            Collect("FoneM_Home_DMTI_PopUp");
        }

        public static void ShowCopy2iTunesForm(IMobileDevice device) {
            Trace.WriteLine("<TG_Copy2iTunesForm> start load itunes....");
            IWin32Window owner = Program.MainForm;
            // A missing iTunes install shows the info form and stops here only when this config
            // flag is set; otherwise the flow goes on to the library load.
            if (TGConfig.AppConfig.System.ShowDownloadiTunes) {
                bool isShow = false;
                if (!Global.CheckitunesInstall())
                {
                    isShow = true;
                }
                if (isShow)
                {
                    ItunesInfoForm.ShowItunesInfo(owner);
                    return;
                }
            }

            // Tries one load when the library is not yet loaded; if it still has not succeeded,
            // HandleResult reports to the user and no form is shown.
            if(iTunesLibraryHelper.LoadState !=  LoadState.Success) {
                iTunesLibraryHelper.LoadLibrary();
            }
            if (iTunesLibraryHelper.LoadState != LoadState.Success) {
                iTunesLibraryHelper.HandleResult(owner);
                return;
            }

            // A null, unconnected or offline device ends the call with only a trace line.
            if (device == null || device.Connection == null || !device.Connection.IsOnline) {
                Trace.WriteLine("<TG_Copy2iTunesForm> device is null or disonline....");
                return;
            }

            Trace.WriteLine("<TG_Copy2iTunesForm> end load itunes....");

            using (SmartExportToItunesForm f = new SmartExportToItunesForm(device)) {
                f.ShowDialog(owner);
                // OnEndChecked sets ShowFixForm before closing the form, so the repair dialog
                // opens after ShowDialog returns, with the same owner and device.
                if (f.ShowFixForm) {
                    Trace.WriteLine("<TG_Copy2iTunesForm> show fix ipod dialog....");
                    IxtaDor.ToolBox.Repair.RepairForm.ShowRepair(owner, device);
                }
            }

        }

        public bool ShowFixForm {
            get;
            set;
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            // A false result from ForeceClose cancels the close. This also applies to closes
            // requested through this.Close() from the match page or the check result.
            if(!this.matchCopyControl.ForeceClose())
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        #region Event Handler

        void toiTunesControl_CloseClick(object sender, EventArgs e) {
            this.Close();
        }

        void startControl_OkClick(object sender, EventArgs e) {
            GACollectHelper.CollectDataByPlatfrom("Tools", "RebuildiTunes_StartStart", "", MainForm.CurrentDevice);
            // The check reports through two callbacks: OnStartChecked when checking begins and
            // OnEndChecked with the final result.
            DeviceManagerUtil.IsiPodNeedFix(device, OnStartChecked, OnEndChecked, this, false);
            Collect("FoneM_Home_DMTI_PopUp_ClickStart");
            Collect("FoneM_Home_DMTI_PopUp_ScanStart");
        }

        /// <summary>
        /// 开始检查时显示检查Loading页面
        /// </summary>
        void OnStartChecked(object sender, EventArgs e) {
            startControl.LoadingImgVisible = true;
        }

        /// <summary>
        /// 检查iPod状态并执行相关操作
        /// </summary>
        /// <param name="result">检查结果</param>
        void OnEndChecked(DeviceManagerUtil.FixDialogResult result) {
            // All control changes for the result are marshalled onto the form's thread with
            // SafeBeginInvoke before they touch the page control.
            this.SafeBeginInvoke(new MethodInvoker(() => {
                switch (result) {
                    case DeviceManagerUtil.FixDialogResult.NoNeedFixing:
                        this.pageMain.ActivePage = this.matchCopyControl;
                        matchCopyControl.StartMatch(device);
                        startControl.LoadingImgVisible = false;
                        break;
                    //点击Yes开始Fix iPod
                    case DeviceManagerUtil.FixDialogResult.NeedFixingAndYes:
                        this.ShowFixForm = true;
                        this.Close();
                        break;
                    //点击Later    
                    case DeviceManagerUtil.FixDialogResult.NeedFixingButRefuse:
                        startControl.LoadingImgVisible = false;
                        break;
                    // Any other result leaves the active page and the loading image unchanged.
                    default:
                        break;
                }
            }));
        }
        #endregion

        /// <summary>
        /// Sends the named event to SensorsHelper with no extra properties.
        /// </summary>
        private void Collect(string sensorsEvent) {
            SensorsHelper.TrackerEvent(sensorsEvent, null);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.pageMain = new GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.pageMain)).BeginInit();
            this.SuspendLayout();
            // 
            // pageMain
            // 
            this.pageMain.Dock = DockStyle.Fill;
            this.pageMain.DockWithMargin = true;
            this.pageMain.Location = new Point(0, 0);
            this.pageMain.Margin = new Padding(0);
            this.pageMain.Name = "pageMain";
            this.pageMain.Size = new Size(884, 481);
            this.pageMain.TabStop = false;
            // 
            // SmartExportToItunesForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(884, 481);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.GControls.Add(this.pageMain);
            this.Name = "SmartExportToItunesForm";
            this.SkinName = "SkinForm";
            this.Text = "Copy iDevice to iTunes";
            ((System.ComponentModel.ISupportInitialize)(this.pageMain)).EndInit();
            this.ResumeLayout(false);
        }
    }

    [ToolboxItem(true)]
    public class StartControl : GUserControl {
        string deviceName;

        private System.ComponentModel.IContainer components = null;
        private GImage ImgShow;
        private GLabel lblDescription;
        private GButton btnStart;
        private GLinkLabel lnkTitle;
        private GImage imgLoading;

        public StartControl(string deviceName) {
            this.InitializeComponent();
            this.deviceName = deviceName;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // The localized format wraps the device name in a colored font tag. deviceName is set
            // in the constructor, so it is in place by the time OnLoad runs.
            this.lnkTitle.Text = string.Format(WUL.Localization.ML.GetText("INF_CopyYourIDeviceToiTunes", "Copy <font color='#049ff5'>{0}</font> to iTunes"), deviceName);
            Global.AdjustPositionAndWidth(btnStart, HorizontalAlignment.Right, 12, false);
            // Runs after the button is repositioned, so the loading image takes exactly the
            // button's rectangle while the check runs.
            this.imgLoading.SetBounds(btnStart.Left, btnStart.Top, btnStart.Width, btnStart.Height);
        }

        #region Public Event
        private EventHandlerList events = new EventHandlerList();
        /// <summary>
        /// Handlers are attached straight to the Start button's Click, so the sender they receive
        /// is the button, not this control.
        /// </summary>
        public event EventHandler OkClick {
            add {
                btnStart.Click+=value;
            }
            remove {
                btnStart.Click-=value;
            }
        }
        #endregion

        #region Public Property
        public bool LoadingImgVisible
        {
            // Reads and writes the loading image's VisibleCore directly rather than its Visible
            // property.
            get { return this.imgLoading.VisibleCore; }
            set { this.imgLoading.VisibleCore = value; }
        }
        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.ImgShow = new GImage();
            this.lblDescription = new GLabel();
            this.btnStart = new GButton();
            this.lnkTitle = new GLinkLabel();
            this.imgLoading = new GImage();
            ((System.ComponentModel.ISupportInitialize)(this.ImgShow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // ImgShow
            // 
            this.ImgShow.BackColor = Color.Transparent;
            this.ImgShow.Dock = DockStyle.Top;
            this.ImgShow.Location = new Point(0, 0);
            this.ImgShow.Name = "ImgShow";
            this.ImgShow.Size = new Size(608, 274);
            this.ImgShow.SizeMode = PictureBoxSizeMode.CenterImage;
            this.ImgShow.SkinName = "ImageShow";
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblDescription.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.ForeColor = Color.FromArgb(85, 85, 85);
            this.lblDescription.Location = new Point(20, 329);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(563, 61);
            this.lblDescription.Text = "Auto-detects the difference between files on your iDevice and iTunes, and only copies what's missing, including music, videos, podcasts, audiobooks, playlists, photos, etc.";
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnStart.BackgroundSkin = "BlueButton";
            this.btnStart.Font = new Font("Tahoma", 10.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnStart.Location = new Point(463, 438);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new Size(120, 31);
            this.btnStart.Text = "Start";
            // 
            // lnkTitle
            // 
            this.lnkTitle.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lnkTitle.Font = new Font("Tahoma", 15F, FontStyle.Bold);
            this.lnkTitle.LinkBehavior = LinkBehavior.NeverUnderline;
            this.lnkTitle.LinkColor = Color.Teal;
            this.lnkTitle.Location = new Point(23, 296);
            this.lnkTitle.Name = "lnkTitle";
            this.lnkTitle.Size = new Size(560, 27);
            this.lnkTitle.TabStop = true;
            this.lnkTitle.Text = "Copy Alice to iTunes";
            this.lnkTitle.TextAlign = ContentAlignment.MiddleCenter;
            this.lnkTitle.UseCompatibleTextRendering = true;
            // 
            // imgLoading
            // 
            this.imgLoading.BackColor = Color.FromArgb(49, 182, 255);
            this.imgLoading.Location = new Point(463, 438);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new Size(120, 31);
            this.imgLoading.SkinName = "iTunsToDeviceSmallLoadingAnimate";
            // 
            // StartControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.ImgShow);
            this.GControls.Add(this.lblDescription);
            this.GControls.Add(this.btnStart);
            this.GControls.Add(this.lnkTitle);
            this.GControls.Add(this.imgLoading);
            this.Name = "StartControl";
            this.Size = new Size(608, 482);
            ((System.ComponentModel.ISupportInitialize)(this.ImgShow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
