namespace IxtaDor.DeviceRes
{
    partial class CollaboratSteps1
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region Component Designer generated code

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

        private WUL.Ctrls.GLabel labText;
        private WUL.Ctrls.GLabel labInfo;
        private WUL.Ctrls.GImage imgImage;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labText = new WUL.Ctrls.GLabel();
            this.labInfo = new WUL.Ctrls.GLabel();
            this.imgImage = new WUL.Ctrls.GImage();
            this.btnStart = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.imgImage)).BeginInit();
            this.SuspendLayout();
            // 
            // labText
            // 
            this.labText.Font = new System.Drawing.Font("Tahoma", 13.5F, System.Drawing.FontStyle.Bold);
            this.labText.ForeColor = System.Drawing.Color.FromArgb(35, 35, 38);
            this.labText.Location = new System.Drawing.Point(3, 40);
            this.labText.Name = "labText";
            this.labText.Size = new System.Drawing.Size(844, 25);
            this.labText.TabIndex = 4;
            this.labText.Text = "Seamlessly transfer files between your PC and Phone in real-time";
            this.labText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labInfo
            // 
            this.labInfo.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.labInfo.Location = new System.Drawing.Point(115, 73);
            this.labInfo.Name = "labInfo";
            this.labInfo.Padding = new System.Windows.Forms.Padding(24, 0, 24, 0);
            this.labInfo.Size = new System.Drawing.Size(619, 65);
            this.labInfo.TabIndex = 5;
            this.labInfo.Text = "You can seamlessly transfer and view any pictures, videos, links, files between y" +
    "our phone and computer, making your collaboration more efficient";
            this.labInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // imgImage
            // 
            this.imgImage.Location = new System.Drawing.Point(245, 142);
            this.imgImage.Name = "imgImage";
            this.imgImage.Size = new System.Drawing.Size(360, 214);
            this.imgImage.SkinName = "ImgCGuide1";
            this.imgImage.TabIndex = 2;
            // 
            // btnStart
            // 
            this.btnStart.BackgroundSkin = "btnPrimary";
            this.btnStart.Font = new System.Drawing.Font("Tahoma", 12F);
            this.btnStart.Location = new System.Drawing.Point(345, 412);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(160, 40);
            this.btnStart.TabIndex = 3;
            this.btnStart.Text = "Get Started";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // CollaboratSteps1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.btnStart);
            this.GControls.Add(this.imgImage);
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.labText);
            this.Name = "CollaboratSteps1";
            this.Size = new System.Drawing.Size(850, 543);
            this.Load += new System.EventHandler(this.CollaboratSteps1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.imgImage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private WUL.Ctrls.GButton btnStart;
    }
}
