using oracle.adf.client.windows.common.collections;
using oracle.adf.client.windows.common.logging;

using System.Collections.Generic;

namespace oracle.adf.client.windows.excel.common.collections
{
    /// <summary>
    /// 
    /// ReclaimableHashSet is a base class for state collections of workbooks and observer collections of states.
    /// 
    /// </summary>
    /// 
    public abstract class ReclaimableHashSet<T> : OverrideableHashSet<T>, IReclaimableCollection
    {

        #region  Public methods

        /// <summary>
        /// Adds an object to the collection.  Also will call ReclaimItems to cleanup dead
        /// items.  Derived classes must override ReclaimItems to remove dead references.
        /// </summary>
        public override bool Add(T item)
        {
            // The item is added before dead entries are reclaimed. A newly added item that is
            // already dead can be removed in the same call.
            bool returnValue = base.Add(item);

            ReclaimItems();

            return returnValue;
        }

        public override bool Remove(T item)
        {
            bool returnValue = base.Remove(item);

            if (!returnValue)
            {
                // A null item throws here, because GetType is called on it.
                Logger.CommonLogger.LogVerbose("Remove: failed to find item of type " + item.GetType().Name);
            }
            return returnValue;
        }
        #endregion

        #region IReclaimableCollection Members

        /// <summary>
        /// Removes all the null/dead obsever entries from the collection.
        /// Derived classes must override this method to correctly reclaim its own
        /// items.
        /// </summary>
        public abstract int ReclaimItems();

        #endregion
    }
}
