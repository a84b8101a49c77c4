using System;
using System.Collections.Generic;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using OMU = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common;
using oracle.adf.client.windows.excel.common.workbook;

namespace oracle.adf.client.windows.excel.om.api
{
    /// <summary>
    /// Carries a workbook event that the handler may cancel (Cancel = true).
    /// </summary>
    public class CancelWorkbookEventArgs : WorkbookEventArgs
    {
        public CancelWorkbookEventArgs(ExcelWorkbook workbook) : base(workbook)
        {
        }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Carries the cell of a cell event.
    /// </summary>
    public class RangeEventArgs : EventArgs
    {
        public RangeEventArgs(ExcelRange range)
        {
            Range = range;
        }

        public ExcelRange Range { get; private set; }
    }

    /// <summary>
    /// A COM add-in registered for Excel.
    /// </summary>
    public sealed class OfficeComAddin
    {
        private readonly COMAddIn m_addin;

        internal OfficeComAddin(COMAddIn addin)
        {
            m_addin = addin;
        }

        /// <summary>The add-in's ProgId.</summary>
        public string Id { get { return m_addin.ProgId; } }

        /// <summary>Whether the add-in is loaded.</summary>
        public bool Connect
        {
            get { return m_addin.Connect; }
            set { m_addin.Connect = value; }
        }
    }

    /// <summary>
    /// The product's wrapper over the Excel application: one instance per process, either the
    /// Excel that hosts the add-in (CreateInstance) or a hidden one that this process starts and
    /// quits (CreateHeadlessInstance, QuitInstance). Creating it also sets the ClientContext that
    /// ExcelOMUtils reads.
    /// </summary>
    public sealed class ExcelApplication
    {
        private static ExcelApplication s_instance;

        private readonly Excel.Application m_application;
        private readonly Microsoft.Office.Tools.Excel.ApplicationFactory m_factory;
        private readonly bool m_headless;

        private ExcelApplication(Excel.Application application, Microsoft.Office.Tools.Excel.ApplicationFactory factory, bool headless)
        {
            m_application = application;
            m_factory = factory;
            m_headless = headless;
            // the workbook context follows the active workbook
            m_application.WorkbookActivate += wb =>
            {
                WorkbookContext.Current = new WorkbookContext(wb);
                WorkbookActivated?.Invoke(this, new WorkbookEventArgs(wb));
            };
            m_application.WorkbookDeactivate += wb =>
            {
                WorkbookDeactivated?.Invoke(this, new WorkbookEventArgs(wb));
                if (WorkbookContext.Workbook == wb) WorkbookContext.Current = new WorkbookContext(null);
            };
            m_application.WorkbookOpen += wb => WorkbookOpened?.Invoke(this, new WorkbookEventArgs(wb));
            m_application.WorkbookBeforeClose += (Excel.Workbook wb, ref bool cancel) =>
            {
                var args = new CancelWorkbookEventArgs(ExcelWorkbook.Wrap(wb));
                WorkbookBeforeClose?.Invoke(this, args);
                cancel = args.Cancel;
            };
        }

        /// <summary>The current instance; null before one is created.</summary>
        public static ExcelApplication Instance { get { return s_instance; } }

        internal static Microsoft.Office.Tools.Excel.ApplicationFactory Factory
        {
            get { return s_instance == null ? null : s_instance.m_factory; }
        }

        /// <summary>Wraps the Excel that hosts the add-in.</summary>
        public static ExcelApplication CreateInstance(Excel.Application application, Microsoft.Office.Tools.Excel.ApplicationFactory factory,
            Microsoft.Office.Tools.CustomTaskPaneCollection taskPanes)
        {
            return SetInstance(new ExcelApplication(application, factory, false));
        }

        /// <summary>Starts a hidden Excel with alerts off, for tools that work on files.</summary>
        public static ExcelApplication CreateHeadlessInstance(bool visible)
        {
            Excel.Application application = new Excel.ApplicationClass();
            application.DisplayAlerts = false;
            application.Visible = visible;
            return SetInstance(new ExcelApplication(application, null, true));
        }

        /// <summary>Quits the Excel that CreateHeadlessInstance started and forgets the instance.</summary>
        public static void QuitInstance()
        {
            ExcelApplication instance = s_instance;
            s_instance = null;
            ClientContext.Current = null;
            if (instance != null && instance.m_headless)
            {
                instance.m_application.Quit();
            }
        }

        private static ExcelApplication SetInstance(ExcelApplication instance)
        {
            s_instance = instance;
            ClientContext.Current = new ClientContext(instance.m_application);
            WorkbookContext.Current = new WorkbookContext(instance.m_application.ActiveWorkbook);
            return instance;
        }

        public event EventHandler<WorkbookEventArgs> WorkbookActivated;

        public event EventHandler<WorkbookEventArgs> WorkbookDeactivated;

        public event EventHandler<WorkbookEventArgs> WorkbookOpened;

        public event EventHandler<CancelWorkbookEventArgs> WorkbookBeforeClose;

        /// <summary>Raised when control passes from Excel to the add-in.</summary>
        public event EventHandler EnteredAddin;

        /// <summary>Raised when a cell is double-clicked.</summary>
        public event EventHandler<RangeEventArgs> CellDoubleClick;

        /// <summary>Raises the double-click on the cell, as a user's double-click does.</summary>
        public void RaiseCellDoubleClickEvent(ExcelRange range)
        {
            CellDoubleClick?.Invoke(this, new RangeEventArgs(range));
        }

        internal void RaiseEnteredAddin()
        {
            EnteredAddin?.Invoke(this, EventArgs.Empty);
        }

        public ExcelWorkbook ActiveWorkbook { get { return ExcelWorkbook.Wrap(m_application.ActiveWorkbook); } }

        public ExcelWorksheet ActiveSheet { get { return ExcelWorksheet.Wrap(m_application.ActiveSheet as Excel.Worksheet); } }

        /// <summary>Excel's version number as text, e.g. "16.0".</summary>
        public string Version { get { return m_application.Version; } }

        /// <summary>The COM add-ins registered for Excel.</summary>
        public IEnumerable<OfficeComAddin> ComAddins
        {
            get
            {
                var addins = new List<OfficeComAddin>();
                foreach (COMAddIn addin in m_application.COMAddIns)
                {
                    addins.Add(new OfficeComAddin(addin));
                }
                return addins;
            }
        }

        public ExcelWorkbook[] GetWorkbooks()
        {
            var workbooks = new List<ExcelWorkbook>();
            foreach (Excel.Workbook workbook in m_application.Workbooks)
            {
                workbooks.Add(ExcelWorkbook.Wrap(workbook));
            }
            return workbooks.ToArray();
        }

        public int GetUILanguageId() { return m_application.LanguageSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDUI); }

        public int GetInstallLanguageId() { return m_application.LanguageSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDInstall); }

        public int GetHelpLanguageId() { return m_application.LanguageSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDHelp); }

        /// <summary>Opens a workbook; suppress keeps its macros and open handlers from running.</summary>
        public ExcelWorkbook OpenWorkbook(string path, bool suppress) { return ExcelWorkbook.Wrap(OMU.OpenWorkbook(m_application, path, suppress)); }

        public void CompactMemory(bool forceGC) { OMU.CompactMemory(forceGC); }

        /// <summary>Lets the runtime release the interop objects no longer referenced.</summary>
        public void ReleaseInteropObjects()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>Drops the cached parent window of the dialogs, so the next dialog finds Excel's current window.</summary>
        public void ResetParentWindow() { ParentWindow.ReleaseInstance(); }
    }
}
