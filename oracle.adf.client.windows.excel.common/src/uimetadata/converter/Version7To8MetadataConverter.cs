using System.Collections;
using System;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Excel;
using System.Linq;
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
    /// Convert the CellDefinition for version 7 to version 8.
    /// </summary>
    public class Version7To8MetadataConverter : CodeBasedMetadataConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Version7To8MetadataConverter() : base("7", "8")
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


            // Move the CachedAttributeIDs elements previously stored in DEGs before the UIMetadata Client version 0007
            //   were transformed into a CachedRowAttributes element directly under the DEGs in 0008.
            MoveCachedAttributeIDsToWorksheets(fromDocCopy);
            // Worksheets are handled before DEGs, and both have to run before the ClearCachedData
            // removal and the CacheDataContexts move that follow.
            MoveCachedAttributeIDsToDEGs(fromDocCopy);

            ConvertClearCachedDataInDEG(fromDocCopy);

            RemoveAllClearCachedData(fromDocCopy);

            ConvertCacheDataContextMetadata(fromDocCopy);

            MoveCacheDataContextToServerContext(fromDocCopy);

            ToDoc = WriteConvertedDoc(fromDocCopy);
            return (ToDoc != null);
        }

        /// <summary>
        /// Move all the CachedAttributeIDs elements previously stored under the worksheet InputText and OutputText elements 
        /// before the UIMetadata Client version 0007 in a centralized CachedAttributes element in the worksheet root element.
        /// </summary>
        public void MoveCachedAttributeIDsToWorksheets(XmlDocument doc)
        {
            // Picks CellComponent elements whose ElementType is "Worksheet".
            string query = ".//CellComponent[@" + XMLTokens.ATTR_TYPE + "=\"" + XMLTokens.ELEMENT_WORKSHEET + "\"]";

            XmlNodeList worksheetList = doc.SelectNodes(query);
            foreach (XmlNode wsNode in worksheetList)
            {
                XmlAttributeCollection attrColl = wsNode.Attributes;
                if (attrColl[XMLTokens.ATTR_ORIGIN] != null)
                {
                    string worksheetName = UIMetadataUtil.GetWorksheetNameFromOrigin(attrColl[XMLTokens.ATTR_ORIGIN].Value);
                    // A worksheet whose Origin gives no name gets no CachedAttributes.
                    if (worksheetName != string.Empty)
                    {
                        // The Hashtable removes duplicate ids gathered from input and output
                        // cells; its key order decides the order of the output elements, so that
                        // order is not fixed.
                        Hashtable cachedAttrs = new Hashtable();
                        CollectCachedAttributeIDsForWorksheet(doc, cachedAttrs, worksheetName,
                          XMLTokens.ELEMENT_CELLINPUTTEXT, XMLTokens.ELEMENT_CELLINPUTTEXT, XMLTokens.ELEMENT_INPUTTEXT);
                        CollectCachedAttributeIDsForWorksheet(doc, cachedAttrs, worksheetName,
                          XMLTokens.ELEMENT_CELLOUTPUTTEXT, XMLTokens.ELEMENT_CELLOUTPUTTEXT, XMLTokens.ELEMENT_OUTPUTTEXT);
                        AddCachedAttributes(doc, cachedAttrs, wsNode, XMLTokens.ELEMENT_CACHEDATTRIBUTES,
                           XMLTokens.ELEMENT_IDATTRIBUTEID);
                    }
                }
            }
        }

        /// <summary>
        /// Move all the CachedAttributeIDs elements previously stored under the DEG elements 
        /// before the UIMetadata Client version 0007 in a centralized CachedAttributes element in the DEG root element.
        /// </summary>
        public void MoveCachedAttributeIDsToDEGs(XmlDocument doc)
        {
            string query = ".//CellComponent[@" + XMLTokens.ATTR_TYPE + "=\"" + XMLTokens.VALUE_DATAENTRYGRID + "\"]";

            XmlNodeList degList = doc.SelectNodes(query);
            foreach (XmlNode deg in degList)
            {
                Hashtable cachedAttrs = new Hashtable();
                CollectCachedAttributeIDsForDEG(cachedAttrs, deg);
                AddCachedAttributes(doc, cachedAttrs, deg, XMLTokens.ELEMENT_CACHEDROWATTRIBUTES,
                  XMLTokens.ELEMENT_COLUMNS);
            }
        }

        /// <summary>
        /// Convert all ClearCachedData within DEGs before the UIMetadata Client version 0007 in
        /// an ActionOptions method only in DEGs with actions (ie a row method).
        /// </summary>
        /// <param name="doc">The XML document.</param>
        public void ConvertClearCachedDataInDEG(XmlDocument doc)
        {
            string query = ".//CellComponent[@" + XMLTokens.ATTR_TYPE + "=\"" + XMLTokens.VALUE_DATAENTRYGRID + "\"]";

            XmlNodeList degList = doc.SelectNodes(query);
            foreach (XmlNode deg in degList)
            {
                XmlNodeList clearCachedDataList = deg.SelectNodes("descendant::" + XMLTokens.ELEMENT_CLEARCACHEDDATA);
                // Skips only this DEG; any DEG that follows is still converted.
                if (clearCachedDataList.Count == 0)
                {
                    // If the UIMetadata's schema version got to this methnod then the DEG definition should include
                    //   a ClearCachedData element if it uses the DEGControl. Therefore, it is not of the right version
                    //   to convert. It could be an UIMetadata definition left behind when a command button has been
                    //   deleted or it assigned to something else than the DEGControl. Skip it.
                    continue;
                }
                foreach (XmlNode clearCachedData in clearCachedDataList)
                {
                    // The text of the ClearCachedData node is read; only "true" leads to
                    // an Actions entry.
                    if (clearCachedData.InnerText == XMLTokens.VALUE_TRUE)
                    {
                        XmlNode clearCachedDataParent = clearCachedData.ParentNode;
                        XmlNode clearCachedDataGrandParent = clearCachedDataParent.ParentNode;
                        // The grandparent of the node is compared with DoubleClickActionSet, and
                        // the Actions are searched for directly under it.
                        if (clearCachedDataGrandParent.LocalName.Equals(XMLTokens.ELEMENT_ACTIONSET_DBLCLICK))
                        {
                            XmlNodeList actionsList = clearCachedDataGrandParent.SelectNodes(XMLTokens.ELEMENT_ACTIONS);
                            int actionsCount = actionsList.Count;
                            // Only DEGs with an Actions element returned true for ClearCachedData before version 0007. It is not a bug.
                            if (actionsCount > 0)
                            {
                                // Create a new Actions element and add it to the ActionOptions.
                                XmlElement clearActionsNode = doc.CreateElement(XMLTokens.ELEMENT_ACTIONS);
                                XmlAttribute componentId = doc.CreateAttribute(XMLTokens.ATTR_COMPONENT_ID);
                                XmlNode degNode = deg.SelectSingleNode(XMLTokens.ELEMENT_DEG);
                                componentId.Value = UIMetadataUtil.GetDegId(degNode);
                                clearActionsNode.Attributes.Append(componentId);
                                XmlAttribute clearMethod = doc.CreateAttribute(XMLTokens.ATTR_METHOD);
                                clearMethod.Value = XMLTokens.VALUE_CLEARCACHEDROWATTRIBUTES;
                                clearActionsNode.Attributes.Append(clearMethod);
                                XmlAttribute clearType = doc.CreateAttribute(XMLTokens.ATTR_DERIVED_TYPE, XMLTokens.W3_XML_SCHEMA_NAMESPACE);
                                clearType.Value = XMLTokens.VALUE_COMPONENT_ACTION;
                                clearActionsNode.Attributes.Append(clearType);

                                XmlNode firstActions = actionsList[0];
                                // ClearCachedRowAttributes goes before all existing Actions so the
                                // cached rows are cleared before they run.
                                clearCachedDataGrandParent.InsertBefore(clearActionsNode, firstActions);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove all ClearCachedData named element before the UIMetadata Client version 0007 in ActionOptions elements.
        /// </summary>
        /// <param name="doc">The XML document.</param>
        public void RemoveAllClearCachedData(XmlDocument doc)
        {
            XmlNodeList allActionOptionsList = doc.SelectNodes(".//" + XMLTokens.ELEMENT_ACTION_OPTIONS);
            foreach (XmlNode allActionOptionsNode in allActionOptionsList)
            {
                UIMetadataUtil.RemoveChild(allActionOptionsNode, XMLTokens.ELEMENT_CLEARCACHEDDATA);
            }
        }

        /// <summary>
        /// Convert all the AttributeIDs elements to CachedAttributes elements and 
        /// and remove AttributeIDs elements trandformed into a CachedAttribute element in an ExternalContext element
        /// before the UIMetadata Client version 0007.
        /// </summary>
        /// <param name="doc">The XML document.</param>
        public void ConvertCacheDataContextMetadata(XmlDocument doc)
        {
            XmlNodeList changeContextList = doc.SelectNodes(".//" + XMLTokens.ELEMENT_CACHEDATACONTEXTS);
            foreach (XmlNode changeContext in changeContextList)
            {
                Hashtable cachedAttrs = new Hashtable();
                XmlNodeList cachedAttrIds = changeContext.SelectNodes(XMLTokens.ELEMENT_ATTRIBUTEIDS);

                ExtractCachedAtttributeIDs(cachedAttrs, cachedAttrIds);

                UIMetadataUtil.RemoveChildren(changeContext, XMLTokens.ELEMENT_ATTRIBUTEIDS);

                // Each distinct id gets its own CachedAttributes wrapper holding one AttributeID,
                // prepended to the context; the Hashtable decides their order.
                foreach (string attrKey in cachedAttrs.Keys)
                {
                    XmlElement cachedAttributesElement = doc.CreateElement(XMLTokens.ELEMENT_CACHEDATTRIBUTES);

                    XmlElement cachedAttrElement = doc.CreateElement(XMLTokens.ELEMENT_ATTRIBUTEID);
                    XmlAttribute attributeIDAttr = doc.CreateAttribute(XMLTokens.ATTR_ID);
                    attributeIDAttr.Value = attrKey;
                    cachedAttrElement.Attributes.Append(attributeIDAttr);
                    cachedAttributesElement.PrependChild(cachedAttrElement);

                    changeContext.PrependChild(cachedAttributesElement);
                }

            }
        }

        /// <summary>
        /// Move all the CacheDataContexts elements into a newly created ServerContext element under the worksheet root element 
        /// and create an IDAsttributeIDs element from the worksheet IDAttributeID element.
        /// before the UIMetadata Client version 0007.
        /// </summary>
        /// <param name="doc">The XML document.</param>
        public void MoveCacheDataContextToServerContext(XmlDocument doc)
        {
            XmlNodeList wsList = doc.SelectNodes(".//" + XMLTokens.ELEMENT_WORKSHEET);
            foreach (XmlNode wsElement in wsList)
            {

                XmlNodeList eventList = wsElement.SelectNodes(XMLTokens.ELEMENT_EVENTS);
                XmlNodeList menuList = wsElement.SelectNodes(XMLTokens.ELEMENT_MENUITEMS);
                XmlNodeList cacheDataContextList = wsElement.SelectNodes(XMLTokens.ELEMENT_CACHEDATACONTEXTS);
                XmlNode attributeIdsElement = wsElement.SelectSingleNode(XMLTokens.ELEMENT_IDATTRIBUTEID);

                XmlElement serverContextElement = doc.CreateElement(XMLTokens.ELEMENT_SERVERCONTEXT);

                // AppendChild moves each existing node into the new ServerContext, taking it out
                // of the worksheet.
                foreach (XmlNode cacheDataContextElement in cacheDataContextList.Cast<XmlNode>().ToArray())
                {
                    serverContextElement.AppendChild(cacheDataContextElement);
                }
                if (attributeIdsElement != null)
                {
                    serverContextElement.AppendChild(attributeIdsElement);
                }
                // ServerContext goes after the last MenuItems, otherwise after the last Events,
                // otherwise first.
                if (menuList != null && menuList.Count > 0)
                {
                    wsElement.InsertAfter(serverContextElement, menuList[menuList.Count - 1]);
                }
                else if (eventList != null && eventList.Count > 0)
                {
                    wsElement.InsertAfter(serverContextElement, eventList[eventList.Count - 1]);
                }
                else
                {
                    wsElement.PrependChild(serverContextElement);
                }

                // The moved nodes are no longer under the worksheet, so these removals only catch
                // nodes that were not moved.
                UIMetadataUtil.RemoveChildren(wsElement, XMLTokens.ELEMENT_CACHEDATACONTEXTS);
                UIMetadataUtil.RemoveChild(wsElement, XMLTokens.ELEMENT_IDATTRIBUTEID);
            }

        }

        private void CollectCachedAttributeIDsForWorksheet(XmlDocument doc, Hashtable cachedAttrs,
            string worksheetName, string attrValue, string element, string target)
        {
            string query = ".//" + XMLTokens.ELEMENT_CELL_COMPONENT + "[@" + XMLTokens.ATTR_TYPE + "=\"" + attrValue + "\"]";

            XmlNodeList cellComponentList = doc.SelectNodes(query);
            foreach (XmlNode cellComponent in cellComponentList)
            {
                // Ids are only collected for and stripped from cells in this worksheet.
                if (UIMetadataUtil.IsInWorksheet(cellComponent, worksheetName))
                {
                    XmlNodeList cachedAttrIds = cellComponent.SelectNodes("descendant::" + XMLTokens.ELEMENT_CACHEDATTRIBUTEIDS);
                    ExtractCachedAtttributeIDs(cachedAttrs, cachedAttrIds);
                    XmlNode targetParentNode = cellComponent.SelectSingleNode(element);
                    // Assumes each matching cell has the element/target child path; a missing one
                    // makes targetNode null.
                    XmlNode targetNode = targetParentNode.SelectSingleNode(target);
                    UIMetadataUtil.RemoveChildren(targetNode, XMLTokens.ELEMENT_CACHEDATTRIBUTEIDS);
                }
            }
        }

        private void CollectCachedAttributeIDsForDEG(Hashtable cachedAttrs, XmlNode deg)
        {
            XmlNodeList cachedAttrIds = deg.SelectNodes("descendant::" + XMLTokens.ELEMENT_CACHEDATTRIBUTEIDS);
            if (cachedAttrIds.Count == 0)
            {
                return;
            }
            ExtractCachedAtttributeIDs(cachedAttrs, cachedAttrIds);

            // Ids are removed only from the parent of the first match, so matches under other
            // parents stay in place.
            XmlNode colAttributesParent = cachedAttrIds[0].ParentNode;
            UIMetadataUtil.RemoveChildren(colAttributesParent, XMLTokens.ELEMENT_CACHEDATTRIBUTEIDS);
        }

        private void ExtractCachedAtttributeIDs(Hashtable cachedAttrs, XmlNodeList cachedAttrIds)
        {
            if (cachedAttrIds.Count == 0)
            {
                return;
            }
            foreach (XmlNode cachedAttrIdsNode in cachedAttrIds)
            {
                XmlAttributeCollection attrColl = cachedAttrIdsNode.Attributes;
                if (attrColl[XMLTokens.ATTR_ID] != null)
                {
                    string attrId = attrColl[XMLTokens.ATTR_ID].Value;
                    // Keys only; the values stay null.
                    if (!cachedAttrs.Contains(attrId))
                    {
                        cachedAttrs.Add(attrId, null);
                    }
                }
            }
        }

        /// <summary>
        /// Add all the worksheet attributes collected under the CachedAttributeIDs elements before the UIMetadata Client version 0007
        /// into a centralized CachedAttributes element in the worksheet root element.
        /// </summary>
        /// <param name="doc">The XML document.</param>
        /// <param name="cachedAttrs">The hastable of the unique cached attributes collected.</param>
        /// <param name="node">The new node under which the CachedAttributes node should be created.</param>
        /// <param name="element">The name of the new element to create in the DEGS element.</param>
        /// <param name="insertBeforeElement">The name of the element before which the CachedAttributes node should be created.</param>
        private void AddCachedAttributes(XmlDocument doc, Hashtable cachedAttrs, XmlNode node,
           string element, string insertBeforeElement)
        {
            if (cachedAttrs.Count == 0)
            {
                return;
            }
            // Requires at least one insertBeforeElement descendant when ids exist; the new
            // elements go in front of the first one.
            XmlNodeList insertNodeList = node.SelectNodes("descendant::" + insertBeforeElement);
            XmlNode insertNode = insertNodeList[0];
            XmlNode cachedAttributesParent = insertNode.ParentNode;

            foreach (string attrKey in cachedAttrs.Keys)
            {
                XmlElement cachedAttributesElement = doc.CreateElement(element);

                XmlElement cachedAttrElement = doc.CreateElement(XMLTokens.ELEMENT_ATTRIBUTEID);
                XmlAttribute attributeIDAttr = doc.CreateAttribute(XMLTokens.ATTR_ID);
                attributeIDAttr.Value = attrKey;
                cachedAttrElement.Attributes.Append(attributeIDAttr);
                cachedAttributesElement.PrependChild(cachedAttrElement);

                // One wrapper per id, each inserted just before insertNode, so they end up in the
                // Hashtable's key order.
                cachedAttributesParent.InsertBefore(cachedAttributesElement, insertNode);
            }
        }

    }

}
