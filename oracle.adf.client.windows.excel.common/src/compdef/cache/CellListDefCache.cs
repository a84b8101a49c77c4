using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common_internal.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>Provides access to metadata stored for <code>CellList</code> components.</summary>
    /// <see cref="CompDefCache"/>
    [SupportsConfigValidation]
    public sealed class CellListDefCache : CellComponentDefCache
    {
        /// <summary>Creates a new BADF region cache to manage BADF region meta-data stored in workbook.</summary>
        /// <param name="manager">cache manager</param>
        internal CellListDefCache(CompDefCacheManager manager)
            : base(manager)
        {
        }

        /// <summary>Returns the text name used in the footprint to identify this component
        /// within the catalog.</summary>
        /// <returns><code>"CellListOfValues"</code></returns>
        internal override string CanonicalCacheType
        {
            // The catalog type string is "CellListOfValues", not the class name; existing
            // workbooks store this value.
            get { return "CellListOfValues"; }
        }

        /// <summary>Gets the <code>Type</code> of the underlying <code>CompDef</code>
        /// deserialized in this cache.</summary>
        /// <value>type of <code>CellListOfValues</code></value>
        internal override System.Type CompDefType
        {
            // Sets the type used when the stored XML is read back.
            get { return typeof(CellListOfValues); }
        }

        /// <summary>The <code>CellListOfValues</code> structure containing metadata about the database expression being represented and controlling its appearance and behavior.</summary>
        /// <see cref="CellListOfValues"/>
        [NoValidationRules("see CellListOfValues")]
        public CellListOfValues CellListDef
        {
            // Deserializes once on first access and then reuses the in-memory copy.
            get { return GetLoadedCompDef<CellListOfValues>(); }
        }
    }
}
