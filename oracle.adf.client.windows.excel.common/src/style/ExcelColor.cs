using Microsoft.Office.Interop.Excel;
using System;
using System.Drawing;
using System.Reflection;
using System.Xml.Serialization;

using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.style
{
    /// <summary>
    /// Specifies a color used by cell styles in Excel.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Every ADF DI workbook has instances of this class to store the colors of fonts and borders.
    /// </para>
    /// <para>
    /// This class has an internal method that applies the color to an Excel style part.
    /// </para>
    /// </remarks>
    [Serializable]
    public class ExcelColor
    {
        #region Internal methods
        /// <summary>
        /// Applies the color to a style part in Excel.
        /// </summary>
        /// <remarks>
        /// <para>
        /// For the None and Automatic types the color index property is set; otherwise the color property is set to the RGB value.
        /// </para>
        /// </remarks>
        internal void Apply(Type targetType, Object stylePart, String propertyName)
        {
            // For none and automatic colors, the property whose name is propertyName followed by
            // ExcelConstants.Index is set by reflection, and the RGB value is ignored.
            if (Type == ExcelColorType.None)
            {
                MethodInfo setProperty = targetType.GetProperty(propertyName + ExcelConstants.Index).GetSetMethod();
                setProperty.Invoke(stylePart, new[] {(object)(XlColorIndex) ExcelConstants.XlNone});
                return;
            }
            
            if (Type == ExcelColorType.Automatic)
            {
                MethodInfo setProperty = targetType.GetProperty(propertyName + ExcelConstants.Index).GetSetMethod();
                setProperty.Invoke(stylePart, new[] { (object)(XlColorIndex)ExcelConstants.XlAutomatic});
                return;
            }

            MethodInfo setColorProperty = targetType.GetProperty(propertyName).GetSetMethod();
            // An RGB-type color with null ColorValues throws here. This can happen after
            // deserialization with no color element.
            setColorProperty.Invoke(stylePart, new object[] {ColorValues.ExcelColorValue});
        }
        #endregion

        #region Public fields

        /// <summary>
        /// ADF DI uses a single value to specify the value of a color as a RGB value.
        /// </summary>
        /// <remarks>
        /// <para>To read more about RGB color model we refer the reader to http://en.wikipedia.org/wiki/RGB_color_model </para>
        /// </remarks>
        /// <seealso cref="oracle.adf.client.windows.excel.common.style.ExcelColor.RGBColor" />
        public RGBColor ColorValues;

        /// <summary>
        /// ADF DI supports three types of colors in Excel.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The color type is one of:
        /// <list type="Bulleted">
        ///   <item> <description>RGB - an entered color specified by RGB values</description> </item>
        ///   <item> <description>Automatic - a default color specified by Excel</description> </item>
        ///   <item> <description>None - no color specifed</description> </item>
        /// </list>
        /// </para>
        /// </remarks>
        [XmlAttribute("type")]
        public ExcelColorType Type = ExcelColorType.RGB;
        #endregion

        #region Private constructors

        private ExcelColor()
        {

        }
        #endregion
        
        #region Internal constructors

        /// <summary>
        /// Internal constructor for initializing an instance of <b>ExcelColor</b> from an Excel color value and color index.
        /// </summary>
        internal ExcelColor(Object excelColorValue, Object excelColorIndex)
        {
            // The cast from object unboxes the value, so the index must arrive as a boxed int.
            var excelColorIndexValue = (XlColorIndex)excelColorIndex;

            if (excelColorIndexValue == (XlColorIndex) ExcelConstants.XlNone)
            {
                Type = ExcelColorType.None;
                return;
            }

            if (excelColorIndexValue == (XlColorIndex) ExcelConstants.XlAutomatic)
            {
                Type = ExcelColorType.Automatic;
                return;
            }
            ColorValues = new RGBColor(Convert.ToInt32(excelColorValue));
        }


        /// <summary>
        /// This overload always produces the RGB type and ignores any index.
        /// </summary>
        internal ExcelColor(Object excelColorValue)
        {
            ColorValues = new RGBColor(Convert.ToInt32(excelColorValue));
        }
        #endregion

        /// <summary>
        /// Specifies the RGB value of a color in Excel.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Every ADF DI workbook has an instance of this class to store a single value as a RGB value.
        /// </para>
        /// <para>
        /// In most cases, extensibility developers don't need to instantiate class directly.
        /// </para>
        /// </remarks>
        [Serializable]
        public class RGBColor
        {
            #region Public fields

            /// <summary>
            /// Specifies the intensity from 0 to 255 for red in RGB mode.
            /// </summary>
            [XmlAttribute("red")]
            public Byte Red;
            
            /// <summary>
            /// Specifies the intensity between 0 and 255 for green in RGB mode.
            /// </summary>            
            [XmlAttribute("green")]
            public Byte Green;

            /// <summary>
            /// Specifies the intensity between 0 and 255 for blue in RGB mode.
            /// </summary>
            [XmlAttribute("blue")]
            public Byte Blue;
            #endregion

            #region Private constructors
            private RGBColor()
            {

            }
            #endregion

            #region Internal constructors

            /// <summary>
            /// Parses the RGB value from an Excel color value.
            /// </summary>
            internal RGBColor(Int32 excelColorValue)
            {
                ParseExcelColorValue(excelColorValue);
            }

            [XmlIgnore]
            internal Int32 ExcelColorValue
            {
                get
                {
                    // Excel stores colors as 0x00BBGGRR. Passing blue, green and red as FromArgb's
                    // red, green and blue puts red in the low byte. With Red=255, Green=0 and
                    // Blue=0, this yields 0xFF0000FF, whose low three bytes equal Excel's 255.
                    return Color.FromArgb(Blue, Green, Red).ToArgb();
                }
            }

            #endregion

            private void ParseExcelColorValue(Int32 excelColorValue)
            {
                var color = Color.FromArgb(excelColorValue);

                // The channels are swapped because an Excel value of 255, which is pure red, has
                // its red in the low byte, which Color reports as B. This gives Red=255 after
                // parsing.
                Red = color.B;
                Green = color.G;
                Blue = color.R;
            }
        }

        /// <summary>
        /// This shared instance is used whenever a font or border has no stored color. It must
        /// never be modified.
        /// </summary>
        [XmlIgnore]
        internal static readonly ExcelColor None = new ExcelColor(0, XlColorIndex.xlColorIndexNone);
        
    }
}
