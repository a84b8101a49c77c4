using Microsoft.Office.Interop.Excel;
using System;
using System.Xml.Serialization;

using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.style
{
    /// <summary>
    /// Specifies font customizations for text of cells in columns or rows.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Every ADF DI workbook in Excel has an instance of this class to internally store the attributes of fonts in an Excel workbook.
    /// </para>
    /// <para>
    /// The class has an internal method that applies the font attributes to an Excel font.
    /// </para>
    /// </remarks>
    
    [Serializable]
    public sealed class ExcelFont
    {
        #region Internal methods

        /// <summary>
        /// Applies the stored text attributes to the Excel font.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The attributes include name, size, color, style (bold or italic), outline, shadow, strikethrough, subscript, superscript and underline.
        /// </para>
        /// </remarks>
        internal void Apply(Font font)
        {
            // Apply writes every attribute, and stored defaults overwrite the target. For example,
            // Bold=false clears bold on the target font.
            font.Name = Name;
            font.Size = Size;
            // A font with no stored color gets its color index set to none.
            ExcelColor color = Color ?? ExcelColor.None;
            color.Apply(typeof(Font), font, ExcelConstants.Color);
            font.Bold = Bold;
            font.Italic = Italic;
            font.OutlineFont = OutlineFont;
            font.Shadow = Shadow;
            font.Strikethrough = Strikethrough;
            font.Subscript = Subscript;
            font.Superscript = Superscript;
            font.Underline = Underline;
        }
        #endregion

        #region Public fields
        /// <summary>
        /// Specifies the text style of the text in the cell.
        /// </summary>
        [XmlAttribute("bold")]
        public bool Bold;

        /// <summary>
        /// Specifies the text style of the text in the cell.
        /// </summary>
        [XmlAttribute("italic")]
        public bool Italic;

        /// <summary>
        /// Specifies the text style of the text in the cell.
        /// </summary>
        [XmlAttribute("outline")]
        public bool OutlineFont;

        /// <summary>
        /// Specifies the text style of the text in the cell.
        /// </summary>
        [XmlAttribute("shadow")]
        public bool Shadow;

        /// <summary>
        /// Specifies the text style of the text in the cell.
        /// </summary>
        [XmlAttribute("strikethrough")]
        public bool Strikethrough;

        /// <summary>
        /// Specifies the text style of the text in the cell.
        /// </summary>
        [XmlAttribute("subscript")]
        public bool Subscript;

        /// <summary>
        /// Specifies the text style of the text in the cell.
        /// </summary>
        [XmlAttribute("superscript")]
        public bool Superscript;

        /// <summary>
        /// Specifies the text style of the text in the cell.
        /// </summary>
        public XlUnderlineStyle Underline = (XlUnderlineStyle)ExcelConstants.XlNone;

        /// <summary>
        /// Specifies the font name of the text in the cell.
        /// </summary>
        public String Name;

        /// <summary>
        /// Specifies the font size of the text in the cell.
        /// </summary>
        public Double Size;

        /// <summary>
        /// Specifies the cell text color.
        /// </summary>
        /// <seealso cref="oracle.adf.client.windows.excel.common.style.ExcelColor" />
        public ExcelColor Color;
        #endregion

        #region Private constructors
        private ExcelFont()
        {

        }
        #endregion

        #region Internal constructors
        
        /// <summary>
        /// Internal constructor for initializing Excel font with text attributes.
        /// </summary>
        internal ExcelFont(Font font)
        {
            // When the font name is mixed across a range, the interop does not return a string.
            // The as cast then yields null.
            Name = font.Name as String;
            // Explicit casts throw if a range has mixed values, because the interop then returns a
            // non-matching object for the property.
            Size = (Double)font.Size;
            Color = new ExcelColor(font.Color, font.ColorIndex);
            Bold = (Boolean)font.Bold;
            Italic = (Boolean)font.Italic;
            OutlineFont = (Boolean)font.OutlineFont;
            Shadow = (Boolean)font.Shadow;
            Strikethrough = (Boolean)font.Strikethrough;
            Subscript = (Boolean)font.Subscript;
            Superscript = (Boolean)font.Superscript;
            Underline = (XlUnderlineStyle)font.Underline;
        }
        #endregion
    }
}
