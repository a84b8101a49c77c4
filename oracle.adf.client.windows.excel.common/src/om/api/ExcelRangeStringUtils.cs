using System.Collections.Generic;
using A1 = oracle.adf.client.windows.excel.common.util.ExcelRange;
using OMU = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using RangeTracker = oracle.adf.client.windows.excel.common.util.ExcelRangeTracker;

namespace oracle.adf.client.windows.excel.om.api
{
    /// <summary>
    /// A1 address strings: parsing and building (1-based rows and columns).
    /// </summary>
    public static class ExcelRangeStringUtils
    {
        public static bool TryParseA1CellString(string a1, out int sheetRow, out int sheetColumn)
        {
            return A1.TryParseA1CellString(a1, out sheetRow, out sheetColumn);
        }

        /// <summary>A1 address of the box, e.g. B2:C4, or B2 for one cell.</summary>
        public static string GetRangeString(int startRow, int startColumn, int endRow, int endColumn)
        {
            return OMU.GetRangeString(startRow, startColumn, endRow, endColumn);
        }

        /// <summary>As GetRangeString, with $ signs when absolute.</summary>
        public static string GetRangeString(bool absolute, int startRow, int startColumn, int endRow, int endColumn)
        {
            string upperLeft = A1.GetA1CellString(absolute, startRow, startColumn);
            return (startRow == endRow && startColumn == endColumn)
                ? upperLeft
                : OMU.GetRangeString(upperLeft, A1.GetA1CellString(absolute, endRow, endColumn));
        }

        public static void AppendRangeString(List<string> ranges, int rowStart, int rowEnd, int colStart, int colEnd)
        {
            RangeTracker.AppendRange(ranges, rowStart, rowEnd, colStart, colEnd);
        }

        /// <summary>The column's letters, e.g. C, or $C when absolute.</summary>
        public static string GetA1ColumnString(bool absolute, int column)
        {
            return (absolute ? "$" : string.Empty) + A1.ColumnString(column);
        }

        public static void ParseRangeRefFormula(string formula, out string sheetName, out string address)
        {
            OMU.ParseRangeRefFormula(formula, out sheetName, out address);
        }
    }
}
