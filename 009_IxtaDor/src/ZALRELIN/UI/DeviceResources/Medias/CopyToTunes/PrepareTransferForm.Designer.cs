namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    partial class PrepareTransferForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GPageControl pageMain;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pageMain = new WUL.Ctrls.GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.pageMain)).BeginInit();
            this.SuspendLayout();
            // 
            // pageMain
            // 
            this.pageMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageMain.DockWithMargin = true;
            this.pageMain.Location = new System.Drawing.Point(0, 0);
            this.pageMain.Margin = new System.Windows.Forms.Padding(0);
            this.pageMain.Name = "pageMain";
            this.pageMain.Size = new System.Drawing.Size(884, 481);
            this.pageMain.TabStop = false;
            // 
            // PrepareTransferForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(884, 481);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.pageMain);
            this.Name = "SmartExportToItunesForm";
            this.SkinName = "SkinForm";
            this.Text = "";
            ((System.ComponentModel.ISupportInitialize)(this.pageMain)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
