/*
 * Shows troubleshooting tips for a device that is connected but not recognized, and logs tracking
 * events on entry and on Back. Back raises BackClick so the hosting code can navigate away, and
 * the repair link launches the repair function.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SyroMex.DrFoneBackpMac;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceInfo
{
	[ToolboxItem(false)]
	public partial class NoDeviceDetectedPage : GUserControl
	{
		public NoDeviceDetectedPage()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);			
			// Replaces the designer text with the localized string and keeps the English text as
			// the fallback.
			this.lbUnlockIOS.Text = ML.GetText("TGS_Unlock_IOS", "Unlock the device screen and connect the device again.");
			Util.SensorsHelper.TrackerEvent("FoneM_Enter_ConnectTips");
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			DoBack(this, e);
			Util.SensorsHelper.TrackerEvent("FoneM_ConnectTips_Click_Back");
		}

		private void lkRepairiOS_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
		{
			DrFoneConKit.launchAppWithFunctionId(FunctionModuleID.kFunctionModuleID_Repair);
		}

		#region Event procedure

		public event EventHandler BackClick;
		public void DoBack(Object obj, EventArgs e)
		{
			if (BackClick != null) BackClick(this, e);
		}
		#endregion
	}
}
