using System;
using System.Text;
using System.Xml;

namespace oracle.adf.client.windows.excel.common.util
{
    public static class XmlUtils
    {
        #region Attribute Construction Methods

        /// <summary>
        /// The value is XML-escaped, so a quote, "&lt;" or "&amp;" in it is written as an entity.
        /// </summary>
        public static void AppendAttribute(StringBuilder xml, string attrName, string attrValue)
        {
            xml.Append(String.Format(" {0}=\"{1}\"", attrName, System.Security.SecurityElement.Escape(attrValue)));
        }

        public static void AppendAttribute(StringBuilder xml, string attrName, bool attrValue)
        {
            AppendAttribute(xml, attrName, attrValue ? "true" : "false");
        }
        #endregion

        #region Attribute Retrieval Methods

        /// <summary>
        /// Gets an attribute string value from the specified node or returns the default if no value
        /// is set.
        /// </summary>
        /// <param name="node">The node containing the attributes.</param>
        /// <param name="attribute">The name of the attribute.</param>
        /// <param name="defaultValue">The value to return if the attribute has not been set.</param>
        /// <returns>The attribute value, or default if none set.</returns>
        public static string GetXmlAttribute(XmlNode node, string attribute, string defaultValue)
        {
            XmlAttribute attr = GetXmlAttribute(node, attribute);
            if (attr == null)
            {
                return defaultValue;
            }

            String value = attr.Value;
            if (value != null)
            {
                return value;
            }

            return defaultValue;
        }

        public static bool GetXmlAttribute(XmlNode node, string attribute, bool defaultValue)
        {
            XmlAttribute attr = GetXmlAttribute(node, attribute);
            if (attr == null)
            {
                return defaultValue;
            }

            String value = attr.Value;
            if (value != null)
            {
                // Convert.ToBoolean accepts only "true" or "false", ignoring case and surrounding
                // white space. Any other text, such as "1", throws FormatException instead of
                // returning the default.
                return Convert.ToBoolean(value);
            }

            return defaultValue;
        }

        public static XmlAttribute GetXmlAttribute(XmlNode node, string attribute)
        {
            if (node == null || node.Attributes == null || attribute == null)
            {
                return null;
            }

            // This lookup is by qualified name. An attribute with a namespace prefix needs its
            // prefix here, or GetXmlAttributeLocal should be used instead.
            return node.Attributes[attribute];
        }

        public static string GetXmlAttributeLocal(XmlNode node, string attrLocalName)
        {
            // Unlike GetXmlAttribute, this method throws on a null node.
            XmlAttributeCollection attrs = node.Attributes;
            if (attrs == null)
            {
                return null;
            }

            foreach (XmlAttribute attr in attrs)
            {
                // The match ignores the namespace and returns the first attribute with that local
                // name.
                if (attr.LocalName.Equals(attrLocalName))
                {
                    return attr.Value;
                }
            }
            return null;
        }
        #endregion
    }
}
