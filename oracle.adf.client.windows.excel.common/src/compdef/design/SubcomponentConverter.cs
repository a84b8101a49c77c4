/*
 * Property-grid converter for Subcomponent values. Converting to a string, a subcomponent of an
 * EditableColumn shows its type display name, combined with its own summary when that summary is
 * not empty. Converting from a string works for the property types that CanConvertPropertyFrom
 * lists: the text is written into the edited cell or column object's existing subcomponent, one is
 * created if none exists, and that subcomponent is returned. Any type and instance pairing with no
 * matching case falls back to ExpandableCompDefConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Converts an instance of <see cref="Subcomponent"/> to and from a string usable by the Property Grid
    /// </summary>
    internal sealed class SubcomponentConverter : ExpandableCompDefConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The summary form applies only when the grid property belongs to EditableColumn.
            // Other owners, and values that are not Subcomponents, get the base text.
            if ((destinationType == typeof(string)) && (typeof(EditableColumn) == context.PropertyDescriptor.ComponentType))
            {
                Subcomponent subcomp = value as Subcomponent;
                if (subcomp != null)
                {
                    string summary = subcomp.GetDisplaySummary();
                    string subcompType = GetTypeDisplayName(value.GetType());
                    // With an empty summary the result is just the type name. Otherwise
                    // ColumnSubcomponentSummaryPattern receives the summary as {0} and the type
                    // name as {1}.
                    return string.IsNullOrEmpty(summary)
                               ? subcompType
                               : StringHelper.SafeFormat(ExcelCommonResources.ColumnSubcomponentSummaryPattern,
                                                         summary, subcompType);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // String input is accepted only when there is a property descriptor whose type is one
            // of the listed subcomponent types.
            if ((sourceType == typeof (string)) && 
                (context != null) && 
                (context.PropertyDescriptor != null) &&
                (CanConvertPropertyFrom(context.PropertyDescriptor.PropertyType)))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            Type type = ConverterHelper.GetPropertyType(context);
            if ((value is string) && (type != null))
            {
                // A null answer means no type and instance pairing matched, so the base converter
                // receives the string instead.
                object ans = ConvertPropertyFrom(type, context.Instance, value as string);
                if (ans != null) 
                {
                    return ans;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        internal static string GetTypeDisplayName(Type type)
        {
            // Only a DisplayNameAttribute declared directly on the type counts, because inherit is
            // false; otherwise the CLR type name is used.
            DisplayNameAttribute[] attrs = (DisplayNameAttribute[])type.GetCustomAttributes(typeof(DisplayNameAttribute), false);
            if (attrs.Length > 0)
            {
                return attrs[0].DisplayName;
            }
            return type.Name;
        }

        /// <summary>
        /// TreeNodeList and ModelDrivenColumnComponent are accepted here, but ConvertPropertyFrom
        /// has no case for them, so their strings reach the base converter.
        /// </summary>
        private static bool CanConvertPropertyFrom(Type propType)
        {
            bool answer = false;
            if (propType == typeof(InputText))
            {
                answer = true;
            }
            else if (propType == typeof(InputDateDef))
            {
                answer = true;
            }
            else if (propType == typeof (OutputText))
            {
                answer = true;
            }
            else if (propType == typeof(ListOfValues))
            {
                answer = true;
            }
            else if (propType == typeof(TreeNodeList))
            {
                answer = true;
            }
            else if (propType == typeof (ModelDrivenColumnComponent))
            {
                answer = true;
            }
            return answer;
        }

        /// <summary>
        /// Each case needs both the property type and the kind of owning instance to match.
        /// OutputText is handled for both CellOutputText and ReadOnlyColumn owners.
        /// </summary>
        private static object ConvertPropertyFrom(Type propType, object instance, string value)
        {
            if ((propType == typeof(InputText)) && (instance is CellInputText))
            {
                CellInputText cct = instance as CellInputText;
                var propText = cct.InputText;
                if (propText == null)
                {
                    // A missing subcomponent is created and attached to the owner before its value
                    // is set. The owner is therefore changed in place, as well as the subcomponent
                    // being returned.
                    cct.InputText = propText = new InputText(CompDefInit.New);
                }
                // The string replaces the whole Value expression, and every other setting of an
                // existing subcomponent is kept.
                propText.Value = new StringExpression(value);
                return propText;
            }
            if ((propType == typeof(InputDateDef)) && (instance is CellInputDateDef))
            {
                CellInputDateDef cct = instance as CellInputDateDef;
                var propText = cct.InputDate;
                if (propText == null)
                {
                    cct.InputDate = propText = new InputDateDef(CompDefInit.New);
                }
                propText.Value = new StringExpression(value);
                return propText;
            }
            if ((propType == typeof(OutputText)) && (instance is CellOutputText))
            {
                CellOutputText cct = instance as CellOutputText;
                var propText = cct.OutputText;
                if (propText == null)
                {
                    cct.OutputText = propText = new OutputText(CompDefInit.New);
                }
                propText.Value = new StringExpression(value);
                return propText;
            }
            if ((propType == typeof(OutputText)) && (instance is ReadOnlyColumn))
            {
                var ro = instance as ReadOnlyColumn;
                var propText = ro.OutputText;
                if (propText == null)
                {
                    ro.OutputText = propText = new OutputText(CompDefInit.New);
                }
                propText.Value = new StringExpression(value);
                return propText;
            }            
            if ((propType == typeof(ListOfValues)) && (instance is CellListOfValues))
            {
                CellListOfValues clv = instance as CellListOfValues;
                var propText = clv.ListOfValues;
                if (propText == null)
                {
                    clv.ListOfValues = propText = new ListOfValues(CompDefInit.New);
                }
                // For a list of values, the string is taken as the list binding ID, not as a value
                // expression.
                propText.ListID = new ListBindingID(value);
                return propText;
            }            
            return null;
        }
    }
}
