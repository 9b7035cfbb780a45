/*
 * Builds a static troubleshooting page for a device that won't connect. A full-page background
 * image sits under a grey left panel holding a device picture. On the right are a title, a divider
 * line and two tips. The page only stores the device and attaches no event handlers.
 */
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Device;

namespace IxtaDor.Connection
{
    public class SetupSleepPage : BasePage
    {
        private System.ComponentModel.IContainer components;
        private GImage gImage1;
		private GLabel labSleepTitle;
		private GLabel labTip1;
        private GLabel labTip2;
        private GImage imgSleep2;
        private GImage imgHline;
        private GPanel gPanel1;

        public SetupSleepPage(IMobileDevice device)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the controls exist before the device is set.
            this.device = device;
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
            this.labSleepTitle = new WUL.Ctrls.GLabel();
            this.labTip1 = new WUL.Ctrls.GLabel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.labTip2 = new WUL.Ctrls.GLabel();
            this.imgSleep2 = new WUL.Ctrls.GImage();
            this.imgHline = new WUL.Ctrls.GImage();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgSleep2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgHline)).BeginInit();
            this.gPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labSleepTitle
            // 
            this.labSleepTitle.AutoHeight = true;
            this.labSleepTitle.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labSleepTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.labSleepTitle.Location = new System.Drawing.Point(675, 167);
            this.labSleepTitle.Name = "labSleepTitle";
            this.labSleepTitle.Size = new System.Drawing.Size(420, 42);
            this.labSleepTitle.Text = "Trouble connecting to your device?";
            this.labSleepTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // labTip1
            // 
            this.labTip1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labTip1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.labTip1.Location = new System.Drawing.Point(574, 180);
            this.labTip1.Name = "labTip1";
            this.labTip1.Size = new System.Drawing.Size(530, 30);
            this.labTip1.Text = "1. Reconnect your device to the computer and try again";
            // 
            // gImage1
            // 
            this.gImage1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gImage1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gImage1.Location = new System.Drawing.Point(0, 0);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(1130, 543);
            this.gImage1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.gImage1.SkinName = "DeviceInfoBkg";
            this.gImage1.TabIndex = 1;
            // 
            // labTip2
            // 
            this.labTip2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labTip2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.labTip2.Location = new System.Drawing.Point(574, 212);
            this.labTip2.Name = "labTip2";
            this.labTip2.Size = new System.Drawing.Size(530, 30);
            this.labTip2.Text = "2. Check your device for a notification where a security authentication is prompted. ";


            this.labTip2.TabIndex = 4;
            // 
            // imgSleep2
            // 
            this.imgSleep2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.imgSleep2.Location = new System.Drawing.Point(100, 58);
            this.imgSleep2.Name = "imgSleep2";
            this.imgSleep2.Size = new System.Drawing.Size(250, 426);
            this.imgSleep2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgSleep2.SkinName = "imgIOSDisConnected";
            this.imgSleep2.TabIndex = 3;
            // 
            // imgHline
            // 
            this.imgHline.Location = new System.Drawing.Point(573, 152);
            this.imgHline.Name = "imgHline";
            this.imgHline.Size = new System.Drawing.Size(528, 2);
            this.imgHline.SkinName = "imgHLine";
            this.imgHline.TabIndex = 5;
            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.gPanel1.GControls.Add(this.imgSleep2);
            this.gPanel1.Location = new System.Drawing.Point(0, 0);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(450, 543);
            this.gPanel1.TabIndex = 6;
            // 
            // SetupSleepPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.gImage1);
            this.GControls.Add(this.labTip1);
            this.GControls.Add(this.labSleepTitle);
            this.GControls.Add(this.labTip2);
            this.GControls.Add(this.imgHline);
            this.GControls.Add(this.gPanel1);
            this.Name = "SetupSleepPage";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgSleep2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgHline)).EndInit();
            this.gPanel1.ResumeLayout(false);
            this.gPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
