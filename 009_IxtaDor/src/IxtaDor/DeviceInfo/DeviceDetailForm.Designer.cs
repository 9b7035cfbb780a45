namespace IxtaDor.DeviceInfo
{
	partial class DeviceDetailForm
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
			this.components = new System.ComponentModel.Container();
            this.mnuCopy = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.btnClose = new WUL.Ctrls.GButton();
			this.pnlTop = new WUL.Ctrls.GPanel();
            this.imgLine = new WUL.Ctrls.GImage();
            this.lblName = new WUL.Ctrls.GLabel();
			this.lblValue = new WUL.Ctrls.GLabel();
            this.pvDetail = new WUL.Ctrls.GPhotoView();
			this.deviceImage = new IxtaDor.DeviceInfo.DeviceImageControl();
            this.mnuCopy.SuspendLayout();
            this.pnlTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgLine)).BeginInit();
			this.SuspendLayout();
			// 
			// copyMenus
			// 
			this.mnuCopy.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCopy});
			this.mnuCopy.Name = "copyMenus";
			this.mnuCopy.Size = new System.Drawing.Size(107, 26);
			// 
			// miCopy
			// 
			this.miCopy.Name = "miCopy";
			this.miCopy.Size = new System.Drawing.Size(106, 22);
			this.miCopy.Text = "Copy";
			this.miCopy.Click += new System.EventHandler(this.miCopy_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.btnClose.Location = new System.Drawing.Point(614, 385);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 31);
			this.btnClose.TabIndex = 21;
			this.btnClose.Text = "Close";
			// 
			// pnlTop
			// 
			this.pnlTop.BackgroundSkin = "btnDeviceInfo";
			this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlTop.GControls.Add(this.imgLine);
			this.pnlTop.GControls.Add(this.lblName);
			this.pnlTop.GControls.Add(this.lblValue);
			this.pnlTop.Location = new System.Drawing.Point(268, 30);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(436, 31);
			this.pnlTop.TabIndex = 29;
			// 
			// imgLine
			// 
			this.imgLine.BackColor = System.Drawing.Color.Silver;
			this.imgLine.Location = new System.Drawing.Point(218, 0);
			this.imgLine.Name = "imgLine";
			this.imgLine.Size = new System.Drawing.Size(1, 31);
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
			this.lblName.Location = new System.Drawing.Point(10, 8);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(40, 14);
			this.lblName.TabIndex = 1;
			this.lblName.Text = "Name";
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
			this.lblValue.Location = new System.Drawing.Point(228, 8);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(40, 14);
			this.lblValue.TabIndex = 2;
			this.lblValue.Text = "Value";
			// 
			// pvDetail
			// 
			this.pvDetail.BackColor = System.Drawing.SystemColors.Window;
			this.pvDetail.ContextMenuStrip = mnuCopy;
			this.pvDetail.CoverSkin = "DefaultMusicThumbnail";
			this.pvDetail.ErrorPhotoSkin = "ErrorMusicThumb";
			this.pvDetail.EvenLineColor = System.Drawing.Color.FromArgb(240, 240, 240);
			this.pvDetail.FixedItemSize = 28;
			this.pvDetail.ForeColor = System.Drawing.Color.White;
			this.pvDetail.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(16, 189, 255);
			this.pvDetail.FrameSelectionFillColor = System.Drawing.Color.FromArgb(60, 184, 235, 255);
			this.pvDetail.GridLines = ((WUL.Ctrls.ListViewGridLines)(1));
			this.pvDetail.GridLinesColor = System.Drawing.Color.Transparent;
			this.pvDetail.HeaderHeight = 21;
			this.pvDetail.HighlightBackColor = System.Drawing.Color.FromArgb(234, 247, 216);
			this.pvDetail.HighlightForeColor = System.Drawing.Color.FromArgb(45, 45, 45);
			this.pvDetail.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(236, 236, 236);
			this.pvDetail.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(45, 45, 45);
			this.pvDetail.HotlightBackColor = System.Drawing.Color.White;
			this.pvDetail.HotlightForeColor = System.Drawing.Color.FromArgb(45, 45, 45);
			this.pvDetail.Location = new System.Drawing.Point(268, 60);
			this.pvDetail.Name = "pvDetail";
			this.pvDetail.OddLineColor = System.Drawing.Color.FromArgb(251, 251, 251);
            this.pvDetail.ScrollBars = WUL.Ctrls.GScrollBars.Vertical;
            this.pvDetail.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.pvDetail.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.pvDetail.Size = new System.Drawing.Size(436, 303);
			this.pvDetail.TabIndex = 30;
			this.pvDetail.TabStop = true;
			this.pvDetail.View = System.Windows.Forms.View.Details;
            this.pvDetail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.detailList_KeyDown);
			// 
			// deviceImage
			// 
			this.deviceImage.AutoSize = true;
			this.deviceImage.Device = null;
			this.deviceImage.Font = new System.Drawing.Font("Tahoma", 9F);
			this.deviceImage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
			this.deviceImage.Location = new System.Drawing.Point(12, 30);
			this.deviceImage.Name = "deviceImage";
			this.deviceImage.Size = new System.Drawing.Size(228, 333);
			this.deviceImage.SyncVersion = ZALRELIN.Sync.SyncVersion.Normal;
			this.deviceImage.TabStop = true;
			// 
			// DeviceDetailForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(724, 427);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.GControls.Add(this.btnClose);
            this.GControls.Add(this.pnlTop);
            this.GControls.Add(this.pvDetail);
			this.GControls.Add(this.deviceImage);
			this.Name = "DeviceDetailForm";
			this.SkinName = "SkinForm";
			this.Text = "Device details information";
            this.mnuCopy.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgLine)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

        private System.Windows.Forms.ContextMenuStrip mnuCopy;
		private System.Windows.Forms.ToolStripMenuItem miCopy;
		private WUL.Ctrls.GButton btnClose;
        private WUL.Ctrls.GPanel pnlTop;
        private WUL.Ctrls.GImage imgLine;
        private WUL.Ctrls.GLabel lblName;
		private WUL.Ctrls.GLabel lblValue;
		private WUL.Ctrls.GPhotoView pvDetail;
		private DeviceImageControl deviceImage;
	}
}
