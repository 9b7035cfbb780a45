// Stands for the BugSplat crash reporter of the Windows build (CrashReporter): no report is ever sent.
// It sits in the namespace 009's Program imports for data collection; the settings are recorded in
// stand-ins/crash.log.
using System.Collections.Generic;
using StandIns;

namespace Syromex.DataCollect
{
    public static class CrashReporter
    {
        public static List<string> AdditionalFiles { get; } = new List<string>();

        public static bool QuietMode { get; set; }

        public static bool LegacyMode { get; set; }

        public static void Init(string database, string appName, string appVersion, string senderPath)
        {
            ServiceLog.Write("crash", "init {0} {1} {2} (reports are not sent)", database, appName, appVersion);
        }
    }
}
