using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common_internal.validation.attribute;
using System;
using System.Collections.Generic;
using System.Diagnostics;

using TableDef = oracle.adf.client.windows.excel.common.compdef.Table;


namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>
    /// Handles all processing logic and data associated with loading, storing and persisting TableDef objects.
    /// </summary>
    /// <seealso cref="oracle.adf.client.windows.excel.common.compdef.cache.BaseTableDefCache" />
    [SupportsConfigValidation]
    [System.ComponentModel.DisplayName("Table")]
    public sealed class TableDefCache : BaseTableDefCache
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TableDefCache" /> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        internal TableDefCache(CompDefCacheManager manager) : base(manager) {}

        /// <summary>
        /// The type of the associated component as a string key for dictionary handling.
        /// </summary>
        /// <value>
        /// The type of the comp def.
        /// </value>
        internal override string CanonicalCacheType
        {
            get { return "Table"; }
        }


        /// <summary>
        /// Gets the type of the comp def.
        /// </summary>
        /// <value>
        /// The type of the comp def.
        /// </value>
        internal override Type CompDefType
        {
            get { return typeof (Table); }
        }


        /// <summary>
        /// Gets the column definitions from the template object.
        /// </summary>
        /// <returns>The column definitions.</returns>
        protected override Column[] GetColumnDefs()
        {
            return TableDef.Columns;
        }


        /// <summary>
        /// Gets the cell component template.
        /// </summary>
        [NoValidationRules("see Table")]
        public Table TableDef
        {
            get
            {
                return GetLoadedCompDef<Table>();
            }
        }

        /// <summary>
        /// Writes the populated cell component template.
        /// </summary>
        /// <param name="cellCompDef">The cell comp def.</param>
        internal override void WritePopulatedCompDef(CellComponent cellCompDef)
        {
            // The base write must come first so the default column origins are laid out for the
            // newly written column count.
            base.WritePopulatedCompDef(cellCompDef);

            // The cast assumes only Table definitions reach this cache; anything else throws
            // InvalidCastException.
            int columnCount = ((Table) cellCompDef).Columns.Length;
            SetDefaultColumnOrigins(columnCount);
        }


        /// <summary>
        /// Gets the list of addresses for territory tracking.
        /// </summary>
        /// <returns>The footprint addresses.</returns>
        public override List<string> GetFootprintAddresses()
        {
            List<string> addresses = base.GetFootprintAddresses();
            // A null base footprint is passed through unchanged, and group header cells are not
            // added on their own.
            if (addresses == null)
            {
                return null;
            }

            List<string> headerAddresses = GetExtraHeaderAddresses();
            addresses.AddRange(headerAddresses);

            return addresses;
        }


        /// <summary>
        /// Gets extra header addresses from Group/Parent headers as a list of string addresses.
        /// </summary>
        /// <returns>The extra header addresses.</returns>
        public List<string> GetExtraHeaderAddresses()
        {
            List<string> addresses = new List<string>();

            ExcelRange origin = Origin;
            if (origin == null)
            {
                return addresses;
            }
            bool isTableGrouped = TableDef.IsColumnGroupDefinedInMetadata(false);

            int originSheetRow = origin.SheetRow;
            // The group header sits one row above the origin, so an origin in row 1 leaves no row
            // for it and nothing is added.
            if ( !isTableGrouped || originSheetRow <= 1)
            {
                return addresses;
            }

            // Both ends of the row span are the same row, so the range covers one row, for example
            // row 4 for an origin in row 5.
            int groupRow = originSheetRow - 1;
            int groupRowUnlockExtent = groupRow;
            // Assumes at least one column; an empty Columns collection would throw here. The span
            // runs from the first column's origin to the last column's origin.
            int firstColumn = Columns[0].Origin.SheetColumn;
            int lastColumn = Columns[Columns.Count - 1].Origin.SheetColumn;

            ExcelRangeStringUtils.AppendRangeString(addresses, groupRow, groupRowUnlockExtent, firstColumn, lastColumn);

            return addresses;
        }

        /// <summary>
        /// Gets the range of the table, including headers and Group/Parent headers.
        /// </summary>
        /// <returns>The table range.</returns>
        protected override ExcelRange GetTableRange()
        {
            ExcelRange tableRange = base.GetTableRange();

            bool isTableGrouped = TableDef.IsColumnGroupDefinedInMetadata(false);
            // Only the first area is used, so the table range is treated as a single rectangle.
            ExcelRangeArea tableArea = tableRange.Areas[0];

            if (isTableGrouped)
            {
                int groupingRow = tableArea.SheetOriginRow - Table.ExtraTableHeaderRowHeight;
                // A grouping row of 1 or less leaves the range unchanged in release builds;
                // Debug.Fail only reports it in debug builds.
                if (groupingRow <= 1)
                {
                    //There is always a 1-1 mapping with the grouping row and the header
                    //row, so in this case the start of the proxy range should always
                    //be greater than 1.
                    Debug.Fail("Configuration issue: Grouping row should be > 1");
                    return tableRange;
                }

                int extentRow = tableArea.SheetExtentRow;
                int originColumn = tableArea.SheetOriginColumn;
                int extentColumn = tableArea.SheetExtentColumn;

                // Widens the range upward by one row while keeping the bottom row and both
                // columns; for example, rows 5-20 become rows 4-20.
                tableRange = tableRange.Worksheet.GetRange(groupingRow, originColumn, extentRow, extentColumn);
            }

            return tableRange;
        }
    }
}
