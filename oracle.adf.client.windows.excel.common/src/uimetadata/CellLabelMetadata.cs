/*
 * Gives access to the label settings held on one metadata sheet row for a single-cell column label
 * component. The settings are deserialized on the first read and kept in a field. Assigning new
 * settings updates that field and serializes it back onto the row, so Id reads ComponentID from
 * whatever settings are current.
 */
using System;
using oracle.adf.client.windows.common_internal.validation.attribute;
using xml = oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common.uimetadata
{
    /// <summary>
    /// Metadata for a column label
    /// </summary>
    [SupportsConfigValidation]
    public class CellLabelMetadata : CellMetadataSheetRow
    {
        /// <summary>
        /// Null until loaded or assigned; this field decides whether a read goes back to the row.
        /// </summary>
        private xml.CellLabel m_cellLabel;

        public CellLabelMetadata(MetadataSheetRow mdRow)
            : base(mdRow)
        {
            // pass
        }

        public CellLabelMetadata(Microsoft.Office.Interop.Excel.Range mdRow)
            : base(mdRow)
        {
            // pass
        }

        /// <summary>
        /// Deserialized xml metadata.
        /// </summary>
        [NoValidationRules("see CellLabel")]        // inner class has validation rules
        public xml.CellLabel CellLabel
        {
            get
            {
                if (m_cellLabel == null)
                {
                    // The as-cast yields null instead of throwing, so the cache stays empty and
                    // the next read deserializes again.
                    m_cellLabel = DeserializeMetadata(typeof(xml.CellLabel)) as xml.CellLabel;
                }
                return m_cellLabel;
            }
            set
            {
                m_cellLabel = value;
                // The cache is updated before serializing, so later reads return this object
                // rather than the row's parsed contents.
                SerializeMetadata(m_cellLabel);
            }
        }

        /// <summary>
        /// Overrides parent id
        /// </summary>
        [SupportsConfigValidation(false)]
        [ValidationComment("wrapper on CellLabel.ComponentID")]
        public override String Id
        {
            get
            {
                return CellLabel.ComponentID;
            }
        }
    }   // class CellLabelMetadata
}   // namespace
