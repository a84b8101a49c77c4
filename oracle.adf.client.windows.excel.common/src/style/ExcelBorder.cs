using Microsoft.Office.Interop.Excel;
using System;

using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.style
{
    /// <summary>
    /// Specifies the line weight, style, or color of borders.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Every ADF DI workbook in Excel has an instance of this class to internally store the line weight, line style, and color of borders.
    /// </para>
    /// <para>
    /// The class has an internal method that applies the line weight, line style, and color of borders.
    /// </para>
    /// </remarks>
    /// 
    [Serializable]
    public class ExcelBorder
    {

        #region Internal methods

        /// <summary>
        /// Applies the border appearance to the border in Excel.
        /// </summary>
        /// <remarks>
        /// <para>
        /// To read more about the possible values of border line stytle, visit http://msdn.microsoft.com/en-us/library/microsoft.office.interop.excel.xlinestyle.aspx
        /// To read more about the possible values of border weight, visit http://msdn.microsoft.com/en-us/library/microsoft.office.interop.excel.xlborderweight.aspx
        /// </para>
        /// </remarks>
        internal void Apply(Border border)
        {
            border.Weight = Weight;
            // A border with no stored color gets its color index set to none instead of failing on
            // a null.
            ExcelColor color = Color ?? ExcelColor.None;
            color.Apply(typeof(Border), border, ExcelConstants.Color);
            // The line style is set after the weight and color have been written; setting it resets
            // the weight, so a visible border gets its weight written again.
            border.LineStyle = LineStyle;
            if (LineStyle != (XlLineStyle)ExcelConstants.XlNone)
            {
                border.Weight = Weight;
            }
        }
        #endregion

        #region Public fields

        /// <summary>
        /// Specifies the color of the border in Excel
        /// </summary>
        public ExcelColor Color;

        /// <summary>
        /// Specifies the type of border lines in Excel
        /// </summary>
        public XlLineStyle LineStyle = (XlLineStyle)ExcelConstants.XlNone;

        /// <summary>
        /// Specifies the line weight in Excel
        /// </summary>
        public XlBorderWeight Weight = XlBorderWeight.xlThin;
        #endregion

        #region  Private constructors

        private ExcelBorder()
        {

        }
        #endregion

        #region  Internal constructors

        internal ExcelBorder(Border border)
        {
            // The color is read together with its index, so that no color and automatic color are
            // kept apart from real RGB values.
            Color = new ExcelColor(border.Color, border.ColorIndex);
            LineStyle = (XlLineStyle)border.LineStyle;
            Weight = (XlBorderWeight)border.Weight;
        }
        #endregion
    }
}
