/*
 * Builds a feedback page address from settings. FeedbackParams maps its lang code to the page
 * locale, serializes its FeedbackSource to JSON and URL-encodes it. It then appends fid, lang,
 * theme and source to baseUrl, with embed=desktop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web;
using System.Text;
using System.Reflection;

namespace FeedbackOnline
{
    /// <summary>
    /// Serialized to JSON with its field names as keys and sent whole as the source query value.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = false)]
    public class FeedbackSource
    {
        public string token;
        public string uid;
        public string ut;
        public int pid;
        public string did;
        public string pv;
    }

    [Serializable]
    [Obfuscation(Exclude = false)]
    public class FeedbackParams
    {
        public string theme;
        public string clientSign;
        public FeedbackSource Source = new FeedbackSource();
        public string fid;
        public string baseUrl;
        /// <summary>
        /// Short client code that ParamLang looks up; "en" unless set.
        /// </summary>
        public string lang = "en";
        public string attachmentPath;

        /// <summary>
        /// Maps client codes to page locales, e.g. "jp" gives "ja" and "br" gives "pt". An unknown
        /// code returns "en". A null lang makes ContainsKey throw, which is logged and also returns
        /// "en".
        /// </summary>
        private string ParamLang()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>
                {
                    {"en", "en"},
                    {"zh-cn", "zh-cn"},
                    {"zh-tw", "zh-TW"},
                    {"id", "id" },
                    {"de", "de" },
                    {"fr", "fr" },
                    {"jp", "ja" },
                    {"es", "es-ES" },
                    {"br", "pt" },
                    {"ko", "ko" },
                    {"it", "it" },
                    {"ru", "ru" },
                    {"ar", "ar-AE" },
                    {"nl", "nl-NL" },
                };
                if (dic.ContainsKey(lang))
                {
                    return dic[lang];
                }
            }
            catch (Exception ex)
            {
                ZALRELIN.Common.Loger.Write(ex);
            }

            return "en";
        }

        /// <summary>
        /// Only the source JSON is encoded; fid and theme go in as they are. A null baseUrl makes
        /// the address start with "?".
        /// </summary>
        public string BuildFeedbackURL()
        {
            string sourceStr = UrlEncode2(Newtonsoft.Json.JsonConvert.SerializeObject(Source), Encoding.UTF8);
            string param = string.Format("fid={0}&embed=desktop&lang={1}&theme={2}&source={3}", fid, ParamLang(), theme, sourceStr);
            return string.Format("{0}?{1}", baseUrl, param);
        }

        /// <summary>
        /// A null string becomes empty. HttpUtility.UrlEncode is tried first (spaces become "+"),
        /// then Uri.EscapeDataString (spaces become "%20"); if both throw, the input is returned
        /// unchanged.
        /// </summary>
        public static string UrlEncode2(string str, Encoding e)
        {
            if (str == null)
            {
                return string.Empty;
            }
            try
            {
                return HttpUtility.UrlEncode(str, e);
            }
            catch (Exception) { }

            try
            {
                return Uri.EscapeDataString(str);
            }
            catch (Exception)
            {
            }
            return str;
        }
    }
}
