using System;
using System.Drawing;

using Excel = Microsoft.Office.Interop.Excel;
using Resources = oracle.adf.client.windows.excel.common.res.ExcelCommonResources;
using ExcelULib = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using Logger = oracle.adf.client.windows.common.logging.Logger;

namespace oracle.adf.client.windows.excel.common
{

	/// <summary>
	/// The Whole Excel styling in ADF Desktop Integration for Excel started from the classes this class
	/// inspired by following documents from Microsoft Excel 2007 XML documents.
	/// <a href="http://msdn2.microsoft.com/en-us/library/aa338306.aspx">Changes provide by Excel 2007</a>
	/// </summary>
	public static class StyleManager
	{
		#region - Style Name

		// Style name which is used for Cell label
		internal const String AdfdiCellLabelStyle = "_ADFDI_LabelStyle";

		// Style name which is used for Cell output text
		internal const String AdfdiCellOutputTextStyle = "_ADFDI_OutputTextStyle";

		// Style name which is used for Cell input Text
		internal const String AdfdiCellInputTextStyle = "_ADFDI_InputTextStyle";

		// Style name which is used for Table heading cells
		internal const String AdfdiTableHeaderStyle = "_ADFDI_HeaderStyle";

		// Style name which is used for table header triangle to denote language direction LTR/RTL
		public const String AdfdiTableTriangleHeaderStyle = "_ADFDI_TriangleHeaderStyle";

		// Style name which is used for Read-Only Table data
		internal const String AdfdiROTableDataStyle = "_ADFDI_ReadOnlyTableStyle";

		// Style name which is used for Table data cells
		internal const String AdfdiTableCellStyle = "_ADFDI_TableCellStyle";

		// Style name which is used for updated table data cells
		public const String AdfdiTableChangedColumnStyle = "_ADFDI_TableChangedColumnStyle";

		// Style name which is used for Table data cell flag column
		public const String AdfdiTableFlagColumnStyle = "_ADFDI_TableFlagColumnStyle";

		// Style which is used for Table data cells when they are double clicked
		public const String AdfdiTableDoubleClickCellStyle = "_ADFDI_TableDoubleClickCellStyle";

		// Style name which is used for Read-only Table data cell
		internal const String AdfdiTableCellROStyle = "_ADFDI_TableCellROStyle";

		// Style name which is used for Form top
		internal const String AdfdiFormTopStyle = "_ADFDI_FormTopStyle";

		// Style name which is used for Form bottom
		internal const String AdfdiFormBottomStyle = "_ADFDI_FormBottomStyle";

		// Style name which is used for Form Cell which is double clicked
		internal const String AdfdiFormDoubleClickCellStyle = "_ADFDI_FormDoubleClickCellStyle";

		// Predefined style names for DI excel
		private static readonly String[] StyleNames = {
			StyleManager.AdfdiCellLabelStyle,
			StyleManager.AdfdiCellOutputTextStyle,
			StyleManager.AdfdiCellInputTextStyle,
			StyleManager.AdfdiTableHeaderStyle,
			StyleManager.AdfdiTableTriangleHeaderStyle,
			StyleManager.AdfdiROTableDataStyle,
			StyleManager.AdfdiTableCellStyle,
			StyleManager.AdfdiTableCellROStyle,
			StyleManager.AdfdiTableDoubleClickCellStyle,
			StyleManager.AdfdiTableChangedColumnStyle,
			StyleManager.AdfdiTableFlagColumnStyle,
			StyleManager.AdfdiFormTopStyle,
			StyleManager.AdfdiFormBottomStyle,
			StyleManager.AdfdiFormDoubleClickCellStyle
		};

		private const String AdfdiDefaultFontName = "Tahoma";
		private const int AdfdiDefaultFontSize = 10;

