using xl = Microsoft.Office.Interop.Excel;

namespace oracle.adf.client.windows.excel.common.style
{
    /// <summary>
    /// Constants for the possible Excel border and font colors
    /// </summary>
    public enum ExcelColorType
    {
        /// <summary>
        /// Values start at 1, so a default or zero value matches no member.
        /// </summary>
        None = 1,
        Automatic = 2,
        RGB = 3
    };

}
