/*
 * Fourth step of the flow, which shows a pairing QR code supplied as a Bitmap and lets the user
 * confirm pairing. The bitmap can arrive through the constructor and be shown on Load, or be
 * replaced later through UpdateImage. Both paths store it in qrCode and assign it to imgImage,
 * which stretches it to a 200-pixel square. Completing checks the shared socket connection on
 * CollaboratMainForm: if it is online, EventCompleted is raised; if not, a modal failure message
 * appears instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using WUL.Ctrls;
using System.Net.Sockets;
using WUL.Localization;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using IxtaDor.Util;

namespace IxtaDor.DeviceRes
{
    [ToolboxItem(true)]
	public class CollaboratSteps4 : GUserControl
    {
        /// <summary>
        /// The last Bitmap accepted. It stays null until one is given, and later non-Bitmap
        /// arguments leave it unchanged.
        /// </summary>
        private Bitmap qrCode = null;

        private IContainer components = null;
        private GButton btnCompleted;
        private GImage imgImage;
        private GLabel labInfo;
        private GLabel labText;
        private GButton btnBack;
        private GImage imgIcon;
        private GLabel labTips;
		
        public CollaboratSteps4(object param)
        {
            InitializeComponent();
            // Any argument that is not a Bitmap, null included, is ignored, so the image box stays
            // empty until a Bitmap arrives.
            if (param != null)
            {
                if (param is Bitmap)
                {
                    qrCode = param as Bitmap;
                }
            }
        }

		private void CollaboratSteps4_Load(object sender, EventArgs e)
		{ 
			// Returning early also skips the analytics event, so this step is tracked only when
			// qrCode is set by the time Load runs.
			if(qrCode == null )
			{
				return;
			}
			try
			{
				imgImage.Image = qrCode;
			}
			catch (Exception ex)
			{
				Trace.Write("CollaboratSteps4_Load : " + ex);
			}

			SensorsHelper.TrackerEvent("FoneM_WC_Pairing_Device");
		}

		public void UpdateImage(object param)
		{
			// The update runs through SafeInvoke, and an exception from assigning the image is
			// written to Trace instead of propagating to the caller.
			SafeInvoke(new MethodInvoker(delegate ()
			{
				try
				{
					if (param != null)
					{
						if (param is Bitmap)
						{
							qrCode = param as Bitmap;
							imgImage.Image = qrCode;
						}
					}
				}
				catch (Exception ex)
				{
					Trace.Write("UpdateImage : " + ex);
				}
			}));
		}

		/// <summary>
		/// 配对完成
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCompleted_Click(object sender, EventArgs e)
        {
			var socketDevice = CollaboratMainForm.SocketDevice;
			// Pairing counts as done only if the shared device connection reports online at click
			// time. Otherwise the user stays on this step and sees a dialog owned by the main
			// form, with text looked up by key and default text passed with the key.
			if (socketDevice.Connection.IsOnline == true)
			{
				SensorsHelper.TrackerEvent("FoneM_WC_Pairing_Completed", "Paring_Completed_Source", "Click_Pairing_Completed");
				this.OnCompleted(sender, e);
			}
			else
			{
				SensorsHelper.TrackerEvent("FoneM_WC_Pairing_Failed_Popup");
				var msg = new CMessageBox2(ML.GetText("INF_CollaboratMsg1", "Pairing failed! Please check if your computer and phone are under the same WiFi and try pairing again"));
				msg.ShowDialog(Program.MainForm);
			}
        }

		private void btnBack_Click(object sender, EventArgs e)
		{
			this.OnEventBack(sender, e);
		}

		private void labTips_LocationChanged(object sender, EventArgs e)
		{
			var location = labTips.Location;
			// The same 21-pixel offset as the other steps applies here: a label at (278,476) puts
			// the icon at (257,476).
			imgIcon.Location = new Point(location.X - 21, location.Y);
		}

        #region  IO处理
        public event EventHandler EventCompleted;
        private void OnCompleted(object sender, EventArgs e)
        {
            var eve = EventCompleted;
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
            this.btnCompleted = new GButton();
            this.labInfo = new GLabel();
            this.labText = new GLabel();
            this.btnBack = new GButton();
            this.imgImage = new GImage();
            this.imgIcon = new GImage();
            this.labTips = new GLabel();
            ((ISupportInitialize)(this.imgImage)).BeginInit();
            ((ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCompleted
            // 
            this.btnCompleted.BackgroundSkin = "btnPrimary";
            this.btnCompleted.Font = new Font("Tahoma", 12F);
            this.btnCompleted.Location = new Point(295, 412);
            this.btnCompleted.Name = "btnCompleted";
            this.btnCompleted.Size = new Size(160, 40);
            this.btnCompleted.TabIndex = 5;
            this.btnCompleted.Text = "Completed";
            this.btnCompleted.Click += new EventHandler(this.btnCompleted_Click);
            // 
            // labInfo
            // 
            this.labInfo.Font = new Font("Tahoma", 10.5F);
            this.labInfo.Location = new Point(115, 71);
            this.labInfo.Name = "labInfo";
            this.labInfo.Padding = new Padding(24, 0, 24, 0);
            this.labInfo.Size = new Size(619, 38);
            this.labInfo.TabIndex = 6;
            this.labInfo.TabStop = true;
            this.labInfo.Text = "1. Open the Dr.Fone App, click the tab —— File Transfer\r\n2. Follow the directions on the app, scan the provided QR code";
            this.labInfo.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labText
            // 
            this.labText.Font = new Font("Tahoma", 13.5F, FontStyle.Bold);
            this.labText.ForeColor = Color.FromArgb(35, 35, 38);
            this.labText.Location = new Point(3, 40);
            this.labText.Name = "labText";
            this.labText.Size = new Size(844, 25);
            this.labText.TabIndex = 3;
            this.labText.Text = "Pairing your phone with PC";
            this.labText.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnBack
            // 
            this.btnBack.BackgroundSkin = "btnSecondary";
            this.btnBack.Font = new Font("Tahoma", 12F);
            this.btnBack.Location = new Point(461, 412);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(100, 40);
            this.btnBack.TabIndex = 7;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // imgImage
            // 
            this.imgImage.Location = new Point(325, 142);
            this.imgImage.Name = "imgImage";
            this.imgImage.Size = new Size(200, 200);
            this.imgImage.SizeMode = PictureBoxSizeMode.StretchImage;
            this.imgImage.TabIndex = 4;
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new Point(256, 476);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new Size(16, 16);
            this.imgIcon.SkinName = "ImgTipsIcon";
            this.imgIcon.TabIndex = 42;
            // 
            // labTips
            // 
            this.labTips.AutoEllipsis = true;
            this.labTips.AutoSize = true;
            this.labTips.Font = new Font("Tahoma", 9.5F);
            this.labTips.ForeColor = Color.FromArgb(102, 102, 102);
            this.labTips.Location = new Point(278, 476);
            this.labTips.Name = "labTips";
            this.labTips.Size = new Size(345, 16);
            this.labTips.TabIndex = 43;
            this.labTips.Text = "Please keep your phone and computer under the same wifi";
            this.labTips.TextAlign = ContentAlignment.MiddleCenter;
            this.labTips.LocationChanged += new EventHandler(this.labTips_LocationChanged);
            // 
            // CollaboratSteps4
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Font = new Font("Tahoma", 12F);
            this.GControls.Add(this.btnBack);
            this.GControls.Add(this.labText);
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.imgImage);
            this.GControls.Add(this.btnCompleted);
            this.GControls.Add(this.labTips);
            this.GControls.Add(this.imgIcon);
            this.Name = "CollaboratSteps4";
            this.Size = new Size(850, 543);
            this.Load += new EventHandler(this.CollaboratSteps4_Load);
            ((ISupportInitialize)(this.imgImage)).EndInit();
            ((ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
