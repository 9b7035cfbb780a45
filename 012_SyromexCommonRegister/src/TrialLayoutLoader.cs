using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WUL.Localization;

namespace Syromex.Common.Register
{
    /// <summary>
    /// A purchasable function of the trial dialog: its guid, name, benefit lines and, for a suit
    /// (no benefits), the guids of the functions it holds.
    /// </summary>
    public class WafFunctionItem
    {
        public string Guid;
        public string Name;
        public List<string> Benifits = new List<string>();
        public List<string> Children = new List<string>();
        public bool IsAdded;
    }

    /// <summary>
    /// The functions and texts of the trial dialog, read once from the layout file
    /// (TrialLayout.xml beside the program unless LayoutPath is set):
    /// &lt;TrialLayout&gt;&lt;Text key="INF_TrialTitle"&gt;...&lt;/Text&gt;
    /// &lt;Function guid="..." name="..."&gt;&lt;Benifit&gt;...&lt;/Benifit&gt;&lt;Child&gt;guid&lt;/Child&gt;&lt;/Function&gt;&lt;/TrialLayout&gt;.
    /// Without the file there are no functions, and texts come from the language or the English below.
    /// </summary>
    public static class TrialLayoutLoader
    {
        public static string LayoutPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TrialLayout.xml");

        static List<WafFunctionItem> functions;
        static readonly List<string> guids = new List<string>();
        static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "INF_TrialTitle", "Your Copy of Software is not Registered." },
            { "INF_Description", "You can continue to evaluate the trial version, or buy a license to enjoy all of benefits of the registered version." },
            { "INF_CancelText", "Cancel" },
            { "INF_RegisterText", "Register" },
            { "INF_BuyNowText", "Buy Now" },
            { "INF_ContinueTrialText", "Continue Trial" },
        };

        public static List<WafFunctionItem> FunctionList
        {
            get
            {
                Load();
                return functions;
            }
        }

        public static List<string> PurchaseGuidList
        {
            get
            {
                Load();
                return guids;
            }
        }

        public static WafFunctionItem GetFunctionById(string guid)
        {
            return FunctionList.Find(item => item.Guid == guid);
        }

        public static string GetText(string key)
        {
            Load();
            string text;
            texts.TryGetValue(key, out text);
            return ML.GetText(key, text ?? string.Empty);
        }

        static void Load()
        {
            if (functions != null)
                return;
            functions = new List<WafFunctionItem>();
            if (!File.Exists(LayoutPath))
                return;
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(LayoutPath);
            foreach (XmlElement text in doc.DocumentElement.SelectNodes("Text"))
                texts[text.GetAttribute("key")] = text.InnerText;
            foreach (XmlElement function in doc.DocumentElement.SelectNodes("Function"))
            {
                var item = new WafFunctionItem { Guid = function.GetAttribute("guid"), Name = function.GetAttribute("name") };
                foreach (XmlElement benifit in function.SelectNodes("Benifit"))
                    item.Benifits.Add(benifit.InnerText);
                foreach (XmlElement child in function.SelectNodes("Child"))
                    item.Children.Add(child.InnerText);
                functions.Add(item);
                guids.Add(item.Guid);
            }
        }
    }
}
