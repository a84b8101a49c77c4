namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// Workbook type values
    /// </summary>
    public enum WorkbookTypeValue
    {
        /// <summary>
        /// Values are implicit from 0, so NonIntegrated is the default and reordering renumbers the
        /// rest.
        /// </summary>
        NonIntegrated,
        Dls,
        Alai
        }

}
