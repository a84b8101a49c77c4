/*
 * Upgrades metadata from version 11 to 12 by giving the Workbook element a freshly generated
 * WorkbookID. The document is kept in m_doc so that AddWorkbookID can edit what ConvertMetadata
 * loaded; it is replaced on each call.
 */
#region Imports

using System.Xml;
using oracle.adf.client.windows.excel.common.compdef;

#endregion

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
	public class Version11To12MetadataConverter : CodeBasedMetadataConverter
	{
        private XmlDocument m_doc;
        
		#region Constructors
        
		public Version11To12MetadataConverter()
			: base("11", "12")
		{
		}
        
		#endregion
        
		#region Methods
        
		public override bool ConvertMetadata()
		{
			m_doc = new XmlDocument();
			m_doc.XmlResolver = null;
			m_doc.LoadXml(FromDoc);
			AddWorkbookID();
			ToDoc = WriteConvertedDoc(m_doc);
			return (ToDoc != null);
		}
        
		/// <summary>
		/// Without a Workbook element the document is written back without changes. The new ID goes
		/// right before WebAppRoot when one exists, and otherwise becomes the Workbook's last
		/// child; each run yields a different GUID.
		/// </summary>
		private void AddWorkbookID()
		{
			XmlNode nodeWorkbook = m_doc.SelectSingleNode("//Workbook");
			if (nodeWorkbook == null)
			{
				return;
			}
			XmlNode nodeWebAppRoot = m_doc.SelectSingleNode("//WebAppRoot");
			XmlElement nodeWorkbookID = m_doc.CreateElement("WorkbookID");
			nodeWorkbookID.InnerText =
				  System.Guid.NewGuid().ToString(); // the form of Workbook.ResetWorkbookID						
			if (nodeWebAppRoot == null)
			{
				nodeWorkbook.AppendChild(nodeWorkbookID);
			}
			else
			{
			  nodeWorkbook.InsertBefore(nodeWorkbookID, nodeWebAppRoot);				
			}
		}
        
		#endregion
	}
}
