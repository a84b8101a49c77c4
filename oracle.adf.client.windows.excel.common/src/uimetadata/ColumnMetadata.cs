using System;
using Excel = Microsoft.Office.Interop.Excel;
using xml = oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common_internal.validation.attribute;
using OMU = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.common.uimetadata
{
    /// <summary>
    /// Column-level metadata for an attribute in the accessor portion of a dynamic metadata table.
    /// </summary>
    [SupportsConfigValidation]
    public class ColumnMetadata
    {
        /// <summary>
        /// Cached column xml info.
        /// </summary>
        protected xml.Column m_mdColumn;

        /// <summary>
        /// Cached column info - for HSL address, etc
        /// </summary>
        protected TableMetadataSheetRow m_table;

        /// <summary>
        /// Column index
        /// </summary>
        protected int m_iColumn;

        /// <param name="mdColumn"></param>
        /// <param name="iCol"></param>
        /// <param name="parent"></param>
        public ColumnMetadata(xml.Column mdColumn, int iCol, TableMetadataSheetRow parent)
        {
            // The column holds no address of its own; the origin is resolved through the parent
            // table by index.
            m_mdColumn = mdColumn;
            m_iColumn = iCol;
            m_table = parent;
        }

        /// <summary>
        /// Column xml metadata
        /// </summary>
        [NoValidationRules("see xml.Column")]
        public xml.Column Column
        {
            get
            {
                return m_mdColumn;
            }
        }

        /// <summary>
        /// Column number
        /// </summary>
        public int Id
        {
            get
            {
                return m_iColumn;
            }
        }

        /// <summary>
        /// Gets or sets the origin range address for this column
        /// </summary>
        public virtual string OriginAddress
        {
            get { return m_table.GetColumnOriginAddress(m_iColumn); }
            // Setting the address updates the parent table's storage for this index.
            set { m_table.SetColumnOriginAddress(m_iColumn, value); }
        }

        /// <summary>
        /// Returns the origin range for the column.
        /// </summary>
        public virtual Excel.Range Origin
        {
            get
            {
                // The parent table resolves the range, so its rules on missing or #REF origins
                // apply here too.
                return m_table.GetColumnOrigin(m_iColumn);
            }
        }
    }       // ColumnMetadata
}           // namespace
