// Stands for the maker's data-collection client (Syromex.DataCollect: GATracker with the 4-argument Init).
// Events are recorded in the local log stand-ins/datacollect.log, not sent.
using StandIns;

namespace Syromex.DataCollect
{
    public class GATracker
    {
        public static GATracker Instance { get; } = new GATracker();

        public static void Init(string trackingId, string productId, string appName, string appVersion)
        {
            ServiceLog.Write("datacollect", "init {0} pid={1} app={2} version={3}", trackingId, productId, appName, appVersion);
        }

        public void TrackEvent(string category, string action, string label)
        {
            ServiceLog.Write("datacollect", "event {0} / {1} / {2}", category, action, label);
        }
    }
}
