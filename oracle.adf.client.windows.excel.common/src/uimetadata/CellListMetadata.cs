using System;
using oracle.adf.client.windows.common_internal.validation.attribute;
using xml = oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common.uimetadata
{
    /// <summary>
    /// Metadata for a cell that shows the contents of a LOV
    /// </summary>
    [SupportsConfigValidation]
    public class CellListMetadata : CellMetadataSheetRow
    {
        private xml.CellListOfValues m_cellList;

        /// <summary>
        /// Wraps an existing metadata row; the LOV XML is read only when CellList is first
        /// accessed.
        /// </summary>
        public CellListMetadata(MetadataSheetRow mdRow) : base(mdRow)
        {
            // pass
        }

        public CellListMetadata(Microsoft.Office.Interop.Excel.Range mdRow) : base(mdRow)
        {
            // pass
        }

        /// <summary>
        /// Deserialized xml metadata.
        /// </summary>
        [NoValidationRules("see CellListOfValues")]        // inner class has validation rules
        public xml.CellListOfValues CellList
        {
            get
            {
                if (m_cellList == null)
                {
                    // The "as" cast gives null for a type mismatch, so the next access tries again
                    // to deserialize.
                    m_cellList = DeserializeMetadata(typeof(xml.CellListOfValues)) as xml.CellListOfValues;
                }
                return m_cellList;
            }
            set
            {
                m_cellList = value;
                // Assigning null stores null, so the next read deserializes again from the row.
                SerializeMetadata(m_cellList);
            }
        }

        /// <summary>
        /// Overrides parent id
        /// </summary>
        [SupportsConfigValidation(false)]
        [ValidationComment("wrapper on CellListOfValues.ComponentID")]
        public override String Id
        {
            get
            {
                // Throws if the deserialized metadata is null.
                return CellList.ComponentID;
            }
        }
    }   // class CellListValueMetadata
}   // namespace
