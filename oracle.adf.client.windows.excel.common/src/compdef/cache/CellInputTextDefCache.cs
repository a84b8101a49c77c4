using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common_internal.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>Provides access to metadata stored for <code>CellInputText</code> components.</summary>
    /// <see cref="CompDefCache"/>
    [SupportsConfigValidation]
    public sealed class CellInputTextDefCache : CellComponentDefCache
    {
        /// <summary>Creates a new cache to manage cell text metadata.</summary>
        /// <param name="manager">cache manager</param>
        internal CellInputTextDefCache(CompDefCacheManager manager) : base(manager)
        {
        }

        /// <summary>Returns the text name used in the footprint to identify this component
        /// within the catalog.</summary>
        /// <returns><code>"CellInputText"</code></returns>
        internal override string CanonicalCacheType
        {
            // The catalog type string stored in the workbook; changing it stops existing entries
            // from matching.
            get { return "CellInputText"; }
        }

        /// <summary>Gets the <code>Type</code> of the underlying <code>CompDef</code>
        /// deserialized in this cache.</summary>
        /// <value>type of <code>CellInputText</code></value>
        internal override System.Type CompDefType
        {
            // Sets the type used when the stored XML is read back.
            get { return typeof(CellInputText); }
        }

        /// <summary>The <code>CellInputText</code> structure containing metadata about the database expression being represented and controlling its appearance and behavior.</summary>
        /// <see cref="CellInputText"/>
        [NoValidationRules("see CellInputText")]
        public CellInputText CellInputTextDef
        {
            // Deserializes once on first access and then reuses the in-memory copy.
            get { return GetLoadedCompDef<CellInputText>(); }
        }
    }
}
