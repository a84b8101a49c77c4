using System;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>
    /// Used to hold complex properties when there's not enough space in a cell
    /// </summary>
    internal sealed class OverflowDefCache : CompDefCache
    {
        //CTORs
        internal OverflowDefCache(CompDefCacheManager manager) : base(manager) { }
        
        internal override string CanonicalCacheType {
            get { return CompDefCacheType.ComponentXml; }
        }
        
        internal override Type CompDefType {
            // Overflow rows hold raw XML and have no component definition type.
            get { throw new NotSupportedException(); }
        }
    }
}
