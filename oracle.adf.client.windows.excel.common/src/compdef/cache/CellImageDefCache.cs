using System;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common_internal.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>Provides access to metadata stored for <code>CellImage</code> components.</summary>
    /// <see cref="CompDefCache"/>
    [SupportsConfigValidation]
    public sealed class CellImageDefCache : CellComponentDefCache
    {
        /// <summary>Creates a new BADF region cache to manage BADF region meta-data stored in workbook.</summary>
        /// <param name="manager">cache manager</param>
        internal CellImageDefCache(CompDefCacheManager manager) : base(manager)
        {
        }

        /// <summary>Returns the text name used in the footprint to identify this component
        /// within the catalog.</summary>
        /// <returns><code>"Image"</code></returns>
        internal override string CanonicalCacheType
        {
            // This catalog type string is "Image", not the class name; it has to match what
            // existing workbooks store.
            get { return "Image"; }
        }

        /// <summary>Gets the <code>Type</code> of the underlying <code>CompDef</code>
        /// deserialized in this cache.</summary>
        /// <value>type of <code>ImageDef</code></value>
        internal override System.Type CompDefType
        {
            // Reading the stored XML as any other type fails deserialization.
            get { return typeof(ImageDef); }
        }

        /// <summary>The <code>ImageDef</code> structure containing metadata about the database expression being represented and controlling its appearance and behavior.</summary>
        /// <see cref="ImageDef"/>
        [NoValidationRules("see UIMetadata.Image")]
        public ImageDef CellImageDef
        {
            // Deserializes once on first access and then reuses the in-memory copy.
            get { return GetLoadedCompDef<ImageDef>(); }
        }
    }
}
