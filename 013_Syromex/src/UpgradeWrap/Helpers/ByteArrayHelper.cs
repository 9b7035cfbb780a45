/*
 * Extension that turns a byte array into lowercase hex, two digits per byte, so {0x0A, 0xFF}
 * becomes "0aff".
 */
using System.Text;

namespace Syromex.UpgradeWrap.Helpers
{
    internal static class ByteArrayHelper
    {
        public static string ToHexString(this byte[] This)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < This.Length; i++)
            {
                sb.Append(This[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
