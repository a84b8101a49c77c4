using System;
using System.ComponentModel.Design;

namespace oracle.adf.client.windows.common_internal.design
{
    /// <summary>
    /// The property grid's editor of arrays of the product's objects; subclasses choose the item
    /// types and how a new item is made.
    /// </summary>
    public class AdfdiArrayEditor : ArrayEditor
    {
        public AdfdiArrayEditor(Type type)
            : base(type)
        { }
    }
}
