using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using OMU = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using oracle.adf.client.windows.common_internal.validation.attribute;

namespace oracle.adf.client.windows.excel.common.uimetadata
{
    /// <summary>
    /// A cell metadata consists of 1 (one) cell in the excel bound against a 1 row view accessor. The referenced cell may be dynamically placed
    /// on the sheet during the dynamic table generation so (a) the address may shift and (b) a REF value may be returned from the address cell.
    /// The REF scenerio is handled by the abstract class. 
    /// </summary>
    public abstract class CellMetadataSheetRow : WorksheetComponentMetadata
    {
        /// <summary>
        /// Copy constructor creates new range from cache data. The new range is added to the batch range in effectively the submit call.
        /// </summary>
        /// <param name="copy"></param>
        public CellMetadataSheetRow(MetadataSheetRow copy)
            : base(copy)
        {
            // pass
        }

        /// <summary>
        /// The Range constructor wraps an existing metadata row on the sheet.
        /// </summary>
        public CellMetadataSheetRow(Excel.Range mdRow)
            : base(mdRow)
        {
            // pass
        }

        /// <summary>
        ///  Returns the sheet origin cell converted from the cached origin range.
        /// </summary>
        public override Microsoft.Office.Interop.Excel.Range SheetOriginCell
        {
            get
            {
                return Origin;
            }
        }

        /// <summary>
        /// The sheet extent cell is the same as the origin for all single cell components. Only the Button component
        /// supports more than 1x1 area on the spreadsheet.
        /// </summary>
        public override Excel.Range SheetExtentCell
        {
            get
            {
                return SheetOriginCell;
            }
        }

        /// <summary>
        /// Implementation returns the single sheet origin cell address for single cell component types.
        /// </summary>
        public override List<string> GetFootprintAddresses()
        {
            // Capacity 1 because a single-cell component has exactly one footprint address.
            List<string> footprints = new List<string>(1);

            Excel.Range cell = SheetOriginCell;

            // A missing cell or a #REF origin yields null rather than an empty list, so callers
            // must check for null.
            if ((cell == null) || (OMU.IsRef(cell)))
            {
                return null;
            }

            string name;
            string address;
            // The name part of the origin formula is discarded; only the address is kept.
            OMU.ParseRangeRefFormula(OriginAddress, out name, out address);
            footprints.Add(address);
            return footprints;
        }   // getFootprintAddresses
    }   // class CellMetadataSheetRow
}       // namespace
