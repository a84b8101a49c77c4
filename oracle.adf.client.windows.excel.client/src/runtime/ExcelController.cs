using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.compdef.cache;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.excel.runtime.automation;
using oracle.adf.client.windows.excel.runtime.res;
using WebApp;
using ExcelRange = oracle.adf.client.windows.excel.om.api.ExcelRange;
using CompDefAction = oracle.adf.client.windows.excel.common.compdef.Action;

namespace oracle.adf.client.windows.excel.runtime
{
    /// <summary>
    /// The runtime (and test mode) of one workbook: it reads the workbook's definition, runs the
    /// workbook commands and the action sets of the worksheet commands and double-clicked cells
    /// against the web application, and keeps the status messages of the last run.
    /// </summary>
    internal sealed class ExcelController : IDisposable
    {
        private static int s_count;

        private readonly ExcelWorkbook m_workbook;
        private readonly System.Action m_exitTestMode;
        private readonly WorkbookStartupInfo m_startupInfo;
        private CompDefCacheManager m_cacheManager;
        private Workbook m_definition;
        private WebAppSession m_session;
        private readonly List<StatusMessage> m_statusMessages = new List<StatusMessage>();

        internal ExcelController(ExcelWorkbook workbook, System.Action exitTestMode, WorkbookStartupInfo startupInfo)
        {
            m_workbook = workbook;
            m_exitTestMode = exitTestMode;
            m_startupInfo = startupInfo;
            AutomationProxy = new RuntimeAutomationProxy(this);
            Interlocked.Increment(ref s_count);
        }

        /// <summary>Raised when the workbook can't be used any more; none of this runtime's errors is
        /// fatal: its definition is read whole at start, where a failure stops the start.</summary>
        internal event EventHandler FatalRuntimeErrorEvent;

        /// <summary>Raised when the runtime tab must be laid out again.</summary>
        internal event EventHandler RibbonRefreshRequest;

        /// <summary>The number of live controllers.</summary>
        internal static int GlobalCount
        {
            get { return s_count; }
        }

        internal RuntimeAutomationProxy AutomationProxy { get; private set; }

        /// <summary>The workbook's runtime ribbon tab (its default when the definition has none).</summary>
        internal ToolbarMenu RuntimeRibbonTabDef
        {
            get { return m_definition.ToolbarMenu ?? ComponentUtils.CreateRuntimeRibbonDef(); }
        }

        internal bool IsStatusViewerOpen { get; private set; }

        internal string ServerVersion
        {
            get { return m_session != null ? WebAppSession.Version : null; }
        }

