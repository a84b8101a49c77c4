using System;
using System.Windows.Forms;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Provide a custom Array (collection) editor that generates normalized CompDef instances.
    /// </summary>
    internal class CompDefArrayEditor : AdfdiArrayEditor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">collection type</param>
        public CompDefArrayEditor(Type type)
            : base(type)
        { }

        /// <summary>
        /// Every new array item is normalized, so nested groups and IDs exist before the grid shows
        /// it. This assumes itemType derives from CompDef; otherwise instance is null and Normalize
        /// throws.
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            CompDef instance = Activator.CreateInstance(itemType) as CompDef;
            instance.Normalize();
            return instance;
        }
    } // end of CompDefArrayEditor class
}
