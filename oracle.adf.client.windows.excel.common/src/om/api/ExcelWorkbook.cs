using System;
using System.Runtime.CompilerServices;
using Excel = Microsoft.Office.Interop.Excel;
using OMU = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using oracle.adf.client.windows.excel.common.workbook;

namespace oracle.adf.client.windows.excel.om.api
{
    /// <summary>
    /// The product's wrapper over an Excel workbook: one wrapper per workbook, so it serves as a
    /// dictionary key and keeps its event subscribers.
    /// </summary>
    public sealed class ExcelWorkbook
    {
        private static readonly ConditionalWeakTable<Excel.Workbook, ExcelWorkbook> s_wrappers = new ConditionalWeakTable<Excel.Workbook, ExcelWorkbook>();

        private readonly Excel.Workbook m_workbook;

        private ExcelWorkbook(Excel.Workbook workbook)
        {
            m_workbook = workbook;
            m_workbook.BeforeSave += (bool saveAsUI, ref bool cancel) => BeforeSave?.Invoke(this, EventArgs.Empty);
            m_workbook.AfterSave += success => AfterSave?.Invoke(this, new WorkbookEventArgs(this));
            Microsoft.Office.Tools.Excel.ApplicationFactory factory = ExcelApplication.Factory;
            if (factory != null)
            {
                factory.GetVstoObject(m_workbook).Shutdown += (sender, e) => VstoShutdownEvent?.Invoke(this, new WorkbookEventArgs(this));
            }
        }

        /// <summary>The one wrapper of the workbook; null for null.</summary>
        public static ExcelWorkbook Wrap(Excel.Workbook workbook)
        {
            return workbook == null ? null : s_wrappers.GetValue(workbook, w => new ExcelWorkbook(w));
        }

        /// <summary>The interop workbook this wraps.</summary>
        public Excel.Workbook InteropWorkbook { get { return m_workbook; } }

        public event EventHandler BeforeSave;

        public event EventHandler<WorkbookEventArgs> AfterSave;

        /// <summary>Raised when the add-in runtime shuts the workbook's host item down (on close).</summary>
        public event EventHandler<WorkbookEventArgs> VstoShutdownEvent;

        public string Name { get { return m_workbook.Name; } }

        public string FullName { get { return m_workbook.FullName; } }

        public bool ReadOnly { get { return m_workbook.ReadOnly; } }

        public bool Final { get { return m_workbook.Final; } }

        /// <summary>True for the Open XML workbook formats (.xlsx, .xlsm).</summary>
        public bool HasExpectedFileType
        {
            get
            {
                Excel.XlFileFormat format = m_workbook.FileFormat;
                return format == Excel.XlFileFormat.xlOpenXMLWorkbook || format == Excel.XlFileFormat.xlOpenXMLWorkbookMacroEnabled;
            }
        }

        public ExcelWorksheet ActiveSheet { get { return ExcelWorksheet.Wrap(m_workbook.ActiveSheet as Excel.Worksheet); } }

        /// <summary>The worksheet of that name, or null.</summary>
        public ExcelWorksheet GetWorksheetByName(string name) { return ExcelWorksheet.Wrap(OMU.FindWorksheet(m_workbook, name)); }

        public ExcelWorksheet CreateHiddenWorksheet(string name, bool veryHidden)
        {
            return ExcelWorksheet.Wrap(OMU.CreateHiddenWorksheet(m_workbook, name, veryHidden));
        }

        public ExcelWorksheet FindOrCreateVisibleWorksheet(string name)
        {
            return GetWorksheetByName(name) ?? ExcelWorksheet.Wrap(OMU.CreateWorksheet(m_workbook, name, Excel.XlSheetVisibility.xlSheetVisible));
        }

        /// <summary>Deletes the workbook-level name when it exists.</summary>
        public void DeleteNamedRange(string name)
        {
            Excel.Name found = OMU.FindNamedRange(m_workbook.Names, name);
            if (found != null)
            {
                found.Delete();
            }
        }

        public void Close(bool save) { m_workbook.Close(save, Type.Missing, Type.Missing); }

        public override string ToString() { return m_workbook.Name; }
    }
}
