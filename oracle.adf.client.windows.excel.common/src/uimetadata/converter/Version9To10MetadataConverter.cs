using System;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Excel;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Microsoft.Win32;
using oracle.adf.client.windows.excel.common.uimetadata;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
    /// <summary>
    /// Convert the CellDefinition for version 9 to version 10.
    /// </summary>
    public class Version9To10MetadataConverter : CodeBasedMetadataConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Version9To10MetadataConverter() : base("9", "10")
        {
        }

        /// <summary>
        /// Convert the UI metadata from its previous schema version to its current schema version.
        /// If the content of the UI metadata does not need to be translated to the current schema version, this method
        /// should return false.  The Global MetadataConverterFactory will delete the ADFDIMetadataDefinition on that case.
        /// </summary>
        /// <returns>true if the UI metadata needs to be translated, false otherwise.</returns>
        public override bool ConvertMetadata()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(FromDoc);

            // The name is matched literally, without a namespace.
            XmlNodeList lovNodeList = doc.SelectNodes(".//ListOfValues");
            foreach (XmlNode lovNode in lovNodeList)
            {
                XmlElement element = (XmlElement)lovNode;
                // Only the AllowBlank attribute changes between 9 and 10; the rest of the document
                // is written back as it is.
                if (element.HasAttribute("AllowBlank"))
                {
                    element.RemoveAttribute("AllowBlank");
                }
            }

            ToDoc = WriteConvertedDoc(doc);
            return (ToDoc != null);
        }

    }

}
