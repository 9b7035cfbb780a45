// Stands for Xamarin.Mac's Foundation.NSDictionary: a dictionary read from an XML property list file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Foundation
{
    public class NSDictionary : NSObject
    {
        readonly Dictionary<string, NSObject> items = new Dictionary<string, NSObject>();

        // Null when the file is missing or is not an XML property list holding a dictionary.
        public static NSDictionary FromFile(string path)
        {
            try
            {
                if (!File.Exists(path))
                    return null;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                XmlElement dict = doc.SelectSingleNode("/plist/dict") as XmlElement;
                return dict == null ? null : FromElement(dict);
            }
            catch (XmlException)
            {
                return null;
            }
        }

        // Children come as <key> followed by its value element; nested dictionaries stay dictionaries,
        // other values are kept as their text (<true/> and <false/> as "true"/"false").
        static NSDictionary FromElement(XmlElement dict)
        {
            NSDictionary result = new NSDictionary();
            string key = null;
            foreach (XmlNode node in dict.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                    continue;
                if (element.Name == "key")
                {
                    key = element.InnerText;
                    continue;
                }
                if (key == null)
                    continue;
                if (element.Name == "dict")
                    result.items[key] = FromElement(element);
                else if (element.Name == "true" || element.Name == "false")
                    result.items[key] = new NSString(element.Name);
                else
                    result.items[key] = new NSString(element.InnerText);
                key = null;
            }
            return result;
        }

        public NSObject ObjectForKey(NSObject key)
        {
            NSObject value;
            return items.TryGetValue(key.ToString(), out value) ? value : null;
        }
    }
}
