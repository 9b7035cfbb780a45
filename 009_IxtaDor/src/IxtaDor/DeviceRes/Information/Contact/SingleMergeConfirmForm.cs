/*
 * Yes/No dialog asking whether to merge a group of contacts, with a backup checkbox and a hidden
 * "Don't ask me again" checkbox. Static fields carry state across every instance of the form. The
 * Load and FormClosing handlers move ShowTimes through a small sequence that decides when the
 * don't-ask checkbox appears. Closing records ShouldAsk and FirstShow for callers to read.
 */
using System;
using System.Windows.Forms;
using WUL.Ctrls;
using System.Drawing;
namespace IxtaDor.DeviceRes.Information.Contact
{
    public class SingleMergeConfirmForm : BaseForm
    {
        public static bool ShouldAsk = true;
        public static bool FirstShow = true;
        /// <summary>
        /// 0 before any showing; 1 after a close with result Cancel; 2 after any other close or on
        /// a load from 0; 3 once the don't-ask checkbox has been shown, after which closing no
        /// longer changes it.
        /// </summary>
        public static int ShowTimes = 0;
        private bool isBackupNeeded = true;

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
            this.btnNo = new WUL.Ctrls.GButton();
            this.btnYes = new WUL.Ctrls.GButton();
            this.ckbAsk = new WUL.Ctrls.GCheckBox();
            this.labTitle = new WUL.Ctrls.GLabel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.ckbBackup = new WUL.Ctrls.GCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnNo
            // 
            this.btnNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Location = new System.Drawing.Point(313, 99);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(90, 31);
            this.btnNo.TabIndex = 2;
            this.btnNo.Text = "No";
            // 
            // btnYes
            // 
            this.btnYes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnYes.BackgroundSkin = "BlueButton";
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Location = new System.Drawing.Point(217, 99);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(90, 31);
            this.btnYes.TabIndex = 1;
            this.btnYes.Text = "Yes";
            // 
            // ckbAsk
            // 
            this.ckbAsk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckbAsk.Location = new System.Drawing.Point(12, 95);
            this.ckbAsk.Name = "ckbAsk";
            this.ckbAsk.Size = new System.Drawing.Size(199, 37);
            this.ckbAsk.TabStop = true;
            this.ckbAsk.Text = "Don't ask me again";
            this.ckbAsk.Visible = false;
            this.ckbAsk.WordWrap = true;
            // 
            // labTitle
            // 
            this.labTitle.AutoHeight = true;
            this.labTitle.Location = new System.Drawing.Point(78, 25);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(325, 14);
            this.labTitle.Text = "Are you sure to merge this group?";
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(18, 18);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(50, 50);
            this.gImage1.SkinName = "QuestionIcon";
            this.gImage1.TabIndex = 3;
            // 
            // ckbBackup
            // 
            this.ckbBackup.AutoSize = true;
            this.ckbBackup.Checked = true;
            this.ckbBackup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbBackup.Location = new System.Drawing.Point(74, 72);
            this.ckbBackup.Name = "ckbBackup";
            this.ckbBackup.Size = new System.Drawing.Size(209, 18);
            this.ckbBackup.TabIndex = 4;
            this.ckbBackup.TabStop = true;
            this.ckbBackup.Text = "Backup all Contacts before Merge";
            // 
            // SingleMergeConfirmForm
            // 
            this.AcceptButton = this.btnYes;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnNo;
            this.ClientSize = new System.Drawing.Size(415, 140);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.btnNo);
            this.GControls.Add(this.btnYes);
            this.GControls.Add(this.ckbAsk);
            this.GControls.Add(this.labTitle);
            this.GControls.Add(this.gImage1);
            this.GControls.Add(this.ckbBackup);
            this.Name = "SingleMergeConfirmForm";
            this.Text = "Merge contacts";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SingleMergeConfirmForm_FormClosing);
            this.Load += new System.EventHandler(this.SingleMergeConfirmForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        GButton btnNo;
        GButton btnYes;
        GCheckBox ckbAsk;
        GLabel labTitle;
        WUL.Ctrls.GImage gImage1;
        GCheckBox ckbBackup;

        public SingleMergeConfirmForm()
        {
            InitializeComponent();
        }
        private void SingleMergeConfirmForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Written on every close, even while the checkbox is hidden, in which case it is
            // unchecked and ShouldAsk becomes true.
            ShouldAsk = !ckbAsk.Checked;
            FirstShow = this.DialogResult != DialogResult.Yes;
            // Cancel comes from closing without either button, since btnNo yields No. That case
            // sets 1 so the next Load drops back to 0.
            if (this.DialogResult == DialogResult.Cancel)
            {
                if (ShowTimes != 3)
                    ShowTimes = 1;
            }
            else
            {
                if (ShowTimes != 3)
                    ShowTimes = 2;
            }
        }
        /// <summary>
        /// Call before showing. Hiding the backup box also makes IsBackupNeeded return false and
        /// moves the title down 10 pixels.
        /// </summary>
        public void HideBackupCheckBox()
        {
            isBackupNeeded = false;
            ckbBackup.Hide();
            labTitle.Location = new Point(labTitle.Location.X, labTitle.Location.Y + 10);
        }
        public bool IsBackupNeeded
        {
            get
            {
                if (isBackupNeeded)
                {
                    return ckbBackup.Checked;
                }
                return false;
            }
        }
        private void SingleMergeConfirmForm_Load(object sender, EventArgs e)
        {
            // Trace: on the first show 0 becomes 2, and a Yes or No close keeps 2. On the second
            // show 2 becomes 3 and the checkbox appears; from then on it appears only while
            // ShouldAsk is true.
            if (ShowTimes == 2)
            {
                ckbAsk.Show();
                ShowTimes = 3;
            }
            else if (ShowTimes == 0)
                ShowTimes = 2;
            else if (ShowTimes == 1)
                ShowTimes = 0;
            else
            {
                if (ShouldAsk)
                {
                    ckbAsk.Show();
                }
            }
        }
    }
}
