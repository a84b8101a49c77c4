using Microsoft.Office.Interop.Excel;

namespace oracle.adf.client.windows.excel.common.util
{
    /// <summary>
    /// Stores Excel sheet cell location for a single cell location.
    /// </summary>
    public class ExcelSingleCellLocation
    {
        /// <summary>
        /// -1 marks an unset position. Excel rows and columns start at 1.
        /// </summary>
        private int m_sheetColumn = -1;
        private int m_sheetRow = -1;

        /// <summary>
        /// Constructs an object with the row and column of the specified range. The
        /// range must be a single cell.
        /// </summary>
        /// <param name="singleCellRange">The range object specifying the single cell.</param>
        public ExcelSingleCellLocation(Range singleCellRange)
            : this(singleCellRange.Row, singleCellRange.Column)
        {
        }

        /// <summary>
        /// No range check is made, so zero or negative values are stored as given.
        /// </summary>
        public ExcelSingleCellLocation(int sheetRow, int sheetColumn)
        {
            SheetRow = sheetRow;
            SheetColumn = sheetColumn;
        }

        public int SheetRow
        {
            get { return this.m_sheetRow; }
            set { this.m_sheetRow = value; }
        }

        public int SheetColumn
        {
            get { return this.m_sheetColumn; }
            set { this.m_sheetColumn = value; }
        }

        public override string ToString()
        {
            return "Row: " + SheetRow + ", Column: " + SheetColumn;
        }
    }
}
