namespace IxtaDor.DeviceRes.Music
{
    partial class DevDuplicateMediasForm
    {
        /// <summary>
        ///  Required designer variable.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pnlTop = new WUL.Ctrls.GPanel();
            this.ProgressImage = new WUL.Ctrls.GImage();
            this.btnClose = new WUL.Ctrls.GButton();
            this.plTitle = new WUL.Ctrls.GPanel();
            this.lbNum = new WUL.Ctrls.GLabel();
            this.imgRight = new WUL.Ctrls.GImage();
            this.imgLeft = new WUL.Ctrls.GImage();
            this.imgFixMediaInfoAllComplate = new WUL.Ctrls.GImage();
            this.pnlInfo = new WUL.Ctrls.GPanel();
            this.chkArtist = new WUL.Ctrls.GCheckBox();
            this.chkName = new WUL.Ctrls.GCheckBox();
            this.chkAlbum = new WUL.Ctrls.GCheckBox();
            this.lbState = new WUL.Ctrls.GLabel();
            this.imghLine = new WUL.Ctrls.GImage();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.btnOperate = new WUL.Ctrls.GButton();
            this.pnlBotton = new WUL.Ctrls.GPanel();
            this.lvMedias = new WUL.Ctrls.GPhotoView();
            this.hChecked = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hName = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hArtist = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hAlbum = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hFormat = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hSize = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hDuration = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hTools = new WUL.Ctrls.GHeader.GHeaderItem();
            this.chkSelectAll = new WUL.Ctrls.GCheckBox();
            this.pnlEmpty = new WUL.Ctrls.GPanel();
            this.imgEmpty = new WUL.Ctrls.GImage();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressImage)).BeginInit();
            this.plTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgFixMediaInfoAllComplate)).BeginInit();
            this.pnlInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imghLine)).BeginInit();
            this.gPanel1.SuspendLayout();
            this.pnlBotton.SuspendLayout();
            this.pnlEmpty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgEmpty)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // pnlTop
            // 
            this.pnlTop.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTop.BackColor = System.Drawing.Color.White;
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.GControls.Add(this.ProgressImage);
            this.pnlTop.GControls.Add(this.btnClose);
            this.pnlTop.GControls.Add(this.plTitle);
            this.pnlTop.GControls.Add(this.pnlInfo);
            this.pnlTop.GControls.Add(this.imghLine);
            this.pnlTop.GControls.Add(this.gPanel1);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(912, 111);
            this.pnlTop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbState_MouseDown);
            // 
            // ProgressImage
            // 
            this.ProgressImage.Location = new System.Drawing.Point(0, 0);
            this.ProgressImage.Name = "ProgressImage";
            this.ProgressImage.Size = new System.Drawing.Size(122, 111);
            this.ProgressImage.SkinName = "ProgressImage";
            this.ProgressImage.TabIndex = 8;
            this.ProgressImage.Visible = false;
            // 
            // btnClose
            // 
            this.btnClose.BackgroundSkin = "";
            this.btnClose.GlyphSkin = "btnClose";
            this.btnClose.Location = new System.Drawing.Point(886, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(25, 25);
            this.btnClose.TabIndex = 5;
            this.btnClose.UseSysBackground = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // plTitle
            // 
            this.plTitle.GControls.Add(this.lbNum);
            this.plTitle.GControls.Add(this.imgRight);
            this.plTitle.GControls.Add(this.imgLeft);
            this.plTitle.GControls.Add(this.imgFixMediaInfoAllComplate);
            this.plTitle.Location = new System.Drawing.Point(36, 23);
            this.plTitle.Name = "plTitle";
            this.plTitle.Size = new System.Drawing.Size(94, 65);
            this.plTitle.TabIndex = 6;
            // 
            // lbNum
            // 
            this.lbNum.AutoSize = true;
            this.lbNum.Font = new System.Drawing.Font("Segoe UI", 28F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lbNum.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(159)))), ((int)(((byte)(245)))));
            this.lbNum.Location = new System.Drawing.Point(31, 13);
            this.lbNum.Name = "lbNum";
            this.lbNum.Size = new System.Drawing.Size(33, 38);
            this.lbNum.Text = "0";
            this.lbNum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbNum.SizeChanged += new System.EventHandler(this.lbNum_SizeChanged);
            // 
            // imgRight
            // 
            this.imgRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.imgRight.Location = new System.Drawing.Point(69, 0);
            this.imgRight.Name = "imgRight";
            this.imgRight.Size = new System.Drawing.Size(25, 65);
            this.imgRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgRight.SkinName = "ScanLeftImage(1)";
            // 
            // imgLeft
            // 
            this.imgLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.imgLeft.Location = new System.Drawing.Point(0, 0);
            this.imgLeft.Name = "imgLeft";
            this.imgLeft.Size = new System.Drawing.Size(25, 65);
            this.imgLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgLeft.SkinName = "ScanLeftImage";
            // 
            // imgFixMediaInfoAllComplate
            // 
            this.imgFixMediaInfoAllComplate.Location = new System.Drawing.Point(17, 11);
            this.imgFixMediaInfoAllComplate.Name = "imgFixMediaInfoAllComplate";
            this.imgFixMediaInfoAllComplate.Size = new System.Drawing.Size(60, 43);
            this.imgFixMediaInfoAllComplate.SkinName = "FixMediaInfoAllComplateImage";
            this.imgFixMediaInfoAllComplate.TabIndex = 20;
            this.imgFixMediaInfoAllComplate.Visible = false;
            // 
            // pnlInfo
            // 
            this.pnlInfo.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlInfo.GControls.Add(this.chkArtist);
            this.pnlInfo.GControls.Add(this.chkName);
            this.pnlInfo.GControls.Add(this.chkAlbum);
            this.pnlInfo.GControls.Add(this.lbState);
            this.pnlInfo.Location = new System.Drawing.Point(176, 4);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new System.Drawing.Size(552, 102);
            // 
            // chkArtist
            // 
            this.chkArtist.AutoSize = true;
            this.chkArtist.Checked = true;
            this.chkArtist.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkArtist.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkArtist.ForeColor = System.Drawing.SystemColors.WindowText;
            this.chkArtist.Location = new System.Drawing.Point(115, 58);
            this.chkArtist.Name = "chkArtist";
            this.chkArtist.Size = new System.Drawing.Size(69, 25);
            this.chkArtist.TabIndex = 1;
            this.chkArtist.TabStop = true;
            this.chkArtist.Text = "Artist";
            this.chkArtist.CheckedChanged += new System.EventHandler(this.chkName_CheckedChanged);
            // 
            // chkName
            // 
            this.chkName.AutoSize = true;
            this.chkName.Checked = true;
            this.chkName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkName.Enabled = false;
            this.chkName.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkName.ForeColor = System.Drawing.SystemColors.WindowText;
            this.chkName.Location = new System.Drawing.Point(3, 58);
            this.chkName.Name = "chkName";
            this.chkName.Size = new System.Drawing.Size(74, 25);
            this.chkName.TabStop = true;
            this.chkName.Text = "Name";
            this.chkName.CheckedChanged += new System.EventHandler(this.chkName_CheckedChanged);
            // 
            // chkAlbum
            // 
            this.chkAlbum.AutoSize = true;
            this.chkAlbum.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkAlbum.ForeColor = System.Drawing.SystemColors.WindowText;
            this.chkAlbum.Location = new System.Drawing.Point(222, 58);
            this.chkAlbum.Name = "chkAlbum";
            this.chkAlbum.Size = new System.Drawing.Size(78, 25);
            this.chkAlbum.TabIndex = 2;
            this.chkAlbum.TabStop = true;
            this.chkAlbum.Text = "Album";
            this.chkAlbum.CheckedChanged += new System.EventHandler(this.chkName_CheckedChanged);
            // 
            // lbState
            // 
            this.lbState.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbState.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbState.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lbState.Location = new System.Drawing.Point(3, 3);
            this.lbState.Name = "lbState";
            this.lbState.Size = new System.Drawing.Size(546, 46);
            this.lbState.TabIndex = 4;
            this.lbState.Text = "No duplicate music found in your device.";
            this.lbState.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lbState.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbState_MouseDown);
            // 
            // imghLine
            // 
            this.imghLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.imghLine.Location = new System.Drawing.Point(0, 109);
            this.imghLine.Name = "imghLine";
            this.imghLine.Size = new System.Drawing.Size(912, 2);
            this.imghLine.SkinName = "imgHline";
            this.imghLine.TabIndex = 16;
            this.imghLine.Visible = false;
            // 
            // gPanel1
            // 
            this.gPanel1.GControls.Add(this.btnOperate);
            this.gPanel1.Location = new System.Drawing.Point(737, 34);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(173, 39);
            // 
            // btnOperate
            // 
            this.btnOperate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOperate.BackgroundSkin = "BlueButton";
            this.btnOperate.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnOperate.ForeColor = System.Drawing.Color.White;
            this.btnOperate.Location = new System.Drawing.Point(15, 3);
            this.btnOperate.Name = "btnOperate";
            this.btnOperate.Size = new System.Drawing.Size(126, 33);
            this.btnOperate.TextChanged += new System.EventHandler(this.btnOperate_TextChanged);
            this.btnOperate.Click += new System.EventHandler(this.btnScan_Click);
            // 
            // pnlBotton
            // 
            this.pnlBotton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBotton.GControls.Add(this.lvMedias);
            this.pnlBotton.GControls.Add(this.chkSelectAll);
            this.pnlBotton.GControls.Add(this.pnlEmpty);
            this.pnlBotton.Location = new System.Drawing.Point(0, 111);
            this.pnlBotton.Name = "pnlBotton";
            this.pnlBotton.Size = new System.Drawing.Size(912, 407);
            this.pnlBotton.SizeChanged += new System.EventHandler(this.pnlBotton_SizeChanged);
            // 
            // lvMedias
            // 
            this.lvMedias.AllowDrop = true;
            this.lvMedias.BackColor = System.Drawing.Color.White;
            this.lvMedias.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.lvMedias.BorderSelect = true;
            this.lvMedias.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvMedias.CheckBoxes = true;
            this.lvMedias.CheckBoxSelectMode = true;
            this.lvMedias.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
            this.hChecked,
            this.hName,
            this.hArtist,
            this.hAlbum,
            this.hFormat,
            this.hSize,
            this.hDuration,
            this.hTools});
            this.lvMedias.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvMedias.ErrorPhotoSkin = "ErrorMusicThumb";
            this.lvMedias.EvenLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.lvMedias.FixedItemSize = 33;
            this.lvMedias.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lvMedias.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(250)))), ((int)(((byte)(231)))));
            this.lvMedias.FullZebras = false;
            this.lvMedias.GridLines = WUL.Ctrls.ListViewGridLines.Horizontal;
            this.lvMedias.GridLinesColor = System.Drawing.Color.WhiteSmoke;
            this.lvMedias.HeaderHeight = 30;
            this.lvMedias.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.lvMedias.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(250)))), ((int)(((byte)(231)))));
            this.lvMedias.HighlightForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.lvMedias.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(250)))), ((int)(((byte)(231)))));
            this.lvMedias.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.lvMedias.HotlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(250)))));
            this.lvMedias.IconSpacing = new System.Drawing.Size(12, 12);
            this.lvMedias.LineScroll = false;
            this.lvMedias.Location = new System.Drawing.Point(0, 0);
            this.lvMedias.Name = "lvMedias";
            this.lvMedias.OddLineColor = System.Drawing.Color.White;
            this.lvMedias.OutlineColor = System.Drawing.Color.Transparent;
            this.lvMedias.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.lvMedias.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lvMedias.Size = new System.Drawing.Size(912, 407);
            this.lvMedias.SizeMode = WUL.Ctrls.GPhotoSizeMode.ActualSize;
            this.lvMedias.TabIndex = 12;
            this.lvMedias.TabStop = true;
            this.lvMedias.View = System.Windows.Forms.View.Details;
            this.lvMedias.SelectedIndexChanged += new System.EventHandler(this.lvMedias_SelectedIndexChanged);
            // 
            // hChecked
            // 
            this.hChecked.Name = "hChecked";
            this.hChecked.Width = 40;
            // 
            // hName
            // 
            this.hName.Name = "hName";
            this.hName.Width = 200;
            // 
            // hArtist
            // 
            this.hArtist.Name = "hArtist";
            this.hArtist.Width = 160;
            // 
            // hAlbum
            // 
            this.hAlbum.Name = "hAlbum";
            this.hAlbum.Width = 160;
            // 
            // hFormat
            // 
            this.hFormat.Name = "hFormat";
            this.hFormat.Width = 100;
            // 
            // hSize
            // 
            this.hSize.Name = "hSize";
            this.hSize.Width = 80;
            // 
            // hDuration
            // 
            this.hDuration.Name = "hDuration";
            this.hDuration.Width = 80;
            // 
            // hTools
            // 
            this.hTools.Name = "hTools";
            this.hTools.Width = 80;
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Location = new System.Drawing.Point(11, 3);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(16, 16);
            this.chkSelectAll.TabIndex = 19;
            this.chkSelectAll.TabStop = true;
            this.chkSelectAll.Click += new System.EventHandler(this.chkSelectAll_Click);
            // 
            // pnlEmpty
            // 
            this.pnlEmpty.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlEmpty.BackColor = System.Drawing.Color.Transparent;
            this.pnlEmpty.ForeColor = System.Drawing.SystemColors.WindowText;
            this.pnlEmpty.GControls.Add(this.imgEmpty);
            this.pnlEmpty.Location = new System.Drawing.Point(0, 0);
            this.pnlEmpty.Name = "pnlEmpty";
            this.pnlEmpty.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.pnlEmpty.Size = new System.Drawing.Size(912, 407);
            this.pnlEmpty.Visible = false;
            // 
            // imgEmpty
            // 
            this.imgEmpty.Location = new System.Drawing.Point(359, 101);
            this.imgEmpty.Name = "imgEmpty";
            this.imgEmpty.Size = new System.Drawing.Size(205, 205);
            this.imgEmpty.SkinName = "imgMissTrackEmpty";
            this.imgEmpty.TabIndex = 20;
            // 
            // DevDuplicateMediasForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(912, 518);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.GControls.Add(this.pnlTop);
            this.GControls.Add(this.pnlBotton);
            this.Name = "DevDuplicateMediasForm";
            this.SkinName = "SkinFormEx";
            this.LanguageChanged += new System.EventHandler(this.DevDuplicateMediasForm_LanguageChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DevDuplicateMediasForm_FormClosing);
            this.Load += new System.EventHandler(this.DevDuplicateMediasForm_Load);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressImage)).EndInit();
            this.plTitle.ResumeLayout(false);
            this.plTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgFixMediaInfoAllComplate)).EndInit();
            this.pnlInfo.ResumeLayout(false);
            this.pnlInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imghLine)).EndInit();
            this.gPanel1.ResumeLayout(false);
            this.pnlBotton.ResumeLayout(false);
            this.pnlBotton.PerformLayout();
            this.pnlEmpty.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgEmpty)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private WUL.Ctrls.GPanel pnlTop;
        private WUL.Ctrls.GPanel pnlBotton;
        private WUL.Ctrls.GButton btnOperate;
        private WUL.Ctrls.GCheckBox chkName;
        private WUL.Ctrls.GCheckBox chkArtist;
        private WUL.Ctrls.GCheckBox chkAlbum;
        private WUL.Ctrls.GButton btnClose;
        private WUL.Ctrls.GCheckBox chkSelectAll;
        private WUL.Ctrls.GPanel plTitle;
        private WUL.Ctrls.GLabel lbNum;
        private WUL.Ctrls.GImage imgRight;
        private WUL.Ctrls.GImage imgLeft;
        private WUL.Ctrls.GImage imgFixMediaInfoAllComplate;
        private WUL.Ctrls.GPanel pnlInfo;
        private WUL.Ctrls.GLabel lbState;
        private WUL.Ctrls.GImage ProgressImage;
        private WUL.Ctrls.GImage imgEmpty;
        private System.Windows.Forms.Timer timer1;
        private WUL.Ctrls.GPanel pnlEmpty;
        private WUL.Ctrls.GPhotoView lvMedias;
        private WUL.Ctrls.GHeader.GHeaderItem hChecked;
        private WUL.Ctrls.GHeader.GHeaderItem hName;
        private WUL.Ctrls.GHeader.GHeaderItem hArtist;
        private WUL.Ctrls.GHeader.GHeaderItem hAlbum;
        private WUL.Ctrls.GHeader.GHeaderItem hFormat;
        private WUL.Ctrls.GHeader.GHeaderItem hSize;
        private WUL.Ctrls.GHeader.GHeaderItem hDuration;
        private WUL.Ctrls.GHeader.GHeaderItem hTools;
        private WUL.Ctrls.GImage imghLine;
        private WUL.Ctrls.GPanel gPanel1;

    }
}
