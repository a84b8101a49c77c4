// Stand-in for the spreadsheet host (Excel): Workbook, its events and its workbook-level Names,
// over a ClosedXML workbook that is opened from and saved to an .xlsx file (see XlsxFile.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Models an Excel workbook over a ClosedXML XLWorkbook. The constructor creates the XLWorkbook
    /// or loads it from its file, wraps each worksheet under a code name read from the file or
    /// newly numbered, and picks the active sheet. The wrapper dictionary is keyed by ClosedXML
    /// sheet, so sheet adds and deletes must update it together with Xl.Worksheets. Save, SaveAs
    /// and Close raise their events only while App.EnableEvents is true, and Close disposes Xl
    /// after the application drops the workbook. Names maps the workbook's defined names, and a
    /// reference becomes a range only when each comma-joined part names the same existing sheet.
    /// </summary>
    public delegate void WorkbookEvents_BeforeSaveEventHandler(bool SaveAsUI, ref bool Cancel);
    public delegate void WorkbookEvents_AfterSaveEventHandler(bool Success);

    public interface WorkbookEvents_Event
    {
        event WorkbookEvents_BeforeSaveEventHandler BeforeSave;
        event WorkbookEvents_AfterSaveEventHandler AfterSave;
    }

    public interface _Workbook
    {
        Application Application { get; }
        string Name { get; }
        string FullName { get; }
        bool ReadOnly { get; }
        XlFileFormat FileFormat { get; }
        bool Final { get; set; }
        object ActiveSheet { get; }
        Sheets Worksheets { get; }
        Styles Styles { get; }
        Names Names { get; }
        object CustomDocumentProperties { get; }
        Microsoft.Vbe.Interop.VBProject VBProject { get; }
        void Activate();
        void Save();
        void SaveAs(object Filename);
        void SaveCopyAs(object Filename);
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    public interface Workbook : _Workbook, WorkbookEvents_Event
    {
    }

    public interface Names
    {
        Name Item(object Index, object IndexLocal, object RefersTo);
        Name Add(object Name, object RefersTo, object Visible, object MacroType, object ShortcutKey, object Category,
            object NameLocal, object RefersToLocal, object CategoryLocal, object RefersToR1C1, object RefersToR1C1Local);
    }

    public interface Name
    {
        Range RefersToRange { get; }
        void Delete();
    }

    internal sealed class WorkbookObject : Workbook
    {
        internal readonly ApplicationClass App;
        internal readonly XLWorkbook Xl;
        private readonly Dictionary<IXLWorksheet, WorksheetObject> m_sheets = new Dictionary<IXLWorksheet, WorksheetObject>();
        internal readonly StylesObject StylesObject;
        internal readonly NamesObject NamesObject;
        private string m_path, m_name;
        private readonly bool m_readOnly;
        internal WorksheetObject ActiveSheetObject;
        private Microsoft.Office.Core.DocumentPropertiesObject m_properties;

        public event WorkbookEvents_BeforeSaveEventHandler BeforeSave;
        public event WorkbookEvents_AfterSaveEventHandler AfterSave;

        /// <summary>A new workbook (path null) or one read from its file.</summary>
        internal WorkbookObject(ApplicationClass app, string name, string path, bool readOnly)
        {
            App = app; m_name = name; m_path = path; m_readOnly = readOnly;
            var extras = new XlsxFile.Extras();
            Xl = path == null ? new XLWorkbook() : XlsxFile.Load(path, extras);
            StylesObject = new StylesObject();
            NamesObject = new NamesObject(this);
            if (path == null)
            {
                Xl.AddWorksheet("Sheet1");
            }
            foreach (IXLWorksheet ws in Xl.Worksheets)
            {
                string code;
                extras.CodeNames.TryGetValue(ws.Name, out code);
                m_sheets[ws] = new WorksheetObject(this, ws, string.IsNullOrEmpty(code) ? NewCodeName() : code);
            }
            StylesObject.Load(extras.Styles);
            ActiveSheetObject = Sheets.FirstOrDefault(s => s.Xl.TabActive && s.Xl.Visibility == XLWorksheetVisibility.Visible)
                ?? Sheets.First(s => s.Xl.Visibility == XLWorksheetVisibility.Visible);
        }

        internal List<WorksheetObject> Sheets
        {
            get { return Xl.Worksheets.OrderBy(w => w.Position).Select(w => m_sheets[w]).ToList(); }
        }

        internal WorksheetObject FindSheet(string name)
        {
            return Sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private string NewCodeName()
        {
            int i = 1;
            while (m_sheets.Values.Any(s => s.Code == "Sheet" + i)) i++;
            return "Sheet" + i;
        }

        internal WorksheetObject AddSheet(int position)
        {
            int i = Xl.Worksheets.Count + 1;
            while (FindSheet("Sheet" + i) != null) i++;
            IXLWorksheet ws = Xl.Worksheets.Add("Sheet" + i, position);
            var sheet = new WorksheetObject(this, ws, NewCodeName());
            m_sheets[ws] = sheet;
            return sheet;
        }

        internal void DeleteSheet(WorksheetObject sheet)
        {
            WorksheetObject other = OtherVisibleSheet(sheet);
            string name = sheet.Name;
            Xl.Worksheets.Delete(name);
            m_sheets.Remove(sheet.Xl);
            BreakReferences(name);
            if (ActiveSheetObject == sheet)
            {
                ActiveSheetObject = other;
            }
        }

        /// <summary>The first visible sheet besides the one given; COMException when there is none, as a workbook keeps one visible.</summary>
        internal WorksheetObject OtherVisibleSheet(WorksheetObject sheet)
        {
            WorksheetObject other = Sheets.FirstOrDefault(s => s != sheet && s.Xl.Visibility == XLWorksheetVisibility.Visible);
            if (other == null)
            {
                throw ComErrors.Exception(ComErrors.Failed, "A workbook must contain at least one visible worksheet.");
            }
            return other;
        }

        /// <summary>Formulas and names that pointed into a deleted sheet point to #REF! instead, as in Excel.</summary>
        private void BreakReferences(string sheetName)
        {
            var reference = new System.Text.RegularExpressions.Regex("(?<![\\w.'])(" + System.Text.RegularExpressions.Regex.Escape(sheetName)
                + "|'" + System.Text.RegularExpressions.Regex.Escape(sheetName.Replace("'", "''")) + "')!", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (IXLWorksheet ws in Xl.Worksheets)
            {
                foreach (IXLCell c in ws.CellsUsed(XLCellsUsedOptions.Contents).Where(c => c.HasFormula && reference.IsMatch(c.FormulaA1)))
                {
                    c.FormulaA1 = reference.Replace(c.FormulaA1, "#REF!");
                }
            }
            foreach (IXLDefinedName n in Xl.DefinedNames.Where(n => reference.IsMatch(n.RefersTo)))
            {
                n.RefersTo = reference.Replace(n.RefersTo, "#REF!");
            }
        }

        public Application Application { get { return App; } }
        public string Name { get { return m_name; } }
        public string FullName { get { return m_path ?? m_name; } }
        public bool ReadOnly { get { return m_readOnly; } }

        /// <summary>The stand-in writes every workbook as an Open XML workbook; one named .xlsm is macro-enabled.</summary>
        public XlFileFormat FileFormat
        {
            get
            {
                return string.Equals(Path.GetExtension(m_name), ".xlsm", StringComparison.OrdinalIgnoreCase)
                    ? XlFileFormat.xlOpenXMLWorkbookMacroEnabled : XlFileFormat.xlOpenXMLWorkbook;
            }
        }

        /// <summary>"Mark as Final", kept as Excel keeps it: the custom document property _MarkAsFinal.</summary>
        public bool Final
        {
            get
            {
                IXLCustomProperty p = Xl.CustomProperties.FirstOrDefault(x => x.Name == "_MarkAsFinal");
                return p != null && p.Value is bool && (bool)p.Value;
            }
            set
            {
                Xl.CustomProperties.Delete("_MarkAsFinal");
                if (value) Xl.CustomProperties.Add("_MarkAsFinal", true);
            }
        }

        public object ActiveSheet { get { return ActiveSheetObject; } }
        public Sheets Worksheets { get { return new SheetsObject(this); } }
        public Styles Styles { get { return StylesObject; } }
        public Names Names { get { return NamesObject; } }

        public object CustomDocumentProperties
        {
            get { return m_properties ?? (m_properties = new Microsoft.Office.Core.DocumentPropertiesObject(this)); }
        }

        public Microsoft.Vbe.Interop.VBProject VBProject { get { return new Microsoft.Vbe.Interop.VBProjectObject(); } }

        public void Activate()
        {
            App.ActivateWorkbook(this);
        }

        public void Save()
        {
            SaveAs(m_path ?? Path.Combine(Environment.CurrentDirectory, m_name + ".xlsx"));
        }

        /// <summary>Writes the file and takes its name, raising BeforeSave (which may cancel) and AfterSave.</summary>
        public void SaveAs(object Filename)
        {
            string path = Path.GetFullPath((string)Filename);
            bool cancel = false;
            if (App.EnableEvents)
            {
                BeforeSave?.Invoke(path != m_path, ref cancel);
            }
            if (cancel)
            {
                return;
            }
            bool success = false;
            try
            {
                XlsxFile.Save(this, path);
                m_path = path;
                m_name = Path.GetFileName(path);
                success = true;
            }
            finally
            {
                if (App.EnableEvents)
                {
                    AfterSave?.Invoke(success);
                }
            }
        }

        /// <summary>Writes a copy to the file; the workbook keeps its own name and raises no event.</summary>
        public void SaveCopyAs(object Filename)
        {
            XlsxFile.Save(this, Path.GetFullPath((string)Filename));
        }

        /// <summary>Raises BeforeClose (which may cancel), saves when asked to, then leaves the application.</summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            bool cancel = false;
            if (App.EnableEvents)
            {
                App.OnWorkbookBeforeClose(this, ref cancel);
            }
            if (cancel)
            {
                return;
            }
            if ((bool)SaveChanges)
            {
                Save();
            }
            App.RemoveWorkbook(this);
            Xl.Dispose();
        }

        public override string ToString()
        {
            return m_name;
        }
    }

    internal sealed class NamesObject : Names
    {
        private readonly WorkbookObject m_book;

        internal NamesObject(WorkbookObject book)
        {
            m_book = book;
        }

        /// <summary>The workbook-level name (any case); COMException DISP_E_BADINDEX when there is none.</summary>
        public Name Item(object Index, object IndexLocal, object RefersTo)
        {
            IXLDefinedName name;
            if (m_book.Xl.DefinedNames.TryGetValue((string)Index, out name))
            {
                return new NameObject(m_book, name);
            }
            throw ComErrors.NoItem();
        }

        /// <summary>Adds the name, or points an existing one at the new reference, as Excel does.</summary>
        public Name Add(object Name, object RefersTo, object Visible, object MacroType, object ShortcutKey, object Category,
            object NameLocal, object RefersToLocal, object CategoryLocal, object RefersToR1C1, object RefersToR1C1Local)
        {
            string name = (string)Name, refersTo = ((string)RefersTo).TrimStart('=');
            IXLDefinedName defined;
            if (m_book.Xl.DefinedNames.TryGetValue(name, out defined))
            {
                defined.RefersTo = refersTo;
            }
            else
            {
                defined = m_book.Xl.DefinedNames.Add(name, refersTo);
            }
            defined.Visible = Convert.ToBoolean(Visible);
            return new NameObject(m_book, defined);
        }

        /// <summary>The range a workbook name refers to, null when there is no such name or it is no range.</summary>
        internal RangeObject Resolve(string name)
        {
            IXLDefinedName defined;
            return m_book.Xl.DefinedNames.TryGetValue(name, out defined) ? NameObject.ToRange(m_book, defined.RefersTo) : null;
        }
    }

    internal sealed class NameObject : Name
    {
        private readonly WorkbookObject m_book;
        private readonly IXLDefinedName m_name;

        internal NameObject(WorkbookObject book, IXLDefinedName name)
        {
            m_book = book; m_name = name;
        }

        /// <summary>The range named by the reference; COMException when it names none (such as #REF!).</summary>
        public Range RefersToRange
        {
            get
            {
                RangeObject range = ToRange(m_book, m_name.RefersTo);
                if (range == null)
                {
                    throw ComErrors.Exception(ComErrors.Failed, "Application-defined or object-defined error");
                }
                return range;
            }
        }

        internal static RangeObject ToRange(WorkbookObject book, string refersTo)
        {
            var areas = new List<Area>();
            WorksheetObject sheet = null;
            foreach (string part in refersTo.TrimStart('=').Split(','))
            {
                string address;
                string sheetName = Area.SplitSheet(part.Trim(), out address);
                WorksheetObject s = sheetName == null ? null : book.FindSheet(sheetName);
                Area area;
                if (s == null || (sheet != null && s != sheet) || !Area.TryParse(address, out area))
                {
                    return null;
                }
                sheet = s;
                areas.Add(area);
            }
            return new RangeObject(sheet, RangeKind.Cells, areas.ToArray());
        }

        public void Delete()
        {
            m_book.Xl.DefinedNames.Delete(m_name.Name);
        }
    }
}
