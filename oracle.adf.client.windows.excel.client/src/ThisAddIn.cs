namespace oracle.adf.client.windows.excel.client
{
    using System;

    /// <summary>
    /// The add-in: its start and end hand over to the WorkbookManager, and a COM client asking for
    /// the add-in's object gets the automation proxy.
    /// </summary>
    public sealed partial class ThisAddIn
    {
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            WorkbookManager.Instance.Startup();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            WorkbookManager.Instance.Shutdown();
        }

        protected override object RequestComAddInAutomationService()
        {
            return WorkbookManager.Instance.AutomationProxy;
        }
    }
}
