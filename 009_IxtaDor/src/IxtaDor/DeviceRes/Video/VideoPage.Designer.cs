using System.Collections.Generic;
using System;
using System.Windows.Forms;

using WUL.Localization;
using static WUL.Ctrls.GHeader;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Video
{
    public partial class VideoPage : MediaPage
    {

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        GHeaderItem hCheck;
        GHeaderItem hName;
        GHeaderItem hTimeLength;
        GHeaderItem hSize;
        GHeaderItem hFormat;
        GHeaderItem hDate;
        GHeaderItem hGenre;
        GHeaderItem hYear;
        GHeaderItem hStatus;
        GHeaderItem hCloudType;
        
        ContextMenuStrip mainMenu;
        ToolStripSeparator toolStripSeparator1;

        protected ToolStripMenuItem miAddFile;
        protected ToolStripMenuItem miAddFolder;
        protected ToolStripMenuItem miExportPC;
        protected ToolStripMenuItem miExport;
        protected ToolStripMenuItem miRename;
        protected ToolStripMenuItem miDelete;
        protected ToolStripMenuItem miProperty;

        GImage imgCloudType;
        GImage imghLine;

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

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.hCheck = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hName = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hTimeLength = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hSize = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hGenre = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hFormat = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hDate = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hYear = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hStatus = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hCloudType = new WUL.Ctrls.GHeader.GHeaderItem();
            this.mainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.miExport = new System.Windows.Forms.ToolStripMenuItem();
            this.miRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miProperty = new System.Windows.Forms.ToolStripMenuItem();
            this.imgCloudType = new WUL.Ctrls.GImage();
            this.imghLine = new WUL.Ctrls.GImage();
            ((WUL.Ctrls.GScrollableControl)(this.pnlTop)).SuspendLayout();
            ((WUL.Ctrls.GScrollableControl)(this.pnlStatus)).SuspendLayout();
            this.mainMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCloudType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imghLine)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.GControls.Add(this.imghLine);
            // 
            // pvMedia
            // 
            this.pvMedia.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
            this.hCheck,
            this.hName,
            this.hCloudType,
            this.hTimeLength,
            this.hSize,
            this.hFormat,
            this.hGenre,
            this.hYear,
            this.hDate,
            this.hStatus});
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(11, 7);
            this.btnAdd.Size = new System.Drawing.Size(66, 30);
            this.btnAdd.Text = "";
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(86, 7);
            this.btnExport.Size = new System.Drawing.Size(66, 30);
            this.btnExport.Text = "";
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(161, 7);
            this.btnDelete.Size = new System.Drawing.Size(66, 30);
            this.btnDelete.Text = "";
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(236, 7);
            this.btnRefresh.Size = new System.Drawing.Size(66, 30);
            this.btnRefresh.Text = "";
            // 
            // searchBar
            // 
            this.searchBar.Location = new System.Drawing.Point(711, 8);
            // 
            // emptyControl
            //
            this.emptyControl.DescriptionVisible = true;
            // 
            // hCheck
            // 
            this.hCheck.AllowResize = false;
            this.hCheck.MinimumSize = new System.Drawing.Size(40, 0);
            this.hCheck.Name = "hCheck";
            this.hCheck.Width = 30 + 10;
            // 
            // hName
            // 
            this.hName.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hName.MinimumSize = new System.Drawing.Size(150, 0);
            this.hName.Name = "hName";
            this.hName.Text = "Name";
            this.hName.Width = 250;
            // 
            // hTimeLength
            // 
            this.hTimeLength.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hTimeLength.MinimumSize = new System.Drawing.Size(50, 0);
            this.hTimeLength.Name = "hTimeLength";
            this.hTimeLength.Text = "Time";
            this.hTimeLength.Width = 100;
            // 
            // hSize
            // 
            this.hSize.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hSize.MinimumSize = new System.Drawing.Size(50, 0);
            this.hSize.Name = "hSize";
            this.hSize.Text = "Size";
            this.hSize.Width = 80;
            // 
            // hGenre
            // 
            this.hGenre.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hGenre.MinimumSize = new System.Drawing.Size(50, 0);
            this.hGenre.Name = "hGenre";
            this.hGenre.Text = "Genre";
            this.hGenre.Width = 150;
            // 
            // hFormat
            // 
            this.hFormat.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hFormat.MinimumSize = new System.Drawing.Size(50, 0);
            this.hFormat.Name = "hFormat";
            this.hFormat.Text = "Format";
            this.hFormat.Width = 80;
            // 
            // hDate
            // 
            this.hDate.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hDate.MinimumSize = new System.Drawing.Size(50, 0);
            this.hDate.Name = "hDate";
            this.hDate.Text = "Date created";
            this.hDate.Width = 100;
            // 
            // hYear
            //
            this.hYear.Font = new System.Drawing.Font("Tahoma", 9F);
            this.hYear.MinimumSize = new System.Drawing.Size(50, 0);
            this.hYear.Name = "hYear";
            this.hYear.Text = "Year";
            this.hYear.Width = 100;
            // 
            // hStatus
            // 
            this.hStatus.Name = "hStatus";
            // 
            // hCloudType
            //
            this.hCloudType.Font = new System.Drawing.Font("Tahoma", 8F);
            this.hCloudType.MinimumSize = new System.Drawing.Size(50, 0);
            this.hCloudType.Name = "hCloudType";
            this.hCloudType.Width = 50;
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDelete,
            this.miRename,
            this.miExport,
            this.toolStripSeparator1,
            this.miProperty});
            this.mainMenu.Name = "playlistMenu";
            this.mainMenu.ShowImageMargin = false;
            this.mainMenu.Size = new System.Drawing.Size(106, 98);
            this.mainMenu.Opening += new System.ComponentModel.CancelEventHandler(this.mainMenu_Opening);
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(105, 22);
            this.miDelete.Text = "Delete";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // miExport
            //             
            this.miExport.Name = "miExport";
            this.miExport.Size = new System.Drawing.Size(105, 22);
            this.miExport.Text = "Export to";
            // 
            // miRename
            // 
            this.miRename.Name = "miRename";
            this.miRename.Size = new System.Drawing.Size(105, 22);
            this.miRename.Text = "Rename";
            this.miRename.Click += new System.EventHandler(this.miRename_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(102, 6);
            // 
            // miProperty
            // 
            this.miProperty.Name = "miProperty";
            this.miProperty.Size = new System.Drawing.Size(105, 22);
            this.miProperty.Text = "Property";
            this.miProperty.Click += new System.EventHandler(this.miProperty_Click);
            // 
            // imgCloudType
            // 
            this.imgCloudType.Location = new System.Drawing.Point(298, 59);
            this.imgCloudType.Name = "imgCloudType";
            this.imgCloudType.Size = new System.Drawing.Size(26, 21);
            this.imgCloudType.SkinName = "imgCloud";
            this.imgCloudType.Click += new System.EventHandler(this.imgCloudType_Click);
            // 
            // imghLine
            // 
            this.imghLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.imghLine.Location = new System.Drawing.Point(0, 43);
            this.imghLine.Name = "imghLine";
            this.imghLine.Size = new System.Drawing.Size(928, 2);
            this.imghLine.SkinName = "imgHline";
            this.imghLine.TabIndex = 15;
            this.imghLine.Visible = false;
            // 
            // VideoPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.imgCloudType);
            this.Name = "VideoPage";
            this.VisibleChanged += new System.EventHandler(this.VideoPage_VisibleChanged);
            ((WUL.Ctrls.GScrollableControl)(this.pnlTop)).ResumeLayout(false);
            ((WUL.Ctrls.GScrollableControl)(this.pnlTop)).PerformLayout();
            ((WUL.Ctrls.GScrollableControl)(this.pnlStatus)).ResumeLayout(false);
            ((WUL.Ctrls.GScrollableControl)(this.pnlStatus)).PerformLayout();
            this.mainMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgCloudType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imghLine)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
