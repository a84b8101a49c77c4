/*
 * Holds a worksheet cell address as separate column and row strings and renders it as an absolute
 * A1 reference. It can be copied, built from an ExcelRange, compared without regard to case, and
 * resolved back into a range on a given worksheet. When that lookup fails, the result is null
 * instead of an exception.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// defines the address of a cell within a worksheet.
    /// </summary>
    [TypeConverter(typeof(PositionConverter))]
    public class CellReference : CompDef
    {
        public CellReference()
        { }

        /// <summary>
        /// Copies only the Row and Column strings; a null source throws instead of producing an
        /// empty reference.
        /// </summary>
        public CellReference(CellReference copy)
        {
            if(copy == null)
            {
                throw new ArgumentNullException("copy");
            }
            Row = copy.Row;
            Column = copy.Column;
        }

        public CellReference(ExcelRange range)
        {
            if (range == null)
            {
                throw new ArgumentNullException("range");
            }
                
            // Converts the range's numeric sheet column into its A1 letter form, so that ToString
            // can prefix it with "$".
            Column = ExcelRangeStringUtils.GetA1ColumnString(false, range.SheetColumn);
            // The row number is kept as plain decimal text, for example 5 becomes "5".
            Row = range.SheetRow.ToString();
        }

        ////////////////////////////////////////////////////////////////////////////
        // Properties
        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns or sets the string-based row expression
        /// </summary>
        [XmlAttribute]
        [LocalizedDescription("CellReference.Row")]
        public string Row { get; set; }

        /// <summary>
        /// Returns or sets the string-based column expression
        /// </summary>
        [XmlAttribute]
        [LocalizedDescription("CellReference.Column")]
        public string Column { get; set; }

        ////////////////////////////////////////////////////////////////////////////
        // Object overrides
        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Converts to the expected format of "$COL$ROW"
        /// </summary>
        public override string ToString()
        {
            // The dollar signs make the address absolute: Column "C" and Row "5" give "$C$5". A
            // null part formats as empty, so an unset reference gives "$$".
            return String.Format("${0}${1}", Column, Row);
        }

        internal override string GetDisplaySummary()
        {
            return ToString();
        }

        /// <summary>
        /// Objects that are not CellReference, including null, are never equal to this one.
        /// </summary>
        public override bool Equals(object obj)
        {
            CellReference cr = obj as CellReference;
            if (cr == null)
            {
                return false;
            }

            // The comparison ignores case, so column "c" with row "5" equals column "C" with row
            // "5".
            return String.Equals(Row, cr.Row, StringComparison.OrdinalIgnoreCase)
                && String.Equals(Column, cr.Column, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (Column + Row).GetHashCode();
        }

        ////////////////////////////////////////////////////////////////////////////
        // Methods
        ////////////////////////////////////////////////////////////////////////////
        public ExcelRange GetRange(ExcelWorksheet worksheet)
        {
            if (worksheet == null)
            {
                throw new ArgumentNullException("worksheet");
            }

            try
            {
                // Hands the "$COL$ROW" text to the worksheet's own range lookup.
                return worksheet.GetRange(ToString());
            }
            catch (Exception e)
            {
                // Any exception from the lookup is logged at verbose level and turned into a null
                // result, so callers must check for null.
                Logger.CommonLogger.LogVerbose("unable to create range for address: {0} in worksheet: {1} - {2} {3}", this, worksheet, e.GetType().Name, e.Message);
                return null;
            }
        }
    }
}
