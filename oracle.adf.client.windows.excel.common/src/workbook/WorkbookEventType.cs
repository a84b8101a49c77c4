namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// The <code>Workbook</code> event types that can be handled by VBA scripts.
    /// </summary>
    public enum WorkbookEventType
    {
        /// <summary>
        /// Values are implicit from 0, so inserting or reordering members changes the number of
        /// every later event.
        /// </summary>
        Activate,
        
        Deactivate,
        
        Open,
        
        BeforeClose,
        // the names the add-in raises and subscribes with
        WorkbookActivate = Activate,
        WorkbookDeactivate = Deactivate,
        WorkbookOpen = Open,
        WorkbookBeforeClose = BeforeClose
    }
}
