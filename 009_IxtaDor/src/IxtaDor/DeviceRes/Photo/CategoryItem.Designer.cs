namespace IxtaDor.DeviceRes.Photo
{
    partial class CategoryItem
    {
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            this.cbSelect = new WUL.Ctrls.GCheckBox();
            this.pvPhoto = new WUL.Ctrls.GPhotoView();
            this.pnlTop = new WUL.Ctrls.GPanel();
            this.imgCountBG = new WUL.Ctrls.GImage();
            this.lblTitle = new WUL.Ctrls.GLabel();
            this.lblCount = new WUL.Ctrls.GLabel();
            this.imgSeperator = new WUL.Ctrls.GImage();
            this.ImgSeperator1 = new WUL.Ctrls.GImage();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCountBG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgSeperator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImgSeperator1)).BeginInit();
            this.SuspendLayout();
            // 
            // cbSelect
            // 
            this.cbSelect.AutoSize = true;
            this.cbSelect.Checked = true;
            this.cbSelect.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSelect.Location = new System.Drawing.Point(6, 2);
            this.cbSelect.Name = "cbSelect";
            this.cbSelect.Size = new System.Drawing.Size(16, 16);
            this.cbSelect.TabStop = true;
            this.cbSelect.CheckedChanged += new System.EventHandler(this.cbSelect_CheckedChanged);
            // 
            // pvPhoto
            // 
            this.pvPhoto.AllowDrop = true;
            this.pvPhoto.AlwaysShowCover = true;
            this.pvPhoto.BorderSelect = true;
            this.pvPhoto.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pvPhoto.CheckBoxes = true;
            this.pvPhoto.CheckBoxSelectMode = true;
            this.pvPhoto.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pvPhoto.HideLabels = true;
            this.pvPhoto.IconSpacing = new System.Drawing.Size(0, 0);
            this.pvPhoto.Location = new System.Drawing.Point(0, 32);
            this.pvPhoto.Name = "pvPhoto";
            this.pvPhoto.ScrollBars = WUL.Ctrls.GScrollBars.None;
            this.pvPhoto.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.pvPhoto.Size = new System.Drawing.Size(200, 180);
            this.pvPhoto.SizeMode = WUL.Ctrls.GPhotoSizeMode.Zoom;
            this.pvPhoto.TabIndex = 1;
            this.pvPhoto.TabStop = true;
            this.pvPhoto.ThumbnailSize = WUL.Forms.ThumbnailSize.Big;
            this.pvPhoto.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pvPhoto_MouseDoubleClick);
            this.pvPhoto.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pvPhoto_MouseDown);
            this.pvPhoto.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CategoryItem_KeyDown);
            this.pvPhoto.DragStart += new WUL.Ctrls.GControlEventHandler(this.pvPhoto_DragStart);
            this.pvPhoto.DragDrop += new System.Windows.Forms.DragEventHandler(this.pvPhoto_DragDrop);
            this.pvPhoto.DragEnter += new System.Windows.Forms.DragEventHandler(this.pvPhoto_DragEnter);
            // 
            // pnlTop
            // 
            this.pnlTop.AllowDrop = true;
            this.pnlTop.BorderColor = System.Drawing.Color.FromArgb(233, 235, 229);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.GControls.Add(this.imgCountBG);
            this.pnlTop.GControls.Add(this.cbSelect);
            this.pnlTop.GControls.Add(this.lblTitle);
            this.pnlTop.GControls.Add(this.lblCount);
            this.pnlTop.GControls.Add(this.imgSeperator);
            this.pnlTop.GControls.Add(this.ImgSeperator1);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(200, 32);
            this.pnlTop.DragDrop += new System.Windows.Forms.DragEventHandler(this.pvPhoto_DragDrop);
            this.pnlTop.DragEnter += new System.Windows.Forms.DragEventHandler(this.pvPhoto_DragEnter);
            // 
            // imgCountBG
            // 
            this.imgCountBG.Location = new System.Drawing.Point(42, 1);
            this.imgCountBG.Name = "imgCountBG";
            this.imgCountBG.Size = new System.Drawing.Size(36, 19);
            this.imgCountBG.SkinName = "ImgCountBG";
            this.imgCountBG.Visible = false;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(46, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(32, 14);
            this.lblTitle.Text = "title";
            // 
            // lblCount
            // 
            this.lblCount.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblCount.ForeColor = System.Drawing.Color.White;
            this.lblCount.Location = new System.Drawing.Point(36, 3);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(50, 22);
            this.lblCount.TabIndex = 1;
            this.lblCount.Text = "1";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblCount.Visible = false;
            // 
            // imgSeperator
            // 
            this.imgSeperator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.imgSeperator.BackColor = System.Drawing.Color.FromArgb(233, 235, 229);
            this.imgSeperator.Location = new System.Drawing.Point(0, 24);
            this.imgSeperator.Name = "imgSeperator";
            this.imgSeperator.Size = new System.Drawing.Size(198, 1);
            // 
            // ImgSeperator1
            // 
            this.ImgSeperator1.BackColor = System.Drawing.Color.FromArgb(233, 235, 229);
            this.ImgSeperator1.Location = new System.Drawing.Point(32, 4);
            this.ImgSeperator1.Name = "ImgSeperator1";
            this.ImgSeperator1.Size = new System.Drawing.Size(1, 12);
            // 
            // CategoryItem
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pvPhoto);
            this.GControls.Add(this.pnlTop);
            this.Name = "CategoryItem";
            this.Size = new System.Drawing.Size(200, 212);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CategoryItem_KeyDown);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCountBG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgSeperator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImgSeperator1)).EndInit();
            this.ResumeLayout(false);
        }

        private WUL.Ctrls.GCheckBox cbSelect;
        private WUL.Ctrls.GPanel pnlTop;
        private WUL.Ctrls.GLabel lblTitle;
        private WUL.Ctrls.GLabel lblCount;
        private WUL.Ctrls.GImage imgSeperator;
        private WUL.Ctrls.GImage ImgSeperator1;
        private WUL.Ctrls.GPhotoView pvPhoto;
        private WUL.Ctrls.GImage imgCountBG;
    }
}
