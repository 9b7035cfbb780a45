// Stand-in for the maker's ZALRELIN.Common library (not in the repo): URL text helpers.
using System.Net;

namespace ZALRELIN.Common
{
    public static class HttpHelper
    {
        /// <summary>Undoes URL encoding (%xx and '+').</summary>
        public static string UrlDecode(string text)
        {
            return WebUtility.UrlDecode(text);
        }
    }
}
