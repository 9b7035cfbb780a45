using System.Text;

namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// How PinyinConverter joins the syllables it writes.
    /// </summary>
    public enum PinyinStyles
    {
        SpaceSeparated
    }

    /// <summary>
    /// Turns a name into the key the recipient search matches typed Latin letters against. No
    /// pinyin table ships with the program, so Han characters are kept as they are (each as a
    /// syllable of its own); other text passes through unchanged. Chinese names are still found by
    /// typing their characters, which the callers match against the names directly.
    /// </summary>
    public static class PinyinConverter
    {
        public static string Convert(string text, PinyinStyles style)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                bool han = c >= '\u4e00' && c <= '\u9fff';
                if (han && sb.Length > 0 && sb[sb.Length - 1] != ' ')
                {
                    sb.Append(' ');
                }
                sb.Append(c);
                if (han)
                {
                    sb.Append(' ');
                }
            }
            return sb.ToString().Trim();
        }
    }
}
