/*
 * Forwards each automation request to the ExcelController given at construction, and keeps no
 * state of its own. Most calls return the controller's result as is.
 */
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.runtime.automation
{
    /// <summary>The runtime calls of the add-in's automation object, on one workbook's controller.</summary>
    internal sealed class RuntimeAutomationProxy
    {
        /// <summary>
        /// Assigned once in the constructor and never checked for null, so a null controller fails
        /// only when a method is called.
        /// </summary>
        private readonly ExcelController m_controller;

        internal RuntimeAutomationProxy(ExcelController controller)
        {
            m_controller = controller;
        }

        internal bool IsStatusViewerOpen()
        {
            return m_controller.IsStatusViewerOpen;
        }

        internal void InvokeWorksheetCommand(string commandId)
        {
            m_controller.InvokeWorksheetCommand(commandId);
        }

        /// <summary>
        /// The address is resolved on the sheet that is active in Excel when the call is made, and
        /// that range is handed to this proxy's controller.
        /// </summary>
        internal void InvokeDoubleClickActionSet(string cellAddress)
        {
            m_controller.InvokeDoubleClickActionSet(ExcelApplication.Instance.ActiveSheet.GetRange(cellAddress));
        }

        /// <summary>
        /// The summary and the two message arrays below come from the controller unchanged. This
        /// proxy does no formatting or copying.
        /// </summary>
        internal string GetWorksheetStatusSummary()
        {
            return m_controller.GetWorksheetStatusSummary();
        }

        internal string[] GetWorksheetStatusMessages()
        {
            return m_controller.GetWorksheetStatusMessages();
        }

        internal string[] GetCurrentRowStatusMessages()
        {
            return m_controller.GetCurrentRowStatusMessages();
        }

        internal void SetWebAppRoot(string webAppRoot)
        {
            m_controller.SetWebAppRoot(webAppRoot);
        }

        internal string GetServerVersion()
        {
            return m_controller.ServerVersion;
        }
    }
}
