// Stand-in for the spreadsheet host (Excel): A1 addresses of the stand-in's ranges, read and
// written the way Excel does ("$A$1:$B$2", "1:3", "A:C", unions joined by commas).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>One rectangle of cells, 1-based and inclusive.</summary>
    internal struct Area
    {
        internal const int MaxRow = 1048576, MaxColumn = 16384;
        internal readonly int R1, C1, R2, C2;

        internal Area(int r1, int c1, int r2, int c2)
        {
            R1 = Math.Min(r1, r2); R2 = Math.Max(r1, r2); C1 = Math.Min(c1, c2); C2 = Math.Max(c1, c2);
        }

        internal int Rows { get { return R2 - R1 + 1; } }
        internal int Columns { get { return C2 - C1 + 1; } }
        internal long Cells { get { return (long)Rows * Columns; } }

        internal bool Intersects(Area o)
        {
            return R1 <= o.R2 && o.R1 <= R2 && C1 <= o.C2 && o.C1 <= C2;
        }

        internal Area Intersection(Area o)
        {
            return new Area(Math.Max(R1, o.R1), Math.Max(C1, o.C1), Math.Min(R2, o.R2), Math.Min(C2, o.C2));
        }

        internal Area Bounds(Area o)
        {
            return new Area(Math.Min(R1, o.R1), Math.Min(C1, o.C1), Math.Max(R2, o.R2), Math.Max(C2, o.C2));
        }

        internal string ToA1(bool absRow, bool absCol)
        {
            string rp = absRow ? "$" : "", cp = absCol ? "$" : "";
            if (C1 == 1 && C2 == MaxColumn)
            {
                return rp + R1 + ":" + rp + R2;
            }
            if (R1 == 1 && R2 == MaxRow)
            {
                return cp + ColumnName(C1) + ":" + cp + ColumnName(C2);
            }
            string first = cp + ColumnName(C1) + rp + R1;
            return (R1 == R2 && C1 == C2) ? first : first + ":" + cp + ColumnName(C2) + rp + R2;
        }

        internal static string ColumnName(int column)
        {
            var sb = new StringBuilder();
            for (; column > 0; column = (column - 1) / 26)
            {
                sb.Insert(0, (char)('A' + (column - 1) % 26));
            }
            return sb.ToString();
        }

        /// <summary>Reads "A1", "$A$1:B2", "3:5" or "C:D"; false when the text is no such address.</summary>
        internal static bool TryParse(string text, out Area area)
        {
            area = default(Area);
            string[] parts = text.Trim().Split(':');
            if (parts.Length > 2)
            {
                return false;
            }
            int r1, c1, r2, c2;
            if (!TryParseEnd(parts[0], out r1, out c1))
            {
                return false;
            }
            if (parts.Length == 1)
            {
                if (r1 == 0 || c1 == 0)
                {
                    return false;
                }
                area = new Area(r1, c1, r1, c1);
                return true;
            }
            if (!TryParseEnd(parts[1], out r2, out c2) || (r1 == 0) != (r2 == 0) || (c1 == 0) != (c2 == 0))
            {
                return false;
            }
            area = new Area(r1 == 0 ? 1 : r1, c1 == 0 ? 1 : c1, r2 == 0 ? MaxRow : r2, c2 == 0 ? MaxColumn : c2);
            return true;
        }

        // one end of an address: column letters and/or row digits, each with an optional '$'; 0 for the part left out
        private static bool TryParseEnd(string text, out int row, out int column)
        {
            row = 0; column = 0;
            int i = 0, n = text.Length;
            if (i < n && text[i] == '$') i++;
            int letters = i;
            while (i < n && char.IsLetter(text[i]))
            {
                column = column * 26 + (char.ToUpperInvariant(text[i]) - 'A' + 1);
                if (text[i] > 'z' || column > MaxColumn) return false;
                i++;
            }
            bool hasColumn = i > letters;
            if (i < n && text[i] == '$' && hasColumn) i++;
            int digits = i;
            while (i < n && char.IsDigit(text[i])) i++;
            if (i != n || (!hasColumn && i == digits))
            {
                return false;
            }
            if (i > digits)
            {
                if (!int.TryParse(text.Substring(digits, i - digits), NumberStyles.None, CultureInfo.InvariantCulture, out row) || row < 1 || row > MaxRow)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Splits "'My Sheet'!A1" into the sheet name (null when none) and the address.</summary>
        internal static string SplitSheet(string reference, out string address)
        {
            int bang = reference.LastIndexOf('!');
            if (bang < 0)
            {
                address = reference;
                return null;
            }
            address = reference.Substring(bang + 1);
            string sheet = reference.Substring(0, bang);
            if (sheet.Length > 1 && sheet[0] == '\'' && sheet[sheet.Length - 1] == '\'')
            {
                sheet = sheet.Substring(1, sheet.Length - 2).Replace("''", "'");
            }
            return sheet;
        }
    }

    /// <summary>The COM errors Excel raises, as the callers test them (COMException.ErrorCode).</summary>
    internal static class ComErrors
    {
        internal const int BadIndex = -2147352565;      // DISP_E_BADINDEX: no item with this name or index
        internal const int Failed = -2146827284;        // 0x800A03EC: the operation failed

        internal static COMException Exception(int code, string message)
        {
            return new COMException(message, code);
        }

        /// <summary>No item of a collection by the name or index given.</summary>
        internal static COMException NoItem()
        {
            return Exception(BadIndex, "Invalid index. (Exception from HRESULT: 0x8002000B (DISP_E_BADINDEX))");
        }
    }
}
