using System;
using System.ComponentModel;
using System.Globalization;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Converts a page definition parameter name to and from a <see cref="PageDefinitionParameter"/>,
    /// also handling values that are null or empty.
    /// </summary>
    internal sealed class PageDefinitionParameterConverter : CompDefStringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof (string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Any string, including an empty one, becomes a parameter with that name. Null falls
            // through to the base converter.
            if (value is string)
            {
                return new PageDefinitionParameter {Name = (value as string) ?? string.Empty};
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