		// Predefined Colors Excel uses Hex BGR format to define colors
		private static readonly int FormFillColor = GetExcelColorValue(235, 239, 245);
		private static readonly int TableGridLineColor = GetExcelColorValue(167, 169, 174);
		private static readonly int DataFontColor = GetExcelColorValue(51, 51, 51);
		private static readonly int WhiteColor = GetExcelColorValue(255, 255, 255);
		private static readonly int GradientDarkColor = GetExcelColorValue(232, 235, 240);
		private static readonly int TriangleColor = GetExcelColorValue(77, 175, 255);
		private static readonly int LightestGrayColor = GetExcelColorValue(242, 242, 242);
		private static readonly int HalfBlackColor = GetExcelColorValue(128, 128, 128);

		// Enum to determine Cell Borders this is based on XlBordersIndex Excel Enum
		private enum ExcelBorderIndex
		{
			/// <summary>
			/// These numbers are cast directly to XlBordersIndex in GetBorder; changing them
			/// changes which border is set.
			/// </summary>
			Left = 1, Right = 2, Top = 3, Bottom = 4, DiagonalDown = 5, DiagonalUp = 6
		};

		// Enum to determine direction of Gradient fill this is based on Excel interior Gradient Degree
		private enum GradientOrientation
		{
			/// <summary>
			/// Each value is used directly as LinearGradient.Degree.
			/// </summary>
			LeftToRight = 0, TopToBottom = 90, RightToLeft = 180, BottonToTop = 270
		};

		#endregion

		/// <summary>
		/// Method to Create Styles for Excel ADF Workbook/XML List Objects
		/// </summary>
		/// <param name="workbook">Excel Workbook objects</param>
		public static void InitializeDefaultStyles(Excel.Workbook workbook)
		{
			// Only styles missing from the workbook are created; a style already present under one
			// of these names is left exactly as it is, even if its settings differ from the
			// defaults below.
			foreach (string styleName in StyleNames)
			{
				Excel.Style style = ExcelULib.FindStyle(workbook, styleName);
				if (style == null)
				{
					// A name with no case in CreateDefaultStyle throws after Styles.Add has
					// already run, so that style stays in the workbook half-configured, and the
					// names after it in the list are not created.
					CreateDefaultStyle(workbook, styleName);
				}
			}
		}

		/// <summary>
		/// Method to create Excel Styles.
		/// </summary>
		private static void CreateDefaultStyle(Excel.Workbook workbook, String styleName)
		{
			Logger.CommonLogger.LogInfo(Resources.StylesAddDefault, styleName);

			// Add Excel Style
			Excel.Style style = workbook.Styles.Add(styleName, Type.Missing);

			// These are true by default. We say to Excel do not change when attributes change.
			style.IncludeAlignment = true;            
			// Word wrap is on for every style unless a Config method turns it off, as the form top
			// and triangle header styles do.
			style.WrapText = true;
			style.IncludeFont = true;

			// Configure default font
			Excel.Font font = style.Font;
			font.Name = AdfdiDefaultFontName;
			font.Size = AdfdiDefaultFontSize;
			// With the number format left out of the style, applying it keeps the cell's own
			// number format.
			style.IncludeNumber = false;

			// Patterns should be set to true
			style.IncludePatterns = true;
			style.IncludeBorder = true;

			// Default configuration by Excel is to lock cells.
			style.IncludeProtection = true;
			// Every style starts locked; only the input text and table cell styles unlock, so
			// their cells stay editable on a protected sheet.
			style.Locked = true;

			// Configure Style according to each style
			switch (styleName)
			{
				case AdfdiCellLabelStyle:
					ConfigCellLabelStyle(style);
					break;
				case AdfdiCellInputTextStyle:
					ConfigCellInputTextStyle(style);
					break;
				case AdfdiTableHeaderStyle:
					ConfigTableHeaderStyle(style);
					break;
				case AdfdiTableTriangleHeaderStyle:
					ConfigTableTriangleHeaderStyle(style);
					break;
				case AdfdiTableCellStyle:
					ConfigTableCellStyle(style);
					break;
				case AdfdiTableChangedColumnStyle:
					ConfigTableChangedColumnStyle(style);
					break;
				case AdfdiTableFlagColumnStyle:
					ConfigTableFlagColumnStyle(style);
					break;
				case AdfdiTableCellROStyle:
					ConfigTableCellROStyle(style);
					break;
				case AdfdiCellOutputTextStyle:
					ConfigCellOutputTextStyle(style);
					break;
				case AdfdiROTableDataStyle:
					ConfigROTableDataStyle(style);
					break;
				case AdfdiTableDoubleClickCellStyle:
					ConfigTableDoubleClickCellStyle(style);
					break;
				case AdfdiFormDoubleClickCellStyle:
					ConfigFormDoubleClickCellStyle(style);
					break;
				case AdfdiFormTopStyle:
					ConfigFormTopStyle(style);
					break;
				case AdfdiFormBottomStyle:
					ConfigFormBottomStyle(style);
					break;
				default:
					// Reaching here means a name in StyleNames has no case above; the two lists
					// must be kept in step.
					throw new ArgumentException(styleName);      // Error: Find and Edit Styles above to match and implement the missing style
			}
		}

