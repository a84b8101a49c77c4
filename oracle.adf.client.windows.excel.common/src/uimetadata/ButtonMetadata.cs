using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using OMU = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using oracle.adf.client.windows.common_internal.validation.attribute;
using xml = oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common.uimetadata
{
    /// <summary>
    /// Button metadata.
    /// </summary>
    [SupportsConfigValidation]
    public class ButtonMetadata : WorksheetComponentMetadata
    {
        private xml.Button m_button;

        public ButtonMetadata(MetadataSheetRow mdRow)
            : base(mdRow)
        {
            // pass
        }

        public ButtonMetadata(Excel.Range mdRow)
            : base(mdRow)
        {
            // pass
        }

        /// <summary>
        /// Deserialized xml metadata.
        /// </summary>
        [NoValidationRules("see Button")]
        public xml.Button Button
        {
            get
            {
                if (m_button == null)
                {
                    m_button = (xml.Button)DeserializeMetadata(typeof(xml.Button));
                }
                return m_button;
            }
            set
            {
                m_button = value;
                SerializeMetadata(m_button);
            }
        }

        /// <summary>
        /// Overrides parent id. Not per-component metadata but stored in java constants.
        /// </summary>
        [SupportsConfigValidation(false)]
        [ValidationComment("wrapper on Button.ComponentID")]
        public override String Id
        {
            get
            {
                return Button.ComponentID;
            }
        }

        /// <summary>
        /// Returns the cell storing the lower-right cell of the button footprint.
        /// </summary>
        private Excel.Range ExtentCell
        {
            get
            {
                // Column 4 of the metadata row holds a formula that refers to the far corner of
                // the button.
                return SheetRow.Cells[1, 4] as Excel.Range;
            }
        }

        /// <summary>
        /// The address formula, expected to be cell reference for soon-to-be sheet level.
        /// </summary>
        public String LowerRightCellAddress
        {
            get
            {
                Excel.Range cell = ExtentCell;
                if (cell == null)
                {
                    return null;
                }
                object val = cell.Formula;
                if (val == null)
                {
                    return null;
                }
                return val.ToString();
            }
            set
            {
                Excel.Range cell = ExtentCell;
                if (cell != null)
                {
                    // A missing extent cell makes the setter do nothing.
                    cell.Formula = value;
                }
            }
        }   // lowerRightCellAddress

        /// <summary>
        /// The button's footprint: the rectangle from its upper-left to its lower-right cell;
        /// null when either corner is missing.
        /// </summary>
        public override List<string> GetFootprintAddresses()
        {
            Excel.Range ulc = SheetOriginCell;
            Excel.Range lrc = SheetExtentCell;
            if (ulc == null || lrc == null)
            {
                return null;
            }
            return new List<string>(1) { OMU.GetRangeString(ulc.Row, ulc.Column, lrc.Row, lrc.Column) };
        }

        /// <summary>
        /// Returns upper-left cell of the footprint for this button. May not be the same as the origin cell if the cached origin point
        /// is the lower right hadn corner of the footprint. Note button cells supports neither REF nor dynamic placement so both
        /// cells referenced in this implementation are guaranteed to exist.
        /// </summary>
        public override Excel.Range SheetOriginCell
        {
            get
            {
                Excel.Range origin = Origin;
                // The extent is resolved from the reference formula, not from the metadata cell
                // itself.
                Excel.Range extent = OMU.GetRangeFromReference(ExtentCell);
                if ((origin == null) || (extent == null))
                {
                    return null;
                }
                // The smaller row and column are taken, so the result is the upper-left cell
                // whichever corner is cached. For example, origin C5 and extent A2 give A2.
                int row = (origin.Row <= extent.Row) ? origin.Row : extent.Row;
                int col = (origin.Column <= extent.Column) ? origin.Column : extent.Column;
                return (origin.Worksheet.Cells[row, col]) as Excel.Range;
            }
        }   // getSheetOriginCell

        /// <summary>
        /// Return the lower right cell of the footprint for this button. May not be the same as the extent cell
        /// cached as a cell reference on the metadata row.
        /// </summary>
        public override Excel.Range SheetExtentCell
        {
            get
            {
                Excel.Range origin = Origin;
                Excel.Range extent = OMU.GetRangeFromReference(ExtentCell);
                // The larger row and column are taken. For example, origin C5 and extent A2 give
                // C5. Unlike SheetOriginCell there is no null check here.
                int row = (origin.Row >= extent.Row) ? origin.Row : extent.Row;
                int col = (origin.Column >= extent.Column) ? origin.Column : extent.Column;
                return (origin.Worksheet.Cells[row, col]) as Excel.Range;
            }
        }   // getSheetExtentCell
    }   // class ButtonMetadata
}       // namespace
