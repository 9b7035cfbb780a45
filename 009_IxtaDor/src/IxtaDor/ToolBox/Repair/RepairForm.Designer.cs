namespace IxtaDor.ToolBox.Repair
{
    partial class RepairForm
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
            this.repairPages = new WUL.Ctrls.GWizardControl();
            this.wpStart = new WUL.Ctrls.GWizardPage();
            this.ipodBound = new RepairBound();
            this.imgiPod = new WUL.Ctrls.GImage();
            this.lbliPod = new WUL.Ctrls.GLabel();
            this.iosBound = new RepairBound();
            this.lbliOS = new WUL.Ctrls.GLabel();
            this.imgiOS = new WUL.Ctrls.GImage();
            this.wpChecking = new WUL.Ctrls.GWizardPage();
            this.lblChecking = new WUL.Ctrls.GLabel();
            this.imgChecking = new WUL.Ctrls.GImage();
            this.wpDeviceOk = new WUL.Ctrls.GWizardPage();
            this.lblDeviceOk = new WUL.Ctrls.GLabel();
            this.imgDeviceOk = new WUL.Ctrls.GImage();
            this.wpReady = new WUL.Ctrls.GWizardPage();
            this.lblReady = new WUL.Ctrls.GLabel();
            this.imgNeedRepair = new WUL.Ctrls.GImage();
            this.wpRepairing = new WUL.Ctrls.GWizardPage();
            this.lblRepairing = new WUL.Ctrls.GLabel();
            this.imgRepairing = new WUL.Ctrls.GImage();
            this.pbProgress = new WUL.Ctrls.GProgressBar();
            this.lblProgressInfo = new WUL.Ctrls.GLabel();
            this.lblPercent = new WUL.Ctrls.GLabel();
            this.wpComplete = new WUL.Ctrls.GWizardPage();
            this.lblComplete = new WUL.Ctrls.GLabel();
            this.imgComplete = new WUL.Ctrls.GImage();
            this.wpRepairFail = new WUL.Ctrls.GWizardPage();
            this.lblRepairFail = new WUL.Ctrls.GLabel();
            this.imgRepairFail = new WUL.Ctrls.GImage();
            this.btnRepair = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.repairPages)).BeginInit();
            this.repairPages.SuspendLayout();
            this.wpStart.SuspendLayout();
            this.ipodBound.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgiPod)).BeginInit();
            this.iosBound.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgiOS)).BeginInit();
            this.wpChecking.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgChecking)).BeginInit();
            this.wpDeviceOk.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgDeviceOk)).BeginInit();
            this.wpReady.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgNeedRepair)).BeginInit();
            this.wpRepairing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRepairing)).BeginInit();
            this.wpComplete.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgComplete)).BeginInit();
            this.wpRepairFail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRepairFail)).BeginInit();
            this.SuspendLayout();
            // 
            // repairPages
            // 
            this.repairPages.ActivePage = this.wpStart;
            this.repairPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.repairPages.Location = new System.Drawing.Point(0, 0);
            this.repairPages.Name = "repairPages";
            this.repairPages.Pages.Add(this.wpStart);
            this.repairPages.Pages.Add(this.wpChecking);
            this.repairPages.Pages.Add(this.wpDeviceOk);
            this.repairPages.Pages.Add(this.wpReady);
            this.repairPages.Pages.Add(this.wpRepairing);
            this.repairPages.Pages.Add(this.wpComplete);
            this.repairPages.Pages.Add(this.wpRepairFail);
            this.repairPages.Size = new System.Drawing.Size(800, 507);
            this.repairPages.TabStop = false;
            this.repairPages.PageChanged += new System.EventHandler(this.repairPages_PageChanged);
            // 
            // wpStart
            // 
            this.wpStart.GControls.Add(this.ipodBound);
            this.wpStart.GControls.Add(this.iosBound);
            this.wpStart.Location = new System.Drawing.Point(0, 0);
            this.wpStart.Name = "wpStart";
            this.wpStart.Size = new System.Drawing.Size(800, 507);
            this.wpStart.TabStop = false;
            // 
            // ipodBound
            // 
            this.ipodBound.BackgroundSkin = "ImgReparieItemBackground";
            this.ipodBound.GControls.Add(this.imgiPod);
            this.ipodBound.GControls.Add(this.lbliPod);
            this.ipodBound.Location = new System.Drawing.Point(142, 244);
            this.ipodBound.Name = "ipodBound";
            this.ipodBound.Size = new System.Drawing.Size(517, 118);
            this.ipodBound.TabIndex = 1;
            this.ipodBound.TabStop = true;
            // 
            // imgiPod
            // 
            this.imgiPod.Location = new System.Drawing.Point(34, 34);
            this.imgiPod.Name = "imgiPod";
            this.imgiPod.Size = new System.Drawing.Size(49, 51);
            this.imgiPod.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgiPod.SkinName = "ImgiPodType";
            this.imgiPod.TabIndex = 1;
            // 
            // lbliPod
            // 
            this.lbliPod.AutoHeight = true;
            this.lbliPod.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbliPod.Location = new System.Drawing.Point(98, 50);
            this.lbliPod.Name = "lbliPod";
            this.lbliPod.Size = new System.Drawing.Size(411, 19);
            this.lbliPod.TabIndex = 2;
            this.lbliPod.Text = "Repair iPod can't not loading music ";
            this.lbliPod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // iosBound
            // 
            this.iosBound.BackgroundSkin = "ImgReparieItemBackground";
            this.iosBound.GControls.Add(this.lbliOS);
            this.iosBound.GControls.Add(this.imgiOS);
            this.iosBound.Location = new System.Drawing.Point(142, 95);
            this.iosBound.Name = "iosBound";
            this.iosBound.Size = new System.Drawing.Size(517, 118);
            this.iosBound.TabStop = true;
            // 
            // lbliOS
            // 
            this.lbliOS.AutoHeight = true;
            this.lbliOS.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbliOS.Location = new System.Drawing.Point(100, 50);
            this.lbliOS.Name = "lbliOS";
            this.lbliOS.Size = new System.Drawing.Size(411, 19);
            this.lbliOS.TabIndex = 4;
            this.lbliOS.Text = "Repair iTunes need to restore iDevice";
            this.lbliOS.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // imgiOS
            // 
            this.imgiOS.Location = new System.Drawing.Point(36, 33);
            this.imgiOS.Name = "imgiOS";
            this.imgiOS.Size = new System.Drawing.Size(58, 53);
            this.imgiOS.SkinName = "ImgiOSType";
            this.imgiOS.TabIndex = 3;
            // 
            // wpChecking
            // 
            this.wpChecking.GControls.Add(this.lblChecking);
            this.wpChecking.GControls.Add(this.imgChecking);
            this.wpChecking.Location = new System.Drawing.Point(0, 0);
            this.wpChecking.Name = "wpChecking";
            this.wpChecking.Size = new System.Drawing.Size(800, 507);
            this.wpChecking.TabStop = false;
            // 
            // lblChecking
            // 
            this.lblChecking.AutoHeight = true;
            this.lblChecking.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblChecking.Location = new System.Drawing.Point(88, 412);
            this.lblChecking.Name = "lblChecking";
            this.lblChecking.Size = new System.Drawing.Size(624, 17);
            this.lblChecking.Text = "Scanning and detecting your device, please waiting...";
            this.lblChecking.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgChecking
            // 
            this.imgChecking.Location = new System.Drawing.Point(325, 60);
            this.imgChecking.Name = "imgChecking";
            this.imgChecking.Size = new System.Drawing.Size(149, 302);
            this.imgChecking.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgChecking.SkinName = "ImgRepairChecking";
            this.imgChecking.TabIndex = 1;
            // 
            // wpDeviceOk
            // 
            this.wpDeviceOk.GControls.Add(this.lblDeviceOk);
            this.wpDeviceOk.GControls.Add(this.imgDeviceOk);
            this.wpDeviceOk.Location = new System.Drawing.Point(0, 0);
            this.wpDeviceOk.Name = "wpDeviceOk";
            this.wpDeviceOk.Size = new System.Drawing.Size(800, 507);
            this.wpDeviceOk.TabStop = false;
            // 
            // lblDeviceOk
            // 
            this.lblDeviceOk.AutoHeight = true;
            this.lblDeviceOk.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblDeviceOk.Location = new System.Drawing.Point(88, 412);
            this.lblDeviceOk.Name = "lblDeviceOk";
            this.lblDeviceOk.Size = new System.Drawing.Size(624, 17);
            this.lblDeviceOk.TabIndex = 2;
            this.lblDeviceOk.Text = "Media database in your device is OK, no need to repair.";
            this.lblDeviceOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgDeviceOk
            // 
            this.imgDeviceOk.Location = new System.Drawing.Point(325, 60);
            this.imgDeviceOk.Name = "imgDeviceOk";
            this.imgDeviceOk.Size = new System.Drawing.Size(150, 303);
            this.imgDeviceOk.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgDeviceOk.SkinName = "ImgDeviceisOK";
            this.imgDeviceOk.TabIndex = 3;
            // 
            // wpReady
            // 
            this.wpReady.GControls.Add(this.lblReady);
            this.wpReady.GControls.Add(this.imgNeedRepair);
            this.wpReady.Location = new System.Drawing.Point(0, 0);
            this.wpReady.Name = "wpReady";
            this.wpReady.Size = new System.Drawing.Size(800, 507);
            this.wpReady.TabStop = false;
            // 
            // lblReady
            // 
            this.lblReady.AutoHeight = true;
            this.lblReady.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblReady.Location = new System.Drawing.Point(88, 412);
            this.lblReady.Name = "lblReady";
            this.lblReady.Size = new System.Drawing.Size(624, 34);
            this.lblReady.TabIndex = 4;
            this.lblReady.Text = "Your iPhone media database was damaged,  you need to repair it that your device could be  recognized by iTunes.";
            this.lblReady.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgNeedRepair
            // 
            this.imgNeedRepair.Location = new System.Drawing.Point(325, 60);
            this.imgNeedRepair.Name = "imgNeedRepair";
            this.imgNeedRepair.Size = new System.Drawing.Size(150, 303);
            this.imgNeedRepair.SkinName = "ImgDeviceisError";
            this.imgNeedRepair.TabIndex = 5;
            // 
            // wpRepairing
            // 
            this.wpRepairing.GControls.Add(this.lblRepairing);
            this.wpRepairing.GControls.Add(this.imgRepairing);
            this.wpRepairing.GControls.Add(this.pbProgress);
            this.wpRepairing.GControls.Add(this.lblProgressInfo);
            this.wpRepairing.GControls.Add(this.lblPercent);
            this.wpRepairing.Location = new System.Drawing.Point(0, 0);
            this.wpRepairing.Name = "wpRepairing";
            this.wpRepairing.Size = new System.Drawing.Size(800, 507);
            this.wpRepairing.TabStop = false;
            // 
            // lblRepairing
            // 
            this.lblRepairing.AutoHeight = true;
            this.lblRepairing.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblRepairing.Location = new System.Drawing.Point(88, 18);
            this.lblRepairing.Name = "lblRepairing";
            this.lblRepairing.Size = new System.Drawing.Size(624, 17);
            this.lblRepairing.TabIndex = 6;
            this.lblRepairing.Text = "Repairing your device, Please don't reject your device...";
            this.lblRepairing.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgRepairing
            // 
            this.imgRepairing.Location = new System.Drawing.Point(325, 60);
            this.imgRepairing.Name = "imgRepairing";
            this.imgRepairing.Size = new System.Drawing.Size(149, 302);
            this.imgRepairing.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgRepairing.SkinName = "ImgRepairing";
            this.imgRepairing.TabIndex = 7;
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(169, 427);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.ShowPercent = false;
            this.pbProgress.Size = new System.Drawing.Size(450, 5);
            this.pbProgress.TabIndex = 8;
            this.pbProgress.TabStop = false;
            // 
            // lblProgressInfo
            // 
            this.lblProgressInfo.AutoSize = true;
            this.lblProgressInfo.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblProgressInfo.Location = new System.Drawing.Point(166, 407);
            this.lblProgressInfo.Margin = new System.Windows.Forms.Padding(0);
            this.lblProgressInfo.Name = "lblProgressInfo";
            this.lblProgressInfo.Size = new System.Drawing.Size(76, 17);
            this.lblProgressInfo.TabIndex = 9;
            this.lblProgressInfo.Text = "Repairing...";
            // 
            // lblPercent
            // 
            this.lblPercent.AutoSize = true;
            this.lblPercent.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblPercent.Location = new System.Drawing.Point(589, 407);
            this.lblPercent.Margin = new System.Windows.Forms.Padding(0);
            this.lblPercent.Name = "lblPercent";
            this.lblPercent.Size = new System.Drawing.Size(30, 17);
            this.lblPercent.TabIndex = 10;
            this.lblPercent.Text = "0%";
            this.lblPercent.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // wpComplete
            // 
            this.wpComplete.GControls.Add(this.lblComplete);
            this.wpComplete.GControls.Add(this.imgComplete);
            this.wpComplete.Location = new System.Drawing.Point(0, 0);
            this.wpComplete.Name = "wpComplete";
            this.wpComplete.Size = new System.Drawing.Size(800, 507);
            this.wpComplete.TabStop = false;
            // 
            // lblComplete
            // 
            this.lblComplete.AutoHeight = true;
            this.lblComplete.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblComplete.Location = new System.Drawing.Point(88, 413);
            this.lblComplete.Name = "lblComplete";
            this.lblComplete.Size = new System.Drawing.Size(624, 17);
            this.lblComplete.TabIndex = 6;
            this.lblComplete.Text = "Repair Complete!";
            this.lblComplete.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgComplete
            // 
            this.imgComplete.Location = new System.Drawing.Point(325, 60);
            this.imgComplete.Name = "imgComplete";
            this.imgComplete.Size = new System.Drawing.Size(149, 302);
            this.imgComplete.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgComplete.SkinName = "ImgRepairComplete";
            this.imgComplete.TabIndex = 7;
            // 
            // wpRepairFail
            // 
            this.wpRepairFail.GControls.Add(this.lblRepairFail);
            this.wpRepairFail.GControls.Add(this.imgRepairFail);
            this.wpRepairFail.Location = new System.Drawing.Point(0, 0);
            this.wpRepairFail.Name = "wpRepairFail";
            this.wpRepairFail.Size = new System.Drawing.Size(800, 507);
            this.wpRepairFail.TabStop = false;
            // 
            // lblRepairFail
            // 
            this.lblRepairFail.AutoHeight = true;
            this.lblRepairFail.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblRepairFail.Location = new System.Drawing.Point(88, 421);
            this.lblRepairFail.Name = "lblRepairFail";
            this.lblRepairFail.Size = new System.Drawing.Size(624, 17);
            this.lblRepairFail.TabIndex = 8;
            this.lblRepairFail.Text = "Repair Failure!";
            this.lblRepairFail.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgRepairFail
            // 
            this.imgRepairFail.Location = new System.Drawing.Point(325, 68);
            this.imgRepairFail.Name = "imgRepairFail";
            this.imgRepairFail.Size = new System.Drawing.Size(149, 302);
            this.imgRepairFail.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgRepairFail.SkinName = "ImgRepairFail";
            this.imgRepairFail.TabIndex = 9;
            // 
            // btnRepair
            // 
            this.btnRepair.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRepair.BackgroundSkin = "BlueButton";
            this.btnRepair.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Bold);
            this.btnRepair.ForeColor = System.Drawing.Color.White;
            this.btnRepair.Location = new System.Drawing.Point(620, 454);
            this.btnRepair.Name = "btnRepair";
            this.btnRepair.Size = new System.Drawing.Size(148, 31);
            this.btnRepair.TabIndex = 6;
            this.btnRepair.Text = "Start Repair";
            this.btnRepair.Click += new System.EventHandler(this.btnRepair_Click);
            // 
            // RepairForm
            // 
            this.AllowTransparency = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(800, 507);
            this.GControls.Add(this.repairPages);
            this.GControls.Add(this.btnRepair);
            this.Name = "RepairForm";
            this.Text = "Repair iOS/iPod";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RepairForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RepairForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.repairPages)).EndInit();
            this.repairPages.ResumeLayout(false);
            this.wpStart.ResumeLayout(false);
            this.ipodBound.ResumeLayout(false);
            this.ipodBound.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgiPod)).EndInit();
            this.iosBound.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgiOS)).EndInit();
            this.wpChecking.ResumeLayout(false);
            this.wpChecking.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgChecking)).EndInit();
            this.wpDeviceOk.ResumeLayout(false);
            this.wpDeviceOk.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgDeviceOk)).EndInit();
            this.wpReady.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgNeedRepair)).EndInit();
            this.wpRepairing.ResumeLayout(false);
            this.wpRepairing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRepairing)).EndInit();
            this.wpComplete.ResumeLayout(false);
            this.wpComplete.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgComplete)).EndInit();
            this.wpRepairFail.ResumeLayout(false);
            this.wpRepairFail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRepairFail)).EndInit();
            this.ResumeLayout(false);

        }

        private WUL.Ctrls.GWizardControl repairPages;
        private WUL.Ctrls.GWizardPage wpStart;
        private WUL.Ctrls.GWizardPage wpChecking;
        private WUL.Ctrls.GWizardPage wpReady;
        private WUL.Ctrls.GWizardPage wpDeviceOk;
        private WUL.Ctrls.GWizardPage wpRepairing;
        private WUL.Ctrls.GWizardPage wpComplete;
        private WUL.Ctrls.GButton btnRepair;
        private WUL.Ctrls.GImage imgiPod;
        private WUL.Ctrls.GLabel lbliPod;
        private WUL.Ctrls.GLabel lblChecking;
        private WUL.Ctrls.GImage imgChecking;
        private RepairBound iosBound;
        private RepairBound ipodBound;
        private WUL.Ctrls.GLabel lbliOS;
        private WUL.Ctrls.GImage imgiOS;
        private WUL.Ctrls.GLabel lblDeviceOk;
        private WUL.Ctrls.GImage imgDeviceOk;
        private WUL.Ctrls.GLabel lblReady;
        private WUL.Ctrls.GImage imgNeedRepair;
        private WUL.Ctrls.GLabel lblRepairing;
        private WUL.Ctrls.GImage imgRepairing;
        private WUL.Ctrls.GLabel lblComplete;
        private WUL.Ctrls.GImage imgComplete;
        private WUL.Ctrls.GProgressBar pbProgress;
        private WUL.Ctrls.GLabel lblProgressInfo;
        private WUL.Ctrls.GWizardPage wpRepairFail;
        private WUL.Ctrls.GLabel lblRepairFail;
        private WUL.Ctrls.GImage imgRepairFail;
        private WUL.Ctrls.GLabel lblPercent;
    }
}
