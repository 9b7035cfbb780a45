namespace IxtaDor.DeviceRes.Files
{
    partial class CopyFileConfirmForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labTitle = new WUL.Ctrls.GLabel();
            this.btnNo = new WUL.Ctrls.GButton();
            this.btnYes = new WUL.Ctrls.GButton();
            this.imgIcon = new WUL.Ctrls.GImage();
            this.ckbAsk = new WUL.Ctrls.GCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // labTitle
            // 
            this.labTitle.Location = new System.Drawing.Point(75, 12);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(333, 60);
            this.labTitle.Text = "Moving...";
            this.labTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnNo.Location = new System.Drawing.Point(314, 96);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(90, 32);
            this.btnNo.TabIndex = 2;
            this.btnNo.Text = "Skip";
            // 
            // btnYes
            // 
            this.btnYes.BackgroundSkin = "BlueButton";
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Location = new System.Drawing.Point(218, 96);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(90, 32);
            this.btnYes.TabIndex = 1;
            this.btnYes.Text = "KeepBoth";
            // 
            // imgIcon
            // 
            this.imgIcon.ErrorImage = null;
            this.imgIcon.InitialImage = null;
            this.imgIcon.Location = new System.Drawing.Point(9, 12);
            this.imgIcon.Margin = new System.Windows.Forms.Padding(0);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(50, 50);
            this.imgIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgIcon.SkinName = "QuestionIcon";
            // 
            // ckbAsk
            // 
            this.ckbAsk.AutoSize = true;
            this.ckbAsk.Location = new System.Drawing.Point(12, 106);
            this.ckbAsk.Name = "ckbAsk";
            this.ckbAsk.Size = new System.Drawing.Size(133, 18);
            this.ckbAsk.TabStop = true;
            this.ckbAsk.Text = "Don't ask me again";
            // 
            // CopyFileConfirmForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnNo;
            this.ClientSize = new System.Drawing.Size(420, 139);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.labTitle);
            this.GControls.Add(this.btnNo);
            this.GControls.Add(this.btnYes);
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.ckbAsk);
            this.Name = "CopyFileConfirmForm";
            this.Text = "Question";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CopyFileConfirmForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private WUL.Ctrls.GLabel labTitle;
        private WUL.Ctrls.GButton btnNo;
        private WUL.Ctrls.GButton btnYes;
        private WUL.Ctrls.GImage imgIcon;
        private WUL.Ctrls.GCheckBox ckbAsk;
    }
}
