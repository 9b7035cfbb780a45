using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class LinkProcess
    {
        public static void MatchLinkText(GLinkLabel lbContent)
        {
            // Old links are cleared first, so calling this again after a text change does not
            // leave stale ranges.
            lbContent.Links.Clear();
            // This matches ftp or http(s) URLs, www hosts, and bare dotted names with an optional
            // path. Because of the last case, any text like "a.b" becomes a link.
            MatchCollection match=Regex.Matches(lbContent.Text, @"((ftp|https?)://([a-zA-Z0-9-]+\.)+[a-zA-Z0-9-]+(/[a-zA-Z0-9-_./?%&=]*)?)|(www\.([a-zA-Z0-9-]+\.)+[a-zA-Z0-9-]+)|(([a-zA-Z0-9-]+\.)+[a-zA-Z0-9-]+)+(/[a-zA-Z0-9-_./?%&=]*)?", RegexOptions.IgnoreCase);
            if (match.Count > 0)
            {
                foreach (Match m in match)
                {
                    lbContent.Links.Add(new GLinkLabel.Link(m.Index, m.Length));
                }
            }
        }
    }
}
