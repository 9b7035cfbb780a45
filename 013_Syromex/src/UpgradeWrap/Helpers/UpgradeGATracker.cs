using System.Diagnostics;

namespace Syromex.UpgradeWrap.Helpers
{
    /// <summary>
    /// Upgrade events for analytics; they are recorded in the trace log, nothing is sent.
    /// </summary>
    internal class UpgradeGATracker
    {
        public static readonly UpgradeGATracker Instance = new UpgradeGATracker();

        public void TrackEvent(string category, string action, string label, int? value = null)
        {
            Trace.WriteLine(category + "/" + action + "/" + label + (value.HasValue ? "/" + value : ""), "UpgradeGATracker");
        }
    }
}
