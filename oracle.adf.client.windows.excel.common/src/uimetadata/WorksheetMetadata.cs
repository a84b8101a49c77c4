namespace oracle.adf.client.windows.excel.common.uimetadata
{
    using System.Collections.Generic;

    using Microsoft.Office.Interop.Excel;

    using oracle.adf.client.windows.common_internal.validation.attribute;
    using oracle.adf.client.windows.excel.common.compdef;

    /// <summary>
    /// Defines worksheet-level components attribute of the UI metadata. 
    /// </summary>
    /// <remarks>
    /// This class manages worksheet XML (layout) as well as
    /// worksheet components (cells, columns, tables, tree table, buttons).
    /// Worksheet components are managed via the <see cref="WorksheetComponentMetadata"/> class.
    /// </remarks>
    /// <seealso cref="oracle.adf.client.windows.excel.common.compdef.Worksheet"/>
    /// <seealso cref="WorksheetComponentMetadata"/>
    [SupportsConfigValidation]
    public sealed class WorksheetMetadata : MetadataSheetRow
    {
        /// <summary>
        /// Worksheet layout implementation.
        /// </summary>
        private oracle.adf.client.windows.excel.common.compdef.Worksheet m_sheet;

        /// <summary>
        /// Collection of components on a worksheet.
        /// </summary>
        private List<WorksheetComponentMetadata> m_components = new List<WorksheetComponentMetadata>();

        /// <summary>
        /// Initializes a new instance of the <see cref="WorksheetMetadata"/> class.
        /// </summary>
        /// <param name="mdRow">the row to use as a model</param>
        public WorksheetMetadata(MetadataSheetRow mdRow) : base(mdRow)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorksheetMetadata"/> class.
        /// </summary>
        /// <param name="mdRow">the row to use as a model</param>
        public WorksheetMetadata(Range mdRow) : base(mdRow)
        {
        }

        /// <summary>
        /// Worksheet XML metadata.
        /// </summary>
        [NoValidationRules("see xml.Worksheet")]
        public oracle.adf.client.windows.excel.common.compdef.Worksheet Worksheet
        {
            get
            {
                // Deserialized once on first access and cached afterwards; a null result is not
                // cached, so corrupt XML is parsed again on every access.
                if (m_sheet == null)
                {
                    // cast may fail if data corrupted
                    m_sheet = DeserializeMetadata(typeof(oracle.adf.client.windows.excel.common.compdef.Worksheet)) as oracle.adf.client.windows.excel.common.compdef.Worksheet;
                }
                return m_sheet;
            }

            set
            {
                m_sheet = value;
                // The setter writes the XML back to the row at once, which keeps the cached object
                // and the stored XML in step.
                SerializeMetadata(m_sheet);
            }
        }

        /// <summary>
        /// Worksheet-level UI Metadata element.
        /// </summary>
        public WorksheetComponentMetadata[] Components
        {
            // A copy is returned, so callers cannot add or remove components. AddComponent is the
            // only way to change the list.
            get { return m_components.ToArray(); }
        }

        /// <summary>
        /// Finds the component with the given ID.
        /// </summary>
        /// <param name="componentID"> The component ID </param>
        /// <returns>The component or null if not found</returns>
        internal WorksheetComponentMetadata FindComponent(string componentID)
        {
            // Null or empty IDs never match, even if a component has an empty Id.
            if (string.IsNullOrEmpty(componentID))
            {
                return null;
            }

            foreach (WorksheetComponentMetadata c in m_components)
            {
                // Returns the first match in load order; duplicate IDs are not detected.
                if (componentID.Equals(c.Id))
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a component to the collection.
        /// </summary>
        /// <remarks>
        /// Use only when loading from metadata sheet.
        /// </remarks>
        /// <param name="component">component to add</param>
        internal void AddComponent(WorksheetComponentMetadata component)
        {
            // Duplicates are not checked. Order of insertion is kept and decides the component
            // order used by the metadata hash.
            m_components.Add(component);
        }
    }
}
