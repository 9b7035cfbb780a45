// Stand-in for the maker's ZALRELIN library (not in the repo): small XML file edits by XPath.
using System.Xml;

namespace ZALRELIN
{
    /// <summary>Each call loads the XML file, does one thing and saves it again.</summary>
    public static class XmlHelper
    {
        /// <summary>Writes a new file holding only the declaration and an empty root element.</summary>
        public static void CreateXmlDocument(string fileName, string rootName, string version, string encoding, string standalone)
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration(version, encoding, standalone));
            doc.AppendChild(doc.CreateElement(rootName));
            doc.Save(fileName);
        }

        /// <summary>Adds an element named nodeName with the text under the first node that xpath selects.</summary>
        public static bool CreateXmlNodeByXPath(string fileName, string xpath, string nodeName, string innerText)
        {
            var doc = new XmlDocument();
            doc.Load(fileName);
            XmlNode parent = doc.SelectSingleNode(xpath);
            if (parent == null)
                return false;
            XmlElement node = doc.CreateElement(nodeName);
            node.InnerText = innerText;
            parent.AppendChild(node);
            doc.Save(fileName);
            return true;
        }

        /// <summary>Sets the text of the node that xpath selects (the node named nodeName); false when there is none.</summary>
        public static bool UpdateXmlNodeByXPath(string fileName, string xpath, string nodeName, string innerText)
        {
            var doc = new XmlDocument();
            doc.Load(fileName);
            XmlNode node = doc.SelectSingleNode(xpath);
            if (node == null)
                return false;
            node.InnerText = innerText;
            doc.Save(fileName);
            return true;
        }

        public static XmlNode GetXmlNodeByXpath(string fileName, string xpath)
        {
            var doc = new XmlDocument();
            doc.Load(fileName);
            return doc.SelectSingleNode(xpath);
        }

        /// <summary>The text of the first node that xpath selects, null when there is none.</summary>
        public static string GetXmlNodeInnerTextByXpath(string fileName, string xpath)
        {
            XmlNode node = GetXmlNodeByXpath(fileName, xpath);
            return node == null ? null : node.InnerText;
        }
    }
}
