using Microsoft.Office.Interop.Excel;
using System;
using System.Xml.Serialization;

using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.style
{
    /// <summary>
    /// Specifies text borders of cells in columns and rows.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Every ADF DI workbook in Excel has an instance of this class to internally store text borders of cells.
    /// </para>
    /// <para>
    /// The class has an internal method that applies the stored borders to Excel borders.
    /// </para>
    /// </remarks>
    /// 
    [Serializable]
    public sealed class ExcelBorders
    {
        #region Internal methods
        /// <summary>
        /// Applies the stored borders to the Excel borders.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Users may want to separate rows and columns by inserting borders between them using Excel's *Borders* menu option or
        /// commands. ADF DI preserves the borders, including the border color, line style and line weight.
        /// </para>
        /// <para>
        /// Border line style can take different values. To read more about the possible values of border line style, visit
        /// http://msdn.microsoft.com/en-us/library/microsoft.office.interop.excel.xlinestyle.aspx
        /// </para>
        /// <para>
        /// Border line weight can take different values. To read more about the possible values of border weight, visit
        /// http://msdn.microsoft.com/en-us/library/microsoft.office.interop.excel.xlborderweight.aspx
        /// </para>
        /// </remarks>
        internal void Apply(Borders borders)
        {
            // A null edge means the side had no line style when it was read, so the target border
            // keeps its current setting.
            if (TopEdge != null)
            {
                TopEdge.Apply(GetBorder(borders, ExcelBorderIndex.Top));
            }
            if (LeftEdge != null)
            {
                LeftEdge.Apply(GetBorder(borders, ExcelBorderIndex.Left));
            }
            if (BottomEdge != null)
            {
                BottomEdge.Apply(GetBorder(borders, ExcelBorderIndex.Bottom));
            }
            if (RightEdge != null)
            {
                RightEdge.Apply(GetBorder(borders, ExcelBorderIndex.Right));
            }
            
            if (UpDiagonal != null)
            {
                UpDiagonal.Apply(GetBorder(borders, ExcelBorderIndex.DiagonalUp));
            }
            if (DownDiagonal != null)
            {
                DownDiagonal.Apply(GetBorder(borders, ExcelBorderIndex.DiagonalDown));
            }
        }


        /// <summary>
        /// ExcelBorderIndex is cast straight to XlBordersIndex, so its values must match Excel's
        /// border indices.
        /// </summary>
        internal static Border GetBorder(Borders borders, ExcelBorderIndex index)
        {
            return borders[(XlBordersIndex)index];
        }
        #endregion

        #region Public fields

        /// <summary>
        /// Specifies a top border on the column or row.
        /// </summary>
        public ExcelBorder TopEdge;
        
        public ExcelBorder LeftEdge;

        
        public ExcelBorder BottomEdge;

        
        public ExcelBorder RightEdge;

        
        public ExcelBorder UpDiagonal;


        public ExcelBorder DownDiagonal;
        #endregion

        #region  Private constructors

        private ExcelBorders()
        {

        }
        #endregion

        #region Internal constructors 
        /// <summary>
        ///  Internal constructor for initializing a column or row with a borders.
        /// </summary>
        internal ExcelBorders(Borders borders)
        {
            TopEdge = new ExcelBorder(GetBorder(borders, ExcelBorderIndex.Top));
            // Edges whose line style is none are stored as null. They are then skipped by Apply
            // and left out of the saved form.
            if ((int)TopEdge.LineStyle == ExcelConstants.XlNone)
            {
                TopEdge = null;
            }

            LeftEdge = new ExcelBorder(GetBorder(borders, ExcelBorderIndex.Left));
            if ((int)LeftEdge.LineStyle == ExcelConstants.XlNone)
            {
                LeftEdge = null;
            }

            BottomEdge = new ExcelBorder(GetBorder(borders, ExcelBorderIndex.Bottom));
            if ((int)BottomEdge.LineStyle == ExcelConstants.XlNone)
            {
                BottomEdge = null;
            }

            RightEdge = new ExcelBorder(GetBorder(borders, ExcelBorderIndex.Right));
            if ((int)RightEdge.LineStyle == ExcelConstants.XlNone)
            {
                RightEdge = null;
            }

            UpDiagonal = new ExcelBorder(GetBorder(borders, ExcelBorderIndex.DiagonalUp));
            if ((int)UpDiagonal.LineStyle == ExcelConstants.XlNone)
            {
                UpDiagonal = null;
            }

            DownDiagonal = new ExcelBorder(GetBorder(borders, ExcelBorderIndex.DiagonalDown));
            if ((int)DownDiagonal.LineStyle == ExcelConstants.XlNone)
            {
                DownDiagonal = null;
            }
        }
        #endregion
    }
}
