#region Imports 
using System; 
using System.Linq;
using System.Xml; 
#endregion
namespace oracle.adf.client.windows.excel.common.uimetadata.converter 
{
    /**
     * Upgrade from v14 to v15.
     * - Upgrade CachedAttributes nodes (with an AttributeID child) to
     *   CachedServerContexts nodes (with a CachedAttributeID child).
     */
    public class Version14To15MetadataConverter : CodeBasedMetadataConverter
    {
        #region Constructors
        public Version14To15MetadataConverter()
            : base("14", "15")
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// New workbooks pass through unchanged. Otherwise it rewrites the CachedAttributes
        /// elements found under Worksheet/ServerContext/CacheDataContexts.
        /// </summary>
        public override bool ConvertMetadata()
        {
            bool isVerbose = oracle.adf.client.windows.common.logging.Logger.CommonLogger.IsVerbose;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(FromDoc);

            if (IsNewWorkbook(doc))
            {
                if (isVerbose)
                {
                    string msg1 = "Version14To15MetadataConverter.ConvertMetadata: called for new workbook, exiting.";
                    oracle.adf.client.windows.common.logging.Logger.CommonLogger.LogVerbose(msg1);
                }
                ToDoc = FromDoc;
                return true;
            }
            if (isVerbose)
            {
                String msg = "Version14To15MetadataConverter.ConvertMetadata: converting ...";
                oracle.adf.client.windows.common.logging.Logger.CommonLogger.LogVerbose(msg);
            }

            ConvertCachedAttributeArrays(doc);

            ToDoc = WriteConvertedDoc(doc);
            return (ToDoc != null);
        }

        /// <summary>
        /// Only the CachedAttributes elements that have an AttributeID child with an ID attribute
        /// are replaced. All others are kept unchanged and logged when verbose.
        /// </summary>
        private static void ConvertCachedAttributeArrays(XmlDocument doc)
        {
            bool isVerbose = oracle.adf.client.windows.common.logging.Logger.CommonLogger.IsVerbose;
            // find all worksheet/server context/cached data context elements
            XmlNodeList cacheDataContextsNodeList = doc.DocumentElement.SelectNodes("//Worksheet/ServerContext/CacheDataContexts");
            
            foreach (XmlNode cacheDataContextNode in cacheDataContextsNodeList)
            {
                // find all cached attributes array elements
                XmlNodeList cachedAttributesNodeList = cacheDataContextNode.SelectNodes("CachedAttributes");
                
                foreach (XmlNode cachedAttributesNode in cachedAttributesNodeList.Cast<XmlNode>().ToArray())
                {
                    // get just the cached attribute ID values (containing the PK attribute ID...)
                    string attrId;
                    XmlNode attrIdNode = GetAttributeIDNode(cachedAttributesNode, out attrId);
					
                    // ReplaceChild is safe inside this loop because it iterates over a
                    // copied snapshot array, not the live node list.
                    if ((attrIdNode != null) && (attrId != null))
                    {
                        // CachedAttribute to CachedServerContext clone node	
                        XmlElement cachedServerContextsNode = CloneCachedAttributeNode(doc, cachedAttributesNode, attrId);
                       
                        // replace current CachedAttribute node 
                        cacheDataContextNode.ReplaceChild(cachedServerContextsNode, cachedAttributesNode);
                        if (isVerbose)
                        {
                            string msg = String.Format("Version14To15MetadataConverter.ConvertCachedAttributeArrays: replaced {0}.{1} node with {2}.{3}, id: '{4}'", "CachedAttributes", "AttributeID", "CachedServerContexts", "CachedAttributeID", attrId);
                            oracle.adf.client.windows.common.logging.Logger.CommonLogger.LogVerbose(msg);
                        }
                    }
                }
            }
        }
 
        /// <summary>
        /// Returns null, and sets attrId to null, when the AttributeID child or its ID attribute is
        /// missing. Callers must check both values.
        /// </summary>
        private static XmlNode GetAttributeIDNode(XmlNode caNode, out string attrId)
        {
            bool isVerbose = oracle.adf.client.windows.common.logging.Logger.CommonLogger.IsVerbose;
            // Get the AttributeID value
            attrId = null;
            XmlNode attrIdNode = caNode.SelectSingleNode("AttributeID");
            if (attrIdNode == null)
            {
                if (isVerbose)
                {
                    string msg = String.Format("Version14To15MetadataConverter.GetAttributeIDNode: skipping {0} node with no {1} child", "CachedAttributes", "AttributeID");
                    oracle.adf.client.windows.common.logging.Logger.CommonLogger.LogVerbose(msg);
                }
                return null;
            }
			
            // An ID attribute with an empty value is still accepted and carried over as an empty
            // ID.
            XmlAttribute attrIdAttr = attrIdNode.Attributes["ID"];
            if (attrIdAttr == null)
            {
                if (isVerbose)
                {
                    string msg = String.Format("Version14To15MetadataConverter.GetAttributeIDNode: skipping {0}.{1} node with no {2} attribute", "CachedAttributes", "AttributeID", "ID");
                    oracle.adf.client.windows.common.logging.Logger.CommonLogger.LogVerbose(msg);
                }
                return null;
            }
            attrId = attrIdAttr.Value;

            return attrIdNode;
        }
 
        /// <summary>
        /// Builds the replacement CachedServerContexts element. It keeps only the ID and the
        /// Annotation attribute, and every other child or attribute of the old element is dropped.
        /// </summary>
        private static XmlElement CloneCachedAttributeNode(XmlDocument doc, XmlNode caNode, string attrId)
        {
            // Create the new CachedServerContext node with a nested CachedAttributeID node
            XmlElement cachedServerContextsNode = doc.CreateElement("CachedServerContexts");
            XmlElement cachedAttrIDNode = doc.CreateElement("CachedAttributeID");
            cachedServerContextsNode.AppendChild(cachedAttrIDNode);

            // set the ID attribute from the AttributeID.ID node (element/attribute) on the CachedAttributeID element
            cachedAttrIDNode.SetAttribute("ID", attrId);

            // Clone the old "CachedAttribute" element's "Annotation" attribute (to provide a hook for being able to add other attributes in the future).
            XmlAttribute annotationAttr = caNode.Attributes["Annotation"];
            if (annotationAttr != null)
            {
                cachedServerContextsNode.SetAttribute("Annotation", annotationAttr.Value);
            }

            return cachedServerContextsNode;
        }
        #endregion
    }
}
