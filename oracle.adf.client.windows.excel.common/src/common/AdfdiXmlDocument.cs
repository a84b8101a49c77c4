using System.Xml;

namespace oracle.adf.client.windows.common
{
    /// <summary>
    /// The XmlDocument the product reads its files with: no external resolver, so a document
    /// never fetches DTDs or entities from elsewhere.
    /// </summary>
    public class AdfdiXmlDocument : XmlDocument
    {
        public AdfdiXmlDocument()
        {
            XmlResolver = null;
        }
    }
}
