/*
 * Shows a connection guide: a panel of tips and a link for a device that is connected but not
 * recognized. The constructor builds the controls, centers the panel, and centers it again on
 * every resize. OnLanguageChanged swaps the guide and link texts for localized strings. Clicking
 * the link raises UnrecognizedLinkClick with the page as sender.
 */
using System;
using System.Drawing;
using WUL.Ctrls;

namespace IxtaDor.DeviceInfo
{
    public class WelcomePage : BasePage
    {
        public WelcomePage()
        {
            // This must run before Adjust, which reads pnlBk and only exists once this creates it.
            InitializeComponent();

            this.Adjust();

            this.SizeChanged += new EventHandler(WelcomePage_SizeChanged);
        }

        void WelcomePage_SizeChanged(object sender, EventArgs e)
        {
            this.Adjust();
        }


        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            
            lbConnectGuideTitle.Text = WUL.Localization.ML.GetText("TGS_Connect_Guide_Title", "提示：");
            lbConnectGuide.Text = WUL.Localization.ML.GetText("TGS_Connect_Guide", "1. 连接设备，请打开设备锁屏. \n 2. 请确认 USB 连接正常");
            lblUnDevice.Text = WUL.Localization.ML.GetText("TGS_Connect_Unrecognized", "Device is connected but unrecognized?");
        }

        private void Adjust()
        {
            // Both page and panel start 1130 wide, giving Left 0; a page 930 wide gives -100,
            // clipping the panel equally on both sides.
            pnlBk.Left = (this.Width - pnlBk.Width) / 2;            
        }   

