// Stand-in for the maker's ZALRELIN.Common library (not in the repo): opening web links.
using System.Collections.Generic;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Opening a link in the browser. This stand-in opens nothing: it records the URL, so a
    /// caller or a test can see what would have been opened.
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
            return true;
        }

        public static bool OpenUrlWithIE(string url, bool openInNewWindow)
        {
            return OpenUrl(url, openInNewWindow);
        }
    }
}
