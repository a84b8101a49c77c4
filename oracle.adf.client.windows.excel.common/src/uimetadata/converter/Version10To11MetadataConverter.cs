#region Imports

using System;
using System.Linq;
using System.Xml;

#endregion

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
    /*
	  Pre: v.10
	   <ComponentRowLayout>
		 <Worksheet>
			<ContextID ContextID="1"/>
			<CachedAttributes Attribute="1076" />
			<CachedAttributes Attribute="1T23" />
			<CacheDataContexts>
			   <Cube ?/>
				<Filter ?/>
				<Sort ?/>
				<AttributeIDs>
					<Cube Attribute="Dimension1.Attribute1" />
				 </AttributeIDs>
				<AttributeIDs>
					<Cube Attribute="Dimension2.Attribute1" />
				 </AttributeIDs>
			   </CacheDataContexts>
			   <CachedAttributeIDs>
			  ...
		   
	   Post: v.11:
		<ComponentRowLayout>
		  <Worksheet>
			<ContextID ContextID="1"/>
			<RowData>
			   <CachedAttributes Attribute="1076" />
			   <CachedAttributes Attribute="1T23" />
			   <ChangeIndicatorAttributeID ID=""/>
			</RowData>
			<CacheDataContexts>
			   <Cube ?/>
				<Filter ?/>
				<Sort ?/>
				<CachedAttributes Attribute="Dimension1.Attribute1" />
				<CachedAttributes Attribute="Dimension2.Attribute1" />
			 </CacheDataContexts>
	 */
	public class Version10To11MetadataConverter : CodeBasedMetadataConverter
	{
		#region Constructors
        
		public Version10To11MetadataConverter()
			: base("10", "11")
		{
		}
        
		#endregion
        
		#region Methods
        
		/// <summary>
		/// Runs the steps in this order. The AttributeIDs elements of every CacheDataContexts,
		/// the worksheets' included, are renamed after the worksheets and grids get their RowData.
		/// </summary>
		public override bool ConvertMetadata()
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(FromDoc);
            
			ConvertWorksheetElements(doc);
			ConvertDEGElements(doc);
			ConvertCacheDataContextsElements(doc);
			RemoveCachedAttributeIDsElements(doc);
            
			ToDoc = WriteConvertedDoc(doc);
			return (ToDoc != null);
		}
        
		/// <summary>
		/// Moves the worksheet's CachedAttributes elements into a new RowData first child, adds an
		/// empty ChangeIndicatorAttributeID, and keeps CacheDataContexts for the step that converts it.
		/// </summary>
		private void ConvertWorksheetElements(XmlDocument doc)
		{
			XmlNodeList worksheetNodes = doc.SelectNodes("//Worksheet");
			foreach (XmlNode worksheetNode in worksheetNodes)
			{
				XmlElement newChild = doc.CreateElement("RowData");
				XmlNodeList cachedAttrElements = worksheetNode.SelectNodes(
					"CachedAttributes");
				foreach (XmlNode cachedAttrElement in cachedAttrElements.Cast<XmlNode>().ToArray())
				{
					// AppendChild moves the node out of the worksheet, so the RemoveChildren call
					// after this loop deletes only what is left over.
					newChild.AppendChild(cachedAttrElement);
				}
				XmlElement ciaIdElement =
					doc.CreateElement("ChangeIndicatorAttributeID");
				newChild.AppendChild(ciaIdElement);
                
				UIMetadataUtil.RemoveChildren(
					worksheetNode, "CachedAttributes");
				worksheetNode.PrependChild(newChild);
			}
		}
        
		/// <summary>
		/// Same as the worksheet step, except that CachedRowAttributes elements are renamed to
		/// CachedAttributes, keeping their attributes and children.
		/// </summary>
		private void ConvertDEGElements(XmlDocument doc)
		{
			XmlNodeList degNodes = doc.SelectNodes("//DataEntryGrid");
			foreach (XmlNode degNode in degNodes)
			{
				XmlElement newChild = doc.CreateElement("RowData");
				XmlNodeList cachedRowAttrElements =
					degNode.SelectNodes("CachedRowAttributes");
				foreach (XmlNode cachedRowAttrElement in cachedRowAttrElements)
				{
					XmlElement cachedAttributes = doc.CreateElement(
						"CachedAttributes");
					CloneElement(cachedRowAttrElement, cachedAttributes);
					newChild.AppendChild(cachedAttributes);
				}
				XmlElement ciaIdElement =
					doc.CreateElement("ChangeIndicatorAttributeID");
				newChild.AppendChild(ciaIdElement);
                
				UIMetadataUtil.RemoveChildren(
					degNode, "CachedRowAttributes");
				degNode.PrependChild(newChild);
			}
		}
        
		/// <summary>
		/// Renames each AttributeIDs child to CachedAttributes. The new elements are appended, so
		/// they end up after Cube, Filter and Sort.
		/// </summary>
		private void ConvertCacheDataContextsElements(XmlDocument doc)
		{
			XmlNodeList cdcNodes = doc.SelectNodes("//CacheDataContexts");
			foreach (XmlNode cdcNode in cdcNodes)
			{
				XmlNodeList attrIdsElements = cdcNode.SelectNodes("AttributeIDs");
				foreach (XmlNode attrIdsElement in attrIdsElements)
				{
					XmlElement newChild = doc.CreateElement("CachedAttributes");
					CloneElement(attrIdsElement, newChild);
					cdcNode.AppendChild(newChild);
				}
				UIMetadataUtil.RemoveChildren(cdcNode, "AttributeIDs");
			}
		}
        
		private void RemoveCachedAttributeIDsElements(XmlDocument doc)
		{
			XmlNodeList ciaNodes = doc.SelectNodes("//CachedAttributeIDs");
			foreach (XmlNode ciaNode in ciaNodes.Cast<XmlNode>().ToArray())
			{
				XmlNode parentNode = ciaNode.ParentNode;
				parentNode.RemoveChild(ciaNode);
			}
		}
        
		/// <summary>
		/// Copies the attributes by local name, dropping any prefix. Children are moved, not
		/// copied, so the source is left empty.
		/// </summary>
		private static void CloneElement(XmlNode node, XmlElement element)
		{
			XmlAttributeCollection attributes = node.Attributes;
			for (int a = 0; a < attributes.Count; a++)
			{
				XmlAttribute attribute = attributes[a];
				element.SetAttribute(attribute.LocalName, attribute.Value);
			}
			XmlNodeList childNodes = node.ChildNodes;
			// Moving a child changes the live ChildNodes list, so the first child is moved until
			// none are left on the source.
			while (childNodes.Count > 0)
			{
				element.AppendChild(childNodes[0]);
			}
		}
        
		#endregion
	}
}
