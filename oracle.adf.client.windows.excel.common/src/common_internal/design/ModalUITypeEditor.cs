using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace oracle.adf.client.windows.common_internal.design
{
    /// <summary>A property-grid editor that opens a modal dialog (the "..." button).</summary>
    public abstract class ModalUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>The edited property's type; null without a property.</summary>
        protected static Type GetPropertyType(ITypeDescriptorContext context)
        {
            return context == null || context.PropertyDescriptor == null ? null : context.PropertyDescriptor.PropertyType;
        }

        /// <summary>The edited property's display name; empty without a property.</summary>
        protected static string GetPropertyDisplayName(ITypeDescriptorContext context)
        {
            return context == null || context.PropertyDescriptor == null ? string.Empty : context.PropertyDescriptor.DisplayName;
        }
    }
}
