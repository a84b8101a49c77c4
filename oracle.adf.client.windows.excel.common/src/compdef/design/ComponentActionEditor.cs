/*
 * Edits either the ComponentID or the Method of a ComponentAction through a static picker
 * delegate. The delegate sees the whole action and returns a chosen pair. The edited property
 * receives its half as the return value. The other half and the options are written straight onto
 * the action under edit.
 */
using System;
using System.ComponentModel;
using oracle.adf.client.windows.common_internal.design;
namespace oracle.adf.client.windows.excel.common.compdef.design
{
    public sealed class ComponentActionEditor : ModalUITypeEditor
    {
        /// <summary>
        /// Will be set before requesting the editor, to programmatically select an ID and/or a method
        /// </summary>
        public static Func<ComponentAction, ComponentAction> PickActionDelegate { get; set; }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The action comes from context.Instance, not from value, so the context must hold a
            // ComponentAction.
            ComponentAction initialValue = context.Instance as ComponentAction;

            ComponentAction selectedValue = PickActionDelegate(initialValue);
            if (selectedValue == null)
                return base.EditValue(context, provider, value);

            string returnValue;
            // The name match ignores case, and any property other than ComponentID is treated as
            // Method.
            if (context.PropertyDescriptor.Name.Equals("ComponentID", StringComparison.OrdinalIgnoreCase))
            {
                returnValue = selectedValue.ComponentID;
                initialValue.Method = selectedValue.Method;
            }
            else
            {
                returnValue = selectedValue.Method;
                initialValue.ComponentID = selectedValue.ComponentID;
            }

            // Existing options are kept only when they share the class of the picked method's
            // default. Otherwise they are replaced by that default, which may be null.
            ComponentActionOptions options = TableAction.GetDefaultOptionsInstance(selectedValue.Method);
            if (initialValue.Options == null)
            {
                initialValue.Options = options;
            }
            else if (options == null)
            {
                initialValue.Options = null;
            }
            else if (!initialValue.Options.GetType().Equals(options.GetType()))
            {
                // replace if not of the expected options type
                initialValue.Options = options;
            }

            return returnValue;
        }
    }
}
