using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// A contact tree node that belongs to one account.
    /// </summary>
    public interface IAccountNode
    {
        IContactAccount Account { get; }
    }
}
