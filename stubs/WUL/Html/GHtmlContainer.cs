// Stands for WUL.Ctrls.HtmlRender.GHtmlContainer, the UI library's HTML panel: shows its Text (simple markup) as plain text, tags removed, line breaks kept.
using System;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls.HtmlRender
{
    public class GHtmlContainer : GControl
    {
        static readonly Regex style = new Regex(@"<\s*(style|script)[^>]*>.*?<\s*/\s*\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex lineBreak = new Regex(@"<\s*(br|/p|/div|/li|/tr|/h\d)\s*/?\s*>", RegexOptions.IgnoreCase);
        static readonly Regex tag = new Regex(@"<[^>]*>");
        static readonly Regex spaces = new Regex(@"[ \t\r\n]+");

        // The markup as plain text: style and script dropped, block ends as new lines, tags removed, entities decoded.
        public static string ToPlainText(string html)
        {
            string text = style.Replace(html ?? "", "");
            text = spaces.Replace(text, " ");
            text = lineBreak.Replace(text, "\n");
            text = tag.Replace(text, "");
            return WebUtility.HtmlDecode(text).Replace("\n ", "\n").Trim();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaintText(SkinPaintEventArgs e)
        {
            Rectangle r = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            TextRenderer.DrawText(e.Graphics, ToPlainText(Text), Font, r, ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
        }
    }
}
