using System;
using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.common_internal.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>Provides access to metadata stored for <code>ColumnDef</code> components.</summary>
    /// <see cref="BaseTableDefCache"/>
    [SupportsConfigValidation]
    [System.ComponentModel.DisplayName("Column")]
    public class ColumnDefCache
    {
        /// <summary>Name given in all error messages for error reports relating to this type.</summary>
        internal const string ColumnDefPropertyName = "ColumnDef";

        /// <summary>XML metadata used to create column binding.</summary>
        private Column m_ColumnDef;

        /// <summary>Table defn cache to which this column defn belongs.</summary>
        private BaseTableDefCache m_baseTableDefCache;

        /// <summary>0-based pos</summary>
        private int m_columnIndex;

        /// <summary>Creates a new BADF region cache to manage BADF region meta-data stored in workbook.</summary>
        /// <param name="columnDef">current defn for column</param>
        /// <param name="columnIndex">0-based index for column in source table dataset (does not include read-only 'label' or 'author' columns)</param>
        /// <param name="parentDefCache">table defn cache to which column defn belongs</param>
        public ColumnDefCache(Column columnDef, int columnIndex, BaseTableDefCache parentDefCache)
        {
            // Only references are kept; the origin is read through the parent each time, so it
            // reflects the current storage.
            m_ColumnDef = columnDef;
            // The index picks the storage slot: 0 is the table origin, i of 1 or more is storage
            // offset i plus 2.
            m_columnIndex = columnIndex;
            m_baseTableDefCache = parentDefCache;
        }

        #region Data Accessors

        /// <summary>The <code>ColumnDef</code> structure containing metadata about the database expression being represented and controlling its appearance and behavior.</summary>
        /// <see cref="ColumnDef"/>
        [NoValidationRules("see xml.Column")]
        public Column ColumnDef { get { return m_ColumnDef; } }

        /// <summary>0-based pos</summary>
        public int Index { get { return m_columnIndex; } }

        /// <summary>Raw address of cell where origin of column is to be stored.</summary>
        /// <value>raw origin address as specified by the metadata</value>
        public virtual string OriginAddress
        {
            // Delegates to the parent, which throws for indexes outside 0 to 16380.
            get { return m_baseTableDefCache.GetColumnOriginAddress(m_columnIndex);} 
            set { m_baseTableDefCache.SetColumnOriginAddress(m_columnIndex, value); }
        }

        /// <summary>Cell where origin of column is located.</summary>
        /// <value>origin of cell range composing this column</value>
        public virtual ExcelRange Origin
        {
            // A null result marks a virtual column, which callers skip.
            get { return m_baseTableDefCache.GetColumnOrigin(m_columnIndex); }
        }
        #endregion
    }
}
