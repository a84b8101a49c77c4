using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Reflection;

using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.workbook;


namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    /// Specifies a utility class for managing the context menu in an ADF DI workbook.
    /// </summary>
    /// <remarks>
    /// <para>
    /// ADF DI customizes Excel's cell context menu in ADF DI workbooks by displaying a list of special commands only relevant to integrated business objects;
    /// the rest of the context menu in an ADF DI workbook is no different from the context menu in a typical Excel workbook.
    /// </para>
    /// <para>
    /// The abstract base class includes generic constructs that derived classes must implement: adding the menu items, deciding whether
    /// the items are appropriate for a target range, and invoking a chosen command.
    /// </para>
    /// </remarks>
    public abstract partial class CellContextMenu
    {

        /// <summary>
        /// Creates an object that will manage context menu items for a single workbook.
        /// </summary>
        /// <param name="wb">a representation of the workbook</param>
        public CellContextMenu(Workbook wb)
        {
            // This object serves exactly one workbook. Command clicks coming from any other active
            // workbook are ignored.
            m_excelWorkbook = wb;
            m_excel = m_excelWorkbook.Application;
            Initialize();
        }


        #region Public methods
        /// <summary>
        /// Unregisters workbook events and deactivates the context menu items added when the menu was initialized.
        /// </summary>
        public void Terminate()
        {
            DeactivateContextMenu();
            WorkbookEventManager.Instance.RemoveWorkbookEventHandler(m_excelWorkbook, WorkbookEventType.Activate, HandleWorkbookActivate);
            WorkbookEventManager.Instance.RemoveWorkbookEventHandler(m_excelWorkbook, WorkbookEventType.Deactivate, HandleWorkbookDeactivate);
            Logger.CommonLogger.LogVerbose("Terminated context menu");
        }

        #endregion

        #region Event handlers
        private void HandleWorkbookActivate(Object sender, WorkbookEventArgs e)
        {
            ActivateContextMenu();
        }


        private void HandleWorkbookDeactivate(Object sender, WorkbookEventArgs e)
        {
            DeactivateContextMenu();
        }


        private void HandleSheetBeforeRightClick(object sender, Range target, ref bool cancel)
        {
            if (IgnoreRightClick(sender, target))
                return;

            // This call only shows or hides this add-in's items. It never cancels Excel's own
            // menu.
            ShowComponentContextMenuItems(IsMenuAppropriate(target));
        }


        /// <summary>
        /// Determines whether the right click event should be ignored.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The event is ignored when the target spans entire columns or rows, or when the sheet that raised it
        /// is not the active sheet of the active workbook.
        /// </para>
        /// </remarks>
        /// <param name="sender">the worksheet that raised the event</param>
        /// <param name="target">the range that was right-clicked</param>
        /// <returns>true if the event should be ignored</returns>
        private bool IgnoreRightClick(Object sender, Range target)
        {
            // No context menus for entire columns or worksheets
            if (target.Columns.Count == ExcelRange.MaxExcelWorksheetColumns || target.Rows.Count == ExcelRange.MaxExcelWorksheetRows)
            {
                Logger.CommonLogger.LogVerbose("Target contains whole rows or columns. Ignoring event");
                return true;
            }

            Worksheet sheet = sender as Worksheet;
            // This is an early exit for events whose sender is not a worksheet, such as a chart
            // sheet.
            if (sheet == null) return true;
            
            Workbook targetWb = sheet.Parent as Workbook;
            Workbook activeWb = m_excel.ActiveWorkbook;
            Worksheet activeSheet = activeWb.ActiveSheet as Worksheet;

            // The event is ignored unless it comes from the active sheet of the active workbook.
            // The shared Cell menu may then be shown for another workbook.
            return ((!(object.ReferenceEquals(activeWb, targetWb))) || (!(object.ReferenceEquals(activeSheet, sheet))));
        }


        /// <summary>
        /// This event handler is called when the menu item gets invoked and this event
        /// handler will call the InvokeCommand method in the derived class.
        /// </summary>
        /// <param name="item">the button that was clicked</param>
        /// <param name="cancelDefault">whether the default action is cancelled</param>
        private void HandleCommandBarButtonClick(CommandBarButton item, ref bool cancelDefault)
        {
            // Only invoke the context menu item if this is the ActiveWorkbook.
            Workbook activeWb = m_excel.ActiveWorkbook;
            // The "Cell" command bar is shared by every workbook. Each instance therefore answers
            // only when its own workbook is active.
            if (!object.ReferenceEquals(activeWb, m_excelWorkbook)) return;

            // Invoke the context menu item
            bool isEventsEnabled = false;
            try
            {
                // The current state is captured inside the try, so that events are restored only
                // if this method turned them off.
                if (isEventsEnabled = m_excel.EnableEvents)
                {
                    // Events are suppressed while the command runs, so its edits do not re-enter
                    // the add-in's own sheet and workbook handlers.
                    m_excel.EnableEvents = false;
                }

                InvokeCommand(item.Tag);

            }
            catch (Exception e)
            {
                // The exception is reported rather than rethrown, so a failing command cannot
                // escape into the Office callback.
                MsgUtils.ReportError(e);
            }
            finally
            {
                if (isEventsEnabled)
                {
                    m_excel.EnableEvents = true;
                }
                // This runs after every command, whether it succeeded or failed.
                ExcelOMUtils.CompactMemory(false);
            }
        }

        #endregion


        #region Protected methods

        /// <summary>
        /// Adds a new command button to the Context Menu.
        /// </summary>
        /// <param name="commandName">The command name.  This name will be the <code>Tag</code> of the button.</param>
        /// <param name="caption">The caption of the command button.</param>
        protected void AddContextMenuItem(string commandName, string caption)
        {
            // Guard against adding the same menu item more than once:
            // find the command button if it already exists
            CommandBarButton commandBarButton = m_contextMenu.FindControl(
                MsoControlType.msoControlButton,
                Missing.Value,
                commandName,
                false,
                false) as CommandBarButton;

            if (commandBarButton != null)
            {
                // we found the item, add it to the local collection and return
                m_componentContextMenuItems.Add(commandBarButton);
                return;
            }

            // The final argument makes the button temporary, so Excel does not persist it when the
            // application closes.
            commandBarButton = m_contextMenu.Controls.Add(
                MsoControlType.msoControlButton,
                Missing.Value,
                Missing.Value,
                Missing.Value,
                true) as CommandBarButton;
            commandBarButton.Tag = commandName;
            commandBarButton.Caption = caption;
            commandBarButton.Style = MsoButtonStyle.msoButtonCaption;

            m_componentContextMenuItems.Add(commandBarButton);
            Logger.CommonLogger.LogVerbose("Added cell context menu item: " + commandName);
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Initializes context menu items and registers workbook activation events.
        /// </summary>
        private void Initialize()
        {
            // The list must exist before AddMenuItems, because derived classes fill it through
            // AddContextMenuItem.
            m_contextMenu = m_excel.Application.CommandBars["Cell"];

            m_componentContextMenuItems = new List<CommandBarButton>();
            AddMenuItems();

            WorkbookEventManager.Instance.AddWorkbookEventHandler(m_excelWorkbook, WorkbookEventType.Activate, HandleWorkbookActivate);
            WorkbookEventManager.Instance.AddWorkbookEventHandler(m_excelWorkbook, WorkbookEventType.Deactivate, HandleWorkbookDeactivate);
            // Items are activated at construction for the workbook being initialized. Afterwards,
            // the Activate and Deactivate events keep them in step.
            ActivateContextMenu();
            Logger.CommonLogger.LogVerbose("Initialized context menu");
        }

        /// <summary>
        /// Hooks the right-click and the items' clicks once, while the workbook is active.
        /// </summary>
        private void ActivateContextMenu()
        {
            if (m_AreEventsHooked)
                return;
            m_excel.SheetBeforeRightClick += HandleSheetBeforeRightClick;
            foreach (CommandBarButton commandBarButton in m_componentContextMenuItems)
            {
                commandBarButton.Click += HandleCommandBarButtonClick;
            }
            m_AreEventsHooked = true;
        }

        /// <summary>
        /// Unhooks the events and hides the items, so other workbooks show Excel's menu alone.
        /// </summary>
        private void DeactivateContextMenu()
        {
            if (!m_AreEventsHooked)
                return;
            m_excel.SheetBeforeRightClick -= HandleSheetBeforeRightClick;
            foreach (CommandBarButton commandBarButton in m_componentContextMenuItems)
            {
                commandBarButton.Click -= HandleCommandBarButtonClick;
            }
            ShowComponentContextMenuItems(false);
            m_AreEventsHooked = false;
        }

        private void ShowComponentContextMenuItems(bool visible)
        {
            // Make the context menu items visible/invisible
            foreach (CommandBarButton commandBarButton in m_componentContextMenuItems)
            {
                commandBarButton.Visible = visible;
            }
            Logger.CommonLogger.LogVerbose("Cell context menu items: Visible = " + visible);
        }
        #endregion

        #region Protected abstract methods
        /// <summary>
        /// Abstract method to append the context menu item.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This will be called when the context menu is being initialized. Derived classes
        /// has to override this method and call <see cref="oracle.adf.client.windows.excel.common.CellContextMenu.AddContextMenuItem" /> 
        /// method to add the contextual menu.
        /// </para>
        /// </remarks>
        /// <see cref="oracle.adf.client.windows.excel.common.CellContextMenu.AddContextMenuItem" />
        protected abstract void AddMenuItems();


        /// <summary>
        /// Determines whether the ADF DI context menu for a workbook should display for cells in a target range.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is implemented in subclasses to determine whether the context menu items appropriate to these classes.
        /// </para>
        /// </remarks>
        protected abstract bool IsMenuAppropriate(Range target);

        /// <summary>
        /// Abstract method for handling the command invocation event.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method will be called when one of your context menu items gets invoked in the active workbook.
        /// Excel events are disabled while the command runs.
        /// </para>
        /// </remarks>
        /// <param name="commandName">the name of the command</param>
        protected abstract void InvokeCommand(string commandName);
        #endregion

        #region Member variable declarations
        private List<CommandBarButton> m_componentContextMenuItems;

        private bool m_AreEventsHooked = false;

        private Application m_excel;
        private Workbook    m_excelWorkbook;
        private CommandBar  m_contextMenu;
        #endregion





    }


}
