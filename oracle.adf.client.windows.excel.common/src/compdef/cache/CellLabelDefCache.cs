using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common_internal.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>Provides access to metadata stored for <code>CellLabel</code> components.</summary>
    /// <see cref="CompDefCache"/>
    [SupportsConfigValidation]
    public sealed class CellLabelDefCache : CellComponentDefCache
    {
        /// <summary>Creates a new cache to manage cell text metadata.</summary>
        /// <param name="manager">cache manager</param>
        internal CellLabelDefCache(CompDefCacheManager manager) : base(manager)
        {
        }

        /// <summary>Returns the text name used in the footprint to identify this component
        /// within the catalog.</summary>
        /// <returns><code>"CellLabel"</code></returns>
        internal override string CanonicalCacheType
        {
            // The catalog type string stored in the workbook; changing it stops existing entries
            // from matching.
            get { return "CellLabel"; }
        }

        /// <summary>Gets the <code>Type</code> of the underlying <code>CompDef</code> deserialized in this cache.</summary>
        /// <value>type of <code>CellLabel</code></value>
        internal override System.Type CompDefType
        {
            // Sets the type used when the stored XML is read back.
            get { return typeof(CellLabel); }
        }

        /// <summary>The <code>CellLabel</code> structure containing metadata about the database expression being represented and controlling its appearance and behavior.</summary>
        /// <see cref="CellLabel"/>
        [NoValidationRules("see CellLabel")]
        public CellLabel CellLabelDef
        {
            // Deserializes once on first access and then reuses the in-memory copy.
            get { return GetLoadedCompDef<CellLabel>(); }
        }
    }
}
