using System.Linq;

namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    /// Excel Worksheet Names for special sheets.
    /// 
    /// ADFdi for the web uses "_ADFDI_" which lets users use "_AD" in workbooks for other directives.
    /// ADFdi for the desktop uses "_ADFDI" to be consistent and to avoid existing applicationas using "_AD" for other purposes.
    /// </summary>
    public static class DIConstants
    {
        /// <summary>
        /// Used to hide the actions task pane for 2007 doc-level workbooks
        /// </summary>
        public const string ExcelTaskPaneCommandBar = "Task Pane";

        /// <summary>
        /// Identifies sheets generated and used by our version of ADFdi
        /// </summary>
        public const string AdfdiPrefix = "_ADFDI";

        /// <summary>
        /// The sheet for a view accessor's column metadata.
        /// </summary>
        public const string AdfdiSheetBCMetadata = AdfdiPrefix + "_BCMetadata";

        /// <summary>
        /// The sheet for list of value metadata
        /// </summary>
        public const string AdfdiSheetLov = AdfdiPrefix + "_LOV";

        /// <summary>
        /// The UI metadata worksheet name.
        /// </summary>
        public const string AdfdiSheetMetadata = AdfdiPrefix + "_Metadata";

        /// <summary>
        /// The sheet with application configuration and population information.
        /// </summary>
        public const string AdfdiSheetParameters = AdfdiPrefix + "_Parameters";
        
        /// <summary>
        /// A temporary sheet for workbook population
        /// </summary>
        public const string AdfdiSheetWorkbookData = AdfdiPrefix + "_WorkbookData";
 
        /// <summary>
        /// Dynamic table sheet prefix
        /// </summary>
        public const string AdfdiSheetDynamicTable = AdfdiPrefix + "_DynamicTable";

        /// <summary>
        /// Info about the backend Application Module Service implementation.
        /// </summary>
        public const string AdfdiSheetVersionInfo = AdfdiPrefix + "_VersionInfo";

        /// <summary>
        /// The web application prefix for all pages
        /// </summary>
        public const string WebAppPagePrefix = "/faces";

        /// <summary>
        /// For de-serializing fixed length codebase xml in the params sheet
        /// </summary>
        public const char AdfdiAppManCodebasePadChar = ' ';

        /// <summary>
        /// For de-serializing fixed length codebase xml in the params sheet
        /// </summary>
        public const int AdfdiAppManCodebasePadLen = 2048;

        /// <summary>
        /// Default number of rows to fetch from the model
        /// </summary>
        public const int SettingDefaultRowLimit = 500;

        /// <summary>
        /// When no pagedef is selected by the user, this pagedef name is shown in UI.
        /// </summary>
        public const string PagedefNameNone = "[no page definition selected]";

        /// <summary>
        /// The names of all reserved sheets.
        /// </summary>
        public static readonly string[] AdfdiSheetsReserved = { AdfdiSheetBCMetadata, AdfdiSheetLov, AdfdiSheetMetadata, AdfdiSheetParameters, 
                                                      AdfdiSheetWorkbookData, AdfdiSheetDynamicTable, AdfdiSheetVersionInfo};
        
        /// <summary>
        /// The alias for the bundle used for reserved sheets/cells/etc. When looking up messages for these use the name.
        /// Example: getMessage(DIConstants.ADFdiReservedBundleAlias, "pageDefPath");
        /// </summary>
        public const string AdfdiReservedBundleAlias = "_ADFDIres";
    }   // class DIConstants
}   // namespace
