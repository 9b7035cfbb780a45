/*
 * Wraps a contact account so that its display text comes from ToString: on iOS the text is "Type:
 * Name" unless SetStringFlag(false) was called, and on other platforms it is always just the name.
 */
using System;
using ZALRELIN.Device;
using ZALRELIN.Utilities;
using WUL.Core;
using WUL.Collections;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class AccountItem
    {
        /// <summary>
        /// Defaults to true, so iOS items show the type prefix until SetStringFlag turns it off.
        /// </summary>
        private bool showType = true;
        public AccountItem(IContactAccount account)
        {
            this.ContactAccount = account;
        }

        public IContactAccount ContactAccount { get; private set; }

        public void SetStringFlag(bool flag)
        {
            showType = flag;
        }

        public override string ToString()
        {
            // The flag only matters on iOS; other platforms ignore it.
            if (MainForm.CurrentIsIOS)
            {
                if (showType)
                    return ContactAccount.Type + ": " + ContactAccount.Name;
                else
                    return ContactAccount.Name;
            }
            else
            {
                return ContactAccount.Name;
            }
        }
    }
}
