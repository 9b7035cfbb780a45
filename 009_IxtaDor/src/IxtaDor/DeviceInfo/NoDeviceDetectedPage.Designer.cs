namespace IxtaDor.DeviceInfo
{
	partial class NoDeviceDetectedPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			this.lbNoDeviceTitle = new WUL.Ctrls.GLabel();
			this.gImage1 = new WUL.Ctrls.GImage();
			this.gImage2 = new WUL.Ctrls.GImage();
			this.gImage4 = new WUL.Ctrls.GImage();
			this.lbCheckUsb = new WUL.Ctrls.GLabel();
			this.lbRebootDevice = new WUL.Ctrls.GLabel();
			this.lkRepairiOS = new WUL.Ctrls.GLinkLabel();
			this.btnBack = new WUL.Ctrls.GButton();
			this.pnlCommon = new WUL.Ctrls.GPanel();
			this.gImage3 = new WUL.Ctrls.GImage();
			this.lbUnlockIOS = new WUL.Ctrls.GLabel();
			this.imgLine = new WUL.Ctrls.GImage();
			((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gImage4)).BeginInit();
			this.pnlCommon.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gImage3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgLine)).BeginInit();
			this.SuspendLayout();
			// 
			// lbNoDeviceTitle
			// 
			this.lbNoDeviceTitle.Font = new System.Drawing.Font("Tahoma", 9.5F, System.Drawing.FontStyle.Bold);
			this.lbNoDeviceTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
			this.lbNoDeviceTitle.Location = new System.Drawing.Point(98, 7);
			this.lbNoDeviceTitle.Name = "lbNoDeviceTitle";
			this.lbNoDeviceTitle.Size = new System.Drawing.Size(815, 30);
			this.lbNoDeviceTitle.Text = "Device has connected but unrecognized，you can check as below：";
			this.lbNoDeviceTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gImage1
			// 
			this.gImage1.BackColor = System.Drawing.Color.Transparent;
			this.gImage1.Location = new System.Drawing.Point(235, 0);
			this.gImage1.Name = "gImage1";
			this.gImage1.Size = new System.Drawing.Size(226, 347);
			this.gImage1.SkinName = "ConnectDevErrorImgs(0)";
			// 
			// gImage2
			// 
			this.gImage2.BackColor = System.Drawing.Color.Transparent;
			this.gImage2.Location = new System.Drawing.Point(470, 0);
			this.gImage2.Name = "gImage2";
			this.gImage2.Size = new System.Drawing.Size(226, 347);
			this.gImage2.SkinName = "ConnectDevErrorImgs(1)";
			// 
			// gImage4
			// 
			this.gImage4.BackColor = System.Drawing.Color.Transparent;
			this.gImage4.Location = new System.Drawing.Point(704, 0);
			this.gImage4.Name = "gImage4";
			this.gImage4.Size = new System.Drawing.Size(226, 347);
			this.gImage4.SkinName = "ConnectDevErrorImgs(3)";
			// 
			// lbCheckUsb
			// 
			this.lbCheckUsb.AutoEllipsis = true;
			this.lbCheckUsb.Font = new System.Drawing.Font("Tahoma", 9F);
			this.lbCheckUsb.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
			this.lbCheckUsb.Location = new System.Drawing.Point(249, 376);
			this.lbCheckUsb.Name = "lbCheckUsb";
			this.lbCheckUsb.Size = new System.Drawing.Size(200, 70);
			this.lbCheckUsb.Text = "check usb connection";
			this.lbCheckUsb.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lbRebootDevice
			// 
			this.lbRebootDevice.AutoEllipsis = true;
			this.lbRebootDevice.Font = new System.Drawing.Font("Tahoma", 9F);
			this.lbRebootDevice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
			this.lbRebootDevice.Location = new System.Drawing.Point(484, 379);
			this.lbRebootDevice.Name = "lbRebootDevice";
			this.lbRebootDevice.Size = new System.Drawing.Size(200, 70);
			this.lbRebootDevice.Text = "Reboot the device and connect again";
			this.lbRebootDevice.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lkRepairiOS
			// 
			this.lkRepairiOS.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(162)))), ((int)(((byte)(234)))));
			this.lkRepairiOS.Font = new System.Drawing.Font("Tahoma", 9F);
			this.lkRepairiOS.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
			this.lkRepairiOS.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(162)))), ((int)(((byte)(234)))));
			this.lkRepairiOS.Location = new System.Drawing.Point(718, 376);
			this.lkRepairiOS.Name = "lkRepairiOS";
			this.lkRepairiOS.Size = new System.Drawing.Size(200, 70);
			this.lkRepairiOS.TabStop = true;
			this.lkRepairiOS.Text = "iOS Device Broken and won\'t boot up.\r\nrepair iOS device";
			this.lkRepairiOS.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lkRepairiOS.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(162)))), ((int)(((byte)(234)))));
			this.lkRepairiOS.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lkRepairiOS_LinkClicked);
			// 
			// btnBack
			// 
			this.btnBack.Font = new System.Drawing.Font("Tahoma", 9F);
			this.btnBack.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
			this.btnBack.Location = new System.Drawing.Point(950, 506);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(90, 32);
			this.btnBack.Text = "Back";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// pnlCommon
			// 
			this.pnlCommon.GControls.Add(this.gImage4);
			this.pnlCommon.GControls.Add(this.lkRepairiOS);
			this.pnlCommon.GControls.Add(this.gImage3);
			this.pnlCommon.GControls.Add(this.lbUnlockIOS);
			this.pnlCommon.GControls.Add(this.gImage1);
			this.pnlCommon.GControls.Add(this.lbCheckUsb);
			this.pnlCommon.GControls.Add(this.lbRebootDevice);
			this.pnlCommon.GControls.Add(this.gImage2);
			this.pnlCommon.Location = new System.Drawing.Point(100, 51);
			this.pnlCommon.Name = "pnlCommon";
			this.pnlCommon.Size = new System.Drawing.Size(930, 449);
			// 
			// gImage3
			// 
			this.gImage3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
			this.gImage3.Location = new System.Drawing.Point(0, 0);
			this.gImage3.Name = "gImage3";
			this.gImage3.Size = new System.Drawing.Size(226, 347);
			this.gImage3.SkinName = "ConnectDevErrorImgs(4)";
			// 
			// lbUnlockIOS
			// 
			this.lbUnlockIOS.AutoEllipsis = true;
			this.lbUnlockIOS.Font = new System.Drawing.Font("Tahoma", 9F);
			this.lbUnlockIOS.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(74)))), ((int)(((byte)(74)))));
			this.lbUnlockIOS.Location = new System.Drawing.Point(13, 378);
			this.lbUnlockIOS.Name = "lbUnlockIOS";
			this.lbUnlockIOS.Size = new System.Drawing.Size(200, 70);
			this.lbUnlockIOS.Text = "Unlock the device screen and connect the device again.";
			this.lbUnlockIOS.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// imgLine
			// 
			this.imgLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
			this.imgLine.Location = new System.Drawing.Point(100, 37);
			this.imgLine.Name = "imgLine";
			this.imgLine.Size = new System.Drawing.Size(930, 1);
			this.imgLine.TabIndex = 1;
			// 
			// NoDeviceDetectedPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
			this.GControls.Add(this.lbNoDeviceTitle);
			this.GControls.Add(this.btnBack);
			this.GControls.Add(this.pnlCommon);
			this.GControls.Add(this.imgLine);
			this.Name = "NoDeviceDetectedPage";
			this.Size = new System.Drawing.Size(1130, 626);
			((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gImage4)).EndInit();
			this.pnlCommon.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gImage3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgLine)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private WUL.Ctrls.GLabel lbNoDeviceTitle;
		private WUL.Ctrls.GImage gImage1;
		private WUL.Ctrls.GImage gImage2;
		private WUL.Ctrls.GImage gImage4;
		private WUL.Ctrls.GLabel lbCheckUsb;
		private WUL.Ctrls.GLabel lbRebootDevice;
		private WUL.Ctrls.GLinkLabel lkRepairiOS;
		private WUL.Ctrls.GButton btnBack;
		private WUL.Ctrls.GPanel pnlCommon;
		private WUL.Ctrls.GImage imgLine;
		private WUL.Ctrls.GImage gImage3;
		private WUL.Ctrls.GLabel lbUnlockIOS;
	}
}
