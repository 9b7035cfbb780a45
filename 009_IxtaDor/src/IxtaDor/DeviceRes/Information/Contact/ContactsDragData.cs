/*
 * Carries a set of contacts together with the device they came from, so a drop target can read
 * both from one object; both values are set at construction and exposed read-only.
 */
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class ContactsDragData
    {
        private IContact[] contacts;
        private IMobileDevice sourceDevice;

        public IContact[] Contacts
        {
            get
            {
                return this.contacts;
            }
        }

        public IMobileDevice SourceDevice
        {
            get
            {
                return this.sourceDevice;
            }
        }

        public ContactsDragData(IContact[] contacts, IMobileDevice sourceDevice)
        {
            this.contacts = contacts;
            this.sourceDevice = sourceDevice;
        }
    }
}
