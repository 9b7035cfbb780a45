namespace IxtaDor.DeviceRes.Photo
{
	partial class PhotoPage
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
			this.components = new System.ComponentModel.Container();
			this.pvCategory = new IxtaDor.DeviceRes.Photo.CategoryView();
			this.mnuPhoto = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.miSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.Separator1 = new System.Windows.Forms.ToolStripSeparator();
			this.miExportToPC = new System.Windows.Forms.ToolStripMenuItem();
			this.miExportToDevice = new System.Windows.Forms.ToolStripMenuItem();
			this.Separator2 = new System.Windows.Forms.ToolStripSeparator();
			this.miToAlbum = new System.Windows.Forms.ToolStripMenuItem();
			this.miNewAlbum = new System.Windows.Forms.ToolStripMenuItem();
			this.miProperty = new System.Windows.Forms.ToolStripMenuItem();
            //新加目录相似图片控件
            this.pnlMenu = new WUL.Ctrls.GPanel();
            this.lblStatu = new WUL.Ctrls.GLabel();
            this.cbSelect = new WUL.Ctrls.GCheckBox();
            this.labSelect = new WUL.Ctrls.GLabel();
            this.labSwitchTitle = new WUL.Ctrls.GLabel();
            this.imgSwitch = new WUL.Ctrls.GImage();
            this.cbDateSelection = new WUL.Ctrls.GComboBox();
            //end
            this.imghLine = new WUL.Ctrls.GImage();
            this.btnSimilarPhotos = new WUL.Ctrls.GButton();
            this.btnStartDate = new WUL.Ctrls.GButton();
            this.btnEndDate = new WUL.Ctrls.GButton();
            this.pnlDateButton = new WUL.Ctrls.GPanel();
            this.labDateLink = new WUL.Ctrls.GLabel();
			this.pnlTop.SuspendLayout();
			this.pnlStatus.SuspendLayout();
			this.mnuPhoto.SuspendLayout();

            this.pnlMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSwitch)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imghLine)).BeginInit();
            this.pnlDateButton.SuspendLayout();
			this.SuspendLayout();
            this.pnlTop.GControls.Add(imghLine);
            this.pnlTop.GControls.Add(btnSimilarPhotos);
            this.pnlTop.GControls.Add(pnlDateButton);
            //
			// pvPhotoView
			// 
			this.pvMedia.Location = new System.Drawing.Point(0, 85);
			this.pvMedia.Size = new System.Drawing.Size(928, 422);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(11, 7);
			// 
			// btnExport
			// 
			this.btnExport.Location = new System.Drawing.Point(86, 7);
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(161, 7);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(236, 7);
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			//
			this.btnIconView.Visible = false;
			this.btnDetailsView.Visible = false;	
			// searchBar
			// 
			this.searchBar.Location = new System.Drawing.Point(711, 8);
			//强制隐藏GSearchBar
			this.searchBar.Visible = false;
			this.cbSelectAll.Visible = false;
			// emptyControl
			// 
			//
			this.emptyControl.DescriptionVisible = true;
			this.emptyControl.IconSkin = "ImgNoPhoto";
			// 
			// pvCategory
			// 
			this.pvCategory.AllowDrop = true;
			this.pvCategory.AutoScroll = true;
			this.pvCategory.BackColor = System.Drawing.Color.White;
			this.pvCategory.ContextMenuStrip = this.mnuPhoto;
			this.pvCategory.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pvCategory.Location = new System.Drawing.Point(0, 85);
			this.pvCategory.Name = "pvCategory";
			this.pvCategory.Padding = new System.Windows.Forms.Padding(Global.Adjust(15));
			this.pvCategory.ScrollBarSize = new System.Drawing.Size(Global.Adjust(8), Global.Adjust(8));
			this.pvCategory.SelectedItem = null;
			this.pvCategory.Size = new System.Drawing.Size(928, 422);
			this.pvCategory.TabStop = true;
			this.pvCategory.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pvCategory_MouseDoubleClick);
			this.pvCategory.Click += new System.EventHandler(this.pvCategory_Click);
			// 
			// mnuPhoto
			// 
			this.mnuPhoto.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDelete,
            this.miSelectAll,
            this.Separator1,
            this.miExportToPC,
            this.miExportToDevice,
            this.Separator2,
            this.miToAlbum,
            this.miProperty});
			this.mnuPhoto.Name = "mnuPhoto1";
			this.mnuPhoto.Size = new System.Drawing.Size(173, 148);
			this.mnuPhoto.Opening += new System.ComponentModel.CancelEventHandler(this.mnuPhoto_Opening);
			// 
			// miDelete
			// 
			this.miDelete.Name = "miDelete";
			this.miDelete.Size = new System.Drawing.Size(172, 22);
			this.miDelete.Text = "Delete";
			this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
			// 
			// miSelectAll
			// 
			this.miSelectAll.Name = "miSelectAll";
			this.miSelectAll.Size = new System.Drawing.Size(172, 22);
			this.miSelectAll.Text = "Select All";
			this.miSelectAll.Click += new System.EventHandler(this.miSelectAll_Click);
			// 
			// Separator1
			// 
			this.Separator1.Name = "Separator1";
			this.Separator1.Size = new System.Drawing.Size(169, 6);
			// 
			// miExportToPC
			// 
			this.miExportToPC.Name = "miExportToPC";
			this.miExportToPC.Size = new System.Drawing.Size(172, 22);
			this.miExportToPC.Text = "Export to PC";
			this.miExportToPC.Click += new System.EventHandler(this.miExportToPC_Click);
			// 
			// miExportToDevice
			// 
			this.miExportToDevice.Name = "miExportToDevice";
			this.miExportToDevice.Size = new System.Drawing.Size(172, 22);
			this.miExportToDevice.Text = "Export to Device";
			// 
			// Separator2
			// 
			this.Separator2.Name = "Separator2";
			this.Separator2.Size = new System.Drawing.Size(169, 6);
			// 
			// miToAlbum
			// 
			this.miToAlbum.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNewAlbum});
			this.miToAlbum.Name = "miToAlbum";
			this.miToAlbum.Size = new System.Drawing.Size(172, 22);
			this.miToAlbum.Text = "Add to Album";
			// 
			// miNewAlbum
			// 
			this.miNewAlbum.Name = "miNewAlbum";
			this.miNewAlbum.Size = new System.Drawing.Size(143, 22);
			this.miNewAlbum.Text = "New Album";
			this.miNewAlbum.Click += new System.EventHandler(this.miNewAlbum_Click);
			// 
			// miProperty
			// 
			this.miProperty.Name = "miProperty";
			this.miProperty.Size = new System.Drawing.Size(172, 22);
			this.miProperty.Text = "Properties";
			this.miProperty.Click += new System.EventHandler(this.miProperty_Click);

            #region 本类自己加的相似图片控件
            this.pnlMenu.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMenu.GControls.Add(this.lblStatu);
            this.pnlMenu.GControls.Add(this.cbSelect);
            this.pnlMenu.GControls.Add(this.labSelect);
            this.pnlMenu.GControls.Add(this.labSwitchTitle);
            this.pnlMenu.GControls.Add(this.imgSwitch);
            this.pnlMenu.GControls.Add(this.cbDateSelection);
            this.pnlMenu.Location = new System.Drawing.Point(0, 45);
            this.pnlMenu.Name = "pnlMenu";
            this.pnlMenu.Size = new System.Drawing.Size(928, 40);
            //用StatusLabel 替换 原有状态栏
            //
            // lblStatu
            // 
            this.lblStatu.AutoSize = true;
            this.lblStatu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStatu.Location = new System.Drawing.Point(0, 0);
            this.lblStatu.Name = "lblStatu";
            this.lblStatu.Size = new System.Drawing.Size(928, 15);
            this.lblStatu.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbSelect
            // 
            this.cbSelect.AutoSize = true;
            this.cbSelect.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.cbSelect.Location = new System.Drawing.Point(21, 13);
            this.cbSelect.Name = "cbSelect";
            this.cbSelect.Size = new System.Drawing.Size(16, 16);
            this.cbSelect.TabIndex = 1;
            this.cbSelect.TabStop = true;
            this.cbSelect.Click += new System.EventHandler(this.cbSelect_Click);
            // 
            // labSelect
            // 
            this.labSelect.AutoSize = true;
            this.labSelect.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.labSelect.Location = new System.Drawing.Point(40, 7);
            this.labSelect.MaximumSize = new System.Drawing.Size(0, 26);
            this.labSelect.MinimumSize = new System.Drawing.Size(0, 26);
            this.labSelect.Name = "labSelect";
            this.labSelect.Size = new System.Drawing.Size(61, 26);
            this.labSelect.Text = "Select All";
            this.labSelect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labSwitchTitle
            // 
            this.labSwitchTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labSwitchTitle.Location = new System.Drawing.Point(780, 13);
            this.labSwitchTitle.Name = "labSwitchTitle";
            this.labSwitchTitle.Size = new System.Drawing.Size(140, 14);
            this.labSwitchTitle.TabIndex = 2;
            this.labSwitchTitle.Text = "Keep the best photos";
            this.labSwitchTitle.Visible = false;
            // 
            // imgSwitch
            // 
            this.imgSwitch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgSwitch.Location = new System.Drawing.Point(754, 10);
            this.imgSwitch.Name = "imgSwitch";
            this.imgSwitch.Size = new System.Drawing.Size(20, 20);
            this.imgSwitch.SkinName = "ImgSwitchOn";
            this.imgSwitch.Visible = false;
            this.imgSwitch.Click += new System.EventHandler(this.imgSwitch_Click);
            // 
            // cbDateSelection
            // 
            this.cbDateSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDateSelection.CheckBoxSkin = "cbDateSelection";
            this.cbDateSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDateSelection.Location = new System.Drawing.Point(804, 6);
            this.cbDateSelection.Name = "cbDateSelection";
            this.cbDateSelection.Padding = new System.Windows.Forms.Padding(2, 3, 0, 0);
            this.cbDateSelection.Size = new System.Drawing.Size(100, 29);
            this.cbDateSelection.SkinName = "cbDateSelection";
            this.cbDateSelection.TabStop = true;
            // 
            // imghLine
            // 
            this.imghLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.imghLine.Location = new System.Drawing.Point(0, 43);
            this.imghLine.Name = "imghLine";
            this.imghLine.Size = new System.Drawing.Size(928, 2);
            this.imghLine.SkinName = "imgHline";
            this.imghLine.TabIndex = 16;
            // 
            // btnSimilarPhotos
            // 
            this.btnSimilarPhotos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSimilarPhotos.BackgroundSkin = "btnSimilarPhone";
            this.btnSimilarPhotos.GlyphSkin = "btnSimilarPhotosGlyph";
            this.btnSimilarPhotos.Location = new System.Drawing.Point(790, 10);
            this.btnSimilarPhotos.Name = "btnSimilarPhotos";
            this.btnSimilarPhotos.Size = new System.Drawing.Size(120, 24);
            this.btnSimilarPhotos.Text = "Similar Photos";
            this.btnSimilarPhotos.Visible = false;
            this.btnSimilarPhotos.Click += new System.EventHandler(this.btnSimilarPhotos_Click);
            // 
            // btnStartDate
            // 
            this.btnStartDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartDate.BackgroundSkin = "btnDateMonth";
            this.btnStartDate.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnStartDate.GlyphSkin = "btnDateButton";
            this.btnStartDate.Location = new System.Drawing.Point(0, 0);
            this.btnStartDate.MaximumSize = new System.Drawing.Size(95, 24);
            this.btnStartDate.Name = "btnStartDate";
            this.btnStartDate.Size = new System.Drawing.Size(95, 24);
            this.btnStartDate.Click += new System.EventHandler(this.btnStartDate_Click);
            // 
            // btnEndDate
            // 
            this.btnEndDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEndDate.BackgroundSkin = "btnDateMonth";
            this.btnEndDate.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnEndDate.GlyphSkin = "btnDateButton";
            this.btnEndDate.Location = new System.Drawing.Point(117, 0);
            this.btnEndDate.MaximumSize = new System.Drawing.Size(95, 24);
            this.btnEndDate.Name = "btnEndDate";
            this.btnEndDate.Size = new System.Drawing.Size(95, 24);
            this.btnEndDate.TabIndex = 17;
            this.btnEndDate.Click += new System.EventHandler(this.btnEndDate_Click);
            // 
            // pnlDateButton
            // 
            this.pnlDateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDateButton.GControls.Add(this.btnStartDate);
            this.pnlDateButton.GControls.Add(this.btnEndDate);
            this.pnlDateButton.GControls.Add(this.labDateLink);
            this.pnlDateButton.Location = new System.Drawing.Point(709, 10);
            this.pnlDateButton.Name = "pnlDateButton";
            this.pnlDateButton.Size = new System.Drawing.Size(212, 24);
            this.pnlDateButton.Visible = false;
            // 
            // labDateLink
            // 
            this.labDateLink.AutoSize = true;
            this.labDateLink.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labDateLink.Location = new System.Drawing.Point(95, 0);
            this.labDateLink.Name = "labDateLink";
            this.labDateLink.Size = new System.Drawing.Size(22, 24);
            this.labDateLink.Text = "-";
            this.labDateLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            #endregion
			//
			// PhotoPage
			//
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.GControls.Add(this.pvCategory);
			this.GControls.Add(this.pnlMenu);
            this.Name = "PhotoPage";
			this.LanguageChanged += new System.EventHandler(this.PhotoPage_LanguageChanged);
			this.pnlTop.ResumeLayout(false);
			this.pnlTop.PerformLayout();
			this.pnlStatus.ResumeLayout(false);
			this.pnlStatus.PerformLayout();
			this.mnuPhoto.ResumeLayout(false);
            this.pnlMenu.ResumeLayout(false);
            this.pnlMenu.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSwitch)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imghLine)).EndInit();
			this.pnlDateButton.ResumeLayout(false);
            this.pnlDateButton.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		#endregion
	}
}
