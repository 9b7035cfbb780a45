/*
 * Third step of the flow, which asks the user to put the computer and phone on the same wireless
 * network. It shows a static guide image and raises EventContinue or EventBack for the host to act
 * on. On load it walks the machine's network interfaces, counting those that are up and the
 * wireless ones among them, then records an analytics event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using IxtaDor.Util;

namespace IxtaDor.DeviceRes
{
    [ToolboxItem(true)]
    public class CollaboratSteps3 : GUserControl
    {
        private IContainer components = null;
        private GLabel labText;
        private GImage imgImage;
        private GButton btnContinue;
        private GButton btnBack;
        private GLabel labInfo;

        public CollaboratSteps3()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only interfaces whose status is Up are counted, and wireless ones are counted inside
        /// that branch, so wifiConnection never exceeds numConnection.
        /// </summary>
        private void CollaboratSteps3_Load(object sender, EventArgs e)
        {
            int numConnection = 0;//所有已连接
            int wifiConnection = 0;//dwifi已连接
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    numConnection++;
                    if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                        wifiConnection++;
                }
            }
			SensorsHelper.TrackerEvent("FoneM_WC_Connect_WiFi");
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            // The event is tracked before EventContinue is raised, so it is recorded even if a
            // subscriber throws.
            SensorsHelper.TrackerEvent("FoneM_WC_Click_Continue");
            this.OnEventContinue(sender, e);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Unlike Continue, going back sends no analytics event.
            this.OnEventBack(sender, e);
        }

        private void labInfo_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {

        }

        #region IO处理
        public event EventHandler EventContinue;

        private void OnEventContinue(object sender, EventArgs e)
        {
            // The local copy keeps the last subscriber from detaching between the check and the
            // call.
            var eve = EventContinue;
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

        /// <summary>
        /// The designer container is released only on explicit disposal, and then disposal always
        /// passes to the base class.
        /// </summary>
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
            this.labText = new GLabel();
            this.imgImage = new GImage();
            this.btnContinue = new GButton();
            this.btnBack = new GButton();
            this.labInfo = new GLabel();
            ((ISupportInitialize)(this.imgImage)).BeginInit();
            this.SuspendLayout();
            // 
            // labText
            // 
            this.labText.Font = new Font("Tahoma", 13.5F, FontStyle.Bold);
            this.labText.ForeColor = Color.FromArgb(35, 35, 38);
            this.labText.Location = new Point(3, 40);
            this.labText.Name = "labText";
            this.labText.Size = new Size(844, 25);
            this.labText.TabIndex = 8;
            this.labText.Text = "Connect to the same WiFi";
            this.labText.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // imgImage
            // 
            this.imgImage.Location = new Point(205, 142);
            this.imgImage.Name = "imgImage";
            this.imgImage.Size = new Size(440, 199);
            this.imgImage.SkinName = "ImgCGuide3";
            this.imgImage.TabIndex = 6;
            // 
            // btnContinue
            // 
            this.btnContinue.BackgroundSkin = "btnPrimary";
            this.btnContinue.Font = new Font("Tahoma", 12F);
            this.btnContinue.Location = new Point(295, 412);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new Size(160, 40);
            this.btnContinue.TabIndex = 7;
            this.btnContinue.Text = "Continue";
            this.btnContinue.Click += new EventHandler(this.btnContinue_Click);
            // 
            // btnBack
            // 
            this.btnBack.BackgroundSkin = "btnSecondary";
            this.btnBack.Font = new Font("Tahoma", 12F);
            this.btnBack.Location = new Point(461, 412);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(100, 40);
            this.btnBack.TabIndex = 10;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // labInfo
            // 
            this.labInfo.AutoEllipsis = true;
            this.labInfo.AutoSize = true;
            this.labInfo.Font = new Font("Tahoma", 9.5F);
            this.labInfo.ForeColor = Color.FromArgb(102, 102, 102);
            this.labInfo.Location = new Point(279, 82);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new Size(301, 16);
            this.labInfo.TabIndex = 42;
            this.labInfo.Text = "Connect your computer and phone to the same wifi";
            this.labInfo.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // CollaboratSteps3
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.btnContinue);
            this.GControls.Add(this.imgImage);
            this.GControls.Add(this.labText);
            this.GControls.Add(this.btnBack);
            this.GControls.Add(this.labInfo);
            this.Name = "CollaboratSteps3";
            this.Size = new Size(850, 543);
            this.Load += new EventHandler(this.CollaboratSteps3_Load);
            ((ISupportInitialize)(this.imgImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
