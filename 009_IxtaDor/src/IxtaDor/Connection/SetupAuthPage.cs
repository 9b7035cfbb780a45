/*
 * Shows a fixed-size panel that asks the user to authorize this PC on the device. The panel is
 * re-centred horizontally each time the page is resized. Its button asks the device connection to
 * retry authorization.
 */
using System;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Device;


namespace IxtaDor.Connection
{
    public class SetupAuthPage : BasePage
    {
		private System.ComponentModel.IContainer components;
		private GLabel lblTips;
		private GLabel labSleepTitle;
		private GImage imgSleep;
		private GButton btnRetry;
        private GLabel labNotice;
		private GLabel lblTips1;
        private GPanel pnlBk;

        public SetupAuthPage(IMobileDevice device)
        {
            InitializeComponent();
            this.device = device;
            Adjust();
            this.SizeChanged += SetupAuthPage_SizeChanged;
        }

        void SetupAuthPage_SizeChanged(object sender, EventArgs e)
        {
            Adjust();
        }

        void btnRetry_Click(object sender, EventArgs e)
        {
            // When this page is hosted in a ConnectForm that already holds a device, the retry
            // goes to that form's device. Otherwise it falls back to the device passed to the
            // constructor.
            if (this.FindForm() is ConnectForm && ConnectForm.Instance != null && ConnectForm.Instance.Device != null)
            {
                ConnectForm.Instance.Device.Connection.RetryAuth(null, null);
            }
            else
            {
                this.device.Connection.RetryAuth(null, null);
            }
        }

        private void Adjust()
        {
            // Centres the 1130-wide panel. For example, a 1330-wide page gives Left = (1330 -
            // 1130) / 2 = 100. A page narrower than the panel gives a negative Left.
            pnlBk.Left = (this.Width - pnlBk.Width) / 2;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.lblTips = new WUL.Ctrls.GLabel();
            this.labSleepTitle = new WUL.Ctrls.GLabel();
            this.imgSleep = new WUL.Ctrls.GImage();
            this.btnRetry = new WUL.Ctrls.GButton();
            this.labNotice = new WUL.Ctrls.GLabel();
            this.lblTips1 = new WUL.Ctrls.GLabel();
            this.pnlBk = new WUL.Ctrls.GPanel();
            ((System.ComponentModel.ISupportInitialize)(this.imgSleep)).BeginInit();
            this.pnlBk.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTips
            // 
            this.lblTips.AutoEllipsis = true;
            this.lblTips.AutoHeight = true;
            this.lblTips.Location = new System.Drawing.Point(366, 155);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(586, 14);
            this.lblTips.Text = "If you are still having problems, please try following steps.";
            // 
            // labSleepTitle
            // 
            this.labSleepTitle.AutoEllipsis = true;
            this.labSleepTitle.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labSleepTitle.Location = new System.Drawing.Point(365, 111);
            this.labSleepTitle.Name = "labSleepTitle";
            this.labSleepTitle.Size = new System.Drawing.Size(587, 19);
            this.labSleepTitle.Text = "Authorization on device is required in order to connect ";
            // 
            // imgSleep
            // 
            this.imgSleep.Location = new System.Drawing.Point(453, 191);
            this.imgSleep.Name = "imgSleep";
            this.imgSleep.Size = new System.Drawing.Size(224, 358);
            this.imgSleep.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgSleep.SkinName = "ImgAuthorization";
            // 
            // btnRetry
            // 
            this.btnRetry.BackgroundSkin = "BlueButton";
            this.btnRetry.Location = new System.Drawing.Point(974, 491);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(138, 31);
            this.btnRetry.Text = "I want to try again";
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // labNotice
            // 
            this.labNotice.AutoSize = true;
            this.labNotice.Location = new System.Drawing.Point(794, 499);
            this.labNotice.Name = "labNotice";
            this.labNotice.Size = new System.Drawing.Size(126, 14);
            this.labNotice.Text = "Can‘t see this popup?";
            this.labNotice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labNotice.Visible = false;
            // 
            // lblTips1
            // 
            this.lblTips1.AutoEllipsis = true;
            this.lblTips1.AutoHeight = true;
            this.lblTips1.Location = new System.Drawing.Point(365, 136);
            this.lblTips1.Name = "lblTips1";
            this.lblTips1.Size = new System.Drawing.Size(586, 14);
            this.lblTips1.TabIndex = 1;
            this.lblTips1.Text = "1.Please check your phone screen and authorize this PC as shown below";
            // 
            // pnlBk
            // 
            this.pnlBk.GControls.Add(this.lblTips);
            this.pnlBk.GControls.Add(this.imgSleep);
            this.pnlBk.GControls.Add(this.labSleepTitle);
            this.pnlBk.GControls.Add(this.lblTips1);
            this.pnlBk.GControls.Add(this.btnRetry);
            this.pnlBk.GControls.Add(this.labNotice);
            this.pnlBk.Location = new System.Drawing.Point(0, 3);
            this.pnlBk.Name = "pnlBk";

            this.pnlBk.Size = new System.Drawing.Size(1130, 543);
            // 
            // SetupAuthPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pnlBk);
            this.Name = "SetupAuthPage";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.imgSleep)).EndInit();
            this.pnlBk.ResumeLayout(false);
            this.pnlBk.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