		/// <summary>
		/// Method to configure UI label style. We are using default style for Label.
		/// </summary>
		/// <param name="style"></param>
		private static void ConfigCellLabelStyle(Excel.Style style)
		{
			style.Font.Color = GetExcelColorValue(83, 71, 65);
			style.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
			style.IndentLevel = 1;
			style.Interior.Color = FormFillColor;
		}

		/// <summary>
		/// Method to configure Cell input text style
		/// </summary>
		private static void ConfigCellInputTextStyle(Excel.Style style)
		{
			style.Font.Color = DataFontColor;
			// The left and top edges are darker than the right and bottom ones (224, 227, 232).
			SetBorder(style, ExcelBorderIndex.Left, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, GetExcelColorValue(174, 180, 189));
			SetBorder(style, ExcelBorderIndex.Top, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, GetExcelColorValue(174, 180, 189));
			SetBorder(style, ExcelBorderIndex.Right, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, GetExcelColorValue(224, 227, 232));
			SetBorder(style, ExcelBorderIndex.Bottom, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, GetExcelColorValue(224, 227, 232));
			// The fill runs from a light gray at the top to white at the bottom.
			SetLinearGradientFill(style, GradientOrientation.TopToBottom, GetExcelColorValue(240, 242, 242), WhiteColor);
			style.Locked = false;
		}

		/// <summary>
		/// Method to configure Cell output text style
		/// </summary>
		private static void ConfigCellOutputTextStyle(Excel.Style style)
		{
			style.Font.Color = DataFontColor;
			style.Interior.Color = FormFillColor;
		}

		/// <summary>
		/// Method to configure Form Top style
		/// </summary>
		private static void ConfigFormTopStyle(Excel.Style style)
		{
			style.Font.Color = GetExcelColorValue(0, 61, 91);
			style.Font.Bold = true;
			style.IndentLevel = 1;
			style.WrapText = false;
			// White at the top blends into the form fill color, which the form bottom style then
			// continues from.
			SetLinearGradientFill(style, GradientOrientation.TopToBottom, StyleManager.WhiteColor, StyleManager.FormFillColor);
			SetBorder(style, ExcelBorderIndex.Top, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, StyleManager.HalfBlackColor);
		}

		/// <summary>
		/// Method to configure Form bottom style
		/// </summary>
		private static void ConfigFormBottomStyle(Excel.Style style)
		{
			SetLinearGradientFill(style, GradientOrientation.TopToBottom, StyleManager.FormFillColor, GetExcelColorValue(201, 210, 224));
			SetBorder(style, ExcelBorderIndex.Bottom, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, StyleManager.HalfBlackColor);
		}

