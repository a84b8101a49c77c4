namespace oracle.adf.client.windows.excel.common.uimetadata
{
    using Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Defines workbook-related layout attributes.
    /// </summary>
    /// <remarks>
    /// Each workbook must have only one row, but this row can be inserted anywhere
    /// in the UI metadata worksheet, accessed from the <see cref="oracle.adf.client.windows.excel.common.uimetadata.UIMetadataMgr"/>.
    /// Multiple rows breaks use of the <see cref="Workbook"/> property.
    /// </remarks>
    /// <seealso cref="oracle.adf.client.windows.excel.common.compdef.Workbook"/>
    public sealed class WorkbookMetadata : MetadataSheetRow
    {
        /// <summary>
        /// Workbook layout.
        /// </summary>
        private oracle.adf.client.windows.excel.common.compdef.Workbook m_workbook;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkbookMetadata"/> class.
        /// </summary>
        /// <param name="mdRow">the row to use as a model</param>
        public WorkbookMetadata(MetadataSheetRow mdRow) : base(mdRow)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkbookMetadata"/> class.
        /// </summary>
        /// <param name="mdRow">the row to use as a model</param>
        public WorkbookMetadata(Range mdRow) : base(mdRow)
        {
        }

        /// <summary>
        /// Description for Workbook
        /// </summary>
        public oracle.adf.client.windows.excel.common.compdef.Workbook Workbook
        {
            get
            {
                // The XML is parsed once and cached. Later changes to the row's XML made outside
                // the setter are not seen.
                if (m_workbook == null)
                {
                    // cast may fail if data corrupted
                    m_workbook = DeserializeMetadata(typeof(oracle.adf.client.windows.excel.common.compdef.Workbook)) as oracle.adf.client.windows.excel.common.compdef.Workbook;
                }
                return m_workbook;
            }

            set
            {
                m_workbook = value;
                // The cache is updated before serializing. If serialization throws, the cached
                // object and the stored XML no longer match.
                SerializeMetadata(m_workbook);
            }
        }
    }
}
