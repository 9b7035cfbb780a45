/*
 * A borderless, skinned 318×68 reminder popup with a white text label and a 24-pixel close button
 * at its right edge.
 */
using WUL.Localization;

namespace IxtaDor.DeviceRes.Photo.SimilarPhotos
{
    public class SimilarRemindForm : WUL.Ctrls.GHostForm
    {
        private System.ComponentModel.IContainer components;
        private WUL.Ctrls.GLabel labText;
        private WUL.Ctrls.GButton btnClose;

        public SimilarRemindForm()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            // Clicking the close button is the form's only built-in way to close itself.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labText = new WUL.Ctrls.GLabel();
            this.btnClose = new WUL.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // labText
            // 
            this.labText.AutoSize = true;
            this.labText.ForeColor = System.Drawing.Color.White;
            this.labText.Location = new System.Drawing.Point(18, 34);
            this.labText.Name = "labText";
            this.labText.Size = new System.Drawing.Size(44, 13);
            this.labText.Text = "gLabel1";
            // 
            // btnClose
            // 
            this.btnClose.BackgroundSkin = "btnSimilarRemindClose";
            this.btnClose.Location = new System.Drawing.Point(294, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(24, 24);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // SimilarRemindForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(318, 68);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.GControls.Add(this.labText);
            this.GControls.Add(this.btnClose);
            this.Name = "SimilarRemindForm";
            this.SkinName = "SimilarRemindForm";
            this.Text = "SimilarRemindForm";
            this.ResumeLayout(false);
        }
    }
}
