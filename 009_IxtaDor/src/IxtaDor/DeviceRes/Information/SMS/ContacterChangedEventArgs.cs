/*
 * Carries the contact involved in a contact change as event data; the constructor sets it, and the
 * settable Contact property can later replace it.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Localization;
using WUL.Core;
using WUL.Core.IO;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class ContacterChangedEventArgs : EventArgs
	{
		IContact contact;

		public IContact Contact
		{
			get
			{
				return contact;
			}
			set
			{
				contact = value;
			}
		}

		public ContacterChangedEventArgs(IContact contact)
		{
			this.contact = contact;
		}
	}
}
