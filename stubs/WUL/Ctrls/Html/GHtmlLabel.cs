// Stands for WUL.Ctrls.Html.GHtmlLabel, the UI library's label whose Text is a small piece of HTML; it shows the text without the markup.
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace WUL.Ctrls.Html
{
    public class GHtmlLabel : GLabel
    {
        static readonly Regex lineBreak = new Regex(@"<\s*(br|/p|/div)\s*/?\s*>", RegexOptions.IgnoreCase);
        static readonly Regex tag = new Regex(@"<[^>]*>");
        static readonly Regex style = new Regex(@"<\s*style[^>]*>.*?<\s*/\s*style\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        // CSS the original applied to the HTML; kept with the label.
        public string BaseStylesheet { get; set; }

        // The text as shown: tags removed, line-break tags turned into new lines, entities decoded.
        protected override string DisplayText
        {
            get
            {
                string html = Text ?? "";
                html = style.Replace(html, "");
                html = lineBreak.Replace(html, "\n");
                html = tag.Replace(html, "");
                return WebUtility.HtmlDecode(html);
            }
        }
    }
}
