using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// The member of DeleteContactForm that its first-commit file lacks: the running save (or
    /// commit) task that Execute waits for.
    /// </summary>
    public partial class DeleteContactForm
    {
        private IAsyncTask async;
    }
}
