using System.ComponentModel;
using System.Globalization;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Converts from a string to int32 (the inverse conversion is the default behavior).
    /// Normalizes negative values to zero.
    /// </summary>
    internal sealed class PositiveInt32Converter : Int32Converter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object converted = base.ConvertFrom(context, culture, value);
            // For example, "-5" becomes 0. Results that are not an int pass through unchanged.
            if ((converted is int) && (((int)converted) < 0))
            {
                return 0;
            }
            return converted;
        }
    }
}