		/// <summary>
		/// Method to configure Ctrl+Double click Form style
		/// </summary>
		private static void ConfigFormDoubleClickCellStyle(Excel.Style style)
		{
			style.Font.Color = DataFontColor;
			style.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
			style.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
			SetLinearGradientFill(style, GradientOrientation.TopToBottom, WhiteColor, GetExcelColorValue(178, 193, 220));
			SetBorder(style, ExcelBorderIndex.Top, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, GetExcelColorValue(230, 232, 236));
			SetBorder(style, ExcelBorderIndex.Left, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, GetExcelColorValue(230, 232, 236));
			SetBorder(style, ExcelBorderIndex.Bottom, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, GetExcelColorValue(134, 148, 161));
			SetBorder(style, ExcelBorderIndex.Right, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, GetExcelColorValue(134, 148, 161));
		}

		/// <summary>
		/// Method to configure Table header style
		/// </summary>
		private static void ConfigTableHeaderStyle(Excel.Style style)
		{
			style.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
			SetLinearGradientFill(style, GradientOrientation.TopToBottom, GradientDarkColor, WhiteColor);
			SetBoxBorders(style, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, TableGridLineColor);
		}

		/// <summary>
		/// Method to configure Table header triangle style
		/// </summary>
		private static void ConfigTableTriangleHeaderStyle(Excel.Style style)
		{
			// The header settings are applied first so the lines below can override them; WrapText
			// comes from the base default of true.
			ConfigTableHeaderStyle(style);
			style.WrapText = false;
			style.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
			style.Font.Color = TriangleColor;
		}

		/// <summary>
		/// Method to configure Table style
		/// </summary>
		private static void ConfigTableCellStyle(Excel.Style style)
		{
			style.Font.Color = DataFontColor;
			SetBoxBorders(style, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, TableGridLineColor);
			style.Locked = false;
		}

		/// <summary>
		/// Method to configure Table Flag column style
		/// </summary>
		private static void ConfigTableFlagColumnStyle(Excel.Style style)
		{
			// Builds on the table cell style, so the flag column is unlocked and has grid borders
			// too.
			ConfigTableCellStyle(style);
			style.Font.Color = TriangleColor;
			style.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
			style.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
		}

		/// <summary>
		/// Method to configure Table column change style
		/// </summary>
		private static void ConfigTableChangedColumnStyle(Excel.Style style)
		{
			// Inherits the flag column settings (unlocked, grid borders, centered, triangle color)
			// and adds a left-to-right fill.
			ConfigTableFlagColumnStyle(style);
			SetLinearGradientFill(style, GradientOrientation.LeftToRight, GradientDarkColor, WhiteColor);
		}

		/// <summary>
		/// Method to configure Table read only cell style
		/// </summary>
		private static void ConfigTableCellROStyle(Excel.Style style)
		{
			ConfigTableCellStyle(style);
			// Must come after ConfigTableCellStyle, which unlocks the cell.
			style.Locked = true;
			style.Interior.Color = FormFillColor;
		}

		/// <summary>
		/// Method to configure Read only table data style
		/// </summary>
		private static void ConfigROTableDataStyle(Excel.Style style)
		{		
			style.Font.Color = DataFontColor;
			SetBoxBorders(style, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, StyleManager.LightestGrayColor);
		}

		/// <summary>
		/// Method to configure ctrl+double click style
		/// </summary>
		private static void ConfigTableDoubleClickCellStyle(Excel.Style style)
		{
			style.Font.Color = DataFontColor;
			style.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
			style.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
			SetLinearGradientFill(style, GradientOrientation.TopToBottom, WhiteColor, GetExcelColorValue(178, 193, 220));
            // Top and bottom use a thick double line; left and right stay thin and continuous.
            SetBorder(style, ExcelBorderIndex.Top, Excel.XlLineStyle.xlDouble, Excel.XlBorderWeight.xlThick, GetExcelColorValue(230, 232, 236));
            SetBorder(style, ExcelBorderIndex.Bottom, Excel.XlLineStyle.xlDouble, Excel.XlBorderWeight.xlThick, GetExcelColorValue(134, 148, 161));
			SetBorder(style, ExcelBorderIndex.Left, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, GetExcelColorValue(230, 232, 236));
			SetBorder(style, ExcelBorderIndex.Right, Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, GetExcelColorValue(134, 148, 161));
		}

