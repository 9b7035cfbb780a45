namespace IxtaDor.DeviceRes.Photo
{
    partial class PhotoPreviewPage
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnPrev = new WUL.Ctrls.GButton();
            this.btnNext = new WUL.Ctrls.GButton();
            this.btnExport = new WUL.Ctrls.GButton();
            this.btnDelete = new WUL.Ctrls.GButton();
            this.pnlGuide = new WUL.Ctrls.GPanel();
            this.imgSeparator = new WUL.Ctrls.GImage();
            this.imgPhoto = new WUL.Ctrls.GImage();
            this.btnClose = new WUL.Ctrls.GButton();
            this.pnlLoading = new WUL.Ctrls.GPanel();
            this.lblProgress = new WUL.Ctrls.GLabel();
            this.imgLoading = new WUL.Ctrls.GImage();
            this.imgError = new WUL.Ctrls.GImage();
            this.pnlGuide.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSeparator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhoto)).BeginInit();
            this.pnlLoading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgError)).BeginInit();
            this.SuspendLayout();
            // 
            // btnPrev
            // 
            this.btnPrev.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnPrev.BackgroundSkin = "BtnPrevPhoto";
            this.btnPrev.Location = new System.Drawing.Point(28, 8);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(33, 33);
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            this.btnNext.BackgroundSkin = "BtnNextPhoto";
            this.btnNext.Location = new System.Drawing.Point(67, 8);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(33, 33);
            this.btnNext.TabIndex = 1;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnExport
            // 
            this.btnExport.BackgroundSkin = "BtnExportPhoto";
            this.btnExport.Location = new System.Drawing.Point(121, 8);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(33, 33);
            this.btnExport.TabIndex = 2;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.BackgroundSkin = "BtnDeletePhoto";
            this.btnDelete.Location = new System.Drawing.Point(164, 8);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(33, 33);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // pnlGuide
            // 
            this.pnlGuide.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pnlGuide.BackgroundSkin = "PnlGuide";
            this.pnlGuide.GControls.Add(this.btnDelete);
            this.pnlGuide.GControls.Add(this.btnExport);
            this.pnlGuide.GControls.Add(this.btnNext);
            this.pnlGuide.GControls.Add(this.btnPrev);
            this.pnlGuide.GControls.Add(this.imgSeparator);
            this.pnlGuide.Location = new System.Drawing.Point(351, 475);
            this.pnlGuide.Name = "pnlGuide";
            this.pnlGuide.Size = new System.Drawing.Size(227, 53);
            // 
            // imgSeparator
            // 
            this.imgSeparator.Location = new System.Drawing.Point(110, 8);
            this.imgSeparator.Name = "imgSeparator";
            this.imgSeparator.Size = new System.Drawing.Size(1, 33);
            this.imgSeparator.SkinName = "ImgSeparator";
            this.imgSeparator.TabIndex = 4;
            // 
            // imgPhoto
            // 
            this.imgPhoto.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgPhoto.Location = new System.Drawing.Point(0, 0);
            this.imgPhoto.Name = "imgPhoto";
            this.imgPhoto.Size = new System.Drawing.Size(928, 543);
            this.imgPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackgroundSkin = "BtnClosePreview";
            this.btnClose.Location = new System.Drawing.Point(901, -1);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(32, 32);
            this.btnClose.TabIndex = 2;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pnlLoading
            // 
            this.pnlLoading.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlLoading.GControls.Add(this.lblProgress);
            this.pnlLoading.GControls.Add(this.imgLoading);
            this.pnlLoading.Location = new System.Drawing.Point(359, 180);
            this.pnlLoading.Name = "pnlLoading";
            this.pnlLoading.Size = new System.Drawing.Size(211, 183);
            this.pnlLoading.TabIndex = 3;
            // 
            // lblProgress
            // 
            this.lblProgress.AutoHeight = true;
            this.lblProgress.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProgress.ForeColor = System.Drawing.Color.White;
            this.lblProgress.Location = new System.Drawing.Point(29, 145);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(152, 18);
            this.lblProgress.Text = "Loading... {0}%";
            this.lblProgress.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblProgress.TextEffect = WUL.Forms.TextEffect.Shadow;
            this.lblProgress.Visible = false;
            // 
            // imgLoading
            // 
            this.imgLoading.Location = new System.Drawing.Point(47, 21);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new System.Drawing.Size(116, 116);
            this.imgLoading.SkinName = "ImgLoadingMedia";
            // 
            // imgError
            // 
            this.imgError.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.imgError.ForeColor = System.Drawing.Color.White;
            this.imgError.Location = new System.Drawing.Point(365, 185);
            this.imgError.Name = "imgError";
            this.imgError.Size = new System.Drawing.Size(198, 173);
            this.imgError.SkinName = "PhotoError";
            this.imgError.Visible = false;
            // 
            // PhotoPreviewPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundSkin = "PhotoPreviewBG";
            this.GControls.Add(this.imgPhoto);
            this.GControls.Add(this.imgError);
            this.GControls.Add(this.pnlGuide);
            this.GControls.Add(this.btnClose);
            this.GControls.Add(this.pnlLoading);
            this.Name = "PhotoPreviewPage";
            this.Size = new System.Drawing.Size(928, 543);
            this.LanguageChanged += new System.EventHandler(this.PhotoPreviewPage_LanguageChanged);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.PhotoPreviewPage_PreviewKeyDown);
            this.VisibleChanged += new System.EventHandler(this.PhotoPreviewPage_VisibleChanged);
            this.pnlGuide.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgSeparator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhoto)).EndInit();
            this.pnlLoading.ResumeLayout(false);
            this.pnlLoading.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private WUL.Ctrls.GButton btnPrev;
        private WUL.Ctrls.GButton btnNext;
        private WUL.Ctrls.GButton btnExport;
        private WUL.Ctrls.GButton btnDelete;
        private WUL.Ctrls.GPanel pnlGuide;
        private WUL.Ctrls.GImage imgPhoto;
        private WUL.Ctrls.GButton btnClose;
        private WUL.Ctrls.GPanel pnlLoading;
        private WUL.Ctrls.GImage imgError;
        private WUL.Ctrls.GLabel lblProgress;
        private WUL.Ctrls.GImage imgLoading;
        private WUL.Ctrls.GImage imgSeparator;
    }
}
