using WUL.Localization;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Information.Contact
{
    partial class OutlookImportForm
    {
        private global::System.ComponentModel.IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.pbProgress = new WUL.Ctrls.GProgressBar();
            this.labTitle = new WUL.Ctrls.GLabel();
            this.labProgress = new WUL.Ctrls.GLabel();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.importPages = new WUL.Ctrls.GWizardControl();
            this.wpWelcome = new WUL.Ctrls.GWizardPage();
            this.btnImport = new WUL.Ctrls.GButton();
            this.btnClose = new WUL.Ctrls.GButton();
            this.labMessage = new WUL.Ctrls.GLabel();
            this.cbAccounts = new WUL.Ctrls.GComboBox();
            this.labAccount = new WUL.Ctrls.GLabel();
            this.wpImport = new WUL.Ctrls.GWizardPage();
            this.labError = new WUL.Ctrls.GLabel();
            this.ckbShowDetail = new WUL.Ctrls.GCheckBox();
            this.lbErrorFiles = new WUL.Ctrls.GListBox();
            this.btnOpenFolder = new WUL.Ctrls.GButton();
            this.imgIcon = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.importPages)).BeginInit();
            this.importPages.SuspendLayout();
            this.wpWelcome.SuspendLayout();
            this.wpImport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(1, 20);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.NewStyle = true;
            this.pbProgress.ShowPercent = false;
            this.pbProgress.Size = new System.Drawing.Size(370, 8);
            this.pbProgress.TabStop = false;
            // 
            // labTitle
            // 
            this.labTitle.Location = new System.Drawing.Point(1, 0);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(300, 16);
            // 
            // labProgress
            // 
            this.labProgress.Location = new System.Drawing.Point(307, 0);
            this.labProgress.Name = "labProgress";
            this.labProgress.Size = new System.Drawing.Size(64, 16);
            this.labProgress.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(288, 104);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 31);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // importPages
            // 
            this.importPages.ActivePage = this.wpImport;
            this.importPages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.importPages.Location = new System.Drawing.Point(73, 12);
            this.importPages.Name = "importPages";
            this.importPages.Pages.Add(this.wpWelcome);
            this.importPages.Pages.Add(this.wpImport);
            this.importPages.Size = new System.Drawing.Size(389, 142);
            this.importPages.TabStop = false;
            // 
            // wpWelcome
            // 
            this.wpWelcome.GControls.Add(this.btnImport);
            this.wpWelcome.GControls.Add(this.btnClose);
            this.wpWelcome.GControls.Add(this.labMessage);
            this.wpWelcome.GControls.Add(this.cbAccounts);
            this.wpWelcome.GControls.Add(this.labAccount);
            this.wpWelcome.Location = new System.Drawing.Point(0, 0);
            this.wpWelcome.Name = "wpWelcome";
            this.wpWelcome.Size = new System.Drawing.Size(389, 142);
            this.wpWelcome.TabStop = false;
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImport.BackgroundSkin = "BlueButton";
            this.btnImport.Enabled = false;
            this.btnImport.Location = new System.Drawing.Point(187, 104);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(95, 31);
            this.btnImport.Text = "Import";
            this.btnImport.Visible = false;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(288, 104);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(90, 31);
            this.btnClose.Text = "Cancel";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // labMessage
            // 
            this.labMessage.AutoHeight = true;
            this.labMessage.Location = new System.Drawing.Point(3, 0);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new System.Drawing.Size(373, 14);
            this.labMessage.Text = "Contacts Info";
            // 
            // cbAccounts
            // 
            this.cbAccounts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAccounts.DropDownWidth = 284;
            this.cbAccounts.ItemHeight = 20;
            this.cbAccounts.Location = new System.Drawing.Point(3, 71);
            this.cbAccounts.Name = "cbAccounts";
            this.cbAccounts.Size = new System.Drawing.Size(284, 22);
            this.cbAccounts.TabIndex = 1;
            this.cbAccounts.TabStop = true;
            this.cbAccounts.Visible = false;
            // 
            // labAccount
            // 
            this.labAccount.AutoSize = true;
            this.labAccount.Location = new System.Drawing.Point(3, 54);
            this.labAccount.Name = "labAccount";
            this.labAccount.Size = new System.Drawing.Size(150, 14);
            this.labAccount.TabIndex = 2;
            this.labAccount.Text = "Select a contacts account";
            this.labAccount.Visible = false;
            // 
            // wpImport
            // 
            this.wpImport.GControls.Add(this.pbProgress);
            this.wpImport.GControls.Add(this.labError);
            this.wpImport.GControls.Add(this.labTitle);
            this.wpImport.GControls.Add(this.labProgress);
            this.wpImport.GControls.Add(this.ckbShowDetail);
            this.wpImport.GControls.Add(this.lbErrorFiles);
            this.wpImport.GControls.Add(this.btnOpenFolder);
            this.wpImport.GControls.Add(this.btnCancel);
            this.wpImport.Location = new System.Drawing.Point(0, 0);
            this.wpImport.Name = "wpImport";
            this.wpImport.Size = new System.Drawing.Size(389, 142);
            this.wpImport.TabStop = false;
            // 
            // labError
            // 
            this.labError.AutoHeight = true;
            this.labError.Location = new System.Drawing.Point(1, 35);
            this.labError.Name = "labError";
            this.labError.Size = new System.Drawing.Size(367, 14);
            // 
            // ckbShowDetail
            // 
            this.ckbShowDetail.AutoSize = true;
            this.ckbShowDetail.Location = new System.Drawing.Point(3, 60);
            this.ckbShowDetail.Name = "ckbShowDetail";
            this.ckbShowDetail.Size = new System.Drawing.Size(95, 18);
            this.ckbShowDetail.TabStop = true;
            this.ckbShowDetail.Text = "Show details";
            this.ckbShowDetail.Visible = false;
            this.ckbShowDetail.CheckedChanged += new System.EventHandler(this.ckbShowDetail_CheckedChanged);
            // 
            // lbErrorFiles
            // 
            this.lbErrorFiles.BackColor = global::System.Drawing.Color.Transparent;
            this.lbErrorFiles.CheckSize = new System.Drawing.Size(13, 13);
            this.lbErrorFiles.ItemHeight = 20;
            this.lbErrorFiles.Location = new System.Drawing.Point(4, 83);
            this.lbErrorFiles.Name = "lbErrorFiles";
            this.lbErrorFiles.Size = new System.Drawing.Size(368, 180);
            this.lbErrorFiles.TabStop = true;
            this.lbErrorFiles.Visible = false;
            // 
            // btnOpenFolder
            // 
            this.btnOpenFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenFolder.BackgroundSkin = "BlueButton";
            this.btnOpenFolder.Location = new System.Drawing.Point(187, 104);
            this.btnOpenFolder.Name = "btnOpenFolder";
            this.btnOpenFolder.Size = new System.Drawing.Size(95, 31);
            this.btnOpenFolder.Text = "Open folder";
            this.btnOpenFolder.Visible = false;
            this.btnOpenFolder.Click += new System.EventHandler(this.btnOpenFolder_Click);
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(12, 12);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(50, 50);
            this.imgIcon.SkinName = "ImgImportContact";
            // 
            // OutlookImportForm
            // 
            this.AllowTransparency = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(463, 156);
            
            this.GControls.Add(this.importPages);
            this.GControls.Add(this.imgIcon);
            this.Name = "OutlookImportForm";
            this.Text = "Import Contacts";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImportProgressForm_FormClosing);
            this.Load += new System.EventHandler(this.OutlookImportForm_Load);
            this.Shown += new System.EventHandler(this.ImportProgressForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.importPages)).EndInit();
            this.importPages.ResumeLayout(false);
            this.wpWelcome.ResumeLayout(false);
            this.wpWelcome.PerformLayout();
            this.wpImport.ResumeLayout(false);
            this.wpImport.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private WUL.Ctrls.GProgressBar pbProgress;
        private WUL.Ctrls.GLabel labTitle;
        private WUL.Ctrls.GLabel labProgress;
        private WUL.Ctrls.GButton btnCancel;
        private WUL.Ctrls.GWizardControl importPages;
        private WUL.Ctrls.GWizardPage wpWelcome;
        private WUL.Ctrls.GWizardPage wpImport;
        private WUL.Ctrls.GButton btnImport;
        private WUL.Ctrls.GButton btnClose;
        private WUL.Ctrls.GLabel labMessage;
        private WUL.Ctrls.GImage imgIcon;
        private WUL.Ctrls.GLabel labError;
        private WUL.Ctrls.GCheckBox ckbShowDetail;
        private WUL.Ctrls.GListBox lbErrorFiles;
        private WUL.Ctrls.GButton btnOpenFolder;
        private WUL.Ctrls.GComboBox cbAccounts;
        private WUL.Ctrls.GLabel labAccount;
    }
}
