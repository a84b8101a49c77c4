/*
 * Edits a binding ID property through an outside picker. EditValue reads the property's declared
 * type from the context and makes sure the starting value is that kind of binding ID. It then
 * calls the static PickerDelegate and wraps the picked ID in a new instance of the declared type.
 * PickerDelegate must be assigned before any edit.
 */
using System;
using System.ComponentModel;
using oracle.adf.client.windows.common_internal.design;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    public sealed class BindingEditor : ModalUITypeEditor
    {
        /// <summary>
        /// Will be set before requesting the editor to programmatically select an ID
        /// </summary>
        public static Func<BindingID, BindingID> PickerDelegate { get; set; }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            BindingID initialValue = value as BindingID;

            Type originalType = GetPropertyType(context);
            if (originalType == null)
            {
                // Not Expected, Editor is being used uncorrectly
                return base.EditValue(context, provider, value);
            }

            // A null value or one of another kind is replaced by an empty instance, so the picker
            // gets the expected type.
            if (originalType == typeof(ActionBindingID))
            {
                if (!(initialValue is ActionBindingID))
                    initialValue = new ActionBindingID();
            }
            else if (originalType == typeof(AttributeBindingID))
            {
                if (!(initialValue is AttributeBindingID))
                    initialValue = new AttributeBindingID();
            }
            else if (originalType == typeof(ListBindingID))
            {
                if (!(initialValue is ListBindingID))
                    initialValue = new ListBindingID();
            }
            else if (originalType == typeof(TreeBindingID))
            {
                if (!(initialValue is TreeBindingID))
                    initialValue = new TreeBindingID();
            }
            else
            {
                // Unsupported binding type
                return base.EditValue(context, provider, value);
            }

            // A null result means nothing was picked, so the base editor's result is returned.
            initialValue = PickerDelegate(initialValue);
            if (initialValue == null)
                return base.EditValue(context, provider, value);

            // Only the ID is copied into a freshly created object of the declared type.
            BindingID result = Activator.CreateInstance(originalType) as BindingID;
            result.ID = initialValue.ID;

            return result;
        }
    }
}
