/*
 * Window that hosts a SendSMSPage for one message thread on a device. The three-argument
 * constructor first runs the parameterless one so the page exists, then hands the page the device
 * and thread, and then chooses a title.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Localization;
using WUL.Core;
using WUL.Core.IO;
using IxtaDor.DeviceRes;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class SendSMSPageForm : GHostForm
	{
		ISmsThread thread;
		IMobileDevice curDevice;

		private System.ComponentModel.IContainer components = null;
		SendSMSPage sendSMSPage;

		/// <summary>
		/// Assigning Thread later does not pass the new thread to the hosted page; only the
		/// constructor calls InitSms.
		/// </summary>
		public ISmsThread Thread
		{
			get
			{
				return thread;
			}
			set
			{
				thread = value;
			}
		}

		public SendSMSPageForm()
		{
			InitializeComponent();
		}

		public SendSMSPageForm(IMobileDevice device, ISmsThread thread, string newName)
			: this()
		{
			this.thread = thread;
			curDevice = device;

			sendSMSPage.InitSms(device, thread);

			// Title priority: newName if given, else the thread's display name, else each thread
			// number followed by ';' appended to the current Text.
			if (String.IsNullOrEmpty(newName))
			{
				if (String.IsNullOrEmpty(thread.DisplayName))
				{
					foreach (string phone in thread.Numbers)
					{
						this.Text += phone + ";";
					}
				}
				else
				{
					this.Text = thread.DisplayName;
				}
			}
			else
			{
				this.Text = newName;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.sendSMSPage = new IxtaDor.DeviceRes.Information.SMS.SendSMSPage();
			this.SuspendLayout();
			// 
			// sendSMSPage
			// 
			this.sendSMSPage.BackColor = System.Drawing.Color.White;
			this.sendSMSPage.BackgroundSkin = "imgBG";
			this.sendSMSPage.ContactName = "";
			this.sendSMSPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sendSMSPage.IsStrange = false;
			this.sendSMSPage.Location = new System.Drawing.Point(0, 0);
			this.sendSMSPage.Name = "sendSMSPage";
			this.sendSMSPage.Size = new System.Drawing.Size(521, 396);
			this.sendSMSPage.SmsThread = null;
			this.sendSMSPage.TabStop = false;
			// 
			// SendSMSPageForm
			// 
			this.AllowTransparency = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(521, 396);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.FullSkin = true;
			this.GControls.Add(this.sendSMSPage);
			this.Name = "SendSMSPageForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Send SMS";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
