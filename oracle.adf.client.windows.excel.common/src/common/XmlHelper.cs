using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.common
{
    /// <summary>Objects to XML fragments (no XML declaration, no namespace attributes) and back.</summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Turns an object into an XML fragment and back, with no XML declaration and no namespace
        /// attributes on the root. The value must not be null, because its runtime type chooses the
        /// serializer.
        /// </summary>
        public static string SerializeXmlFragment(object value)
        {
            XmlSerializer serializer = new XmlSerializer(value.GetType());
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // The empty prefix and namespace pair keeps the serializer from writing the default
            // xsi and xsd declarations.
            namespaces.Add(string.Empty, string.Empty);
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (StringWriter text = new StringWriter())
            {
                // The writer is disposed before the text is read, so its buffered output is
                // flushed into the StringWriter.
                using (XmlWriter writer = XmlWriter.Create(text, settings))
                {
                    serializer.Serialize(writer, value, namespaces);
                }
                return text.ToString();
            }
        }

        public static object DeserializeXmlFragment(string xml, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            // DTDs are prohibited and no resolver is set, so input containing a DOCTYPE throws
            // instead of loading outside content.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}
