/*
 * Shows a modal unlock prompt for an iOS device with a passcode image, a localized title and a
 * Done button, and centres these controls on load. The showButton flag decides both the title text
 * and whether the button is visible. A disconnect of the device closes the form on the UI thread.
 * On closing, the dialog result becomes Cancel for a Bricked connection and OK otherwise. A
 * background step can run the iTunes backup-encryption check and then either close the form or
 * refresh its message, depending on whether the device became Ready.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.Connection
{
	public class iOSNeedUnlockForm : BaseForm
	{
		private IMobileDevice iOSDevice;

		private bool showButton;

		private IContainer components;

		private GButton btnRetry;

		private GImage imgTip;

		private GLabel lblTitle;

		public iOSNeedUnlockForm()
		{
			InitializeComponent();
		}

		public iOSNeedUnlockForm(IMobileDevice device, bool showButton = true)
			: this()
		{
			if (device != null)
			{
				iOSDevice = device;
				// Subscribes so that a disconnect closes this form through CloseForm on the UI
				// thread.
				iOSDevice.Connection.DisConnected += device_DisConnected;
			}
			this.showButton = showButton;
			btnRetry.Visible = showButton;
		}

		private void device_DisConnected(object sender, EventArgs e)
		{
			SafeInvoke(new MethodInvoker(CloseForm));
		}

		private void IOSMessageForm_Load(object sender, EventArgs e)
		{
			imgTip.SkinName = "IOSPasscode";
			if (!showButton)
			{
				lblTitle.Text = WUL.Localization.ML.GetText("INF_UnlockToDeletePhoto", "Vous devez déverrouiller votre téléphone pour supprimer les photos.");
			}
			else
			{
				lblTitle.Text = WUL.Localization.ML.GetText("INF_UnLockPhoneScreen", "Please enter your password to unlock your device.");
			}
			LoadMessage();
		}

		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
			btnRetry.Text = WUL.Localization.ML.GetText("INF_SC_Done", "Done");
			Text = string.Empty;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (iOSDevice.Connection.Status == DeviceConnectionStatus.Bricked)
			{
				base.DialogResult = DialogResult.Cancel;
			}
			else
			{
				base.DialogResult = DialogResult.OK;
			}
		}

		private void btnRetry_Click(object sender, EventArgs e)
		{
			// Only disables the button; LoadMessage re-enables it when the device is in DFUMode.
			btnRetry.Enabled = false;
		}

		private void LoadMessage()
		{
			if (iOSDevice != null && iOSDevice.Connection.Status == DeviceConnectionStatus.DFUMode)
			{
				btnRetry.Enabled = true;
				imgTip.SkinName = "IOSPasscode";
				if (!showButton)
				{
					lblTitle.Text = WUL.Localization.ML.GetText("INF_UnlockToDeletePhoto", "Vous devez déverrouiller votre téléphone pour supprimer les photos.");
				}
				else
				{
					lblTitle.Text = WUL.Localization.ML.GetText("INF_UnLockPhoneScreen", "Please enter your password to unlock your device.");
				}
			}
			// Centres each control horizontally, e.g. client width 842 and title width 818 give x
			// = 12; the button sits directly below the image.
			lblTitle.Location = new Point((base.ClientSize.Width - lblTitle.Width) / 2, lblTitle.Location.Y);
			imgTip.Location = new Point((base.ClientSize.Width - imgTip.ImageRectangle.Width) / 2, imgTip.Location.Y);
			btnRetry.Location = new Point((base.ClientSize.Width - btnRetry.Width) / 2, imgTip.Location.Y + imgTip.Height);
		}

		private void CloseForm()
		{
			try
			{
				// Close is skipped on a disposed form, and any exception it throws is swallowed.
				if (!base.IsDisposed)
				{
					Close();
				}
			}
			catch
			{
			}
		}

		private void CheckBackupEnryption()
		{
			try
			{
				_ = iOSDevice.DeviceInfo;
				// Runs CheckiTunesStatus on a worker thread through the delegate's BeginInvoke; if
				// the device is already Ready, the form closes when the check ends.
				MethodInvoker methodInvoker = new MethodInvoker(CheckiTunesStatus);
				if (iOSDevice.Connection.Status == DeviceConnectionStatus.Ready)
				{
					methodInvoker.BeginInvoke(delegate
					{
						CloseForm();
					}, methodInvoker);
				}
				else
				{
					methodInvoker.BeginInvoke(delegate(IAsyncResult ar)
					{
						(ar.AsyncState as MethodInvoker).EndInvoke(ar);
						if (iOSDevice.Connection.Status == DeviceConnectionStatus.Ready)
						{
							SafeInvoke(new MethodInvoker(delegate
							{
								CloseForm();
							}));
						}
						else
						{
							SafeInvoke(new MethodInvoker(delegate
							{
								LoadMessage();
							}));
						}
					}, methodInvoker);
				}
			}
			catch (Exception exception)
			{
				Trace.WriteLine("[iOSNeedUnlockForm] - CheckBackupEnryption Exception: " + exception.Message);
			}
		}

		private void CheckiTunesStatus()
		{
			try
			{
				_ = iOSDevice.DeviceInfo;
				IOSManagers iOSManagers = new IOSManagers(iOSDevice);
				// Any exception from building the managers or running the check is swallowed, so
				// the completion callbacks above still run.
				iOSManagers.ITunesManager.CheckEncryBeforeBackup(null, null);
			}
			catch
			{
			}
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
			this.btnRetry = new WUL.Ctrls.GButton();
			this.imgTip = new WUL.Ctrls.GImage();
			this.lblTitle = new WUL.Ctrls.GLabel();
			((System.ComponentModel.ISupportInitialize)(this.imgTip)).BeginInit();
			this.SuspendLayout();
			// 
			// btnRetry
			// 
			this.btnRetry.AutoEllipsis = true;
			this.btnRetry.Location = new System.Drawing.Point(373, 446);
			this.btnRetry.Name = "btnRetry";
			this.btnRetry.Size = new System.Drawing.Size(97, 31);
			this.btnRetry.Spacing = 2;
			this.btnRetry.TabIndex = 80;
			this.btnRetry.Text = "Done";
			this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
			// 
			// imgTip
			// 
			this.imgTip.Location = new System.Drawing.Point(294, 69);
			this.imgTip.Name = "imgTip";
			this.imgTip.Size = new System.Drawing.Size(255, 408);
			this.imgTip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.imgTip.SkinName = "IOSPasscode";
			this.imgTip.TabIndex = 78;
			// 
			// lblTitle
			// 
			this.lblTitle.AutoHeight = true;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 10.5F);
			this.lblTitle.Location = new System.Drawing.Point(12, 46);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(818, 17);
			this.lblTitle.TabIndex = 79;
			this.lblTitle.Text = "Please unckeck the Encrypt iPhone backup option in iTunes.";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// iOSNeedUnlockForm
			// 
			this.AllowTransparency = false;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(842, 530);
			this.GControls.Add(this.imgTip);
			this.GControls.Add(this.lblTitle);
			this.GControls.Add(this.btnRetry);
			this.Name = "iOSNeedUnlockForm";
			this.Load += new System.EventHandler(this.IOSMessageForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.imgTip)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
