/*
 * Wraps an interop worksheet so the rest of the product reaches its cells, rows and ranges as
 * ExcelRange objects instead of interop ranges. Most lookups pass their arguments to ExcelOMUtils
 * and wrap what comes back. The owning workbook is reached through the cached ExcelWorkbook
 * wrapper.
 */
using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using OMU = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using RangeTracker = oracle.adf.client.windows.excel.common.util.ExcelRangeTracker;

namespace oracle.adf.client.windows.excel.om.api
{
    /// <summary>
    /// The product's wrapper over an Excel worksheet; equal when they wrap the same sheet.
    /// </summary>
    public sealed class ExcelWorksheet
    {
        private readonly Excel.Worksheet m_sheet;

        private ExcelWorksheet(Excel.Worksheet sheet)
        {
            m_sheet = sheet;
        }

        internal static ExcelWorksheet Wrap(Excel.Worksheet sheet)
        {
            // Each call builds a new wrapper, and sheets have no cache like the one workbooks
            // have. Two wrappers of one sheet are therefore different objects, so compare them
            // with Equals.
            return sheet == null ? null : new ExcelWorksheet(sheet);
        }

        public string Name { get { return m_sheet.Name; } }

        /// <summary>
        /// Going through ExcelWorkbook.Wrap yields the workbook's single cached wrapper, so its
        /// events and its use as a dictionary key match every other caller's.
        /// </summary>
        public ExcelWorkbook Workbook { get { return ExcelWorkbook.Wrap((Excel.Workbook)m_sheet.Parent); } }

        /// <summary>
        /// Type.Missing leaves out the second corner, so the range is exactly what the A1 address
        /// names.
        /// </summary>
        public ExcelRange GetRange(string a1Address) { return new ExcelRange(m_sheet.get_Range(a1Address, Type.Missing)); }

        /// <summary>The box between two 1-based cells.</summary>
        public ExcelRange GetRange(int startRow, int startColumn, int endRow, int endColumn)
        {
            return new ExcelRange(OMU.GetWorksheetRange(m_sheet, startRow, startColumn, endRow, endColumn));
        }

        /// <summary>The union of the A1 addresses.</summary>
        public ExcelRange GetRange(List<string> a1Addresses) { return ExcelRange.Wrap(RangeTracker.GetRangeFromAreas(m_sheet, a1Addresses)); }

        public ExcelRange GetRange(ExcelRange upperLeft, ExcelRange lowerRight)
        {
            // Given two ranges, Excel returns the rectangle that spans both, so the two arguments
            // act as opposite corners.
            return new ExcelRange(m_sheet.get_Range(upperLeft.InteropRange, lowerRight.InteropRange));
        }

        public ExcelRange GetCell(int sheetRow, int sheetColumn) { return new ExcelRange(OMU.GetWorksheetCell(m_sheet, sheetRow, sheetColumn)); }

        public ExcelRange GetRowRange(int sheetRow) { return new ExcelRange(OMU.GetWorksheetRow(m_sheet, sheetRow)); }

        public ExcelRange GetRowsRange(int startRow, int endRow) { return new ExcelRange(OMU.GetWorksheetRows(m_sheet, startRow, endRow)); }

        /// <summary>
        /// UsedRange is the block Excel reports as used, which can start below row 1 or to the
        /// right of column A.
        /// </summary>
        public ExcelRangeArea GetUsedRange() { return new ExcelRangeArea(new ExcelRange(m_sheet.UsedRange)); }

        public ExcelRange GetAllCellsRange() { return new ExcelRange(m_sheet.Cells); }

        /// <summary>Turns off the sheet's auto filter, which Excel keeps one of per sheet, when it is on.</summary>
        public void RemoveAutoFiltersOnRange(ExcelRange range)
        {
            if (m_sheet.AutoFilterMode)
            {
                m_sheet.AutoFilterMode = false;
            }
        }

        public void Activate() { m_sheet.Activate(); }

        public void Clear() { OMU.ClearWorksheet(m_sheet); }

        /// <summary>A reference formula to the whole sheet, ='Sheet'!1:1048576.</summary>
        public string CreateRangeRefFormula() { return OMU.CreateWorksheetRangeRefFormula(m_sheet.Name); }

        public override bool Equals(object obj)
        {
            var other = obj as ExcelWorksheet;
            // This method and GetHashCode both defer to the interop object, so two wrappers agree
            // exactly when their interop objects do.
            return other != null && m_sheet.Equals(other.m_sheet);
        }

        public override int GetHashCode() { return m_sheet.GetHashCode(); }

        public override string ToString() { return m_sheet.Name; }
    }
}
