namespace IxtaDor.DeviceRes.Video
{
    partial class VideoMainPage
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
            this.mainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miExportToPc = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportToiTunes = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportToDevice = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.resPages)).BeginInit();
            this.mainMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvRes
            // 
            this.tvRes.ContextMenuStrip = this.mainMenu;
            this.tvRes.Size = new System.Drawing.Size(202, 543);
            // 
            // resPages
            // 
            this.resPages.Size = new System.Drawing.Size(928, 543);
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miExportToPc,
            this.miExportToiTunes,
            this.miExportToDevice});
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(173, 70);
            this.mainMenu.Opening += new System.ComponentModel.CancelEventHandler(this.mainMenu_Opening);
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
            // VideoMainPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Name = "VideoMainPage";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.resPages)).EndInit();
            this.mainMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip mainMenu;
        private System.Windows.Forms.ToolStripMenuItem miExportToPc;
        private System.Windows.Forms.ToolStripMenuItem miExportToiTunes;
        private System.Windows.Forms.ToolStripMenuItem miExportToDevice;
    }
}
