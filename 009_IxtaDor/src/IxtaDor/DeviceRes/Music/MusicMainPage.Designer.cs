namespace IxtaDor.DeviceRes.Music
{
    partial class MusicMainPage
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
            this.maskedTextBox1 = new WUL.Ctrls.GMaskedTextBox();
            this.mainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miNewPlaylist = new System.Windows.Forms.ToolStripMenuItem();
            this.miRename = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportToPc = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportToiTunes = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.resPages)).BeginInit();
            this.mainMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvRes
            // 
            this.tvRes.DragStart += new WUL.Ctrls.GControlEventHandler(this.tvRes_DragStart);
            // 
            // maskedTextBox1
            // 
            this.maskedTextBox1.Location = new System.Drawing.Point(0, 0);
            this.maskedTextBox1.Name = "maskedTextBox1";
            this.maskedTextBox1.Size = new System.Drawing.Size(100, 21);
            this.maskedTextBox1.TabIndex = 0;
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNewPlaylist,
            this.miRename,
            this.miExportToPc,
            this.miExportToiTunes,
            this.miExportToDevice,
            this.miDelete});
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(173, 136);
            this.mainMenu.Opening += new System.ComponentModel.CancelEventHandler(this.mainMenu_Opening);
            // 
            // miNewPlaylist
            // 
            this.miNewPlaylist.Name = "miNewPlaylist";
            this.miNewPlaylist.Size = new System.Drawing.Size(172, 22);
            this.miNewPlaylist.Text = "New Playlist";
            this.miNewPlaylist.Click += new System.EventHandler(this.miNewPlaylist_Click);
            // 
            // miRename
            // 
            this.miRename.Name = "miRename";
            this.miRename.Size = new System.Drawing.Size(172, 22);
            this.miRename.Text = "Rename";
            this.miRename.Click += new System.EventHandler(this.miRename_Click);
            // 
            // miExportToPc
            // 
            this.miExportToPc.Name = "miExportToPc";
            this.miExportToPc.Size = new System.Drawing.Size(172, 22);
            this.miExportToPc.Text = "Export to Pc";
            this.miExportToPc.Click += new System.EventHandler(this.miExportToPc_Click);
            // 
            // miExportToiTunes
            // 
            this.miExportToiTunes.Name = "miExportToiTunes";
            this.miExportToiTunes.Size = new System.Drawing.Size(172, 22);
            this.miExportToiTunes.Text = "Export to iTunes";
            this.miExportToiTunes.Click += new System.EventHandler(this.miExportToiTunes_Click);
            // 
            // miExportToDevice
            // 
            this.miExportToDevice.Name = "miExportToDevice";
            this.miExportToDevice.Size = new System.Drawing.Size(172, 22);
            this.miExportToDevice.Text = "Export to Device";
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(172, 22);
            this.miDelete.Text = "Delete";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // MusicMainPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Name = "MusicMainPage";
            ((System.ComponentModel.ISupportInitialize)(this.resPages)).EndInit();
            this.mainMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        WUL.Ctrls.GMaskedTextBox maskedTextBox1;
        private System.Windows.Forms.ContextMenuStrip mainMenu;
        private System.Windows.Forms.ToolStripMenuItem miNewPlaylist;
        private System.Windows.Forms.ToolStripMenuItem miExportToPc;
        private System.Windows.Forms.ToolStripMenuItem miExportToiTunes;
        private System.Windows.Forms.ToolStripMenuItem miDelete;
        private System.Windows.Forms.ToolStripMenuItem miExportToDevice;
        private System.Windows.Forms.ToolStripMenuItem miRename;

    }
}
