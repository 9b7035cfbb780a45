/*
 * Hosts a USB debugging guide control that fills the whole page and is built from the connected
 * device's manufacturer. The guide is created in OnLoad, not in the constructor, so it only exists
 * once the page has loaded. Its connect-failed event opens a configured help URL.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Common;
using ZALRELIN.Device;
using Syromex.DraveBex.USBDebugGuide;


namespace IxtaDor.Connection
{
	public class USBDebugPage : BasePage
	{
		USBDebugMainPage usbPage;
		IMobileDevice curDeivce;
        private System.ComponentModel.IContainer components;
		public USBDebugPage(IMobileDevice device)
		{
			InitializeComponent();
			this.curDeivce = device;
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The device's connection info must be available at load time, because the
            // manufacturer is read from it here.
            usbPage = new USBDebugMainPage(this.curDeivce.Connection.DeviceInfo.Manufacturer);
            usbPage.ConnectFailedClick += usbPage_ConnectFailedClick;
            usbPage.NextButtonVisible = false;
            usbPage.SetBounds(0, 0, this.Width, this.Height);
            this.GControls.Add(usbPage);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Resizes that happen before OnLoad find no guide yet, so they are skipped. OnLoad
            // then sizes the guide itself.
            if (usbPage != null)
            {
                usbPage.SetBounds(0, 0, this.Width, this.Height);
            }
        }

        void usbPage_ConnectFailedClick(object sender, EventArgs e)
        {
            // Reads the URL stored under the key ConnectDeviceFailedURL and opens it.
            FileUtils.OpenUrl(SyroMex.DrFoneBackpMac.DrFoneConKit.ObjectForKey("ConnectDeviceFailedURL").ToString(), true);
        }


        protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
			#region Component Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// USBDebugPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "USBDebugPage";
			this.Size = new System.Drawing.Size(1128, 579);
			this.ResumeLayout(false);

		}
        #endregion
    }
}
