namespace IxtaDor.DeviceRes.GifMaker
{
    partial class GifMakerForm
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

        private void InitializeComponent()
        {
            this.pnlTop = new WUL.Ctrls.GPanel();
            this.btnAddFile = new WUL.Ctrls.GButton();
            this.BtnImageToGIf = new WUL.Ctrls.GButton();
            this.btnVideoToGif = new WUL.Ctrls.GButton();
            this.gifMakerPages = new WUL.Ctrls.GPageControl();
            this.pnlBotton = new WUL.Ctrls.GPanel();
            this.btnMakeGif = new WUL.Ctrls.GButton();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gifMakerPages)).BeginInit();
            this.pnlBotton.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackgroundSkin = "gifPnlTop";
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.GControls.Add(this.btnAddFile);
            this.pnlTop.GControls.Add(this.BtnImageToGIf);
            this.pnlTop.GControls.Add(this.btnVideoToGif);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(720, 42);
            // 
            // btnAddFile
            // 
            this.btnAddFile.BackgroundSkin = "GifAddButton";
            this.btnAddFile.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddFile.ForeColor = System.Drawing.Color.White;
            this.btnAddFile.Location = new System.Drawing.Point(12, 9);
            this.btnAddFile.Name = "btnAddFile";
            this.btnAddFile.Size = new System.Drawing.Size(78, 27);
            this.btnAddFile.Text = "Add";
            this.btnAddFile.Click += new System.EventHandler(this.btnAddFile_Click);
            // 
            // BtnImageToGIf
            // 
            this.BtnImageToGIf.AutoCheck = true;
            this.BtnImageToGIf.BackgroundSkin = "GifNavButton";
            this.BtnImageToGIf.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BtnImageToGIf.GroupIndex = 1;
            this.BtnImageToGIf.Location = new System.Drawing.Point(229, 6);
            this.BtnImageToGIf.Name = "BtnImageToGIf";
            this.BtnImageToGIf.Size = new System.Drawing.Size(128, 36);
            this.BtnImageToGIf.TabIndex = 1;
            this.BtnImageToGIf.TabStop = false;
            this.BtnImageToGIf.Text = "Photos to GIF";
            this.BtnImageToGIf.Click += new System.EventHandler(this.BtnImageToGIf_Click);
            // 
            // btnVideoToGif
            // 
            this.btnVideoToGif.AutoCheck = true;
            this.btnVideoToGif.BackgroundSkin = "GifNavButton";
            this.btnVideoToGif.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnVideoToGif.GroupIndex = 1;
            this.btnVideoToGif.Location = new System.Drawing.Point(363, 6);
            this.btnVideoToGif.Name = "btnVideoToGif";
            this.btnVideoToGif.Size = new System.Drawing.Size(128, 36);
            this.btnVideoToGif.TabIndex = 2;
            this.btnVideoToGif.TabStop = false;
            this.btnVideoToGif.Text = "Video to GIF";
            this.btnVideoToGif.Click += new System.EventHandler(this.btnVideoToGif_Click);
            // 
            // gifMakerPages
            // 
            this.gifMakerPages.BackColor = System.Drawing.Color.White;
            this.gifMakerPages.BorderColor = System.Drawing.SystemColors.Control;
            this.gifMakerPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gifMakerPages.Location = new System.Drawing.Point(0, 42);
            this.gifMakerPages.Name = "gifMakerPages";
            this.gifMakerPages.Size = new System.Drawing.Size(720, 386);
            this.gifMakerPages.TabIndex = 1;
            this.gifMakerPages.TabStop = false;
            // 
            // pnlBotton
            // 
            this.pnlBotton.BackgroundSkin = "GifPnlBottom";
            this.pnlBotton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBotton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pnlBotton.GControls.Add(this.btnMakeGif);
            this.pnlBotton.Location = new System.Drawing.Point(0, 428);
            this.pnlBotton.Name = "pnlBotton";
            this.pnlBotton.Size = new System.Drawing.Size(720, 65);
            // 
            // btnMakeGif
            // 
            this.btnMakeGif.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnMakeGif.BackgroundSkin = "GifGreateGifButton";
            this.btnMakeGif.Enabled = false;
            this.btnMakeGif.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnMakeGif.ForeColor = System.Drawing.Color.White;
            this.btnMakeGif.Location = new System.Drawing.Point(556, 17);
            this.btnMakeGif.Name = "btnMakeGif";
            this.btnMakeGif.Size = new System.Drawing.Size(148, 31);
            this.btnMakeGif.TabIndex = 3;
            this.btnMakeGif.Text = "Create Gif";
            this.btnMakeGif.Click += new System.EventHandler(this.gButton1_Click);
            // 
            // GifMakerForm
            // 
            this.AllowTransparency = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(720, 493);
            this.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.GControls.Add(this.pnlTop);
            this.GControls.Add(this.gifMakerPages);
            this.GControls.Add(this.pnlBotton);
            this.Name = "GifMakerForm";
            this.SkinName = "GifMakerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GifMakerForm";
            this.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GifMakerForm_FormClosing);
            this.Shown += new System.EventHandler(this.GifMakerForm_Shown);
            this.pnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gifMakerPages)).EndInit();
            this.pnlBotton.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private WUL.Ctrls.GPanel pnlTop;
        private WUL.Ctrls.GButton btnAddFile;
        private WUL.Ctrls.GButton BtnImageToGIf;
        private WUL.Ctrls.GButton btnVideoToGif;
        private WUL.Ctrls.GPageControl gifMakerPages;
        private WUL.Ctrls.GPanel pnlBotton;
        private WUL.Ctrls.GButton btnMakeGif;
    }
}
