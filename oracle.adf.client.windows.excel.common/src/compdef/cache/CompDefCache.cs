using System;
using oracle.adf.client.windows.excel.common.compdef.compatibility;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.om.api;
using ExcelRange = oracle.adf.client.windows.excel.om.api.ExcelRange;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>This class designs object handlers to implement access to metadata for a piece of UI like a
    /// BADF region or cell component.</summary>
    /// <remarks>UICompDefCache implementations provide an abstraction on top of raw cell metadata for interacting with
    /// BADF regions and ADF cell components in spreadsheets.
    /// Each abstract sub-class corresponds to a different well-defined badf or cell with type-specific
    /// constructs.  A cache entry exists for each instance of a defn, such as a single button, list, etc.
    /// Cache entries include:<br/>
    /// + XML "blob" that describes the defn (type-specific)<br/>
    /// + a reference cell to the root cell the defn anchors to.<br/>
    /// + defn type identifier (ie: LIST, TABLE, etc..)<br/>
    /// + any cached information (ie: cached enum) that the defn needs for proper behavior
    /// Most of this data is exported to the developer via the "DefnElements" add-m import/export feature.</remarks>
    public abstract class CompDefCache
    {
        #region Private Fields

        /// <summary>Maximum number of characters allowed per cell in XML storage. (Semi-arbitrarily set to 32k.)</summary>
        private const int MaxCharsPerCell = 32766;

        /// <summary>1-based storage column position for cache type.</summary>
        private const int CacheTypeColumnIndex = 1;

        /// <summary>1-based storage column position for origin.</summary>
        private const int OriginColumnIndex = CacheTypeColumnIndex + 1;

        /// <summary>1-based storage column position for XML.</summary>
        private const int XmlColumnIndex = OriginColumnIndex + 1;

        /// <summary>Number of storage columns currently used by OM. (Reserves storage in bursts to minimizing overlapping storage regions.)</summary>
        internal const int MaxColumns = XmlColumnIndex;

        /// <summary>Lazy-instantiated copy of everything that defines a defn.</summary>
        private CompDef m_compDef;

        #endregion

        #region Constructor

        /// <summary>Creates a new defn cache with the designated owner.</summary>
        /// <param name="manager">defn cache manager</param>
        protected CompDefCache(CompDefCacheManager manager)
        {
            // The manager is fixed at construction and used to reserve, register and deregister
            // catalog rows.
            DefCacheManager = manager;
        }
        #endregion Constructor

        #region Definition of 'Valid Defn Footprint'

        /// <summary>Ascertains whether this defn has unambiguous, up-to-date information stored
        /// in its underlying cells.</summary>
        /// <returns><code>true</code> if defn region 'footprint' is valid</returns>
        /// <remarks>This is a debugging aide only. Tests if the underlying cells actually contain
        /// recognizable components by determining whether a value we would expect to be there is not</remarks>
        [SupportsConfigValidation(false)]
        [ValidationComment("utility property only referenced by DT")]
        public bool IsValid
        {
            get
            {
                try
                {
                    // Valid when a storage row exists and the origin cell does not hold the #REF!
                    // error; any exception reads as invalid.
                    return ((StorageRow != null) && (!OriginCell.IsRefError()));
                }
                catch
                {
                    return false;
                }
            }
        }

        #endregion

        #region Actions and EnvironmentServices

        /// <summary>Destroys all defn content associated with this region and removes it from the
        /// worksheet's defn cache.</summary>
        public void Delete()
        {
            Logger.CommonLogger.LogVerbose("entry");

            // Deregistered first so the manager drops the entry before its rows go away.
            DefCacheManager.DeregisterExistingDefCache(this);

            // if this component outgrew its storage cell, clear its XML overflow storage
            ExcelRange reservedXmlLocation = XmlCell.GetCellRangeReference();
            // Overflow XML rows are deleted before the storage row, while the XML cell still holds
            // the reference to them.
            if (reservedXmlLocation != null)
                reservedXmlLocation.DeleteCellRow();

            // now yank the cache-specific data for this component
            StorageRow.DeleteCellRow();
            // Cleared so later accesses through StorageRow fail instead of touching a deleted row.
            StorageRow = null;

            Logger.CommonLogger.LogVerbose("exit");
        }

        #endregion Actions and EnvironmentServices

        #region Utility Methods

        /// <summary>Stores the raw origin address of a <code>CompDef</code> in this cache.</summary>
        /// <param name="value">raw address of new origin cell</param>
        protected void SetOriginAddress(string value) { OriginCell.SetCellRangeReference(value); }

        /// <summary>Serializes the underlying <code>CompDef</code> object in this cache to the backing cache cell storage.</summary>
        public void SerializeCompDef()
        {
            // Writes whatever is cached in memory; the stored XML is only changed by this call.
            SetMetadataXml(XmlHelper.SerializeXmlFragment(m_compDef));
        }

        /// <summary>Serializes the supplied <code>CompDef</code> object to this cache's underlying cells and updates the
        ///  in-memory cache.</summary>
        /// <param name="compDef">defn to serialize to cache</param>
        public void SerializeCompDef(CompDef compDef)
        {
            m_compDef = compDef;
            // Pre-serialization hooks run after the new definition is cached and before it is
            // written.
            PrepareToSerialize();
            SerializeCompDef();
        }

        #endregion

        #region Reading and Writing Cache Data

        /// <summary>Reads defn type string in the supplied row of a metadata catalog.</summary>
        /// <param name="storageRow">a single row in a metadata catalog</param>
        /// <returns>defn type (or null if none found in catalog row)</returns>
        /// <remarks>This only works for cell defns.</remarks>
        internal static string ReadCacheTypeFromStorage(ExcelRange storageRow)
        {
            object stringValue = GetCacheTypeCell(storageRow).Value2;
            // An empty cell gives null, not an empty string.
            return (stringValue == null) ? null : stringValue.ToString();
        }

        /// <summary>Retrieves the raw address of this defn's origin as stored in the catalog.</summary>
        /// <returns>raw origin address for defn represented by this cache (as stored in catalog)</returns>
        internal string GetOriginAddress()
        {
            return OriginCell.GetCellRangeReferenceFormula();
        }

        /// <summary>Reads XML which serialized defines this defn from the catalog.</summary>
        /// <value>serialized form of this defn as <code>CompDef</code></value>
        internal string Xml
        {
            get
            {
                string metaData = GetMetadataXml();
                // Missing metadata reads as an empty string, never null.
                return (metaData == null) ? String.Empty : metaData;
            }
        }

        /// <summary>Storage row where this defn's metadata can be stored and read from.</summary>
        protected ExcelRange StorageRow { get; private set; }

        /// <summary>Sets the storage row where this defn's metadata can be stored and read from.</summary>
        /// <param name="storageRow">storage row from current metadata catalog</param>
        internal void AssignStorageRow(ExcelRange storageRow) { StorageRow = storageRow; }

        /// <summary>Gets the cell in this defn's catalog row where this defn's type is stored.</summary>
        /// <param name="storageRow">storage row from metadata catalog</param>
        /// <returns>metadata cell in storage row from catalog where defn type is stored</returns>
        private static ExcelRange GetCacheTypeCell(ExcelRange storageRow)
        {
            // Constants are 1-based while the row indexer is 0-based, hence the minus one; the
            // type is at offset 0.
            return storageRow[0, CacheTypeColumnIndex - 1];
        }

        /// <summary>Gets the cell in this defn's catalog row where the top-left origin of this defn is stored.</summary>
        /// <returns>metadata cell in storage row from metadata catalog where the defn's top-left origin is stored</returns>
        protected ExcelRange OriginCell
        {
            get
            {
                // The origin is at offset 1, between the type and XML cells.
                return StorageRow[0, OriginColumnIndex - 1];
            }
        }

        private ExcelRange XmlCell
        {
            get
            {
                // The XML is at offset 2; this cell holds either inline XML or a reference to an
                // overflow row.
                return StorageRow[0, XmlColumnIndex - 1];
            }
        }
        #endregion Utility Methods

        #region Deserialization of CompDefs

        /// <summary>Deserializes this cache's <code>CompDef</code> object to a new typed instance of the specified type (for caches of a single metadata type)</summary>
        /// <param name="type"><code>CompDef</code> type being deserialized</param>
        /// <returns><code>CompDef</code> object of the specified type resolved from metadata</returns>
        /// <exception cref="CompDefDeserializationException">if problem is deserializing XML to the specified cell def's type</exception>
        internal CompDef DeserializeCompDef(Type type)
        {
            try
            {
                // Keeps the result in memory so later reads skip parsing until ReloadCompDef.
                m_compDef = (CompDef)XmlHelper.DeserializeXmlFragment(GetMetadataXml(), type);
                m_compDef.Normalize();
                return m_compDef;
            }
            catch (System.InvalidOperationException ex)
            {
                // if we can, go with the inner exceptions info since it is more informative
                Exception rootCause = (ex.InnerException != null) ? ex.InnerException : ex;
                // Only InvalidOperationException is wrapped; other failures propagate unchanged.
                throw new CompDefDeserializationException(ex, "Exception while deserializing object of type: {0} - {1} {2}",
                                                           type.Name, rootCause.GetType().Name, rootCause.Message );
            }
        }

        /// <summary>Returns this cache's <code>CompDef</code> object if one exists or computes it from the associated metadata.</summary>
        /// <typeparam name="T"><code>CompDef</code> type associated with this metadata cache</typeparam>
        /// <returns>typed <code>CompDef</code> object either as computed by last call or as resolved from metadata</returns>
        /// <exception cref="m:CompDefDeserializationException">if problem is deserializing XML to the specified typed copmonent def</exception>
        protected T GetLoadedCompDef<T>() where T : CompDef
        {
            // Only the first call parses; later calls return the cached object even if the cells
            // change.
            if (m_compDef == null)
                m_compDef = DeserializeCompDef(typeof(T));

            // The cast throws if a different CompDef type was cached earlier.
            return (T)m_compDef;
        }

        /// <summary>Returns this cache's <code>CompDef</code> object if one exists or computes it from the associated metadata.</summary>
        /// <returns>defn as computed by last call or as resolved from metadata</returns>
        /// <exception cref="m:CompDefDeserializationException">if problem is deserializing XML to the specified cell def's type</exception>
        public CompDef GetLoadedCompDef()
        {
            if (m_compDef == null)
                m_compDef = DeserializeCompDef(CompDefType);

            return m_compDef;
        }

        /// <summary>Reads this defn in as its type from its underlying metadata cell.</summary>
        public void ReloadCompDef()
        {
            // Forces a fresh read from the cells and replaces the in-memory copy.
            m_compDef = DeserializeCompDef(CompDefType);
        }
        #endregion

        #region Metadata row support

        /// <summary>Creates a new overflow row at the bottom on the metadata area to store overflow metadata for the current cache</summary>
        /// <param name="parentXmlCell">XML storage cell that is to reference the new overflow row</param>
        /// <returns>XmlComponentRow representing the new overflow row</returns>
        private ExcelRange CreateComponentXmlRow(ExcelRange parentXmlCell)
        {
            var overflowDefCache = new OverflowDefCache(DefCacheManager);
            // The overflow entry gets its own reserved catalog row, and its XML cell becomes the
            // first overflow chunk.
            overflowDefCache.AddToStorage();

            // overflow space is same as defn space until 'next forward' logic is determined (may just be this)
            ExcelRange overflowStorageRow = overflowDefCache.XmlCell;
            // The inline value is cleared before the reference is stored, so GetMetadataXml
            // follows the reference and does not read stale inline text.
            parentXmlCell.Value2 = null;
            parentXmlCell.SetCellRangeReference(overflowStorageRow);

            return overflowStorageRow;
        }

        /// <summary>Writes the supplied serialized XMl to the worksheet.</summary>
        /// <param name="xml">serialized XML</param>
        private void SetMetadataXml(string xml)
        {
            ExcelRange xmlStorageCell = XmlCell;
            ExcelRange metadataRef = xmlStorageCell.GetCellRangeReference();

            // writes the supplied string to metadata in 32k cell sized chunks
            if (xml.Length < MaxCharsPerCell)
            {
                // Existing overflow rows are deleted when the XML shrinks back to inline size.
                if (metadataRef != null)
                    metadataRef.DeleteCellRow();

                xmlStorageCell.Value2 = xml;
                return;
            }

            // An existing overflow row is reused; a new one is created only on the first overflow.
            if (metadataRef == null)
                metadataRef = CreateComponentXmlRow(xmlStorageCell);

            // splits out a string into 32k character overflow cells
            TempExcelUtils.SplitString(xml, metadataRef, MaxCharsPerCell);
        }

        /// <summary>Reads XML which serializes this defn from the catalog.</summary>
        /// <returns>serialized form of this defn as <code>CompDef</code></returns>
        private string GetMetadataXml()
        {
            ExcelRange xmlCell = XmlCell;

            ExcelRange metaData = xmlCell.GetCellRangeReference();
            // A reference in the XML cell means the XML was split and is joined back from the
            // overflow row.
            if (metaData != null)
                return TempExcelUtils.JoinString(metaData);

            // this should be harmless in the case of previously split XML shrinking to inline, but observe carefully since returning a zombie cell can corrupt files
            object metaDataValue = xmlCell.Value2;
            return metaDataValue != null ? metaDataValue.ToString() : string.Empty;
        }

        /// <summary>Reserves space for new cache entry where type and origin may be stored.</summary>
        /// <remarks>This should only be performed once when a new cache ID is created</remarks>
        protected void AddToStorage()
        {
            // Reserves a fresh row each time; calling it again on an existing entry would leave
            // the old row behind.
            StorageRow = DefCacheManager.ReserveNewMetadataRow(CanonicalCacheType);
        }
        #endregion Metadata row support

        #region Component-specific info helpers

        /// <summary>Returns the text name used in the footprint to identify this component
        /// within the catalog.</summary>
        internal abstract string CanonicalCacheType { get; }

        /// <summary>Gets the <code>Type</code> of the underlying <code>CompDef</code> deserialized in this cache.</summary>
        /// <value><code>Type</code> of the underlying <code>CompDef</code> deserializeded in this cache</value>
        internal abstract Type CompDefType { get; }

        #endregion

        #region Object overrides

        public override string ToString()
        {
            // Reads the origin from storage, so this throws when no storage row is assigned.
            return string.Format("CacheType: {0}, OriginAddress: {1}", CanonicalCacheType, GetOriginAddress());
        }

        /// <summary>Performs any pre-serialization setup. Allows caches to move sizing, sorting logic, and similar pre-processing steps to a central location.</summary>
        /// <remarks>Individual <code>CompDefCache</code> implementations can perform scenario-specific setup work such as call <code>Normalize()</code> on <code>CompDef</code>s to resolve inconsistencies or dependencies between <code>CompDef</code> properties before XML serialization occurs.<br/>
        /// This method is called automatically by <code>SerializeCompDef(CompDef)</code> before the <code>CompDef</code> is written to the workbook metadata cache entry.</remarks>
        protected virtual void PrepareToSerialize()
        {
        }
        #endregion

        #region inner

        /// <summary>Returns <code>CompDefCacheManager</code> that owns this cache implementation.</summary>
        /// <value>defn cache manager</value>
        protected CompDefCacheManager DefCacheManager { get; private set; }
        #endregion inner
    }
}
