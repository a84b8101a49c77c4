/*
 * Parses text of the form "width,height" from the property grid into a WindowSize. Each part is
 * passed to the converter attached to WindowSize's Width or Height property, so that converter's
 * parsing rules apply. Empty text yields a size of 0 by 0.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Converts an instance of <see cref="WindowSize"/> to and from a string usable by the Property Grid
    /// </summary>
    internal sealed class WindowSizeConverter : ExpandableCompDefConverter
    {
        /// <summary>
        /// Looked up once for each converter instance from the property metadata of WindowSize.
        /// </summary>
        private readonly TypeConverter m_heightConverter = ConverterHelper.GetConverter(typeof (WindowSize), "Height");
        private readonly TypeConverter m_widthConverter = ConverterHelper.GetConverter(typeof (WindowSize), "Width");

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string))
            {
                return base.ConvertFrom(context, culture, value);
            }
            string windowSize = value as string;
            if (String.IsNullOrEmpty(windowSize))
            {
                return new WindowSize(0, 0);
            }
            // RemoveEmptyEntries drops empty parts, so ",300" leaves one part and sets Width, not
            // Height, to 300. Only the first two parts are read. For example, "800,600" gives
            // width 800 and height 600, while "800" gives width 800 and height 0.
            string[] sizeArray = windowSize.Split(new []{','}, StringSplitOptions.RemoveEmptyEntries);
            // Text made only of commas, such as ",,", leaves no parts and gives 0 by 0.
            if ((sizeArray == null) || (sizeArray.Length == 0))
            {
                return new WindowSize(0,0);
            }
            WindowSize answer = new WindowSize(0,0);
            if (!String.IsNullOrEmpty(sizeArray[0]))
            {
                answer.Width = (Int32)m_widthConverter.ConvertFromString(sizeArray[0]);
            }
            if ((sizeArray.Length > 1) && (!String.IsNullOrEmpty(sizeArray[1])))
            {
                answer.Height = (Int32)m_heightConverter.ConvertFromString(sizeArray[1]);
            }
            return answer;
        }
    }
}
