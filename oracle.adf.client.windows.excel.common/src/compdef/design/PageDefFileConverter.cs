using System;
using System.ComponentModel;
using System.Globalization;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Converts a page definition string or <see cref="PageDefFile"/> to and from a <see cref="PageDefFile"/>,
    /// also handling values that are null or empty.
    /// </summary>
    internal sealed class PageDefFileConverter : CompDefStringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if ((sourceType == typeof (string)) || (sourceType == typeof (PageDefFile)))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }


        /// <summary>
        /// A PageDefFile passes through unchanged. Any string, including an empty one, is wrapped
        /// in a new PageDefFile. Null is not a string and goes to the base converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is PageDefFile)
            {
                return value;
            }
            if (value is string)
            {
                return new PageDefFile { PageDef = value as string };
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
