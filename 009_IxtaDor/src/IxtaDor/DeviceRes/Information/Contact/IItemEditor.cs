using System;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// One entry row of the contact editor (a phone number, an address, a note...).
    /// </summary>
    public interface IItemEditor
    {
        /// <summary>
        /// Writes the row into the contact (newContact when the row has no contact yet); false
        /// stops the save of the section.
        /// </summary>
        bool Save(IContact newContact);

        void LoadData(IContact contact);

        bool IsAddNewItemAllowed { get; }

        event EventHandler ItemRemoved;
    }
}
