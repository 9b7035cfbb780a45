using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// A contact tree node for a group; Group is null for the virtual groups (negative GroupID).
    /// </summary>
    public interface IGroupNode
    {
        IContactGroup Group { get; }

        IContactAccount Account { get; }

        int GroupID { get; }
    }
}
