using System;
using System.ComponentModel;
using oracle.adf.client.windows.common_internal.design;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Custom <see cref="UITypeEditor"/> that lets the user select a binding variable suitable
    /// for use as a page definition parameter.
    /// </summary>
    public sealed class PageDefParamEditor : ModalUITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Type exprType = GetPropertyType(context);
            // Only PageDefinitionParameter properties use the picker. Other types get the default
            // editor.
            if (exprType == null || exprType != typeof (PageDefinitionParameter))
            {
                return base.EditValue(context, provider, value);
            }
            // The value must be null or a PageDefinitionParameter. Any other type makes this cast
            // throw.
            PageDefinitionParameter curValue = (PageDefinitionParameter) value;
            // A null result from the picker (cancel) leaves the value to the default editor.
            // PickerDelegate must be set beforehand.
            return PickerDelegate(curValue, GetPropertyDisplayName(context)) ?? base.EditValue(context, provider, value);
        }

        /// <summary>
        /// Delegate for bringing up the "picker" UI modally.
        /// </summary>
        public static Func<PageDefinitionParameter, string, PageDefinitionParameter> PickerDelegate
        {
            get;
            set;
        }
    }
}
