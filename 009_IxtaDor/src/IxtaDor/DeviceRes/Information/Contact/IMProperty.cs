/*
 * Holds one instant-messaging entry as type, service and value strings. It counts as empty only
 * when all three are null or empty, and after Reset, which sets all three to empty strings,
 * IsEmpty returns true.
 */
using System;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public struct IMProperty : IContactProperty
    {
        public string Type;
        public string Service;
        public string Value;

        public IMProperty(string type, string service, string value)
        {
            this.Type = type;
            this.Service = service;
            this.Value = value;
        }

        #region IContactProperty Members

        public void Reset()
        {
            this.Type = string.Empty;
            this.Service = string.Empty;
            this.Value = string.Empty;
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(Type) && string.IsNullOrEmpty(Service) && string.IsNullOrEmpty(Value);
        }

        #endregion
    }
}
