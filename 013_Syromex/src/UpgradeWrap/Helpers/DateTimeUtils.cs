/*
 * Converts between text, Unix seconds and DateTime. Parsing tries three things in order: a whole
 * number read as seconds since the Unix epoch in UTC, then the two exact formats in dtformats,
 * then a general invariant-culture parse. The result comes back in local time. ToWasString writes
 * UTC in the first of those formats, so its output parses back.
 */
using System;
using System.Globalization;

namespace Syromex.UpgradeWrap.Helpers
{
    internal static class DateTimeUtils
    {
        private const string StandartFormatString = "yyyy-MM-ddTHH:mm:ssZ";

        public const long OneHourEpoch = 3600;
        public const long OneDayEpoch = 24 * OneHourEpoch;

        public static DateTime DateTimeFromString(string str, DateTime defaultValue)
        {
            if (!string.IsNullOrEmpty(str))
            {
                DateTime value;
                long epoch;
                // Any all-digit string, even one that looks like a compact date, is taken as epoch
                // seconds; "3600" gives one hour after the epoch, shown in local time.
                if (Int64.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out epoch))
                {
                    value = DateTimeFromEpoch(epoch);
                    return value.ToLocalTime();
                }
                //try to parse the string using each of the different formats
                else if (DateTime.TryParseExact(str, dtformats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out value))
                {
                    return value.ToLocalTime();
                }
                else if (DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out value))
                {
                    return value.ToLocalTime();
                }
            }
            // Null, empty or unparseable input returns defaultValue as given, without converting
            // it to local time.
            return defaultValue;
        }

        public static bool TryDateTimeFromString(string str, DateTimeStyles styles, out DateTime outValue)
        {
            bool valid = false;
            outValue = DateTime.MinValue;
            if (!string.IsNullOrEmpty(str))
            {
                long epoch;
                if (Int64.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out epoch))
                {
                    outValue = DateTimeFromEpoch(epoch);
                    valid = true;
                }
                //try to parse the string using each of the different formats
                else if (DateTime.TryParseExact(str, dtformats, CultureInfo.InvariantCulture, styles, out outValue))
                {
                    valid = true;
                }
                else if (DateTime.TryParse(str, CultureInfo.InvariantCulture, styles, out outValue))
                {
                    valid = true;
                }
                // This runs for every non-empty input, including a failed parse, so callers must
                // check the return value rather than trust outValue.
                outValue = outValue.ToLocalTime();
            }
            return valid;
        }

        public static string ToWasString(this DateTime This)
        {
            return This.ToUniversalTime().ToString(StandartFormatString, CultureInfo.InvariantCulture);
        }

        public static DateTime DateTimeFromEpoch(long epoch)
        {
            // 621355968000000000 is the tick count of the Unix epoch, and one second is 10,000,000
            // ticks, so epoch 1 gives 621355968010000000 ticks.
            return new DateTime(epoch * 10000000 + 621355968000000000, DateTimeKind.Utc);
        }

        public static long ToEpoch(this DateTime This)
        {
            // Integer division truncates toward zero, so any fraction of a second is dropped.
            return (This.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
        }

        private static readonly string[] dtformats = new[] { StandartFormatString, "yyyy-MM-ddTHH:mm:sszz" };

        public static string GetTimeStamp()
        {
            // Subtraction ignores DateTimeKind, so the unspecified 1970 value acts as UTC here;
            // the result is whole milliseconds as a decimal string.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 01, 01, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalMilliseconds).ToString();
        }
    }
}
