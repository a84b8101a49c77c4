using System;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Each subclass only names the BindingID type that the base converter targets.
    /// </summary>
    internal sealed class ActionBindingIDConverter : BindingIdConverter
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(ActionBindingID);
            }
        }
    }

    internal sealed class AttributeBindingIDConverter : BindingIdConverter
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(AttributeBindingID);
            }
        }
    }

    internal sealed class ListBindingIDConverter : BindingIdConverter
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(ListBindingID);
            }
        }
    }

    /// <summary>
    /// Converter for tree binding IDs. The property that uses this converter
    /// has the BindingEditor as its editor, which requires a specific converter.
    /// </summary>
    internal sealed class TreeBindingIDConverter : BindingIdConverter
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(TreeBindingID);
            }
        }
    }
}
