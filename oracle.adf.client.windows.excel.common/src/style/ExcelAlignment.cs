using Microsoft.Office.Interop.Excel;
using System;
using System.Xml.Serialization;

using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.style
{
    /// <summary>
    /// Specifies the alignment of column or row, alignment of the canvas text in cells, and text orientation of content in columns or rows.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Every ADF DI workbook in Excel has an instance of this class to internally store the alignment of individual columns and rows and the
    /// alignment of content in the cells of columns and rows. Keep in mind this alignment includes left, center, right, and top and bottom alignment. 
    /// Alignment in an Excel workbook is independent of the read direction of content in a column or row, determined by right-to-left and left-to-right
    /// text orientation.
    /// </para>
    /// <para>
    /// This class has an internal method that applies the alignment to an Excel style.
    /// </para>
    /// </remarks>

    [Serializable]
    public sealed class ExcelAlignment
    {
        #region Internal methods
        /// <summary>
        /// Applies the alignment to a style in Excel.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Cell Horizontal Alignment and Cell Vertical Alignment can take different values.
        /// To read more about the possible values of Cell Horizontal Alignment we refer the reader to visit http://msdn.microsoft.com/en-us/library/microsoft.office.interop.excel.xlhalign.aspx
        /// Cell Vertical Alignment profile options would seldom to be changed.  Nevertheless you should be aware that this class allows
        /// customization, that can affect Cell text direction.
        /// To read more about the possible values of Cell Vertical Alignment we refer the reader to visit http://msdn.microsoft.com/en-us/library/microsoft.office.interop.excel.xlvalign.aspx
        /// </para>
        /// </remarks>
        internal void Apply(Style style)
        {
            // This writes to the Excel style in the same order the constructor reads from it.
            style.HorizontalAlignment = Horizontal;
            style.VerticalAlignment = Vertical;
            style.WrapText = WrapText;
            style.ShrinkToFit = ShrinkToFit;
            style.Orientation = Orientation;
        }
        #endregion

        #region Public properties

        public bool ShrinkToFit;


        public bool WrapText;


        /// <summary>
        /// These defaults apply only to an instance built by the XML serializer when the saved data
        /// omits a value.
        /// </summary>
        public XlOrientation Orientation = XlOrientation.xlHorizontal;

        /// <summary>
        /// Gets and sets the horizontal text direction of the alignment in Excel.
        /// </summary>
        /// <remarks>
        /// <para>
        /// <b>Get:</b> returns the horizontal orientation of text in cells in the column or row
        /// </para>
        /// <para>
        /// <b>Set:</b> specifies the horizontal text orientation in cells for the alignment of each
        /// row or column, where they include left, center, or right orientation
        /// </para>
        /// <para>
        /// The orientation can be set to once of the following value:
        /// <list type="list">
        ///   <item>
        ///     <term>General</term>
        ///     <description>the orientation of text in cells is alphabetic for strings; numbers, dates, and logical values align to the right; error values align to the center.</description>
        ///   </item>
        ///   <item>
        ///     <term>Left</term>
        ///     <description>the alignment of text in cells is to the left</description>
        ///   </item>
        ///   <item>
        ///     <term>Center</term>
        ///     <description>the alignment of text in cells is to the center</description>
        ///   </item>
        ///   <item>
        ///     <term>Right</term>
        ///     <description>the alignment of text in cells is to the right</description>
        ///   </item>
        ///   <item>
        ///     <term>Fill</term>
        ///     <description>repeat the content of a cell to fill the width of the cell</description>
        ///   </item>
        ///   <item>
        ///     <term>Justify</term>
        ///     <description>justify text horizontally in cells, which applies only when a cell is between the width of 0.1 and 0.75 inches greater than the width of text in the cell</description>
        ///   </item>
        ///   <item>
        ///     <term>Center Across Selection</term>
        ///     <description>center content across the selected rows</description>
        ///   </item>
        ///   <item>
        ///     <term>Distributed</term>
        ///     <description>justify rows from left to right of the canvas</description>
        ///   </item>
        /// </list>
        /// </para>
        /// <para>
        /// To learn more about horizontal cell text alignment settings we refer the reader to visit http://msdn.microsoft.com/en-us/library/microsoft.office.interop.excel.xlhalign.aspx
        /// </para>
        /// </remarks>
        /// <seealso cref="Horizontal" />
        public XlHAlign Horizontal = XlHAlign.xlHAlignGeneral;

        /// <summary>
        /// Gets and sets the vertical text direction of the alignment in Excel.
        /// </summary>
        /// <remarks>
        /// <para>
        /// <b>Get:</b> returns the vertical orientation of text in cells in the column or row
        /// </para>
        /// <para>
        /// <b>Set:</b> specifies the vertical text orientation in cells for the alignment of each row or column, where
        /// they include top or bottom orientation
        /// </para>
        /// <para>
        /// The orientation can be set to one of the following values:
        /// <list type="list">
        ///   <item>
        ///     <term>Center</term>
        ///     <description>the alignment of text in cells is centered between the bottom and top of the canvas</description>
        ///   </item>
        ///   <item>
        ///     <term>Top</term>
        ///     <description>the alignment of text in cells is at the top of the canvas</description>
        ///   </item>
        ///   <item>
        ///     <term>Bottom</term>
        ///     <description>the alignment of text in cells is at the bottom of the canvas</description>
        ///   </item>
        ///   <item>
        ///     <term>Justify</term>
        ///     <description>justify text vertically</description>
        ///   </item>
        ///   <item>
        ///     <term>Distributed</term>
        ///     <description>justify rows from bottom to top of the canvas</description>
        ///   </item>
        /// </list>
        /// </para>
        /// <para>
        /// To learn more about vertical cell text alignment settings we refer the reader to visit http://msdn.microsoft.com/en-us/library/microsoft.office.interop.excel.xlvalign.aspx
        /// </para>
        /// </remarks>
        /// <seealso cref="Vertical" />
        public XlVAlign Vertical = XlVAlign.xlVAlignBottom;
        #endregion

        #region Private constructors,
        /// <summary>
        /// Default constructor, used for XML serialization.
        /// </summary>
        private ExcelAlignment()
        {

        }
        #endregion

        #region Internal constructors,

        /// <summary>
        /// Internal constructor for initializing an alignment from an existing style instance.
        /// </summary>
        /// <param name="style">the style to read the alignment from</param>
        internal ExcelAlignment(Style style)
        {
            // The interop returns these as object. Assigning them to typed fields relies on the
            // underlying values matching the enums.
            Horizontal = style.HorizontalAlignment;
            Vertical = style.VerticalAlignment;
            WrapText = style.WrapText;
            ShrinkToFit = style.ShrinkToFit;
            Orientation = style.Orientation;
        }
        #endregion
    }
}
