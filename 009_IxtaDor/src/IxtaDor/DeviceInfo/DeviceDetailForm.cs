/*
 * Shows a modal dialog that lists a mobile device's info as name/value rows beside a copy of its
 * device image. The static entry point builds the form, copies the image and shows it. OnLoad
 * fills the list, and the device's Changed event rebuilds it later. Storage info loads
 * asynchronously and reloads when mounts change. Rows can be copied through the context menu or
 * Ctrl+C.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using System.Text;

namespace IxtaDor.DeviceInfo
{
	partial class DeviceDetailForm : BaseForm
	{
		#region Field

		/// <summary>
		/// Device whose info is listed; set once by the constructor.
		/// </summary>
		private IMobileDevice device;
		
		#endregion

		#region ShowDeviceDetail

		public static bool ShowDeviceDetail(IWin32Window owner, IMobileDevice device, DeviceImageControl deviceImage)
		{
			using (DeviceDetailForm mobileInfoForm = new DeviceDetailForm(device))
			{
 				mobileInfoForm.LoadDeviceImage(deviceImage);
				// True only for DialogResult.OK; the Close button and Escape both give Cancel, so
				// they return false. The using block disposes the form once the dialog closes.
				return mobileInfoForm.ShowDialog(owner) == DialogResult.OK;
			}
		}

		public DeviceDetailForm(IMobileDevice device)
		{
			InitializeComponent();
			this.device = device;
			// Replaces the designer colours with the application-wide palette from Global.
			this.pvDetail.OddLineColor = Color.FromArgb(251, 251, 251);
			this.pvDetail.EvenLineColor = Color.FromArgb(240, 240, 240);
			this.pvDetail.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
			this.pvDetail.HotlightBackColor = Global.HotlightBackColor;
			this.pvDetail.HighlightBackColor = Global.HighlightBackColor;
			this.pvDetail.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
			this.pvDetail.FrameSelectionFillColor = Global.FrameSelectionFillColor;
			this.pvDetail.HotlightForeColor = Global.HotlightForeColor;
			this.pvDetail.HighlightForeColor = Global.HighlightForeColor;
			this.pvDetail.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
			this.device.DeviceInfo.Changed += new EventHandler(deviceInfo_Changed);
		}

		private void LoadDeviceImage(DeviceImageControl deviceImage)
		{
			this.deviceImage.LoadDeviceImage(deviceImage);
		}

		#endregion

		#region Load

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			LoadDeviceInfo();
			LoadStorageInfo(true);
		}

		private void deviceInfo_Changed(object sender, EventArgs e)
		{
			SafeInvoke(new MethodInvoker(LoadDeviceInfo));
		}

        public void LoadDeviceInfo()
        {
            if (device == null)
                return;

            // Clearing and refilling happen inside BeginUpdate; EndUpdate sits in finally so the
            // list resumes painting even if building a row throws.
            this.pvDetail.BeginUpdate();
            try
            {
                this.pvDetail.Items.Clear();
                var data = device.DeviceInfo.DeviceInfoDict;
                foreach (KeyValuePair<string, object> item in data)
                {
                    // The label is looked up as INF_ plus the key and falls back to the raw key,
                    // so key SerialNumber tries INF_SerialNumber first; a null value shows as
                    // empty. Each row also gets the list width and the header divider's x offset.
                    DeviceInfoItem infoItem = new DeviceInfoItem(ML.GetText(string.Format("INF_{0}", item.Key), item.Key), item.Value != null? item.Value.ToString() : string.Empty, this.pvDetail.Width, this.imgLine.Left, false);
                    this.pvDetail.Items.Add(infoItem);

                }
            }
            finally
            {
                this.pvDetail.EndUpdate();
            }
        }

		#endregion
		#region StorageInfos

		private void LoadStorageInfo(bool reload)
		{
			IStorageSpaceInfos storeageInfos = device.StorageInfos;
			if (storeageInfos == null) return;

			storeageInfos.MountedChanged += new EventHandler(stoageInfos_MountedChanged);
			// OnLoad passes true, which forces a load; otherwise a load runs only when the
			// previous sync did not succeed.
			if (reload || storeageInfos.SyncState != SyncState.Succeeded)
			{
				storeageInfos.Load(new SyncCompletedHandler(OnLoadStorageInfo), null);
			}
			else
			{
				LoadStorageInfo();
			}
		}

		private void stoageInfos_MountedChanged(object sender, EventArgs e)
		{
			device.StorageInfos.Load(new SyncCompletedHandler(OnLoadStorageInfo), null);
		}

		private void OnLoadStorageInfo(Object sender, SyncCompletedEventArgs e)
		{
			// A failed load leaves the display untouched.
			if (e.Result == SyncResult.Succeeded)
			{
				SafeInvoke(new MethodInvoker(LoadStorageInfo));
			}
		}

		private void LoadStorageInfo()
		{
		}

		#endregion

		#region Copy

		private void miCopy_Click(object sender, EventArgs e)
		{
			StringBuilder sb = new StringBuilder();
            // Copies the selected rows, or every row when nothing is selected.
            System.Collections.ICollection items = this.pvDetail.SelectedItems.Count > 0 ? this.pvDetail.SelectedItems : this.pvDetail.Items;
            foreach (DeviceInfoItem item in items)
			{
				sb.AppendLine(String.Format("{0}:\t{1}", item.Key, item.Value));
			}
			// An empty list yields no text, so the clipboard is left as it is.
			if (sb.Length > 0)
			{
				Global.ClipboardSetText(sb.ToString());
			}
		}

		private void detailList_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+A or the Apps key selects all rows; Ctrl+C copies through the same handler as
			// the menu item.
			if (e.Control || e.KeyCode == Keys.Apps)
			{
				if ((e.KeyCode == Keys.A || e.KeyCode == Keys.Apps))
				{
					this.pvDetail.SelectAll();
				}
				if (e.KeyCode == Keys.C)
				{
					miCopy_Click(miCopy, EventArgs.Empty);
				}
			}
		}

		#endregion
	}
}
