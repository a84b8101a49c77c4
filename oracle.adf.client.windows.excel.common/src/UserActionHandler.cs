namespace oracle.adf.client.windows.excel.common
{
    using System;

    using Excel = Microsoft.Office.Interop.Excel;

    using oracle.adf.client.windows;
    using oracle.adf.client.windows.common.ui;
    using oracle.adf.client.windows.excel.common.util;

    public static class UserActionHandler
    {
        public delegate void Action();

        public static void Invoke(Action action)
        {
            Excel.Application xlApp = ExcelApp;
            // The state seen on entry is captured so that the finally block restores exactly what
            // the caller had.
            bool enableEvents = xlApp.EnableEvents;
            try
            {
                // Be *super* careful setting EnableEvents or anything else here.
                // Some commands *rely* on it NOT being false for the duration,
                // e.g. IAdfCell.Hide(), which in turn calls IAdfWorksheetRange.Hide(),
                // which *needs* SelectionChanged events to be thrown.  A similar
                // dependency exists with ColumnVis.
                // Right now we only disable events if they are already enabled.
                // This way we won't supress their temporary enabling.
                if (enableEvents)
                {
                    xlApp.EnableEvents = false;
                }

                // invoke the action
                action();
            }
            catch (Exception ex)
            {
                // Exceptions are reported and swallowed, so callers never see the action fail.
                MsgUtils.ReportError(ex);
            }
            finally
            {
                // restore event handling
                if (enableEvents)
                {
                    // Events are turned back on only when they were on at entry, so a caller that
                    // had them off keeps them off.
                    xlApp.EnableEvents = true;
                }

                // every user action will cause heavy allocations due to the interop nature of adf.xl.  
                // we suppress the compact in order to avoid painfully slow  user actions.  the downside
                // of this trade-off is that an end-user may notice memory growth over time.
                ExcelOMUtils.CompactMemory(false);
            }
        }

        /// <summary>
        /// convenient access to the Excel application with which the AddIn is associated.
        /// </summary>
        private static Excel.Application ExcelApp => ClientContext.Application;
    }
}
