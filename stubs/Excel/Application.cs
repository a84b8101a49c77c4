// Stand-in for the spreadsheet host (Excel): the Application object, created headless with
// `new ApplicationClass()`, its Workbooks and the application events, raised where Excel raises them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookDeactivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
    public delegate void AppEvents_SheetBeforeRightClickEventHandler(object Sh, Range Target, ref bool Cancel);

    public interface AppEvents_Event
    {
        event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;
        event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        event AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick;
    }

    public interface _Application
    {
        Application Application { get; }
        string Name { get; }
        string Version { get; }
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        object ActiveSheet { get; }
        Range ActiveCell { get; }
        object Selection { get; }
        CommandBars CommandBars { get; }
        COMAddIns COMAddIns { get; }
        LanguageSettings LanguageSettings { get; }
        bool DisplayAlerts { get; set; }
        bool Visible { get; set; }
        bool EnableEvents { get; set; }
        bool DisplayDocumentActionTaskPane { get; set; }
        MsoAutomationSecurity AutomationSecurity { get; set; }
        object get_International(object Index);
        FileDialog get_FileDialog(MsoFileDialogType fileDialogType);
        Range Intersect(Range Arg1, Range Arg2, object Arg3, object Arg4, object Arg5, object Arg6, object Arg7, object Arg8,
            object Arg9, object Arg10, object Arg11, object Arg12, object Arg13, object Arg14, object Arg15, object Arg16,
            object Arg17, object Arg18, object Arg19, object Arg20, object Arg21, object Arg22, object Arg23, object Arg24,
            object Arg25, object Arg26, object Arg27, object Arg28, object Arg29, object Arg30);
        Range Union(Range Arg1, Range Arg2, object Arg3, object Arg4, object Arg5, object Arg6, object Arg7, object Arg8,
            object Arg9, object Arg10, object Arg11, object Arg12, object Arg13, object Arg14, object Arg15, object Arg16,
            object Arg17, object Arg18, object Arg19, object Arg20, object Arg21, object Arg22, object Arg23, object Arg24,
            object Arg25, object Arg26, object Arg27, object Arg28, object Arg29, object Arg30);
        void Quit();
    }

    public interface Application : _Application, AppEvents_Event
    {
    }

    public interface Workbooks : IEnumerable
    {
        Workbook Add(object Template);
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad);
    }

    /// <summary>The headless host: holds the open workbooks, the active one first in line for events.</summary>
    public class ApplicationClass : Application, Workbooks
    {
        private readonly List<WorkbookObject> m_workbooks = new List<WorkbookObject>();
        private WorkbookObject m_active;
        private int m_newCount;
        private readonly CommandBarsObject m_commandBars = new CommandBarsObject();

        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        public event AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick;

        public Application Application { get { return this; } }
        public string Name { get { return "Microsoft Excel"; } }
        /// <summary>
        /// Fixed at 16.0 in this stub; Excel reports the version of its own installation.
        /// </summary>
        public string Version { get { return "16.0"; } }

        public Workbooks Workbooks { get { return this; } }
        public Workbook ActiveWorkbook { get { return m_active; } }
        public object ActiveSheet { get { return m_active == null ? null : m_active.ActiveSheetObject; } }

        public Range ActiveCell
        {
            get
            {
                if (m_active == null) return null;
                WorksheetObject sheet = m_active.ActiveSheetObject;
                var cell = sheet.Xl.ActiveCell;
                return cell == null ? sheet.Cell(1, 1) : sheet.Cell(cell.Address.RowNumber, cell.Address.ColumnNumber);
            }
        }

        /// <summary>The selected cells of the active sheet (the active cell when nothing else is selected).</summary>
        public object Selection
        {
            get
            {
                if (m_active == null) return null;
                WorksheetObject sheet = m_active.ActiveSheetObject;
                var areas = sheet.Xl.SelectedRanges.Select(r => sheet.FromXl(r).List[0]).ToArray();
                return areas.Length == 0 ? ActiveCell : new RangeObject(sheet, RangeKind.Cells, areas);
            }
        }

        public CommandBars CommandBars { get { return m_commandBars; } }
        public COMAddIns COMAddIns { get { return new COMAddInsObject(); } }
        public LanguageSettings LanguageSettings { get { return new LanguageSettingsObject(); } }
        public bool DisplayAlerts { get; set; } = true;
        public bool Visible { get; set; }
        public bool EnableEvents { get; set; } = true;
        public bool DisplayDocumentActionTaskPane { get; set; }
        public MsoAutomationSecurity AutomationSecurity { get; set; } = MsoAutomationSecurity.msoAutomationSecurityLow;

        /// <summary>The regional setting Excel reports (the suite asks for the list separator), from the current culture.</summary>
        public object get_International(object Index)
        {
            // Index is ignored: every index gives the current culture's list separator, while
            // Excel returns the setting that Index selects from its own regional settings.
            return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        }

        public FileDialog get_FileDialog(MsoFileDialogType fileDialogType)
        {
            // The dialog type is ignored in this stub; Excel returns the dialog of the type asked
            // for.
            return new FileDialogObject();
        }

        public Range Intersect(Range Arg1, Range Arg2, object Arg3, object Arg4, object Arg5, object Arg6, object Arg7, object Arg8,
            object Arg9, object Arg10, object Arg11, object Arg12, object Arg13, object Arg14, object Arg15, object Arg16,
            object Arg17, object Arg18, object Arg19, object Arg20, object Arg21, object Arg22, object Arg23, object Arg24,
            object Arg25, object Arg26, object Arg27, object Arg28, object Arg29, object Arg30)
        {
            List<RangeObject> ranges = Ranges(Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, Arg8, Arg9, Arg10, Arg11, Arg12, Arg13, Arg14, Arg15,
                Arg16, Arg17, Arg18, Arg19, Arg20, Arg21, Arg22, Arg23, Arg24, Arg25, Arg26, Arg27, Arg28, Arg29, Arg30);
            IEnumerable<Area> common = ranges[0].List;
            foreach (RangeObject r in ranges.Skip(1))
            {
                common = common.SelectMany(a => r.List.Where(a.Intersects).Select(a.Intersection)).ToList();
            }
            Area[] result = common.ToArray();
            return result.Length == 0 ? null : new RangeObject(ranges[0].Sheet, RangeKind.Cells, result);
        }

        public Range Union(Range Arg1, Range Arg2, object Arg3, object Arg4, object Arg5, object Arg6, object Arg7, object Arg8,
            object Arg9, object Arg10, object Arg11, object Arg12, object Arg13, object Arg14, object Arg15, object Arg16,
            object Arg17, object Arg18, object Arg19, object Arg20, object Arg21, object Arg22, object Arg23, object Arg24,
            object Arg25, object Arg26, object Arg27, object Arg28, object Arg29, object Arg30)
        {
            List<RangeObject> ranges = Ranges(Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, Arg8, Arg9, Arg10, Arg11, Arg12, Arg13, Arg14, Arg15,
                Arg16, Arg17, Arg18, Arg19, Arg20, Arg21, Arg22, Arg23, Arg24, Arg25, Arg26, Arg27, Arg28, Arg29, Arg30);
            return new RangeObject(ranges[0].Sheet, RangeKind.Cells, ranges.SelectMany(r => r.List).ToArray());
        }

        // the ranges passed (missing ones left out); all must be on one sheet, as Excel requires
        private static List<RangeObject> Ranges(params object[] args)
        {
            List<RangeObject> ranges = args.Where(a => !RangeObject.IsMissing(a)).Cast<RangeObject>().ToList();
            if (ranges.Count < 2 || ranges.Any(r => r.Sheet != ranges[0].Sheet))
            {
                throw ComErrors.Exception(ComErrors.Failed, "Method of '_Application' class failed");
            }
            return ranges;
        }

        /// <summary>Closes every workbook without saving, then shuts the loaded add-ins down.</summary>
        public void Quit()
        {
            foreach (WorkbookObject wb in m_workbooks.ToList())
            {
                // Each workbook is closed without saving and without a prompt, whatever
                // DisplayAlerts says; Excel asks about unsaved changes unless alerts are off.
                wb.Close(false, Type.Missing, Type.Missing);
            }
            Quitting?.Invoke();
        }

        /// <summary>Raised when Excel quits, after its workbooks closed: the add-in runtime shuts the add-ins down.</summary>
        internal event System.Action Quitting;

        // ---- Workbooks ----

        /// <summary>A new workbook "BookN", which becomes active.</summary>
        Workbook Workbooks.Add(object Template)
        {
            // Template is ignored, so the book always starts empty; Excel bases the new workbook
            // on the template file or type given.
            var wb = new WorkbookObject(this, "Book" + (++m_newCount), null, false);
            m_workbooks.Add(wb);
            ActivateWorkbook(wb);
            return wb;
        }

        /// <summary>Opens an .xlsx file (or returns it when open already); raises WorkbookOpen, then activates it.</summary>
        Workbook Workbooks.Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            string path = Path.GetFullPath(Filename);
            WorkbookObject wb = m_workbooks.FirstOrDefault(w => string.Equals(w.FullName, path, StringComparison.OrdinalIgnoreCase));
            if (wb == null)
            {
                if (!File.Exists(path))
                {
                    throw ComErrors.Exception(ComErrors.Failed, "Sorry, we couldn't find " + path + ".");
                }
                // Of the optional arguments only ReadOnly is read; passwords, UpdateLinks, Format
                // and the rest are ignored here, while Excel acts on them.
                wb = new WorkbookObject(this, Path.GetFileName(path), path, !RangeObject.IsMissing(ReadOnly) && Convert.ToBoolean(ReadOnly));
                m_workbooks.Add(wb);
                if (EnableEvents) WorkbookOpen?.Invoke(wb);
            }
            ActivateWorkbook(wb);
            return wb;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_workbooks.Cast<Workbook>().ToList().GetEnumerator();
        }

        // ---- events, raised by the workbooks ----

        internal void ActivateWorkbook(WorkbookObject wb)
        {
            if (m_active == wb)
            {
                return;
            }
            WorkbookObject previous = m_active;
            m_active = wb;
            if (EnableEvents)
            {
                if (previous != null) WorkbookDeactivate?.Invoke(previous);
                WorkbookActivate?.Invoke(wb);
            }
        }

        /// <summary>As Excel: a closing active workbook is deactivated while it is still listed.</summary>
        internal void RemoveWorkbook(WorkbookObject wb)
        {
            bool active = m_active == wb;
            if (active && EnableEvents) WorkbookDeactivate?.Invoke(wb);
            m_workbooks.Remove(wb);
            Microsoft.Office.Tools.Excel.WorkbookHostItem.Close(wb);
            if (active)
            {
                m_active = null;
                if (m_workbooks.Count > 0) ActivateWorkbook(m_workbooks[m_workbooks.Count - 1]);
            }
        }

        internal void OnWorkbookBeforeClose(WorkbookObject wb, ref bool cancel)
        {
            WorkbookBeforeClose?.Invoke(wb, ref cancel);
        }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>An Excel (.xla) add-in; the suite only names the type.</summary>
    public interface AddIn
    {
    }
}
