/*
 * A base user control for pages tied to one mobile device. It takes the device from
 * MainForm.CurrentDevice when built, and again on Load if it differs, then applies the shared UI
 * colors. Subclasses react to device changes by overriding DeviceChangedHander, which only the
 * Device setter calls. The helpers list the other connected devices, matched by serial number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using WUL.Ctrls;

namespace IxtaDor
{
	public class BasePage : GUserControl
	{
		protected IMobileDevice device;

		protected int syncVersion;

		public IMobileDevice Device
		{
			get
			{
				return this.device;
			}
			set
			{
				this.device = value;
				this.DeviceChangedHander();
			}
		}

		public int SyncVersion
		{
			get
			{
				return this.syncVersion;
			}
			set
			{
				this.syncVersion = value;
			}
		}

		public BasePage()
		{
			this.InitializeComponent();
			this.device = MainForm.CurrentDevice;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Global.SetUIColor(this);
		}

		protected List<IMobileDevice> OtherUsablePhotoDevices()
		{
			List<IMobileDevice> list = new List<IMobileDevice>();
			foreach (IMobileDevice current in DeviceManager.Devices)
			{
				// Keeps devices whose Capacitabilities flags include the 4096 bit. this.device
				// must not be null here, since its serial number is read on every pass.
				if (current.DeviceInfo.SerialNumber != this.device.DeviceInfo.SerialNumber && ((long)current.Capacitabilities & 4096L) == 4096L)
				{
					list.Add(current);
				}
			}
			return list;
		}

		protected List<IMobileDevice> OtherUsableDevices()
		{
			List<IMobileDevice> list = new List<IMobileDevice>();
			foreach (IMobileDevice current in DeviceManager.Devices)
			{
				if (current.DeviceInfo.SerialNumber != this.device.DeviceInfo.SerialNumber)
				{
					list.Add(current);
				}
			}
			return list;
		}

		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			this.Font = new Font("Tahoma", 9f);
			this.ForeColor = Color.FromArgb(59, 59, 59);
			base.Name = "BasePage";
			base.Load += new EventHandler(this.BasePage_Load);
			base.ResumeLayout(false);
		}

		protected virtual void DeviceChangedHander()
		{
		}

		/// <summary>
		/// Assigns the field directly, so DeviceChangedHander is not called on this refresh.
		/// </summary>
		private void BasePage_Load(object sender, EventArgs e)
		{
			if (this.device != MainForm.CurrentDevice)
			{
				this.device = MainForm.CurrentDevice;
			}
		}
	}
}
