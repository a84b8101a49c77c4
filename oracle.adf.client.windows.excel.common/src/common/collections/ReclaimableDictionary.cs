using System.Collections.Generic;

namespace oracle.adf.client.windows.common.collections
{
    /// <summary>A collection that can drop its dead items (such as closed workbooks).</summary>
    public interface IReclaimableCollection
    {
        /// <summary>Removes the dead items; returns how many were removed.</summary>
        int ReclaimItems();
    }

    /// <summary>A dictionary whose subclass knows which entries are dead.</summary>
    public abstract class ReclaimableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IReclaimableCollection
    {
        public abstract int ReclaimItems();

        /// <summary>The entries that ReclaimItems looks at.</summary>
        public abstract Dictionary<TKey, TValue> GetReclaimableItems();
    }
}