        /// <summary>Reads the workbook's definition with its worksheets and components: metadata that
        /// is incompatible or can't be read throws. Then the runtime tab is laid out for it.</summary>
        internal void Initialize()
        {
            m_cacheManager = new CompDefCacheManager(m_workbook);
            m_definition = m_cacheManager.WorkbookDefCache == null ? new Workbook(CompDefInit.New) : m_cacheManager.GetPopulatedWorkbookDef();
            ExcelApplication.Instance.CellDoubleClick += HandleCellDoubleClick;
            Logger.CommonLogger.LogVerbose("runtime initialized for: {0}, app root: {1}", m_workbook, m_startupInfo.AppRoot);
            RibbonRefreshRequest?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Stores the design mode as the workbook's mode and has the add-in enter it.</summary>
        internal void ExitTestMode(string caller)
        {
            Logger.CommonLogger.LogVerbose("leaving test mode, caller: {0}", caller);
            m_startupInfo.Mode = StartupMode.Designtime;
            m_exitTestMode();
        }

        /// <summary>The workbook is closing.</summary>
        internal void Shutdown()
        {
            Logout();
        }

        internal void HandleWorkbookShutdown(bool lastRuntimeWorkbook)
        {
            Logger.CommonLogger.LogVerbose("workbook shut down: {0}, last runtime workbook: {1}", m_workbook, lastRuntimeWorkbook);
            Logout();
        }

        internal void CleanupOrphan()
        {
            m_session = null;
        }

        /// <summary>A final workbook is not used with the web application any more.</summary>
        internal void ProcessMarkedAsFinal()
        {
            Logout();
        }

        public void Dispose()
        {
            ExcelApplication.Instance.CellDoubleClick -= HandleCellDoubleClick;
            Interlocked.Decrement(ref s_count);
        }

        /// <summary>Reports a connection failure of the start; false, as Initialize makes no connection.</summary>
        internal bool TryReportConnectionFailure(string operation, string consequence)
        {
            return false;
        }

        /// <summary>Changes the app root the runtime logs in to; a session at the old one ends.</summary>
        internal void SetWebAppRoot(string webAppRoot)
        {
            Logout();
            m_startupInfo.AppRoot = webAppRoot;
        }

        /// <summary>The active worksheet's ribbon commands.</summary>
        internal IEnumerable<WorksheetMenuItem> GetWorksheetCommands(ExcelWorksheet sheet)
        {
            Worksheet sheetDef = sheet == null || m_definition.Worksheets == null ? null
                : m_definition.Worksheets.FirstOrDefault(w => w.ExcelSheetName == sheet.Name);
            return sheetDef == null || sheetDef.MenuItems == null ? Enumerable.Empty<WorksheetMenuItem>() : sheetDef.MenuItems;
        }

        /// <summary>Runs a workbook command, as its ribbon control does.</summary>
        internal void InvokeWorkbookCommand(WorkbookMethod method)
        {
            try
            {
                RunWorkbookCommand(method);
            }
            catch (ConnectionFailureException ex)
            {
                MsgUtils.ReportError(method.ToString(), "You are not logged in.", ex);
            }
        }

        /// <summary>Runs the action set of the active worksheet's ribbon command of that id.</summary>
        internal void InvokeWorksheetCommand(string commandId)
        {
            ExcelWorksheet sheet = ExcelApplication.Instance.ActiveSheet;
            WorksheetMenuItem command = GetWorksheetCommands(sheet).FirstOrDefault(c => c.ID == commandId);
            if (command == null)
            {
                throw new RTErrors.UnexpectedAutomationErrorException("Unknown worksheet command: " + commandId);
            }
            RunActionSet(command.SelectActionSet, sheet, ClientContext.Application.ActiveCell.Row);
        }

        /// <summary>Runs the double-click action set of the component at the cell.</summary>
        internal void InvokeDoubleClickActionSet(ExcelRange cell)
        {
            ActionSet actions = GetDoubleClickActionSet(cell);
            if (actions == null)
            {
                throw new RTErrors.UnexpectedAutomationErrorException("No component with a double-click action set at " + cell.Address);
            }
            RunActionSet(actions, cell.Worksheet, cell.SheetRow);
        }

        internal string GetWorksheetStatusSummary()
        {
            string[] messages = GetWorksheetStatusMessages();
            return messages.Length == 0 ? "No status messages" : messages.Length + " status messages, last: " + messages[messages.Length - 1];
        }

        internal string[] GetWorksheetStatusMessages()
        {
            string sheet = ExcelApplication.Instance.ActiveSheet.Name;
            return m_statusMessages.Where(m => m.Sheet == sheet).Select(m => m.Text).ToArray();
        }

        internal string[] GetCurrentRowStatusMessages()
        {
            string sheet = ExcelApplication.Instance.ActiveSheet.Name;
            int row = ClientContext.Application.ActiveCell.Row;
            return m_statusMessages.Where(m => m.Sheet == sheet && m.Row == row).Select(m => m.Text).ToArray();
        }

        private void HandleCellDoubleClick(object sender, RangeEventArgs e)
        {
            ActionSet actions = e.Range.Worksheet.Workbook.Equals(m_workbook) ? GetDoubleClickActionSet(e.Range) : null;
            if (actions != null)
            {
                RunActionSet(actions, e.Range.Worksheet, e.Range.SheetRow);
            }
        }

        private ActionSet GetDoubleClickActionSet(ExcelRange cell)
        {
            WorksheetDefCache sheet = m_cacheManager.WorkbookDefCache == null ? null : m_cacheManager.WorkbookDefCache.GetWorksheetDefCache(cell.Worksheet);
            CellComponentDefCache component = sheet == null ? null : sheet.GetComponentAt(cell);
            CompDef definition = component == null ? null : component.GetLoadedCompDef();
            CellInputText input = definition as CellInputText;
            CellOutputText output = definition as CellOutputText;
            return input != null && input.InputText != null ? input.InputText.DoubleClickActionSet
                : output != null && output.OutputText != null ? output.OutputText.DoubleClickActionSet : null;
        }

        /// <summary>Runs the actions in order, one status message each, until a confirmation is
        /// declined; a connection failure stops the run and is reported.</summary>
        private void RunActionSet(ActionSet actionSet, ExcelWorksheet sheet, int row)
        {
            m_statusMessages.Clear();
            try
            {
                foreach (CompDefAction action in actionSet.Actions ?? new CompDefAction[0])
                {
                    string status = RunAction(action, sheet);
                    m_statusMessages.Add(new StatusMessage(sheet.Name, row, status ?? "Cancelled"));
                    if (status == null)
                    {
                        break;
                    }
                }
            }
            catch (ConnectionFailureException ex)
            {
                m_statusMessages.Add(new StatusMessage(sheet.Name, row, ex.Message));
                MsgUtils.ReportError(actionSet.Annotation ?? "Action set", actionSet.FailureMessage == null ? null : actionSet.FailureMessage.Value, ex);
            }
        }

        /// <summary>The status message of the action; null when a confirmation is declined.</summary>
        private string RunAction(CompDefAction action, ExcelWorksheet sheet)
        {
            Confirmation confirmation = action as Confirmation;
            if (confirmation != null)
            {
                string prompt = confirmation.Prompt == null ? null : confirmation.Prompt.Value;
                DialogResult answer = MsgUtils.Message(prompt, confirmation.Title == null ? null : confirmation.Title.Value,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                return answer == DialogResult.OK ? "Confirmed: " + prompt : null;
            }
            ComponentAction componentAction = action as ComponentAction;
            WorkbookMethod method;
            if (componentAction != null && Enum.TryParse(componentAction.Method, out method))
            {
                return RunWorkbookCommand(method);
            }
            if (componentAction != null)
            {
                return LoggedInSession().Run("Component", componentAction.ComponentID, componentAction.Method);
            }
            WorksheetMethod worksheetMethod = action as WorksheetMethod;
            if (worksheetMethod != null)
            {
                return LoggedInSession().Run("Worksheet", sheet.Name, worksheetMethod.Method.ToString());
            }
            ADFmAction adfmAction = action as ADFmAction;
            if (adfmAction != null)
            {
                return LoggedInSession().Run("ADFm", adfmAction.ActionID == null ? null : adfmAction.ActionID.ID, "invoke");
            }
            Dialog dialog = action as Dialog;
            string page = dialog == null || dialog.Page == null ? null : dialog.Page.Page;
            return LoggedInSession().ShowDialog(page, HeadlessTasksManager.Instance.TakeDialogAnswers(page));
        }

        private string RunWorkbookCommand(WorkbookMethod method)
        {
            switch (method)
            {
                case WorkbookMethod.Login:
                    Logout();
                    return "Logged in to " + LoggedInSession().Servlet + " as " + m_session.User;
                case WorkbookMethod.Logout:
                    Logout();
                    return "Logged out";
                case WorkbookMethod.ToggleStatusViewer:
                    IsStatusViewerOpen = !IsStatusViewerOpen;
                    return IsStatusViewerOpen ? "Status viewer opened" : "Status viewer closed";
                case WorkbookMethod.ViewAboutDialog:
                    AboutInfo info = new AboutInfo(m_workbook);
                    info.AddServerInfo("Server Version", ServerVersion);
                    DialogUtils.DisplayAboutBox("About", info);
                    return "About dialog shown";
                default:
                    throw new RTErrors.UnexpectedAutomationErrorException("Workbook command not available: " + method);
            }
        }

        /// <summary>The session, logging in with the auto-login credentials first when there is none.</summary>
        private WebAppSession LoggedInSession()
        {
            if (m_session == null)
            {
                var login = SessionManager.AutoLogin;
                m_session = WebAppSession.Login(m_startupInfo.AppRoot, m_definition.RemoteServletPath,
                    login == null ? null : login.Username, login == null ? null : login.Password);
                Logger.CommonLogger.LogInfo("Logged in to {0}", m_session.Servlet);
            }
            return m_session;
        }

        private void Logout()
        {
            if (m_session != null)
            {
                m_session.Logout();
                m_session = null;
            }
        }

        private sealed class StatusMessage
        {
            internal StatusMessage(string sheet, int row, string text)
            {
                Sheet = sheet;
                Row = row;
                Text = text;
            }

            internal string Sheet { get; private set; }

            internal int Row { get; private set; }

            internal string Text { get; private set; }
        }
    }
}
