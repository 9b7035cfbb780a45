// Stands for the maker's customisation/link service client (Syromex.CBS): nothing is fetched or opened.
// Values come from the local customisation file given to Init (an XML file whose leaf elements are key = text,
// or key="..." attribute = text); link keys answer the configured URL, or null.
using System.Collections.Generic;
using System.IO;
using System.Xml;
using StandIns;

namespace Syromex.CBS
{
    public enum LanguageCode
    {
        English,
        Japanese,
        zh_jp = Japanese,
    }

    public static class CustomizeClient
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        // A missing or unreadable file leaves every value empty.
        public static void Init(string path, string language)
        {
            values.Clear();
            LanguageCode = language == "JPN" ? LanguageCode.Japanese : LanguageCode.English;
            if (!File.Exists(path))
                return;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                foreach (XmlElement element in doc.DocumentElement.SelectNodes("//*[not(*)]"))
                {
                    string key = element.HasAttribute("key") ? element.GetAttribute("key") : element.Name;
                    values[key] = element.InnerText.Trim();
                }
            }
            catch (XmlException ex)
            {
                ServiceLog.Write("cbs", "customisation file {0} not read: {1}", path, ex.Message);
            }
        }

        public static LanguageCode LanguageCode { get; private set; }

        public static string PID { get { return StringInfo("PID"); } }

        public static string OrderPage { get { return StringInfo("OrderPage"); } }

        public static string SupportPage { get { return StringInfo("SupportPage"); } }

        public static string StringInfo(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }
    }

    public static class ProductClient
    {
        // The usage counter is recorded in the local log instead of being sent.
        public static void CommIncreaseDataCollect(string category, string item)
        {
            ServiceLog.Write("cbs", "increase {0}/{1}", category, item);
        }
    }

    public static class OrderPageHelper
    {
        // The order page would be refreshed from the server; no server is asked, so nothing changes.
        public static void CheckOrderPageFile()
        {
            ServiceLog.Write("cbs", "order page check: no server, nothing updated");
        }
    }
}
