/*
 * Gives access to the output-text settings of a single-cell component stored on one metadata sheet
 * row. Reads deserialize the row only while the cached field is empty. Assignments replace the
 * cached object and serialize it back to the row. Id takes ComponentID from the current settings,
 * so it forces a deserialization when nothing is cached yet.
 */
using System;
using oracle.adf.client.windows.common_internal.validation.attribute;
using xml = oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common.uimetadata
{
    /// <summary>
    /// Text cell metadata.
    /// </summary>
    [SupportsConfigValidation]
    public class CellOutputTextMetadata : CellMetadataSheetRow
    {
        /// <summary>
        /// Holds the deserialized settings; null means they have not been loaded or assigned yet.
        /// </summary>
        private xml.CellOutputText m_cellOutputText;

        public CellOutputTextMetadata(MetadataSheetRow mdRow)
            : base(mdRow)
        {
            // pass
        }

        public CellOutputTextMetadata(Microsoft.Office.Interop.Excel.Range mdRow)
            : base(mdRow)
        {
            // pass
        }

        /// <summary>
        /// Deserialized xml metadata.
        /// </summary>
        [NoValidationRules("see CellOutputText")]
        public xml.CellOutputText CellOutputText
        {
            get
            {
                if (m_cellOutputText == null)
                {
                    // A direct cast throws if deserialization returns a different type.
                    m_cellOutputText = (xml.CellOutputText)DeserializeMetadata(typeof(xml.CellOutputText));
                }
                return m_cellOutputText;
            }
            set
            {
                m_cellOutputText = value;
                // Serializing after the assignment keeps the row in step with the cached object.
                SerializeMetadata(m_cellOutputText);
            }
        }

        /// <summary>
        /// Overrides parent id
        /// </summary>
        [ValidationComment("wrapper on CellOutputText.ComponentID")]
        [SupportsConfigValidation(false)]
        public override String Id
        {
            get
            {
                return CellOutputText.ComponentID;
            }
        }
    }   // class CellOutputTextMetadata
}   // namespace
