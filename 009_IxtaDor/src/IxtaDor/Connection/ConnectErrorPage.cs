/*
 * Shows a connection-failed page: one wizard page holding numbered troubleshooting notes, a Retry
 * button, two links and a phone picture chosen by the device's platform. Clicking Retry raises
 * RetryConnect so whoever hosts the page can start connecting again. The two links open addresses
 * looked up by key from DrFoneConKit. The wizard is recentred horizontally each time the page is
 * resized.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using Foundation;

using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Core;
using WUL.Localization;
using WUL.WinAPI;
using WUL.Multimedia;

using MG=WUL.Ctrls.Html;
using ZALRELIN.Common;

using SyroMex.DrFoneBackpMac;

#endregion

namespace IxtaDor.Connection
{
    public class ConnectErrorPage : BasePage
    {
        public event EventHandler RetryConnect;
        private IContainer components;
        private GWizardControl guidePages;
        private GWizardPage failedPage;
        private GImage imgConnectFailed;
        private GLabel lblNotice;
        private GButton btnUSBTry;

        private GLabel lblNotice1;
        private GLabel lblNotice2;
        private GLabel lblNotice3;
        private GLinkLabel labSupportCt;
        private GLinkLabel labFAQ;
        private GImage imgConnectFailedPhoneImg;

        /// <summary>
        /// Setting a non-null device swaps the phone picture between the Android and iOS skins;
        /// setting null keeps whichever picture was last shown.
        /// </summary>
        public IMobileDevice Device
        {
            get { return device; }
            set
            {
                device = value;
                if (device != null)
                {
                    // Any platform other than Android gets the iOS picture.
                    if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                    {
                        imgConnectFailedPhoneImg.SkinName = "imgAndroidConnectFail";
                    }
                    else
                    {
                        imgConnectFailedPhoneImg.SkinName = "imgIOSConnectFail";
                    }
                }
            }
        }

        /// <summary>
        /// The device may be null, in which case the phone picture keeps the Android skin set in
        /// InitializeComponent.
        /// </summary>
        public ConnectErrorPage(IMobileDevice device)
        {
            InitializeComponent();

            this.device = device;

            // Centres the wizard once for the initial size; the SizeChanged handler added next
            // keeps it centred after that.
            Adjust();
            this.SizeChanged += new EventHandler(ConnectErrorPage_SizeChanged);

            // Both the text colour and the link colour take the shared font colour, so the links
            // look like the plain notices.
            labSupportCt.ForeColor = labSupportCt.LinkColor = Global.FontForeColor;
            labFAQ.ForeColor = labFAQ.LinkColor = Global.FontForeColor;

            if (device != null)
            {
                if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    imgConnectFailedPhoneImg.SkinName = "imgAndroidConnectFail";
                }
                else
                {
                    imgConnectFailedPhoneImg.SkinName = "imgIOSConnectFail";
                }
            }
        }

        private void ConnectErrorPage_SizeChanged(object sender, EventArgs e)
        {
            Adjust();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            OnRetryConnect(EventArgs.Empty);
        }

        /// <summary>
        /// RetryConnect is raised only when a handler is attached; with no subscriber, clicking
        /// Retry does nothing.
        /// </summary>
        private void OnRetryConnect(EventArgs e)
        {
            if (RetryConnect != null)
            {
                RetryConnect(this, e);
            }
        }

        private void lblGuide_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // The support address is looked up under the key SupportURL on every click rather than
            // being stored.
            FileUtils.OpenUrl((string)(NSString)DrFoneConKit.ObjectForKey("SupportURL"), true);
        }

        private void labFAQ_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            FileUtils.OpenUrl((string)(NSString)DrFoneConKit.ObjectForKey("ConnectDeviceFailedURL"), true);
        }

        /// <summary>
        /// For example, a page 1330 wide holding the 1130-wide wizard sets its left edge to 100; a
        /// page narrower than the wizard gives a negative left edge.
        /// </summary>
        private void Adjust()
        {
            guidePages.Left = (Width - guidePages.Width) / 2;
        }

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
            this.guidePages = new WUL.Ctrls.GWizardControl();
            this.failedPage = new WUL.Ctrls.GWizardPage();
            this.imgConnectFailed = new WUL.Ctrls.GImage();
            this.lblNotice = new WUL.Ctrls.GLabel();
            this.btnUSBTry = new WUL.Ctrls.GButton();
            this.lblNotice1 = new WUL.Ctrls.GLabel();
            this.lblNotice2 = new WUL.Ctrls.GLabel();
            this.lblNotice3 = new WUL.Ctrls.GLabel();
            this.labSupportCt = new WUL.Ctrls.GLinkLabel();
            this.labFAQ = new WUL.Ctrls.GLinkLabel();
            this.imgConnectFailedPhoneImg = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.guidePages)).BeginInit();
            this.guidePages.SuspendLayout();
            this.failedPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnectFailed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnectFailedPhoneImg)).BeginInit();
            this.SuspendLayout();
            // 
            // guidePages
            // 
            this.guidePages.ActivePage = this.failedPage;
            this.guidePages.Location = new System.Drawing.Point(0, 0);
            this.guidePages.Name = "guidePages";
            this.guidePages.Pages.AddRange(new WUL.Ctrls.GWizardPage[] {
            this.failedPage});
            this.guidePages.Size = new System.Drawing.Size(1130, 543);
            this.guidePages.TabStop = true;
            // 
            // failedPage
            // 
            this.failedPage.GControls.AddRange(new WUL.Ctrls.GControl[] {
            this.imgConnectFailed,
            this.lblNotice,
            this.btnUSBTry,
            this.lblNotice1,
            this.lblNotice2,
            this.lblNotice3,
            this.labSupportCt,
            this.labFAQ,
            this.imgConnectFailedPhoneImg});
            this.failedPage.Location = new System.Drawing.Point(0, 0);
            this.failedPage.Name = "failedPage";
            this.failedPage.Size = new System.Drawing.Size(1130, 543);
            this.failedPage.TabStop = false;
            // 
            // imgConnectFailed
            // 
            this.imgConnectFailed.Location = new System.Drawing.Point(674, 129);
            this.imgConnectFailed.Name = "imgConnectFailed";
            this.imgConnectFailed.Opacity = 0.8;
            this.imgConnectFailed.Size = new System.Drawing.Size(440, 284);
            this.imgConnectFailed.SkinName = "imgConnectFail";
            // 
            // lblNotice
            // 
            this.lblNotice.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNotice.Location = new System.Drawing.Point(84, 111);
            this.lblNotice.Name = "lblNotice";
            this.lblNotice.Size = new System.Drawing.Size(545, 53);
            this.lblNotice.Text = "Connect failed, please follow the tutorial below to fix:";
            // 
            // btnUSBTry
            // 
            this.btnUSBTry.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnUSBTry.Location = new System.Drawing.Point(96, 391);
            this.btnUSBTry.Name = "btnUSBTry";
            this.btnUSBTry.Size = new System.Drawing.Size(141, 32);
            this.btnUSBTry.Text = "Retry";
            this.btnUSBTry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // lblNotice1
            // 
            this.lblNotice1.AutoSize = true;
            this.lblNotice1.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblNotice1.Location = new System.Drawing.Point(93, 167);
            this.lblNotice1.Name = "lblNotice1";
            this.lblNotice1.Size = new System.Drawing.Size(179, 16);
            this.lblNotice1.TabIndex = 2;
            this.lblNotice1.Text = "1、Click \"Retry\" to reconnect.";
            // 
            // lblNotice2
            // 
            this.lblNotice2.AutoSize = true;
            this.lblNotice2.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblNotice2.Location = new System.Drawing.Point(93, 198);
            this.lblNotice2.Name = "lblNotice2";
            this.lblNotice2.Size = new System.Drawing.Size(214, 16);
            this.lblNotice2.TabIndex = 3;
            this.lblNotice2.Text = "2、Un-plug and plug the USB cable.";
            // 
            // lblNotice3
            // 
            this.lblNotice3.AutoSize = true;
            this.lblNotice3.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblNotice3.Location = new System.Drawing.Point(93, 229);
            this.lblNotice3.Name = "lblNotice3";
            this.lblNotice3.Size = new System.Drawing.Size(180, 16);
            this.lblNotice3.TabIndex = 4;
            this.lblNotice3.Text = "3、Change another USD port.";
            // 
            // labSupportCt
            // 
            this.labSupportCt.AutoSize = true;
            this.labSupportCt.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.labSupportCt.Location = new System.Drawing.Point(93, 291);
            this.labSupportCt.Name = "labSupportCt";
            this.labSupportCt.Size = new System.Drawing.Size(184, 16);
            this.labSupportCt.TabStop = true;
            this.labSupportCt.Text = "5. Contact our Support Center.";
            this.labSupportCt.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lblGuide_LinkClicked);
            // 
            // labFAQ
            // 
            this.labFAQ.AutoSize = true;
            this.labFAQ.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.labFAQ.Location = new System.Drawing.Point(93, 260);
            this.labFAQ.Name = "labFAQ";
            this.labFAQ.Size = new System.Drawing.Size(57, 16);
            this.labFAQ.TabIndex = 7;
            this.labFAQ.TabStop = true;
            this.labFAQ.Text = "4. FAQs.";
            this.labFAQ.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.labFAQ_LinkClicked);
            // 
            // imgConnectFailedPhoneImg
            // 
            this.imgConnectFailedPhoneImg.Location = new System.Drawing.Point(652, 44);
            this.imgConnectFailedPhoneImg.Name = "imgConnectFailedPhoneImg";
            this.imgConnectFailedPhoneImg.Size = new System.Drawing.Size(274, 463);
            this.imgConnectFailedPhoneImg.SkinName = "imgAndroidConnectFail";
            // 
            // ConnectErrorPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.AddRange(new WUL.Ctrls.GControl[] {
            this.guidePages});
            this.Name = "ConnectErrorPage";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.guidePages)).EndInit();
            this.guidePages.ResumeLayout(false);
            this.failedPage.ResumeLayout(false);
            this.failedPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnectFailed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnectFailedPhoneImg)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
