/*
 * Defines the static columns that a Table lists in its Columns array, reached through Table's
 * Normalize and ScanForCompatibility loops. It adds visible and "Data Cell" style defaults,
 * recognizes the five reserved column IDs, and passes compatibility scans on to its subcomponents.
 */
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Represents a static (non-dynamic) column definition used by Table component.
    /// </summary>
    [ExportType("table-column")]
    [SupportsConfigValidation]
    public class TableColumn : EditableColumn
    {
        public TableColumn() { }
        /// <summary>
        /// Chaining to this() runs the base constructors first, so defaults such as
        /// InsertUsesUpdate = true are in place before Initialize(state) runs.
        /// </summary>
        public TableColumn(CompDefInit state)
            : this()
        {
            Initialize(state);
        }
        /// <summary>
        /// Reserved column id names
        /// </summary>
        public const string ChangedColumnId = "_ADF_ChangedColumn";
        public const string StatusColumnId = "_ADF_StatusColumn";
        public const string FlagColumnId = "_ADF_FlagColumn";
        public const string RowKeyColumnId = "_ADF_RowKeyColumn";
        public const string ErrorColumnId = "_ADF_ErrorColumn";

        internal override void SetDefaults()
        {
            base.SetDefaults();
            Visible = new BooleanExpression(true);
            CellStyleName = new StyleExpression("Data Cell");
        }

        public bool IsReserved()
        {
            return IsColumnReserved(ID);
        }

        public static bool IsColumnReserved(string id)
        {
            // A null or empty ID is never reserved; other IDs must match one constant exactly, so
            // "_adf_flagcolumn" is not reserved.
            if (string.IsNullOrEmpty(id))
                return false;

            return id.Equals(ChangedColumnId)
                || id.Equals(StatusColumnId)
                || id.Equals(FlagColumnId)
                || id.Equals(RowKeyColumnId)
                || id.Equals(ErrorColumnId);
        }

        internal override void ScanForCompatibility(CompatibilityScanContext context)
        {
            base.ScanForCompatibility(context);
            if (UpdateComponent != null)
                UpdateComponent.ScanForCompatibility(context);
            // While InsertUsesUpdate is true, inserts reuse the update component, so a separately
            // defined insert component is skipped.
            if ((InsertComponent != null) && !InsertUsesUpdate)
                InsertComponent.ScanForCompatibility(context);
        }
    } // class
}
