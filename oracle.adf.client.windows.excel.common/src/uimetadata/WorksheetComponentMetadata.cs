/*
 * Abstract base for metadata rows that describe a component placed on a worksheet, adding the cell
 * bounds and footprint addresses that subclasses derive from their stored origin references.
 */
namespace oracle.adf.client.windows.excel.common.uimetadata
{
    using System.Collections.Generic;
    using Excel = Microsoft.Office.Interop.Excel;

    public abstract class WorksheetComponentMetadata : MetadataSheetRow
    {
        public abstract Excel.Range SheetOriginCell { get; }

        public abstract Excel.Range SheetExtentCell { get; }

        /// <summary>
        /// In the table subclass, each column with a valid origin yields a two-row address: its
        /// origin cell and the cell below.
        /// </summary>
        public abstract List<string> GetFootprintAddresses();

        protected WorksheetComponentMetadata(MetadataSheetRow copy)
            : base(copy)
        {
        }

        protected WorksheetComponentMetadata(Excel.Range mdRow)
            : base(mdRow)
        {
        }
    }
}
