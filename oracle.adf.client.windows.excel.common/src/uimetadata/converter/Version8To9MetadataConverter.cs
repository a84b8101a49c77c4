using System;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Excel;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Microsoft.Win32;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.uimetadata;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
    /// <summary>
    /// Convert the CellDefinition for version 8 to version 9.
    /// </summary>
    public class Version8To9MetadataConverter : CodeBasedMetadataConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Version8To9MetadataConverter() : base("8", "9")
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
            XmlDocument fromDocCopy = new XmlDocument();
            fromDocCopy.LoadXml(FromDoc);

            // Removes SetValue under these four component kinds only; SetValue anywhere else is
            // left in place.
            RemoveAllSetValue(fromDocCopy, XMLTokens.ELEMENT_INPUTTEXT);
            RemoveAllSetValue(fromDocCopy, XMLTokens.ELEMENT_LISTOFVALUES);
            RemoveAllSetValue(fromDocCopy, XMLTokens.ELEMENT_INSERTCOMPONENT);
            RemoveAllSetValue(fromDocCopy, XMLTokens.ELEMENT_UPDATECOMPONENT);

            ToDoc = WriteConvertedDoc(fromDocCopy);
            return (ToDoc != null);
        }

        /// <summary>
        /// Removes all the static SetValue element's beneath the parentElement before Excel Client Version 0009.
        /// </summary>
        /// <param name="doc">The XML document.</param>
        /// <param name="parentElement">The parent element of the SetValue to remove.</param>
        public void RemoveAllSetValue(XmlDocument doc, string parentElement)
        {
            // The ".//" search finds these elements at any depth.
            XmlNodeList parentList = doc.SelectNodes(".//" + parentElement);
            foreach (XmlNode parentNode in parentList)
            {
                UIMetadataUtil.RemoveChild(parentNode, XMLTokens.ELEMENT_SETVALUE);
            }
        }

    }
}
