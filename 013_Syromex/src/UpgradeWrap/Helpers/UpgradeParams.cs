using System.Collections.Generic;

namespace Syromex.UpgradeWrap.Helpers
{
    /// <summary>
    /// One product in an upgrade query: module name, product id and installed version.
    /// </summary>
    public class UpgradeParams
    {
        public string Name { get; set; }
        public string Pid { get; set; }
        public string Version { get; set; }
    }

    /// <summary>
    /// The answer to an upgrade query; Result is keyed by product id.
    /// </summary>
    public class MultiUpgradeResult
    {
        public string Errcode { get; set; }
        public string Errmsg { get; set; }
        public Dictionary<string, UpgradeResult> Result { get; set; }
    }

    public class UpgradeResult
    {
        public UpgradeResultData Result { get; set; }
    }

    /// <summary>
    /// Path is the check file of the new version, empty when there is none.
    /// </summary>
    public class UpgradeResultData
    {
        public string Path { get; set; }
        public string Needupgrade { get; set; }
    }
}
