using xl = Microsoft.Office.Interop.Excel;

namespace oracle.adf.client.windows.excel.common.style
{
    /// <summary>
    /// Constants for the Excel border indices
    /// </summary>
    enum ExcelBorderIndex
    {
        /// <summary>
        /// Values 1 to 6 are explicit so each member can be cast straight to an int border index;
        /// renumbering them changes which side is addressed.
        /// </summary>
        Left = 1,
        Right = 2,
        Top = 3,
        Bottom = 4,
        DiagonalDown = 5,
        DiagonalUp = 6,
    };
}
