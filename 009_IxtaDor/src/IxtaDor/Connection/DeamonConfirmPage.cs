/*
 * Hosts an InstallDeamonMainPage that fills the whole page for the given device. The child is
 * built in OnLoad from the device's USB vendor ID and manufacturer, and every later resize gives
 * it the page's bounds again.
 */
using System;

using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.ComponentImpl;
using System.Drawing;
using WUL.Localization;
using Syromex.DraveBex.USBDebugGuide;


namespace IxtaDor.Connection
{
    public class DeamonConfirmPage : BasePage
    {
        InstallDeamonMainPage deamonPage = null;
        IMobileDevice curDevice;
        private System.ComponentModel.IContainer components = null;

        public DeamonConfirmPage(IMobileDevice device)
        {
            this.InitializeComponent();
            this.curDevice = device;
        }
        protected override void OnLoad(EventArgs e)
        {

            base.OnLoad(e);
            // The device info must implement IUSBDeviceBaseInfo; for any other type the as-cast
            // yields null and this line throws.
            int vendorId = (curDevice.Connection.DeviceInfo as IUSBDeviceBaseInfo).DeviceNode.VID;
            deamonPage = new InstallDeamonMainPage(vendorId, curDevice.Connection.DeviceInfo.Manufacturer);
            deamonPage.SetBounds(0, 0, this.Width, this.Height);
            this.GControls.Add(deamonPage);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // deamonPage stays null until OnLoad runs; that method sizes the child itself, so
            // resizes before loading are skipped.
            if (deamonPage != null)
                deamonPage.SetBounds(0, 0, this.Width, this.Height);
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "USBDebugPage";
            this.Size = new System.Drawing.Size(1128, 579);
            this.ResumeLayout(false);
        }
    }
}
