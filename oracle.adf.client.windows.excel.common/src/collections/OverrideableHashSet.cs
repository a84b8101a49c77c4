using System.Collections.Generic;


namespace oracle.adf.client.windows.excel.common.collections
{
    /// <summary>
    /// Specifies a hash set whose <b>Add</b> and <b>Remove</b> methods can be overridden.
    /// </summary>
    /// <remarks>
    /// <para>
    /// In ADF DI, The 'OverrideableHashSet' is a base class for state collections of workbooks and observer collections of states.
    /// </para>
    /// <para>
    /// The class re-declares the <b>Add</b> and <b>Remove</b> methods of the generic class <b>HashSet</b> as virtual methods.
    /// </para>
    /// </remarks>
    public abstract class OverrideableHashSet<T> : HashSet<T>
    {
        #region Public methods
        /// <summary>
        /// Adds an object to the collection.
        /// </summary>
        /// <returns>true if the object was added; false if it was already present</returns>
        /// <see cref="Remove" />
        public virtual new bool Add(T item)
        {
            // The new modifier hides HashSet.Add and does not override it. Code holding the set as
            // a HashSet or an ISet calls the base method and skips any override.
            return base.Add(item);
        }


        /// <summary>
        /// Removes an object from the collection.
        /// </summary>
        /// <returns>true if the object was found and removed</returns>
        /// <see cref="Add" />
        public virtual new bool Remove(T item)
        {
            // Like Add, this hides the base method, so overrides run only when the call is made
            // through this type.
            return base.Remove(item);
        }



        #endregion
    }
}
