using System;
using System.ComponentModel;
using System.Globalization;

namespace oracle.adf.client.windows.common_internal.design
{
    /// <summary>Shows an array in the property grid as its item count, expandable to its items.</summary>
    public class AdfdiArrayConverter : ArrayConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Array array = value as Array;
            if (destinationType == typeof(string) && array != null)
            {
                return "(" + array.Length + ")";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
