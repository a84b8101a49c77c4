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
        Alai,
        // the names the add-in and the converter use: a workbook that is not integrated
        NotSupported = NonIntegrated,
        PlainXls = NonIntegrated
        }

}
