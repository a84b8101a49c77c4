/*
 * Property-grid converter that accepts a PickableProperty or a string. A PickableProperty passes
 * through unchanged, and a string is wrapped as the Value of a new PickableProperty. Any other
 * source goes to CompDefStringConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Converts an instance of <see cref="PickableProperty"/> to and from a string usable by the Property Grid
    /// </summary>
    internal sealed class PickablePropertyConverter : CompDefStringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if ((sourceType == typeof (string)) || (sourceType == typeof (PickableProperty)))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is PickableProperty)
            {
                return value;
            }
            // Null is not a string here, so a null value falls through to the base converter. An
            // empty string still produces a PickableProperty with an empty Value.
            if (value is string)
            {
                return new PickableProperty { Value = value as string };
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