        public event EventHandler UnrecognizedLinkClick;
        private void lblUnDevice_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // With no subscriber the click does nothing.
            if (UnrecognizedLinkClick != null)
            {
                UnrecognizedLinkClick(this, EventArgs.Empty);
            }
        }

        private System.ComponentModel.IContainer components;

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
        /// Visible controls sit in pnlBk; gPanel1 spans x 679 to 1129 on the right and holds the
        /// large image.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgwelCome = new WUL.Ctrls.GImage();
            this.labwelcomeTips1 = new WUL.Ctrls.GLabel();
            this.labSupportDevice = new WUL.Ctrls.GLabel();
            this.labAndroidDevice = new WUL.Ctrls.GLabel();
            this.labIosDevice = new WUL.Ctrls.GLabel();
            this.imgIOSLogo = new WUL.Ctrls.GImage();
            this.imgAndroidLogo = new WUL.Ctrls.GImage();
            this.lbiPodInfo = new WUL.Ctrls.GLabel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.lbinfo = new WUL.Ctrls.GLabel();
            this.imgHline = new WUL.Ctrls.GImage();
            this.pnlBk = new WUL.Ctrls.GPanel();
            this.lbConnectGuide = new WUL.Ctrls.GLabel();
            this.lbConnectGuideTitle = new WUL.Ctrls.GLabel();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.lblUnDevice = new WUL.Ctrls.GLinkLabel();
            this.gImage2 = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgwelCome)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgIOSLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgHline)).BeginInit();
            this.pnlBk.SuspendLayout();
            this.gPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
            this.SuspendLayout();
            // 
            // imgwelCome
            // 
            this.imgwelCome.Location = new System.Drawing.Point(100, 79);
            this.imgwelCome.Name = "imgwelCome";
            this.imgwelCome.Size = new System.Drawing.Size(250, 426);
            this.imgwelCome.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgwelCome.SkinName = "imgIOSDisConnected";
            this.imgwelCome.TabIndex = 14;
            // 
            // labwelcomeTips1
            // 
            this.labwelcomeTips1.AutoHeight = true;
            this.labwelcomeTips1.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labwelcomeTips1.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.labwelcomeTips1.Location = new System.Drawing.Point(48, 120);
            this.labwelcomeTips1.Name = "labwelcomeTips1";
            this.labwelcomeTips1.Size = new System.Drawing.Size(485, 21);
            this.labwelcomeTips1.TabIndex = 13;
            this.labwelcomeTips1.Text = "Connect your device via USB to start using IxtaDor";
            this.labwelcomeTips1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // labSupportDevice
            // 
            this.labSupportDevice.AutoHeight = true;
            this.labSupportDevice.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labSupportDevice.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.labSupportDevice.Location = new System.Drawing.Point(48, 258);
            this.labSupportDevice.Name = "labSupportDevice";
            this.labSupportDevice.Size = new System.Drawing.Size(297, 15);
            this.labSupportDevice.TabIndex = 15;
            this.labSupportDevice.Text = "Devices supported";
            this.labSupportDevice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labSupportDevice.Visible = false;
            // 
            // labAndroidDevice
            // 
            this.labAndroidDevice.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labAndroidDevice.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.labAndroidDevice.Location = new System.Drawing.Point(79, 320);
            this.labAndroidDevice.Name = "labAndroidDevice";
            this.labAndroidDevice.Size = new System.Drawing.Size(589, 32);
            this.labAndroidDevice.TabIndex = 16;
            this.labAndroidDevice.Text = "Devices with Android 2.1 or later";
            this.labAndroidDevice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labAndroidDevice.Visible = false;
            // 
            // labIosDevice
            // 
            this.labIosDevice.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labIosDevice.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.labIosDevice.Location = new System.Drawing.Point(79, 286);
            this.labIosDevice.Name = "labIosDevice";
            this.labIosDevice.Size = new System.Drawing.Size(589, 32);
            this.labIosDevice.TabIndex = 17;
            this.labIosDevice.Text = "iPhone, iPad, iPod touch with iOS 5 or later";
            this.labIosDevice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labIosDevice.Visible = false;
            // 
            // imgIOSLogo
            // 
            this.imgIOSLogo.Location = new System.Drawing.Point(48, 295);
            this.imgIOSLogo.Name = "imgIOSLogo";
            this.imgIOSLogo.Size = new System.Drawing.Size(15, 17);
            this.imgIOSLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgIOSLogo.SkinName = "imgIOSlogo";
            this.imgIOSLogo.TabIndex = 12;
            this.imgIOSLogo.Visible = false;
            // 
            // imgAndroidLogo
            // 
            this.imgAndroidLogo.Location = new System.Drawing.Point(48, 327);
            this.imgAndroidLogo.Name = "imgAndroidLogo";
            this.imgAndroidLogo.Size = new System.Drawing.Size(15, 18);
            this.imgAndroidLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgAndroidLogo.SkinName = "imgAndroidLogo";
            this.imgAndroidLogo.TabIndex = 18;
            this.imgAndroidLogo.Visible = false;
            // 
            // lbiPodInfo
            // 
            this.lbiPodInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbiPodInfo.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.lbiPodInfo.Location = new System.Drawing.Point(79, 355);
            this.lbiPodInfo.Name = "lbiPodInfo";
            this.lbiPodInfo.Size = new System.Drawing.Size(589, 32);
            this.lbiPodInfo.TabIndex = 20;
            this.lbiPodInfo.Text = "iPod Classic, Nano, Shuffle with iPod OS 1.0 or late";
            this.lbiPodInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbiPodInfo.Visible = false;
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(48, 360);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(12, 21);
            this.gImage1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.gImage1.SkinName = "imgIpodLogo";
            this.gImage1.TabIndex = 21;
            this.gImage1.Visible = false;
            // 
            // lbinfo
            // 
            this.lbinfo.AutoHeight = true;
            this.lbinfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbinfo.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.lbinfo.Location = new System.Drawing.Point(48, 184);
            this.lbinfo.Name = "lbinfo";
            this.lbinfo.Size = new System.Drawing.Size(588, 30);
            this.lbinfo.TabIndex = 22;
            this.lbinfo.Text = "IxtaDor is your one stop solution that lets you manage both your Android and ios device in one converient place.";
            // 
            // imgHline
            // 
            this.imgHline.Location = new System.Drawing.Point(48, 240);
            this.imgHline.Name = "imgHline";
            this.imgHline.Size = new System.Drawing.Size(619, 2);
            this.imgHline.SkinName = "imgHLine";
            // 
            // pnlBk
            // 
            this.pnlBk.GControls.Add(this.gImage1);
            this.pnlBk.GControls.Add(this.labwelcomeTips1);
            this.pnlBk.GControls.Add(this.lbiPodInfo);
            this.pnlBk.GControls.Add(this.imgAndroidLogo);
            this.pnlBk.GControls.Add(this.imgIOSLogo);
            this.pnlBk.GControls.Add(this.imgHline);
            this.pnlBk.GControls.Add(this.lbConnectGuide);
            this.pnlBk.GControls.Add(this.labIosDevice);
            this.pnlBk.GControls.Add(this.lbinfo);
            this.pnlBk.GControls.Add(this.lbConnectGuideTitle);
            this.pnlBk.GControls.Add(this.labAndroidDevice);
            this.pnlBk.GControls.Add(this.labSupportDevice);
            this.pnlBk.GControls.Add(this.gPanel1);
            this.pnlBk.GControls.Add(this.lblUnDevice);
            this.pnlBk.GControls.Add(this.gImage2);
            this.pnlBk.Location = new System.Drawing.Point(0, 0);
            this.pnlBk.Name = "pnlBk";
            this.pnlBk.Size = new System.Drawing.Size(1130, 543);
            // 
            // lbConnectGuide
            // 
            this.lbConnectGuide.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lbConnectGuide.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.lbConnectGuide.Location = new System.Drawing.Point(48, 307);
            this.lbConnectGuide.Name = "lbConnectGuide";
            this.lbConnectGuide.Size = new System.Drawing.Size(589, 54);
            this.lbConnectGuide.TabIndex = 17;
            this.lbConnectGuide.Text = "1. 连接设备，请打开设备锁屏;\r\n2. 请确认 USB 连接正常.";
            // 
            // lbConnectGuideTitle
            // 
            this.lbConnectGuideTitle.AutoHeight = true;
            this.lbConnectGuideTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lbConnectGuideTitle.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.lbConnectGuideTitle.Location = new System.Drawing.Point(48, 286);
            this.lbConnectGuideTitle.Name = "lbConnectGuideTitle";
            this.lbConnectGuideTitle.Size = new System.Drawing.Size(297, 15);
            this.lbConnectGuideTitle.TabIndex = 15;
            this.lbConnectGuideTitle.Text = "提示：";
            this.lbConnectGuideTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.gPanel1.GControls.Add(this.imgwelCome);
            this.gPanel1.Location = new System.Drawing.Point(679, 0);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(450, 543);
            // 
            // lblUnDevice
            // 
            this.lblUnDevice.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblUnDevice.AutoHeight = true;
            this.lblUnDevice.Font = new System.Drawing.Font("Open Sans", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUnDevice.ForeColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblUnDevice.LinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblUnDevice.Location = new System.Drawing.Point(73, 358);
            this.lblUnDevice.Name = "lblUnDevice";
            this.lblUnDevice.Size = new System.Drawing.Size(454, 19);
            this.lblUnDevice.TabIndex = 25;
            this.lblUnDevice.TabStop = true;
            this.lblUnDevice.Text = "设备已连接，无法识别？";
            this.lblUnDevice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUnDevice.UseCompatibleTextRendering = true;
            this.lblUnDevice.VisitedLinkColor = System.Drawing.Color.FromArgb(46, 128, 203);
            this.lblUnDevice.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lblUnDevice_LinkClicked);
            // 
            // gImage2
            // 
            this.gImage2.Location = new System.Drawing.Point(47, 357);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new System.Drawing.Size(20, 20);
            this.gImage2.SkinName = "SmallQuestionIcon";
            this.gImage2.TabIndex = 24;
            // 
            // WelcomePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundSkin = "DeviceInfoBkg";
            this.GControls.Add(this.pnlBk);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "WelcomePage";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.imgwelCome)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgIOSLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAndroidLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgHline)).EndInit();
            this.pnlBk.ResumeLayout(false);
            this.pnlBk.PerformLayout();
            this.gPanel1.ResumeLayout(false);
            this.gPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private WUL.Ctrls.GImage imgwelCome;
        private WUL.Ctrls.GLabel labwelcomeTips1;
        private WUL.Ctrls.GLabel labSupportDevice;
        private WUL.Ctrls.GLabel labAndroidDevice;
        private WUL.Ctrls.GLabel labIosDevice;
        private WUL.Ctrls.GImage imgIOSLogo;
        private WUL.Ctrls.GImage imgAndroidLogo;
        private WUL.Ctrls.GLabel lbiPodInfo;
        private WUL.Ctrls.GImage gImage1;
        private WUL.Ctrls.GLabel lbinfo;
        private WUL.Ctrls.GImage imgHline;
        /// <summary>
        /// Outer panel that Adjust moves horizontally.
        /// </summary>
        private WUL.Ctrls.GPanel pnlBk;
        private WUL.Ctrls.GPanel gPanel1;
        private WUL.Ctrls.GLabel lbConnectGuide;
        private WUL.Ctrls.GLabel lbConnectGuideTitle;
        private WUL.Ctrls.GLinkLabel lblUnDevice;
        private WUL.Ctrls.GImage gImage2;
    }
}