		/// <summary>
		/// Method to configure Border of a table. This method insures all 4 sides are configured properly
		/// </summary>
		private static void SetBoxBorders(Excel.Style style, Excel.XlLineStyle lineStyle, Excel.XlBorderWeight weight, int color)
		{
			SetBorder(style, ExcelBorderIndex.Top, lineStyle, weight, color);
			SetBorder(style, ExcelBorderIndex.Bottom, lineStyle, weight, color);
			SetBorder(style, ExcelBorderIndex.Left, lineStyle, weight, color);
			SetBorder(style, ExcelBorderIndex.Right, lineStyle, weight, color);
		}

		/// <summary>
		/// Method to configure each border individually.
		/// </summary>
		private static void SetBorder(Excel.Style style, ExcelBorderIndex index, Excel.XlLineStyle lineStyle, 
			Excel.XlBorderWeight weight, int color) 
		{
			// Get border
			Excel.Border border = GetBorder(style.Borders, index);

			// Configure border
			border.LineStyle = lineStyle;
			border.Weight = weight;
			border.Color = color;
		}        

		/// <summary>
		/// Method to configure gradient fill. This specific method is for Linear Gradient fill.
		/// </summary>
		private static void SetLinearGradientFill(Excel.Style style, int degrees, int color1, int color2) 
		{
			// Configure gradient
			Excel.Interior interior = style.Interior;
			// The pattern must be a linear gradient before reading Gradient, so that the object it
			// returns can be cast to LinearGradient.
			interior.Pattern = Excel.XlPattern.xlPatternLinearGradient;

			Excel.LinearGradient gradient = (Excel.LinearGradient)interior.Gradient;
			gradient.Degree = degrees;

			// Add color stops to the gradient
			gradient.ColorStops.Clear();
			Excel.ColorStop stop = gradient.ColorStops.Add(0);
			stop.Color = color1;
			stop = gradient.ColorStops.Add(1);
			stop.Color = color2;
		}

		/// <summary>
		/// Method to configure gradient fill. This specific method is for Linear Gradient fill.
		/// </summary>
		private static void SetLinearGradientFill(Excel.Style style, GradientOrientation degrees, int color1, int color2)
		{
			// The enum values are the gradient angles in degrees, e.g. TopToBottom is 90.
			SetLinearGradientFill(style, (int)degrees, color1, color2);
		}

		/// <summary>
		/// Needed to convert RGB to a valid number for the Excel Interop. 
		/// Excel uses BGR instead of RGB for color mapping. 
		/// So this method is to convert any number to that format
		/// </summary>
		internal static int GetExcelColorValue(int red, int green, int blue)
		{
			// Red and blue swap places so red ends up in the low byte. Example: (77, 175, 255)
			// gives FromArgb(255, 175, 77), and ToArgb returns 0xFFFFAF4D, with red 0x4D in the
			// low byte. The alpha byte is always 0xFF, so the result is always negative.
			return (Color.FromArgb(blue, green, red)).ToArgb();
		}
		
		/// <summary>
		/// Return a border
		/// </summary>
		private static Excel.Border GetBorder(Excel.Borders borders, ExcelBorderIndex index)
		{
			// The enum number is passed straight to the Borders indexer, so ExcelBorderIndex
			// values must not be renumbered.
			return borders[(Excel.XlBordersIndex)index];
		}

		/// <summary>
		/// Convenient method to return a border for Excel Style
		/// </summary>
		private static Excel.Border GetBorder(Excel.Style style, ExcelBorderIndex index)
		{
			return GetBorder(style.Borders, index);
		}

	}

}
