namespace IxtaDor.DeviceRes.Photo
{
    partial class CameraAppGuideForm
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
            this.wizardControl = new WUL.Ctrls.GWizardControl();
            this.openAppPage = new WUL.Ctrls.GWizardPage();
            this.lbOpenAppTitle = new WUL.Ctrls.GLabel();
            this.imgOpenApp = new WUL.Ctrls.GImage();
            this.lbKeepAppRunning1 = new WUL.Ctrls.GLabel();
            this.lbOpenAppSimilarTitle = new WUL.Ctrls.GLabel();
            this.guideInstallAppPage = new WUL.Ctrls.GWizardPage();
            this.pnlGuideInstall = new WUL.Ctrls.GPanel();
            this.gPanel2 = new WUL.Ctrls.GPanel();
            this.imgStep3 = new WUL.Ctrls.GImage();
            this.lbStep3 = new WUL.Ctrls.GLabel();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.imgStep2 = new WUL.Ctrls.GImage();
            this.lkStep2 = new WUL.Ctrls.GLinkLabel();
            this.pnlCase1 = new WUL.Ctrls.GPanel();
            this.imgStep1 = new WUL.Ctrls.GImage();
            this.lkStep1 = new WUL.Ctrls.GLinkLabel();
            this.lbGuideInstallAppTitle = new WUL.Ctrls.GLabel();
            this.btnInstallOK = new WUL.Ctrls.GButton();
            this.requestPage = new WUL.Ctrls.GWizardPage();
            this.lbRequestDeniedTitleWhenAdding = new WUL.Ctrls.GLabel();
            this.lbRequestAccessPhotoTitle = new WUL.Ctrls.GLabel();
            this.imgRequestAccess = new WUL.Ctrls.GImage();
            this.lbRequestDeniedTitleWhenDeleting = new WUL.Ctrls.GLabel();
            this.lbKeepAppRunning2 = new WUL.Ctrls.GLabel();
            this.lbRequestDeniedTitleWhenSimilaring = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).BeginInit();
            this.wizardControl.SuspendLayout();
            this.openAppPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgOpenApp)).BeginInit();
            this.guideInstallAppPage.SuspendLayout();
            this.pnlGuideInstall.SuspendLayout();
            this.gPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgStep3)).BeginInit();
            this.gPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgStep2)).BeginInit();
            this.pnlCase1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgStep1)).BeginInit();
            this.requestPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRequestAccess)).BeginInit();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.ActivePage = this.openAppPage;
            this.wizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardControl.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.wizardControl.Location = new System.Drawing.Point(0, 0);
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.Pages.Add(this.guideInstallAppPage);
            this.wizardControl.Pages.Add(this.openAppPage);
            this.wizardControl.Pages.Add(this.requestPage);
            this.wizardControl.Size = new System.Drawing.Size(740, 518);
            this.wizardControl.TabStop = true;
            // 
            // openAppPage
            // 
            this.openAppPage.GControls.Add(this.lbOpenAppTitle);
            this.openAppPage.GControls.Add(this.imgOpenApp);
            this.openAppPage.GControls.Add(this.lbKeepAppRunning1);
            this.openAppPage.GControls.Add(this.lbOpenAppSimilarTitle);
            this.openAppPage.Location = new System.Drawing.Point(0, 0);
            this.openAppPage.Name = "openAppPage";
            this.openAppPage.Size = new System.Drawing.Size(740, 518);
            this.openAppPage.TabStop = false;
            // 
            // lbOpenAppTitle
            // 
            this.lbOpenAppTitle.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbOpenAppTitle.Location = new System.Drawing.Point(52, 54);
            this.lbOpenAppTitle.Name = "lbOpenAppTitle";
            this.lbOpenAppTitle.Size = new System.Drawing.Size(369, 74);
            this.lbOpenAppTitle.Text = "Please open Dr.Fone app on iDevice, and allow Dr.Fone to access your Photo.";
            // 
            // imgOpenApp
            // 
            this.imgOpenApp.Location = new System.Drawing.Point(440, 54);
            this.imgOpenApp.Name = "imgOpenApp";
            this.imgOpenApp.Size = new System.Drawing.Size(180, 225);
            this.imgOpenApp.SkinName = "ENGAuthorizeAppImgs(6)";
            // 
            // lbKeepAppRunning1
            // 
            this.lbKeepAppRunning1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbKeepAppRunning1.ForeColor = System.Drawing.Color.FromArgb(255, 90, 0);
            this.lbKeepAppRunning1.Location = new System.Drawing.Point(52, 140);
            this.lbKeepAppRunning1.Name = "lbKeepAppRunning1";
            this.lbKeepAppRunning1.Size = new System.Drawing.Size(369, 261);
            this.lbKeepAppRunning1.Text = "Tips:\r\nWhile you add photo(s) to Camera Roll, please keep Dr.Fone App open. Otherwise it may cut off the photo import!";
            // 
            // lbOpenAppSimilarTitle
            // 
            this.lbOpenAppSimilarTitle.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbOpenAppSimilarTitle.Location = new System.Drawing.Point(52, 54);
            this.lbOpenAppSimilarTitle.Name = "lbOpenAppSimilarTitle";
            this.lbOpenAppSimilarTitle.Size = new System.Drawing.Size(369, 74);
            this.lbOpenAppSimilarTitle.TabIndex = 1;
            this.lbOpenAppSimilarTitle.Text = "Please open Dr.Fone app on iDevice, and allow Dr.Fone to access your Photo.";
            // 
            // guideInstallAppPage
            // 
            this.guideInstallAppPage.GControls.Add(this.pnlGuideInstall);
            this.guideInstallAppPage.GControls.Add(this.lbGuideInstallAppTitle);
            this.guideInstallAppPage.GControls.Add(this.btnInstallOK);
            this.guideInstallAppPage.Location = new System.Drawing.Point(0, 0);
            this.guideInstallAppPage.Name = "guideInstallAppPage";
            this.guideInstallAppPage.Size = new System.Drawing.Size(740, 518);
            this.guideInstallAppPage.TabStop = false;
            // 
            // pnlGuideInstall
            // 
            this.pnlGuideInstall.GControls.Add(this.gPanel2);
            this.pnlGuideInstall.GControls.Add(this.gPanel1);
            this.pnlGuideInstall.GControls.Add(this.pnlCase1);
            this.pnlGuideInstall.Location = new System.Drawing.Point(0, 57);
            this.pnlGuideInstall.Name = "pnlGuideInstall";
            this.pnlGuideInstall.Size = new System.Drawing.Size(740, 400);
            // 
            // gPanel2
            // 
            this.gPanel2.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.gPanel2.GControls.Add(this.imgStep3);
            this.gPanel2.GControls.Add(this.lbStep3);
            this.gPanel2.Location = new System.Drawing.Point(500, 0);
            this.gPanel2.Name = "gPanel2";
            this.gPanel2.Size = new System.Drawing.Size(220, 390);
            this.gPanel2.TabIndex = 4;
            // 
            // imgStep3
            // 
            this.imgStep3.Location = new System.Drawing.Point(14, 56);
            this.imgStep3.Name = "imgStep3";
            this.imgStep3.Size = new System.Drawing.Size(192, 328);
            this.imgStep3.SkinName = "InstallGuideImgs(2)";
            // 
            // lbStep3
            // 
            this.lbStep3.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lbStep3.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lbStep3.Location = new System.Drawing.Point(0, 3);
            this.lbStep3.Name = "lbStep3";
            this.lbStep3.Size = new System.Drawing.Size(220, 48);
            this.lbStep3.Text = "3. Download dr.fone app.";
            this.lbStep3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.gPanel1.GControls.Add(this.imgStep2);
            this.gPanel1.GControls.Add(this.lkStep2);
            this.gPanel1.Location = new System.Drawing.Point(260, 0);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(220, 390);
            this.gPanel1.TabIndex = 4;
            // 
            // imgStep2
            // 
            this.imgStep2.Location = new System.Drawing.Point(14, 56);
            this.imgStep2.Name = "imgStep2";
            this.imgStep2.Size = new System.Drawing.Size(192, 328);
            this.imgStep2.SkinName = "InstallGuideImgs(1)";
            // 
            // lkStep2
            // 
            this.lkStep2.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lkStep2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lkStep2.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lkStep2.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lkStep2.LinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lkStep2.Location = new System.Drawing.Point(0, 3);
            this.lkStep2.Name = "lkStep2";
            this.lkStep2.Size = new System.Drawing.Size(220, 48);
            this.lkStep2.TabStop = true;
            this.lkStep2.Text = "2. Click \"View in App Store\"";
            this.lkStep2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lkStep2.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            // 
            // pnlCase1
            // 
            this.pnlCase1.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.pnlCase1.GControls.Add(this.imgStep1);
            this.pnlCase1.GControls.Add(this.lkStep1);
            this.pnlCase1.Location = new System.Drawing.Point(20, 0);
            this.pnlCase1.Name = "pnlCase1";
            this.pnlCase1.Size = new System.Drawing.Size(220, 390);
            this.pnlCase1.TabIndex = 4;
            // 
            // imgStep1
            // 
            this.imgStep1.Location = new System.Drawing.Point(14, 99);
            this.imgStep1.Name = "imgStep1";
            this.imgStep1.Size = new System.Drawing.Size(192, 192);
            this.imgStep1.SkinName = "InstallGuideImgs(0)";
            // 
            // lkStep1
            // 
            this.lkStep1.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lkStep1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lkStep1.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lkStep1.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lkStep1.LinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lkStep1.Location = new System.Drawing.Point(0, 3);
            this.lkStep1.Name = "lkStep1";
            this.lkStep1.Size = new System.Drawing.Size(220, 48);
            this.lkStep1.TabStop = true;
            this.lkStep1.Text = "1. Turn On Camera and scan QR code below.";
            this.lkStep1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lkStep1.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            // 
            // lbGuideInstallAppTitle
            // 
            this.lbGuideInstallAppTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lbGuideInstallAppTitle.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lbGuideInstallAppTitle.Location = new System.Drawing.Point(20, 0);
            this.lbGuideInstallAppTitle.Name = "lbGuideInstallAppTitle";
            this.lbGuideInstallAppTitle.Size = new System.Drawing.Size(700, 42);
            this.lbGuideInstallAppTitle.Text = "To Transfer Photo to camera, you need to install dr.fone App firstly.";
            this.lbGuideInstallAppTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnInstallOK
            // 
            this.btnInstallOK.Location = new System.Drawing.Point(570, 470);
            this.btnInstallOK.Name = "btnInstallOK";
            this.btnInstallOK.Size = new System.Drawing.Size(150, 30);
            this.btnInstallOK.Text = "Already Installed";
            this.btnInstallOK.Click += new System.EventHandler(this.btnInstallOK_Click);
            // 
            // requestPage
            // 
            this.requestPage.GControls.Add(this.lbRequestDeniedTitleWhenAdding);
            this.requestPage.GControls.Add(this.lbRequestAccessPhotoTitle);
            this.requestPage.GControls.Add(this.imgRequestAccess);
            this.requestPage.GControls.Add(this.lbRequestDeniedTitleWhenDeleting);
            this.requestPage.GControls.Add(this.lbKeepAppRunning2);
            this.requestPage.GControls.Add(this.lbRequestDeniedTitleWhenSimilaring);
            this.requestPage.Location = new System.Drawing.Point(0, 0);
            this.requestPage.Name = "requestPage";
            this.requestPage.Size = new System.Drawing.Size(740, 518);
            this.requestPage.TabStop = false;
            // 
            // lbRequestDeniedTitleWhenAdding
            // 
            this.lbRequestDeniedTitleWhenAdding.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbRequestDeniedTitleWhenAdding.Location = new System.Drawing.Point(52, 54);
            this.lbRequestDeniedTitleWhenAdding.Name = "lbRequestDeniedTitleWhenAdding";
            this.lbRequestDeniedTitleWhenAdding.Size = new System.Drawing.Size(369, 90);
            this.lbRequestDeniedTitleWhenAdding.Text = "Please tap set now to allow Dr.Fone to access Photo.\r\nOtherwise you can't add photo to Camera Roll";
            // 
            // lbRequestAccessPhotoTitle
            // 
            this.lbRequestAccessPhotoTitle.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbRequestAccessPhotoTitle.Location = new System.Drawing.Point(52, 54);
            this.lbRequestAccessPhotoTitle.Name = "lbRequestAccessPhotoTitle";
            this.lbRequestAccessPhotoTitle.Size = new System.Drawing.Size(369, 90);
            this.lbRequestAccessPhotoTitle.Text = "Please open Dr.Fone app on iDevice, and allow Dr.Fone to access your Photo.";
            // 
            // imgRequestAccess
            // 
            this.imgRequestAccess.Location = new System.Drawing.Point(440, 54);
            this.imgRequestAccess.Name = "imgRequestAccess";
            this.imgRequestAccess.Size = new System.Drawing.Size(180, 225);
            this.imgRequestAccess.SkinName = "ENGAuthorizeAppImgs(7)";
            // 
            // lbRequestDeniedTitleWhenDeleting
            // 
            this.lbRequestDeniedTitleWhenDeleting.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbRequestDeniedTitleWhenDeleting.Location = new System.Drawing.Point(52, 54);
            this.lbRequestDeniedTitleWhenDeleting.Name = "lbRequestDeniedTitleWhenDeleting";
            this.lbRequestDeniedTitleWhenDeleting.Size = new System.Drawing.Size(369, 90);
            this.lbRequestDeniedTitleWhenDeleting.Text = "Please open Dr.Fone app on iDevice and tap “set now” to allow Dr.Fone to access Photo. Otherwise you can't delete camera.";
            // 
            // lbKeepAppRunning2
            // 
            this.lbKeepAppRunning2.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbKeepAppRunning2.ForeColor = System.Drawing.Color.FromArgb(255, 90, 0);
            this.lbKeepAppRunning2.Location = new System.Drawing.Point(52, 143);
            this.lbKeepAppRunning2.Name = "lbKeepAppRunning2";
            this.lbKeepAppRunning2.Size = new System.Drawing.Size(369, 288);
            this.lbKeepAppRunning2.Text = "Tips:\r\nWhile you add photo(s) to Camera Roll, please keep Dr.Fone App open. Otherwise it may cut off the photo import!";
            // 
            // lbRequestDeniedTitleWhenSimilaring
            // 
            this.lbRequestDeniedTitleWhenSimilaring.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lbRequestDeniedTitleWhenSimilaring.Location = new System.Drawing.Point(52, 54);
            this.lbRequestDeniedTitleWhenSimilaring.Name = "lbRequestDeniedTitleWhenSimilaring";
            this.lbRequestDeniedTitleWhenSimilaring.Size = new System.Drawing.Size(369, 90);
            this.lbRequestDeniedTitleWhenSimilaring.TabIndex = 1;
            this.lbRequestDeniedTitleWhenSimilaring.Text = "Please tap \"Set Now\" to allow Dr.Fone to access Photos. Otherwise you can't load camera.";
            // 
            // CameraAppGuideForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(740, 518);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.wizardControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraAppGuideForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " ";
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).EndInit();
            this.wizardControl.ResumeLayout(false);
            this.openAppPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgOpenApp)).EndInit();
            this.guideInstallAppPage.ResumeLayout(false);
            this.pnlGuideInstall.ResumeLayout(false);
            this.gPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgStep3)).EndInit();
            this.gPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgStep2)).EndInit();
            this.pnlCase1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgStep1)).EndInit();
            this.requestPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgRequestAccess)).EndInit();
            this.ResumeLayout(false);
        }

        private WUL.Ctrls.GWizardControl wizardControl;
        private WUL.Ctrls.GWizardPage guideInstallAppPage;
        private WUL.Ctrls.GWizardPage openAppPage;
        private WUL.Ctrls.GLabel lbOpenAppTitle;
        private WUL.Ctrls.GImage imgOpenApp;
        private WUL.Ctrls.GWizardPage requestPage;
        private WUL.Ctrls.GLabel lbRequestAccessPhotoTitle;
        private WUL.Ctrls.GImage imgRequestAccess;
        private WUL.Ctrls.GLabel lbRequestDeniedTitleWhenAdding;
        private WUL.Ctrls.GLabel lbRequestDeniedTitleWhenDeleting;
        private WUL.Ctrls.GLabel lbGuideInstallAppTitle;
        private WUL.Ctrls.GLabel lbKeepAppRunning1;
        private WUL.Ctrls.GLabel lbKeepAppRunning2;
        private WUL.Ctrls.GPanel pnlGuideInstall;
        private WUL.Ctrls.GPanel pnlCase1;
        private WUL.Ctrls.GImage imgStep1;
        private WUL.Ctrls.GLinkLabel lkStep1;
        private WUL.Ctrls.GPanel gPanel2;
        private WUL.Ctrls.GImage imgStep3;
        private WUL.Ctrls.GPanel gPanel1;
        private WUL.Ctrls.GImage imgStep2;
        private WUL.Ctrls.GLinkLabel lkStep2;
        private WUL.Ctrls.GButton btnInstallOK;
        private WUL.Ctrls.GLabel lbStep3;
        private WUL.Ctrls.GLabel lbRequestDeniedTitleWhenSimilaring;
        private WUL.Ctrls.GLabel lbOpenAppSimilarTitle;
    }
}
