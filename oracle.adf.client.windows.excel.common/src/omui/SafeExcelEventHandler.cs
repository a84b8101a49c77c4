using System;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common.omui
{
    /// <summary>
    /// Runs a command as an Excel event handler: control passes from Excel to the add-in
    /// (EnteredAddin), and an error is logged and then reaches the caller, so that an automation
    /// client sees it.
    /// </summary>
    public static class SafeExcelEventHandler
    {
        public static void Invoke(Action handler)
        {
            ExcelApplication.Instance.RaiseEnteredAddin();
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                Logger.CommonLogger.LogError(ex, "exception in an Excel event handler");
                throw;
            }
        }
    }
}
