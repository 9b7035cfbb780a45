/*
 * Shows a waiting screen while a mobile device connects, then plays a connected animation and
 * raises OnConnected. The constructor points three GIF controls at files in the resources skin
 * folder and resets the UI through InitConnectUI; while connecting, callers push StepInfo and
 * Progress, then call ShowConnectedUI. The frame-changed handlers stop each GIF at a chosen frame,
 * swap the static images for the animation, and call DoConnectedEvent near the end of
 * imgConnecting. tmrConnected, with a 500 ms interval, calls the same method, and the jumped flag,
 * cleared in ShowConnectedUI, lets only the first of those calls reach listeners.
 */
using System;
using WUL.Ctrls;
using System.Windows.Forms;
using WUL.Localization;
using System.IO;
using WUL.WsMultimedia;
using ZALRELIN.Device;
using WUL.AppFoundation;
using WUL.ComponentModel;

namespace IxtaDor.Connection
{
    /// <summary>
    /// 连接时的等待页面
    /// </summary>
    public partial class ConnectingPage : BasePage
    {
        /// <summary>
        /// Raised after the Cancel button has asked the device connection to cancel; the sender is
        /// this page.
        /// </summary>
        public event EventHandler CancelConnectEvent;
        Timer tmrConnnected1 = new Timer();
        /// <summary>
        /// The device may be null: the phone image then falls back to the iOS artwork and UpdateUI
        /// leaves the texts alone.
        /// </summary>
        public ConnectingPage(IMobileDevice device)
        {
            InitializeComponent();
            this.device = device;

            // imgScan and pbProgress have the same bounds (385,275, 178x6), so only the progress
            // bar is shown.
            imgScan.Visible = false;
            this.pbProgress.Visible = true;
            this.pbProgress.ShowPercent = false;

            Adjust();

            this.lklabNotPhone.ForeColor = lklabNotPhone.LinkColor = Global.FontForeColor;

            imgPhone_A.InitialImage = null;
            imgPC_A.InitialImage = null;
            imgConnecting.InitialImage = null;
            // The phone GIF path set two lines below is the Android file; updateImagePhone right
            // after replaces it according to the device platform.
            string dir = Path.Combine(TGConfig.AppConfig.WorkingDirectory.ResourcesPath, "Skin/Default");
            imgPhone_A.ImageLocation = Path.Combine(dir, Img_Connected_Device);
            imgPC_A.ImageLocation = Path.Combine(dir, Img_Connected_PC);
            imgConnecting.ImageLocation = Path.Combine(dir, Img_Connected_Anim);
            updateImagePhone();

            InitConnectUI();
        }

        /// <summary>
        /// Android devices get the imgAndroidConnect skin and connected_device_a.gif; every other
        /// platform, and a null device, gets the iOS skin and connected_device.gif.
        /// </summary>
        private  void updateImagePhone()
        {
            var dir = Path.Combine(TGConfig.AppConfig.WorkingDirectory.ResourcesPath, "Skin/Default");
            if (this.device != null && device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                this.imgPhone.SkinName = "imgAndroidConnect";
                imgPhone_A.ImageLocation = Path.Combine(dir, Img_Connected_Device);

            }
            else
            {
                imgPhone.SkinName = "ImgIOSConnect";
                imgPhone_A.ImageLocation = Path.Combine(dir, Img_Connected_Device_IOS);

            }
        }



        /// <summary>
        /// Write-only. UpdateUI replaces this text when the page becomes visible or the device
        /// changes, and the animation sets "Connected" at its midpoint.
        /// </summary>
        public string StepInfo
        {
            set
            {
                this.lblState.Text = value;
            }
        }

        /// <summary>
        /// Out-of-range values are dropped, not clamped: with a range of 0 to 100, setting 150
        /// leaves the bar where it was.
        /// </summary>
        public int Progress
        {
            set
            {
                if (value >= this.pbProgress.Minimum && value <= this.pbProgress.Maximum)
                {
                    this.pbProgress.Value = value;
                }
            }
        }

