using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common_internal.validation.attribute;
using System;

using TableDef = oracle.adf.client.windows.excel.common.compdef.ReadOnlyTreeTable;


namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>
    /// Handles all processing logic and data associated with loading, storing and persisting ReadOnlyTableDef objects.
    /// </summary>
    /// <seealso cref="oracle.adf.client.windows.excel.common.compdef.cache.BaseTableDefCache" />
    [SupportsConfigValidation]
    [System.ComponentModel.DisplayName("ReadOnlyTable")]
    public sealed class ReadOnlyTableDefCache : BaseTableDefCache
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyTableDefCache" /> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        internal ReadOnlyTableDefCache(CompDefCacheManager manager) : base(manager) {}

        /// <summary>
        /// The type of the associated component as a string key for dictionary handling.
        /// </summary>
        /// <value>
        /// The type of the comp def.
        /// </value>
        internal override string CanonicalCacheType
        {
            // This string is used as the dictionary key for this cache type, so changing it
            // separates stored definitions from their cache.
            get { return "ReadOnlyTreeTable"; }
        }


        /// <summary>
        /// Gets the type of the comp def.
        /// </summary>
        /// <value>
        /// The type of the comp def.
        /// </value>
        internal override Type CompDefType
        {
            get { return typeof (ReadOnlyTreeTable); }
        }


        /// <summary>
        /// Gets the column definitions from the template object.
        /// </summary>
        /// <returns>The column definitions.</returns>
        protected override Column[] GetColumnDefs()
        {
            // Reads through ReadOnlyTableDef, so the columns come from the currently loaded
            // definition.
            return ReadOnlyTableDef.Columns;
        }

        /// <summary>
        /// Gets the cell component template.
        /// </summary>
        [NoValidationRules("see ReadOnlyTreeTable")]
        public ReadOnlyTreeTable ReadOnlyTableDef
        {
            get
            {
                return GetLoadedCompDef<ReadOnlyTreeTable>();
            }
        }

        /// <summary>
        /// Writes the populated cell component template.
        /// </summary>
        /// <param name="cellCompDef">The cell comp def.</param>
        internal override void WritePopulatedCompDef(CellComponent cellCompDef)
        {
            // The base write runs first so the column origins below are reset against the
            // definition just written.
            base.WritePopulatedCompDef(cellCompDef);

            // The cast assumes only ReadOnlyTreeTable definitions reach this cache; any other
            // CellComponent would throw InvalidCastException here.
            int columnCount = ((ReadOnlyTreeTable) cellCompDef).Columns.Length;
            SetDefaultColumnOrigins(columnCount);
        }
    }
}
