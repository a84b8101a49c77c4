/*
 * Upgrades metadata from version 12 to 13 by removing Workbook/PageDefsFolder and appending a
 * Project element whose Value is derived from WebPagesFolder. A document without any Workbook
 * element is returned as the exact input string, without reserializing. A missing PageDefsFolder
 * is only logged as a warning, and the Project element is still added.
 */
#region Imports
using System;
using System.IO;
using System.Xml;
#endregion

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
    /*
    Upgrade code from v12 to v13.
    - Erase the <PageDefsFolder> element under the <Workbook> element.
    - Insert a new <Project> element under the <Workbook> element. Its <Value> is the
        first path segment of the <WebPagesFolder> element (app.ViewController/faces).
    */
 
public class Version12To13MetadataConverter : CodeBasedMetadataConverter
    {
        #region Constructors
        public Version12To13MetadataConverter()
            : base("12", "13")
        {
        }
        #endregion
 
        #region Methods
        public override bool ConvertMetadata()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(FromDoc);
 
            if (IsNewWorkbook(doc))
            {
                ToDoc = FromDoc;
                return true;
            }
 
            // erase the stale PageDefFolder
            PurgePageDefsFolder(doc);
 
            // insert a Project element under the Workbook element
            AddWorkbookProject(doc);
 
            ToDoc = WriteConvertedDoc(doc);
            return (ToDoc != null);
        }
 
        private static void PurgePageDefsFolder(XmlDocument doc)
        {
            string xp = "//Workbook/PageDefsFolder";
            XmlNode nodePageDefsFolder = doc.SelectSingleNode(xp);
            if (nodePageDefsFolder == null)
            {
                oracle.adf.client.windows.common.logging.Logger.CommonLogger.LogWarning(
                    "Version12To13MetadataConverter: Workbook.PageDefsFolder element not found as expected.");
                return; //write the doc as is.
            }
 
            nodePageDefsFolder.ParentNode.RemoveChild(nodePageDefsFolder);
        }
 
        private static void AddWorkbookProject(XmlDocument doc)
        {
            XmlNode nodeWorkbook = doc.SelectSingleNode("//Workbook");
            if (nodeWorkbook == null)
            {
                return;
            }
 
            XmlElement nodeValue = doc.CreateElement("Value");
            nodeValue.InnerText = GuessProjectName(nodeWorkbook);
 
            XmlElement nodeProject = doc.CreateElement("Project");
            nodeProject.AppendChild(nodeValue);
 
            // Project becomes the Workbook's last child. Its Value is empty when no project name
            // can be derived.
            nodeWorkbook.AppendChild(nodeProject);
        }
 
        /// <summary>
        /// Takes the text of the first WebPagesFolder element anywhere in the document, since the
        /// // path starts at the document root. It returns everything before the first directory
        /// separator; with the Windows separator, "app.ViewController\faces" yields
        /// "app.ViewController".
        /// </summary>
        private static string GuessProjectName(XmlNode workbook)
        {
            XmlNode nodeWebPagesFolder = workbook.SelectSingleNode("//WebPagesFolder");
            if (nodeWebPagesFolder == null)
            {
                return String.Empty;
            }
 
            string text = nodeWebPagesFolder.InnerText;
            if (String.IsNullOrEmpty(text))
            {
                return String.Empty;
            }
 
            int index = text.IndexOf(Path.DirectorySeparatorChar);
            // Index -1 means there is no separator, and 0 means the text starts with one. Neither
            // leaves a segment to use, so both give an empty name.
            if (index <= 0)
            {
                return String.Empty;
            }
 
            return text.Substring(0, index);
        }
        #endregion
    }
}
