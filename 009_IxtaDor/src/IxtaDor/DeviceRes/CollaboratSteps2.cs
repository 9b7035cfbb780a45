/*
 * Second step of a multi-step flow that shows a fixed QR code image and a link for getting the
 * phone app, records analytics events, and reports the user's choice through EventInstall and
 * EventBack. The host subscribes to those events to move between steps, so this control holds no
 * navigation state of its own, and the tip icon follows the tips label whenever the label moves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using IxtaDor.Util;

namespace IxtaDor.DeviceRes
{
    [ToolboxItem(true)]
    public class CollaboratSteps2 : GUserControl
    {
        /// <summary>
        /// Passed to Global.OpenUrl when the link part of labInfo's text is clicked.
        /// </summary>
        private const string appUrl = "http://cbs.syromex.com/go.php?pid=3367&m=c1";

        private IContainer components = null;
        private GButton btnInstall;
        private GImage imgImage;
        private GLabel labText;
        private GButton btnBack;
        private GLinkLabel labInfo;
        private GLabel labTips;
        private GImage imgIcon;

        public CollaboratSteps2()
        {
            InitializeComponent();
        }

        private void CollaboratSteps2_Load(object sender, EventArgs e)
        {
			SensorsHelper.TrackerEvent("FoneM_WC_Install_App");
        }

        private void btnInstall_Click(object sender, EventArgs e)
        {
			SensorsHelper.TrackerEvent("FoneM_WC_Click_Installed");
			// The clicked button is forwarded as sender, not this control, so subscribers receive
			// the GButton.
			this.OnEventInstall(sender, e);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.OnEventBack(sender, e);
        }

        private void labInfo_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
			SensorsHelper.TrackerEvent("FoneM_WC_Click_Installed_GP");
			Global.OpenUrl(appUrl);
        }

        private void labTips_LocationChanged(object sender, EventArgs e)
        {
            var location = labTips.Location;
            // Keeps the 16-pixel icon 21 pixels left of the label on the same row, leaving a
            // 5-pixel gap: a label at (141,476) puts the icon at (120,476).
            imgIcon.Location = new Point(location.X - 21, location.Y);
        }

        #region IO处理
        public event EventHandler EventInstall;

        private void OnEventInstall(object sender, EventArgs e)
        {
            // Copying the delegate first means a handler removed between the null test and the
            // call cannot cause a null invocation.
            var eve = EventInstall;
            if (eve != null)
                eve(sender, e);
        }

        public event EventHandler EventBack;

        private void OnEventBack(object sender, EventArgs e)
        {
            var eve = EventBack;
            if (eve != null)
                eve(sender, e);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnInstall = new GButton();
            this.imgImage = new GImage();
            this.labInfo = new GLinkLabel();
            this.labText = new GLabel();
            this.btnBack = new GButton();
            this.labTips = new GLabel();
            this.imgIcon = new GImage();
            ((ISupportInitialize)(this.imgImage)).BeginInit();
            ((ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnInstall
            // 
            this.btnInstall.BackgroundSkin = "btnPrimary";
            this.btnInstall.Font = new Font("Tahoma", 12F);
            this.btnInstall.Location = new Point(295, 412);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new Size(160, 40);
            this.btnInstall.Text = "Installed";
            this.btnInstall.Click += new EventHandler(this.btnInstall_Click);
            // 
            // imgImage
            // 
            this.imgImage.Location = new Point(325, 142);
            this.imgImage.Name = "imgImage";
            this.imgImage.Size = new Size(200, 200);
            this.imgImage.SkinName = "imgDrFoneAppQACode";
            // 
            // labInfo
            // 
            this.labInfo.Font = new Font("Tahoma", 10.5F);
            this.labInfo.LinkColor = Color.FromArgb(0, 117, 255);
            this.labInfo.Location = new Point(115, 71);
            this.labInfo.Name = "labInfo";
            this.labInfo.Padding = new Padding(24, 0, 24, 0);
            this.labInfo.Size = new Size(619, 38);
            this.labInfo.TabIndex = 1;
            this.labInfo.TabStop = true;
            this.labInfo.Text = "In order to receive files on your mobile phone in real time.\r\nPlease SCAN THE QR CODE or <a>open in Google Play</a> to download the app.";
            this.labInfo.TextAlign = ContentAlignment.MiddleCenter;
            this.labInfo.UseCompatibleTextRendering = true;
            this.labInfo.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.labInfo_LinkClicked);
            // 
            // labText
            // 
            this.labText.Font = new Font("Tahoma", 13.5F, FontStyle.Bold);
            this.labText.ForeColor = Color.FromArgb(35, 35, 38);
            this.labText.Location = new Point(3, 40);
            this.labText.Name = "labText";
            this.labText.Size = new Size(844, 25);
            this.labText.Text = "Get Dr.Fone app on your phone";
            this.labText.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnBack
            // 
            this.btnBack.BackgroundSkin = "btnSecondary";
            this.btnBack.Font = new Font("Tahoma", 12F);
            this.btnBack.Location = new Point(461, 412);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(100, 40);
            this.btnBack.TabIndex = 2;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // labTips
            // 
            this.labTips.AutoEllipsis = true;
            this.labTips.AutoHeight = true;
            this.labTips.AutoSize = true;
            this.labTips.Font = new Font("Tahoma", 9.5F);
            this.labTips.ForeColor = Color.FromArgb(102, 102, 102);
            this.labTips.Location = new Point(141, 476);
            this.labTips.MaximumSize = new Size(750, 0);
            this.labTips.Name = "labTips";
            this.labTips.Size = new Size(648, 16);
            this.labTips.TabIndex = 41;
            this.labTips.Text = "Make sure your mobile app version is higher than V4.1.4, otherwise the transfer function may not work properly";
            this.labTips.TextAlign = ContentAlignment.TopCenter;
            this.labTips.LocationChanged += new EventHandler(this.labTips_LocationChanged);
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new Point(120, 476);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new Size(16, 16);
            this.imgIcon.SkinName = "ImgTipsIcon";
            this.imgIcon.TabIndex = 40;
            // 
            // CollaboratSteps2
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ForeColor = Color.FromArgb(70, 70, 75);
            this.GControls.Add(this.labText);
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.imgImage);
            this.GControls.Add(this.btnInstall);
            this.GControls.Add(this.btnBack);
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.labTips);
            this.Name = "CollaboratSteps2";
            this.Size = new Size(850, 543);
            this.Load += new EventHandler(this.CollaboratSteps2_Load);
            ((ISupportInitialize)(this.imgImage)).EndInit();
            ((ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
