/*
 * Shows an unlock-your-device prompt with a phone image, a localized tip and a Done button that
 * starts hidden. Pressing the button raises ExitSleepEvent, and the content panel stays centred as
 * the page resizes.
 */
using System;
using System.Drawing;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.Connection
{
	public class iOSNeedPasswordPage : BasePage
	{
		private System.ComponentModel.IContainer components;

		private GImage gimgTip;

		private GButton btnRetry;

		private GPanel pnlBak;

		private GLabel glblTip;

		public event EventHandler ExitSleepEvent;

		public iOSNeedPasswordPage(IMobileDevice device)
		{
			InitializeComponent();
			this.device = device;
		}

		private void btnRetry_Click(object sender, EventArgs e)
		{
			EventHandler handler = this.ExitSleepEvent;
			if (handler != null)
			{
				// The handler is read into a local first, so the null check and the call use the
				// same delegate.
				SafeInvoke(handler, new object[] { this, EventArgs.Empty });
			}
		}

		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
			glblTip.Text = WUL.Localization.ML.GetText("INF_UnLockPhoneScreen", "Please enter your password to unlock your device");
		}

		private void iOSNeedPasswordPage_SizeChanged(object sender, EventArgs e)
		{
			// Centres the panel, e.g. a 1130x543 page and an 863x429 panel give (133, 57); integer
			// division drops the odd pixel.
			pnlBak.Location = new Point((base.Width - pnlBak.Width) / 2, (base.Height - pnlBak.Height) / 2);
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
			this.gimgTip = new WUL.Ctrls.GImage();
			this.btnRetry = new WUL.Ctrls.GButton();
			this.pnlBak = new WUL.Ctrls.GPanel();
			this.glblTip = new WUL.Ctrls.GLabel();
			((System.ComponentModel.ISupportInitialize)(this.gimgTip)).BeginInit();
			this.pnlBak.SuspendLayout();
			this.SuspendLayout();
			// 
			// gimgTip
			// 
			this.gimgTip.Location = new System.Drawing.Point(334, 46);
			this.gimgTip.Name = "gimgTip";
			this.gimgTip.Size = new System.Drawing.Size(194, 336);
			this.gimgTip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.gimgTip.SkinName = "IOSPasscode";
			this.gimgTip.TabIndex = 75;
			// 
			// btnRetry
			// 
			this.btnRetry.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnRetry.AutoEllipsis = true;
			this.btnRetry.Location = new System.Drawing.Point(346, 394);
			this.btnRetry.Name = "btnRetry";
			this.btnRetry.Size = new System.Drawing.Size(170, 31);
			this.btnRetry.Spacing = 2;
			this.btnRetry.TabIndex = 77;
			this.btnRetry.Text = "Done";
			this.btnRetry.Visible = false;
			this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
			// 
			// pnlBak
			// 
			this.pnlBak.GControls.Add(this.glblTip);
			this.pnlBak.GControls.Add(this.gimgTip);
			this.pnlBak.GControls.Add(this.btnRetry);
			this.pnlBak.Location = new System.Drawing.Point(134, 57);
			this.pnlBak.Name = "pnlBak";
			this.pnlBak.Size = new System.Drawing.Size(863, 429);
			// 
			// glblTip
			// 
			this.glblTip.AutoHeight = true;
			this.glblTip.Font = new System.Drawing.Font("Tahoma", 10.5F);
			this.glblTip.Location = new System.Drawing.Point(125, 3);
			this.glblTip.Name = "glblTip";
			this.glblTip.Size = new System.Drawing.Size(613, 17);
			this.glblTip.TabIndex = 78;
			this.glblTip.Text = "Enter your password to unlock your device";
			this.glblTip.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// iOSNeedPasswordPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(0F, 0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.GControls.Add(this.pnlBak);
			this.Name = "iOSNeedPasswordPage";
			this.Size = new System.Drawing.Size(1130, 543);
			this.SizeChanged += new System.EventHandler(this.iOSNeedPasswordPage_SizeChanged);
			((System.ComponentModel.ISupportInitialize)(this.gimgTip)).EndInit();
			this.pnlBak.ResumeLayout(false);
			this.pnlBak.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
