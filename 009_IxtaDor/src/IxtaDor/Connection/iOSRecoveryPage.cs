/*
 * Shows a two-page wizard for a device stuck in recovery mode. The automatic page has a repair
 * button that asks the device connection to reboot out of recovery. It also has a link that
 * switches to the manual page, which shows step-by-step instructions with images. The status title
 * label is moved onto whichever page is active, so both pages show it. The wizard is re-centred
 * horizontally on every resize, and all texts are reloaded from localization when the language
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALRELIN.Device;
using Microsoft.Win32;
using IxtaDor.Connection;
using WUL.Ctrls;
using WUL.Localization;
using WUL.Multimedia;

namespace IxtaDor.Connection
{
    public class iOSRecoveryPage : BasePage
    {
        private System.ComponentModel.IContainer components = null;
        private GWizardControl recoveryPages;
        private GWizardPage autoPage;
        private GWizardPage manualPage;
        private GLabel lbRecoveryStatusTitle;
        private GLabel lbRecoveryDescription;
        private GImage ImgRecovery;
        private GButton btnRepair;
        private GLinkLabel lblJumpManualPage;
        private GLabel lbManufatureSetp1;
        private GImage gImage1;
        private GLabel lbManufatureSetp2;
        private GLabel lbRecoveryModeOr;
        private GPanel gPanel1;
        private GImage gImage2;

        public iOSRecoveryPage(IMobileDevice device)
        {
            InitializeComponent();
            // The designer leaves the manual page active, so this switch is what makes the
            // automatic page appear first.
            this.recoveryPages.ActivePage = this.autoPage;
            this.device = device;
            // Centres the wizard once before the resize handler is attached, so the first layout
            // is correct even if no resize follows.
            Adjust();
            this.SizeChanged += iOSRecoveryPage_SizeChanged;
        }

        void iOSRecoveryPage_SizeChanged(object sender, EventArgs e)
        {
            this.Adjust();
        }

        private void llbJumpManufaturePage_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            this.recoveryPages.ActivePage = this.manualPage;
        }

        private void btnRepaire_Click(object sender, EventArgs e)
        {
            // Requests a recovery reboot through the device connection; the page passes no
            // callbacks and does not react to the outcome.
            this.device.Connection.Shutdown(DeviceShutdownKind.RecoveryCrashReboot, null, null);
        }

        private void recoveryPages_PageChanged(object sender, EventArgs e)
        {
            // The title label is only added to the automatic page's controls, so re-parenting it
            // here keeps it visible after switching to the manual page.
            this.lbRecoveryStatusTitle.Parent = this.recoveryPages.ActivePage;
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            // Each lookup's second argument is the text used when the key has no translation.
            this.lbRecoveryStatusTitle.Text = WUL.Localization.ML.GetText("INF_lbRecoveryStatusTitle", "Connection failed. Recovery Mode detected.");
            this.lbRecoveryDescription.Text = WUL.Localization.ML.GetText("INF_lbRecoveryDescription", "One-click to exit the Rocovery Mode");
            this.btnRepair.Text = WUL.Localization.ML.GetText("INF_btnRepaire", "Fix");
            this.lblJumpManualPage.Text = WUL.Localization.ML.GetText("INF_llbJumpManufaturePage", "Cannot exit the Rocovery Mode? Please do it manually.");
            this.lbManufatureSetp1.Text = WUL.Localization.ML.GetText("INF_lbManufatureSetp1", "hold down the home and power button for about 15 seconds, this shuts off the iPhone");
            this.lbManufatureSetp2.Text = WUL.Localization.ML.GetText("INF_lbManufatureSetp2", "Press and hold the power button for 10 seconds.");
            this.lbRecoveryModeOr.Text = WUL.Localization.ML.GetText("INF_lbRecoveryModeOr", "Or");
        }

        private void Adjust()
        {
            // Integer division centres the wizard: a width of 1330 gives Left (1330 - 1130) / 2 =
            // 100. A page narrower than the wizard gives a negative offset, for example 1000 gives
            // -65.
            this.recoveryPages.Left = (this.Width - this.recoveryPages.Width) / 2;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.recoveryPages = new WUL.Ctrls.GWizardControl();
            this.manualPage = new WUL.Ctrls.GWizardPage();
            this.lbManufatureSetp1 = new WUL.Ctrls.GLabel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.lbManufatureSetp2 = new WUL.Ctrls.GLabel();
            this.lbRecoveryModeOr = new WUL.Ctrls.GLabel();
            this.autoPage = new WUL.Ctrls.GWizardPage();
            this.lbRecoveryStatusTitle = new WUL.Ctrls.GLabel();
            this.lbRecoveryDescription = new WUL.Ctrls.GLabel();
            this.btnRepair = new WUL.Ctrls.GButton();
            this.lblJumpManualPage = new WUL.Ctrls.GLinkLabel();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.ImgRecovery = new WUL.Ctrls.GImage();
            this.gImage2 = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.recoveryPages)).BeginInit();
            this.recoveryPages.SuspendLayout();
            this.manualPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.autoPage.SuspendLayout();
            this.gPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgRecovery)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
            this.SuspendLayout();
            // 
            // recoveryPages
            // 
            this.recoveryPages.ActivePage = this.manualPage;
            this.recoveryPages.Location = new System.Drawing.Point(0, 0);
            this.recoveryPages.Name = "recoveryPages";
            this.recoveryPages.Pages.AddRange(new WUL.Ctrls.GWizardPage[] {
            this.autoPage,
            this.manualPage});
            this.recoveryPages.Size = new System.Drawing.Size(1130, 543);
            this.recoveryPages.TabIndex = 1;
            this.recoveryPages.TabStop = true;
            this.recoveryPages.PageChanged += new System.EventHandler(this.recoveryPages_PageChanged);
            // 
            // manualPage
            // 
            this.manualPage.BackColor = System.Drawing.Color.White;
            this.manualPage.GControls.Add(this.lbManufatureSetp1);
            this.manualPage.GControls.Add(this.gImage2);
            this.manualPage.GControls.Add(this.gImage1);
            this.manualPage.GControls.Add(this.lbManufatureSetp2);
            this.manualPage.GControls.Add(this.lbRecoveryModeOr);
            this.manualPage.Location = new System.Drawing.Point(0, 0);
            this.manualPage.Name = "manualPage";
            this.manualPage.Size = new System.Drawing.Size(1130, 543);
            this.manualPage.TabIndex = 1;
            this.manualPage.TabStop = false;
            // 
            // lbManufatureSetp1
            // 
            this.lbManufatureSetp1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbManufatureSetp1.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lbManufatureSetp1.Location = new System.Drawing.Point(290, 51);
            this.lbManufatureSetp1.Name = "lbManufatureSetp1";
            this.lbManufatureSetp1.Size = new System.Drawing.Size(241, 53);
            this.lbManufatureSetp1.TabIndex = 3;
            this.lbManufatureSetp1.Text = "1.Long time while holding down the home key and the power key forced to restart";
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(293, 126);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(226, 347);
            this.gImage1.SkinName = "ImgRecoveryStep1";
            this.gImage1.TabIndex = 2;
            // 
            // lbManufatureSetp2
            // 
            this.lbManufatureSetp2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbManufatureSetp2.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lbManufatureSetp2.Location = new System.Drawing.Point(601, 51);
            this.lbManufatureSetp2.Name = "lbManufatureSetp2";
            this.lbManufatureSetp2.Size = new System.Drawing.Size(241, 47);
            this.lbManufatureSetp2.TabIndex = 3;
            this.lbManufatureSetp2.Text = "2.Equipment restart the equipment to normal equipment";
            // 
            // lbRecoveryModeOr
            // 
            this.lbRecoveryModeOr.AutoSize = true;
            this.lbRecoveryModeOr.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lbRecoveryModeOr.Location = new System.Drawing.Point(555, 59);
            this.lbRecoveryModeOr.Name = "lbRecoveryModeOr";
            this.lbRecoveryModeOr.Size = new System.Drawing.Size(23, 17);
            this.lbRecoveryModeOr.TabIndex = 3;
            this.lbRecoveryModeOr.Text = "Or";
            // 
            // autoPage
            // 
            this.autoPage.BackColor = System.Drawing.Color.White;
            this.autoPage.GControls.Add(this.lbRecoveryStatusTitle);
            this.autoPage.GControls.Add(this.lbRecoveryDescription);
            this.autoPage.GControls.Add(this.btnRepair);
            this.autoPage.GControls.Add(this.lblJumpManualPage);
            this.autoPage.GControls.Add(this.gPanel1);
            this.autoPage.Location = new System.Drawing.Point(0, 0);
            this.autoPage.Name = "autoPage";
            this.autoPage.Size = new System.Drawing.Size(1130, 543);
            this.autoPage.TabIndex = 2;
            this.autoPage.TabStop = false;
            // 
            // lbRecoveryStatusTitle
            // 
            this.lbRecoveryStatusTitle.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbRecoveryStatusTitle.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lbRecoveryStatusTitle.ForeColor = System.Drawing.Color.FromArgb(((int) (((byte) (32)))), ((int) (((byte) (32)))), ((int) (((byte) (32)))));
            this.lbRecoveryStatusTitle.Location = new System.Drawing.Point(100, 122);
            this.lbRecoveryStatusTitle.Name = "lbRecoveryStatusTitle";
            this.lbRecoveryStatusTitle.Size = new System.Drawing.Size(393, 23);
            this.lbRecoveryStatusTitle.TabIndex = 4;
            this.lbRecoveryStatusTitle.Text = "Connection failed.Recovery Mode detected.";
            this.lbRecoveryStatusTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lbRecoveryDescription
            // 
            this.lbRecoveryDescription.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbRecoveryDescription.AutoSize = true;
            this.lbRecoveryDescription.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbRecoveryDescription.Location = new System.Drawing.Point(100, 161);
            this.lbRecoveryDescription.Name = "lbRecoveryDescription";
            this.lbRecoveryDescription.Size = new System.Drawing.Size(205, 15);
            this.lbRecoveryDescription.TabIndex = 14;
            this.lbRecoveryDescription.Text = "One-click to exit thre Recovery Mode.";
            // 
            // btnRepair
            // 
            this.btnRepair.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRepair.Location = new System.Drawing.Point(342, 397);
            this.btnRepair.Name = "btnRepair";
            this.btnRepair.Size = new System.Drawing.Size(103, 31);
            this.btnRepair.TabIndex = 1;
            this.btnRepair.Text = "Repair";
            this.btnRepair.Click += new System.EventHandler(this.btnRepaire_Click);
            // 
            // lblJumpManualPage
            // 
            this.lblJumpManualPage.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblJumpManualPage.AutoSize = true;
            this.lblJumpManualPage.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblJumpManualPage.Location = new System.Drawing.Point(100, 206);
            this.lblJumpManualPage.Name = "lblJumpManualPage";
            this.lblJumpManualPage.Size = new System.Drawing.Size(345, 17);
            this.lblJumpManualPage.TabIndex = 2;
            this.lblJumpManualPage.TabStop = true;
            this.lblJumpManualPage.Text = "Cannot exit thre Recovery Mode?Please do it manually.";
            this.lblJumpManualPage.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.llbJumpManufaturePage_LinkClicked);
            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.FromArgb(((int) (((byte) (240)))), ((int) (((byte) (240)))), ((int) (((byte) (240)))));
            this.gPanel1.GControls.Add(this.ImgRecovery);
            this.gPanel1.Location = new System.Drawing.Point(680, 1);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(450, 540);
            this.gPanel1.TabIndex = 15;
            // 
            // ImgRecovery
            // 
            this.ImgRecovery.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ImgRecovery.Location = new System.Drawing.Point(100, 3);
            this.ImgRecovery.Name = "ImgRecovery";
            this.ImgRecovery.Size = new System.Drawing.Size(250, 535);
            this.ImgRecovery.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ImgRecovery.SkinName = "ImgIOSRecovery";
            // 
            // gImage2
            // 
            this.gImage2.Location = new System.Drawing.Point(604, 126);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new System.Drawing.Size(226, 347);
            this.gImage2.SkinName = "ImgRecoveryStep2";
            this.gImage2.TabIndex = 2;
            // 
            // iOSRecoveryPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.recoveryPages);
            this.Name = "iOSRecoveryPage";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.recoveryPages)).EndInit();
            this.recoveryPages.ResumeLayout(false);
            this.manualPage.ResumeLayout(false);
            this.manualPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.autoPage.ResumeLayout(false);
            this.autoPage.PerformLayout();
            this.gPanel1.ResumeLayout(false);
            this.gPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgRecovery)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
