namespace oracle.adf.client.windows.excel.client
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Forms;
    using oracle.adf.client.windows.common;
    using oracle.adf.client.windows.common.internet.http;
    using oracle.adf.client.windows.common.logging;
    using oracle.adf.client.windows.common.resources;
    using oracle.adf.client.windows.common.ui;
    using oracle.adf.client.windows.common_internal;
    using oracle.adf.client.windows.common_internal.util;
    using oracle.adf.client.windows.excel.common;
    using oracle.adf.client.windows.excel.common.res;
    using oracle.adf.client.windows.excel.common.util;
    using oracle.adf.client.windows.excel.common.workbook;
    using oracle.adf.client.windows.excel.om.api;

    /// <summary>Singleton responsible for providing general management of Excel Workbooks enabled via the 
    /// Add-in.
    /// </summary>
    internal sealed class WorkbookManager
    {
        #region static fields
        /// <summary>Singleton instance.
        /// </summary>
        private static readonly WorkbookManager s_instance = new WorkbookManager();
        #endregion static fields

        #region general fields
        /// <summary>Map of enabled workbooks.
        /// </summary>
        AdfdiWorkbookCollection m_adfdiWorkbooks;

        /// <summary>Indicates that a workbook was just opened and its deferred open tasks
        /// still need to run when it is activated.
        /// </summary>
        bool m_workbookJustOpened;

        /// <summary>Lazily created automation proxy.
        /// </summary>
        AdfdiAutomationProxy m_automationProxy;

        /// <summary>Collection of workbooks that are incompatible with the add-in.  Used to suppress duplicate alerts
        /// of incompatible workbooks, which can be encountered multiple times, such as on app scope startup and workbook open and
        /// workbook activation.
        /// </summary>
        WorkbookCollection m_incompatibleWorkbooks;

        /// <summary>Collection of workbooks that are ignored by the Add-in, such as workbooks
        /// marked as final.
        /// </summary>
        WorkbookCollection m_ignoredAlaiWorkbooks;

        /// <summary>Magellan mode indicates that workbooks that are not in design mode
        /// are ignored by the Add-in.
        /// </summary>
        bool m_magellanMode;
        #endregion general fields

        #region constructor
        /// <summary>Private constructor that prevents the default construction (App scoped)
        /// Only singleton may instantiate this class.
        /// </summary>
        private WorkbookManager()
        {
            // bridge Add-in and OM
            ExcelApplication.CreateInstance(Globals.ThisAddIn.Application, Globals.Factory, Globals.ThisAddIn.CustomTaskPanes);

            // setup client info implementation
            ClientInfo.Instance = new oracle.adf.client.windows.excel.common.ExcelClientInfo();

            // create enabled workbooks dictionary
            m_adfdiWorkbooks = new AdfdiWorkbookCollection();

            this.AlwaysOnLogger = new AdfdiAlwaysOnLogger();
            // we even allow us to disable ourselves using an undocumented switch
            if (!AppSettingsUtils.GetString("adfdi.logging.AlwaysOn", "enabled").Equals("disabled"))
            {
                this.AlwaysOnLogger.Enable();
            }
        }
        #endregion constructor

        #region properties
        /// <summary> Gets the singleton instance of the Workbook Manager
        /// </summary>
        internal static WorkbookManager Instance
        {
            get
            {
                return WorkbookManager.s_instance;
            }
        }

        /// <summary>Gets the ADFdiWorkbook associated with the active Excel workbook.
        /// Returns null if the active Excel workbook isn't one the WorkbookManager 
        /// is tracking.
        /// </summary>
        internal AdfdiWorkbook CurrentAdfdiWorkbook
        {
            get
            {
                // get reference to the active workbook
                ExcelWorkbook workbook = ExcelApplication.Instance.ActiveWorkbook;
                if (workbook == null)
                {
                    return null;
                }
                // attempt to find corresponding entry in cache
                return this.FindAdfdiWorkbook(workbook);
            }
        }

        /// <summary>Gets the automation proxy, creating it on first use.
        /// </summary>
        internal AdfdiAutomationProxy AutomationProxy
        {
            get
            {
                if (this.m_automationProxy == null)
                {
                    this.m_automationProxy = new AdfdiAutomationProxy();
                }
                return this.m_automationProxy;
            }
        }

        /// <summary>Gets or sets the web app root override that is handed to each
        /// workbook registered with the add-in.
        /// </summary>
        internal Uri WebAppRootOverride
        {
            get;
            set;
        }

        /// <summary>Gets or sets the application home override that is handed to each
        /// workbook registered with the add-in.
        /// </summary>
        internal string AppHomeOverride
        {
            get;
            set;
        }
        #endregion properties

        #region internal methods
        /// <summary>Provides start-up initialization tasks.
        /// </summary>
        internal void Startup()
        {
            Logger.CommonLogger.LogInfo("{0} version {1} loading", "Oracle ADF Desktop Integration Add-in for Excel", "12.2.1.5.0 (5.0.5.21758)");

            // obtain and manage UI preferences whose initialization needs to occur in-process
            ProcessUIPrefs();

            // Locale must be set before DialogUtils.UpdateCulture below, which configures
            // resources from it.
            InitializeLocale();

            // configure resources to use the current workbook locale
            DialogUtils.UpdateCulture(StartupMode.NotSupported);

            // tell the InstallerInfo to log its values now that logging is setup
            InstallerInfo.Instance.LogInstallationType();

            AddinConfiguration.LogConfiguration();

            // Events are hooked only after locale, resources and configuration logging are set up,
            // so handlers never run against an uninitialised culture.
            this.HookAppScopeEvents();

            // A workbook that is already open when the add-in loads raises no WorkbookOpened
            // event, so it is handled here directly, in the same way as an activation.
            ExcelWorkbook activeWorkbook = ExcelApplication.Instance.ActiveWorkbook;
            if (activeWorkbook != null)
            {
                // handle a workbook that is already active when the add-in starts
                WorkbookType wt = new WorkbookType(activeWorkbook);
                this.HandleActivatedOrOpenedWorkbook(activeWorkbook, wt);
                // notify any preferences listeners
                WorkbookEventManager.Instance.RaiseWorkbookEvent(activeWorkbook, WorkbookEventType.WorkbookActivate);
                // release interop objects held for a non-integrated workbook
                if (WorkbookTypeValue.NotSupported == wt.Value)
                {
                    ExcelApplication.Instance.ReleaseInteropObjects();
                }
            }

            // apply logging preferences
            ProcessLoggingPrefs();
            Logger.CommonLogger.LogVerbose("exit");
        }

        /// <summary>Provides shutdown tasks
        /// </summary>
        internal void Shutdown()
        {
            Logger.CommonLogger.LogVerbose("Shutting down.");
            this.UnhookAppScopeEvents();

            ParentWindow.ReleaseInstance();

            // release the HttpsConnections so that memory doesn't leak
            HttpsConnections.ReleaseInstance();

            Logger.CommonLogger.LogInfo("{0} shut down", "Oracle ADF Desktop Integration Add-in for Excel");
        }

        /// <summary>Enables a plain workbook for the add-in after confirming with the user.
        /// </summary>
        /// <returns>true if the workbook was enabled.</returns>
        internal bool EnableWorkbookForAdfdi(ExcelWorkbook workbook)
        {
            if (!this.CanBeEnabled(workbook))
            {
                return false;
            }

            string prompt = StringHelper.SafeFormat(ExcelCommonResources.EnablePlainWorkbookPrompt, "Oracle ADF Desktop Integration");
            string caption = ExcelCommonResources.EnableWorkbookCaption;
            DialogResult answer = MsgUtils.Message(prompt, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (answer != DialogResult.Yes)
            {
                return false;
            }

            // The workbook is initialised before it is registered and started, so Startup sees the
            // new workbook's settings. Declining the prompt leaves the workbook unchanged.
            ParameterSheet.InitializeNewWorkbook(workbook);
            this.RegisterWorkbook(workbook).Startup();
            return true;
        }

        /// <summary>Gets the ribbon state for the active workbook.
        /// </summary>
        internal RibbonState GetRibbonState()
        {
            ExcelWorkbook activeWorkbook = ExcelApplication.Instance.ActiveWorkbook;
            if (activeWorkbook == null)
            {
                return RibbonState.NoWorkbook;
            }

            AdfdiWorkbook adfdiWorkbook = this.FindAdfdiWorkbook(activeWorkbook);
            if (adfdiWorkbook != null)
            {
                return adfdiWorkbook.RibbonState;
            }

            // Ignored and incompatible workbooks both show IgnoredWorkbook. A workbook that is
            // neither tracked nor listed as ignored or incompatible falls through to
            // NonIntegratedWorkbook.
            if (this.IsIgnoredAlaiWorkbook(activeWorkbook))
            {
                return RibbonState.IgnoredWorkbook;
            }

            if (WorkbookManager.Instance.IsIncompatibleWorkbook(activeWorkbook))
            {
                return RibbonState.IgnoredWorkbook;
            }

            return RibbonState.NonIntegratedWorkbook;
        }

        /// <summary>Stops tracking a workbook that encountered a fatal error.
        /// </summary>
        internal void ProcessFatalWorkbookError(AdfdiWorkbook adfdiWorkbook)
        {
            this.IgnoreWorkbook(adfdiWorkbook);
        }

        /// <summary>Stops tracking a workbook that has been marked as final.
        /// </summary>
        internal void ProcessWorkbookMarkedAsFinal(AdfdiWorkbook adfdiWorkbook)
        {
            Logger.CommonLogger.LogVerbose("entry: {0}", adfdiWorkbook.Workbook);
            this.IgnoreWorkbook(adfdiWorkbook);
            Logger.CommonLogger.LogVerbose("exit");
        }

        /// <summary>Toggles Magellan mode and tells the user about the new setting.
        /// </summary>
        [Conditional("DEBUG")]
        [ExcludeFromCodeCoverage]
        internal void ToggleMagellanMode()
        {
            this.m_magellanMode = !this.m_magellanMode;
            string state = this.m_magellanMode ? "enabled" : "disabled";
            MsgUtils.Alert(string.Format("Magellan mode is {0}.", state), "Magellan Mode", MessageBoxIcon.Asterisk);
        }
        #endregion internal methods

        #region event handling
        /// <summary>Hooks the application scope workbook events.
        /// </summary>
        private void HookAppScopeEvents()
        {
            ExcelApplication application = ExcelApplication.Instance;
            application.WorkbookActivated += this.HandleWorkbookActivated;
            application.WorkbookDeactivated += this.HandleWorkbookDeactivated;
            application.WorkbookOpened += this.HandleWorkbookOpened;
            application.WorkbookBeforeClose += this.HandleWorkbookBeforeClose;
        }

        /// <summary>Unhooks the application scope workbook events.
        /// </summary>
        private void UnhookAppScopeEvents()
        {
            ExcelApplication application = ExcelApplication.Instance;
            application.WorkbookActivated -= this.HandleWorkbookActivated;
            application.WorkbookDeactivated -= this.HandleWorkbookDeactivated;
            application.WorkbookOpened -= this.HandleWorkbookOpened;
            application.WorkbookBeforeClose -= this.HandleWorkbookBeforeClose;
        }

        /// <summary>Hooks the workbook scope events of a tracked workbook.
        /// </summary>
        private void HookWorkbookScopeEvents(AdfdiWorkbook adfdiWorkbook)
        {
            adfdiWorkbook.Workbook.VstoShutdownEvent += this.HandleWorkbookShutdown;
        }

        /// <summary>Unhooks the workbook scope events of a tracked workbook.
        /// </summary>
        private void UnhookWorkbookScopeEvents(AdfdiWorkbook adfdiWorkbook)
        {
            adfdiWorkbook.Workbook.VstoShutdownEvent -= this.HandleWorkbookShutdown;
        }

        /// <summary>Handles application scope WorkbookActivated event
        /// </summary>
        private void HandleWorkbookActivated(object sender, WorkbookEventArgs e)
        {
            const string eventName = "WorkbookManager.WorkbookActivate";

            // note that WorkbookActivated means the workbook has just become foreground, but DOES NOT imply a window has been given focus
            // (which fires a Window scope event to track).
            ExcelWorkbook activatedWorkbook = e.Workbook;
            LogEvent(eventName, activatedWorkbook);

            // determine the workbook type to determine how to proceed
            WorkbookType wt = new WorkbookType(activatedWorkbook);
            // Activation is handled only when the activated workbook is the one Excel reports as
            // active. A skipped event leaves m_workbookJustOpened set, so the deferred open tasks
            // wait for an activation that is accepted.
            if (!IgnoreWorkbookActivatedEvent(activatedWorkbook))
            {
                // handle the new workbook
                this.HandleActivatedOrOpenedWorkbook(activatedWorkbook, wt);

                // run the deferred open tasks now that the workbook has been handled
                if (this.m_workbookJustOpened)
                {
                    // The WorkbookOpen event is raised only after HandleActivatedOrOpenedWorkbook
                    // has run. This means listeners see the workbook already registered and
                    // started when it is integrated.
                    this.DoDeferredWorkbookOpenTasks(activatedWorkbook);
                }

                // notify any preferences listeners
                Logger.CommonLogger.LogVerbose("raising activate event for: {0}", activatedWorkbook);
                WorkbookEventManager.Instance.RaiseWorkbookEvent(activatedWorkbook, WorkbookEventType.WorkbookActivate);
            }
            // This check sits outside the ignore test, so interop objects are released for a
            // non-integrated workbook even when the activation itself was skipped.
            if (WorkbookTypeValue.NotSupported == wt.Value)
            {
                ExcelApplication.Instance.ReleaseInteropObjects();
            }
        }

        /// <summary>Handles WorkbookOpen deferral
        /// </summary>
        private void DoDeferredWorkbookOpenTasks(ExcelWorkbook workbook)
        {
            try
            {
                Logger.CommonLogger.LogVerbose("processing deferred WorkbookOpened tasks for: {0}", workbook);
                WorkbookEventManager.Instance.RaiseWorkbookEvent(workbook, WorkbookEventType.WorkbookOpen);
                Logger.CommonLogger.LogVerbose("exit");
            }
            finally
            {
                // Clearing the flag in finally keeps a listener that throws from leaving the flag
                // set, which would raise WorkbookOpen again on a later activation.
                this.m_workbookJustOpened = false;
            }
        }

        /// <summary>Handles application scope WorkbookDeactivated event
        /// </summary>
        private void HandleWorkbookDeactivated(object sender, WorkbookEventArgs e)
        {
            const string eventName = "WorkbookManager.WorkbookDeactivate";
            LogEvent(eventName, e.Workbook);

            WorkbookEventManager.Instance.RaiseWorkbookEvent(e.Workbook, WorkbookEventType.WorkbookDeactivate);

            ExcelWorkbook[] books = ExcelApplication.Instance.GetWorkbooks();
            // With exactly one workbook left open, that workbook is about to become active. If it
            // isn't tracked, the ribbon is switched to NoWorkbook right away rather than waiting
            // for its activation.
            if (books.Length == 1)
            {
                // only one workbook remains open
                if (this.FindAdfdiWorkbook(books[0]) == null)
                {
                    // a non-adf workbook is going to become the active workbook
                    // (and the last, active workbook too)
                    // so refresh the ADFDI ribbon to show that ADFDI doesn't
                    // manage this workbook
                    AdfdiRibbon.Refresh(RibbonState.NoWorkbook);
                }
            }
            // reclaim COM objects when transitioning to a non-ADF workbook
            if (IsNonIntegratedWorkbook(e.Workbook))
            {
                ExcelApplication.Instance.ReleaseInteropObjects();
            }
        }

        /// <summary>Handles application scope WorkbookOpen event
        /// </summary>
        private void HandleWorkbookOpened(object sender, WorkbookEventArgs e)
        {
            const string eventName = "WorkbookManager.WorkbookOpen";
            LogEvent(eventName, e.Workbook);

            // drop tracked workbooks that have been orphaned
            this.ReclaimAdfdiWorkbooks();

            // The flag is set for every opened workbook, integrated or not. It is cleared only by
            // DoDeferredWorkbookOpenTasks, which runs from the next accepted WorkbookActivated
            // event.
            this.m_workbookJustOpened = true;
            // the deferred open tasks run when the workbook is activated

            if (IsNonIntegratedWorkbook(e.Workbook))
            {
                ExcelApplication.Instance.ReleaseInteropObjects();
            }
            else if (this.m_adfdiWorkbooks.Count == 0)
            {
                // starting the first adfdi enabled workbook
                this.AlwaysOnLogger.PurgeLogFiles();
            }
        }

        /// <summary>Handles WorkbookBeforeClose event
        /// </summary>
        /// <param name="sender">The object speciyfying the sender of the event.</param>
        /// <param name="e">Event data for the event.</param>
        private void HandleWorkbookBeforeClose(object sender, CancelWorkbookEventArgs e)
        {
            const string eventName = "WorkbookManager.WorkbookBeforeClose";
            LogEvent(eventName, e.Workbook);
            Logger.CommonLogger.LogVerbose("Cancel={0}", e.Cancel);

            // notify listeners that the workbook is about to close
            WorkbookEventManager.Instance.RaiseWorkbookEvent(e.Workbook, WorkbookEventType.WorkbookBeforeClose);

            if (IsNonIntegratedWorkbook(e.Workbook))
            {
                ExcelApplication.Instance.ReleaseInteropObjects();
            }
        }

        /// <summary>Handles VSTO shutdown event that gets fired when the workbook is about to close.
        /// </summary>
        private void HandleWorkbookShutdown(object sender, WorkbookEventArgs e)
        {
            const string eventName = "WorkbookManager.WorkbookShutdown";
            Logger.CommonLogger.LogVerbose("{0} called", eventName);

            // The returned instance is dereferenced without a null check, so this handler relies
            // on being hooked only for registered workbooks. RegisterWorkbook is the only place
            // that hooks it, and UnregisterWorkbook unhooks it.
            AdfdiWorkbook adfdiWorkbook = this.UnregisterWorkbook(e.Workbook);
            // Computed after UnregisterWorkbook removed this workbook, so HaveAnyRTWorkbooks looks
            // only at the remaining workbooks. The flag is true only when this workbook is in
            // Update or Prepare mode and no other tracked workbook is in either of those modes.
            bool isLastRuntimeModeWbk = (adfdiWorkbook.WorkbookMode == StartupMode.Update || adfdiWorkbook.WorkbookMode == StartupMode.Prepare) && !this.HaveAnyRTWorkbooks();
            adfdiWorkbook.Shutdown(isLastRuntimeModeWbk);

            if (ExcelApplication.Instance.GetWorkbooks().Length == 0)
            {
                AdfdiRibbon.Refresh(RibbonState.NoWorkbook);
            }
        }
        #endregion event handling

        #region utility methods
        /// <summary>Checks whether a workbook can be enabled for the add-in.
        /// </summary>
        private bool CanBeEnabled(ExcelWorkbook workbook)
        {
            // Being final is checked before being tracked, so a final workbook refreshes the
            // ribbon as non-integrated and is never prompted for.
            if (workbook.Final)
            {
                Logger.CommonLogger.LogVerbose("ignoring attempt to enable workbook, marked as final: {0}", workbook);
                Globals.Ribbons.AdfdiRibbon.Refresh(RibbonState.NonIntegratedWorkbook);
                return false;
            }

            if (this.FindAdfdiWorkbook(workbook) != null)
            {
                Logger.CommonLogger.LogVerbose("ignoring attempt to enable workbook, already tracked: {0}", workbook);
                return false;
            }

            // The file type is checked last, so the error dialog appears only for untracked,
            // non-final workbooks.
            if (!workbook.HasExpectedFileType)
            {
                string message = StringHelper.SafeFormat(ExcelCommonResources.UnsupportedWorkbookFormat, "Oracle ADF Desktop Integration");
                MsgUtils.ReportError(ExcelCommonResources.EnableWorkbookCaption, message);
                return false;
            }

            return true;
        }

        /// <summary>Finds the tracked workbook for an Excel workbook, or null if it isn't tracked.
        /// </summary>
        private AdfdiWorkbook FindAdfdiWorkbook(ExcelWorkbook workbook)
        {
            AdfdiWorkbook adfdiWorkbook;
            if (!this.m_adfdiWorkbooks.TryGetValue(workbook, out adfdiWorkbook))
            {
                return null;
            }
            return adfdiWorkbook;
        }

        /// <summary>Handles a workbook that has just been opened or activated.
        /// </summary>
        private void HandleActivatedOrOpenedWorkbook(ExcelWorkbook workbook, WorkbookType workbookType)
        {
            ResetParentWindow();

            AdfdiWorkbook adfdiWorkbook = this.FindAdfdiWorkbook(workbook);
            if (adfdiWorkbook != null)
            {
                ReOpenOrReActivateAdfdiWorkbook(adfdiWorkbook);
                return;
            }

            WorkbookTypeValue typeValue = workbookType.Value;
            if (typeValue == WorkbookTypeValue.NotSupported)
            {
                Logger.CommonLogger.LogInfo("Handling non-integrated workbook");
                HandleNonIntegratedWorkbookActivation();
                return;
            }

            if (typeValue == WorkbookTypeValue.Alai)
            {
                this.OpenOrActivateAlaiWorkbook(workbook, workbookType.StartupInfo);
                return;
            }

            Logger.CommonLogger.LogVerbose("unexpected type: {0} in workbook: {1}", typeValue.ToString(), workbook.Name);
        }

        /// <summary>Indicates whether the workbook is enabled for the add-in.
        /// </summary>
        private static bool IsAdfdiEnabledWorkbook(ExcelWorkbook workbook)
        {
            return WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook);
        }

        /// <summary>Starts tracking a workbook.
        /// </summary>
        private AdfdiWorkbook RegisterWorkbook(ExcelWorkbook workbook)
        {
            AdfdiWorkbook adfdiWorkbook = new AdfdiWorkbook(workbook);
            this.m_adfdiWorkbooks.Add(workbook, adfdiWorkbook);
            // The overrides are copied at registration. Changing WebAppRootOverride or
            // AppHomeOverride later affects only workbooks registered after that change.
            adfdiWorkbook.WebAppRootOverride = this.WebAppRootOverride;
            adfdiWorkbook.AppHomeOverride = this.AppHomeOverride;
            this.HookWorkbookScopeEvents(adfdiWorkbook);
            return adfdiWorkbook;
        }

        /// <summary>Stops tracking the workbook and returns its tracked instance.
        /// </summary>
        private AdfdiWorkbook UnregisterWorkbook(ExcelWorkbook workbook)
        {
            AdfdiWorkbook adfdiWorkbook = this.FindAdfdiWorkbook(workbook);
            this.UnregisterWorkbook(adfdiWorkbook);
            return adfdiWorkbook;
        }

        /// <summary>Stops tracking the workbook.
        /// </summary>
        private void UnregisterWorkbook(AdfdiWorkbook adfdiWorkbook)
        {
            ExcelWorkbook workbook = adfdiWorkbook.Workbook;
            // A null workbook makes this a no-op, so the collection entry and the shutdown hook
            // stay in place.
            if (workbook == null)
            {
                Logger.CommonLogger.LogVerbose("found null ExcelWorkbook when unregistering, no-op.");
                return;
            }

            this.UnhookWorkbookScopeEvents(adfdiWorkbook);
            this.m_adfdiWorkbooks.Remove(workbook);
        }

        /// <summary>Sets the preferred locale from Excel's UI language and the optional culture setting.
        /// </summary>
        private static void InitializeLocale()
        {
            CultureUtil.TrySetPreferredLocale(ExcelApplication.Instance.GetUILanguageId());

            // The culture setting is applied after the UI language, so a non-empty value takes
            // precedence over the Excel language.
            string cultureName = AppSettingsUtils.GetString("adfdi.culture", string.Empty);
            if (!string.IsNullOrEmpty(cultureName))
            {
                CultureUtil.TrySetPreferredCultureName(cultureName);
            }
        }

        /// <summary>Applies the logging preferences.
        /// </summary>
        private static void ProcessLoggingPrefs()
        {
            string console = AppSettingsUtils.GetString("adfdi.logging.console.startup", "hide");
            // The comparison ignores case, so "SHOW" also opens the console. Any other value
            // leaves it hidden.
            if ("show".Equals(console, StringComparison.OrdinalIgnoreCase))
            {
                Logger.CommonLogger.ToggleConsole();
            }
        }

        /// <summary>Gets and manages UI preferences that need to be initialized in-process.
        /// </summary>
        private static void ProcessUIPrefs()
        {
            string headlessMode = AppSettingsUtils.GetString("adfdi.headless.mode", "disabled");
            // Headless mode is on only when the setting equals "enabled", ignoring case. Because
            // this runs before locale setup, later startup steps see the headless flag.
            ClientInfo.Instance.Headless.Enabled = "enabled".Equals(headlessMode, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Indicates whether any tracked workbook is in a runtime mode.
        /// </summary>
        private bool HaveAnyRTWorkbooks()
        {
            foreach (AdfdiWorkbook adfdiWorkbook in this.m_adfdiWorkbooks.Values)
            {
                if (adfdiWorkbook.WorkbookMode == StartupMode.Update || adfdiWorkbook.WorkbookMode == StartupMode.Prepare)
                {
                    Logger.CommonLogger.LogVerbose("FindRTWorkbooks - found one, total: {0}", this.m_adfdiWorkbooks.Count);
                    return true;
                }
            }

            Logger.CommonLogger.LogVerbose("FindRTWorkbooks - did not find any, total: {0}", this.m_adfdiWorkbooks.Count);
            return false;
        }

        /// <summary>Configures resources for a workbook the add-in doesn't manage.
        /// </summary>
        private static void HandleNonIntegratedWorkbookActivation()
        {
            DialogUtils.UpdateCulture(StartupMode.NotSupported);
        }

        /// <summary>Logs a workbook event when verbose logging is on.
        /// </summary>
        private static void LogEvent(string eventName, ExcelWorkbook workbook)
        {
            try
            {
                if (Logger.CommonLogger.IsVerbose)
                {
                    string workbookName = workbook != null ? workbook.Name : "null workbook";
                    Logger.CommonLogger.LogVerbose("{0} called for: {1}", eventName, workbookName);
                }
            }
            catch (Exception ex)
            {
                MsgUtils.ReportError(eventName, ex);
            }
        }

        /// <summary>Indicates whether the workbook was found incompatible with the add-in.
        /// </summary>
        private bool IsIncompatibleWorkbook(ExcelWorkbook workbook)
        {
            return this.m_incompatibleWorkbooks != null && this.m_incompatibleWorkbooks.Contains(workbook);
        }

        /// <summary>Checks that the workbook can be used with this edition of the add-in,
        /// reporting and tracking it when it can't.
        /// </summary>
        private bool CheckCompatibleWithEdition(ExcelWorkbook workbook, WorkbookStartupInfo wsi)
        {
            if (AddinConfiguration.DesignToolsEnabled)
            {
                return true;
            }

            // Without design tools, only workbooks in Update mode are compatible. Design, Prepare
            // and any other mode are rejected here.
            if (wsi.Mode == StartupMode.Update)
            {
                return true;
            }

            MsgUtils.ReportError(ExcelCommonErrors.ErrorWorkbookIsIncompatible.GetMessage(workbook.Name, "Oracle ADF Desktop Integration"));
            this.TrackIncompatibleWorkbook(workbook);
            return false;
        }

        /// <summary>Remembers a workbook that is incompatible with the add-in.
        /// </summary>
        private void TrackIncompatibleWorkbook(ExcelWorkbook workbook)
        {
            if (this.m_incompatibleWorkbooks == null)
            {
                this.m_incompatibleWorkbooks = new WorkbookCollection();
            }
            this.m_incompatibleWorkbooks.Add(workbook);
        }

        /// <summary>Indicates whether the workbook is ignored by the add-in.
        /// </summary>
        private bool IsIgnoredAlaiWorkbook(ExcelWorkbook workbook)
        {
            return this.m_ignoredAlaiWorkbooks != null && this.m_ignoredAlaiWorkbooks.Contains(workbook);
        }

        /// <summary>Marks the workbook as ignored by the add-in.
        /// </summary>
        private void IgnoreAlaiWorkbook(ExcelWorkbook workbook)
        {
            // The set is created on first use, so a workbook added at creation time needs no
            // duplicate check. After that, a duplicate is logged and skipped rather than added.
            if (this.m_ignoredAlaiWorkbooks == null)
            {
                this.m_ignoredAlaiWorkbooks = new WorkbookCollection();
            }
            else if (!EnsureNoMultipleIgnore(this.m_ignoredAlaiWorkbooks, workbook))
            {
                return;
            }
            this.m_ignoredAlaiWorkbooks.Add(workbook);
        }

        /// <summary>Checks that the workbook isn't already ignored.
        /// </summary>
        private static bool EnsureNoMultipleIgnore(WorkbookCollection workbooks, ExcelWorkbook workbook)
        {
            if (workbooks.Contains(workbook))
            {
                Logger.CommonLogger.LogVerbose("Cannot ignore a workbook twice");
                return false;
            }
            return true;
        }

        /// <summary>Stops tracking workbooks that have been orphaned and cleans them up.
        /// </summary>
        private void ReclaimAdfdiWorkbooks()
        {
            // Each item is unregistered before CleanupOrphan, so no shutdown handler can reach a
            // workbook that is being cleaned up.
            foreach (AdfdiWorkbook adfdiWorkbook in this.m_adfdiWorkbooks.GetReclaimableItems().Values)
            {
                Logger.CommonLogger.LogVerbose("reclaiming orphaned AdfdiWorkbook");
                this.UnregisterWorkbook(adfdiWorkbook);
                adfdiWorkbook.CleanupOrphan();
            }
        }

        /// <summary>Starts a tracked workbook, or updates the culture if it is already started.
        /// </summary>
        private static void ReOpenOrReActivateAdfdiWorkbook(AdfdiWorkbook adfdiWorkbook)
        {
            // The first activation of a registered but unstarted workbook starts it. Later
            // activations only update the resource culture to the workbook's mode.
            if (!adfdiWorkbook.IsStarted)
            {
                adfdiWorkbook.Startup();
                return;
            }
            DialogUtils.UpdateCulture(adfdiWorkbook.WorkbookMode);
        }

        /// <summary>Registers and starts an integrated workbook unless it is to be ignored.
        /// </summary>
        private void OpenOrActivateAlaiWorkbook(ExcelWorkbook workbook, WorkbookStartupInfo startupInfo)
        {
            // The checks are evaluated in order and stop at the first true result. Final and
            // Magellan checks add the workbook to the ignored set, while the edition check reports
            // an error and records the workbook as incompatible. Because the ignored and
            // incompatible sets are tested first, a workbook is reported at most once even though
            // it may be activated many times.
            if (this.IsIgnoredAlaiWorkbook(workbook)
                || this.CheckIsMarkedFinal(workbook)
                || this.IsIncompatibleWorkbook(workbook)
                || !this.CheckCompatibleWithEdition(workbook, startupInfo)
                || this.IsIgnoredForMagellan(workbook, startupInfo))
            {
                HandleNonIntegratedWorkbookActivation();
                return;
            }

            this.RegisterWorkbook(workbook).Startup();
        }

        /// <summary>Ignores the workbook if it is marked as final.
        /// </summary>
        private bool CheckIsMarkedFinal(ExcelWorkbook workbook)
        {
            if (workbook.Final)
            {
                Logger.CommonLogger.LogVerbose("ignoring attempt to open or activate workbook, marked as final: {0}", workbook);
                this.IgnoreAlaiWorkbook(workbook);
                return true;
            }
            return false;
        }

        /// <summary>Stops tracking a workbook and ignores it from now on.
        /// </summary>
        private void IgnoreWorkbook(AdfdiWorkbook adfdiWorkbook)
        {
            // The order matters here. Unregistering first removes the shutdown hook and the
            // collection entry, marking the workbook ignored keeps later activations from
            // registering it again, and cleanup runs only once nothing else refers to the
            // instance.
            this.UnregisterWorkbook(adfdiWorkbook);
            this.IgnoreAlaiWorkbook(adfdiWorkbook.Workbook);
            HandleNonIntegratedWorkbookActivation();
            adfdiWorkbook.CleanupOrphan();
            AdfdiRibbon.Refresh(RibbonState.IgnoredWorkbook);
        }

        /// <summary>Resets the parent window for Excel 2013 and later.
        /// </summary>
        private static void ResetParentWindow()
        {
            double version = 0d;
            ExcelApplication application = ExcelApplication.Instance;
            string versionText = application.Version;
            // The version is parsed with the invariant culture so a "15.0" string reads the same
            // under any locale. For example, "15.0" parses to 15 and resets the window, "14.0"
            // does not, and text that can't be parsed does not either.
            if (double.TryParse(versionText, NumberStyles.Float, CultureInfo.InvariantCulture, out version))
            {
                if (version >= 15d)
                {
                    Logger.CommonLogger.LogVerbose("Resetting parent window, Excel version: {0}", versionText);
                    application.ResetParentWindow();
                    return;
                }
                Logger.CommonLogger.LogVerbose("Not resetting parent window, Excel version: {0}", versionText);
                return;
            }
            Logger.CommonLogger.LogVerbose("Not resetting parent window, unable to parse Excel version: {0}", versionText);
        }

        /// <summary>Indicates whether the workbook is not integrated with the add-in.
        /// </summary>
        private static bool IsNonIntegratedWorkbook(ExcelWorkbook workbook)
        {
            return new WorkbookType(workbook).Value == WorkbookTypeValue.NotSupported;
        }

        /// <summary>Indicates whether the WorkbookActivated event should be ignored because the
        /// activated workbook is not the active workbook.
        /// </summary>
        private static bool IgnoreWorkbookActivatedEvent(ExcelWorkbook activatedWorkbook)
        {
            // Equals is called on the activated workbook, so a null active workbook counts as not
            // active and the event is ignored.
            ExcelWorkbook activeWorkbook = ExcelApplication.Instance.ActiveWorkbook;
            bool isActive = activatedWorkbook.Equals(activeWorkbook);
            if (!isActive && Logger.CommonLogger.IsVerbose)
            {
                string activeName = activeWorkbook != null ? activeWorkbook.Name : "null workbook";
                Logger.CommonLogger.LogVerbose("activated workbook {0} != active workbook {1}, ignoring WorkbookActivated event", activatedWorkbook.Name, activeName);
            }
            return !isActive;
        }

        /// <summary>Ignores a workbook that is not in design mode while Magellan mode is on.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private bool IsIgnoredForMagellan(ExcelWorkbook workbook, WorkbookStartupInfo startupInfo)
        {
            // Magellan ignoring applies only while the mode is on and the workbook is not in
            // Design mode. An ignored workbook stays ignored after the mode is toggled off.
            if (!this.m_magellanMode || startupInfo.Mode == StartupMode.Design)
            {
                return false;
            }
            this.IgnoreAlaiWorkbook(workbook);
            return true;
        }

        /// <summary>Gets AdfdiRibbon class
        /// </summary>
        private static AdfdiRibbon AdfdiRibbon
        {
            get
            {
                return Globals.Ribbons.AdfdiRibbon;
            }
        }

        /// <summary>Gets or sets the logger that is always on for workbooks
        /// enabled for the add-in.
        /// </summary>
        private AdfdiAlwaysOnLogger AlwaysOnLogger
        {
            get;
            set;
        }
        #endregion utility methods

    }
}
