// Stand-in for the spreadsheet host (Excel): Range, Areas and their helpers, over the cells of a
// ClosedXML worksheet. Only the members the suite calls; they act on the real cell data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public interface Range : IEnumerable
    {
        Worksheet Worksheet { get; }
        object Value2 { get; set; }
        object Formula { get; set; }
        object FormulaLocal { get; }
        object HasFormula { get; }
        object HasArray { get; }
        object Text { get; }
        object Locked { get; }
        object Style { set; }
        object MergeCells { get; }
        Range MergeArea { get; }
        int Row { get; }
        int Column { get; }
        int Count { get; }
        Range Rows { get; }
        Range Columns { get; }
        Range Cells { get; }
        Areas Areas { get; }
        Errors Errors { get; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        Range this[object RowIndex, object ColumnIndex = null] { get; }
        Range get_Item(object RowIndex, object ColumnIndex);
        Range get_Offset(object RowOffset, object ColumnOffset);
        Range get_Resize(object RowSize, object ColumnSize);
        string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo);
        Characters get_Characters(object Start, object Length);
        Range SpecialCells(XlCellType Type, object Value);
        object Clear();
        object ClearContents();
        object Delete(object Shift);
        object Merge(object Across);
    }

    public interface Areas : IEnumerable
    {
        int Count { get; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        Range this[int Index] { get; }
    }

    public interface Errors
    {
        Error this[object Index] { get; }
    }

    public interface Error
    {
        bool Value { get; }
    }

    public interface Characters
    {
        string Text { get; }
    }

    internal enum RangeKind { Cells, Rows, Columns }

    /// <summary>A range of one worksheet: one or more areas; Rows and Columns are the same cells counted by row or column.</summary>
    internal sealed class RangeObject : Range, Errors, Characters
    {
        internal readonly WorksheetObject Sheet;
        internal readonly Area[] List;
        private readonly RangeKind m_kind;

        internal RangeObject(WorksheetObject sheet, RangeKind kind, params Area[] areas)
        {
            Sheet = sheet; m_kind = kind; List = areas;
        }

        private Area First { get { return List[0]; } }
        private IXLWorksheet Xl { get { return Sheet.Xl; } }

        public Worksheet Worksheet { get { return Sheet; } }
        public int Row { get { return First.R1; } }
        public int Column { get { return First.C1; } }

        public int Count
        {
            get
            {
                if (m_kind == RangeKind.Rows) return First.Rows;
                if (m_kind == RangeKind.Columns) return First.Columns;
                return (int)Math.Min(int.MaxValue, List.Sum(a => a.Cells));
            }
        }

        public Range Rows { get { return new RangeObject(Sheet, RangeKind.Rows, List); } }
        public Range Columns { get { return new RangeObject(Sheet, RangeKind.Columns, List); } }
        public Range Cells { get { return new RangeObject(Sheet, RangeKind.Cells, List); } }
        public Areas Areas { get { return new AreasObject(this); } }
        public Errors Errors { get { return this; } }

        private IEnumerable<IXLCell> EachCell()
        {
            foreach (Area a in List)
            {
                foreach (IXLCell c in XlRange(a).Cells(false))
                {
                    yield return c;
                }
            }
        }

        private IXLRange XlRange(Area a)
        {
            return Xl.Range(a.R1, a.C1, a.R2, a.C2);
        }

        private IXLCell FirstCell { get { return Xl.Cell(First.R1, First.C1); } }

        // ---- values ----

        public object Value2
        {
            get { return Read(CellValues.Value2); }
            set { Write(value); }
        }

        public object Formula
        {
            get { return Read(CellValues.Formula); }
            set { Write(value); }
        }

        /// <summary>
        /// Gives the same text as Formula in this stub; Excel returns the formula in the user's
        /// language and list separator.
        /// </summary>
        public object FormulaLocal { get { return Formula; } }

        // a single cell gives its value; more cells give a 1-based object[,] of the first area, as Excel does
        private object Read(Func<IXLCell, object> read)
        {
            Area a = First;
            if (a.Cells == 1)
            {
                return read(FirstCell);
            }
            var values = (object[,])Array.CreateInstance(typeof(object), new[] { a.Rows, a.Columns }, new[] { 1, 1 });
            foreach (IXLCell c in XlRange(a).CellsUsed(XLCellsUsedOptions.Contents))
            {
                values[c.Address.RowNumber - a.R1 + 1, c.Address.ColumnNumber - a.C1 + 1] = read(c);
            }
            if (read != CellValues.Value2)
            {
                for (int r = 1; r <= a.Rows; r++)
                    for (int col = 1; col <= a.Columns; col++)
                        if (values[r, col] == null) values[r, col] = read(Xl.Cell(a.R1 + r - 1, a.C1 + col - 1));
            }
            return values;
        }

        // an array fills the area from its first element (cells past its end get #N/A); any other value fills every cell
        private void Write(object value)
        {
            var array = value as Array;
            foreach (Area a in List)
            {
                for (int r = 0; r < a.Rows; r++)
                {
                    for (int c = 0; c < a.Columns; c++)
                    {
                        object v = value;
                        if (array != null && array.Rank == 2)
                        {
                            int i = array.GetLowerBound(0) + r, j = array.GetLowerBound(1) + c;
                            v = (i <= array.GetUpperBound(0) && j <= array.GetUpperBound(1)) ? array.GetValue(i, j) : CellValues.NotAvailable;
                        }
                        else if (array != null)
                        {
                            int j = array.GetLowerBound(0) + c;
                            v = j <= array.GetUpperBound(0) ? array.GetValue(j) : CellValues.NotAvailable;
                        }
                        CellValues.Write(Xl.Cell(a.R1 + r, a.C1 + c), v);
                    }
                }
            }
        }

        public object HasFormula
        {
            get
            {
                bool any = false, all = true;
                foreach (IXLCell c in EachCell())
                {
                    if (c.HasFormula) any = true; else all = false;
                    if (any && !all) return DBNull.Value;
                }
                return any;
            }
        }

        public object HasArray { get { return FirstCell.HasArrayFormula; } }

        public object Text
        {
            get
            {
                IXLCell c = FirstCell;
                try { return c.GetFormattedString(); }
                catch (Exception) { return Convert.ToString(CellValues.Value2(c), CultureInfo.CurrentCulture); }
            }
        }

        /// <summary>
        /// Reads the first cell only; Excel returns Null when the cells of the range differ.
        /// </summary>
        public object Locked { get { return FirstCell.Style.Protection.Locked; } }

        /// <summary>Setting a Style applies its formats to the cells.</summary>
        public object Style
        {
            set
            {
                StyleObject style = (StyleObject)value;
                foreach (Area a in List) style.ApplyTo(XlRange(a).Style);
            }
        }

        // ---- merged cells ----

        public object MergeCells { get { return FirstCell.IsMerged(); } }

        public Range MergeArea
        {
            get
            {
                IXLRange merged = FirstCell.MergedRange();
                return merged == null ? Sheet.Cell(First.R1, First.C1) : Sheet.FromXl(merged);
            }
        }

        public object Merge(object Across)
        {
            // Across is ignored: each area becomes one merged block, whereas Excel with Across
            // true merges every row of it separately.
            foreach (Area a in List) XlRange(a).Merge();
            return null;
        }

        // ---- sub-ranges ----

        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Range this[object RowIndex, object ColumnIndex = null]
        {
            get { return get_Item(RowIndex, ColumnIndex); }
        }

        public Range get_Item(object RowIndex, object ColumnIndex)
        {
            Area a = First;
            int i = Convert.ToInt32(RowIndex);
            if (m_kind == RangeKind.Rows)
            {
                return new RangeObject(Sheet, RangeKind.Cells, new Area(a.R1 + i - 1, a.C1, a.R1 + i - 1, a.C2));
            }
            if (m_kind == RangeKind.Columns)
            {
                return new RangeObject(Sheet, RangeKind.Cells, new Area(a.R1, a.C1 + i - 1, a.R2, a.C1 + i - 1));
            }
            int r, c;
            if (IsMissing(ColumnIndex))
            {
                r = a.R1 + (i - 1) / a.Columns; c = a.C1 + (i - 1) % a.Columns;
            }
            else
            {
                r = a.R1 + i - 1; c = a.C1 + Convert.ToInt32(ColumnIndex) - 1;
            }
            return Sheet.Cell(r, c);
        }

        public Range get_Offset(object RowOffset, object ColumnOffset)
        {
            int dr = Convert.ToInt32(RowOffset), dc = Convert.ToInt32(ColumnOffset);
            foreach (Area a in List)
            {
                if (a.R1 + dr < 1 || a.R2 + dr > Area.MaxRow || a.C1 + dc < 1 || a.C2 + dc > Area.MaxColumn)
                {
                    throw ComErrors.Exception(ComErrors.Failed, "Application-defined or object-defined error");
                }
            }
            return new RangeObject(Sheet, m_kind, List.Select(a => new Area(a.R1 + dr, a.C1 + dc, a.R2 + dr, a.C2 + dc)).ToArray());
        }

        public Range get_Resize(object RowSize, object ColumnSize)
        {
            Area a = First;
            int rows = Convert.ToInt32(RowSize), cols = Convert.ToInt32(ColumnSize);
            // An omitted size is not handled here (Missing fails the conversion, null gives 0);
            // Excel keeps the range's own row or column count for it.
            return new RangeObject(Sheet, m_kind, new Area(a.R1, a.C1, a.R1 + rows - 1, a.C1 + cols - 1));
        }

        public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
        {
            // ReferenceStyle, External and RelativeTo are ignored, so no sheet or book prefix is
            // ever added; Excel prefixes the workbook and sheet when External is true, and treats
            // an omitted RowAbsolute or ColumnAbsolute as true.
            bool absRow = Convert.ToBoolean(RowAbsolute), absCol = Convert.ToBoolean(ColumnAbsolute);
            return string.Join(",", List.Select(a => a.ToA1(absRow, absCol)));
        }

        public Range SpecialCells(XlCellType Type, object Value)
        {
            var found = new List<Area>();
            // Type and Value are ignored: the result is always the non-formula cells with
            // contents, as Excel's xlCellTypeConstants, whatever type is asked for.
            foreach (IXLCell c in EachCellUsed().Where(c => !c.HasFormula))
            {
                found.Add(new Area(c.Address.RowNumber, c.Address.ColumnNumber, c.Address.RowNumber, c.Address.ColumnNumber));
            }
            if (found.Count == 0)
            {
                throw ComErrors.Exception(ComErrors.Failed, "No cells were found.");
            }
            return new RangeObject(Sheet, RangeKind.Cells, Sheet.Join(found));
        }

        private IEnumerable<IXLCell> EachCellUsed()
        {
            foreach (Area a in List)
            {
                foreach (IXLCell c in XlRange(a).CellsUsed(XLCellsUsedOptions.Contents))
                {
                    yield return c;
                }
            }
        }

        // ---- clearing, deleting, selecting ----

        public object Clear()
        {
            foreach (Area a in List) XlRange(a).Clear(XLClearOptions.All);
            return null;
        }

        public object ClearContents()
        {
            foreach (Area a in List) XlRange(a).Clear(XLClearOptions.Contents);
            return null;
        }

        public object Delete(object Shift)
        {
            // Shift is ignored and every row the areas span is deleted whole, so cells beside the
            // areas go too; Excel deletes just the range's cells and moves the rest up or left per
            // Shift.
            foreach (Area a in List.OrderByDescending(x => x.R1))
            {
                Xl.Rows(a.R1, a.R2).Delete();
            }
            return null;
        }

        public Characters get_Characters(object Start, object Length)
        {
            // Start and Length are ignored: the whole displayed text of the first cell comes back;
            // Excel gives just that span of characters.
            return this;
        }

        string Characters.Text { get { return Convert.ToString(Text, CultureInfo.CurrentCulture); } }

        /// <summary>The areas of a range, each a range of its own (enumerating the range itself gives its cells).</summary>
        private sealed class AreasObject : Areas
        {
            private readonly RangeObject m_range;

            internal AreasObject(RangeObject range)
            {
                m_range = range;
            }

            public int Count { get { return m_range.List.Length; } }
            public Range this[int Index] { get { return new RangeObject(m_range.Sheet, RangeKind.Cells, m_range.List[Index - 1]); } }

            public IEnumerator GetEnumerator()
            {
                return m_range.List.Select(a => new RangeObject(m_range.Sheet, RangeKind.Cells, a)).ToList().GetEnumerator();
            }
        }

        // ---- Errors: the error checks Excel's green triangles show ----

        Error Errors.this[object Index]
        {
            get
            {
                IXLCell c = FirstCell;
                object v = CellValues.Value2(c);
                bool value;
                switch ((XlErrorChecks)Convert.ToInt32(Index))
                {
                    case XlErrorChecks.xlEvaluateToError: value = v is int; break;
                    case XlErrorChecks.xlNumberAsText: value = v is string && CellValues.ParseNumber((string)v) != null; break;
                    case XlErrorChecks.xlUnlockedFormulaCells: value = c.HasFormula && !c.Style.Protection.Locked; break;
                    // Every other check, such as xlTextDate or xlInconsistentFormula, reports
                    // false in this stub instead of Excel's real test.
                    default: value = false; break;
                }
                return new ErrorCheck { Value = value };
            }
        }

        private sealed class ErrorCheck : Error
        {
            public bool Value { get; set; }
        }

        /// <summary>Each cell, row or column (by the range's kind), as Excel's For Each gives them.</summary>
        public IEnumerator GetEnumerator()
        {
            foreach (Area a in List)
            {
                if (m_kind == RangeKind.Rows)
                    for (int r = a.R1; r <= a.R2; r++) yield return new RangeObject(Sheet, RangeKind.Cells, new Area(r, a.C1, r, a.C2));
                else if (m_kind == RangeKind.Columns)
                    for (int c = a.C1; c <= a.C2; c++) yield return new RangeObject(Sheet, RangeKind.Cells, new Area(a.R1, c, a.R2, c));
                else
                    for (int r = a.R1; r <= a.R2; r++)
                        for (int c = a.C1; c <= a.C2; c++) yield return Sheet.Cell(r, c);
            }
        }

        internal static bool IsMissing(object o)
        {
            return o == null || o is System.Reflection.Missing;
        }

        public override bool Equals(object obj)
        {
            var o = obj as RangeObject;
            return o != null && o.Sheet == Sheet && o.List.SequenceEqual(List);
        }

        public override int GetHashCode()
        {
            return Sheet.GetHashCode() ^ First.GetHashCode();
        }

        public override string ToString()
        {
            return Sheet.Name + "!" + get_Address(true, true, XlReferenceStyle.xlA1, false, null);
        }
    }

    /// <summary>Cell values as Excel's object model gives and takes them (Value2 and Formula).</summary>
    internal static class CellValues
    {
        internal static readonly object NotAvailable = new object();

        private static readonly Dictionary<XLError, int> ErrorCodes = new Dictionary<XLError, int>
        {
            { XLError.NullValue, -2146826288 }, { XLError.DivisionByZero, -2146826281 },
            { XLError.IncompatibleValue, -2146826273 }, { XLError.CellReference, -2146826265 },
            { XLError.NameNotRecognized, -2146826259 }, { XLError.NumberInvalid, -2146826252 },
            { XLError.NoValueAvailable, -2146826246 },
        };

        /// <summary>null, double, bool, string, or the boxed error int (#REF! = -2146826265); formulas are calculated.</summary>
        internal static object Value2(IXLCell c)
        {
            XLCellValue v;
            if (c.HasFormula)
            {
                try { v = c.Value; }
                catch (Exception) { v = c.CachedValue; }
            }
            else
            {
                v = c.Value;
            }
            switch (v.Type)
            {
                case XLDataType.Blank: return null;
                case XLDataType.Boolean: return v.GetBoolean();
                case XLDataType.Number: return v.GetNumber();
                case XLDataType.Text: return v.GetText();
                case XLDataType.Error: return ErrorCodes[v.GetError()];
                case XLDataType.DateTime: return v.GetDateTime().ToOADate();
                default: return v.GetTimeSpan().TotalDays;
            }
        }

        /// <summary>The formula with its '=', or else the constant as text ("" when empty).</summary>
        internal static object Formula(IXLCell c)
        {
            if (c.HasFormula)
            {
                return "=" + c.FormulaA1;
            }
            object v = Value2(c);
            if (v is bool) return (bool)v ? "TRUE" : "FALSE";
            if (v is int) return ErrorText(c.Value.GetError());
            if (v is double) return ((double)v).ToString("R", CultureInfo.InvariantCulture);
            return v == null ? string.Empty : v;
        }

        private static string ErrorText(XLError e)
        {
            return XLCellValue.FromObject(e).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Stores a value as Excel does: "=..." is a formula, a leading ' keeps the rest as text, numeric text becomes a number.</summary>
        internal static void Write(IXLCell c, object v)
        {
            bool quoted = false;
            if (v == NotAvailable)
            {
                c.Value = XLError.NoValueAvailable;
                return;
            }
            string s = v as string;
            if (s != null)
            {
                if (s.Length > 1 && s[0] == '=')
                {
                    c.FormulaA1 = s.Substring(1);
                    return;
                }
                if (s.Length > 0 && s[0] == '\'')
                {
                    c.Value = s.Substring(1);
                    quoted = true;
                }
                else if (ParseNumber(s) != null)
                {
                    c.Value = ParseNumber(s).Value;
                }
                else if (s.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || s.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
                {
                    c.Value = s.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    c.Value = s;
                }
            }
            else if (v == null || v is DBNull)
            {
                c.Value = Blank.Value;
            }
            else if (v is bool)
            {
                c.Value = (bool)v;
            }
            else if (v is DateTime)
            {
                c.Value = (DateTime)v;
            }
            else if (v is IConvertible)
            {
                c.Value = Convert.ToDouble(v, CultureInfo.InvariantCulture);
            }
            else
            {
                c.Value = Convert.ToString(v, CultureInfo.InvariantCulture);
            }
            if (quoted || c.Style.IncludeQuotePrefix)
            {
                c.Style.IncludeQuotePrefix = quoted;
            }
        }

        internal static double? ParseNumber(string s)
        {
            double d;
            if (s.Length > 0 && !char.IsWhiteSpace(s[0]) && !char.IsWhiteSpace(s[s.Length - 1])
                && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && !double.IsInfinity(d) && !double.IsNaN(d))
            {
                return d;
            }
            return null;
        }
    }
}