        /// <summary>
        /// File names only; they are joined with ResourcesPath/Skin/Default before use.
        /// </summary>
        private static string Img_Connected_Device = "connected_device_a.gif";
        private static string Img_Connected_Device_IOS = "connected_device.gif";
        private static string Img_Connected_Anim = "connected.gif";
        private static string Img_Connected_PC = "connected_pc.gif";

        /// <summary>
        /// Puts the page in its connecting state: the progress bar shows at 0, all three GIFs are
        /// hidden, stopped and rewound to frame 0, and the static phone and PC images are shown. It
        /// is public, so callers can return the page to this state.
        /// </summary>
        public void InitConnectUI()
        {
            this.pbProgress.Visible = true;
            this.pbProgress.Value = 0;

            this.imgPhone_A.Visible = false;
            this.imgPhone_A.Animated = false;
            this.imgPhone_A.AnimateFrame = 0;

            this.imgPC_A.Visible = false;
            this.imgPC_A.Animated = false;
            this.imgPC_A.AnimateFrame = 0;

            this.imgConnecting.AnimateFrame = 0;
            this.imgConnecting.Visible = false;
            this.imgConnecting.Animated = false;

            imgPhone.Visible = true;
            imgPC.Visible = true;
        }

        /// <summary>
        /// Switches to the connected state. Clearing jumped lets DoConnectedEvent fire again. The
        /// phone and PC GIFs restart from frame 0, and imgConnecting (385,237, 178x100) plays over
        /// the area of the label and the hidden progress bar.
        /// </summary>
        public void ShowConnectedUI()
        {
            jumped = false;
            this.imgPhone_A.Visible = true;
            imgPhone_A.AnimateFrame = 0;
            imgPhone_A.Animated = true;

            this.imgPC_A.Visible = true;
            imgPC_A.AnimateFrame = 0;
            imgPC_A.Animated = true;

            this.pbProgress.Visible = false;
            imgConnecting.Animated =true;
            imgConnecting.Visible = true;
            // Ends the wait even when the animation can't play; started on the UI thread, where its ticks come.
            SafeBeginInvoke(new MethodInvoker(tmrConnected.Start));

        }

        /// <summary>
        /// Set by the first DoConnectedEvent call after ShowConnectedUI; both the animation end and
        /// the timer tick make that call.
        /// </summary>
        bool jumped = false;
        /// <summary>
        /// 连接完全成功
        /// </summary>
        public event MethodInvoker OnConnected;
        /// <summary>
        /// 连接完全成功事件
        /// </summary>
        void DoConnectedEvent()
        {
            if (jumped)
                return;
            jumped = true;
            if (this.OnConnected != null)
            {
                this.OnConnected();
            }
        }

        /// <summary>
        /// Uses integer division: with 21 frames the label turns to "Connected" at frame 10, and at
        /// frame 19 or later the GIF stops and the connected event is raised.
        /// </summary>
        private void imgConnecting_FrameChanged(object sender, EventArgs e)
        {
             int f = imgConnecting.AnimateFrame;
            if (f == (imgConnecting.AnimateFrameCount - 1) / 2)
            {
                lblState.Text = ML.GetText("INF_Connected", "Connected");
            }
            else if (f >= imgConnecting.AnimateFrameCount - 2)
            {
                imgConnecting.Animated = false;
                this.DoConnectedEvent();
            }
        }

        private void imgPC_A_FrameChanged(object sender, EventArgs e)
        {
            // Freezes the PC GIF eight frames before its end; with 30 frames it stops on frame 22.
            if (imgPC_A.AnimateFrame == imgPC_A.AnimateFrameCount - 8)
            {
                imgPC_A.Animated = false;
            }
        }

