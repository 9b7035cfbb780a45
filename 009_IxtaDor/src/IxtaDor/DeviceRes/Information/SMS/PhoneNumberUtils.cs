using System.Text;

namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// Phone number comparison for sending: two spellings of one number ("+44 20 7946 0001" and
    /// "020-7946-0001") count as the same.
    /// </summary>
    public static class PhoneNumberUtils
    {
        /// <summary>
        /// Digits of both numbers are compared from the end, separators ignored: equal when all
        /// digits match, or when at least the last 7 match (a country or trunk prefix differs).
        /// </summary>
        public static bool compare(string a, string b)
        {
            string da = Digits(a);
            string db = Digits(b);
            if (da.Length == 0 || db.Length == 0)
            {
                return false;
            }
            if (da == db)
            {
                return true;
            }
            int matched = 0;
            int i = da.Length - 1;
            int j = db.Length - 1;
            while (i >= 0 && j >= 0 && da[i] == db[j])
            {
                matched++;
                i--;
                j--;
            }
            return matched >= 7;
        }

        private static string Digits(string number)
        {
            StringBuilder sb = new StringBuilder();
            if (number != null)
            {
                foreach (char c in number)
                {
                    if (char.IsDigit(c))
                    {
                        sb.Append(c);
                    }
                }
            }
            return sb.ToString();
        }
    }
}
