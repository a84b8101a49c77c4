namespace oracle.adf.client.windows.excel.common.uimetadata
{
    using System;
    using System.Collections.Generic;

    using Excel = Microsoft.Office.Interop.Excel;

    using oracle.adf.client.windows.common_internal.validation.attribute;
    using oracle.adf.client.windows.excel.common.util;
    using oracle.adf.client.windows.excel.common.compdef;

    public abstract class TableMetadataSheetRow : WorksheetComponentMetadata
    {
        #region METHOD NAMES
        public const string MethodDownload = "Download";
        public const string MethodUpload = "Upload";
        #endregion

        #region METHOD NAMES (extended design-time)
        public const string MethodDeleteFlaggedRows = "DeleteFlaggedRows";
        public const string MethodFlagAllRows = "FlagAllRows";
        public const string MethodUnflagAllRows = "UnflagAllRows";
        public const string MethodDownloadFlaggedRows = "DownloadFlaggedRows";
        public const string MethodRowUpSync = "RowUpSync";
        public const string MethodRowDownSync = "RowDownSync";
        public const string MethodClearCachedRowAttributes = "ClearCachedRowAttributes";
        public const string MethodDownloadForInsert = "DownloadForInsert";
        public const string MethodMarkAllRowsChanged = "MarkAllRowsChanged";
        public const string MethodMarkAllRowsUnchanged = "MarkAllRowsUnchanged";
        public const string MethodInitialize = "Initialize";
        public const string MethodDisplayRowErrors = "DisplayRowErrors";
        public const string MethodDisplayTableErrors = "DisplayTableErrors";
        #endregion

        private List<ColumnMetadata> m_mdColumns = new List<ColumnMetadata>();

        public TableMetadataSheetRow(MetadataSheetRow copy)
            : base(copy)
        {
        }

        public TableMetadataSheetRow(Excel.Range mdRow)
            : base(mdRow)
        {
        }

        protected void InitializeColumnMetadata(Column[] columns)
        {
            // A null or empty column array leaves the column list empty, so origin and extent fall
            // back to Origin.
            if (columns == null || columns.Length == 0)
            {
                return;
            }

            // Column 0 takes its origin from the row's Origin cell, while column i > 0 uses the
            // cell at column 3 + i of the metadata row.
            m_mdColumns.Add(new ColumnMetadata(columns[0], 0, this));
            for (int iCol = 1; iCol < columns.Length; iCol++)
            {
                // The cell is read and discarded; only the index is passed on to ColumnMetadata.
                _ = this.SheetRow.Cells[1, 3 + iCol];
                m_mdColumns.Add(new ColumnMetadata(columns[iCol], iCol, this));
            }
        }

        /// <summary>
        /// The top left cell of the table data range (the minimum column of all of the column origins).
        /// </summary>
        public override Excel.Range SheetOriginCell
        {
            get
            {
                // Note that this is not the overall table extent; use SheetExtentCell for that.
                // The columns do NOT have to start at the Origin, so the leftmost column origin is used
                // and the Origin is the fallback when no column origin is available.

                Excel.Range mincol = null;

                // inspect each column
                foreach (ColumnMetadata column in m_mdColumns)
                {
                    Excel.Range temp = column.Origin;
                    if (temp != null)
                    {
                        // Ties keep the first column found, so the earlier column in the list wins
                        // when origins share a column.
                        if (mincol == null || temp.Column < mincol.Column)
                        {
                            mincol = temp;
                        }
                    }
                }

                // With no resolvable column origins, the table's own Origin is returned, which may
                // be null.
                return (mincol != null) ? mincol : this.Origin;
            }
        }

        /// <summary>
        /// The bottom right cell of the table data range (the maximum column of all the column origins).
        /// </summary>
        public override Excel.Range SheetExtentCell
        {
            get
            {
                Excel.Range maxCol = null;

                // inspect each column
                foreach (ColumnMetadata column in m_mdColumns)
                {
                    Excel.Range temp = column.Origin;
                    if (temp != null)
                    {
                        if (maxCol == null || temp.Column > maxCol.Column)
                        {
                            maxCol = temp;
                        }
                    }
                }

                // This gives the rightmost column origin cell, not a cell at the table's bottom;
                // the row is whatever that origin's row is.
                return (maxCol != null) ? maxCol : this.Origin;
            }
        }

        #region Designtime Component UI Metadata Properties

        /// <summary>
        /// collection of columns in the Table
        /// </summary>
        [ValidationComment("xml.Table does not validate columns; validation is done via this property")]
        [NonNullAttribute]
        [NoDuplicatesAttribute("Column")]
        public List<ColumnMetadata> Columns => m_mdColumns;

        #endregion

        /// <summary>
        /// Get the column metadata with the specified column ID.
        /// </summary>
        /// <param name="colId">the column ID</param>
        /// <returns>the matching column metadata, or null</returns>
        internal ColumnMetadata FindColumn(string colId)
        {
            if (string.IsNullOrEmpty(colId))
            {
                return null;
            }

            foreach (ColumnMetadata column in m_mdColumns)
            {
                // Matching is ordinal and case-sensitive, and the first match wins if IDs repeat.
                if (colId.Equals(column.Column.ID))
                {
                    return column;
                }
            }

            return null;
        }

        /// <summary>
        /// Return the footprint rectangle addresses of the table columns, one per column
        /// whose origin is a valid range.
        /// </summary>
        public override List<string> GetFootprintAddresses()
        {
            List<string> list = new List<string>();

            // special case of empty table (origin row not yet assigned).
            if (this.Columns == null)
            {
                return list;
            }

            // inspect each column
            foreach (ColumnMetadata column in this.Columns)
            {
                Excel.Range columnOrigin = column.Origin;
                if (columnOrigin != null)
                {
                    // Origins that resolve to a reference error are skipped, so the list can be
                    // shorter than Columns.
                    if (ExcelOMUtils.IsRef(columnOrigin))
                    {
                        // sanity-check: skip column origin cells that do not hold valid Rng refs.
                        continue;
                    }

                    // use the column location to identify column "footprint" - the origin row and the row below it
                    int colpos = columnOrigin.Column;
                    int row = columnOrigin.Row;
                    // Each footprint is two rows high in a single column: for an origin at row 5,
                    // column 3, it spans (5,3) to (6,3).
                    string colAddress = ExcelOMUtils.GetRangeString(row, colpos, row + 1, colpos);
                    list.Add(colAddress);
                }
            }

            return list;
        }

        /**
         * Get the specified column's Origin
         **/
        public Excel.Range GetColumnOrigin(int iCol)
        {
            if (iCol == 0)
            {
                return this.Origin;
            }
            else
            {
                // Column i's origin reference lives at metadata-row column 3 + i, since columns 1
                // to 3 are taken by type, origin and XML.
                Excel.Range xlSheetContainerColOriginCell = (Excel.Range)this.SheetRow.Cells[1, 3 + iCol];
                if (xlSheetContainerColOriginCell != null)
                {
                    return ExcelOMUtils.GetRangeFromReference(xlSheetContainerColOriginCell);
                }
            }

            return null;
        }

        /**
         * Get the specified column's embedded formula
         **/
        public String GetColumnOriginAddress(int iCol)
        {
            if (iCol == 0)
            {
                return this.OriginAddress;
            }
            else
            {
                Excel.Range xlSheetContainerColOriginCell = (Excel.Range)this.SheetRow.Cells[1, 3 + iCol];
                // The Formula of an empty cell can be an empty string rather than null, so the
                // caller may receive "".
                if (xlSheetContainerColOriginCell != null && xlSheetContainerColOriginCell.Formula != null)
                {
                    return xlSheetContainerColOriginCell.Formula.ToString();
                }
            }

            return null;
        }

        /**
         * Set the specified column's embedded Origin formula
         **/
        public void SetColumnOriginAddress(int iCol, String originAddress)
        {
            // Column 0 shares its origin with the component, so setting it moves the component's
            // Origin as well.
            if (iCol == 0)
            {
                this.OriginAddress = originAddress;
            }
            else
            {
                Excel.Range xlSheetContainerColOriginCell = (Excel.Range)this.SheetRow.Cells[1, 3 + iCol];
                if (xlSheetContainerColOriginCell != null)
                {
                    xlSheetContainerColOriginCell.Formula = originAddress;
                }
            }
        }
        #region UI Customizations

        // use arrays - be very careful to list all constant method names below
        private static readonly string[] ReadonlyTableMethodNames = new string[]
        { MethodDownload };
        // see above
        private static readonly string[] EditableTableMethodNames = new string[]
        {   MethodClearCachedRowAttributes,
            MethodDeleteFlaggedRows,
            MethodDisplayRowErrors,
            MethodDisplayTableErrors,
            MethodDownload,
            MethodDownloadFlaggedRows,
            MethodDownloadForInsert,
            MethodFlagAllRows,
            MethodInitialize,
            MethodMarkAllRowsChanged,
            MethodMarkAllRowsUnchanged,
            MethodRowDownSync,
            MethodRowUpSync,
            MethodUnflagAllRows,
            MethodUpload };

        // caches for EHR/DT
        protected static readonly List<string> s_readonlyComponentMethods = new List<string>(ReadonlyTableMethodNames);
        /// <summary>
        /// The lists are shared static instances returned directly by ComponentMethods, so callers
        /// must not modify them.
        /// </summary>
        protected static readonly List<string> s_editableComponentMethods = new List<string>(EditableTableMethodNames);

        #endregion
    }

    [SupportsConfigValidation]
    public class ReadOnlyTreeTableMetadata : TableMetadataSheetRow
    {
        private ReadOnlyTreeTable m_table;

        /// <summary>
        /// Creates the metadata from an existing row and loads its columns.
        /// </summary>
        public ReadOnlyTreeTableMetadata(MetadataSheetRow mdRow)
            : base(mdRow)
        {
            // This constructor deserialises straight away and dereferences the result, so XML that
            // is missing or not a ReadOnlyTreeTable throws here.
            m_table = DeserializeMetadata(typeof(ReadOnlyTreeTable)) as ReadOnlyTreeTable;
            InitializeColumnMetadata(m_table.Columns);
        }

        /// <summary>
        /// No columns are loaded on this path, so SheetOriginCell and SheetExtentCell return Origin
        /// until columns are initialised.
        /// </summary>
        public ReadOnlyTreeTableMetadata(Excel.Range mdRow)
            : base(mdRow)
        {
        }

        #region Designtime Component UI Metadata Properties

        /// <summary>
        /// key to this Component
        /// </summary>
        [SupportsConfigValidationAttribute(false)]
        [ValidationComment("wrapper on ReadOnlyTreeTable.ComponentID")]
        public override String Id => this.Table.ComponentID;

        /// <summary>
        /// Methods supported by the Workbook Mapping Component
        /// </summary>
        public override List<string> ComponentMethods => s_readonlyComponentMethods;

        /// <summary>
        /// the actual object graph containing Table metadata for design time UI.
        /// </summary>
        [NoValidationRulesAttribute("see ReadOnlyTreeTable")]
        public ReadOnlyTreeTable Table
        {
            get
            {
                if (m_table == null)
                {
                    // Loaded lazily on first access; a failed cast leaves m_table null, so the
                    // next access retries.
                    m_table = DeserializeMetadata(typeof(ReadOnlyTreeTable)) as ReadOnlyTreeTable;
                }

                return m_table;
            }

            set
            {
                m_table = value;
                // Assigning Table writes the XML to the sheet at once, possibly creating or
                // removing an overflow row.
                SerializeMetadata(m_table);
            }
        }

        #endregion
    }

    [SupportsConfigValidation]
    public class TableMetadata : TableMetadataSheetRow
    {
        /// <summary>
        /// id used for column tracking changed attribute in select
        /// </summary>
        public const string ChangedColumnId = "_ADF_ChangedColumn";
        /// <summary>
        /// id used for column retaining status rows inbetween downloads
        /// </summary>
        public const string StatusColumnId = "_ADF_StatusColumn";
        /// <summary>
        /// id used for column
        /// </summary>
        public const string FlagColumnId = "_ADF_FlagColumn";
        /// <summary>
        /// id used for column to keep track of row keys, which is important in many BC4J and EHR use cases
        /// </summary>
        public const string RowKeyColumnId = "_ADF_RowKeyColumn";

        private Table m_table;

        /// <summary>
        /// Creates the metadata from an existing row and loads its columns.
        /// </summary>
        public TableMetadata(MetadataSheetRow mdRow)
            : base(mdRow)
        {
            // Same rule as for the tree table: the XML must deserialise to Table, or the
            // dereference below throws.
            m_table = DeserializeMetadata(typeof(Table)) as Table;
            InitializeColumnMetadata(m_table.Columns);
        }

        public TableMetadata(Excel.Range mdRow)
            : base(mdRow)
        {
        }

        /// <summary>
        /// Methods supported by the Workbook Mapping Component
        /// </summary>
        public override List<string> ComponentMethods => s_editableComponentMethods;

        #region Designtime Component UI Metadata Properties
        /// <summary>
        /// key to this Component
        /// </summary>
        [ValidationComment("wrapper on Table.ComponentID")]
        [SupportsConfigValidationAttribute(false)]
        public override String Id => this.Table.ComponentID;

        /// <summary>
        /// the actual object graph containing Table metadata for design time UI.
        /// </summary>
        [NoValidationRulesAttribute("see Table")]
        public Table Table
        {
            get
            {
                if (m_table == null)
                {
                    m_table = DeserializeMetadata(typeof(Table)) as Table;
                }

                return m_table;
            }

            set
            {
                m_table = value;
                SerializeMetadata(m_table);
            }
        }

        /// <summary>
        /// Determine if the passed in column would normally be present in a datatable, but for performance
        /// reasons or otherwise, are not actually present on the spreadsheet
        /// </summary>
        /// <param name="id">reserved column id</param>
        /// <returns>true if hidden </returns>
        public static bool IsColumnReserved(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            // The comparison is ordinal and case-sensitive against the four reserved IDs.
            return id.Equals(ChangedColumnId) ||
                   id.Equals(StatusColumnId) ||
                   id.Equals(FlagColumnId) ||
                   id.Equals(RowKeyColumnId);
        }

        #endregion
    }
}
