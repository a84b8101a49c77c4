/*
 * Reads the optional Compatibility element of a workbook definition cache's XML and reports which
 * tracked features, cache types and component methods the workbook records. All parsing happens
 * once, in the constructor. A missing element, a self-closing element, or an exception while
 * reading leaves the affected state at its default of null lists and false flags, and construction
 * does not fail. CheckTrackedFeaturesCompatibility throws IncompatibleWorkbookMetadataException
 * when the workbook lists any tracked feature text that is not blank. The two static getters pack
 * the client's own PostNorthStar cache types and methods as comma-separated text, or return null
 * when there are none.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.compdef.cache;

namespace oracle.adf.client.windows.excel.common.compdef.compatibility
{
    /// <summary>
    /// Holds workbook compatibility metadata read from the workbook definition cache.
    /// </summary>
    internal sealed class WorkbookFeatures
    {
        private const string TrackedFeaturesElem = "TrackedFeaturesInUse";

        private const string CacheTypesChildElem = "RegisteredCompDefCacheTypes";

        private const string MethodsChildElem = "RegisteredComponentMethods";

        internal WorkbookFeatures(WorkbookDefCache workbookDefCache)
        {
            InitializeFromDefCache(workbookDefCache);
        }

        /// <summary>
        /// Returns false when no list was read, so a workbook without the element registers
        /// nothing. Otherwise the test is an exact List.Contains match on the string.
        /// </summary>
        internal bool IsRegisteredCompDefCacheType(string compDefCacheType)
        {
            return HasRegisteredCompDefCacheTypes
                   && RegisteredCompDefCacheTypes.Contains(compDefCacheType);
        }

        internal bool IsRegisteredComponentMethod(string method)
        {
            return HasRegisteredComponentMethods
                   && RegisteredComponentMethods.Contains(method);
        }

        /// <summary>
        /// Any tracked feature text that is not whitespace counts as incompatible, and the whole
        /// raw text is placed in the message.
        /// </summary>
        internal void CheckTrackedFeaturesCompatibility()
        {
            if (!HasUnknownTrackedFeatures())
            {
                return;
            }
            throw new IncompatibleWorkbookMetadataException(
                "Found the following incompatible feature(s) in the workbook metadata: {0}",
                RawTrackedFeatures);
        }

        /// <summary>
        /// Returns null, not an empty packed string, when the count is zero or less.
        /// </summary>
        internal static string GetClientCompDefCacheTypes()
        {
            if (CompDefCacheType.PostNorthStarTypesCount <= 0)
            {
                return null;
            }
            return new CommaSepStringList(CompDefCacheType.PostNorthStarTypes).PackedString;
        }

        internal static string GetClientComponentMethods()
        {
            if (TableAction.PostNorthStarMethodsCount <= 0)
            {
                return null;
            }
            return new CommaSepStringList(TableAction.PostNorthStarMethods).PackedString;
        }

        private List<string> RegisteredCompDefCacheTypes { get; set; }

        private List<string> RegisteredComponentMethods { get; set; }

        /// <summary>
        /// A null cache is accepted and logged. The instance then keeps its defaults: no tracked
        /// features and null lists.
        /// </summary>
        private void InitializeFromDefCache(WorkbookDefCache workbookDefCache)
        {
            if (workbookDefCache == null)
            {
                Logger.CommonLogger.LogVerbose(
                    "workbook def cache is null, created default instance of WorkbookFeatures");
                return;
            }
            try
            {
                XmlElement compatibilityElem = FindChildElement(workbookDefCache.GetXml(), "Compatibility");
                if (compatibilityElem == null)
                {
                    return;
                }

                // A tracked-features element that is missing or self-closing only skips this step;
                // the two registered lists are still read.
                InitializeTrackedFeatures(compatibilityElem);

                RegisteredCompDefCacheTypes = CreateListFromChildElement(compatibilityElem, CacheTypesChildElem);
                RegisteredComponentMethods = CreateListFromChildElement(compatibilityElem, MethodsChildElem);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. Anything assigned before the failure is
                // kept, and the rest stays at its default.
                Logger.CommonLogger.LogVerbose(ex, "Unexpected exception while processing Workbook def XML");
            }
        }

        private void InitializeTrackedFeatures(XmlElement parent)
        {
            XmlElement trackedFeaturesElem = FindChildElement(parent, TrackedFeaturesElem);
            if (trackedFeaturesElem == null)
            {
                return;
            }
            // InnerText joins all descendant text, and the value is kept verbatim so the error
            // message can quote it.
            RawTrackedFeatures = trackedFeaturesElem.InnerText;
            Logger.CommonLogger.LogVerbose("tracked features: {0}", RawTrackedFeatures);
            // Text that is only whitespace counts as having no tracked features.
            HasTrackedFeatures = !String.IsNullOrWhiteSpace(RawTrackedFeatures);
        }

        private string RawTrackedFeatures { get; set; }

        private static List<string> CreateListFromChildElement(XmlElement parent, string childElemName)
        {
            Logger.CommonLogger.LogVerbose("creating list from element: {0}", childElemName);
            
            XmlElement childElem = FindChildElement(parent, childElemName);
            if (childElem == null)
            {
                return null;
            }
            return CreateList(childElem.InnerText);
        }

        private static List<string> CreateList(string packedListItems)
        {
            List<string> answer = new CommaSepStringList(packedListItems);
            Logger.CommonLogger.LogVerbose(
                "list created from packed string: {0} count of items: {1}", packedListItems, answer.Count);
            
            // An empty packed list becomes null, which the Has... properties and the Contains
            // checks treat as unregistered.
            return (answer.Count > 0) ? answer : null;
        }

        private static XmlElement FindChildElement(XmlNode parent, string childName)
        {
            // The "./" XPath selects only a direct child with this name, not a deeper descendant.
            // When there are several, the first match is used.
            XmlNode child = parent.SelectSingleNode("./" + childName);
            if (child == null)
            {
                Logger.CommonLogger.LogVerbose(
                    "did not locate child element: {0} in parent: {1}",childName, parent.LocalName);
                return null;
            }

            if (child.NodeType != XmlNodeType.Element)
            {
                Logger.CommonLogger.LogVerbose(
                    "found child node: {0} in parent: {1} with unexpected type: {2}",
                        childName, parent.LocalName, child.NodeType);
                return null;
            }

            XmlElement childElm = child as XmlElement;
            // IsEmpty is true only for a self-closing element such as <X/>, and such an element is
            // treated as absent. An element written as <X></X> passes through with empty text.
            if (childElm.IsEmpty)
            {
                return null;
            }
            return childElm;
        }

        private bool HasTrackedFeatures { get; set; }

        private bool HasRegisteredCompDefCacheTypes
        {
            get { return (RegisteredCompDefCacheTypes != null) && (RegisteredCompDefCacheTypes.Count > 0); }
        }

        private bool HasRegisteredComponentMethods
        {
            get { return (RegisteredComponentMethods != null) && (RegisteredComponentMethods.Count > 0);  }
        }

        /// <summary>
        /// Returns true whenever the workbook registered at least one component method. No
        /// comparison against the client's own methods is made here.
        /// </summary>
        internal bool HasUnknownComponentMethods()
        {
            return HasRegisteredComponentMethods;
        }

        /// <summary>
        /// Returns true for any tracked feature text that is not blank, as set by
        /// InitializeTrackedFeatures.
        /// </summary>
        internal bool HasUnknownTrackedFeatures()
        {
            return HasTrackedFeatures;
        }
    }
}
