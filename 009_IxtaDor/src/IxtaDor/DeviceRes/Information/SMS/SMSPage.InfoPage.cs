using System;

namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// The members of SMSPage that its first-commit file lacks: IInfoPage's, and the sync version
    /// of the threads last shown (gk; -1 before the first load, so that load is shown).
    /// </summary>
    public partial class SMSPage
    {
        private int gk = -1;

        public InfoType InfoType { get; set; } = InfoType.SMS;

        public event Action<int> LoadDataCompleted;
    }
}
