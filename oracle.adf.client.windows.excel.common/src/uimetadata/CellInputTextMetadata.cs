/*
 * Gives access to the input-text settings stored on one metadata sheet row for a single-cell
 * component. The CellMetadataSheetRow base places that component on the sheet. The settings are
 * deserialized from the row on first read and cached. Assigning new settings replaces the cache
 * and writes them back to the row, so Id follows the cached object.
 */
using System;
using oracle.adf.client.windows.common_internal.validation.attribute;
using xml = oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common.uimetadata
{
    /// <summary>
    /// Input text, password and search field metadata data.
    /// </summary>
    [SupportsConfigValidation]
    public class CellInputTextMetadata : CellMetadataSheetRow
    {
        /// <summary>
        /// Null until the first read or assignment; after that, reads return this instance without
        /// going back to the row.
        /// </summary>
        private xml.CellInputText m_cellInputText;

        public CellInputTextMetadata(MetadataSheetRow mdRow)
            : base(mdRow)
        {
            // pass
        }

        public CellInputTextMetadata(Microsoft.Office.Interop.Excel.Range mdRow)
            : base(mdRow)
        {
            // pass
        }

        /// <summary>
        /// Deserialized xml metadata.
        /// </summary>
        [NoValidationRules("see CellInputText")]        // inner class has validation rules
        public xml.CellInputText CellInputText
        {
            get
            {
                if (m_cellInputText == null)
                {
                    // A direct cast throws InvalidCastException if deserialization yields any
                    // other type.
                    m_cellInputText = (xml.CellInputText)DeserializeMetadata(typeof(xml.CellInputText));
                }
                return m_cellInputText;
            }
            set
            {
                m_cellInputText = value;
                // Assigning null leaves the cache empty, so the next read deserializes from the
                // row again.
                SerializeMetadata(m_cellInputText);
            }
        }

        /// <summary>
        /// Overrides parent id
        /// </summary>
        [SupportsConfigValidation(false)]
        [ValidationComment("wrapper on CellInputText.ComponentID")]
        public override String Id
        {
            get
            {
                return CellInputText.ComponentID;
            }
        }
    }   // class CellInputTextMetadata
}   // namespace
