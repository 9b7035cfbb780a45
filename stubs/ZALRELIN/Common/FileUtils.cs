// Stand-in for the maker's ZALRELIN.Common library (not in the repo): opening web links.
// No browser is opened: each address is written to the stand-ins' log, links.log (see stubs/Services/ServiceLog.cs).
using System.Collections.Generic;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Opening a link in the browser. This stand-in opens nothing: it records the URL, in memory for a caller
    /// or a test and in the links log for the user, so what would have been opened can be seen.
    /// </summary>
    public static class FileUtils
    {
        public static readonly List<string> OpenedUrls = new List<string>();

        public static bool OpenUrl(string url, bool openInNewWindow = false)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            lock (OpenedUrls)
                OpenedUrls.Add(url);
            StandIns.ServiceLog.Write("links", "open {0}", url);
            return true;
        }

        public static bool OpenUrlWithIE(string url, bool openInNewWindow)
        {
            return OpenUrl(url, openInNewWindow);
        }
    }
}
