using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.om.api;
using System;
using System.Collections.Generic;
using System.Xml;


namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>
    /// Handles all processing logic and data associated with loading, storing and persisting WorkbookDef objects.
    /// </summary>
    /// <seealso cref="oracle.adf.client.windows.excel.common.compdef.cache.CompDefCache" />
    public sealed class WorkbookDefCache : CompDefCache
    {
        /// <summary>
        /// Maps each worksheet to its cache for lookup; the list below keeps insertion order for
        /// the hash.
        /// </summary>
        private Dictionary<ExcelWorksheet, WorksheetDefCache> m_mapWorksheetDefCaches =
            new Dictionary<ExcelWorksheet, WorksheetDefCache>();

        /// <summary>
        /// The order here feeds GetHashCodeforMetadata, so reordering changes the computed hash.
        /// </summary>
        private List<WorksheetDefCache> m_orderedWorksheetDefCacheList = new List<WorksheetDefCache>();

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkbookDefCache" /> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        public WorkbookDefCache(CompDefCacheManager manager) : base(manager) {}

        /// <summary>
        /// The type of the associated component as a string key for dictionary handling.
        /// </summary>
        /// <value>
        /// The type of the comp def.
        /// </value>
        internal override string CanonicalCacheType
        {
            get { return "Workbook"; }
        }


        /// <summary>
        /// Gets the type of the comp def.
        /// </summary>
        /// <value>
        /// The type of the comp def.
        /// </value>
        internal override Type CompDefType
        {
            get { return typeof (Workbook); }
        }


        /// <summary>
        /// Gets the workbook component template.
        /// </summary>
        public Workbook WorkbookDef
        {
            get
            {
                return GetLoadedCompDef<Workbook>();
            }
        }


        /// <summary>
        /// Gets the hash code as a string for metadata tamper protection.
        /// </summary>
        public string GetHashCodeforMetadata()
        {
            // The hash is computed over the worksheet caches in the order they were added, not in
            // dictionary order.
            return CompDefTamperCheckHelper.ComputeHashCode(this, m_orderedWorksheetDefCacheList);
        }


        /// <summary>
        /// Gets a new Xml as an Xml element.
        /// </summary>
        internal XmlElement GetXml()
        {
            string xml = Xml;
            XmlDocument doc = new AdfdiXmlDocument();
            // LoadXml throws XmlException if the stored Xml is malformed.
            doc.LoadXml(xml);

            return doc.DocumentElement;
        }

        /// <summary>
        /// Gets the worksheet definition cache corresponding to a worksheet in this workbook.
        /// </summary>
        /// <param name="excelWorksheet">The worksheet.</param>
        public WorksheetDefCache GetWorksheetDefCache(ExcelWorksheet excelWorksheet)
        {
            WorksheetDefCache worksheetDefCache;
            if (m_mapWorksheetDefCaches.TryGetValue(excelWorksheet, out worksheetDefCache))
            {
                return worksheetDefCache;
            }
            return null;
        }

        /// <summary>
        /// All the valid worksheets in this workbook.
        /// </summary>
        public IEnumerable<WorksheetDefCache> ValidWorksheets
        {
            get
            {
                return (System.Linq.Enumerable.Where(m_mapWorksheetDefCaches.Values, (defCache) => defCache.IsValid));
            }
        }

        /// <summary>
        /// Tells the workbook about a worksheet that it contains.
        /// </summary>
        /// <param name="excelWorksheet">The worksheet.</param>
        /// <param name="worksheetDefCache">The worksheet definition cache.</param>
        internal void AddWorksheet(ExcelWorksheet excelWorksheet, WorksheetDefCache worksheetDefCache)
        {
            // The indexer replaces an existing entry for the same worksheet, but the list below
            // still appends, so adding a sheet twice leaves a duplicate in the ordered list.
            m_mapWorksheetDefCaches[excelWorksheet] = worksheetDefCache;
            m_orderedWorksheetDefCacheList.Add(worksheetDefCache);
        }

        /// <summary>
        /// Releases all the loaded worksheets.
        /// </summary>
        internal void ReleaseLoadedWorksheets()
        {
            m_mapWorksheetDefCaches.Clear();
            m_orderedWorksheetDefCacheList.Clear();
        }

        /// <summary>
        /// Releases the specified worksheet definition cache.
        /// </summary>
        /// <param name="worksheetDefCache">The worksheet definition cache.</param>
        internal void ReleaseWorksheet(WorksheetDefCache worksheetDefCache)
        {
            // Removed from the ordered list unconditionally, but from the map only while valid,
            // since the Worksheet key may not resolve for an invalid cache.
            m_orderedWorksheetDefCacheList.Remove(worksheetDefCache);

            if (worksheetDefCache.IsValid)
            {
                m_mapWorksheetDefCaches.Remove(worksheetDefCache.Worksheet);
            }
        }


        /// <summary>
        /// Adds the provided definition to the storage and sets the origin reference.
        /// </summary>
        /// <param name="workbookDef">The workbook definition.</param>
        internal void AddToStorage(Workbook workbookDef)
        {
            Logger.CommonLogger.LogVerbose("entry");

            AddToStorage();

            SerializeCompDef(workbookDef);
            // A workbook definition has no anchor cell, so its origin address is set to null.
            SetOriginAddress(null);

            Logger.CommonLogger.LogVerbose("exit");
        }


        /// <summary>
        /// Prepares the cache for serialization.
        /// </summary>
        protected override void PrepareToSerialize()
        {
            base.PrepareToSerialize();
        }
    }
}
