// Stand-in for the maker's common library (not in the repo): time helpers it declares in System.
namespace System
{
    public static class DateTimeUtils
    {
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Local time of a count of milliseconds since 1970-01-01 UTC (as phones send it).</summary>
        public static DateTime DateTimeFrom1970(double milliseconds)
        {
            return epoch.AddMilliseconds(milliseconds).ToLocalTime();
        }
    }
}
