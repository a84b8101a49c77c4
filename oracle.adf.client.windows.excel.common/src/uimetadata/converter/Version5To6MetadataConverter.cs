using System.Collections.Generic;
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
    /// Convert the CellDefinition for version 5 to version 6.
    /// </summary>
    public class Version5To6MetadataConverter : CodeBasedMetadataConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Version5To6MetadataConverter() : base("5", "6")
        {
        }

        /// <summary>
        /// Convert the UI metadata from its previous schema version to its current schema version.
        /// If the content of the UI metadata does not need to be translated to the current schema version, this method 
        /// should return false. The Global MetadataConverterFactory will delete the ADFDIMetadataDefinition on that case.
        /// </summary>
        /// <returns>true if the UI metadata needs to be translated, false otherwise.</returns>
        public override bool ConvertMetadata()
        {
            // FromDoc is parsed into a new document, and every edit below works on that parsed
            // copy.
            XmlDocument fromDocCopy = new XmlDocument();
            fromDocCopy.LoadXml(FromDoc);

            // Each pass is independent and handles one action-set element name. Only the
            // double-click name gets the DEG column checks, so only it can receive row-level sync
            // actions.
            ConvertActionSetMetadata(fromDocCopy, XMLTokens.ELEMENT_ACTIONSET);
            ConvertActionSetMetadata(fromDocCopy, XMLTokens.ELEMENT_ACTIONSET_CLICK);
            ConvertActionSetMetadata(fromDocCopy, XMLTokens.ELEMENT_ACTIONSET_DBLCLICK);
            ConvertActionSetMetadata(fromDocCopy, XMLTokens.ELEMENT_ACTIONSET_SELECT);
            // Success depends only on WriteConvertedDoc returning a non-null result, so this
            // method returns false exactly when that write yields null.
            ToDoc = WriteConvertedDoc(fromDocCopy);
            return (ToDoc != null);
        }

        /// <summary>
        /// Rewrites every element named elementName anywhere in doc, since "//" searches all
        /// descendants from the root. For each action set, it strips the enabled attributes from
        /// Confirm and Dialog and turns the enabled ones into Actions in ActionOptions. It adds
        /// sync actions unless sync was switched off, and finally drops Confirm and Dialog.
        /// </summary>
        public void ConvertActionSetMetadata(XmlDocument doc, string elementName)
        {
            // For any other element name, isInCol stays false below, so sync always goes through
            // the worksheet up-sync and down-sync methods.
            bool isDBLClick = false;
            if (elementName.Equals(XMLTokens.ELEMENT_ACTIONSET_DBLCLICK))
            {
                isDBLClick = true;
            }
            XmlNodeList actionSetList = doc.SelectNodes("//" + elementName);
            foreach (XmlNode actionSet in actionSetList)
            // For each ActionSet
            {
                bool isInCols = false;
                bool isInDEG = false;
                bool isInCol = false;
                bool isReservedDEGCol = false;

                if (isDBLClick)
                {
                    isInCols = UIMetadataUtil.IsInColumns(actionSet);
                    isInDEG = UIMetadataUtil.IsInDEG(actionSet);
                    // Row sync needs both conditions: the action set must sit inside a DEG and
                    // inside its columns.
                    isInCol = isInDEG && isInCols;
                    isReservedDEGCol = UIMetadataUtil.IsReservedDEGColumn(actionSet);
                }

                // These flags are set while the children are walked in document order. Only a
                // Confirm or Dialog that comes before ActionOptions is turned into an action. One
                // that follows it is simply removed at the end.
                bool hasConfirm = false;
                bool hasDialog = false;
                XmlNode confirmNode = null;
                XmlNode dialogNode = null;
                // Insertions go into the ActionOptions element, not into actionSet's own child
                // list, so this sibling walk is not disturbed.
                for (XmlNode child = actionSet.FirstChild; child != null; child = child.NextSibling)
                // For each child element
                {
                    XmlAttributeCollection attrColl = child.Attributes;
                    if (child.LocalName.Equals(XMLTokens.ELEMENT_CONFIRM))
                    // If the child element is the Confirm
                    {
                        // The result is true only for an explicit enabled value equal to
                        // VALUE_TRUE. A missing attribute leaves the confirm unconverted.
                        hasConfirm = RemoveEnabledAttribute(attrColl);
                        confirmNode = child;
                    }
                    else
                        if (child.LocalName.Equals(XMLTokens.ELEMENT_DIALOG))
                        // Else if the child element is the Dialog 
                        {
                            hasDialog = RemoveEnabledAttribute(attrColl);
                            dialogNode = child;
                        }
                        else
                            if (child.LocalName.Equals(XMLTokens.ELEMENT_ACTION_OPTIONS))
                            // Else if the child element is the ActionOptions
                            {
                                  // Unlike enabled, a missing SyncChangesWithModel counts as true.
                                  // Only an explicit false suppresses the sync actions.
                                  bool hasSync = RemoveSyncChangesWithModelAttribute(attrColl);
                                  XmlNodeList actionsNodeList = null;
                                  int numActions = 0;

                                if (hasConfirm)
                                {
                                    // The confirm action goes right after the first direct Actions
                                    // child whose method is up-sync or row up-sync. Otherwise it
                                    // becomes the first child.
                                    XmlNode actionNode = CreateConfirmAction(doc, confirmNode);
                                    actionsNodeList = child.SelectNodes(XMLTokens.ELEMENT_ACTIONS);
                                    bool isInsert = false;
                                    foreach(XmlNode actionsA in actionsNodeList)
                                    {
                                        XmlAttributeCollection actionsAttrColl = actionsA.Attributes;
                                        if (actionsAttrColl[XMLTokens.ATTR_METHOD] != null 
                                            && actionsAttrColl[XMLTokens.ATTR_METHOD].Value.Equals(XMLTokens.VALUE_UPSYNC))
                                        {
                                            child.InsertAfter(actionNode, actionsA);
                                            isInsert = true;
                                            break;
                                        }
                                        else if (actionsAttrColl[XMLTokens.ATTR_METHOD] != null 
                                            && actionsAttrColl[XMLTokens.ATTR_METHOD].Value.Equals(XMLTokens.VALUE_ROWUPSYNC))
                                        {
                                            child.InsertAfter(actionNode, actionsA);
                                            isInsert = true;
                                            break;
                                        }
                                        
                                    }
                                    if(!isInsert)
                                    {
                                        child.PrependChild(actionNode);
                                    }                                    
                                }
                                if (hasDialog)
                                {
                                    // The dialog action goes after the first Actions child that is
                                    // the confirm action or an up-sync or row up-sync. For [Foo],
                                    // confirm gives [Confirm, Foo], then dialog gives [Confirm,
                                    // Dialog, Foo]. For [UpSync, Foo], confirm gives [UpSync,
                                    // Confirm, Foo], then the first match is UpSync, giving
                                    // [UpSync, Dialog, Confirm, Foo].
                                    XmlNode actionNode = CreateDialogAction(doc, dialogNode);
                                    actionsNodeList = child.SelectNodes(XMLTokens.ELEMENT_ACTIONS);
                                    bool isInsert = false;
                                    foreach (XmlNode actionsA in actionsNodeList)
                                    {
                                        XmlAttributeCollection actionsAttrColl = actionsA.Attributes;
                                        if (actionsAttrColl[XMLTokens.ATTR_DERIVED_TYPE] != null  
                                            && actionsAttrColl[XMLTokens.ATTR_DERIVED_TYPE].Value.Equals(
                                            XMLTokens.VALUE_CONFIRM_ACTION))
                                        {
                                            child.InsertAfter(actionNode, actionsA);
                                            isInsert = true;
                                            break;
                                        }
                                        else if (actionsAttrColl[XMLTokens.ATTR_METHOD] != null 
                                            && actionsAttrColl[XMLTokens.ATTR_METHOD].Value.Equals(XMLTokens.VALUE_UPSYNC))
                                        {
                                            child.InsertAfter(actionNode, actionsA);
                                            isInsert = true;
                                            break;
                                        }
                                        else if (actionsAttrColl[XMLTokens.ATTR_METHOD] != null 
                                            && actionsAttrColl[XMLTokens.ATTR_METHOD].Value.Equals(XMLTokens.VALUE_ROWUPSYNC))
                                        {
                                            child.InsertAfter(actionNode, actionsA);
                                            isInsert = true;
                                            break;
                                        }
                                    }
                                    if (!isInsert)
                                    {
                                        child.PrependChild(actionNode);
                                    }   
                                }
                                // The list is selected again so that the count and the first and
                                // last nodes include the confirm and dialog actions just added.
                                // The sync actions then bracket them too.
                                actionsNodeList = child.SelectNodes(XMLTokens.ELEMENT_ACTIONS);
                                numActions = actionsNodeList.Count;
                                
                                
                                // Inside DEG columns, a reserved DEG column gets no sync actions
                                // at all. Action sets outside DEG columns get the worksheet pair.
                                if (hasSync)
                                {
                                    if (isInCol)
                                    {
                                        if (!isReservedDEGCol)
                                        {
                                            // includeEmptyActions is false, so an ActionOptions
                                            // with no Actions children gets no sync actions.
                                            AddDEGRowSyncMethods(doc, actionSet, child, actionsNodeList, numActions, false);
                                        }
                                    }
                                    else
                                    {
                                        AddWorksheetSyncMethods(doc, actionSet, child, actionsNodeList, numActions, false);
                                    }
                                }

                            }

                }
                // Remove unnecessary child elements;
                UIMetadataUtil.RemoveChild(actionSet, XMLTokens.ELEMENT_CONFIRM);
                // Removal runs after the child walk, so the children of Confirm and Dialog have
                // already been cloned into the new Actions elements.
                UIMetadataUtil.RemoveChild(actionSet, XMLTokens.ELEMENT_DIALOG);
            }

        }

        /// <summary>
        /// Returns true only when enabled equals VALUE_TRUE exactly, using an ordinal,
        /// case-sensitive string compare. The attribute is removed whatever its value, and a
        /// missing attribute returns false.
        /// </summary>
        private bool RemoveEnabledAttribute(XmlAttributeCollection attrColl)
        {
            bool enabled = false;
            if (attrColl[XMLTokens.ATTR_ENABLED] != null) // If the attribute exists
            {
                if (attrColl[XMLTokens.ATTR_ENABLED].Value == XMLTokens.VALUE_TRUE)
                {
                    enabled = true;
                }
                attrColl.Remove(attrColl[XMLTokens.ATTR_ENABLED]);   // Remove the attribute
            }
            return enabled;
        }

        /// <summary>
        /// Defaults to true. Only a value equal to VALUE_FALSE returns false, and the attribute is
        /// removed whenever it exists.
        /// </summary>
        private bool RemoveSyncChangesWithModelAttribute(XmlAttributeCollection attrColl)
        {
            bool sync = true;
            if (attrColl[XMLTokens.ATTR_SYNCCHANGESWITHMODEL] != null) // If the attribute exists
            {
                if (attrColl[XMLTokens.ATTR_SYNCCHANGESWITHMODEL].Value == XMLTokens.VALUE_FALSE)
                {
                    sync = false;
                }
                attrColl.Remove(attrColl[XMLTokens.ATTR_SYNCCHANGESWITHMODEL]);   // Remove the attribute
            }
            return sync;
        }

        /// <summary>
        /// Builds a new Actions element typed as the confirm action and fills it with deep clones
        /// of each child of the old Confirm. The old element's own attributes are not carried over.
        /// The nodes come from the same document, so no import is needed.
        /// </summary>
        private XmlElement CreateConfirmAction(XmlDocument doc, XmlNode oldConfirm)
        {
            // Create a new Actions element
            XmlElement confirmActionNode = doc.CreateElement(XMLTokens.ELEMENT_ACTIONS);
            // The derived-type attribute is created in the XML Schema namespace, unlike the plain
            // attributes added elsewhere.
            XmlAttribute confirmType = doc.CreateAttribute(XMLTokens.ATTR_DERIVED_TYPE, XMLTokens.W3_XML_SCHEMA_NAMESPACE);
            confirmType.Value = XMLTokens.VALUE_CONFIRM_ACTION;
            confirmActionNode.Attributes.Append(confirmType);

            // Create the children of the new Actions element
            foreach (XmlNode confirmNode in oldConfirm)
            {

                confirmActionNode.AppendChild(confirmNode.Clone());
            }

            return confirmActionNode;
        }

        /// <summary>
        /// Works like CreateConfirmAction but types the element as a dialog action. It also copies
        /// the target attribute when the old Dialog has one. No other Dialog attributes are copied.
        /// </summary>
        private XmlElement CreateDialogAction(XmlDocument doc, XmlNode oldDialog)
        {
            // Create a new Actions element
            XmlElement dialogActionNode = doc.CreateElement(XMLTokens.ELEMENT_ACTIONS);
            XmlAttribute dialogType = doc.CreateAttribute(XMLTokens.ATTR_DERIVED_TYPE, XMLTokens.W3_XML_SCHEMA_NAMESPACE);
            dialogType.Value = XMLTokens.VALUE_DIALOG_ACTION;
            dialogActionNode.Attributes.Append(dialogType);

            XmlAttributeCollection oldDialogAttrColl = oldDialog.Attributes;

            if (oldDialogAttrColl[XMLTokens.ATTR_TARGET] != null)
            {
                XmlAttribute dialogTarget = doc.CreateAttribute(XMLTokens.ATTR_TARGET);
                dialogTarget.Value = oldDialogAttrColl[XMLTokens.ATTR_TARGET].Value;
                dialogActionNode.Attributes.Append(dialogTarget);
            }

            // Create the children of the new Actions element
            foreach (XmlNode dialogNode in oldDialog)
            {

                dialogActionNode.AppendChild(dialogNode.Clone());
            }

            return dialogActionNode;
        }

        /// <summary>
        /// Wraps the existing Actions with row up-sync and row down-sync component actions that
        /// carry the DEG id. For [A, B], the result is [RowUpSync, A, B, RowDownSync]. With no
        /// Actions and includeEmptyActions true, the result is [RowUpSync, RowDownSync].
        /// </summary>
        private void AddDEGRowSyncMethods(XmlDocument doc, XmlNode actionSet, XmlNode actionOptions, XmlNodeList actionsList, int actionsCount, bool includeEmptyActions)
        {
            // Create a new Actions element (RowUpSync)
            XmlElement upsyncActionsNode = doc.CreateElement(XMLTokens.ELEMENT_ACTIONS);
            XmlAttribute componentId = doc.CreateAttribute(XMLTokens.ATTR_COMPONENT_ID);
            // A separate componentId attribute is created for each element, because one attribute
            // node can belong to only one element.
            componentId.Value = UIMetadataUtil.GetDegId(actionSet);
            upsyncActionsNode.Attributes.Append(componentId);
            XmlAttribute upsyncMethod = doc.CreateAttribute(XMLTokens.ATTR_METHOD);
            upsyncMethod.Value = XMLTokens.VALUE_ROWUPSYNC;
            upsyncActionsNode.Attributes.Append(upsyncMethod);
            XmlAttribute upsyncType = doc.CreateAttribute(XMLTokens.ATTR_DERIVED_TYPE, XMLTokens.W3_XML_SCHEMA_NAMESPACE);
            upsyncType.Value = XMLTokens.VALUE_COMPONENT_ACTION;
            upsyncActionsNode.Attributes.Append(upsyncType);

            // Create a new Actions element (RowDownSync)
            XmlElement downsyncActionsNode = doc.CreateElement(XMLTokens.ELEMENT_ACTIONS);
            componentId = doc.CreateAttribute(XMLTokens.ATTR_COMPONENT_ID);
            componentId.Value = UIMetadataUtil.GetDegId(actionSet);
            downsyncActionsNode.Attributes.Append(componentId);
            XmlAttribute downsyncMethod = doc.CreateAttribute(XMLTokens.ATTR_METHOD);
            downsyncMethod.Value = XMLTokens.VALUE_ROWDOWNSYNC;
            downsyncActionsNode.Attributes.Append(downsyncMethod);
            XmlAttribute downsyncType = doc.CreateAttribute(XMLTokens.ATTR_DERIVED_TYPE, XMLTokens.W3_XML_SCHEMA_NAMESPACE);
            downsyncType.Value = XMLTokens.VALUE_COMPONENT_ACTION;
            downsyncActionsNode.Attributes.Append(downsyncType);


            // actionsList and actionsCount were captured before these inserts, so the first and
            // last references still point at the original outer Actions.
            if (actionsCount > 0)
            {
                XmlNode firstActions = actionsList[0];
                actionOptions.InsertBefore(upsyncActionsNode, firstActions);

                XmlNode lastActions = actionsList[actionsCount - 1];
                actionOptions.InsertAfter(downsyncActionsNode, lastActions);
            }
            else if (includeEmptyActions)
            {
                // Down-sync is prepended first so that the following prepend leaves up-sync ahead
                // of it.
                actionOptions.PrependChild(downsyncActionsNode);
                actionOptions.PrependChild(upsyncActionsNode);
            }
        }

        /// <summary>
        /// Works like AddDEGRowSyncMethods but uses the up-sync and down-sync methods typed as
        /// worksheet methods, with no component id. For [A], the result is [UpSync, A, DownSync].
        /// </summary>
        private void AddWorksheetSyncMethods(XmlDocument doc, XmlNode actionSet, XmlNode actionOptions, XmlNodeList actionsList, int actionsCount, bool includeEmptyActions)
        {
            // Create a new Actions element (UpSync)
            XmlElement upsyncActionsNode = doc.CreateElement(XMLTokens.ELEMENT_ACTIONS);
            XmlAttribute upsyncMethod = doc.CreateAttribute(XMLTokens.ATTR_METHOD);
            upsyncMethod.Value = XMLTokens.VALUE_UPSYNC;
            upsyncActionsNode.Attributes.Append(upsyncMethod);
            XmlAttribute upsyncType = doc.CreateAttribute(XMLTokens.ATTR_DERIVED_TYPE, XMLTokens.W3_XML_SCHEMA_NAMESPACE);
            upsyncType.Value = XMLTokens.VALUE_WORKSHEET_METHOD;
            upsyncActionsNode.Attributes.Append(upsyncType);

            // Create a new Actions element (DownSync)
            XmlElement downsyncActionsNode = doc.CreateElement(XMLTokens.ELEMENT_ACTIONS);
            XmlAttribute downsyncMethod = doc.CreateAttribute(XMLTokens.ATTR_METHOD);
            downsyncMethod.Value = XMLTokens.VALUE_DOWNSYNC;
            downsyncActionsNode.Attributes.Append(downsyncMethod);
            XmlAttribute downsyncType = doc.CreateAttribute(XMLTokens.ATTR_DERIVED_TYPE, XMLTokens.W3_XML_SCHEMA_NAMESPACE);
            downsyncType.Value = XMLTokens.VALUE_WORKSHEET_METHOD;
            downsyncActionsNode.Attributes.Append(downsyncType);

            if (actionsCount > 0)
            {
                XmlNode firstActions = actionsList[0];
                actionOptions.InsertBefore(upsyncActionsNode, firstActions);

                XmlNode lastActions = actionsList[actionsCount - 1];
                actionOptions.InsertAfter(downsyncActionsNode, lastActions);
            }
            else if (includeEmptyActions)
            {
                actionOptions.PrependChild(downsyncActionsNode);
                actionOptions.PrependChild(upsyncActionsNode);
            }
        }
    }
}