        /// <summary>
        /// This handler runs on imgPhone's frames but reads imgPhone_A's frame. At frame 2 the
        /// static images are hidden and the connecting animation is shown.
        /// </summary>
        private void imgPhone_FrameChanged(object sender, EventArgs e)
        {
            if (imgPhone_A.AnimateFrame == 2)
            {
                imgPhone.Visible = false;
                imgPC.Visible = false;
                imgConnecting.Visible = true;
            }
        }

        private void imgPhone_A_FrameChanged(object sender, EventArgs e)
        {
            // Freezes the connected phone GIF five frames before its last frame.
            if (imgPhone_A.AnimateFrame == imgPhone_A.AnimateFrameCount - 5)
            {
                imgPhone_A.Animated = false;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

        }

        protected override void DeviceChangedHander()
        {
            base.DeviceChangedHander();
            // Runs after the base handling, so the label, link and phone image follow the new
            // device.
            UpdateUI();
        }

        /// <summary>
        /// Does nothing for a null device. The report link is visible only for Android devices, and
        /// when it is, the Cancel button moves to 5 px below it.
        /// </summary>
        private void UpdateUI()
        {
            if (device != null)
            {
                this.lblState.Text = string.Format(ML.GetText("INF_DeviceConnecting1", "Connecting your {0} "), device.Connection.DeviceInfo.DisplayName);
                this.lklabNotPhone.Visible = device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android;
                if (this.lklabNotPhone.Visible)
                    this.btnCancel.Top = this.lklabNotPhone.Bottom + 5;
                updateImagePhone();
            }
        }

        /// <summary>
        /// Cancels on the device connection first, then notifies listeners; with a null device only
        /// the event is raised.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (device != null)
            {
                device.Connection.CancelConnect();
            }
            if (this.CancelConnectEvent != null)
            {
                this.CancelConnectEvent(this, e);
            }
        }

        /// <summary>
        /// Only a Yes (Forget) answer changes anything. The device Id is added to the
        /// semicolon-separated NonPhoneDeviceID setting, so "A" becomes "A;B", and the main form is
        /// then asked to remove the device.
        /// </summary>
        private void lklabNotPhone_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            var ret = MsgBox.Show(WUL.Localization.ML.GetText("INF_NotPhoneDeviceConfirm", "I have no this Android device, never to connect it again."),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                WUL.Localization.ML.GetText("INF_Forget", "Forget"),
                WUL.Localization.ML.GetText("INF_Cancel", "Cancel"), "");
            if (ret != DialogResult.Yes)
                return;
            var id = TGConfig.AppConfig.System.NonPhoneDeviceID;
            if (!string.IsNullOrEmpty(id))
                id = id + ";" + device.Connection.DeviceInfo.Id;
            else
                id = device.Connection.DeviceInfo.Id;
            TGConfig.AppConfig.System.NonPhoneDeviceID = id;
            if (Program.MainForm != null)
            {
                Program.MainForm.NoPhoneDeviceRemove(device);
            }
        }

        /// <summary>
        /// Only the link text is reloaded here; lblState gets its text again the next time UpdateUI
        /// runs.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            lklabNotPhone.Text = ML.GetText("INF_NotThisDevice", "Report wrong devices");
        }

        private void ConnectingPage_SizeChanged(object sender, EventArgs e)
        {
            Adjust();
        }

        /// <summary>
        /// Centres pnlBk horizontally. On a page narrower than the 1130 px panel, Left goes
        /// negative: a width of 1000 gives -65.
        /// </summary>
        private void Adjust()
        {
            pnlBk.Left = (this.Width - pnlBk.Width) / 2;
        }

        private void ConnectingPage_VisibleChanged(object sender, EventArgs e)
        {
            // Refreshes only when the page becomes visible, not when it is hidden.
            if (this.Visible)
                UpdateUI();
        }

        /// <summary>
        /// Stopping first makes the timer fire once for each ShowConnectedUI call.
        /// </summary>
        private void tmrConnected_Tick(object sender, EventArgs e)
        {
            // DoConnectedEvent's guard keeps listeners from being called twice.
            tmrConnected.Stop();
            DoConnectedEvent();
        }


    }
}
