/*
 * Reads text from an XmlDocument by XPath: the first matching node's inner text, or one of its
 * attributes' value. Failures don't throw but return strings beginning "Error", so callers must
 * check the result.
 */
using System;
using System.Linq;
using System.Xml;
namespace LicensingUI
{
    public static class EMSutil
    {
        /// <summary>
        /// Returns first value from nodepath supplied.
        /// </summary>
        public static string GetValueFromXmlNode(XmlDocument xmlDoc, string nodePath)
        {
            if (xmlDoc == null)
                return "Error: xml doc is null";

            XmlNode node = xmlDoc.SelectSingleNode(nodePath);
            // The error names only what follows the last backslash in nodePath; XPath paths like
            // "/root/item" have none, so they appear whole.
            if (node != null)
                return node.InnerText;
            else return "Error getting value from " + nodePath.Split('\\').Last();
        }
        /// <summary>
        /// Returns first value of supplied attribute name from nodepath supplied. 
        /// </summary>
        public static string GetValueFromXmlAttribute(XmlDocument xmlDoc, string nodePath, string attribName)
        {
            if (xmlDoc == null)
                return "Error: xml doc is null";
            
            XmlNode node = xmlDoc.SelectSingleNode(nodePath);
            // A missing node and a missing attribute return the same message.
            if (node != null && node.Attributes[attribName] != null)
                return node.Attributes[attribName].Value;
            else return "Error getting attribute from " + nodePath.Split('\\').Last();
        }
    }
}
