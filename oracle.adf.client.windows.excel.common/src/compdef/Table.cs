using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.validation.attribute;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Component definition of type table that supports generic table data entry with upload,
    /// download, delete-flagged etc. It is named type table-component for software compatibility reason.
    /// </summary>
    [ExportType("table-component")]
    [SupportsConfigValidation]
    public class Table : EditableTable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Table() 
        {
            // Every table built through this constructor starts with upload options shown.
            // SetDefaults sets the flag back to false, so a definition that gets defaults applied
            // ends up hiding them.
            DisplayUploadOptions = true;
        }
        public Table(CompDefInit state)
            : this()
        {
            // Initialize runs after the parameterless constructor, so state it applies can
            // override the upload options default.
            Initialize(state);
        }
        /// <summary>
        /// This cache is only set when a caller asks for the cached result. A call with
        /// useCachedResult false never sets it, so a later cached call will still rescan the
        /// columns.
        /// </summary>
        private bool m_columnGroupDefinitionChecked;
        private bool m_isColumnGroupDefined;

        #region Properties

        /// <summary>
        /// Gets or sets the tree data object (iterator-binding-ID of ADF Model tree structure) this table is mapped to.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("Table.TreeID")]
        [NonNull("ID")]
        public TreeBindingID TreeID { get; set; }

        /// <summary>
        /// Gets or sets the name of the ADF Model tree node attribute that is used to uniquely identify
        /// data row in result set.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("Table.UniqueAttribute")]
        [NoValidationRules("empty is OK; UniqueAttribute.Value is optional")]
        public TreeNodeAttributeExpression UniqueAttribute { get; set; }

        /// <summary>
        /// Gets or sets the array of spreadsheet column definition objects that define the static (non-dynamic)
        /// data columns for this table.
        /// </summary>
        [XmlElement]
        [LocalizedCategory("Data")]
        [LocalizedDescription("Table.Columns")]
        [Editor(typeof(ColumnArrayEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(AdfdiArrayConverter))]
        [SupportsConfigValidation(false)]
        [ValidationComment("column metadata is validated via TableDefCache.Columns property instead (to enable validation of worksheet column cell ref at RT/DT)")]
        public TableColumn[] Columns { get; set; }

        /// <summary>
        /// Additional options governing the data (attributes), including the transient resource data,
        /// that become associated with each data row.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("TreeRowData")]
        [NoValidationRules("grouping item")]
        public TreeRowDataGroup RowData { get; set; }

        /// <summary>
        /// Indicates whether this table component resizes the user-specified/designated column widths
        /// to fit the available window space.  When it does resize, it takes into account the individual
        /// 'can max' and 'can min' Resizable options.
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("Table.ResizeColumnsMode")]
        [DefaultValue(TableResizeColumnsMode.UseColumnValue)]
        [NoValidationRules("enumeration")]
        public TableResizeColumnsMode ResizeColumnsMode { get; set; }

        /// <summary>
        /// definition evolution 3.0 only -- Indicates whether the table component has customized
        /// the user experience when the user uploads the data -- such as opens the wider window
        /// providing the user explicit upload options.
        /// </summary>
        [DefaultValue(true)]
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("Table.DisplayUploadOptions")]
        public bool DisplayUploadOptions { get; set; }

        #endregion Properties

        /// <summary>
        /// Returns true when at least one column has a group header whose Boundary and Label values
        /// are both non-empty. If either value is null or empty, that column does not count as a
        /// group. With useCachedResult true, the first answer is kept for the life of this
        /// instance, so later edits to Columns are not seen.
        /// </summary>
        public bool IsColumnGroupDefinedInMetadata(bool useCachedResult)
        {
            if (useCachedResult)
            {
                // Column group metadata is pretty static and set at design time and won't change thereafter
                if (m_columnGroupDefinitionChecked)
                    return m_isColumnGroupDefined;
            }

            // The result is cleared before the scan, so a stale true from an earlier scan cannot
            // survive when Columns is null or no column qualifies.
            m_isColumnGroupDefined = false;
            if (Columns != null)
            {
                foreach (TableColumn column in Columns)
                {
                    if (column.GroupHeader != null)
                    {
                        string groupBoundarVal = (column.GroupHeader.Boundary == null)
                            ? string.Empty : column.GroupHeader.Boundary.Value;
                        string groupLabelVal = (column.GroupHeader.Label == null)
                            ? string.Empty : column.GroupHeader.Label.Value;
                        if (!string.IsNullOrEmpty(groupBoundarVal) && !string.IsNullOrEmpty(groupLabelVal))
                        {
                            m_isColumnGroupDefined = true;
                            // One qualifying column is enough, so the scan stops at the first
                            // match.
                            break;
                        }
                    }
                }
            }

            // Only cached calls mark the result as final. Uncached calls still overwrite the
            // stored value, which a later cached call will then return.
            if (useCachedResult)
                m_columnGroupDefinitionChecked= true;

            return m_isColumnGroupDefined;
        }

        #region Methods

        internal override void SetDefaults()
        {
            base.SetDefaults();
            // This runs after base.SetDefaults, so it wins over the true set in the constructor.
            DisplayUploadOptions = false;   // false is consistent with evolution 1 PDs

            // RowActions must already exist here, otherwise this line throws. It is only created
            // by EditableTable.Normalize or assigned elsewhere.
            RowActions.AutoConvertNewRowsEnabled = true;    // definition evolution 1.0 only
        }

        /// <summary>
        /// Base normalization runs first, which ensures RowActions and BatchOptions exist. This
        /// method then ensures RowData exists and normalizes each column. It leaves a null Columns
        /// array as null.
        /// </summary>
        internal override void Normalize()
        {
            base.Normalize();

            if (RowData == null)
                RowData = new TreeRowDataGroup();
            if (Columns != null)
            {
                foreach (TableColumn column in Columns)
                {
                    column.Normalize();
                }
            }
        }

        protected override string ComponentIdPrefix
        {
            get { return "TAB"; }
        }

        internal override void ScanForCompatibility(CompatibilityScanContext context)
        {
            base.ScanForCompatibility(context);

            if (Columns != null)
            {
                foreach (TableColumn column in Columns)
                {
                    column.ScanForCompatibility(context);
                }
            }
        }

        /// <summary>
        /// When any column defines a group header, the footprint grows by one row above the base
        /// area, because the merged group header sits above the column label row. This asks for a
        /// fresh scan, not the cached result, so current column metadata is used.
        /// </summary>
        internal override ExcelRangeArea GetFootprintArea(ExcelWorksheet runtimeSheet)
        {
            ExcelRangeArea baseFootprint = base.GetFootprintArea(runtimeSheet);   // default values
            if (!IsColumnGroupDefinedInMetadata(false))
            {
                return baseFootprint;
            }
            else
            {
                // we add a ROW via CT API addComponentContainers NOT addWorksheetComponents, so it is safer to
                // only count the area from CT API, the extra rows/cols done by ADFDI is out of scope of this API
                int newStartRow = baseFootprint.SheetOriginRow - ExtraTableHeaderRowHeight;    // reset the start row to be at least 1 more row above
                // Only the start row moves up. The origin column and both extents are passed
                // through unchanged from the base area.
                return runtimeSheet.GetRange(newStartRow
                    , baseFootprint.SheetOriginColumn
                    , baseFootprint.SheetExtentRow
                    , baseFootprint.SheetExtentColumn)
                    .Areas[0];
            }
        }
        
        /// <summary>
        /// Indicates the total number of columns being used by this Table component.
        /// </summary>
        internal override int CountColumns
        {
            get
            {
                // Counts only the static columns in Columns. A null array counts as zero.
                return (Columns != null) ? Columns.Length : 0;
            }
        }

        #endregion Methods

        /// <summary>
        /// This extra row setting is mainly due to no way to hide the column group header (in column header area),
        /// we need to add an extra row otherwise it may overwrite the header and last row.
        /// </summary>
        public const int ExtraTableHeaderRowHeight = 1;
    } // class
}
