/*
 * Converts between 1-based worksheet positions and A1-style reference text, and tests ranges
 * through the Excel interop object model. An ExcelRange instance stores a rectangle as a primary
 * span (TypeStart..TypeEnd) and a secondary span (SubTypeStart..SubTypeEnd). Its RangeType decides
 * which span is rows and which is columns, and RangeA1 resolves both through the private
 * Row/Column properties and ColumnString. The static helpers stand alone: ColumnString and
 * TryParseColumn map column numbers to letters and back, TryParseA1CellString splits a cell
 * reference and validates it with IsRowIndexValid and TryParseColumn, and Intersect and
 * IsSingleCell query live Range objects. Calls to the Conditional("DEBUG") diagnostics methods are
 * dropped unless DEBUG is defined.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;

using Microsoft.Office.Interop.Excel;

using oracle.adf.client.windows.common.logging;

using Range = Microsoft.Office.Interop.Excel.Range;

namespace oracle.adf.client.windows.excel.common.util
  {
	public sealed class ExcelRange
	  {
		// to parse A1 references
		private static readonly char[] RowChars =
			{ '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};

		/// <summary>
		/// Worksheet rows and columns are 1-based, so 1 is the lowest valid index for each.
		/// </summary>
		public const int MinExcelWorksheetRow = 1;
		public const int MinExcelWorksheetColumn = 1;

		/// <summary>
		/// Limits of the worksheet grid; IsRowIndexValid and TryParseColumn reject indexes past
		/// them, and the last column, 16384, is "XFD".
		/// </summary>
		public const int MaxExcelWorksheetRows = 1048576;
		public const int MaxExcelWorksheetColumns = 16384;

		/// <summary>
		/// Row-only reference covering every row, and so every cell, of a worksheet.
		/// </summary>
		public const string WorksheetEntireSheetRange = "1:1048576";

		/// <summary>
		/// ColumnString indexes into this with a 0-based letter value, so position 0 is 'A' and 25
		/// is 'Z'.
		/// </summary>
		private const string ColChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		// The first character in the array
		private const char FirstColChar = 'A';
		/// <summary>
		/// TryParseColumn accepts only characters between FirstColChar and LastColChar, so column
		/// letters must be uppercase by the time they reach it.
		/// </summary>
		private const char LastColChar = 'Z';

		// how many characters 
		private const int AtoZ = 0x1A;
		/// <summary>
		/// 26 × 26, the count of two-letter columns AA..ZZ, used as the weight of the first letter
		/// of a three-letter column.
		/// </summary>
		private const int AAtoZZ = 676;
		// how many characters 'A' through "ZZ"
		private const int AtoZZ = 702;

		// The prefix for absolute ranges.
		private const char AbsolutePrefix = '$';

		/// <summary>
		/// Which axis the primary span uses; it is fixed after construction, whereas the four
		/// bounds below can be changed inside the assembly through the internal setters.
		/// </summary>
		private RangeType m_type;
		private int m_typeStart;
		private int m_typeEnd;
		private int m_subTypeStart;
		private int m_subTypeEnd;

		/// <summary>
		/// Bounds are stored as given, with no check of order or range; for ByRow,
		/// typeStart/typeEnd are rows and subTypeStart/subTypeEnd columns, and the reverse for
		/// ByColumn.
		/// </summary>
		public ExcelRange(RangeType type, int typeStart, int typeEnd,
		    int subTypeStart, int subTypeEnd)
		  {
			m_type = type;
			m_typeStart = typeStart;
			m_typeEnd = typeEnd;
			m_subTypeStart = subTypeStart;
			m_subTypeEnd = subTypeEnd;
		  }

		/// <summary>
		/// Builds a relative reference from the resolved corners: ByRow with TypeStart 2, TypeEnd
		/// 5, SubTypeStart 1, SubTypeEnd 3 gives "A2:C5"; when both spans hold a single value the
		/// result is one cell such as "A2", with no colon.
		/// </summary>
		public string RangeA1
		  {
			get
			  {
				string start = ColumnString(ColumnStart) + RowStart;
				if (RowStart == RowEnd && ColumnStart == ColumnEnd)
				  {
					return start;
				  }
				else
				  {
					return start + ":" + ColumnString(ColumnEnd) + RowEnd;
				  }
			  }
		  }

		public RangeType Type
		  {
			get { return m_type; }
		  }

		public int TypeStart
		  {
			get { return m_typeStart; }
			internal set { m_typeStart = value; }
		  }

		public int TypeEnd
		  {
			get { return m_typeEnd; }
			internal set { m_typeEnd = value; }
		  }

		public int SubTypeStart
		  {
			get { return m_subTypeStart; }
			internal set { m_subTypeStart = value; }
		  }

		public int SubTypeEnd
		  {
			get { return m_subTypeEnd; }
			internal set { m_subTypeEnd = value; }
		  }

		/// <summary>
		/// Maps the stored spans to rows: the primary span for ByRow, otherwise the secondary span;
		/// ColumnStart and ColumnEnd mirror this for ByColumn.
		/// </summary>
		private int RowStart
		  {
			get
			  {
				if (m_type == RangeType.ByRow)
				  {
					return m_typeStart;
				  }
				return m_subTypeStart;
			  }
		  }

		private int RowEnd
		  {
			get
			  {
				if (m_type == RangeType.ByRow)
				  {
					return m_typeEnd;
				  }
				return m_subTypeEnd;
			  }
		  }

		private int ColumnStart
		  {
			get
			  {
				if (m_type == RangeType.ByColumn)
				  {
					return m_typeStart;
				  }
				return m_subTypeStart;
			  }
		  }

		private int ColumnEnd
		  {
			get
			  {
				if (m_type == RangeType.ByColumn)
				  {
					return m_typeEnd;
				  }
				return m_subTypeEnd;
			  }
		  }

		/// <summary>
		/// ByColumn makes TypeStart/TypeEnd column indexes and SubTypeStart/SubTypeEnd row indexes;
		/// ByRow swaps the roles.
		/// </summary>
		public enum RangeType
		  {
			ByColumn,
			ByRow
		  }

		/**
		   Return an A1-style formatted reference to the cell via the position (iRow, iCol).
		   @param absolute Output string will be absolute reference if true.
		   @param iRow 1-based row index, 1 to 1048576.
		   @param iCol 1-based column index, 1 to 16384.
		 */
		public static string GetA1CellString(bool absolute, int iRow, int iCol)
		  {
			// Capacity 12 fits the longest absolute reference, "$XFD$1048576".
			StringBuilder sb = new StringBuilder(12);
			if (absolute)
			  {
				sb.Append(AbsolutePrefix);
			  }
			sb.Append(ColumnString(iCol));
			if (absolute)
			  {
				sb.Append(AbsolutePrefix);
			  }
			sb.Append(iRow);
			return sb.ToString();
		  }

		/** Return an A1-style formatted reference to the cell via the position (iRow, iCol) */
		public static string GetA1CellString(int iRow, int iColumn)
		  {
			// Relative reference only; for example row 12, column 28 gives "AB12".
			return ColumnString(iColumn) + iRow;
		  }

		/**
		 * try to parse a cell string in A1 reference format into its numerical form
		 */
		public static bool TryParseA1CellString(string a1, out int iSheetRow, out int iSheetCol)
		  {
			// Both outputs are reset first, but on a false return they may still hold a partly
			// parsed value, such as the row when the column letters are invalid, so callers should
			// read them only after true.
			iSheetRow = 0;
			iSheetCol = 0;

			if (string.IsNullOrEmpty(a1))
			  {
				return false;
			  }

			// index points at the first column letter, past an optional leading '$'; the digit
			// search starts one character later, so at least one column character always precedes
			// the row.
			int index = 0;

			// allow initial '$'
			if (a1[0] == AbsolutePrefix)
			  {
				index++;
			  }

			// ignore all characters until the first valid number character index
			// no need to look through a1[0] since it may be a '$'
			int indexRow = a1.IndexOfAny(RowChars, index + 1);

			// no numbers in the string
			if (indexRow < 0)
			  {
				return false;
			  }

			// grab the row string... this could have external links
			string rowString = a1.Substring(indexRow);

			// Everything from the first digit to the end must parse as an int, so trailing text
			// such as "1:B2" in "A1:B2" makes the call fail.
			if (!int.TryParse(rowString, out iSheetRow))
			  {
				return false;
			  }

			if (!IsRowIndexValid(iSheetRow))
			  {
				return false;
			  }

			// one will always exist before validity is checked
			if (a1[indexRow - 1] == AbsolutePrefix)
			  {
				indexRow--;
			  }

			// For "$B$12", index is 1 and the first digit is at 3; the '$' at 2 moves indexRow to
			// 2, so the column text is Substring(1, 1) = "B", giving row 12, column 2.
			string colString = a1.Substring(index, indexRow - index);

			// Letters are uppercased so references such as "b12" parse; TryParseColumn rejects
			// anything outside A..XFD, including digits ahead of the row.
			if (!TryParseColumn(colString.ToUpper(), out iSheetCol))
			  {
				return false;
			  }

			return true;
		  }

		/// <summary>
		/// Makes the column 0-based, then subtracts the 26 one-letter and 676 two-letter columns to
		/// pick the band: 1 gives "A", 27 gives "AA", 702 gives "ZZ", 703 gives "AAA". Values below
		/// 1 make the ColChars index negative and throw IndexOutOfRangeException.
		/// </summary>
		public static string ColumnString(int iColumn)
		  {
			--iColumn;
			if (iColumn < AtoZ)
			  {
				return new string(ColChars[iColumn], 1);
			  }
			else if (iColumn < AtoZZ)
			  {
				 iColumn -= AtoZ;
				// Within the two-letter band the quotient by 26 picks the first letter and the
				// remainder the second: column 28 becomes 27, then 1 after subtracting 26, so
				// "AB".
				var first = ColChars[iColumn / AtoZ];
				var second = ColChars[iColumn % AtoZ];
				return new string(new[] { first, second });
			  }
			else
			  {
				// i.e. AAA
				iColumn -= AtoZZ;
				// For column 16384: 16383 minus 702 is 15681; 15681 / 676 is 23 ('X') with
				// remainder 133; 133 / 26 is 5 ('F') and 133 % 26 is 3 ('D'), giving "XFD".
				var first = ColChars[iColumn / AAtoZZ];
				iColumn %= AAtoZZ;
				var second = ColChars[iColumn / AtoZ];
				var third = ColChars[iColumn % AtoZ];
				return new string(new[] {first, second, third});
			  }
		  }

		/**
		 * this is used to obtain the narrowly focused range so diagnostics don't go over the top
		 */
		[Conditional("DEBUG")]
		public static void GetRangeDiagnostics(Range range, ref string diagnostics)
		  {
		  }

		[Conditional("DEBUG")]
		public static void GetRangeDiagnostics(string context, Range range, ref string diagnostics)
		  {
			// Writes the optional context, the range's cell count, area count and address, then
			// each area's address and size, and replaces the caller's string; an exception from
			// the COM calls is written into the text instead of thrown.
			StringBuilder sb = new StringBuilder();

			if (context != null)
			  {
				sb.AppendLine(context);
			  }

			if (range == null)
			  {
				sb.AppendLine("range is null");
			  }
			else
			  {
				try
				  {

					sb.AppendLine("Count: " + range.Count);

					sb.AppendLine("Areas.Count: " + range.Areas.Count);

					sb.AppendLine("Address: " + ExcelOMUtils.GetRangeString(false, range));

					foreach (Range areaRange in range.Areas)
					  {
						Range firstCell = areaRange.Cells[MinExcelWorksheetRow,
								MinExcelWorksheetColumn];

						sb.AppendLine("Area info: ");
						sb.AppendLine("  Address: " + ExcelOMUtils.GetRangeString(false, areaRange));

						int rowCount = areaRange.Rows.Count;
						int colCount = areaRange.Columns.Count;

						sb.AppendLine("  # Columns: " + colCount);
						sb.AppendLine("  # Rows: " + rowCount);

						sb.AppendLine("  Upper-left corner: ");

						if (rowCount > 1 || colCount > 1)
						  {
							Range lastCell = areaRange.Cells[rowCount, colCount];

							sb.AppendLine("  Lower-right corner: ");
						  }
					  }
				  }
				catch (Exception e)
				  {
					sb.AppendLine(e.ToString());
				  }
			  }
			diagnostics = sb.ToString();
		  }

		[Conditional("DEBUG")]
		[SuppressMessage(
		    "Microsoft.Usage",
		    "CA2200:RethrowToPreserveStackDetails",
		    Justification = "VSTO Dialog support not triggered, just logging an exception diagnostic.")]
		public static void AssertValidRowIndex(int rowIndex)
		  {
		  }

		/// <summary>
		/// True for 1 through 1048576 inclusive; 0, negatives and 1048577 fail.
		/// </summary>
		public static bool IsRowIndexValid(int rowIndex)
		  {
			return !(rowIndex < MinExcelWorksheetRow || rowIndex > MaxExcelWorksheetRows);
		  }

		/**
		 * Return true and set iSheetCol (1 to 16384) if the string is in the
		 * range A .. XFD and has at most three letters in the column. Otherwise
		 * quietly return false.
		 */
		static bool TryParseColumn(string colString, out int iSheetCol)
		  {
			// Each letter scores 1..26, not 0..25, so the text reads as bijective base 26: "AA" is
			// 1×26+1 = 27, "ZZ" is 26×26+26 = 702, and "XFD" is 24×676+6×26+4 = 16384.
			iSheetCol = 0;
			int length = colString.Length;
			if (length < 1 || length > 3)
			  {
				return false;
			  }

			char first = colString[0];
			if (first < FirstColChar || first > LastColChar)
			  {
				return false;
			  }
			int partOne =(first - FirstColChar) + 1;

			if (length == 1)
			  {
				iSheetCol = partOne;
				return true;
			  }

			char second = colString[1];
			if (second < FirstColChar || second > LastColChar)
			  {
				return false;
			  }
			int partTwo = (second - FirstColChar) + 1;

			if (length == 2)
			  {
				iSheetCol = (partOne * AtoZ) + partTwo;
				return true;
			  }

			char third = colString[2];
			if (third < FirstColChar || third > LastColChar)
			  {
				return false;
			  }
			int partThree = (third - FirstColChar) + 1;

			iSheetCol = (partOne * AAtoZZ) + (partTwo * AtoZ) + partThree;

			// Only three-letter text can pass the grid's last column (up to "ZZZ", 18278), so the
			// limit is checked only here; "XFE" gives 16385 and fails.
			if (iSheetCol > MaxExcelWorksheetColumns)
			  {
				return false;
			  }

			return true;
		  }

		/**
		 * Diagnostics reveal excessively high COMEXceptions when attempting to
		 * get I/O properties. Calling any one of the I/O properties will fail so
		 * this is more diagnostic (when debugging) then logging (exceptions).
		 */
		[Conditional("DEBUG")]
		[SuppressMessage(
		    "Microsoft.Usage",
		    "CA2200:RethrowToPreserveStackDetails",
		    Justification = "VSTO Dialog support not triggered, just logging an exception diagnostic.")]
		private static void GetCellDiagnostics(Range cell, StringBuilder sb)
		  {
			// The property reads before the Errors block are not guarded, so a COMException from
			// any of them leaves this method; only the Errors queries and the Characters.Text read
			// catch it.
			sb.AppendLine("    Address: " + ExcelOMUtils.GetRangeString(false, cell));
			sb.AppendLine("    HasArray: " + cell.HasArray);
			sb.AppendLine("    HasFormula: " + cell.HasFormula);
			sb.AppendLine("    Value2: " + cell.Value2);
			sb.AppendLine("    Text: " + cell.Text);
			sb.AppendLine("    Formula: " + cell.Formula);
			sb.AppendLine("    FormulaLocal: " + cell.FormulaLocal);
			sb.AppendLine("    Locked: " + cell.Locked);

			sb.Append("    Errors: ");
			try
			  {
				if (cell.Errors[XlErrorChecks.xlEmptyCellReferences].Value)
				  {
					sb.Append("The cell contains a formula referring to empty cells. ");
				  }
				if (cell.Errors[XlErrorChecks.xlEmptyCellReferences].Value)
				  {
					sb.Append("The cell contains a formula referring to empty cells. ");
				  }
				if (cell.Errors[XlErrorChecks.xlEvaluateToError].Value)
				  {
					sb.Append("The cell evaluates to an error value. ");
				  }
				if (cell.Errors[XlErrorChecks.xlInconsistentFormula].Value)
				  {
					sb.Append("The cell contains an inconsistent formula for a region. ");
				  }
				if (cell.Errors[XlErrorChecks.xlInconsistentListFormula].Value)
				  {
					sb.Append("The cell contains an inconsistent formula for a list. ");
				  }
				if (cell.Errors[XlErrorChecks.xlListDataValidation].Value)
				  {
					sb.Append("Data in the list contains a validation error. ");
				  }
				if (cell.Errors[XlErrorChecks.xlNumberAsText].Value)
				  {
					sb.Append("Number entered as text. ");
				  }
				if (cell.Errors[XlErrorChecks.xlOmittedCells].Value)
				  {
					sb.Append("Cells omitted. ");
				  }
				if (cell.Errors[XlErrorChecks.xlTextDate].Value)
				  {
					sb.Append("Date entered as text. ");
				  }
				if (cell.Errors[XlErrorChecks.xlUnlockedFormulaCells].Value)
				  {
					sb.Append("Formula cells are unlocked. ");
				  }
			  }
			catch (System.Runtime.InteropServices.COMException e)
			  {
				sb.Append("exception getting Errors: " + e.Message);
			  }

			// Ends the Errors line whether or not every check succeeded.
			sb.AppendLine(string.Empty);

			Characters chars = cell.get_Characters(System.Type.Missing,
					System.Type.Missing);

			try
			  {
				sb.AppendLine("    Characters.Text: " + (chars != null ? chars.Text : "null"));
			  }
			catch (System.Runtime.InteropServices.COMException e)
			  {
				sb.AppendLine("    Characters.Text: " + e.Message);
			  }
		  }

		public static bool Intersect(Range rangeA, Range rangeB)
		  {
			int count = 0;

			try
			  {
				var missing = System.Type.Missing;

				// Application.Intersect takes up to 30 range arguments, so the 28 unused ones are
				// passed as Type.Missing.
				Range range = ClientContext.Application.Intersect(rangeA, rangeB,
				    missing, missing, missing, missing, missing, missing,
				    missing, missing, missing, missing, missing, missing,
				    missing, missing, missing, missing, missing, missing,
				    missing, missing, missing, missing, missing, missing,
				    missing, missing, missing, missing);

				// Excel returns null when the ranges do not overlap, leaving count at 0 and the
				// result false.
				if (range != null)
				  {
					count = range.Count;
				  }
			  }
			catch (System.Runtime.InteropServices.COMException e)
			  {
				// A COMException is logged at verbose level and treated as no overlap; other
				// exception types propagate.
				Logger.CommonLogger.LogVerbose(e, "unexpected failure while executing Excel.Application.Intersect");
			  }
			return count > 0;
		  }

		public static bool IsSingleCell(Range target)
		  {
			if (target == null)
			  {
				throw new ArgumentNullException("target");
			  }

			// Columns and Rows describe only the first area of a multiple-area range, so the Areas
			// check is needed to reject selections such as "A1,C3" whose first area is a single
			// cell.
			if (target.Columns.Count > 1 || target.Rows.Count > 1 ||
				target.Areas.Count > 1)
			  {
				return false;
			  }

			return true;
		  }
	  }
  }
