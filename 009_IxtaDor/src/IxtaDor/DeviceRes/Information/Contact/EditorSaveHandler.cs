using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Raised by the contact editor after a contact was created (isNew) or changed.
    /// </summary>
    public delegate void EditorSaveHandler(bool isNew, IContact contact);
}
