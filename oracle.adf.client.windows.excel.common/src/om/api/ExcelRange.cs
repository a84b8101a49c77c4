using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using OMU = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;

namespace oracle.adf.client.windows.excel.om.api
{
    /// <summary>
    /// Direction in which the cells below or to the right move when a range is deleted.
    /// </summary>
    public enum ExcelDeleteShiftDirection
    {
        Up = Excel.XlDeleteShiftDirection.xlShiftUp,
        Left = Excel.XlDeleteShiftDirection.xlShiftToLeft
    }

    /// <summary>
    /// The product's wrapper over an Excel range: rows and columns are 1-based on the sheet, offsets
    /// and indexers 0-based from the upper left cell.
    /// </summary>
    public class ExcelRange
    {
        private readonly Excel.Range m_range;

        internal ExcelRange(Excel.Range range)
        {
            m_range = range;
        }

        internal static ExcelRange Wrap(Excel.Range range)
        {
            return range == null ? null : new ExcelRange(range);
        }

        /// <summary>The interop range this wraps.</summary>
        public Excel.Range InteropRange { get { return m_range; } }

        public object Value2
        {
            get { return m_range.Value2; }
            set { m_range.Value2 = value; }
        }

        public object Formula
        {
            get { return m_range.Formula; }
            set { m_range.Formula = value; }
        }

        /// <summary>A1 address without $ signs, e.g. B2 or B2:C4.</summary>
        public string Address { get { return OMU.GetRangeString(false, m_range); } }

        /// <summary>A1 address with $ signs, e.g. $B$2.</summary>
        public string AbsoluteAddress { get { return OMU.GetRangeString(true, m_range); } }

        public int SheetRow { get { return m_range.Row; } }

        public int SheetColumn { get { return m_range.Column; } }

        public int CountRows { get { return m_range.Rows.Count; } }

        public int CountColumns { get { return m_range.Columns.Count; } }

        public bool IsSingleCell { get { return common.util.ExcelRange.IsSingleCell(m_range); } }

        public bool IsInMergedArea { get { return Convert.ToBoolean(m_range.MergeCells); } }

        public ExcelRange GetMergedArea() { return Wrap(m_range.MergeArea); }

        public ExcelRange GetUpperLeftCorner() { return this[0, 0]; }

        /// <summary>The areas of the range, 0-based.</summary>
        public List<ExcelRangeArea> Areas
        {
            get
            {
                var areas = new List<ExcelRangeArea>();
                foreach (Excel.Range area in m_range.Areas)
                {
                    areas.Add(new ExcelRangeArea(new ExcelRange(area)));
                }
                return areas;
            }
        }

        public ExcelWorksheet Worksheet { get { return ExcelWorksheet.Wrap(m_range.Worksheet); } }

        /// <summary>The cell at the 0-based offsets from the upper left cell.</summary>
        public ExcelRange this[int rowOffset, int columnOffset]
        {
            get { return new ExcelRange(m_range.Cells[rowOffset + 1, columnOffset + 1]); }
        }

        public ExcelRange GetOffset(int rowOffset, int columnOffset)
        {
            return new ExcelRange(m_range.get_Offset(rowOffset, columnOffset));
        }

        public void Clear() { m_range.Clear(); }

        public void ClearContents() { m_range.ClearContents(); }

        public void Merge() { m_range.Merge(Type.Missing); }

        public void Delete(ExcelDeleteShiftDirection direction) { m_range.Delete((Excel.XlDeleteShiftDirection)direction); }

        /// <summary>Deletes the whole sheet row of the range's first cell.</summary>
        public void DeleteCellRow() { OMU.DeleteCellRow(m_range); }

        public bool Intersects(ExcelRange other)
        {
            return other != null && common.util.ExcelRange.Intersect(m_range, other.m_range);
        }

        /// <summary>True when the cell holds the #REF! error (the cell it referred to was deleted).</summary>
        public bool IsRefError() { return OMU.IsRef(m_range); }

        /// <summary>The range that the cell's reference formula points to; null when it holds none.</summary>
        public ExcelRange GetCellRangeReference()
        {
            return true.Equals(m_range.HasFormula) ? Wrap(OMU.GetRangeFromReference(m_range)) : null;
        }

        /// <summary>The cell's reference formula as text, e.g. ='Sheet1'!$B$2.</summary>
        public string GetCellRangeReferenceFormula() { return OMU.GetFormulaFromCell(m_range); }

        public void SetCellRangeReference(string formula) { OMU.SetCellFormula(m_range, formula); }

        public void SetCellRangeReference(ExcelRange target) { OMU.SetCellRangeRefFormula(m_range, target.m_range); }

        /// <summary>
        /// A reference formula to this range, e.g. ='Sheet1'!$B$2; relative leaves the workbook
        /// out, so the reference follows the workbook when it is saved under another name.
        /// </summary>
        public string CreateRangeRefFormula(bool relative)
        {
            string address = OMU.GetRangeString(true, m_range);
            return relative
                ? OMU.CreateRangeRefFormula(m_range.Worksheet.Name, address)
                : OMU.CreateRangeRefFormula(Worksheet.Workbook.Name, m_range.Worksheet.Name, address);
        }

        public void CreateOrUpdateNamedRange(string name, bool visible)
        {
            Excel.Workbook workbook = (Excel.Workbook)m_range.Worksheet.Parent;
            OMU.CreateOrUpdateNamedRange(workbook.Names, name, m_range, visible);
        }

        /// <summary>
        /// Where to place a form next to the range: below and to the left of the pointer when that is
        /// preferred, else below and to the right, kept inside the screen's working area.
        /// </summary>
        public Point GetFormLocation(Form form, bool lowerLeftPreferred)
        {
            Point anchor = Cursor.Position;
            Rectangle screen = Screen.FromPoint(anchor).WorkingArea;
            int x = lowerLeftPreferred ? anchor.X - form.Width : anchor.X;
            int y = anchor.Y;
            x = Math.Max(screen.Left, Math.Min(x, screen.Right - form.Width));
            y = Math.Max(screen.Top, Math.Min(y, screen.Bottom - form.Height));
            return new Point(x, y);
        }

        public static implicit operator Range(ExcelRange range)
        {
            return range == null ? null : new Range(range);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ExcelRange;
            return other != null && m_range.Equals(other.m_range);
        }

        public override int GetHashCode() { return m_range.GetHashCode(); }

        public override string ToString() { return m_range.Worksheet.Name + "!" + AbsoluteAddress; }
    }

    /// <summary>
    /// A range as the property grid holds it; converts to and from ExcelRange.
    /// </summary>
    public sealed class Range
    {
        private readonly ExcelRange m_range;

        internal Range(ExcelRange range)
        {
            m_range = range;
        }

        public static implicit operator ExcelRange(Range range)
        {
            return range == null ? null : range.m_range;
        }
    }

    /// <summary>
    /// One rectangular area of a range, with its 1-based origin and extent on the sheet.
    /// </summary>
    public sealed class ExcelRangeArea
    {
        internal ExcelRangeArea(ExcelRange range)
        {
            Range = range;
        }

        public ExcelRange Range { get; private set; }

        public int SheetOriginRow { get { return Range.SheetRow; } }

        public int SheetOriginColumn { get { return Range.SheetColumn; } }

        public int CountRows { get { return Range.CountRows; } }

        public int CountColumns { get { return Range.CountColumns; } }

        public int SheetExtentRow { get { return SheetOriginRow + CountRows - 1; } }

        public int SheetExtentColumn { get { return SheetOriginColumn + CountColumns - 1; } }
    }
}
