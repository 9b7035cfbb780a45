/*
 * Event data for an SMS delete request: the constructor creates an empty list, and whoever raises
 * the event fills it with the messages to delete.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class DeleteSMSItemsEventArgs : EventArgs
    {
		List<ZALRELIN.Device.ISmsItem> items;

		public DeleteSMSItemsEventArgs()
		{
			items = new List<ZALRELIN.Device.ISmsItem>();
		}

		public List<ZALRELIN.Device.ISmsItem> SMSItems
		{
			get
			{
				return items;
			}
		}
	}
}
