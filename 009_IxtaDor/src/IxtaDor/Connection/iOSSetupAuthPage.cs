/*
 * Asks the user to tap Trust on an iOS device and waits for the device to reach the
 * paired-or-trusted state. When loaded with a device that has device info, the page starts an
 * asynchronous wait and keeps the task so that disposing the page cancels it. On completion the
 * task is cleared, ExitSleep is raised only on success while the page is alive, and the panel is
 * re-centred. The retry button asks the connection to repeat authorisation and raises ExitSleep
 * from its callback.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using WUL.Multimedia;

namespace IxtaDor.Connection

{
    public class iOSSetupAuthPage : BasePage        {
        /// <summary>
        /// Pending paired-or-trust wait; it is cleared on completion and cancelled on disposal.
        /// </summary>
        IAsyncTask task;
        public event EventHandler ExitSleep;

        System.ComponentModel.IContainer components = null;
        WUL.Ctrls.GImage gimgTip;
        WUL.Ctrls.GButton btnRetry;
        GLabel glblTip;
        private GPanel pnlbk;
        private GLabel labNotice;
        public iOSSetupAuthPage(IMobileDevice device)
        {
            InitializeComponent();
            this.device = device;
            // Cancels any wait still pending when the page goes away.
            this.Disposed += new EventHandler(SetupAuthPage_Disposed);
            
        }

        /// <summary>
        /// Replaces the device and starts a new wait, after which the task field refers to that
        /// newest wait.
        /// </summary>
        void LoadFromDevice(IMobileDevice device)
        {
            this.device = device; 
            if (device != null && device.DeviceInfo != null)
            {
                task = device.Connection.WaitReady(WaitReadyState.PairedOrTrust,
                    Program.MainForm.Handle, ConnectionOptions.None, OnDeviceReady, null);
            }
        }

        void SetupAuthPage_Disposed(object sender, EventArgs e)
        {
            if (task != null)
            {
                task.Cancel();
                task = null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // No wait is started without device info, so ExitSleep then only comes from the retry
            // button.
            if (device != null && device.DeviceInfo != null)
            {

                task = device.Connection.WaitReady(WaitReadyState.PairedOrTrust,
                    Program.MainForm.Handle, ConnectionOptions.None, OnDeviceReady, null);
            }
        }

        void OnDeviceReady(object sender, SyncCompletedEventArgs e)
        {
            // Cleared first, so a later disposal does not cancel an already finished task.
            task = null;
            // The disposal check keeps ExitSleep from firing on a page that is already gone.
            if (e.Result == SyncResult.Ok && !IsDisposed)
            {
                if (ExitSleep != null)
                    SafeInvoke(ExitSleep, this, EventArgs.Empty);
            }
            // Runs whatever the result was.
            this.AdjustUI();
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            // The device's display name fills the {0} slot of the localized prompt.
            this.glblTip.Text = String.Format(ML.GetText("INF_Trust", "Please tap the Trust pop-up on {0}"), device.Connection.DeviceInfo.DisplayName);
            this.btnRetry.Text = ML.GetText("INF_ShowAgain", "Show Again");
            this.labNotice.Text = ML.GetText("INF_NoticePopup", "Can't see this popup?");
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            // The callback raises ExitSleep without looking at the retry's result.
            device.Connection.RetryAuth(delegate(object ss, SyncCompletedEventArgs ee)
            {
                if (ExitSleep != null)
                    SafeInvoke(ExitSleep, this, EventArgs.Empty);
            }, null);
        }
        private void iOSSetupAuthPage_SizeChanged(object sender, EventArgs e)
        {
            AdjustUI();
        }

        private void AdjustUI()
        {
            // Centres the panel with integer division: a page of 1130 by 543 with a panel of 741
            // by 453 gives (194, 45).
            pnlbk.Location = new System.Drawing.Point((this.Width - pnlbk.Width) / 2, (this.Height - pnlbk.Height) / 2);
        }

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
            this.gimgTip = new WUL.Ctrls.GImage();
            this.btnRetry = new WUL.Ctrls.GButton();
            this.glblTip = new WUL.Ctrls.GLabel();
            this.pnlbk = new WUL.Ctrls.GPanel();
            this.labNotice = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gimgTip)).BeginInit();
            this.pnlbk.SuspendLayout();
            this.SuspendLayout();
            // 
            // gimgTip
            // 
            this.gimgTip.Location = new System.Drawing.Point(278, 59);
            this.gimgTip.Name = "gimgTip";
            this.gimgTip.Size = new System.Drawing.Size(184, 276);
            this.gimgTip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.gimgTip.SkinName = "IOSAuthImage";
            // 
            // btnRetry
            // 
            this.btnRetry.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRetry.AutoEllipsis = true;
            this.btnRetry.Location = new System.Drawing.Point(451, 397);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(124, 33);
            this.btnRetry.Spacing = 2;
            this.btnRetry.TabIndex = 72;
            this.btnRetry.Text = "Retry";
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // glblTip
            // 
            this.glblTip.AutoHeight = true;
            this.glblTip.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.glblTip.ForeColor = System.Drawing.Color.FromArgb(((int) (((byte) (32)))), ((int) (((byte) (32)))), ((int) (((byte) (32)))));
            this.glblTip.Location = new System.Drawing.Point(26, 20);
            this.glblTip.Name = "glblTip";
            this.glblTip.Size = new System.Drawing.Size(688, 17);
            this.glblTip.TabIndex = 73;
            this.glblTip.Text = "Choose Trust on your device if there is a popup";
            this.glblTip.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pnlbk
            // 
            this.pnlbk.BackColor = System.Drawing.Color.Transparent;
            this.pnlbk.GControls.Add(this.gimgTip);
            this.pnlbk.GControls.Add(this.glblTip);
            this.pnlbk.GControls.Add(this.btnRetry);
            this.pnlbk.GControls.Add(this.labNotice);
            this.pnlbk.Location = new System.Drawing.Point(195, 45);
            this.pnlbk.Name = "pnlbk";
            this.pnlbk.Size = new System.Drawing.Size(741, 453);
            this.pnlbk.TabIndex = 76;
            // 
            // labNotice
            // 
            this.labNotice.AutoSize = true;
            this.labNotice.Location = new System.Drawing.Point(188, 406);
            this.labNotice.Name = "labNotice";
            this.labNotice.Size = new System.Drawing.Size(126, 14);
            this.labNotice.TabIndex = 76;
            this.labNotice.Text = "Can‘t see this popup?";
            this.labNotice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // iOSSetupAuthPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.GControls.Add(this.pnlbk);
            this.Name = "iOSSetupAuthPage";
            this.Size = new System.Drawing.Size(1130, 543);
            this.SizeChanged += new System.EventHandler(this.iOSSetupAuthPage_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.gimgTip)).EndInit();
            this.pnlbk.ResumeLayout(false);
            this.pnlbk.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion


    }
}
