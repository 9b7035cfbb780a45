namespace IxtaDor.DeviceRes.Files
{
    public partial class FilesMainPage : NavigatePage
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lvFiles = new WUL.Ctrls.GPhotoView();
            this.hdName = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hdSize = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hdType = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hdModifyTime = new WUL.Ctrls.GHeader.GHeaderItem();
			this.fileMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmExport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCut = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmMark = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmNewFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmUnMark = new System.Windows.Forms.ToolStripMenuItem();
			this.smallThumbs = new System.Windows.Forms.ImageList(this.components);
			this.treeImageList = new System.Windows.Forms.ImageList(this.components);
			this.deleteMarkMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmDeleteMark = new System.Windows.Forms.ToolStripMenuItem();
			this.importMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmAddFile = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmAddFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.viewMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmIconView = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmDetailView = new System.Windows.Forms.ToolStripMenuItem();
			this.tvFolders = new WUL.Ctrls.GTreeView();
			this.splLeft = new WUL.Ctrls.GSplitter();
			this.pBottom = new WUL.Ctrls.GPanel();
			this.labSelectedCount = new WUL.Ctrls.GLabel();
			this.pButtons = new WUL.Ctrls.GPanel();
			this.btnIconView = new WUL.Ctrls.GButton();
			this.btnDetailsView = new WUL.Ctrls.GButton();
			this.btnRefresh = new WUL.Ctrls.GButton();
			this.btnDelete = new WUL.Ctrls.GButton();
			this.btnNewFolder = new WUL.Ctrls.GButton();
			this.btnExport = new WUL.Ctrls.GButton();
			this.btnImport = new WUL.Ctrls.GButton();
			this.searchText = new IxtaDor.Controls.SearchControl();
			this.imghLine = new WUL.Ctrls.GImage();
			this.pnlTools = new WUL.Ctrls.GPanel();
			this.btnForward = new WUL.Ctrls.GButton();
			this.btnBack = new WUL.Ctrls.GButton();
			this.edtLocation = new WUL.Ctrls.GEdit();
			this.pbProgress = new WUL.Ctrls.GProgressBar();
			this.btnMark = new WUL.Ctrls.GButton();
			this.plTreeView = new WUL.Ctrls.GPanel();
			this.pnlNoRight = new WUL.Ctrls.GPanel();
			this.gLabel1 = new WUL.Ctrls.GLabel();
			this.wsTreeImageList = new WUL.Forms.WSSkinImageList();
			this.fileMenu.SuspendLayout();
			this.deleteMarkMenu.SuspendLayout();
			this.importMenu.SuspendLayout();
			this.viewMenu.SuspendLayout();
			this.pBottom.SuspendLayout();
			this.pButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imghLine)).BeginInit();
			this.pnlTools.SuspendLayout();
			this.plTreeView.SuspendLayout();
			this.pnlNoRight.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvFiles
			// 
			this.lvFiles.AllowDrop = true;
			this.lvFiles.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lvFiles.BorderColor = System.Drawing.Color.FromArgb(240, 240, 240);
			this.lvFiles.BorderSelect = true;
			this.lvFiles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvFiles.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
            this.hdName,
            this.hdSize,
            this.hdType,
            this.hdModifyTime});
			this.lvFiles.ContextMenuStrip = this.fileMenu;
			this.lvFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvFiles.ErrorPhotoSkin = "ErrorFileThumb";
			this.lvFiles.EvenLineColor = System.Drawing.Color.FromArgb(240, 240, 240);
			this.lvFiles.FixedItemSize = 20;
			this.lvFiles.FloatScrollBar = true;
			this.lvFiles.FrameSelectionBorderColor = System.Drawing.Color.WhiteSmoke;
			this.lvFiles.FrameSelectionFillColor = System.Drawing.Color.FromArgb(127, 125, 194, 45);
			this.lvFiles.GridLines = WUL.Ctrls.ListViewGridLines.Horizontal;
			this.lvFiles.GridLinesColor = System.Drawing.Color.FromArgb(236, 238, 233);
			this.lvFiles.HeaderHeight = 30;
			this.lvFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this.lvFiles.HighlightBackColor = System.Drawing.Color.FromArgb(234, 247, 216);
			this.lvFiles.HighlightForeColor = System.Drawing.Color.FromArgb(45, 45, 45);
			this.lvFiles.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(236, 236, 236);
			this.lvFiles.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(45, 45, 45);
			this.lvFiles.HotlightBackColor = System.Drawing.Color.FromArgb(245, 250, 238);
			this.lvFiles.HotlightForeColor = System.Drawing.Color.FromArgb(45, 45, 45);
			this.lvFiles.Location = new System.Drawing.Point(0, 0);
			this.lvFiles.Name = "lvFiles";
			this.lvFiles.OddLineColor = System.Drawing.Color.FromArgb(251, 251, 251);
			this.lvFiles.OutlineColor = System.Drawing.Color.Empty;
			this.lvFiles.ScrollBarSize = new System.Drawing.Size(8, 8);
			this.lvFiles.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lvFiles.ShowZebras = true;
			this.lvFiles.Size = new System.Drawing.Size(931, 412);
			this.lvFiles.SizeMode = WUL.Ctrls.GPhotoSizeMode.Thumbnails;
			this.lvFiles.SmallImageList = this.smallThumbs;
			this.lvFiles.TabStop = false;
			this.lvFiles.View = System.Windows.Forms.View.Details;
			this.lvFiles.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvFiles_ColumnClick);
			this.lvFiles.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvFiles_MouseDoubleClick);
			this.lvFiles.MouseEnter += new System.EventHandler(this.lvFiles_MouseEnter);
			this.lvFiles.MouseLeave += new System.EventHandler(this.lvFiles_MouseLeave);
			this.lvFiles.KeyDown += clvFiles_KeyDown;
			this.lvFiles.DragStart += new WUL.Ctrls.GControlEventHandler(this.lvFiles_DragStart);
			this.lvFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvFiles_DragDrop);
			this.lvFiles.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvFiles_DragEnter);
			// 
			// hdName
			// 
			this.hdName.AllowResize = false;
			this.hdName.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hdName.Name = "hdName";
			this.hdName.Padding = new System.Windows.Forms.Padding(300, 0, 0, 0);
			this.hdName.Text = "Name";
			this.hdName.Width = 280;
			// 
			// hdSize
			// 
			this.hdSize.AllowResize = false;
			this.hdSize.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hdSize.Name = "hdSize";
			this.hdSize.Text = "Size";
			this.hdSize.Width = 100;
			// 
			// hdType
			// 
			this.hdType.AllowResize = false;
			this.hdType.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hdType.Name = "hdType";
			this.hdType.Text = "Type";
			this.hdType.Width = 120;
			// 
			// hdModifyTime
			// 
			this.hdModifyTime.AllowResize = false;
			this.hdModifyTime.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hdModifyTime.Name = "hdModifyTime";
			this.hdModifyTime.Text = "Modify time";
			this.hdModifyTime.Width = 140;
			// 
			// fileMenu
			// 
			this.fileMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmOpen,
            this.tsmCopy,
            this.tsmPaste,
            this.tsmRefresh,
            this.toolStripSeparator1,
            this.tsmExport,
            this.tsmCut,
            this.tsmDelete,
            this.tsmRename,
            this.toolStripSeparator5,
            this.tsmMark,
            this.tsmNewFolder,
            this.tsmUnMark});
			this.fileMenu.Name = "fileMenu";
			this.fileMenu.ShowImageMargin = false;
			this.fileMenu.Size = new System.Drawing.Size(119, 258);
			this.fileMenu.Opening += new System.ComponentModel.CancelEventHandler(this.fileMenu_Opening);
			// 
			// tsmOpen
			// 
			this.tsmOpen.Name = "tsmOpen";
			this.tsmOpen.Size = new System.Drawing.Size(118, 22);
			this.tsmOpen.Text = "Open";
			this.tsmOpen.Click += new System.EventHandler(this.tsmOpen_Click);
			// 
			// tsmCopy
			// 
			this.tsmCopy.Name = "tsmCopy";
			this.tsmCopy.Size = new System.Drawing.Size(118, 22);
			this.tsmCopy.Text = "Copy";
			this.tsmCopy.Click += new System.EventHandler(this.tsmCopy_Click);
			// 
			// tsmPaste
			// 
			this.tsmPaste.Name = "tsmPaste";
			this.tsmPaste.Size = new System.Drawing.Size(118, 22);
			this.tsmPaste.Text = "Paste";
			this.tsmPaste.Click += new System.EventHandler(this.tsmPaste_Click);
			// 
			// tsmRefresh
			// 
			this.tsmRefresh.Name = "tsmRefresh";
			this.tsmRefresh.Size = new System.Drawing.Size(118, 22);
			this.tsmRefresh.Text = "Refresh";
			this.tsmRefresh.Visible = false;
			this.tsmRefresh.Click += new System.EventHandler(this.tsmRefresh_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(115, 6);
			// 
			// tsmExport
			// 
			this.tsmExport.Name = "tsmExport";
			this.tsmExport.Size = new System.Drawing.Size(118, 22);
			this.tsmExport.Text = "Export";
			this.tsmExport.Click += new System.EventHandler(this.tsmExport_Click);
			// 
			// tsmCut
			// 
			this.tsmCut.Name = "tsmCut";
			this.tsmCut.Size = new System.Drawing.Size(118, 22);
			this.tsmCut.Text = "Cut";
			this.tsmCut.Visible = false;
			this.tsmCut.Click += new System.EventHandler(this.tsmCut_Click);
			// 
			// tsmDelete
			// 
			this.tsmDelete.Name = "tsmDelete";
			this.tsmDelete.Size = new System.Drawing.Size(118, 22);
			this.tsmDelete.Text = "Delete";
			this.tsmDelete.Click += new System.EventHandler(this.tsmDelete_Click);
			// 
			// tsmRename
			// 
			this.tsmRename.Name = "tsmRename";
			this.tsmRename.Size = new System.Drawing.Size(118, 22);
			this.tsmRename.Text = "Rename";
			this.tsmRename.Click += new System.EventHandler(this.tsmRename_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(115, 6);
			// 
			// tsmMark
			// 
			this.tsmMark.Name = "tsmMark";
			this.tsmMark.Size = new System.Drawing.Size(118, 22);
			this.tsmMark.Text = "Mark";
			this.tsmMark.Click += new System.EventHandler(this.tsmMark_Click);
			// 
			// tsmNewFolder
			// 
			this.tsmNewFolder.Name = "tsmNewFolder";
			this.tsmNewFolder.Size = new System.Drawing.Size(118, 22);
			this.tsmNewFolder.Text = "New Folder";
			this.tsmNewFolder.Visible = false;
			this.tsmNewFolder.Click += new System.EventHandler(this.tsmNewFolder_Click);
			// 
			// tsmUnMark
			// 
			this.tsmUnMark.Name = "tsmUnMark";
			this.tsmUnMark.Size = new System.Drawing.Size(118, 22);
			this.tsmUnMark.Text = "UnMark";
			this.tsmUnMark.Visible = false;
			// 
			// smallThumbs
			// 
			this.smallThumbs.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.smallThumbs.ImageSize = new System.Drawing.Size(16, 16);
			this.smallThumbs.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// treeImageList
			// 
			this.treeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.treeImageList.ImageSize = new System.Drawing.Size(32, 32);
			this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// deleteMarkMenu
			// 
			this.deleteMarkMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmDeleteMark});
			this.deleteMarkMenu.Name = "UnMark";
			this.deleteMarkMenu.ShowImageMargin = false;
			this.deleteMarkMenu.Size = new System.Drawing.Size(89, 26);
			this.deleteMarkMenu.Opening += new System.ComponentModel.CancelEventHandler(this.deleteMarkMenu_Opening);
			// 
			// tsmDeleteMark
			// 
			this.tsmDeleteMark.Name = "tsmDeleteMark";
			this.tsmDeleteMark.Size = new System.Drawing.Size(88, 22);
			this.tsmDeleteMark.Text = "Delete";
			this.tsmDeleteMark.Click += new System.EventHandler(this.tsmDeleteMark_Click);
			// 
			// importMenu
			// 
			this.importMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmAddFile,
            this.tsmAddFolder});
			this.importMenu.Name = "importMenu";
			this.importMenu.ShowImageMargin = false;
			this.importMenu.Size = new System.Drawing.Size(117, 48);
			// 
			// tsmAddFile
			// 
			this.tsmAddFile.Name = "tsmAddFile";
			this.tsmAddFile.Size = new System.Drawing.Size(116, 22);
			this.tsmAddFile.Text = "Add Files";
			// 
			// tsmAddFolder
			// 
			this.tsmAddFolder.Name = "tsmAddFolder";
			this.tsmAddFolder.Size = new System.Drawing.Size(116, 22);
			this.tsmAddFolder.Text = "Add Folder";
			// 
			// viewMenu
			// 
			this.viewMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmIconView,
            this.tsmDetailView});
			this.viewMenu.Name = "importMenu";
			this.viewMenu.ShowImageMargin = false;
			this.viewMenu.Size = new System.Drawing.Size(141, 48);
			// 
			// tsmIconView
			// 
			this.tsmIconView.Name = "tsmIconView";
			this.tsmIconView.Size = new System.Drawing.Size(140, 22);
			this.tsmIconView.Text = "Icon view";
			// 
			// tsmDetailView
			// 
			this.tsmDetailView.Checked = true;
			this.tsmDetailView.Name = "tsmDetailView";
			this.tsmDetailView.Size = new System.Drawing.Size(140, 22);
			this.tsmDetailView.Text = "Detail View";
			// 
			// tvFolders
			// 
			this.tvFolders.BackColor = System.Drawing.Color.White;
			this.tvFolders.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tvFolders.ContextMenuStrip = this.deleteMarkMenu;
			this.tvFolders.Dock = System.Windows.Forms.DockStyle.Left;
			this.tvFolders.Font = new System.Drawing.Font("Tahoma", 10F);
			this.tvFolders.FullRowSelect = true;
			this.tvFolders.HideSelection = false;
			this.tvFolders.HighlightBackColor = System.Drawing.Color.FromArgb(234, 247, 216);
			this.tvFolders.HighlightForeColor = System.Drawing.Color.FromArgb(45, 45, 45);
			this.tvFolders.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(245, 250, 238);
			this.tvFolders.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(45, 45, 45);
			this.tvFolders.HotlightBackColor = System.Drawing.Color.FromArgb(245, 250, 238);
			this.tvFolders.HotlightForeColor = System.Drawing.Color.FromArgb(45, 45, 45);
			this.tvFolders.ImageList = this.treeImageList;
			this.tvFolders.Indent = 20;
			this.tvFolders.ItemHeight = 32;
			this.tvFolders.Location = new System.Drawing.Point(0, 0);
			this.tvFolders.Name = "tvFolders";
			this.tvFolders.ScrollBarSize = new System.Drawing.Size(8, 8);
			this.tvFolders.ShowLines = false;
			this.tvFolders.Size = new System.Drawing.Size(197, 543);
			this.tvFolders.SizeMode = WUL.Ctrls.TreeViewSizeMode.JustSize;
			this.tvFolders.TabStop = true;
			this.tvFolders.BeforeCollapse += new WUL.Ctrls.GTreeViewCancelEventHandler(this.tvFolders_BeforeCollapse);
			this.tvFolders.BeforeExpand += new WUL.Ctrls.GTreeViewCancelEventHandler(this.tvFolders_BeforeExpand);
			this.tvFolders.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvFolders_MouseDown);
			this.tvFolders.MouseEnter += new System.EventHandler(this.tvFolders_MouseEnter);
			this.tvFolders.MouseLeave += new System.EventHandler(this.tvFolders_MouseLeave);
			this.tvFolders.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tvFolders_MouseMove);
			// 
			// splLeft
			// 
			this.splLeft.BackColor = System.Drawing.Color.FromArgb(236, 238, 231);
			this.splLeft.Cursor = System.Windows.Forms.Cursors.Default;
			this.splLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.splLeft.Enabled = false;
			this.splLeft.Location = new System.Drawing.Point(197, 0);
			this.splLeft.Name = "splLeft";
			this.splLeft.Size = new System.Drawing.Size(2, 543);
			// 
			// pBottom
			// 
			this.pBottom.BackColor = System.Drawing.Color.White;
			this.pBottom.BackgroundSkin = "pnlStatusBk";
			this.pBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pBottom.GControls.Add(this.labSelectedCount);
			this.pBottom.Location = new System.Drawing.Point(0, 412);
			this.pBottom.Name = "pBottom";
			this.pBottom.Size = new System.Drawing.Size(931, 36);
			// 
			// labSelectedCount
			// 
			this.labSelectedCount.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labSelectedCount.Location = new System.Drawing.Point(0, 0);
			this.labSelectedCount.Name = "labSelectedCount";
			this.labSelectedCount.Size = new System.Drawing.Size(931, 36);
			this.labSelectedCount.Text = " 0 items Selected";
			this.labSelectedCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pButtons
			// 
			this.pButtons.Dock = System.Windows.Forms.DockStyle.Top;
			this.pButtons.GControls.Add(this.btnIconView);
			this.pButtons.GControls.Add(this.btnDetailsView);
			this.pButtons.GControls.Add(this.btnRefresh);
			this.pButtons.GControls.Add(this.btnDelete);
			this.pButtons.GControls.Add(this.btnNewFolder);
			this.pButtons.GControls.Add(this.btnExport);
			this.pButtons.GControls.Add(this.btnImport);
			this.pButtons.GControls.Add(this.searchText);
			this.pButtons.GControls.Add(this.imghLine);
			this.pButtons.Location = new System.Drawing.Point(199, 0);
			this.pButtons.Name = "pButtons";
			this.pButtons.Size = new System.Drawing.Size(931, 45);
			// 
			// btnIconView
			// 
			this.btnIconView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnIconView.AutoCheck = true;
			this.btnIconView.BackgroundSkin = "btnVideIcon";
			this.btnIconView.GlyphSkin = "ToolBoxViewIcon";
			this.btnIconView.GroupIndex = 1;
			this.btnIconView.Location = new System.Drawing.Point(841, 11);
			this.btnIconView.Name = "btnIconView";
			this.btnIconView.Size = new System.Drawing.Size(34, 23);
			this.btnIconView.TabIndex = 9;
			this.btnIconView.TabStop = false;
			this.btnIconView.Click += new System.EventHandler(this.btnIconView_Click);
			// 
			// btnDetailsView
			// 
			this.btnDetailsView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnDetailsView.AutoCheck = true;
			this.btnDetailsView.BackgroundSkin = "BtnViewDetail";
			this.btnDetailsView.Checked = true;
			this.btnDetailsView.GlyphSkin = "ToolBoxDetail";
			this.btnDetailsView.GroupIndex = 1;
			this.btnDetailsView.Location = new System.Drawing.Point(875, 11);
			this.btnDetailsView.Name = "btnDetailsView";
			this.btnDetailsView.Size = new System.Drawing.Size(34, 23);
			this.btnDetailsView.TabIndex = 10;
			this.btnDetailsView.Click += new System.EventHandler(this.btnDetailsView_Click);
			// 
			// btnRefresh
			// 
			this.btnRefresh.BackgroundSkin = "btnRefreshFile";
			this.btnRefresh.Font = new System.Drawing.Font("Tahoma", 10.5F);
			this.btnRefresh.Location = new System.Drawing.Point(334, 7);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(66, 30);
			this.btnRefresh.UseSysBackground = false;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.BackgroundSkin = "btnFileDelete";
			this.btnDelete.Font = new System.Drawing.Font("Tahoma", 10.5F);
			this.btnDelete.Location = new System.Drawing.Point(256, 7);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(66, 30);
			this.btnDelete.UseSysBackground = false;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnNewFolder
			// 
			this.btnNewFolder.BackgroundSkin = "imgCreateNewFolder";
			this.btnNewFolder.Font = new System.Drawing.Font("Tahoma", 10.5F);
			this.btnNewFolder.Location = new System.Drawing.Point(177, 7);
			this.btnNewFolder.Name = "btnNewFolder";
			this.btnNewFolder.Size = new System.Drawing.Size(66, 30);
			this.btnNewFolder.UseSysBackground = false;
			this.btnNewFolder.Click += new System.EventHandler(this.btnNewFolder_Click);
			// 
			// btnExport
			// 
			this.btnExport.BackgroundSkin = "btnExportFile";
			this.btnExport.Font = new System.Drawing.Font("Tahoma", 10.5F);
			this.btnExport.Location = new System.Drawing.Point(98, 7);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(66, 30);
			this.btnExport.UseSysBackground = false;
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// btnImport
			// 
			this.btnImport.BackgroundSkin = "btnAddFile";
			this.btnImport.Font = new System.Drawing.Font("Tahoma", 10.5F);
			this.btnImport.Location = new System.Drawing.Point(19, 7);
			this.btnImport.Name = "btnImport";
			this.btnImport.Size = new System.Drawing.Size(66, 30);
			this.btnImport.UseSysBackground = false;
			this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
			// 
			// searchText
			// 
			this.searchText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.searchText.BackgroundSkin = "PnlSearchNormal";
			this.searchText.Device = null;
			this.searchText.Font = new System.Drawing.Font("Tahoma", 9F);
			this.searchText.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
			this.searchText.Location = new System.Drawing.Point(691, 8);
			this.searchText.Name = "searchText";
			this.searchText.PlaceHolderText = "Search";
			this.searchText.ShowUpAndDownArrow = false;
			this.searchText.Size = new System.Drawing.Size(145, 29);
			this.searchText.SyncVersion = 0;
			this.searchText.TabStop = true;
			this.searchText.SearchTextChanged += new System.EventHandler(this.searchText_SearchTextChanged);
			this.searchText.GotFocus += new System.EventHandler(this.searchText_GotFocus);
			// 
			// imghLine
			// 
			this.imghLine.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.imghLine.Location = new System.Drawing.Point(0, 43);
			this.imghLine.Name = "imghLine";
			this.imghLine.Size = new System.Drawing.Size(931, 2);
			this.imghLine.SkinName = "imgHline";
			this.imghLine.TabIndex = 11;
			// 
			// pnlTools
			// 
			this.pnlTools.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTools.GControls.Add(this.btnForward);
			this.pnlTools.GControls.Add(this.btnBack);
			this.pnlTools.GControls.Add(this.edtLocation);
			this.pnlTools.GControls.Add(this.pbProgress);
			this.pnlTools.GControls.Add(this.btnMark);
			this.pnlTools.Location = new System.Drawing.Point(199, 45);
			this.pnlTools.Name = "pnlTools";
			this.pnlTools.Size = new System.Drawing.Size(931, 50);
			// 
			// btnForward
			// 
			this.btnForward.BackgroundSkin = "ButtonBG";
			this.btnForward.Enabled = false;
			this.btnForward.GlyphSkin = "btnForward";
			this.btnForward.Location = new System.Drawing.Point(62, 8);
			this.btnForward.Name = "btnForward";
			this.btnForward.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.btnForward.Size = new System.Drawing.Size(33, 33);
			this.btnForward.Spacing = 0;
			this.btnForward.TabIndex = 2;
			this.btnForward.TextGlyphRelation = WUL.Forms.TextGlyphRelation.ImageBeforeText;
			this.btnForward.UseSysBackground = false;
			this.btnForward.WordWrap = true;
			this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
			// 
			// btnBack
			// 
			this.btnBack.BackgroundSkin = "ButtonBG";
			this.btnBack.Enabled = false;
			this.btnBack.GlyphSkin = "btnBack";
			this.btnBack.Location = new System.Drawing.Point(15, 8);
			this.btnBack.Name = "btnBack";
			this.btnBack.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.btnBack.Size = new System.Drawing.Size(33, 33);
			this.btnBack.Spacing = 0;
			this.btnBack.TabIndex = 3;
			this.btnBack.TextGlyphRelation = WUL.Forms.TextGlyphRelation.ImageBeforeText;
			this.btnBack.UseSysBackground = false;
			this.btnBack.WordWrap = true;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// edtLocation
			// 
			this.edtLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.edtLocation.Location = new System.Drawing.Point(109, 14);
			this.edtLocation.Name = "edtLocation";
			this.edtLocation.Size = new System.Drawing.Size(802, 26);
			this.edtLocation.TabIndex = 5;
			this.edtLocation.TabStop = true;
			this.edtLocation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edtLocation_KeyDown);
			// 
			// pbProgress
			// 
			this.pbProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pbProgress.Location = new System.Drawing.Point(108, 14);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Opacity = 0.4;
			this.pbProgress.ShowPercent = false;
			this.pbProgress.Size = new System.Drawing.Size(802, 24);
			this.pbProgress.TabIndex = 1;
			this.pbProgress.TabStop = false;
			// 
			// btnMark
			// 
			this.btnMark.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnMark.BackgroundSkin = "btnMark";
			this.btnMark.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnMark.GlyphSkin = "btnFileRefresh";
			this.btnMark.Location = new System.Drawing.Point(884, 15);
			this.btnMark.Name = "btnMark";
			this.btnMark.Size = new System.Drawing.Size(25, 25);
			this.btnMark.Spacing = 0;
			this.btnMark.TabIndex = 4;
			this.btnMark.TextGlyphRelation = WUL.Forms.TextGlyphRelation.ImageBeforeText;
			this.btnMark.UseSysBackground = false;
			this.btnMark.WordWrap = true;
			this.btnMark.Click += new System.EventHandler(this.btnMark_Click);
			// 
			// plTreeView
			// 
			this.plTreeView.BackColor = System.Drawing.Color.White;
			this.plTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.plTreeView.GControls.Add(this.pBottom);
			this.plTreeView.GControls.Add(this.lvFiles);
			this.plTreeView.GControls.Add(this.pnlNoRight);
			this.plTreeView.Location = new System.Drawing.Point(199, 95);
			this.plTreeView.Name = "plTreeView";
			this.plTreeView.Size = new System.Drawing.Size(931, 448);
			// 
			// pnlNoRight
			// 
			this.pnlNoRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlNoRight.GControls.Add(this.gLabel1);
			this.pnlNoRight.Location = new System.Drawing.Point(133, 110);
			this.pnlNoRight.Name = "pnlNoRight";
			this.pnlNoRight.Size = new System.Drawing.Size(658, 255);
			this.pnlNoRight.Visible = false;
			// 
			// gLabel1
			// 
			this.gLabel1.Location = new System.Drawing.Point(70, 69);
			this.gLabel1.Name = "gLabel1";
			this.gLabel1.Size = new System.Drawing.Size(392, 96);
			this.gLabel1.Text = "No Right to Control This Folder.";
			this.gLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// wsTreeImageList
			// 
			this.wsTreeImageList.ImageList = this.treeImageList;
			this.wsTreeImageList.SkinName = "TreeNodeImages";
			// 
			// FilesMainPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.GControls.Add(this.tvFolders);
			this.GControls.Add(this.splLeft);
			this.GControls.Add(this.pButtons);
			this.GControls.Add(this.pnlTools);
			this.GControls.Add(this.plTreeView);
			this.Name = "FilesMainPage";
			this.Size = new System.Drawing.Size(1130, 543);
			this.fileMenu.ResumeLayout(false);
			this.deleteMarkMenu.ResumeLayout(false);
			this.importMenu.ResumeLayout(false);
			this.viewMenu.ResumeLayout(false);
			this.pBottom.ResumeLayout(false);
			this.pButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.imghLine)).EndInit();
			this.pnlTools.ResumeLayout(false);
			this.pnlTools.PerformLayout();
			this.plTreeView.ResumeLayout(false);
			this.plTreeView.PerformLayout();
			this.pnlNoRight.ResumeLayout(false);
			this.ResumeLayout(false);
		}
    }
}
