/*
 * Asks the user to confirm a contact merge with Yes and No buttons. A checkbox, checked by
 * default, offers a backup first, and the caller reads IsBackupNeeded once the dialog has closed.
 */
using System.ComponentModel;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using System.Drawing;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class MergeConfirmForm : BaseForm
    {
        private System.ComponentModel.IContainer components;
        private WUL.Ctrls.GImage gImage1;
        private WUL.Ctrls.GButton btnYes;
        private WUL.Ctrls.GButton btnNo;
        private WUL.Ctrls.GLabel labText;
        private WUL.Ctrls.GCheckBox ckbBackup;

        public MergeConfirmForm()
        {
            InitializeComponent();
        }

        public bool IsBackupNeeded
        {
            get
            {
                return ckbBackup.Checked;
            }
        }

        /// <summary>
        /// Unchecks the box before hiding it, so IsBackupNeeded returns false when the backup
        /// option is not offered.
        /// </summary>
        public void HideCheckBox()
        {
            ckbBackup.Checked = false;
            ckbBackup.Hide();
        }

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
            this.gImage1 = new WUL.Ctrls.GImage();
            this.btnYes = new WUL.Ctrls.GButton();
            this.btnNo = new WUL.Ctrls.GButton();
            this.labText = new WUL.Ctrls.GLabel();
            this.ckbBackup = new WUL.Ctrls.GCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(18, 18);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(50, 50);
            this.gImage1.SkinName = "QuestionIcon";
            // 
            // btnYes
            // 
            this.btnYes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnYes.BackgroundSkin = "BlueButton";
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Location = new System.Drawing.Point(261, 99);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(90, 31);
            this.btnYes.Text = "Yes";
            // 
            // btnNo
            // 
            this.btnNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Location = new System.Drawing.Point(357, 99);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(90, 31);
            this.btnNo.Text = "No";
            // 
            // labText
            // 
            this.labText.Location = new System.Drawing.Point(88, 12);
            this.labText.Name = "labText";
            this.labText.Size = new System.Drawing.Size(359, 60);
            this.labText.Text = "Confirm?";
            this.labText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ckbBackup
            // 
            this.ckbBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckbBackup.Checked = true;
            this.ckbBackup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbBackup.Location = new System.Drawing.Point(12, 97);
            this.ckbBackup.Name = "ckbBackup";
            this.ckbBackup.Size = new System.Drawing.Size(243, 38);
            this.ckbBackup.TabStop = true;
            this.ckbBackup.Text = "Backup Contacts before Merge";
            this.ckbBackup.WordWrap = true;
            // 
            // MergeConfirmForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnNo;
            this.ClientSize = new System.Drawing.Size(459, 140);
            this.GControls.Add(this.gImage1);
            this.GControls.Add(this.btnNo);
            this.GControls.Add(this.btnYes);
            this.GControls.Add(this.labText);
            this.GControls.Add(this.ckbBackup);
            this.Name = "MergeConfirmForm";
            this.Text = "Merge Contacts";
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
