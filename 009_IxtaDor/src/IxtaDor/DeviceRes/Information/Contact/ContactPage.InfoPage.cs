using System;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// The members of ContactPage that its first-commit file lacks: IInfoPage's, and the sync
    /// version of the contacts last shown (-1 before the first load, so that load is shown).
    /// </summary>
    public partial class ContactPage
    {
        private int globalContactSyncVersion = -1;

        public InfoType InfoType { get; set; } = InfoType.Contact;

        public event Action<int> LoadDataCompleted;
    }
}
