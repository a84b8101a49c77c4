namespace oracle.adf.client.windows.excel.client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Office.Tools.Ribbon;
    using oracle.adf.client.windows.common.ui;
    using oracle.adf.client.windows.excel.common.compdef;
    using oracle.adf.client.windows.excel.common.util;
    using oracle.adf.client.windows.excel.common.workbook;
    using oracle.adf.client.windows.excel.om.api;
    using oracle.adf.client.windows.excel.runtime;
    using oracle.adf.client.windows.excel.runtime.res;

    /// <summary>What the add-in's ribbon shows for the active workbook.
    /// </summary>
    internal enum RibbonState
    {
        NoWorkbook,
        NonIntegratedWorkbook,
        IgnoredWorkbook,
        DesignTimeWorkbook,
        TestTimeWorkbook,
        RunTimeWorkbook
    }

    /// <summary>The add-in's ribbon: the designer tab (enabling a plain workbook, test mode, About)
    /// and the runtime tab (the workbook's commands from its definition and the active worksheet's
    /// commands). Each control's id is the name its handler is invoked by.
    /// </summary>
    public sealed class AdfdiRibbon : RibbonBase
    {
        internal const string DesignerTabId = "DesignerTab";
        internal const string RuntimeTabId = "RuntimeTab";
        internal const string StopTestModeId = "InvokeStopTestMode";

        private readonly RibbonTab m_designerTab;
        private readonly RibbonTab m_runtimeTab;
        private readonly Dictionary<string, System.Action> m_handlers;

        public AdfdiRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            m_handlers = new Dictionary<string, System.Action>
            {
                { "EnableWorkbook", () => WorkbookManager.Instance.EnableWorkbookForAdfdi(ExcelApplication.Instance.ActiveWorkbook) },
                { "StartTestMode", () => WorkbookManager.Instance.CurrentAdfdiWorkbook.Designer.StartTestMode() },
                { "About", () => DialogUtils.DisplayAboutBox("About") },
#if DEBUG
                { "ToggleMagellanMode", () => WorkbookManager.Instance.ToggleMagellanMode() },
#endif
                { WorkbookMethod.Login.ToString(), () => Controller.InvokeWorkbookCommand(WorkbookMethod.Login) },
                { WorkbookMethod.Logout.ToString(), () => Controller.InvokeWorkbookCommand(WorkbookMethod.Logout) },
                { WorkbookMethod.ToggleStatusViewer.ToString(), () => Controller.InvokeWorkbookCommand(WorkbookMethod.ToggleStatusViewer) },
                { WorkbookMethod.ViewAboutDialog.ToString(), () => Controller.InvokeWorkbookCommand(WorkbookMethod.ViewAboutDialog) },
                { StopTestModeId, () => Controller.ExitTestMode("AdfdiRibbon") },
            };
            m_designerTab = new RibbonTab { Name = DesignerTabId, Label = "Designer" };
            foreach (string id in new[] { "EnableWorkbook", "StartTestMode", "About", "ToggleMagellanMode" })
            {
                if (m_handlers.ContainsKey(id))
                {
                    m_designerTab.Items.Add(CreateButton(id, id));
                }
            }
            m_runtimeTab = new RibbonTab { Name = RuntimeTabId, Visible = false };
            Tabs.Add(m_designerTab);
            Tabs.Add(m_runtimeTab);
            Load += (sender, e) =>
            {
                Refresh(WorkbookManager.Instance.GetRibbonState());
                // each workbook activated shows its state, once the workbook manager has handled it
                ExcelApplication.Instance.WorkbookActivated += (s, a) => Refresh(WorkbookManager.Instance.GetRibbonState());
            };
        }

        /// <summary>The runtime controller of the active workbook.
        /// </summary>
        private static ExcelController Controller
        {
            get
            {
                AdfdiWorkbook workbook = WorkbookManager.Instance.CurrentAdfdiWorkbook;
                if (workbook == null || workbook.RuntimeController == null)
                {
                    throw new RTErrors.UnexpectedAutomationErrorException("The active workbook has no runtime.");
                }
                return workbook.RuntimeController;
            }
        }

        /// <summary>Shows and enables the controls for the state.
        /// </summary>
        internal void Refresh(RibbonState state)
        {
            bool runtime = state == RibbonState.RunTimeWorkbook || state == RibbonState.TestTimeWorkbook;
            m_designerTab.Visible = !runtime;
            m_runtimeTab.Visible = runtime;
            foreach (RibbonControl control in m_designerTab.Items)
            {
                control.Enabled = control.Name == "EnableWorkbook" ? state == RibbonState.NonIntegratedWorkbook
                    : control.Name == "StartTestMode" ? state == RibbonState.DesignTimeWorkbook
                    : true;
            }
            if (runtime)
            {
                RefreshRuntimeTab(state);
            }
        }

        internal void ActivateDesignerTab()
        {
            RibbonUI.ActivateTab(DesignerTabId);
        }

        internal void ActivateRuntimeTab()
        {
            RibbonUI.ActivateTab(RuntimeTabId);
        }

        /// <summary>Lays out the runtime tab from the active workbook's definition: its title, its
        /// workbook commands, leaving test mode (test mode only) and the active worksheet's commands.
        /// </summary>
        internal void RefreshRuntimeTab(RibbonState state)
        {
            m_runtimeTab.Items.Clear();
            AdfdiWorkbook workbook = WorkbookManager.Instance.CurrentAdfdiWorkbook;
            ExcelController controller = workbook == null ? null : workbook.RuntimeController;
            if (controller == null)
            {
                return;
            }
            ToolbarMenu tabDef = controller.RuntimeRibbonTabDef;
            m_runtimeTab.Label = tabDef.Title == null ? null : tabDef.Title.Value;
            if (tabDef.Enabled && tabDef.WorkbookMenuItems != null)
            {
                foreach (WorkbookMenuItem item in tabDef.WorkbookMenuItems)
                {
                    // ClearAllData and EditOptions have no command in this client
                    string id = item.Method.ToString();
                    if (m_handlers.ContainsKey(id))
                    {
                        m_runtimeTab.Items.Add(CreateButton(id, LabelOf(item.Label, id)));
                    }
                }
            }
            RibbonButton stop = CreateButton(StopTestModeId, "Stop Test Mode");
            stop.Visible = state == RibbonState.TestTimeWorkbook;
            m_runtimeTab.Items.Add(stop);
            foreach (WorksheetMenuItem item in controller.GetWorksheetCommands(ExcelApplication.Instance.ActiveSheet))
            {
                string id = item.ID;
                m_runtimeTab.Items.Add(CreateButton(id, LabelOf(item.Label, id), () => InvokeWorksheetAction(id)));
            }
        }

        /// <summary>Runs the handler of a control the ribbon shows enabled, as a click does; an
        /// automation client gets its errors.
        /// </summary>
        internal void InvokeRibbonControlEventHandler(string controlId)
        {
            bool shown = Tabs.Any(t => t.Visible && t.Items.Any(c => c.Name == controlId && c.Visible && c.Enabled));
            if (!shown || !m_handlers.ContainsKey(controlId))
            {
                throw new RTErrors.UnexpectedAutomationErrorException("Ribbon control not available: " + controlId);
            }
            m_handlers[controlId]();
        }

        /// <summary>Runs the active worksheet's ribbon command of that id.
        /// </summary>
        internal void InvokeWorksheetAction(string commandId)
        {
            Controller.InvokeWorksheetCommand(commandId);
        }

        /// <summary>A button whose click runs its handler (by default the control's own).
        /// </summary>
        private RibbonButton CreateButton(string id, string label, System.Action handler = null)
        {
            RibbonButton button = new RibbonButton { Name = id, Label = label };
            button.Click += (sender, e) => SafeClick(handler ?? (() => InvokeRibbonControlEventHandler(id)));
            return button;
        }

        private static string LabelOf(LabelExpression label, string id)
        {
            return label == null || string.IsNullOrEmpty(label.Value) ? id : label.Value;
        }

        /// <summary>A click is an Excel event: its errors are reported, not thrown into Excel.
        /// </summary>
        private static void SafeClick(System.Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                MsgUtils.ReportError(ex);
            }
        }
    }
}
