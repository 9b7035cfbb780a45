namespace IxtaDor.DeviceRes
{
    partial class MediaPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlTop = new WUL.Ctrls.GPanel();
            this.btnAdd = new WUL.Ctrls.GButton();
            this.btnExport = new WUL.Ctrls.GButton();
            this.btnDelete = new WUL.Ctrls.GButton();
            this.btnRefresh = new WUL.Ctrls.GButton();
            this.btnIconView = new WUL.Ctrls.GButton();
            this.btnDetailsView = new WUL.Ctrls.GButton();
            this.searchBar = new IxtaDor.Controls.SearchControl();
            this.pvMedia = new WUL.Ctrls.GPhotoView();
            this.cbSelectAll = new WUL.Ctrls.GCheckBox();
            this.emptyControl = new IxtaDor.Controls.EmptyControl();
            this.mnuAdd = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuExport = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.pnlStatus = new WUL.Ctrls.GPanel();
            this.lblStatus = new WUL.Ctrls.GLabel();
            this.loadprogress = new WUL.Ctrls.GProgressBar();
            this.imgiPodLoading = new WUL.Ctrls.GImage();
            this.pnlTop.SuspendLayout();
            this.pnlStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgiPodLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.AllowDrop = true;
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.GControls.Add(this.btnAdd);
            this.pnlTop.GControls.Add(this.btnExport);
            this.pnlTop.GControls.Add(this.btnDelete);
            this.pnlTop.GControls.Add(this.btnRefresh);
            this.pnlTop.GControls.Add(this.btnIconView);
            this.pnlTop.GControls.Add(this.btnDetailsView);
            this.pnlTop.GControls.Add(this.searchBar);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(928, 45);
            this.pnlTop.TabIndex = 2;
            this.pnlTop.DragEnter += new System.Windows.Forms.DragEventHandler(this.pnlTop_DragEnter);
            // 
            // btnAdd
            // 
            this.btnAdd.BackgroundSkin = "btnAppInstall";
            this.btnAdd.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnAdd.Location = new System.Drawing.Point(20, 7);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(66, 30);
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnExport
            // 
            this.btnExport.BackgroundSkin = "BtnExportIcon";
            this.btnExport.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnExport.GlyphSkin = "BtnExportIcon";
            this.btnExport.Location = new System.Drawing.Point(95, 7);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(66, 30);
            this.btnExport.TabIndex = 1;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.BackgroundSkin = "BtnDeleteIcon";
            this.btnDelete.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnDelete.GlyphSkin = "BtnDeleteIcon";
            this.btnDelete.Location = new System.Drawing.Point(170, 7);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(66, 30);
            this.btnDelete.TabIndex = 2;
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackgroundSkin = "btnRefreshIcon";
            this.btnRefresh.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnRefresh.Location = new System.Drawing.Point(245, 7);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(66, 30);
            this.btnRefresh.TabIndex = 3;
            // 
            // btnIconView
            // 
            this.btnIconView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIconView.AutoCheck = true;
            this.btnIconView.BackgroundSkin = "BtnVideIcon";
            this.btnIconView.Checked = true;
            this.btnIconView.GroupIndex = 1;
            this.btnIconView.Location = new System.Drawing.Point(849, 11);
            this.btnIconView.Name = "btnIconView";
            this.btnIconView.Size = new System.Drawing.Size(34, 23);
            this.btnIconView.TabIndex = 13;
            this.btnIconView.TabStop = false;
            this.btnIconView.Click += new System.EventHandler(this.btnIconView_Click);
            // 
            // btnDetailsView
            // 
            this.btnDetailsView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDetailsView.AutoCheck = true;
            this.btnDetailsView.BackgroundSkin = "BtnViewDetail";
            this.btnDetailsView.GroupIndex = 1;
            this.btnDetailsView.Location = new System.Drawing.Point(883, 11);
            this.btnDetailsView.Name = "btnDetailsView";
            this.btnDetailsView.Size = new System.Drawing.Size(34, 23);
            this.btnDetailsView.TabIndex = 14;
            this.btnDetailsView.TabStop = false;
            this.btnDetailsView.Click += new System.EventHandler(this.btnDetailsView_Click);
            // 
            // searchBar
            // 
            this.searchBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.searchBar.BackgroundSkin = "PnlSearchNormal";
            this.searchBar.Device = null;
            this.searchBar.Font = new System.Drawing.Font("Tahoma", 9F);
            this.searchBar.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.searchBar.Location = new System.Drawing.Point(704, 8);
            this.searchBar.Name = "searchBar";
            this.searchBar.PlaceHolderText = "Search";
            this.searchBar.Size = new System.Drawing.Size(135, 29);
            this.searchBar.SyncVersion = 0;
            this.searchBar.TabStop = true;
            // 
            // pvMedia
            // 
            this.pvMedia.AllowDrop = true;
            this.pvMedia.AlwaysShowCover = true;
            this.pvMedia.BorderColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.pvMedia.BorderSelect = true;
            this.pvMedia.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pvMedia.CheckBoxes = true;
            this.pvMedia.CheckBoxSelectMode = true;
            this.pvMedia.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pvMedia.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.pvMedia.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(16, 189, 255);
            this.pvMedia.FrameSelectionFillColor = System.Drawing.Color.FromArgb(60, 184, 235, 255);
            this.pvMedia.HeaderHeight = 30;
            this.pvMedia.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.pvMedia.HighlightBackColor = System.Drawing.Color.FromArgb(232, 250, 216);
            this.pvMedia.HighlightForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.pvMedia.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.pvMedia.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.pvMedia.HotlightForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.pvMedia.Location = new System.Drawing.Point(0, 45);
            this.pvMedia.Name = "pvMedia";
            this.pvMedia.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.pvMedia.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.pvMedia.Size = new System.Drawing.Size(928, 462);
            this.pvMedia.SizeMode = (WUL.Ctrls.GPhotoSizeMode)5;
            this.pvMedia.TabStop = true;
            this.pvMedia.ThumbnailSize = (WUL.Forms.ThumbnailSize)6;
            this.pvMedia.View = System.Windows.Forms.View.Details;
            this.pvMedia.SelectedIndexChanged += new System.EventHandler(this.pvMedia_SelectedIndexChanged);
            this.pvMedia.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.pvMedia_PreviewKeyDown);
            // 
            // cbSelectAll
            // 
            this.cbSelectAll.AutoSize = true;
            this.cbSelectAll.Location = new System.Drawing.Point(5, 50);
            this.cbSelectAll.Name = "cbSelectAll";
            this.cbSelectAll.Size = new System.Drawing.Size(16, 16);
            this.cbSelectAll.TabIndex = 5;
            this.cbSelectAll.TabStop = true;
            // 
            // emptyControl
            // 
            this.emptyControl.BackColor = System.Drawing.Color.Transparent;
            this.emptyControl.Description = "SD card is unavaliable.please install SD card firstly.";
            this.emptyControl.Device = null;
            this.emptyControl.Font = new System.Drawing.Font("Tahoma", 9F);
            this.emptyControl.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.emptyControl.IconSkin = "MusicEmpty";
            this.emptyControl.Location = new System.Drawing.Point(214, 121);
            this.emptyControl.Name = "emptyControl";
            this.emptyControl.Size = new System.Drawing.Size(500, 300);
            this.emptyControl.SyncVersion = 0;
            this.emptyControl.TabStop = true;
            this.emptyControl.Title = "No Item Found";
            this.emptyControl.Visible = false;
            this.emptyControl.Click += new System.EventHandler(this.emptyControl_Click);
            // 
            // mnuAdd
            // 
            this.mnuAdd.Name = "mnuAdd";
            this.mnuAdd.Size = new System.Drawing.Size(61, 4);
            // 
            // mnuExport
            // 
            this.mnuExport.Name = "contextMenuStrip1";
            this.mnuExport.Size = new System.Drawing.Size(61, 4);
            // 
            // pnlStatus
            // 
            this.pnlStatus.AllowDrop = true;
            this.pnlStatus.BackgroundSkin = "pnlStatusBk";
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlStatus.GControls.Add(this.lblStatus);
            this.pnlStatus.GControls.Add(this.loadprogress);
            this.pnlStatus.Location = new System.Drawing.Point(0, 507);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(928, 36);
            this.pnlStatus.TabIndex = 6;
            this.pnlStatus.DragDrop += new System.Windows.Forms.DragEventHandler(this.pnlTop_DragEnter);
            // 
            // lblStatus
            // 
            this.lblStatus.AllowDrop = true;
            this.lblStatus.AutoSize = true;
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStatus.Location = new System.Drawing.Point(0, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(928, 36);
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblStatus.DragEnter += new System.Windows.Forms.DragEventHandler(this.pnlTop_DragEnter);
            // 
            // loadprogress
            // 
            this.loadprogress.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.loadprogress.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.loadprogress.Location = new System.Drawing.Point(0, 0);
            this.loadprogress.Name = "loadprogress";
            this.loadprogress.Size = new System.Drawing.Size(928, 35);
            this.loadprogress.SkinName = "LoadingProgressBar";
            this.loadprogress.TabStop = false;
            this.loadprogress.Visible = false;
            // 
            // imgiPodLoading
            // 
            this.imgiPodLoading.BackColor = System.Drawing.Color.FromArgb(200, 242, 242, 242);
            this.imgiPodLoading.Location = new System.Drawing.Point(817, 437);
            this.imgiPodLoading.Name = "imgiPodLoading";
            this.imgiPodLoading.Size = new System.Drawing.Size(100, 50);
            this.imgiPodLoading.SkinName = "imgLoadingBackupRestoreItem";
            // 
            // MediaPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.GControls.Add(this.pnlTop);
            this.GControls.Add(this.pvMedia);
            this.GControls.Add(this.imgiPodLoading);
            this.GControls.Add(this.cbSelectAll);
            this.GControls.Add(this.emptyControl);
            this.GControls.Add(this.pnlStatus);
            this.Name = "MediaPage";
            this.Size = new System.Drawing.Size(928, 543);
            this.Load += new System.EventHandler(this.MediaPage_Load);
            this.pnlTop.ResumeLayout(false);
            this.pnlStatus.ResumeLayout(false);
            this.pnlStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgiPodLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected WUL.Ctrls.GPanel pnlTop;
        protected WUL.Ctrls.GPhotoView pvMedia;
        protected WUL.Ctrls.GButton btnExport;
        protected WUL.Ctrls.GButton btnDelete;
        protected WUL.Ctrls.GButton btnRefresh;
        protected WUL.Ctrls.GButton btnIconView;
        protected WUL.Ctrls.GButton btnDetailsView;
        protected IxtaDor.Controls.SearchControl searchBar;
        protected WUL.Ctrls.GCheckBox cbSelectAll;
        protected IxtaDor.Controls.EmptyControl emptyControl;
        protected System.Windows.Forms.ContextMenuStrip mnuExport;
        protected WUL.Ctrls.GPanel pnlStatus;
        protected WUL.Ctrls.GLabel lblStatus;
        protected WUL.Ctrls.GProgressBar loadprogress;
        private WUL.Ctrls.GImage imgiPodLoading;
    }
}
