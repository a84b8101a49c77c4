// Stand-in for the spreadsheet host (Excel): Worksheet and Sheets over ClosedXML worksheets.
// Only the members the suite calls; they act on the real workbook data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Gives callers an Excel-shaped worksheet and sheet collection backed by ClosedXML.
    /// WorksheetObject reads and writes the ClosedXML sheet directly. It builds RangeObject values
    /// over Area boxes for Cells, Rows, UsedRange and Range, and turns address strings, comma lists
    /// and workbook names into those areas. SheetsObject looks sheets up in the owning
    /// WorkbookObject by 1-based position or by name. Failures are raised through ComErrors as COM
    /// exceptions that carry Excel's messages.
    /// </summary>
    public interface _Worksheet
    {
        Application Application { get; }
        object Parent { get; }
        string Name { get; set; }
        string CodeName { get; }
        int Index { get; }
        XlSheetVisibility Visible { get; set; }
        bool EnableCalculation { get; set; }
        bool AutoFilterMode { get; set; }
        Range UsedRange { get; }
        Range Cells { get; }
        Range Rows { get; }
        RangeIndexer Range { get; }
        Range get_Range(object Cell1, object Cell2 = null);
        void Delete();
        void Activate();
    }

    public interface Worksheet : _Worksheet
    {
    }

    /// <summary>Worksheet.Range[cell1, cell2], Excel's indexed property.</summary>
    public sealed class RangeIndexer
    {
        private readonly _Worksheet m_sheet;

        internal RangeIndexer(_Worksheet sheet)
        {
            m_sheet = sheet;
        }

        public Range this[object Cell1, object Cell2 = null]
        {
            get { return m_sheet.get_Range(Cell1, Cell2); }
        }
    }

    public interface Sheets : IEnumerable
    {
        int Count { get; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        object this[object Index] { get; }
        object get_Item(object Index);
        object Add(object Before, object After, object Count, object Type);
    }

    internal sealed class WorksheetObject : Worksheet
    {
        internal readonly WorkbookObject Book;
        internal readonly IXLWorksheet Xl;
        internal string Code;

        internal WorksheetObject(WorkbookObject book, IXLWorksheet xl, string codeName)
        {
            Book = book; Xl = xl; Code = codeName;
        }

        public Application Application { get { return Book.Application; } }
        public object Parent { get { return Book; } }

        public string Name
        {
            get { return Xl.Name; }
            set
            {
                if (!string.Equals(value, Xl.Name, StringComparison.OrdinalIgnoreCase) && Book.FindSheet(value) != null)
                {
                    throw ComErrors.Exception(ComErrors.Failed, "That name is already taken. Try a different one.");
                }
                try { Xl.Name = value; }
                catch (ArgumentException e) { throw ComErrors.Exception(ComErrors.Failed, e.Message); }
            }
        }

        public string CodeName { get { return Code; } }
        public int Index { get { return Xl.Position; } }

        public XlSheetVisibility Visible
        {
            get
            {
                return Xl.Visibility == XLWorksheetVisibility.Visible ? XlSheetVisibility.xlSheetVisible
                    : Xl.Visibility == XLWorksheetVisibility.Hidden ? XlSheetVisibility.xlSheetHidden : XlSheetVisibility.xlSheetVeryHidden;
            }
            set
            {
                WorksheetObject other = value == XlSheetVisibility.xlSheetVisible ? null : Book.OtherVisibleSheet(this);
                Xl.Visibility = value == XlSheetVisibility.xlSheetVisible ? XLWorksheetVisibility.Visible
                    : value == XlSheetVisibility.xlSheetHidden ? XLWorksheetVisibility.Hidden : XLWorksheetVisibility.VeryHidden;
                if (other != null && Book.ActiveSheetObject == this)
                {
                    Book.ActiveSheetObject = other;
                }
            }
        }

        /// <summary>
        /// Only a stored flag here: setting it false does not stop anything from recalculating,
        /// unlike Excel, where a sheet with calculation disabled is not recalculated.
        /// </summary>
        public bool EnableCalculation { get; set; } = true;

        /// <summary>Whether the sheet has an auto filter; setting false removes it, as in Excel.</summary>
        public bool AutoFilterMode
        {
            get { return Xl.AutoFilter.IsEnabled; }
            set
            {
                if (!value && Xl.AutoFilter.IsEnabled)
                {
                    Xl.AutoFilter.Clear();
                }
            }
        }

        /// <summary>From the first to the last used cell (contents or formats); $A$1 on an empty sheet.</summary>
        public Range UsedRange
        {
            get
            {
                IXLRange used = Xl.RangeUsed(XLCellsUsedOptions.All);
                return used == null ? Cell(1, 1) : FromXl(used);
            }
        }

        public Range Cells { get { return new RangeObject(this, RangeKind.Cells, new Area(1, 1, Area.MaxRow, Area.MaxColumn)); } }
        public Range Rows { get { return new RangeObject(this, RangeKind.Rows, new Area(1, 1, Area.MaxRow, Area.MaxColumn)); } }
        public RangeIndexer Range { get { return new RangeIndexer(this); } }

        internal Range Cell(int row, int column)
        {
            return new RangeObject(this, RangeKind.Cells, new Area(row, column, row, column));
        }

        internal RangeObject FromXl(IXLRangeBase r)
        {
            return new RangeObject(this, RangeKind.Cells, new Area(r.RangeAddress.FirstAddress.RowNumber, r.RangeAddress.FirstAddress.ColumnNumber,
                r.RangeAddress.LastAddress.RowNumber, r.RangeAddress.LastAddress.ColumnNumber));
        }

        /// <summary>Range("A1"), Range("A1:B2,D4"), Range("1:3"), Range("Sheet!A1"), Range(workbook name), or the box from Cell1 to Cell2.</summary>
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            RangeObject first = Resolve(Cell1);
            if (RangeObject.IsMissing(Cell2))
            {
                return first;
            }
            RangeObject second = Resolve(Cell2);
            Area box = first.List.Concat(second.List).Aggregate((a, b) => a.Bounds(b));
            return new RangeObject(this, RangeKind.Cells, box);
        }

        private RangeObject Resolve(object cell)
        {
            var range = cell as RangeObject;
            if (range != null)
            {
                return range;
            }
            string text = cell as string;
            if (string.IsNullOrEmpty(text))
            {
                throw ComErrors.Exception(ComErrors.Failed, "Exception from HRESULT: 0x800A03EC");
            }
            var areas = new List<Area>();
            foreach (string part in text.Split(','))
            {
                string address;
                string sheet = Area.SplitSheet(part, out address);
                Area area;
                if ((sheet == null || string.Equals(sheet, Name, StringComparison.OrdinalIgnoreCase)) && Area.TryParse(address, out area))
                {
                    areas.Add(area);
                    continue;
                }
                RangeObject named = Book.NamesObject.Resolve(part.Trim());
                if (named == null || named.Sheet != this)
                {
                    throw ComErrors.Exception(ComErrors.Failed, "Exception from HRESULT: 0x800A03EC");
                }
                areas.AddRange(named.List);
            }
            return new RangeObject(this, RangeKind.Cells, areas.ToArray());
        }

        /// <summary>Joins single cells into runs along each row, then into blocks.</summary>
        internal Area[] Join(List<Area> cells)
        {
            var runs = new List<Area>();
            foreach (Area c in cells.OrderBy(a => a.R1).ThenBy(a => a.C1))
            {
                if (runs.Count > 0 && runs[runs.Count - 1].R1 == c.R1 && runs[runs.Count - 1].C2 + 1 == c.C1)
                {
                    Area last = runs[runs.Count - 1];
                    runs[runs.Count - 1] = new Area(last.R1, last.C1, last.R2, c.C2);
                }
                else
                {
                    runs.Add(c);
                }
            }
            // then runs of the same columns in consecutive rows into blocks
            var blocks = new List<Area>();
            foreach (Area r in runs.OrderBy(a => a.C1).ThenBy(a => a.C2).ThenBy(a => a.R1))
            {
                int last = blocks.Count - 1;
                if (last >= 0 && blocks[last].C1 == r.C1 && blocks[last].C2 == r.C2 && blocks[last].R2 + 1 == r.R1)
                {
                    blocks[last] = new Area(blocks[last].R1, r.C1, r.R2, r.C2);
                }
                else
                {
                    blocks.Add(r);
                }
            }
            return blocks.OrderBy(a => a.R1).ThenBy(a => a.C1).ToArray();
        }

        public void Delete()
        {
            Book.DeleteSheet(this);
        }

        public void Activate()
        {
            Book.Activate();
            Book.ActiveSheetObject = this;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    internal sealed class SheetsObject : Sheets
    {
        private readonly WorkbookObject m_book;

        internal SheetsObject(WorkbookObject book)
        {
            m_book = book;
        }

        public int Count { get { return m_book.Sheets.Count; } }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public object this[object Index] { get { return get_Item(Index); } }

        /// <summary>By 1-based position or by name (any case); COMException DISP_E_BADINDEX when there is none.</summary>
        public object get_Item(object Index)
        {
            WorksheetObject sheet;
            string name = Index as string;
            if (name != null)
            {
                sheet = m_book.FindSheet(name);
            }
            else
            {
                int i = Convert.ToInt32(Index);
                sheet = i >= 1 && i <= m_book.Sheets.Count ? m_book.Sheets[i - 1] : null;
            }
            if (sheet == null)
            {
                throw ComErrors.NoItem();
            }
            return sheet;
        }

        /// <summary>Adds a new sheet after After (the suite adds one at a time, after the last); it becomes active.</summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            // Before, Count and Type are ignored, and After must be a WorksheetObject, so a
            // missing After fails here. Excel instead adds Count sheets and, when neither Before
            // nor After is given, puts them before the active sheet.
            int position = ((WorksheetObject)After).Index + 1;
            WorksheetObject added = m_book.AddSheet(position);
            added.Activate();
            return added;
        }

        public IEnumerator GetEnumerator()
        {
            return m_book.Sheets.ToList().GetEnumerator();
        }
    }
}
