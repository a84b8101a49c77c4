/*
 * Binds one Excel workbook to the add-in's mode-specific machinery, holding either a design-time
 * WorkbookDesigner or a runtime/test ExcelController, never both at once. Startup hooks workbook
 * events, builds the startup info, resolves the mode, then creates the matching designer or
 * controller and refreshes the ribbon. Mode switches come back through the stored callbacks into
 * ChangeMode, which re-reads the mode and rebuilds the designer or controller. Shutdown and orphan
 * cleanup release whichever is live and clear the state, and the COM-visible automation proxy
 * drives all of this for whichever workbook is current.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Excel;
using oracle.adf.client.windows.excel.client;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.client.automation;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.datamanager;
using System.Runtime.InteropServices;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.common;
using System.Diagnostics.CodeAnalysis;
using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.excel.common.omui;
using System.IO;
using oracle.adf.client.windows.excel.runtime;
using oracle.adf.client.windows.excel.runtime.automation;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.compdef.compatibility;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.runtime.res;
using oracle.adf.client.windows.excel.designtime;

namespace oracle.adf.client.windows.excel.client
{
    /// <summary>
    /// One instance per workbook; after Cleanup the workbook reference is null and the mode is
    /// NonIntegrated, so later calls see a detached object.
    /// </summary>
    internal class AdfdiWorkbook
    {
        /// <summary>
        /// Set by the constructor and cleared to null by Cleanup, so Workbook returns null once
        /// cleanup has run.
        /// </summary>
        private ExcelWorkbook m_workbook = null;
        /// <summary>
        /// Defaults to Designer until InitializeWorkbookMode reads the stored mode; Cleanup resets
        /// it to NonIntegrated.
        /// </summary>
        private StartupMode m_workbookMode = StartupMode.Designer;
        private bool m_started = false;

        /// <summary>
        /// Null until Startup builds it, which lets MarkWorkbookIfNeeded skip a save that fires
        /// before startup reaches that point.
        /// </summary>
        private ClientCompatibilty CompatibilityManager { get; set; }

        private ExcelController m_controller = null;
        private WorkbookDesigner m_designer = null;

        private WorkbookStartupInfo m_startupInfo = null;
        /// <summary>
        /// The two mode-switch delegates are created once in the constructor, so every designer and
        /// controller built later receives the same instances.
        /// </summary>
        private System.Action m_enterTestModeCallback = null;
        private System.Action m_exitTestModeCallback = null;
        /// <summary>
        /// Latches after the first successful mark so later saves do not mark the workbook again.
        /// </summary>
        private bool m_haveMarkedWorkbookIfNeeded = false;

        internal AdfdiWorkbook(ExcelWorkbook workbook)
        {
            m_workbook = workbook;

            m_enterTestModeCallback = EnterTestMode;
            m_exitTestModeCallback = ExitTestMode;
        }

        #region Properties

        internal WorkbookDesigner Designer
        {
            get
            {
                return m_designer;
            }
        }

        internal ExcelWorkbook Workbook
        {
            get
            {
                return m_workbook;
            }
        }

        /// <summary>
        /// Set true at the end of Startup and false by Cleanup.
        /// </summary>
        internal bool IsStarted
        {
            get
            {
                return m_started;
            }
            set
            {
                m_started = value;
            }
        }

        internal ExcelController RuntimeController
        {
            get
            {
                return m_controller;
            }
        }

        internal StartupMode WorkbookMode
        {
            get
            {
                return m_workbookMode;
            }
        }

        /// <summary>
        /// Maps the workbook mode to the ribbon layout; any unlisted mode falls back to the
        /// non-integrated ribbon, the same as NonIntegrated itself.
        /// </summary>
        internal RibbonState RibbonState
        {
            get
            {
                switch (WorkbookMode)
                {
                    case StartupMode.Designer:
                        return RibbonState.DesignTimeWorkbook;
                    case StartupMode.Tester:
                        return RibbonState.TestTimeWorkbook;
                    case StartupMode.Runtime:
                        return RibbonState.RunTimeWorkbook;
                    case StartupMode.NonIntegrated:
                        return RibbonState.NonIntegratedWorkbook;
                    default:
                        return RibbonState.NonIntegratedWorkbook;
                }
            }
        }

        internal Uri WebAppRootOverride { get; set; }

        internal string AppHomeOverride { get; set; }

        internal WorkbookStartupInfo StartupInfo
        {
            get
            {
                return m_startupInfo;
            }
        }

        #endregion Properties

        #region Startup

        /// <summary>
        /// Steps run in a fixed order: events are hooked first, the startup info must exist before
        /// the overrides and mode are applied to it, and the culture is set from the resolved mode
        /// before any designer or controller UI is created.
        /// </summary>
        internal void Startup()
        {
            HookEvents();

            m_startupInfo = new WorkbookStartupInfo(m_workbook);

            OverrideWebAppRootForTests();

            Logger.CommonLogger.LogVerbose("Overriding Workbook.ApplicationHomeFolder: {0}", AppHomeOverride);
            m_startupInfo.AppHomeOverride = AppHomeOverride;

            InitializeWorkbookMode();

            DialogUtils.UpdateCulture(m_workbookMode);

            // Runs before the compatibility manager is built from the same startup info.
            InitializeTemplateWorkbook();

            CompatibilityManager = new ClientCompatibilty(Workbook, m_startupInfo);

            // NonIntegrated is passed as the previous mode so neither the designer
            // reinitialization after test mode nor the design-to-test failure path is taken on
            // first start.
            StartupWorkbookForMode(StartupMode.NonIntegrated);

            IsStarted = true;
        }

        /// <summary>
        /// Only replaces the application root when an override was supplied; a null override leaves
        /// the value from the workbook untouched.
        /// </summary>
        private void OverrideWebAppRootForTests()
        {
            if (WebAppRootOverride == null)
            {
                return;
            }

            Logger.CommonLogger.LogInfo("Overriding web app root: {0}", WebAppRootOverride);
            m_startupInfo.AppRoot = WebAppRootOverride.ToString();
        }

        #endregion Startup

        #region Event Handling

        /// <summary>
        /// BeforeClose goes through the shared WorkbookEventManager while the save events attach
        /// directly, so UnhookEvents has to undo both routes.
        /// </summary>
        private void HookEvents()
        {
            WorkbookEventManager.Instance.AddWorkbookEventHandler(Workbook, WorkbookEventType.BeforeClose, HandleBeforeClose);
            Workbook.BeforeSave += HandleBeforeSave;
            Workbook.AfterSave += HandleAfterSave;
        }

        private void UnhookEvents()
        {
            WorkbookEventManager.Instance.RemoveWorkbookEventHandlers(Workbook);
            Workbook.BeforeSave -= HandleBeforeSave;
            Workbook.AfterSave -= HandleAfterSave;
        }

        #endregion Event Handling

        #region Mode Change Handling

        /// <summary>
        /// A stored NonIntegrated mode is treated as Designer, so after this call the mode is
        /// Designer, Runtime or Tester unless the stored value is something else; any failure to
        /// read the mode also falls back to Designer.
        /// </summary>
        private void InitializeWorkbookMode()
        {
            try
            {
                m_workbookMode = m_startupInfo.Mode;
                if (StartupMode.NonIntegrated == m_workbookMode)
                {
                    m_workbookMode = StartupMode.Designer;
                }
            }
            catch (Exception)
            {
                // can't read mode - assume designtime
                m_workbookMode = StartupMode.Designer;
            }
        }

        /// <summary>
        /// The old mode decides two special cases: Tester to Designer triggers a designer
        /// reinitialization, and a failure going from Designer to Tester is routed to
        /// ProcessDtToTstFailure instead of the general startup failure path.
        /// </summary>
        private void StartupWorkbookForMode(StartupMode oldMode)
        {
            // release any currently running design or runtime controller
            ReleaseDesignerController();

            try
            {
                if (StartupMode.Designer == m_workbookMode)
                {
                    CreateDesigner();
                    Logger.CommonLogger.LogInfo("Completed designer initialization for: {0}", Workbook);
                }
                else if (StartupMode.Runtime == m_workbookMode || StartupMode.Tester == m_workbookMode)
                {
                    CreateController();
                    m_controller.Initialize();

                    // Initialize can lead to the workbook being cleaned up; returning here skips
                    // the ribbon refresh and any further use of the cleared state.
                    if (IsCleanedUp)
                    {
                        // we're in the process of closing the workbook, so just return
                        return;
                    }

                    Logger.CommonLogger.LogInfo("Completed runtime initialization for: {0}", Workbook);
                }
                else
                {
                    // Reached only if the mode is something other than the three handled values,
                    // which sends control into the catch block and the general failure report.
                    throw new InvalidOperationException("Unexpected StartupMode. m_workbookMode=" + m_workbookMode);
                }

                if (StartupMode.Designer == m_workbookMode && StartupMode.Tester == oldMode)
                {
                    // the designer needs to restart itself for certain designer features to function properly.
                    // it is crucial for this to happen AFTER runtime/test-time controller initialization is complete
                    m_designer.Reinitialize();
                }

                Globals.Ribbons.AdfdiRibbon.Refresh(RibbonState);
            }
            catch (Exception e)
            {
                // For example, EnterTestMode passes Designer as the old mode; if the stored mode
                // now reads Tester and controller startup throws, the workbook is sent back to
                // design time rather than disabled.
                if (StartupMode.Tester == m_workbookMode && StartupMode.Designer == oldMode)
                {
                    ProcessDtToTstFailure(e);
                    return;
                }

                ProcessStartupFailure(e);
            }
        }

        /// <summary>
        /// Subscribes to the controller's fatal-error and ribbon-refresh events;
        /// ReleaseDesignerController removes these same handlers before disposing it.
        /// </summary>
        private void CreateController()
        {
            m_controller = new ExcelController(Workbook, m_exitTestModeCallback, m_startupInfo);
            m_controller.FatalRuntimeErrorEvent += HandleFatalRuntimeErrorEvent;
            m_controller.RibbonRefreshRequest += HandleRuntimeRibbonRefreshRequest;
            Globals.Ribbons.AdfdiRibbon.ActivateRuntimeTab();
        }

        private void CreateDesigner()
        {
            m_designer = new WorkbookDesigner(Workbook, m_enterTestModeCallback, m_startupInfo, RestartDesigner);
            Globals.Ribbons.AdfdiRibbon.ActivateDesignerTab();
        }

        /// <summary>
        /// Passes Designer as the old mode because the workbook is leaving design time; the new
        /// mode is whatever the startup info now holds.
        /// </summary>
        private void EnterTestMode()
        {
            ChangeMode(StartupMode.Designer);
        }

        /// <summary>
        /// Returns false when the mode change did not leave a designer in place, for example when
        /// the stored mode is runtime or startup failed.
        /// </summary>
        private bool RestartDesigner()
        {
            ChangeMode(StartupMode.Designer);
            if (m_designer != null)
            {
                m_designer.Reinitialize();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes Tester as the old mode, which makes StartupWorkbookForMode reinitialize the
        /// designer if the new mode is Designer.
        /// </summary>
        private void ExitTestMode()
        {
            ChangeMode(StartupMode.Tester);
        }

        /// <summary>
        /// Re-reads the mode and culture before rebuilding, so the stored mode must already be
        /// updated when this is called.
        /// </summary>
        private void ChangeMode(StartupMode oldMode)
        {
            InitializeWorkbookMode();

            DialogUtils.UpdateCulture(m_workbookMode);

            StartupWorkbookForMode(oldMode);
        }

        #endregion Mode Change Handling

        #region Shutdown & Cleanup

        /// <summary>
        /// The controller is told about the shutdown only in runtime or test mode; Cleanup then
        /// runs in every case.
        /// </summary>
        internal void Shutdown(bool lastRuntimeWorkbook)
        {
            if ((m_controller != null) &&
                ((WorkbookMode == StartupMode.Runtime) || (WorkbookMode == StartupMode.Tester)))
            {
                m_controller.HandleWorkbookShutdown(lastRuntimeWorkbook);
            }

            Cleanup();
        }

        /// <summary>
        /// The finally block makes sure Cleanup runs even if the designer's or controller's orphan
        /// cleanup throws.
        /// </summary>
        internal void CleanupOrphan()
        {
            try
            {
                if (WorkbookMode == StartupMode.Runtime || WorkbookMode == StartupMode.Tester)
                {
                    if (m_controller != null)
                    {
                        m_controller.CleanupOrphan();
                    }
                }
                else if (WorkbookMode == StartupMode.Designer)
                {
                    if (m_designer != null)
                    {
                        m_designer.CleanupOrphan();
                    }
                }
                else
                {
                    Logger.CommonLogger.LogVerbose("unexpected startup mode: {0}", WorkbookMode);
                }
            }
            finally
            {
                Cleanup();
            }
        }

        /// <summary>
        /// Guarded by IsCleanedUp so a second call, from Shutdown, CleanupOrphan or startup
        /// failure, does nothing.
        /// </summary>
        private void Cleanup()
        {
            if (IsCleanedUp)
            {
                return;
            }

            UnhookEvents();

            ReleaseDesignerController();

            m_workbook = null;
            m_workbookMode = StartupMode.NonIntegrated;
            IsStarted = false;
            IsCleanedUp = true;
        }

        /// <summary>
        /// Event handlers are detached before Dispose so a disposing controller cannot raise events
        /// back into this workbook.
        /// </summary>
        private void ReleaseDesignerController()
        {
            // Tracks whether anything was disposed so memory is compacted only when a designer or
            // controller was actually released.
            var releasedAnController = false;

            if (m_controller != null)
            {
                m_controller.FatalRuntimeErrorEvent -= HandleFatalRuntimeErrorEvent;
                m_controller.RibbonRefreshRequest -= HandleRuntimeRibbonRefreshRequest;
                m_controller.Dispose();
                m_controller = null;
                releasedAnController = true;
            }

            if (m_designer != null)
            {
                m_designer.Dispose();
                m_designer = null;
                releasedAnController = true;
            }

            if (releasedAnController)
            {
                // we just released one or more controllers, which means they may have been holding on to
                // some large-ish chunk of memory. we want to try and encourage that memory to be released,
                // so we call into excel to compact whatever memory it can in that process
                ExcelApplication.Instance.CompactMemory(true);
            }

            Logger.CommonLogger.LogVerbose("controllers: {0}, designers: {1}", ExcelController.GlobalCount, WorkbookDesigner.GlobalCount);
        }

        #endregion Shutdown & Cleanup

        #region Misc

        /// <summary>
        /// Checked by StartupWorkbookForMode and ProcessStartupFailure to avoid touching state that
        /// Cleanup has already cleared.
        /// </summary>
        private bool IsCleanedUp { get; set; }

        /// <summary>
        /// If the compatibility manager does not exist yet, the flag stays false so the next save
        /// tries again.
        /// </summary>
        private void MarkWorkbookIfNeeded()
        {
            if (m_haveMarkedWorkbookIfNeeded)
            {
                return;
            }

            if (CompatibilityManager == null)
            {
                return;
            }

            CompatibilityManager.MarkWorkbookForThisClient();

            m_haveMarkedWorkbookIfNeeded = true;
        }

        /// <summary>
        /// An enabled version of "0" marks a template workbook and is replaced with the add-in's
        /// own version string; null or any other value is only logged and left as is.
        /// </summary>
        private void InitializeTemplateWorkbook()
        {
            string enabledVersion = m_startupInfo.EnabledVersion;

            if (enabledVersion == null)
            {
                Logger.CommonLogger.LogVerbose("Not a template workbook. Enabled version not set.");
            }
            else if ("0".Equals(enabledVersion))
            {
                Logger.CommonLogger.LogVerbose("setting enabled release number in 'template' workbook '{0}' to '{1}'", Workbook, "5.0.5.21758");
                m_startupInfo.EnabledVersion = "5.0.5.21758";
            }
            else
            {
                Logger.CommonLogger.LogVerbose("Not a template workbook. Enabled version is {0}", enabledVersion);
            }
        }

        #endregion Misc

        #region Handle File Saved Event

        /// <summary>
        /// Forwards to the controller when one exists, otherwise to the designer; exceptions are
        /// logged and swallowed, and the workbook manager is notified in the finally block whether
        /// or not forwarding succeeded.
        /// </summary>
        private void ProcessMarkedAsFinal()
        {
            try
            {
                ExcelWorkbook workbook = Workbook;
                Logger.CommonLogger.LogVerbose("entry: workbook has been marked as final: {0}", workbook);

                if (RuntimeController != null)
                {
                    RuntimeController.ProcessMarkedAsFinal();
                }
                else if (Designer != null)
                {
                    Designer.ProcessMarkedAsFinal();
                }
                else
                {
                    Logger.CommonLogger.LogVerbose("no designer or controller available for workbook marked as final: {0}", workbook);
                }
            }
            catch (Exception e)
            {
                Logger.CommonLogger.LogVerbose("exception raised while processing workbook marked as final: {0} {1}", e.GetType().Name, e.Message);
            }
            finally
            {
                WorkbookManager.Instance.ProcessWorkbookMarkedAsFinal(this);
                Logger.CommonLogger.LogVerbose("exit");
            }
        }

        #endregion Handle File Saved Event

        #region Handle Events

        /// <summary>
        /// Only runtime and test modes have a controller to shut down; in design mode closing needs
        /// nothing here.
        /// </summary>
        private void HandleBeforeClose(object sender, WorkbookEventArgs e)
        {
            if (WorkbookMode == StartupMode.Runtime || WorkbookMode == StartupMode.Tester)
            {
                RuntimeController.Shutdown();
            }
        }

        /// <summary>
        /// Marking happens before the save so the compatibility mark is written into the saved
        /// file.
        /// </summary>
        private void HandleBeforeSave(object sender, System.EventArgs e)
        {
            MarkWorkbookIfNeeded();
        }

        /// <summary>
        /// Only saves that leave the workbook marked as final trigger the final-state processing.
        /// </summary>
        private void HandleAfterSave(object sender, WorkbookEventArgs e)
        {
            if (Workbook.Final)
            {
                ProcessMarkedAsFinal();
            }
        }

        /// <summary>
        /// A connection failure the controller can report replaces the generic toggle-mode error,
        /// so the user sees one message rather than two.
        /// </summary>
        private void ProcessDtToTstFailure(Exception ex)
        {
            string title = ExcelCommonResources.CannotToggleModeTitle;
            if (m_controller != null &&
                m_controller.TryReportConnectionFailure(ExcelCommonResources.WorkbookInitBusinessOperation, ExcelCommonResources.WorkbookInitFailureConsequence))
            {
                // reported with connection failure
            }
            else
            {
              MsgUtils.ReportError(title, ExcelCommonErrors.ErrorCannotToggleModeToTest.Message, ex);
            }

            // If we failed to start Test-Time, we want to restart DesignTime, so let's re-engage.
            if (m_controller != null)
            {
                m_controller.ExitTestMode("StartupWorkbookForMode");
            }
            else
            {
                // no controller to leave test mode through: store design mode and restart it here
                m_startupInfo.Mode = StartupMode.Designer;
                ExitTestMode();
            }
        }

        /// <summary>
        /// Disables the workbook: the manager is told of the fatal error and the designer or
        /// controller is released, unless cleanup has already done so.
        /// </summary>
        private void ProcessStartupFailure(Exception ex)
        {
            Logger.CommonLogger.LogVerbose("encountered startup failure for workbook; disabling interactions with workbook");

            // Computed before ReleaseDesignerController runs, because that call sets m_controller
            // to null and the report would then be impossible.
            bool startupWasReported = m_controller != null &&
                m_controller.TryReportConnectionFailure(ExcelCommonResources.WorkbookInitBusinessOperation, ExcelCommonResources.WorkbookInitFailureConsequence);

            // Captured before the workbook manager is notified and the controllers are released,
            // so the message matches the mode that failed.
            StartupMode mode = m_workbookMode;
            if (!IsCleanedUp)
            {
                WorkbookManager.Instance.ProcessFatalWorkbookError(this);
                ReleaseDesignerController();
            }

            if (!startupWasReported)
            {
                bool isIncompataibleWorkbookMetadataEx = ex is IncompatibleWorkbookMetadataException;
                bool isCompDefDeserializationEx = ex is CompDefDeserializationException;
                string msg;
                Exception eBeingRepoted;
                // Metadata incompatibility and definition deserialization failures are wrapped in
                // a workbook-disabled exception with no separate message; every other failure uses
                // the mode-specific init message with the original exception.
                if (isIncompataibleWorkbookMetadataEx || isCompDefDeserializationEx)
                {
                    msg = null;
                    eBeingRepoted = new ExcelCommonErrors.WorkbookDisabledDueToIncompatibilityException(ex, "Oracle ADF Desktop Integration Add-in for Excel");
                }
                else
                {
                    msg = GetInitFailedMessage(mode);
                    eBeingRepoted = ex;
                }
                MsgUtils.ReportError(msg, eBeingRepoted);
            }
        }

        /// <summary>
        /// Designer maps to the design-time message, Runtime and Tester to the runtime message, and
        /// any other mode to the generic one.
        /// </summary>
        private string GetInitFailedMessage(StartupMode mode)
        {
            if (mode == StartupMode.Designer)
            {
                return ExcelCommonErrors.ErrorDtInitFailed.Message;
            }
            else if (mode == StartupMode.Runtime || mode == StartupMode.Tester)
            {
                return ExcelCommonErrors.ErrorRtInitFailed.Message;
            }
            else
            {
                return ExcelCommonErrors.ErrorOtherInitFailed.Message;
            }
        }

        /// <summary>
        /// Fatal controller errors are ignored in test mode and only escalate to the workbook
        /// manager in runtime mode; design mode has no controller subscribed.
        /// </summary>
        private void HandleFatalRuntimeErrorEvent(object sender, EventArgs e)
        {
            if (m_workbookMode == StartupMode.Tester)
            {
                return;
            }

            if (m_workbookMode == StartupMode.Runtime)
            {
                WorkbookManager.Instance.ProcessFatalWorkbookError(this);
            }
        }

        private void HandleRuntimeRibbonRefreshRequest(object sender, EventArgs e)
        {
            Logger.CommonLogger.LogVerbose("refreshing runtime ribbon for workbook: {0}", Workbook);
            Globals.Ribbons.AdfdiRibbon.RefreshRuntimeTab(RibbonState);
        }

        #endregion Handle Events
    }

    /// <summary>
    /// Reclaims nothing and always reports zero items reclaimed.
    /// </summary>
    internal sealed class AdfdiWorkbookCollection : ReclaimableWorkbookDictionary<AdfdiWorkbook>
    {
        public override int ReclaimItems()
        {
            return 0;
        }
    }

    /// <summary>
    /// COM entry point for automation clients; every member acts on whichever workbook the
    /// WorkbookManager reports as current, not on a fixed workbook.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ExcludeFromCodeCoverage]
    public sealed class AdfdiAutomationProxy : StandardOleMarshalObject, IAdfdiAutomationProxy
    {
        /// <summary>
        /// Throws rather than returning null, so every member that reads it fails with an
        /// automation error when no integrated workbook is active.
        /// </summary>
        static AdfdiWorkbook CurrentAdfdiWorkbook
        {
            get
            {
                var currentWorkbook = WorkbookManager.Instance.CurrentAdfdiWorkbook;
                if (currentWorkbook == null)
                {
                    throw new RTErrors.UnexpectedAutomationErrorException("There is no active ADFdi-enabled workbook.");
                }
                return currentWorkbook;
            }
        }

        /// <summary>
        /// Accepts only Tester or Runtime, the modes in which a runtime controller exists.
        /// </summary>
        static void AssertAdfdiRuntime()
        {
            var mode = CurrentAdfdiWorkbook.WorkbookMode;
            if (mode != StartupMode.Tester && mode != StartupMode.Runtime)
            {
                throw new RTErrors.UnexpectedAutomationErrorException("Unexpected workbook mode: " + mode);
            }
        }

        /// <summary>
        /// Asserts the mode first, so the controller is present before its automation proxy is
        /// read.
        /// </summary>
        static RuntimeAutomationProxy Runtime
        {
            get
            {
                AssertAdfdiRuntime();
                return CurrentAdfdiWorkbook.RuntimeController.AutomationProxy;
            }
        }

        public void Login()
        {
            AssertAdfdiRuntime();
            Globals.Ribbons.AdfdiRibbon.InvokeRibbonControlEventHandler("Login");
        }

        public void Logout()
        {
            AssertAdfdiRuntime();
            Globals.Ribbons.AdfdiRibbon.InvokeRibbonControlEventHandler("Logout");
        }

        public void ToggleStatusViewer()
        {
            AssertAdfdiRuntime();
            Globals.Ribbons.AdfdiRibbon.InvokeRibbonControlEventHandler("ToggleStatusViewer");
        }

        public bool IsStatusViewerOpen()
        {
            return Runtime.IsStatusViewerOpen();
        }

        [Obsolete("Use InvokeWorksheetRibbonCommand")]
        public void InvokeButton(string buttonID)
        {
            InvokeWorksheetCommand(buttonID);
        }

        [Obsolete("Use InvokeWorksheetRibbonCommand")]
        public void InvokeWorksheetCommand(string commandID)
        {
            // Pending headless errors are thrown before the command runs, so an automation client
            // sees earlier failures instead of having them hidden by a new action.
            SafeExcelEventHandler.Invoke(() =>
            {
                AssertNoHeadlessErrors();
                Runtime.InvokeWorksheetCommand(commandID);
            });
        }

        public void InvokeWorksheetRibbonCommand(string commandID)
        {
            AssertAdfdiRuntime();
            Globals.Ribbons.AdfdiRibbon.InvokeWorksheetAction(commandID);
        }

        /// <summary>
        /// Uses the active sheet, not the current workbook, to resolve the address, and does no
        /// mode check.
        /// </summary>
        public void RaiseCellDoubleClickEvent(string cellAddress)
        {
            Logger.CommonLogger.LogInfo("Raising double-click event at cellAddress: {0}", cellAddress);
            ExcelApplication.Instance.RaiseCellDoubleClickEvent(ExcelApplication.Instance.ActiveSheet.GetRange(cellAddress));
            Logger.CommonLogger.LogVerbose("exit");
        }

        public void InvokeDoubleClickActionSet(string cellAddress)
        {
            SafeExcelEventHandler.Invoke(() =>
            {
                AssertNoHeadlessErrors();
                Runtime.InvokeDoubleClickActionSet(cellAddress);
            });
        }

        /// <summary>
        /// The three Register calls queue scripted answers with the headless task manager; nothing
        /// is shown or clicked here.
        /// </summary>
        public void RegisterWebDialogClick(string page, string elementId)
        {
            HeadlessTasksManager.Instance.RegisterWebDialogClick(page, elementId);
        }

        public void RegisterWebDialogTextEntry(string page, string elementId, string value)
        {
            HeadlessTasksManager.Instance.RegisterWebDialogTextEntry(page, elementId, value);
        }

        public void RegisterMdlpDialogChoice(int row, bool accept)
        {
            HeadlessTasksManager.Instance.RegisterMdlpDialogChoice(row, accept);
        }

        public void SetHeadlessMode(bool headless)
        {
            ClientInfo.Instance.Headless.Enabled = headless;
        }

        /// <summary>
        /// The number of errors encountered since the headless status
        /// was set to true.
        /// </summary>
        public int GetHeadlessErrorCount()
        {
            return ClientInfo.Instance.Headless.ErrorCount;
        }

        public void ResetHeadlessErrorCount()
        {
            ClientInfo.Instance.Headless.ClearErrorsList();
        }

        /// <summary>
        /// Throws only when at least one error is recorded, with the dump of all recorded errors as
        /// the message; the count is not cleared here.
        /// </summary>
        public void AssertNoHeadlessErrors()
        {
            if (ClientInfo.Instance.Headless.ErrorCount == 0) return;
            // CCF needs to get errors, so we need to return them in this call
            Logger.CommonLogger.LogVerbose("Reporting headless errors to automation client.");
            throw new AdfdiException(ClientInfo.Instance.Headless.GetErrorsDump());
        }

        public string GetWorksheetStatusSummary()
        {
            return Runtime.GetWorksheetStatusSummary();
        }

        public string[] GetWorksheetStatusMessages()
        {
            return Runtime.GetWorksheetStatusMessages();
        }

        public string[] GetCurrentRowStatusMessages()
        {
            return Runtime.GetCurrentRowStatusMessages();
        }

        public string GetWebAppRoot()
        {
            return CurrentAdfdiWorkbook.StartupInfo.AppRoot;
        }

        public void SetWebAppRoot(string webAppRoot)
        {
            SafeExcelEventHandler.Invoke(() =>
            {
                AssertNoHeadlessErrors();
                Runtime.SetWebAppRoot(webAppRoot);
            });
        }

        /// <summary>
        /// Builds the banner from a fixed product name and version, without touching any workbook.
        /// </summary>
        public string GetVersion()
        {
            return StringHelper.SafeFormat(ExcelCommonResources.AutomationBanner,
                "Oracle ADF Desktop Integration Add-in for Excel", "5.0.5.21758");
        }

        public string GetServerVersion()
        {
            return Runtime.GetServerVersion();
        }

        /// <summary>
        /// The reverse of the runtime checks: test mode can be started only from design mode, and
        /// any other mode throws with the workbook name, or "null" if the workbook was already
        /// cleaned up.
        /// </summary>
        public void StartTestMode()
        {
            AdfdiWorkbook workbook = CurrentAdfdiWorkbook;
            if (workbook.WorkbookMode == StartupMode.Designer)
            {
                Globals.Ribbons.AdfdiRibbon.InvokeRibbonControlEventHandler("StartTestMode");
            }
            else
            {
                string wbName = workbook.Workbook != null ? workbook.Workbook.Name : "null";
                string msg = StringHelper.SafeFormat("Unexpected workbook mode: {0} in workbook: {1}", workbook.WorkbookMode, wbName);
                throw new ExcelCommonErrors.UnexpectedAutomationErrorException(msg);

            }
        }

        /// <summary>
        /// Requires runtime or test mode before asking the ribbon to stop test mode.
        /// </summary>
        public void StopTestMode()
        {
            AssertAdfdiRuntime();
            Globals.Ribbons.AdfdiRibbon.InvokeRibbonControlEventHandler("InvokeStopTestMode");
        }

        public void SetAutoLoginInfo(string formElement, string userNameElement, string userNameValue, string passwordElement, string passwordValue)
        {
            SessionManager.SetAutoLoginInfo(formElement, userNameElement, userNameValue, passwordElement, passwordValue);
        }

        /// <summary>
        /// Unpacks the structure into the same call that SetAutoLoginInfo makes.
        /// </summary>
        public void SetAutoLogin(AutoLoginInfo autoLoginInfo)
        {
            SessionManager.SetAutoLoginInfo(autoLoginInfo.FormElement, autoLoginInfo.UsernameElement, autoLoginInfo.Username, autoLoginInfo.PasswordElement, autoLoginInfo.Password);
        }

        /// <summary>
        /// Returns the unparsed mode string from the startup info, not the resolved WorkbookMode.
        /// </summary>
        public string GetWorkbookMode()
        {
            return CurrentAdfdiWorkbook.StartupInfo.RawMode;
        }

        /// <summary>
        /// Frames the message with dashes matching the line length; for caller "A" and message "hi"
        /// the line is "|A: hi|" (7 characters) between two rows of 7 dashes.
        /// </summary>
        public void LogInfo(string callerID, string message)
        {
            string line = string.Format("|{0}: {1}|", callerID, message);
            string separator = new string('-', line.Length);
            Logger.CommonLogger.LogInfo(separator);
            Logger.CommonLogger.LogInfo(line);
            Logger.CommonLogger.LogInfo(separator);
        }

        /// <summary>
        /// Stored on the workbook manager, not on the current workbook.
        /// </summary>
        public void SetAppHomeOverride(string appHomeFolder)
        {
            Logger.CommonLogger.LogInfo("Set override for Workbook.ApplicationHomeFolder: {0}", appHomeFolder);
            WorkbookManager.Instance.AppHomeOverride = appHomeFolder;
        }

        /// <summary>
        /// The Uri constructor throws for a null or malformed string, so nothing is stored in that
        /// case.
        /// </summary>
        public void SetWebAppRootOverride(string webAppRoot)
        {
            Logger.CommonLogger.LogInfo("Set override for WebAppRoot: {0}", webAppRoot);
            WorkbookManager.Instance.WebAppRootOverride = new Uri(webAppRoot);
        }
    }
}
