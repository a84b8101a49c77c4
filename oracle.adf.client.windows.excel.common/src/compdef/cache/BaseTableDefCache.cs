using System;
using System.Collections.Generic;
using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.common_internal.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>Base implementation for <code>TableDef</code> metadata caches.</summary>
    /// <remarks>The concept here is that TableDefCache represents a sparsely populated rectangular region of cells
    /// with one cell designated as the 'origin'. The columns are defined by <code>ColumnDefs</code> which specify an
    /// origin cell for each column.</remarks>
    public abstract class BaseTableDefCache : CellComponentDefCache
    {
        /// <summary>Column offset (relative to TableDefCache origin cell) where column start addresses can be stored.</summary>
        private const int LastValidColumnOffset = 16380;

        /// <summary>
        /// Created lazily by the Columns getter; stays null until first access, then never null
        /// again (empty when there are no column definitions).
        /// </summary>
        private System.Collections.Generic.List<ColumnDefCache> m_columnDefCaches;

        /// <summary>Gets the column definitions of the underlying table component.</summary>
        /// <returns>column definitions (or null if none)</returns>
        protected abstract Column[] GetColumnDefs();

        /// <summary>Creates a new table defn cache.</summary>
        /// <param name="manager">cache manager</param>
        protected BaseTableDefCache(CompDefCacheManager manager) : base(manager)
        {
        }

        /// <summary>Initialize the <code>ColumnDefCache</code> objects. Instantiates the x:Column components.</summary>
        /// <remarks>This method instantiates the x:Column components and hands them off to ColumnDefCache objects to
        /// wrap.</remarks>
        public void InitializeColumns()
        {
            // The list is replaced before the early return, so a table without columns yields an
            // empty list rather than null and Columns will not retry initialization on every call.
            m_columnDefCaches = new List<ColumnDefCache>();
            Column[] colDefs = GetColumnDefs();
            if (colDefs == null || colDefs.Length == 0) return;

            // first column defn lives in first column and already has an initialized storage area
            m_columnDefCaches.Add(new ColumnDefCache(colDefs[0], 0, this));

            // handle the rest of the column definitions
            for (var i = 1; i < colDefs.Length; i++)
                m_columnDefCaches.Add(new ColumnDefCache(colDefs[i], i, this));
        }

        /// <summary>Cell where logical 'origin' of table is located.</summary>
        /// <remarks>This method determines the spatial location of the table's top-left corner in the current spreadsheet.
        /// The result may differ from the metadata origin cell in cases where the author has moved the table in 2007 without
        /// updating the metadata. Falls back to the metadata origin if the table's columns are all "virtual" (i.e. not mapped to columns
        /// in the worksheet).</remarks>
        /// <see cref="GetColumnDefs"/>
        /// <see cref="ColumnDefCache.Origin"/>
        public override ExcelRange SheetOriginCell
        {
            // The leftmost mapped column wins, not the first one in definition order, so columns
            // listed out of sheet order still give the true left edge.
            get
            {
                ExcelRange firstColumn = null;

                foreach (ColumnDefCache colDef in Columns)
                {
                    ExcelRange colOrigin = colDef.Origin;
                    if (colOrigin != null)
                    {
                        // Ties keep the earlier column; only a strictly smaller sheet column
                        // replaces the current pick.
                        if (firstColumn == null || colOrigin.SheetColumn < firstColumn.SheetColumn)
                            firstColumn = colOrigin;
                    }
                }

                // Falls back to the metadata origin when every column is virtual or there are no
                // columns.
                return firstColumn ?? Origin;
            }
        }

        /// <summary>Cell where logical extent is located.</summary>
        /// <remarks>This method determines the origin of the table's rightmost column.
        /// See the notes for SheetOriginCell for a discussion of why the metadata origin may be inaccurate.</remarks>
        /// <see cref="GetColumnDefs"/>
        /// <see cref="ColumnDefCache.Origin"/>
        public ExcelRange SheetExtentCell
        {
            get
            {
                ExcelRange lastColumn = null;

                foreach (ColumnDefCache colDef in Columns)
                {
                    ExcelRange colOrigin = colDef.Origin;
                    if (colOrigin != null)
                    {
                        // Ties keep the earlier column; only a strictly larger sheet column
                        // replaces the current pick.
                        if (lastColumn == null || colOrigin.SheetColumn > lastColumn.SheetColumn)
                            lastColumn = colOrigin;
                    }
                }

                // With no mapped column the extent collapses onto the metadata origin, so the
                // table range becomes a single column two rows high.
                return lastColumn ?? Origin;
            }
        }

        /// <summary>Wrappers around all column definitions in this table</summary>
        /// <remarks>Validation for this property is handled explicitly, see the ValidationContext classes.</remarks>
        [ValidationComment("xml.Table does not validate columns; validation is done via this property")]
        [NonNull]
        [NoDuplicates("ColumnDef")]
        public System.Collections.Generic.List<ColumnDefCache> Columns
        {
            get
            {
                // Lazy initialization: the column list is built from GetColumnDefs on first access
                // only, so later changes to the column definitions are not picked up by this
                // property.
                if (m_columnDefCaches == null)
                    InitializeColumns();
                return m_columnDefCaches;
            }
        }

        /// <summary>Finds a <code>ColumnDefCache</code> object by <code>Column</code> ID</summary>
        /// <param name="columnId">id to search for</param>
        /// <returns>matching <code>ColumnDefCache</code> or null</returns>
        internal ColumnDefCache FindColumn(string columnId)
        {
            // A null or empty id never matches, even if some column has an empty ID.
            if (string.IsNullOrEmpty(columnId)) return null;

            foreach (ColumnDefCache colCache in Columns)
                if (columnId.Equals(colCache.ColumnDef.ID)) return colCache;

            return null;
        }

        /// <summary>Returns the addresses of the regions affected by the component.</summary>
        /// <returns>list of range addresses representing the defn's 'footprint'</returns>
        public override System.Collections.Generic.List<string> GetFootprintAddresses()
        {
            var footprintAddresses = new System.Collections.Generic.List<string>();

            // Columns is never null once read, so this branch is taken only for an empty column
            // list.
            if (Columns == null || Columns.Count == 0)
            {
                // degraded operation mode -- assume footprint is a single cell
                ExcelRange originCell = Origin;
                if (originCell != null)
                {
                    int col = originCell.SheetColumn;
                    int row = originCell.SheetRow;
                    ExcelRangeStringUtils.AppendRangeString(footprintAddresses, row, row, col, col);
                    return footprintAddresses;
                }
                // Null here means no footprint at all, which callers such as Intersects treat as
                // no overlap.
                return null;
            }

            foreach (ColumnDefCache colDef in Columns)
            {
                // ignore virtual columns
                ExcelRange origin = colDef.Origin;
                // A null origin marks a virtual column, which has no cells on the sheet.
                if (origin == null) continue;

                int compTopColumn = origin.SheetColumn;
                int compTopRow = origin.SheetRow;

                // adds an extra row of protection--harmless
                int compBottomRow = compTopRow + 1;

                // Each column covers one sheet column and two rows, e.g. origin C5 gives C5:C6.
                int compRightColumn = compTopColumn;

                ExcelRangeStringUtils.AppendRangeString(footprintAddresses, compTopRow, compBottomRow, compTopColumn, compRightColumn);
            }

            // Returns null instead of an empty list when every column is virtual.
            return footprintAddresses.Count > 0 ? footprintAddresses : null;
        }

        /// <summary>Returns the origin of the specified column definition</summary>
        /// <param name="iCol">column index of column to retrieve origin cell for</param>
        /// <returns>origin of specified column</returns>
        public ExcelRange GetColumnOrigin(int iCol)
        {
            // Column 0 shares the table's own origin cell, so it needs no storage slot of its own.
            if (iCol == 0) return Origin;
            // The upper bound keeps the computed storage offset inside the sheet's column range.
            if (iCol < 0 || iCol > LastValidColumnOffset)
                throw new ArgumentOutOfRangeException("iCol");

            // adjust column index to 0-based origin at first user-assignable column (i.e. ignore interior column)
            int storageColumnOffset = MaxColumns + (iCol - 1);

            ExcelRange originCell = StorageRow[0, storageColumnOffset];

            return originCell.GetCellRangeReference();
        }

        /// <summary>Returns the raw origin address of the specified column definition</summary>
        /// <param name="iCol">column index of column to retrieve origin cell for</param>
        /// <returns>raw origin address of specified column</returns>
        public string GetColumnOriginAddress(int iCol)
        {
            // Column 0 reads the table origin address rather than a separate slot.
            if (iCol == 0) return GetOriginAddress();
            if (iCol < 0 || iCol > LastValidColumnOffset)
                throw new ArgumentOutOfRangeException("iCol");

            // adjust column index to 0-based origin at first user-assignable column (i.e. ignore interior column)
            int storageColumnOffset = MaxColumns + (iCol - 1);

            ExcelRange originCell = StorageRow[0, storageColumnOffset];

            return originCell.GetCellRangeReferenceFormula();
        }

        /// <summary>Updates the raw origin address of the specified column definition</summary>
        /// <param name="iCol">column index of column to set origin cell for</param>
        /// <param name="originAddress">new column origin</param>
        public void SetColumnOriginAddress(int iCol, string originAddress)
        {
            // Column 0 writes the table origin itself, so moving it moves the whole table's
            // metadata origin.
            if (iCol == 0)
            {
                SetOriginAddress(originAddress);
                return;
            }
            if (iCol < 0 || iCol > LastValidColumnOffset)
                throw new ArgumentOutOfRangeException("iCol");

            // adjust column index to 0-based origin at first user-assignable column (i.e. ignore interior column)
            int storageColumnOffset = MaxColumns + (iCol - 1);

            ExcelRange originCell = StorageRow[0, storageColumnOffset];

            // Writes the reference into the storage row only; no sheet content is moved.
            originCell.SetCellRangeReference(originAddress);
        }

        /// <summary>Copies the specified component back to the exist cache region</summary>
        /// <param name="cellCompDef">new value for this <code>CompDefCache</code></param>
        internal override void WritePopulatedCompDef(CellComponent cellCompDef)
        {
            // The named range is created after the base write so it uses the origin and columns
            // now stored.
            base.WritePopulatedCompDef(cellCompDef);

            CreateNamedRange();
        }

        /// <summary>Asserts a position for each <code>ColumnDef</code>.</summary>
        /// <param name="cNewCols">number of column definitions to assert positions for.</param>
        protected void SetDefaultColumnOrigins(int cNewCols)
        {
            for (var iCol = 0; iCol < cNewCols; iCol++)
            {
                // Lays the columns out side by side from the origin: column i goes to Origin
                // offset by i columns, e.g. origin B2 with three columns gives B2, C2, D2.
                string colOriginRef = Origin[0, iCol].CreateRangeRefFormula(/* relative */ true);
                SetColumnOriginAddress(iCol, colOriginRef);
            }
        }

        /// <summary>Destroys all content in this TableDef's sheet footprint</summary>
        internal override void ClearFootprint()
        {
            // Invalid caches are left untouched, including their named range.
            if (!IsValid) return;

            ExcelRange tableRange = GetTableRange();
            tableRange.Clear();

            // The named range is removed with the cells, so export no longer finds a range for
            // this component.
            Origin.Worksheet.Workbook.DeleteNamedRange(ComponentId);
        }

        protected virtual ExcelRange GetTableRange()
        {
            // area defined by upper left corner of upper-most, leftmost column, and lower right corner of lower-most, rightmost column
            ExcelRange ulc = SheetOriginCell;
            ExcelRange lrc = SheetExtentCell;

            // Covers one row beyond the origin row, matching the two-row footprint per column,
            // e.g. columns at B4 and E4 give B4:E5.
            return Origin.Worksheet.GetRange(ulc.SheetRow, ulc.SheetColumn, lrc.SheetRow + 1, lrc.SheetColumn);
        }

        /// <summary>Create a named range to enable export to Query</summary>
        /// <remarks>This name allows export to Query as the export system locates the data to export by finding the range
        /// which matches the name (path/data) being exported.
        ///
        /// The name we use is based on ComponentID. ComponentID is it is always set in the metadata but we only export
        /// components that are bound to a PTR or DC. Because of this, we are guaranteed to have a unique name
        /// (this is verified by the cache manager and ADFDI Designer validation may also perform verification of
        /// unique ComponentID when errors are reported through adfdi-office).
        ///
        /// The range we specify contains the columns we describe in the metadata and only one row. The number of
        /// columns is important as it must be exactly the number that the PTR/DC describes.</remarks>
        private void CreateNamedRange()
        {
            Column[] cols = GetColumnDefs();
            int colCount = (cols == null) ? 0 : cols.Length;
            // A table without column definitions gets no named range.
            if (colCount <= 0) return; // Nothing to do.

            int rowOrigin = Origin.SheetRow;
            int colOrigin = Origin.SheetColumn;

            // The range is one row deep and exactly colCount columns wide from the metadata
            // origin, e.g. origin B2 with three columns gives B2:D2; the width must equal the
            // column count the export expects.
            Origin.Worksheet.GetRange(rowOrigin, colOrigin, rowOrigin, colOrigin + colCount - 1).CreateOrUpdateNamedRange(ComponentId, true);
        }
    }
}
