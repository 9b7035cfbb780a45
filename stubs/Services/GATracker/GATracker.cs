// Stands for the maker's Google Analytics client (Syromex.DraveBex.Common.GATracker, 8-argument Init).
// Events are recorded in the local log stand-ins/ga.log, not sent.
using StandIns;

namespace Syromex.DraveBex.Common.GATracker
{
    public class GATracker
    {
        public static GATracker Instance { get; } = new GATracker();

        public static void Init(string trackingId, string clientId, string appName, string appVersion, string language, int productId, string dataPath, string company)
        {
            ServiceLog.Write("ga", "init {0} app={1} version={2} lang={3} pid={4}", trackingId, appName, appVersion, language, productId);
        }

        public void TrackEvent(string category, string action, string label)
        {
            ServiceLog.Write("ga", "event {0} / {1} / {2}", category, action, label);
        }
    }
}
