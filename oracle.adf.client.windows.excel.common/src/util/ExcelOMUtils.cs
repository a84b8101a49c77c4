using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using oracle.adf.client.windows;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.datamanager;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.util
{
	/// <summary>
	/// Utility class.
	/// Insulation from the Excel OM.
	/// </summary>
	public static class ExcelOMUtils
	{
		private const double CompactMemoryDuration = 5.01;
		private const int ComException_ErrCode_DISP_E_BADINDEX = -2147352565;
		/// <summary>
		/// Error code Excel returns when asked to delete the last remaining sheet of a workbook.
		/// </summary>
		private const int ComException_ErrCode_CANNOT_DELETE_LAST_WORKSHEET = -2146827284;
		public const string ExcelRangeSeparator = ":";
		/// <summary>
		/// Longest text Excel keeps in one cell; SplitString keeps each chunk and its quote prefix
		/// under it.
		/// </summary>
		public const int MaxCellValueSize = 32767;
		private const char FormulaEquals = '=';
		private const char FormulaSingleQuote = '\'';
		private const char SheetDelimiter = '!';
		private const char WorkbookBeginQuote = '\'';
		private const char WorkbookEndQuote = '\'';
		private const char WorkbookBegin = '[';
		private const char WorkbookEnd = ']';
		private const string FormulaMissing = "#REF!";
		/// <summary>
		/// Longest worksheet name Excel allows; LegalSheetName truncates to it.
		/// </summary>
		private const int MaxWorksheetNameLength = 31;

		/// <summary>
		/// Gets a value indicating whether the currentWorkbook is in edit mode.
		/// </summary>
		/// <value>
		///     <c>true</c> if in edit mode; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>
		/// Determination of edit mode.
		/// The Excel IsInitialized property is false in edit mode.
		/// When creating a new workbook from template, the property is also false. Therefore, the determination is made as follows:
		/// Goto Menu File
		///     If New is enabled: not in edit mode
		///     Otherwise: in edit mode
		/// Menus could be customized, so we need to do better: find the New button and see if it is enabled.
		/// </remarks>
		public static bool IsInEditMode
		{
			get
			{
				// With no current workbook the method reports false rather than checking the
				// menus.
				if (WorkbookContext.Workbook == null)
				{
					Logger.CommonLogger.LogVerbose("did not locate currentWorkbook");
					return false;
				}

				//find menu, probably: "Worksheet Menu Bar"
				CommandBar cmdBar = ClientContext.Application.CommandBars["Worksheet Menu Bar"];
				if (cmdBar == null)
				{
					Logger.CommonLogger.LogVerbose("did not locate cmdBar");
					return false;
				}

				//find File->New menu item
				CommandBarControl fileNewMenu = cmdBar.FindControl(MsoControlType.msoControlButton, 18, Type.Missing, Type.Missing, true);
				if (fileNewMenu == null)
				{
					Logger.CommonLogger.LogVerbose("did not locate fileNewMenu");
					return false;
				}

				//when enabled, not inEditMode
				return !(fileNewMenu.Enabled);
			}
		}

		/// <summary>
		/// Displays a message box indicating the command is not allowed in edit mode and returns true if in edit mode.
		/// </summary>
		/// <param name="cmd">The name of the command, for example: Commit.</param>
		/// <returns>True if currentWorkbook is in edit mode.</returns>
		/// <remarks>
		/// Edit mode means that changes have been made that have not been committed.
		/// </remarks>
		public static bool DisallowCommandIfEditMode(string cmd)
		{
			if (ExcelOMUtils.IsInEditMode)
			{
				string fmt = ExcelCommonErrors.WarningCommandInEditMode.Text;
				string msg = StringHelper.SafeFormat(fmt, cmd);
				MsgUtils.ReportWarning(msg);
				// The warning is shown before returning true, so callers only need to stop the
				// command.
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the Visual Studio tools worksheet.
		/// </summary>
		/// <param name="nativeWorksheet">The native worksheet.</param>
		/// <returns>Vsto worksheet</returns>
		public static Microsoft.Office.Tools.Excel.Worksheet GetVstoWorksheet(Microsoft.Office.Interop.Excel.Worksheet nativeWorksheet)
		{
			// The code name is read first so that the VBA project is touched before the VSTO
			// wrapper is built, when the sheet has no code name yet.
			ExcelOMUtils.GetWorksheetCodename(nativeWorksheet);

			//note: GetVstoObject doesn't work properly in design mode
			return Microsoft.Office.Tools.Excel.Extensions.WorksheetExtensions.GetVstoObject(nativeWorksheet);
		}

		/// <summary>
		/// Finds the specified sheet, creates a new hidden worksheet if not found.
		/// </summary>
		/// <param name="workbook">The workbook.</param>
		/// <param name="sheetName">Name of the sheet.</param>
		/// <param name="reallyHidden">if set to <c>true</c> [really hidden].</param>
		/// <returns>new worksheet</returns>
		public static Microsoft.Office.Interop.Excel.Worksheet CreateHiddenWorksheet(Microsoft.Office.Interop.Excel.Workbook workbook, string sheetName, bool reallyHidden)
		{
			XlSheetVisibility visibility = (reallyHidden ? XlSheetVisibility.xlSheetVeryHidden : XlSheetVisibility.xlSheetHidden);
			return CreateWorksheet(workbook, sheetName, visibility);
		}

		/// <summary>
		/// Creates a new worksheet in the specified workbook.
		/// </summary>
		/// <param name="workbook">The workbook.</param>
		/// <param name="sheetName">Name of the sheet.</param>
		/// <param name="visibility">The visibility of the new sheet.</param>
		/// <returns>new worksheet. null if the string names a sheet that already exists within the workbook</returns>
		/// <remarks>
		/// Error handling: if worksheet already exists with the name, nulls will be returned.
		/// If active sheet was not successfully restored, it is silently ignored.
		/// </remarks>
		public static Microsoft.Office.Interop.Excel.Worksheet CreateWorksheet(Microsoft.Office.Interop.Excel.Workbook workbook, string sheetName, XlSheetVisibility visibility)
		{
			if (workbook == null)
			{
				throw new System.ArgumentNullException("workbook");
			}
			if (sheetName == null)
			{
				throw new System.ArgumentNullException("sheetName");
			}
			
			Microsoft.Office.Interop.Excel.Worksheet sheet = null;

			try
			{
				//get current worksheet so it can be restored if no exception is thrown in editing it
				_Worksheet currentSheet = workbook.ActiveSheet as _Worksheet;

				//sheets may not be in sequential sorted order
				//use Count to determine the sheet to use for positioning in the collection
				object after;
				Sheets sheets = workbook.Worksheets;
				int lastIdx = sheets.Count;
				// Adding after the last sheet puts the new sheet at the end. With no worksheets
				// the position is left missing and Excel picks it.
				if (lastIdx > 0)
				{
					//after the last one, if any
					after = sheets[lastIdx] as Microsoft.Office.Interop.Excel.Worksheet;
				}
				else
				{
					//becomes first in the collection
					after = System.Type.Missing;
				}
				sheet =  sheets.Add(System.Type.Missing, after, 1, XlSheetType.xlWorksheet) as Microsoft.Office.Interop.Excel.Worksheet;
				// Setting the name can fail, for example when it is a duplicate or holds illegal
				// characters; the catch then returns null, but the added sheet stays in the
				// workbook with a default name.
				sheet.Name = sheetName;
				// Visibility is set after the name, so a failed rename leaves the new sheet
				// visible.
				sheet.Visible = visibility;
						
				// Adding a sheet makes it active, so the sheet that was active before is activated
				// again to keep the user's view where it was.
				if (currentSheet != null) { currentSheet.Activate(); }
			}
			catch
			{
				// Any failure, not only a duplicate name, gives null, so callers must check the
				// result.
				sheet = null;
				Logger.CommonLogger.LogVerbose(@"Failed to create requested worksheet: " + sheetName);
			}

			return sheet;
		}

		/// <summary>
		/// Verifies that the specified worksheet's version is what's expected.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		/// <param name="expectedVersion">The expected version.</param>
		/// <param name="versionNumberCellAddr">Address of the version number cell.</param>
		/// <param name="throwOnMismatch">If true, throws exception on mismatch.</param>
		/// <exception cref="oracle.adf.client.windows.excel.common.res.ExcelCommonErrors.WorksheetVersionMismatchException">worksheet is not the current version</exception>
		/// <returns>True if have a match; otherwise, false</returns>
		public static bool CheckAndSetWorksheetVersion(Microsoft.Office.Interop.Excel.Worksheet worksheet, string expectedVersion, string versionNumberCellAddr, bool throwOnMismatch)
		{
			bool isMatching = CheckAndSetWorksheetVersion(worksheet, expectedVersion, versionNumberCellAddr);
			if (isMatching == false)
			{
				if (throwOnMismatch)
				{
					//this is relatively rare situation of the worksheet being there but the user has opened a source file
					//with the template changed during the Visual Studio creation process
					string curVersion = GetWorksheetVersion(worksheet, versionNumberCellAddr);
					throw new oracle.adf.client.windows.excel.common.res.ExcelCommonErrors.WorksheetVersionMismatchException(worksheet.Name, curVersion, expectedVersion);
				}
			}

			return isMatching;
		}

		/// <summary>
		/// Checks the worksheet version.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		/// <param name="expectedVersion">The expected version.</param>
		/// <param name="versionNumberCellAddr">Address of the version number cell.</param>
		/// <returns>True if have a match; otherwise, false</returns>
		public static bool CheckAndSetWorksheetVersion(Microsoft.Office.Interop.Excel.Worksheet worksheet, string expectedVersion, string versionNumberCellAddr)
		{
			//start with 1 so that if never been set, the mismatch yields standard error
			string curVersion = GetWorksheetVersion(worksheet, versionNumberCellAddr, "1");
			// Versions are compared as exact, case-sensitive strings, so "1" and "1.0" do not
			// match.
			if (curVersion.Equals(expectedVersion))
			{
				//no error, do not change it: the template might have changed but if we matched this numbered version we are cool to go with it.
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Checks the work sheet version and if incorrect, clears the sheet and resets the version in the version cell addr.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		/// <param name="expectedVersion">The expected version.</param>
		/// <param name="versionCellAddr">The version cell addr.</param>
		public static void CheckWorkSheetVersionAndClear(Microsoft.Office.Interop.Excel.Worksheet worksheet, string expectedVersion, string versionCellAddr)
		{
			//start with 1 so that if never been set, the mismatch yields standard error
			string curVersion = GetWorksheetVersion(worksheet, versionCellAddr, "1");
			// A mismatch clears the sheet before the new version is written, so the version cell
			// is set again after the clear.
			if (!expectedVersion.Equals(curVersion))
			{
				ClearWorksheet(worksheet);
				SetWorksheetVersion(worksheet, expectedVersion, versionCellAddr);
			}
		}

		/// <summary>
		/// Clears the values and formats from the specified worksheet.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		public static void ClearWorksheet(Microsoft.Office.Interop.Excel.Worksheet worksheet)
		{
			Microsoft.Office.Interop.Excel.Range usedRangeBefore = worksheet.UsedRange;
			int rngSize = usedRangeBefore.Count;

			//when there is a blank spreadsheet, rngSize returns 1 and its Row is 1.
			if (rngSize > 1 || usedRangeBefore.Row > 1)
			{
				// Clear removes formats as well as values, across every cell of the sheet.
				worksheet.Cells.Clear();
			}
		}

		/// <summary>
		/// Gets a worksheet formatted-version, setting the version if missing or 0.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		/// <param name="versionNumberCellAddr">Address of the version number cell.</param>
		/// <param name="defaultVer">Default version if none has been set, typically 1.</param>
		/// <returns>worksheet format version</returns>
		public static string GetWorksheetVersion(Microsoft.Office.Interop.Excel.Worksheet worksheet, string versionNumberCellAddr, string defaultVer)
		{
			string retVal = GetWorksheetVersion(worksheet, versionNumberCellAddr);
			// Empty and "0" both count as unset and are replaced by defaultVer, which is then
			// written to the cell.
			if (string.IsNullOrEmpty(retVal) || retVal.Equals("0"))
			{
				retVal = defaultVer;
				SetWorksheetVersion(worksheet, retVal, versionNumberCellAddr);
			}
			return retVal;

		}

		/// <summary>
		/// Gets the version of the worksheet.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		/// <param name="versionNumberCellAddr">Address of the version number cell.</param>
		/// <returns>worksheet schema version or empty string if is not set</returns>
		public static string GetWorksheetVersion(Microsoft.Office.Interop.Excel.Worksheet worksheet, string versionNumberCellAddr)
		{
			if (worksheet == null)
			{
				throw new System.ArgumentNullException("worksheet");
			}

			Microsoft.Office.Interop.Excel.Range range = worksheet.get_Range(versionNumberCellAddr, Type.Missing);
			if (range == null)
			{
				return String.Empty;
			}
			object v = range.Value2;
			if (v == null)
			{
				return string.Empty;
			}
			else
			{
				// Value2 returns numbers as double, so a version entered as the number 1 reads
				// back as "1", while 1.5 reads back in the current culture's format.
				return (v.ToString());
			}
		}

		/// <summary>
		/// Sets the version of the worksheet.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		/// <param name="version">The version.</param>
		/// <param name="versionNumberCellAddr">Address of the version number cell.</param>
		public static void SetWorksheetVersion(Microsoft.Office.Interop.Excel.Worksheet worksheet, string version, string versionNumberCellAddr)
		{
			if (worksheet == null)
			{
				throw new System.ArgumentNullException("worksheet");
			}

			Microsoft.Office.Interop.Excel.Range range = worksheet.get_Range(versionNumberCellAddr, Type.Missing);
			if (range != null)
			{
				// A null version is written as an empty string, which GetWorksheetVersion then
				// treats as unset.
				string s = (version == null ? string.Empty : version);
				range.Value2 = s;
				Logger.CommonLogger.LogVerbose(worksheet.Name + " " + versionNumberCellAddr + " " + s);
			}
			else
			{
				Logger.CommonLogger.LogVerbose(worksheet.Name + " " + versionNumberCellAddr + " is null");
			}
		}

		/// <summary>
		/// Deletes a worksheet.
		/// </summary>
		/// <param name="sheet">The sheet.</param>
		/// <returns>True if successful.</returns>
		public static bool DeleteWorksheet(Microsoft.Office.Interop.Excel.Worksheet sheet)
		{
			if (sheet == null)
			{
				throw new ArgumentNullException("sheet");
			}

			// The workbook is taken from the sheet's Parent; a null result raises
			// ArgumentNullException with the name "workbook".
			Workbook workbook = sheet.Parent as Workbook;
			if (workbook == null)
			{
				throw new System.ArgumentNullException("workbook");
			}

			return DeleteWorksheet(workbook, sheet);
		}

		/// <summary>
		/// Deletes the worksheet from the specified workbook.
		/// </summary>
		/// <param name="workbook">The workbook.</param>
		/// <param name="sheet">The sheet.</param>
		/// <returns>True if was deleted; otherwise, false.</returns>
		public static bool DeleteWorksheet(Microsoft.Office.Interop.Excel.Workbook workbook, Microsoft.Office.Interop.Excel.Worksheet sheet)
		{
			if (workbook == null)
			{
				throw new ArgumentNullException("workbook");
			}

			if (sheet == null)
			{
				throw new ArgumentNullException("sheet");
			}

			bool result = false;
			bool bReset = false;

			//Scenario: creating dummy XLS for any missing hidden query file(s)
			//where an Add to the workbook had been done.
			//here is the error that could not be ignored in the save: 
			//Saving file with sheets added fails with ArgumentException from Microsoft Excel 2003: 
			//	Unable to cast COM object of type 'System.__ComObject' to interface type 
			//	'Microsoft.Office.Interop.Excel._Worksheet'
			//so an error handler is added around the display alerts change.
			bool bDisplayAlertsHold = workbook.Application.DisplayAlerts;
			try
			{
				// With alerts turned off, Delete runs without Excel's confirmation prompt.
				workbook.Application.DisplayAlerts = false;
				bReset = true;
			}
			catch (COMException comEx)
			{
				Logger.CommonLogger.LogWarning(comEx,
					oracle.adf.client.windows.excel.common.res.ExcelCommonErrors.WarningWorkbookDisplayAlerts.Message);
			}

			try
			{
				// A very hidden sheet is first made plainly hidden before it is deleted.
				if (sheet.Visible == XlSheetVisibility.xlSheetVeryHidden)
				{
					sheet.Visible = XlSheetVisibility.xlSheetHidden;
				}
				sheet.Delete();
				result = true;
			}
			catch (COMException comEx)
			{
				//Last worksheet error may happen if optimized put sheets into single sheet
				if (comEx.ErrorCode == ComException_ErrCode_CANNOT_DELETE_LAST_WORKSHEET)
				{
					Logger.CommonLogger.LogVerbose(@"Deletion of last worksheet failed: " + sheet.Name);
				}

				Logger.CommonLogger.LogWarning(comEx,
					oracle.adf.client.windows.excel.common.res.ExcelCommonErrors.WarningWorksheetDelete.Message);
			}
			finally
			{
				if (bReset)
				{
					try
					{
						workbook.Application.DisplayAlerts = bDisplayAlertsHold;
					}
					catch (COMException comEx)
					{
						Logger.CommonLogger.LogWarning(comEx, "unable to restore display alerts");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Deletes the entire row containing the cell.
		/// </summary>
		/// <param name="cell">The cell in the row to delete.</param>
		public static void DeleteCellRow(Microsoft.Office.Interop.Excel.Range cell)
		{
			Microsoft.Office.Interop.Excel.Range entireRow = cell.Worksheet.Rows.get_Item(cell.Row, System.Type.Missing) as Microsoft.Office.Interop.Excel.Range;
			if (entireRow != null)
			{
				entireRow.Delete(XlDeleteShiftDirection.xlShiftUp);
			}
		}

		/// <summary>
		/// Finds the or create hidden worksheet.
		/// </summary>
		/// <param name="workbook">The workbook.</param>
		/// <param name="sheetName">Name of the sheet.</param>
		/// <param name="reallyHidden">if set to <c>true</c> [really hidden].</param>
		/// <returns></returns>
		public static Microsoft.Office.Interop.Excel.Worksheet FindOrCreateHiddenWorksheet(Microsoft.Office.Interop.Excel.Workbook workbook, string sheetName, bool reallyHidden)
		{
			Microsoft.Office.Interop.Excel.Worksheet sheet = ExcelOMUtils.FindWorksheet(workbook, sheetName);
			if (sheet == null)
			{
				sheet = CreateHiddenWorksheet(workbook, sheetName, reallyHidden);
			}
			return sheet;
		}

		/// <summary>
		/// Look up the specified sheet name.
		/// </summary>
		/// <param name="workbook">The workbook.</param>
		/// <param name="sheetName">Name of the sheet.</param>
		/// <returns>worksheet found or null if not found or is not a worksheet</returns>
		public static Microsoft.Office.Interop.Excel.Worksheet FindWorksheet(Microsoft.Office.Interop.Excel.Workbook workbook, string sheetName)
		{
			if (workbook == null)
			{
				throw new System.ArgumentNullException("workbook");
			}
			if (sheetName == null)
			{
				throw new System.ArgumentNullException("sheetName");
			}

			Microsoft.Office.Interop.Excel.Worksheet sheet = null;
			try
			{
				//get_Item throws COMException/DISP_E_BADINDEX if sheet with the name is not found
				//also note that it may return an item that is not a Worksheet (such as a Chart)
				sheet = workbook.Worksheets.get_Item(sheetName) as Microsoft.Office.Interop.Excel.Worksheet;
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				// Only the bad-index error means "not found"; other COM errors are passed on to
				// the caller.
				if (comEx.ErrorCode == ExcelOMUtils.ComException_ErrCode_DISP_E_BADINDEX)
				{
					//not there
					Logger.CommonLogger.LogVerbose(@"ignoring: COMException DISP_E_BADINDEX, could not find worksheet: {0}", sheetName);
					sheet = null;
				}
				else
				{
					throw;
				}
			}

			return sheet;
		}

		/// <summary>
		/// Find worksheet using its code name.
		/// </summary>
		/// <param name="codeName">Name of the code.</param>
		/// <param name="workbook">The workbook.</param>
		/// <returns>worksheet found or null if worksheet not found</returns>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <remarks>
		/// Code name defined by VBA of worksheet's CodeName property.
		/// 
		/// Renaming a worksheet doesn't affect the code name.
		/// This is typically used before worksheet Name has been set, in the WorkbookOpen event.
		/// </remarks>
		public static Microsoft.Office.Interop.Excel.Worksheet FindWorksheet(string codeName, Microsoft.Office.Interop.Excel.Workbook workbook)
		{
			if (workbook == null)
			{
				throw new System.ArgumentNullException("workbook");
			}

			// An empty code name is rejected as well as null, since an empty code name would never
			// match.
			if (string.IsNullOrEmpty(codeName))
			{
				throw new System.ArgumentNullException("codeName");
			}
			
			Microsoft.Office.Interop.Excel.Sheets sheets = workbook.Worksheets;
			foreach (Object sheet in sheets)
			{
				Microsoft.Office.Interop.Excel.Worksheet ws = sheet as Microsoft.Office.Interop.Excel.Worksheet;
				if (ws != null)
				{
					// Code names are compared without regard to letter case, and sheets that are
					// not worksheets are skipped.
					if (codeName.Equals(GetWorksheetCodename(ws), StringComparison.OrdinalIgnoreCase))
					{
						return ws;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the application international setting.
		/// </summary>
		/// <returns>value of international setting</returns>
		public static object GetApplicationInternationalSetting(XlApplicationInternational setting)
		{
			return ClientContext.Application.get_International(setting);
		}

		/// <summary>
		/// Refreshes the sheet buttons.
		/// Works around: buttons will remain disabled when ADE is locked out
		/// </summary>
		/// <param name="vstoSheet">The VSTO worksheet.</param>
		public static void RefreshSheetButtons(Microsoft.Office.Tools.Excel.Worksheet vstoSheet)
		{
			// The control count is read once, so controls added while buttons refresh are not
			// visited.
			if (vstoSheet == null || vstoSheet.Controls.Count == 0)
			{
				return;
			}

			for (int i = 0, n = vstoSheet.Controls.Count; i < n; i++)
			{
				Microsoft.Office.Tools.Excel.Controls.Button btn = vstoSheet.Controls[i] as Microsoft.Office.Tools.Excel.Controls.Button;
				if (btn != null)
				{
					RefreshSheetButton(btn);
				}
			}
		}

		/// <summary>
		/// Refresh the sheet button.
		/// </summary>
		/// <param name="btn">The button.</param>
		public static void RefreshSheetButton(Microsoft.Office.Tools.Excel.Controls.Button btn)
		{
			if (btn != null)
			{
				btn.Refresh();
			}
		}

		/// <summary>
		/// Applies the style to the specified cell.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <param name="styleName">Name of the style.</param>
		/// <returns>The style that was applied; otherwise null.</returns>
		public static Microsoft.Office.Interop.Excel.Style ApplyStyle(Microsoft.Office.Interop.Excel.Range cell, string styleName)
		{
			if (cell == null || styleName == null)
			{
				return null;
			}

			// The workbook comes from the cell's sheet; a null result makes the overload return
			// null.
			Microsoft.Office.Interop.Excel.Workbook excelWorkbook = cell.Worksheet.Parent as Microsoft.Office.Interop.Excel.Workbook;

			return ExcelOMUtils.ApplyStyle(excelWorkbook, cell, styleName); ;
		}

		/// <summary>
		/// Applies the style to the specified cell.
		/// </summary>
		/// <param name="workbook">The workbook.</param>
		/// <param name="cell">The cell.</param>
		/// <param name="styleName">Name of the style.</param>
		/// <returns>the style</returns>
		public static Microsoft.Office.Interop.Excel.Style ApplyStyle(Microsoft.Office.Interop.Excel.Workbook workbook, Microsoft.Office.Interop.Excel.Range cell, string styleName)
		{
			if (workbook == null || cell == null || styleName == null)
			{
				return null;
			}

			Microsoft.Office.Interop.Excel.Style style = ExcelOMUtils.FindStyle(workbook, styleName);

			if (style == null)
			{
				// The address is only formatted when verbose logging is on, which saves a COM call
				// on the usual path.
				if (Logger.CommonLogger.IsVerbose)
				{
                    string message = String.Format("The style: '{0}' was not found in the workbook. Skipping application of style to range: '{1} {2}'.", styleName, cell.Worksheet.Name, GetRangeString(true, cell));
					Logger.CommonLogger.LogVerbose(message);
				}
				return null;
			}
			else
			{
				ExcelOMUtils.ApplyStyle(cell, style);
				return style;
			}
		}

		private static Microsoft.Office.Interop.Excel.Style ApplyStyle(Microsoft.Office.Interop.Excel.Range cell, Microsoft.Office.Interop.Excel.Style style)
		{
			if (cell == null || style == null)
			{
				return null;
			}

			cell.Style = style;
			return style;
		}

		/// <summary>
		/// Finds the style with the specified style name.
		/// </summary>
		/// <param name="workbook">The workbook.</param>
		/// <param name="styleName">The style name.</param>
		/// <returns>style or null if no match</returns>
		public static Microsoft.Office.Interop.Excel.Style FindStyle(Microsoft.Office.Interop.Excel.Workbook workbook, string styleName)
		{
			if (workbook == null || workbook.Styles == null || styleName == null)
			{
				return null;
			}

			Microsoft.Office.Interop.Excel.Style style = null;
			try
			{
				style = workbook.Styles[styleName];
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				// A style that does not exist raises DISP_E_BADINDEX and is reported as null;
				// other COM errors are passed on.
				if (comEx.ErrorCode == ExcelOMUtils.ComException_ErrCode_DISP_E_BADINDEX)
				{
					style = null;
				}
                else
                {
                    throw;
                }
			}

			return style;
		}

		/// <summary>
		/// Set the range's values to the values from the input array.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <param name="valueArray">The value array.</param>
		/// <remarks>
		/// Note this code should not do autofill (that's for the formula version).
		/// Do not use ClearContents here: Cells with 0, "", and null should all be treated the same: cleared.
		/// </remarks>
		public static void SetRangeValues(Microsoft.Office.Interop.Excel.Range range, object[,] valueArray)
		{
			if (range == null)
			{
				throw new System.ArgumentNullException("range");
			}
			if (valueArray == null)
			{
				throw new System.ArgumentNullException("valueArray");
			}

			Microsoft.Office.Interop.Excel.Worksheet parentSheet = range.Worksheet;
			if (parentSheet == null)
			{
				throw new System.ArgumentNullException("sheet");
			}

			bool iscalc = false;
			try
			{
				//don't reset this at the end of the sub, risk causing failures
				iscalc = parentSheet.EnableCalculation;

				if (iscalc)
				{
					// Turning calculation off keeps the sheet from recalculating while the whole
					// block of values is written.
					parentSheet.EnableCalculation = false;
				}

                // The row and column counts are taken from the upper bounds plus one, so
                // valueArray is expected to be 0-based. A 1-based array from COM would be resized
                // one row and one column too large.
                int cntRows = valueArray.GetUpperBound(0) + 1;
                int cntCols = valueArray.GetUpperBound(1) + 1;

                // Resizing from the range's top-left cell means the caller only needs to pass the
                // anchor cell, not a range of the right size.
                range = range.get_Resize(cntRows, cntCols);
                if (range == null)
                {
                    Logger.CommonLogger.LogVerbose("range.get_Resize returned null");
                    return;
                }

                // One array assignment writes the whole block in a single COM call instead of one
                // call per cell.
                range.Value2 = valueArray;
			}
			finally
			{
				// This also runs on the early return after a null resize and on any exception, so
				// the sheet is never left with calculation turned off.
				if (iscalc)
				{
					parentSheet.EnableCalculation = true;
				}

			}
		}

		/// <summary>
		/// Gets en-US value string from cell.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="dataType">Type of the data.</param>
		/// <returns></returns>
		public static string GetUSString(string value, string dataType)
		{
            // The fixed en-US culture keeps converted text the same whatever the user's regional
            // settings are.
            return (oracle.adf.client.windows.datamanager.DataUtils.GetLocalString(value, dataType, USCulture));
		}

		/// <summary>
		/// Gets the 1d range values.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <returns></returns>
		public static object[] Get1dRangeValues(Microsoft.Office.Interop.Excel.Range range)
		{
			return Get1dRange(range, true);
		}

		/// <summary>
		/// Gets the 1d range formulas.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <returns></returns>
		public static object[] Get1dRangeFormulas(Microsoft.Office.Interop.Excel.Range range)
		{
			return Get1dRange(range, false);
		}

		/// <summary>
		/// Get a range from a cell reference, which is a formula of the form: =Sheet1!A1:B3
		/// NOTE, by default, range refs in adfdi templates and generated sheets are of form ="Sheet1!A1" without an
		/// "=" ... either style will resolve
		/// </summary>
		/// <param name="sheet">The sheet containing the range; may be null.</param>
		/// <param name="formulaCell">The formula cell.</param>
		/// <returns>range specified</returns>
		/// <remarks>
		/// If no sheet is passed, the sheet named in the formula is looked up in the formula cell's workbook,
		/// or the formula cell's worksheet is used when the formula names no sheet.
		/// If a sheet is passed, the formula must name a sheet.
		/// </remarks>
		public static Microsoft.Office.Interop.Excel.Range GetRangeFromReference(Microsoft.Office.Interop.Excel.Worksheet sheet, Microsoft.Office.Interop.Excel.Range formulaCell)
		{
			if (formulaCell == null)
			{
				return null;
			}

			// Formula is read as a string, so a multi-cell formulaCell, which returns an array,
			// gives null.
			string ref_formula = formulaCell.Formula as string;
			if (String.IsNullOrEmpty(ref_formula))
			{
				return null;
			}

			string ref_sheetName;
			string ref_address;  /* => "'Sheet1'!A1:H1" */
			ExcelOMUtils.ParseRangeRefFormula(ref_formula, out ref_sheetName, out ref_address);
			if (string.IsNullOrEmpty(ref_address))
			{
				return null;
			}

			if (null == sheet)
			{
				// Without a sheet argument, an unqualified reference resolves on the formula
				// cell's own sheet, and a qualified one on the named sheet in that workbook.
				if (string.IsNullOrEmpty(ref_sheetName))
				{
					sheet = formulaCell.Worksheet;
				}
				else
				{
					//find the sheet in the workbook of the formula cell
					Microsoft.Office.Interop.Excel.Workbook workbook = formulaCell.Worksheet.Parent as Microsoft.Office.Interop.Excel.Workbook;
					sheet = ExcelOMUtils.FindWorksheet(workbook, ref_sheetName);
				}

				if (sheet == null)
				{
					return null;
				}
			}
			else if (string.IsNullOrEmpty(ref_sheetName))
			{
				//Sheet name not qualified in ref formula but an explicit sheet arg was passed in
				return null;
			}

			return (sheet.get_Range(ref_address, Type.Missing));
		}

		/// <summary>
		/// Get a range from a cell reference, which is a formula of the form: =Sheet1!A1:B3
		/// NOTE, by default, range refs in adfdi templates and generated sheets are of form ="Sheet1!A1" without an
		/// "=" ... either style will resolve
		/// </summary>
		/// <param name="formulaCell">The formula cell.</param>
		/// <returns>range specified</returns>
		/// <remarks>
		/// The worksheet containing the formula is determined using the formulaCell parent
		/// The overloaded method allows the caller to supply a worksheet as a parameter
		/// </remarks>
		public static Microsoft.Office.Interop.Excel.Range GetRangeFromReference(Microsoft.Office.Interop.Excel.Range formulaCell)
		{
			return (ExcelOMUtils.GetRangeFromReference(null, formulaCell));
		}

		/// <summary>
		/// Gets a range string from the specified points.
		/// </summary>
		/// <param name="startRow">The start row.</param>
		/// <param name="startCol">The start col.</param>
		/// <param name="endRow">The end row.</param>
		/// <param name="endCol">The end col.</param>
		/// <returns>range string</returns>
		public static string GetRangeString(int startRow, int startCol, int endRow, int endCol)
		{
			string ulAddress = ExcelRange.GetA1CellString(startRow, startCol);

			//single cell
			if (startRow == endRow && startCol == endCol)
			{
				return ulAddress;
			}
			else
			{
				string lrAddress = ExcelRange.GetA1CellString(endRow, endCol);
				return ulAddress + ExcelOMUtils.ExcelRangeSeparator + lrAddress;
			}
		}

		/// <summary>
		/// Gets a range string from the specified points.
		/// </summary>
		/// <param name="upperLeftAddr">The upper left A1 format address.</param>
		/// <param name="lowerRightAddr">The lower right A1 format address.</param>
		/// <returns>range string</returns>
		public static string GetRangeString(string upperLeftAddr, string lowerRightAddr)
		{
			return upperLeftAddr + ExcelOMUtils.ExcelRangeSeparator + lowerRightAddr;
		}

		/// <summary>
		/// Gets the range string of a range.
		/// </summary>
		/// <param name="absolute">if set to <c>true</c> [absolute].</param>
		/// <param name="range">The range.</param>
		/// <returns>range string</returns>
		public static string GetRangeString(bool absolute, Microsoft.Office.Interop.Excel.Range range)
		{
			// The fourth argument, false, gives an A1 address with no sheet name; absolute adds $
			// signs, as in $A$1:$B$3.
			return range.get_Address(absolute, absolute, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, false, System.Type.Missing);
		}

		/// <summary>
		/// Gets the worksheet cell.
		/// </summary>
		/// <param name="sheet">The sheet.</param>
		/// <param name="sheetRow">The sheet row.</param>
		/// <param name="sheetCol">The sheet col.</param>
		/// <returns>worksheet cell</returns>
		public static Microsoft.Office.Interop.Excel.Range GetWorksheetCell(Microsoft.Office.Interop.Excel.Worksheet sheet, int sheetRow, int sheetCol)
		{
			string rangeString = ExcelRange.GetA1CellString(sheetRow, sheetCol);
			return sheet.get_Range(rangeString, Type.Missing);
		}

		/// <summary>
		/// Gets the worksheet cell.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		/// <param name="cellAddress">The cell address.</param>
		/// <returns>worksheet cell</returns>
		public static Microsoft.Office.Interop.Excel.Range GetWorksheetCell(Microsoft.Office.Interop.Excel.Worksheet worksheet, string cellAddress)
		{
			if (worksheet == null)
			{
				throw new System.ArgumentNullException("worksheet");
			}

			return worksheet.get_Range(cellAddress, Type.Missing);
		}

		/// <summary>
		/// Gets the worksheet range.
		/// </summary>
		/// <param name="sheet">The sheet.</param>
		/// <param name="startRow">The start row.</param>
		/// <param name="startCol">The start col.</param>
		/// <param name="endRow">The end row.</param>
		/// <param name="endCol">The end col.</param>
		/// <returns>worksheet range </returns>
		public static Microsoft.Office.Interop.Excel.Range GetWorksheetRange(Microsoft.Office.Interop.Excel.Worksheet sheet, int startRow, int startCol, int endRow, int endCol)
		{
			string rangeString = GetRangeString(startRow, startCol, endRow, endCol);
			return sheet.get_Range(rangeString, Type.Missing);
		}

		/// <summary>
		/// Gets the worksheet rows.
		/// </summary>
		/// <param name="sheet">The sheet.</param>
		/// <param name="startRow">The start row.</param>
		/// <param name="endRow">The end row.</param>
		/// <returns>worksheet range</returns>
		public static Microsoft.Office.Interop.Excel.Range GetWorksheetRows(Microsoft.Office.Interop.Excel.Worksheet sheet, int startRow, int endRow)
		{
			// Row numbers without columns form an entire-row address. Example: rows 3 to 5 give
			// "3:5".
			string rangeString = startRow.ToString() + ExcelOMUtils.ExcelRangeSeparator + endRow.ToString();
			return sheet.get_Range(rangeString, Type.Missing);
		}

		/// <summary>
		/// Gets the worksheet row.
		/// </summary>
		/// <param name="sheet">The sheet.</param>
		/// <param name="sheetRow">The sheet row.</param>
		/// <returns>worksheet </returns>
		public static Microsoft.Office.Interop.Excel.Range GetWorksheetRow(Microsoft.Office.Interop.Excel.Worksheet sheet, int sheetRow)
		{
			return GetWorksheetRows(sheet, sheetRow, sheetRow);
		}
		/// <summary>
		/// Converts pertinent values from a range into a 1 dimensional array.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <param name="asValue">if set to <c>true</c> [as value].</param>
		/// <returns>1d array of range values or formulas</returns>
		private static object[] Get1dRange(Microsoft.Office.Interop.Excel.Range range, bool asValue)
		{
			if (range == null)
			{
				throw new System.ArgumentNullException("range");
			}

			object[] retRange = null;
			object rangeValues = null;
			if (asValue)
			{
				rangeValues = range.Value2;
			}
			else
			{
				try
				{
					// Reading Formula can fail on some ranges; the result then becomes a single
					// null element rather than an exception for the caller.
					rangeValues = range.Formula;
				}
				catch (Exception e)
				{
					rangeValues = null;
					Logger.CommonLogger.LogVerbose(e, "unable to get formula, range=" + GetRangeString(true, range));
				}
			}

			//a multi-cell range yields an object[,] of values (1-based);
			//a single cell yields the value itself

			if (rangeValues is object[,])
			{
				object[,] rangeValues2dArray = (object[,])rangeValues;
				int cntRangeRows = rangeValues2dArray.GetUpperBound(0) - rangeValues2dArray.GetLowerBound(0) + 1;
				int cntRangeCols = rangeValues2dArray.GetUpperBound(1) - rangeValues2dArray.GetLowerBound(1) + 1;
				// A one-row or one-column range gives a plain list. For a block such as 3 rows by
				// 4 columns, the column count, 4, is used and only the first row is read.
				int cntRanges = cntRangeCols == 1 ? cntRangeRows : cntRangeCols;

				//This creates the object[][0, 1, 2] as 1d array from the 1 based range values
				retRange = new object[cntRanges];

				//The object array after the COM layer is 1 based
				for (int i = 1; i <= cntRanges; i++)
				{
					//single column: walk the rows; otherwise walk the columns of the first row
					retRange[i - 1] = cntRangeCols == 1 ? rangeValues2dArray[i, 1] : rangeValues2dArray[1, i];
				}
			}
			else
			{
				//pass back a 1d array
				retRange = new Object[1];
				// A single cell gives a scalar, or null when the cell is empty, so the result
				// always has at least one element.
				retRange[0] = rangeValues;

			}

			return (retRange);
		}

		/// <summary>
		/// Finds the named range.
		/// </summary>
		/// <param name="names">The collection of Names from which to search.</param>
		/// <param name="rangeName">Name of the range.</param>
		/// <returns>
		/// range found or null if does not exist
		/// </returns>
		public static Microsoft.Office.Interop.Excel.Name FindNamedRange(Microsoft.Office.Interop.Excel.Names names, string rangeName)
		{
			Microsoft.Office.Interop.Excel.Name foundName = null;
			try
			{
				// Item looks the name up by its text; a name that is missing or broken is reported
				// as null rather than as an exception.
				foundName = names.Item(rangeName, Type.Missing, Type.Missing);
				
				//returns null if not found so 
				if (foundName == null)
				{
					return null;
				}

				//If this fails there existing Name is corrupt
				try
				{
					// A name whose reference no longer resolves to a range is deleted and null is
					// returned, so the caller creates it again.
					Microsoft.Office.Interop.Excel.Range r = foundName.RefersToRange;
					if (r == null)
					{
						throw new System.NullReferenceException(); // various failures here will result in null foundName
					}
				}
				catch (System.Exception)
				{
					//delete and it will be exported again on next cycle
					foundName.Delete();
					foundName = null;
				}
				return foundName;
			}
			catch
			{
				//should not have exceptions but we may have corrupt names;
				//do not blow up the import
				return null;
			}
		}

		/// <summary>
		/// Creates or updates the named range.
		/// </summary>
		/// <param name="namedRanges">The named ranges.</param>
		/// <param name="rangeName">Name of the range.</param>
		/// <param name="range">The range.</param>
		/// <param name="visible">if set to <c>true</c> [visible].</param>
		/// <returns>Name of created or changed range.</returns>
		/// <remarks>
		/// exceptions:
		/// System.Runtime.InteropServices.COMException (0x800AC472): Cannot extend a list if the entire worksheet is selected.
		/// </remarks>
		public static Microsoft.Office.Interop.Excel.Name CreateOrUpdateNamedRange(Microsoft.Office.Interop.Excel.Names namedRanges, string rangeName, Microsoft.Office.Interop.Excel.Range range, bool visible)
        {
			string sheetName = range.Worksheet.Name;

			string rangeA1String = GetRangeString(true, range);

 			// The name refers to an absolute, sheet-qualified address, so it keeps pointing at the
 			// same cells from any sheet in the workbook.
 			string formula = CreateRangeRefFormula(null, sheetName, rangeA1String);

			// Adding a name that already exists replaces the old definition, which is how this
			// method updates as well as creates.
			return namedRanges.Add(rangeName, formula, visible, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
		}

		/// <summary>
		/// Determines whether the specified cell contains an error.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>
		///    <c>true</c> if the specified cell is err; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsErr(Microsoft.Office.Interop.Excel.Range cell)
		{
			//NOTE: may not be able to use cell.Value as ERR
			if (cell == null)
			{
				return false;
			}

			object val = cell.Value2;

			//error values come back as int (see CellValueErr)
			if (val == null || !(val is int))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Determines whether the specified cell contains an ref error.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>
		///    <c>true</c> if the specified cell is ERR_REF; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsRef(Microsoft.Office.Interop.Excel.Range cell)
		{
			//NOTE: may not be able to use cell.Value as ERR
			if (cell == null)
			{
				return false;
			}

			object val = cell.Value2;

			if (val == null || !(val is int))
			{
				return false;
			}

			// Only the #REF! code counts here; other error values return false.
			return ((int)val == (int)CellValueErr.ErrRef);
		}

		/// <summary>
		/// Opens the excel workbook.
		/// </summary>
		/// <param name="app">The app.</param>
		/// <param name="workbookFilename">The workbook filename.</param>
		/// <param name="suppress">if set to <c>true</c> do not prompt/trigger events for adfdi workbooks (when opening temporary workbook, for example).</param>
		/// <returns>an opened workbook</returns>
		/// <remarks>
		/// AutomationSecurity is only restored to its original value if suppress was set to true (so that
		/// application doesn't change its' original value unless it was opening the temporary workbook.
		/// </remarks>
		public static Microsoft.Office.Interop.Excel.Workbook OpenWorkbook(Microsoft.Office.Interop.Excel.Application app, string workbookFilename, bool suppress)
		{
			Microsoft.Office.Interop.Excel.Workbook workbook = null;
			bool bAppAutomationSecurityChanged = false;
			MsoAutomationSecurity automationSecurityOrig = MsoAutomationSecurity.msoAutomationSecurityLow;
			try
			{
				Logger.CommonLogger.LogVerbose(@"Opening workbook: {0} with suppress = {1}", workbookFilename, suppress);

				if (app == null)
				{
					Logger.CommonLogger.LogVerbose("Opening workbook: creating new app");
					// A new Excel instance is created hidden with alerts off when none is passed
					// in; the caller then owns that instance and must close it.
					app = new Microsoft.Office.Interop.Excel.ApplicationClass();

					//disable display alerts and hide window
					app.DisplayAlerts = false;
					app.Visible = false;
				}

				// Open the target file.
				if (suppress)
				{
					//disable security, which disbles adfdi workbook open event and subsequent prompting
					automationSecurityOrig = app.AutomationSecurity;
					bAppAutomationSecurityChanged = true;
					// ForceDisable stops macros and the workbook's open handling from running
					// while the file is opened.
					app.AutomationSecurity = MsoAutomationSecurity.msoAutomationSecurityForceDisable;
				}

				workbook = app.Workbooks.Open(workbookFilename, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
			}
			catch (Exception excep)
			{
				Logger.CommonLogger.LogVerbose(excep, @"Error while opening workbook: {0}", workbookFilename);

				//try close it in case it did get opened		
				if (workbook != null)
				{
					// Close is called with true, so changes are saved if a workbook was opened
					// before the failure.
					workbook.Close(true, Type.Missing, Type.Missing);
					workbook = null;
				}
				throw new ExcelCommonErrors.CannotOpenXlsFileException(excep, workbookFilename, excep.Message);
			}
			finally
			{
				if (bAppAutomationSecurityChanged)
				{
					app.AutomationSecurity = automationSecurityOrig;
				}
			}

			return workbook;
		}

		/// <summary>
		/// Opens the workbook with the specified name using a temporary name so as to not fire an event.
		/// </summary>
		/// <param name="app">The app.</param>
		/// <param name="workbookFilename">The workbook filename.</param>
		/// <returns>the workbook</returns>
		public static Microsoft.Office.Interop.Excel.Workbook OpenTempWorkbook(Microsoft.Office.Interop.Excel.Application app, string workbookFilename)
		{
			string tempFilename = null;
			try
			{
				// The file is moved to a new name so that it is not opened under the name that
				// triggers the workbook's own handling. An earlier temp file with that name is
				// deleted first.
				tempFilename = workbookFilename + @".temp.xls";
				System.IO.File.Delete(tempFilename);
				System.IO.File.Move(workbookFilename, tempFilename);
			}
			catch (Exception excep)
			{
				throw new ExcelCommonErrors.CannotRenameXlsFileException(excep, workbookFilename, tempFilename);
			}

			// The temp copy is always opened with suppress set, so its macros and open events do
			// not run.
			return OpenWorkbook(app, tempFilename, true /*suppress update*/);
		}

		/// <summary>
		/// Saves the temporary workbook as the specified name and deletes the temporary workbook file.
		/// </summary>
		/// <param name="tempWorkbook">The temporary workbook (nullified on exit).</param>
		/// <param name="workbookFilename">The workbook filename; override name saved to.</param>
		/// <returns></returns>
		public static bool SaveTempWorkbookAs(ref Workbook tempWorkbook, string workbookFilename)
		{
			string tempFilename = tempWorkbook.FullName;
			try
			{
				//Use SaveCopyAs so that the name of the temp workbook doesn't change.
				tempWorkbook.SaveCopyAs(workbookFilename);
			}
			catch (Exception excep)
			{
				// The temp workbook is closed and set to null even when the save fails, so the
				// caller never keeps a reference to it.
				tempWorkbook.Close(false, Type.Missing, Type.Missing);
				tempWorkbook = null;
				throw new ExcelCommonErrors.CannotSaveXlsFileException(excep, workbookFilename, excep.Message);
			}
			tempWorkbook.Close(false, Type.Missing, Type.Missing);
			tempWorkbook = null;

			//Finally delete temp file.
			System.IO.File.Delete(tempFilename);
			return true;
		}

		/// <summary>
		/// Determines whether the specified workbook is an Adfdi RT workbook.
		/// </summary>
		/// <param name="workbook">The workbook.</param>
		/// <returns>True if is an Adfdi RT workbook.</returns>
		public static bool IsAdfdiRTWorkbook(Microsoft.Office.Interop.Excel.Workbook workbook)
		{
			// The presence of this named sheet is what marks a workbook as one of these workbooks;
			// a chart sheet with the name does not count.
			return !(FindWorksheet(workbook, "_ADFDI_WorkbookData") == null);
		}

		/// <summary>
		/// Evaluates the formula in the specified cell and gets its text.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <param name="formula">The formula.</param>
		/// <param name="value">The value.</param>
		/// <returns>True if the formula was evaluated without error.</returns>
		public static bool EvaluateFormula(Microsoft.Office.Interop.Excel.Range cell, string formula, out string value)
		{
			value = null;
			if (cell == null)
			{
				return false;
			}

			try
			{
				// Setting the formula writes into the given cell, so whatever the cell held before
				// is replaced.
				cell.Formula = formula;
			}
			catch (System.Exception)
			{
				value = formula;
				return false;
			}
			
			// An error result counts as failure but leaves value null. A formula that Excel
			// rejects leaves value holding the formula text.
			if (IsErr(cell))
			{
				return false;
			}

			// Text gives the displayed, formatted result rather than the raw Value2.
			value= cell.Text as string;

			return true;
		}

		/// <summary>
		/// Gets the range of the active sheet at the specified address.
		/// </summary>
		/// <param name="workbook">The workbook.</param>
		/// <param name="addr">The address.</param>
		/// <returns>the range or null if the address can not be parsed</returns>
		public static Microsoft.Office.Interop.Excel.Range ParseCellAddress(Microsoft.Office.Interop.Excel.Workbook workbook, string addr)
		{
			try
			{
				Microsoft.Office.Interop.Excel.Worksheet sheet = workbook.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;
				return sheet.get_Range(addr, Type.Missing);
			}
			catch(Exception e)
			{
				Logger.CommonLogger.LogVerbose(e, "failed to parse address: " + addr);
				return null;
			}
		}

		/// <summary>
		/// Sets the range values from the specified [][] of values potentially covering non-contiguous ranges.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="range">The range.</param>
		public static void SetRangeValuesFrom2dArray(object[,] values, Microsoft.Office.Interop.Excel.Range range)
		{
			int valuesRows = values.GetUpperBound(0) - values.GetLowerBound(0) + 1;
			int valuesCols = values.GetUpperBound(1) - values.GetLowerBound(1) + 1;
			if (range.Areas.Count == 1)
			{
				// With a single area the range is resized from its top-left cell to the array's
				// size, so the target grows or shrinks to match the values.
				range = range.get_Resize(valuesRows, valuesCols);
				range.Value2 = values;
				return;
			}
			else
			{
				int iRows = 0;
				int iCols = 0;
				foreach (Microsoft.Office.Interop.Excel.Range rngArea in range.Areas)
				{
					int cntRows = rngArea.Rows.Count;
					int cntCols = rngArea.Columns.Count;

					//create the subarray for the specified area
					object[,] subArray = null;  //subset of

					//if all rows are present, pull off the required number of columns
					if (cntRows == valuesRows && iRows == 0)
					{
						// Areas are placed left to right while all rows are present and no rows
						// have been used yet. Example: 3x5 values over areas of 3x2 and 3x3 take
						// columns 0-1 and then 2-4.
						subArray = ExcelOMUtils.Subset2dArray(ExcelRange.RangeType.ByColumn, values, iCols, cntCols);
						iCols += cntCols;
					}
					//else all cols are present, pull off the required number of rows
					else if (cntCols == valuesCols && iCols == 0)
					{
						// Areas are placed top to bottom only while no columns have been used.
						// Mixing the two modes, or an area matching neither full height nor full
						// width, raises InvalidRangeException.
						subArray = ExcelOMUtils.Subset2dArray(ExcelRange.RangeType.ByRow, values, iRows, cntRows);
						iRows += cntRows;
					}
					else
					{
						throw new InvalidRangeException("Unable to set 2d range values - invalid area");
					}

					//use subArray to set the values for the specified area
					Microsoft.Office.Interop.Excel.Range rangeSubset = rngArea.get_Resize(cntRows, cntCols);
					rangeSubset.Value2 = subArray;
				}
			}
		}

		/// <summary>
		/// Creates a sub 2d-array based on the mode (by rows, by cols) and specified start and count.
		/// </summary>
		/// <param name="mode">The mode.</param>
		/// <param name="values">The values.</param>
		/// <param name="iStart">The i start.</param>
		/// <param name="cSubset">The c subset.</param>
		/// <returns></returns>
		public static object[,] Subset2dArray(ExcelRange.RangeType mode, object[,] values, int iStart, int cSubset)
		{
			//the subset is 0-based; iStart is relative to the lower bound of the values

			int lboundRows = values.GetLowerBound(0); 
			int lboundCols = values.GetLowerBound(1);
			int cntValuesRows = values.GetUpperBound(0) - lboundRows + 1;
			int cntValuesCols = values.GetUpperBound(1) - lboundCols + 1;
			// A mode other than ByColumn or ByRow leaves the result null.
			object[,] subValues = null;
			if (mode == ExcelRange.RangeType.ByColumn)
			{
				//cols begin at iStart, rows are all present
				subValues = new object[cntValuesRows, cSubset];
				int subsetCol = 0;  // 0-based for the subset
				// iStart counts from the array's lower bound, so the same offset works for 0-based
				// arrays built in .NET and 1-based arrays from COM.
				int rangeCol = lboundCols + iStart;
				while (subsetCol < cSubset)
				{
					int subsetRow = 0;
					int rangeRow = lboundRows;
					while (subsetRow < cntValuesRows)
					{
						subValues[subsetRow, subsetCol] = values[rangeRow, rangeCol];
						subsetRow++;
						rangeRow++;
					}
					subsetCol++;
					rangeCol++;
				}
			}
			else if (mode == ExcelRange.RangeType.ByRow)
			{
				//rows begin at iStart, cols are all present
				subValues = new object[cSubset, cntValuesCols];
				int subsetRow = 0;  // 0-based for the subset
				int rangeRow = lboundRows + iStart;
				while (subsetRow < cSubset)
				{
					int subsetCol = 0;
					int rangeCol = lboundCols;
					while (subsetCol < cntValuesCols)
					{
						subValues[subsetRow, subsetCol] = values[rangeRow, rangeCol];
						subsetCol++;
						rangeCol++;
					}
					subsetRow++;
					rangeRow++;
				}

			}
			return subValues;
		}

		/// <summary>
		/// Get the first row of the range. If range is null, return row 1.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <returns>first row of range</returns>
		/// <remarks>
		/// Range methods do not return 1 based but do operate as 1-based.
		/// Row 1 is not returned as exptected (for example, as a [0] or [1] on an Array.GetBound call)
		/// so the concept of Lowerbound Row is synonymous with "Row" (and Upperbound is the last row).
		/// Range.Cells also operates as 1-based.
		/// </remarks>
		public static int FirstRangeRow(Microsoft.Office.Interop.Excel.Range range)
		{
			if (range == null)
			{
				// A null range gives 1, which is also the result for a real range starting in row
				// 1, so callers cannot tell the two apart.
				return 1;
			}
			return (range.Row);
		}

		/// <summary>
		/// Get the effective last row of the range.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <returns>last row of range</returns>
		/// <remarks>See <seealso cref="FirstRangeRow"/>.</remarks>
		public static int LastRangeRow(Microsoft.Office.Interop.Excel.Range range)
		{
			if (range == null)
			{
				return 1;
			}

			Microsoft.Office.Interop.Excel.Range rows = range.Rows;
			if (rows == null)
			{
				return 1;
			}

			int rowCount = rows.Count;
			if (rowCount == 0)
			{
				return 1;
			}

			//get the last row
			Microsoft.Office.Interop.Excel.Range cell = range.Cells[rowCount, 1] as Microsoft.Office.Interop.Excel.Range;
			return (cell.Row);
		}

		/// <summary>
		/// Get the first column of the range. If range is null, return col 1.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <returns>first column of range</returns>
		/// <remarks>See <seealso cref="FirstRangeRow"/>.</remarks>
		public static int FirstRangeColumn(Microsoft.Office.Interop.Excel.Range range)
		{
			if (range == null)
			{
				return 1;
			}

			return (range.Column);
		}

		/// <summary>
		/// Gets the effective last column of the range.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <returns>last column of range</returns>
		/// <remarks>See <seealso cref="FirstRangeRow"/>.</remarks>
		public static int LastRangeColumn(Microsoft.Office.Interop.Excel.Range range)
		{
			if (range == null)
			{
				return 1;
			}

			Microsoft.Office.Interop.Excel.Range cols = range.Columns;
			if (cols == null)
			{
				return 1;
			}

			int colCount = cols.Count;
			if (colCount == 0)
			{
				return 1;
			}

			//get the last col
			Microsoft.Office.Interop.Excel.Range cell = range.Cells[1, colCount] as Microsoft.Office.Interop.Excel.Range;
			return (cell.Column);
		}

		/// <summary>
		/// Split up data into pieces that fit inside a cell.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="cellData">The range.</param>
		/// <param name="cbSplit">The cb split.</param>
		/// <returns>The number of cells used.</returns>
		public static int SplitString(string value, Microsoft.Office.Interop.Excel.Range cellData, int cbSplit)
		{
			// A chunk size at or above MaxCellValueSize is reduced by one so that a chunk plus the
			// leading quote added by ExcelCellStringValue still fits the 32767-character cell
			// limit.
			if (cbSplit >= MaxCellValueSize)
			{
				cbSplit--;
			}

			// Ceiling division. Example: a 70000-character value with cbSplit 32766 needs 3 cells,
			// 32766 + 32766 + 4468. An empty value needs 0 cells, so the single-cell path is
			// skipped.
			int cellsNeeded = value.Length / cbSplit;
			if ((value.Length % cbSplit) > 0)
			{
				cellsNeeded++;
			}

			// fast path
			if (cellsNeeded == 1)
			{
				cellData.Value2 = ExcelOMUtils.ExcelCellStringValue(value);
				cellData.get_Offset(0, 1).Value2 = null;
				return cellsNeeded;
			}

			int iIndex = 0;
			// The last chunk may be shorter than cbSplit, so it is taken with the one-argument
			// Substring after the loop rather than a fixed length inside it.
			cellsNeeded--;                  // write out the last one separately

			Microsoft.Office.Interop.Excel.Range el = cellData;
			for (; iIndex < cellsNeeded; iIndex++)
			{
				el.Value2 = ExcelOMUtils.ExcelCellStringValue(value.Substring(iIndex * cbSplit, cbSplit));
				el = el.get_Offset(0, 1);
			}

			// writes out the last cell
			el.Value2 = ExcelOMUtils.ExcelCellStringValue(value.Substring(iIndex * cbSplit));
			el = el.get_Offset(0, 1);

			// mark the continuation of the value - make sure the next cell is empty
			el.Value2 = null;

			return (cellsNeeded = cellsNeeded + 1);
		}

		/// <summary>
		/// Joins a string from the data in the range.
		/// </summary>
		/// <param name="cellData">The cell data.</param>
		/// <returns>joined string</returns>
		public static string JoinString(Microsoft.Office.Interop.Excel.Range cellData)
		{
			if (cellData == null)
			{
				return null;
			}

			Microsoft.Office.Interop.Excel.Range el = cellData;

			StringBuilder sb = new StringBuilder();
			object v;
			// Cells are read to the right until one is empty. A chunk whose cell reads back empty
			// would end the join early, which is why SplitString stores every non-empty chunk with
			// a quote prefix.
			while ((v = el.Value2) != null)
			{
				// The quote prefix written by SplitString is not part of Value2 when read back, so
				// the appended parts rebuild the original text.
				sb.Append(v);

				//parts continue in the next column
				el = el.get_Offset(0, 1);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Gets a string representation of the specified cell using canonical Excel string representation.
		/// </summary>
		/// <param name="cell">The cell - if null returns empty string to represent a null non-value value</param>
		/// <param name="dataType">Type of the data.</param>
		/// <returns>
		/// string value
		/// </returns>
		/// <exception cref="NotImplementedException">The data type is not supported.</exception>
		/// <remarks>
		/// Converts the specified cell to a string value, using convention of en-US.
		/// Doesn't parse, for example, percentages.
		/// </remarks>
		public static string GetCanonicalStringFromCellValue(Microsoft.Office.Interop.Excel.Range cell, string dataType)
		{
			return GetCanonicalStringFromCellValue(cell == null ? null : cell.Value2, dataType);
		}

		/// <summary>
		/// Gets the en-US string from cell value string.
		/// </summary>
		/// <param name="cellValue">The cell value.</param>
		/// <param name="dataType">Type of the data.</param>
		/// <returns>canonical string value represented by the underlying Excel cell.Value</returns>
		public static string GetCanonicalStringFromCellValue(object cellValue, string dataType)
		{
			//test case: { 1 980611 01234567.012345 .0925 }
			if (cellValue == null || string.IsNullOrEmpty(dataType))
			{
				return string.Empty;
			}

			//types supported by Excel OA API are: boolean, char, byte, sbyte, int, uint, short, ushort, long, ulong, decimal, double, DateTime, string
			DataType myType = DataUtils.GetTypeFromJavaClass(dataType);
			// The data type is given as a Java class name and mapped to a DataType value before
			// the switch.
			switch (myType)
			{
				case DataType.typeNone:

					return (string.Empty);
				case DataType.typeString:

					if (cellValue is string)
					{
						return ((string)cellValue);
					}
					break;
				case DataType.typeDateTime:

					// The initial UtcNow value is never returned; it is only there because a ref
					// argument must be set before the call.
					DateTime dtValue = DateTime.UtcNow;
					if (TryGetDateFromExcelValue(cellValue, ref dtValue))
					{
						return DataUtils.GetCanonicalStringFromObject(dtValue);
					}
					break;
				case DataType.typeDateNoTime:

					dtValue = DateTime.UtcNow;
					if (TryGetDateFromExcelValue(cellValue, ref dtValue))
					{
						return DataUtils.GetCanonicalDateNoTimeString(dtValue);
					}
					break;
				case DataType.typeDecimal:

					// Excel numbers normally come back as double and are formatted as they are.
					// Only text cells are parsed with decimal.TryParse, using the current culture.
					if (cellValue is double || cellValue is decimal || cellValue is long)
					{
						return DataUtils.GetCanonicalStringFromObject(cellValue);
					}
						
					decimal decValue;
					if (cellValue is string && decimal.TryParse((string)cellValue, out decValue))
					{
						return DataUtils.GetCanonicalStringFromObject(decValue);
					}
					break;
				case DataType.typeInteger:

					// A double is passed through as it is, so a cell holding 2.5 gives a canonical
					// string with a fraction even for an integer type.
					if (cellValue is double || cellValue is decimal || cellValue is long)
					{
						return DataUtils.GetCanonicalStringFromObject(cellValue);
					}
	
					long lngValue;
					if (cellValue is string && long.TryParse((string)cellValue, out lngValue))
					{
						return DataUtils.GetCanonicalStringFromObject(lngValue);
					}
					break;
				case DataType.typeFloat:

					if (cellValue is double || cellValue is decimal || cellValue is long)
					{
						return DataUtils.GetCanonicalStringFromObject(cellValue);
					}
					
					double dblValue;
					if (cellValue is string && double.TryParse((string)cellValue, out dblValue))
					{
						return DataUtils.GetCanonicalStringFromObject(dblValue);
					}
					break;
				case DataType.typeBoolean:

					if (cellValue is bool)
					{
						return DataUtils.GetCanonicalStringFromObject(cellValue);
					}
					
					bool bValue;
					// bool.TryParse accepts only "True" or "False", in any letter case; other text
					// falls through to ToString.
					if (cellValue is string && bool.TryParse((string)cellValue, out bValue))
					{
						return DataUtils.GetCanonicalStringFromObject(bValue);
					}
					break;
				default:

					// An unsupported type is reported as an exception rather than being quietly
					// turned into text.
					throw new System.NotImplementedException();
			}

			// Values whose .NET type does not match the declared data type fall through to their
			// default ToString.
			return cellValue.ToString();
		}

		/// <summary>
		/// Tries to get a date from an Excel cell value.
		/// </summary>
		/// <param name="cellValue">The cell value.</param>
		/// <param name="dtValue">The dt value.</param>
		/// <returns></returns>
		static bool TryGetDateFromExcelValue(object cellValue, ref System.DateTime dtValue)
		{
			if (cellValue is double)
			{
				//double value is number of days since 1900(-ish)
				try
				{
					dtValue = DateTime.FromOADate((double)cellValue);
					return true;
				}
				catch (System.ArgumentException)
				{
					return false;
				}
			}

			// Text is parsed with the current culture, so the same date string may give different
			// results on machines with different regional settings.
			return (cellValue is string && DateTime.TryParse((string)cellValue, out dtValue));
		}

		/// <summary>
		/// Converts a value for the Excel cell; a leading '=' is escaped by prefixing a '
		/// </summary>
		/// <param name="val">The value.</param>
		/// <returns></returns>
		public static string GetCellValueFromBinding(string val)
		{
			//excel will not accept just "=" in a string value - and will problem dialog prompt if 
			//string starts with one
			if (!string.IsNullOrEmpty(val) && val[0] == FormulaEquals)
			{
				// A leading quote keeps Excel from treating the bound value as a formula; it is
				// not shown in the cell and is not returned by Value2.
				return (FormulaSingleQuote + val);
			}

			return (val);
		}

		/// <summary>
		/// Parses the sheet and workbook name from the specified string.
		/// </summary>
		/// <param name="workbookAndSheetname">The name.</param>
		/// <param name="workbookName">Name of the workbook.</param>
		/// <param name="sheetName">Name of the sheet.</param>
		/// <remarks>
		/// Sheet name with no qualifying workbook: Sheet1
		/// Workbook name qualifier: [myBook.xls] 
		/// 
		/// When workbook and sheet are both specified in a range reference, 
		/// there is no escape, they are both enclosed in 
		/// single quotes as: ='[myBook.xls]Sheet1'!A1
		/// 
		///     sheetName may be in single quotes and is embedded within single quotes, for example, ="'[myBook.xls]My Sheet'!$A$1"
		///     if sheetName is in single quotes and contains a single quote, it is escaped by being doubled: = "'[myBook.xls]My''Sheet'!$A$1"
		///     the ending single quote appears before the sheet delimiter
		///     BUT, if the cell ref inside a formula is of the form: sheetname!A1, there are no quotes
		///     
		/// 1) [myBook.xls]Sheet1
		///     Sheet1, no quotes, within to wb brackets -> STOP
		///     
		/// 2) [myBook.xls]'Foo Bar'
		///     Foo Bar, within single quotes, no embed quote
		///     
		/// 3) [myBook.xls]'Has Embed ''Quote'
		///     within single quotes, find embed quote, double single quote, continue
		///     
		/// 4) [myBook.xls]42
		///     is fine (with or without quoting around it)
		/// </remarks>
		static void ParseWorkbookAndSheetname(string workbookAndSheetname, out string workbookName, out string sheetName)
		{

			int cchSheetRef = workbookAndSheetname.Length;

			//if the sheetname has been wrapped in quotes, then get rid of the quotes and deal with embedded quoting
			if (workbookAndSheetname[0] == FormulaSingleQuote && workbookAndSheetname[cchSheetRef - 1] == FormulaSingleQuote)
			{
				//strip off extra quotes added for embedded single quotes
				StringBuilder buf = new StringBuilder(workbookAndSheetname.Substring(1, cchSheetRef - 2));
				buf.Replace(@"''", FormulaSingleQuote.ToString());
				workbookAndSheetname = buf.ToString();
				cchSheetRef = workbookAndSheetname.Length;
			}

			//nothing to parse - sheet name is empty string ""
			if (cchSheetRef == 0)
			{
				workbookName = string.Empty;
				sheetName = string.Empty;
				return;
			}
            if (workbookAndSheetname[0] == WorkbookBegin)
            {
                //perform checks against the ending bracket
                int iPos = workbookAndSheetname.IndexOf(WorkbookEnd);

                //actual possibilities: 1) not found; 2) is too soon, not enough room for the subsequent sheet name
                if (iPos < 2)
                {
                    throw new System.ArgumentOutOfRangeException("iPos", iPos, workbookAndSheetname);
                }

                //get wb, strip off [] for return
                workbookName = workbookAndSheetname.Substring(1, iPos - 1);

                //get sheet name, from char after end bracket to end
                sheetName = workbookAndSheetname.Substring(iPos + 1);
            }
            else
            {
                //no workbook, just the sheet name
                workbookName = string.Empty;
                sheetName = workbookAndSheetname;
            }

            // A reference that holds a workbook but no sheet name, such as [Book1.xls], is
            // rejected here. The earlier empty-string return only covers a name that was empty to
            // begin with.
            if (sheetName.Length == 0)
            {
                throw new System.ArgumentOutOfRangeException("sheetName.Length", 0, workbookAndSheetname);
            }
		}

		/// <summary>
		/// Parses a range reference formula.
		/// </summary>
		/// <param name="formula">The ref style formula [=][['][wb-name']]['sheet-name']![a1-style-ref</param>
		/// <param name="workbookName">Name of the workbook, empty if not specified.</param>
		/// <param name="sheetName">Name of the sheet, empty if not specified.</param>
		/// <param name="address">The address as a1-style-ref.</param>
		/// <remarks>
		/// Formula is of the general form: =[wb_name]sheet_name!a1_format-cell-ref.
		/// Can start as: =[myBook.xls]Sheet1 where all the rest of the string until the first end bracket makes up the book name (so embedded square brackets are allowed)
		/// "If a sheet name refers to more than one sheet (that is, is a range of worksheets)
		/// or if it contains delimiting square brackets, enclose it in single quotation marks and place the single quotation mark before the
		/// workbook name and before the sheet name".
		/// 
		/// 	a workbook name with single quote will be embedded and escaped as a doubled single quote
		/// </remarks>
		static void ParseRangeRefFormula(string formula, out string workbookName, out string sheetName, out string address)
		{
			address = string.Empty;
			sheetName = string.Empty;
			workbookName = string.Empty;

			if (string.IsNullOrEmpty(formula))
			{
				return;
			}
			else
			{
				//check for undefined range
				int cchRef = formula.Length;	
				int ich = 0;
				if (formula[0] == FormulaEquals)
				{
					ich = 1;
				}

				bool undefinedRange = false;
				// The #REF! checks only run when enough characters follow the optional '=' to hold
				// the whole marker, so a short formula such as =A1 never has Substring read past
				// its end.
				if (cchRef - ich >= ExcelOMUtils.FormulaMissing.Length)
				{
					//here's the prefix: excel returning undefined ref error condition
					if (ExcelOMUtils.FormulaMissing.Equals(formula.Substring(ich, ExcelOMUtils.FormulaMissing.Length)))
					{
						// A formula that begins with #REF! names no range at all, so every out
						// value stays empty and callers see an empty address.
						return;
					}

					//here's the suffix...
					undefinedRange = formula.EndsWith(ExcelOMUtils.FormulaMissing);
					if (undefinedRange)
					{
						//ignore error portion: XLS can return pseudo refs by appending a #REF! on the end of a valid ref
						cchRef -= ExcelOMUtils.FormulaMissing.Length;
					}
				}

				//scan for the last sheet delimiter 
				//sheetname! or [workbook]sheetname!
				int iPos = formula.LastIndexOf(ExcelOMUtils.SheetDelimiter, cchRef - 1);

				//if nothing is found, it must be the form "A1" or "=A1"
				if (iPos == -1)
				{
					// When the reference ends in #REF! the address stays empty, so callers such as
					// GetRangeFromReference treat it as unresolvable.
					if (undefinedRange == false)
					{
						if (ich == 0)
						{
							address = formula; //assume formula=ref
						}
						else
						{
							address = formula.Remove(0, 1); //whack off leading '='
						}
					}
					return;
				}

				//otherwise, bkt * shtname !
				if (undefinedRange == false)
				{
					// Example: for =Sheet1!A1:B3, iPos is 7 and cchRef is 13, so the address is
					// the 5 characters A1:B3.
					address = formula.Substring(iPos + 1, cchRef - iPos - 1);	//this is ref a1.a2; 
				}

				//parse the book name if one was stored as "[book-name]"
                ParseWorkbookAndSheetname(formula.Substring(ich, iPos - ich), out workbookName, out sheetName);
			}
		}


		/// <summary>
		/// Wrapper for ParseRangeRefFormula() that exceptions if a workbookname is specified
		/// </summary>
		/// <param name="formula">The ref style formula [=][['][wb-name']]['sheet-name']![a1-style-ref</param>
		/// <param name="sheetName">Name of the sheet, empty if not specified.</param>
		/// <param name="address">The address as a1-style-ref.</param>
		/// <remarks>
		/// See ParseRangeRefFormula() - used by components that do not expect workbook refs
		/// </remarks>
		public static void ParseRangeRefFormula(string formula, out string sheetName, out string address)
		{
			string workbookName;
			ParseRangeRefFormula(formula, out workbookName, out sheetName, out address);
			// Callers of this overload only handle references within the same workbook, so a
			// workbook qualifier is raised as an error instead of being dropped without notice.
			if (!string.IsNullOrEmpty(workbookName))
			{
				throw new System.ArgumentException("ParseRangeRefFormula: workbook specified in range ref formula " + formula);
			}
		}

		/// <summary>
		/// Creates a range reference formula.
		/// </summary>
		/// <param name="workbookName">Name of workbook - may be null</param>
		/// <param name="sheetName">Name of worksheet - may be null</param>
		/// <param name="a1range">The a1range.</param>
		/// <returns>range ref formula</returns>
		/// <remarks>
		/// Formula is of the general form: ='[wb-name]sheet-name'!range-ref. 
		/// 
		/// "If a sheet name refers to more than one sheet (that is, is a range of worksheets)
		/// or if it contains delimiting square brackets, enclose it in single quotation marks and place the single quotation mark before the
		/// workbook name and before the sheet name".
		/// </remarks>
		internal static string CreateRangeRefFormula(string workbookName, string sheetName, string a1range)
		{
			//form target string: ="'[myBook.xls]Sheet 1'!A1"
			if (string.IsNullOrEmpty(a1range))
			{
				// An empty range would leave a formula ending in '!', which has no address for the
				// parser to return.
				throw new System.ArgumentNullException("CreateRangeRefFormula: a1range argument null");
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			//starts with =
			sb.Append(FormulaEquals);

			//possibilities are: no workbook and no sheet name; sheet name and no workbook; both workbook and sheet
			bool needSheetQuotes = false;

			//workbookname is present
			if (!string.IsNullOrEmpty(workbookName))
			{
				//illegal to have workbook and no sheetname specified
				if (string.IsNullOrEmpty(sheetName))
				{
					// A workbook qualifier with no sheet name would produce =[Book.xls]!A1, which
					// the parser rejects, so this pairing is refused when the formula is built.
					throw new System.ArgumentNullException("CreateRangeRefFormula: sheetName argument must be specified along with non-null workbookName argument");
				}

				// The workbook name is placed between brackets without escaping, so characters
				// that would break that framing are rejected instead of being encoded.
				if (-1 != workbookName.IndexOfAny(IllegalWorkbookNameChars))
				{
					throw new System.ArgumentException("CreateRangeRefFormula: illegal workbook character(s) in " + workbookName);
				}

				sb.Append(WorkbookBegin);
				sb.Append(workbookName);
				sb.Append(WorkbookEnd);
			}

			if (!string.IsNullOrEmpty(sheetName))
			{
				// The sheet name is checked against the same set that LegalSheetName removes, so
				// names cleaned there always pass this check.
				if (-1 != sheetName.IndexOfAny(IllegalWorksheetNameChars))
				{
					throw new System.ArgumentException("CreateRangeRefFormula: illegal worksheet character(s) in " + sheetName);
				}

				sb.Append(sheetName);

				//workbook or sheetname might have whitespace, so always quote
				needSheetQuotes = true;
			}

			//iff sheetname needs quoting, do it now
			if (needSheetQuotes)
			{
				//to embed a quote in a string, you 
				//double the single quote, then add a single quote at the beginning and at the end
				sb.Replace(@"'", @"''");

				//insert leading
				sb.Insert(1, FormulaSingleQuote);

				//append ending
				sb.Append(FormulaSingleQuote);
			}

			//add ref separator and we are complete
			sb.Append(ExcelOMUtils.SheetDelimiter);
			sb.Append(a1range);

			return sb.ToString();
		}

		/// <summary>
		/// Wrapper for CreateRangeRefFormula() with no workbook, used when sheetName and no workbook
		/// </summary>
		/// <param name="sheetName">Name of worksheet - may be null</param>
		/// <param name="a1range">The a1range.</param>
		public static string CreateRangeRefFormula(string sheetName, string a1range)
		{
			return CreateRangeRefFormula(null, sheetName, a1range);
		}


		/// <summary>
		/// Creates a 'plain' range reference formula for specified sheet.
		/// </summary>
		/// <param name="sheetName">Name of the sheet.</param>
		/// <remarks>
		/// General utility that the caller may be the DataSet Generator, Source Generator, and Excel Exporter
		/// 
		/// Sheets with unusual characters in the worksheet name were found to fire worksheet events
		/// but failed to match when the worksheet name was instead referenced by range references.
		/// The range ref = "Sheet-name!1:1048576" is used, which is the whole sheet.
		/// </remarks>
		public static string CreateWorksheetRangeRefFormula(string sheetName)
		{
			// The row span 1:1048576 covers every row, so the reference names the whole sheet by
			// its quoted name rather than by a cell address.
			return CreateRangeRefFormula(null, sheetName, "1:1048576"); // whole sheet
		}

		/// <summary>
		/// Used by excel export to create a range formula which refers back to
		/// the location in which a parent source object was intrinsically placed
		/// </summary>
		/// <param name="range">range pointing back to the source object</param>
		/// <returns>A string representing a range reference formula pointing back to the source object.</returns>
		public static string CreateCellRefFormula(Microsoft.Office.Interop.Excel.Range range)
		{
			string sheetName = range.Worksheet.Name;

			//make sure to use the 1:1 cell (Area may be multiple cells, and ActiveCell isn't really correct)
			string a1range = GetRangeString(true, range.Cells[1, 1] as Microsoft.Office.Interop.Excel.Range);
			return CreateRangeRefFormula(null, sheetName, a1range);
		}

		/// <summary>
		/// Gets the sheet name from the specified cell.
		/// </summary>
		/// <param name="cell">a cell that may or may not contain a range ref formula</param>
		/// <returns>
		/// The sheet name contained in the cell refernce else the empty string
		/// </returns>
		/// <remarks>Used by query register intrinsic()</remarks>
		public static string GetSheetNameFromRangeRefFormula(Microsoft.Office.Interop.Excel.Range cell)
		{
			//No workbook arg, sheet name may or may not be present...
			if (cell == null)
			{
				return string.Empty;
			}

			string ref_formula = cell.Formula as string;
			if (string.IsNullOrEmpty(ref_formula))
			{
				return string.Empty;
			}

			string ref_sheetName;
			string ref_address;  /* => "'Sheet1'!A1:H1" */
			// A reference that names a workbook raises ArgumentException from the two-out
			// overload.
			ExcelOMUtils.ParseRangeRefFormula(ref_formula, out ref_sheetName, out ref_address);
			return ref_sheetName;
		}

		/// <summary>
		/// Gets the formula from cell.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>string formula, which may contain a range ref (and linking formula)</returns>
		public static string GetFormulaFromCell(Microsoft.Office.Interop.Excel.Range cell)
		{
			if (cell == null)
			{
				return (null);
			}

			return cell.Formula as string;
		}

		/// <summary>
		/// Sets the cell formula.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <param name="formula">The formula.</param>
		public static void SetCellFormula(Microsoft.Office.Interop.Excel.Range cell, string formula)
		{
			// A null or empty formula is ignored, so the cell keeps whatever it held before.
			if (cell != null && !string.IsNullOrEmpty(formula))
			{
				cell.Formula = formula;
			}
		}

		/// <summary>
		/// Sets the cell range ref formula.
		/// </summary>
		/// <param name="cellTo">The cell set the formula</param>
		/// <param name="cellFrom">The cell where the formula point back to.</param>
		public static void SetCellRangeRefFormula(Microsoft.Office.Interop.Excel.Range cellTo, Microsoft.Office.Interop.Excel.Range cellFrom)
		{
			//Set a range ref formula in the cell so that parent/child metadata storage will be available from children
			string rangeFormula = CreateCellRefFormula(cellFrom);
			SetCellFormula(cellTo, rangeFormula);
		}

		/// <summary>
		/// Make name legal for Excel. (max worksheet name is 31 characters).
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		public static string LegalSheetName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				// Null and empty names are returned as they are; callers must handle them before
				// using the result as a sheet name.
				return name;
			}

			StringBuilder sb = new StringBuilder();

			//make legal for Excel first
			int begin = 0;
			int ich;
			// Every illegal character is dropped, not replaced. Example: "Q1/Q2:Data" becomes
			// "Q1Q2Data".
			while (-1 != (ich = name.IndexOfAny(IllegalWorksheetNameChars, begin)))
			{
				sb.Append(name.Substring(begin, ich - begin));
				begin = ich + 1;	//skip the illegal char
			}

			// A begin of 0 means no illegal character was found, so the whole name is copied
			// unchanged.
			if (begin == 0)
			{
				sb.Append(name);
			}
			else if (begin < name.Length)
			{
				sb.Append(name.Substring(begin, name.Length - begin));
			}

			//make sure the final name is not longer than Excel Max worksheet Name 
			if (sb.Length > ExcelOMUtils.MaxWorksheetNameLength)
			{
				sb.Length = ExcelOMUtils.MaxWorksheetNameLength;
			}

			return sb.ToString();
		}

        /// <summary>
        /// Return the currently selected range in the target workbook.
        /// </summary>
        /// <param name="excelWorkbook">The excel workbook.</param>
        /// <returns></returns>
		public static Microsoft.Office.Interop.Excel.Range GetActiveRange(Microsoft.Office.Interop.Excel.Workbook excelWorkbook)
		{
			//remember, may have multiple selection ranges  - active cell works for us
			if (excelWorkbook == null|| excelWorkbook.Application == null || excelWorkbook.Application.ActiveCell == null)
			{
				return null;
			}

			// A selection that is not a range, such as a shape, gives null and falls back to the
			// active cell.
			Microsoft.Office.Interop.Excel.Range selectedRange = excelWorkbook.Application.Selection as Microsoft.Office.Interop.Excel.Range;

			//this could fail when multiple ranges are selected: IUnknown Failure
			if (selectedRange == null)
			{
				selectedRange = excelWorkbook.Application.ActiveCell;
			}
			return selectedRange;
		}

		/// <summary>
		/// Gets the code name of the worksheet.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		/// <returns>
		/// code name (not the sheetname)
		/// </returns>
		/// <remarks>
		/// Touches the VBComponents of the workbook and then checks the code name again to try to get it for the caller.
		/// Intend to use CodeName for calls where the worksheet name has not been set yet.
		/// </remarks>
		public static string GetWorksheetCodename(Microsoft.Office.Interop.Excel.Worksheet worksheet)
		{
			string codeName = worksheet.CodeName;
			if (!String.IsNullOrEmpty(codeName))
			{
				return (codeName);
			}

			//jibber jabber to the components
			Microsoft.Office.Interop.Excel.Workbook wb = worksheet.Parent as Microsoft.Office.Interop.Excel.Workbook;

			// Reading VBComponents gives Excel a reason to assign code names to sheets that have
			// none yet; access to the VBA project must be allowed for this to work.
			Microsoft.Vbe.Interop.VBProject vbp = wb.VBProject;
			Microsoft.Vbe.Interop.VBComponents vbcs = vbp.VBComponents;
			
			vbcs.Item(1);

			//trying over again so name shows up right
			codeName = worksheet.CodeName;
			Logger.CommonLogger.LogVerbose("Worksheet.CodeName returned null. Invoked VBA initialization. CodeName: " + codeName);
			return (codeName);
		}

		//just do this every so often (relative to elapsed time between invocations rather than a multiple of invocations)
		private static DateTime s_nextCompactMemoryTime = DateTime.Now;

		/// <summary>
		/// Compacts the memory and force garbage collection.
		/// </summary>
		/// <param name="forceGC">if set to <c>true</c> [force GC].</param>
		public static void CompactMemory(bool forceGC)
		{
			bool compactWorkbook;
			DateTime now = DateTime.Now;
			// Memory is compacted only when a time limit has passed, not after a number of calls,
			// so frequent calls between deadlines only run GC when forceGC is set.
			compactWorkbook = (now.CompareTo(s_nextCompactMemoryTime) > 0);
			if (Logger.CommonLogger.IsVerbose)
			{
				long gcMem = GC.GetTotalMemory(false);
				string msg = string.Format(@"entry - total memory: {0} next compact time: {1} forceGC: {2} compactWB: {3}", gcMem.ToString(), s_nextCompactMemoryTime.ToLongTimeString(), forceGC, compactWorkbook);
				Logger.CommonLogger.LogVerbose(msg);
			}
			if (false == (compactWorkbook || forceGC))
			{
				Logger.CommonLogger.LogVerbose("exiting: time not elapsed and forceGC = false");
				return;
			}

			if (compactWorkbook)
			{
				CompactCurrentWorkbookMemory();
			}

			// Release the .NET Framework object memory.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();

			if (compactWorkbook)
			{
				// The next deadline is set after the work is done. With CompactMemoryDuration at
				// 5.01, a compact at 10:00:00 allows the next one after about 10:05:01.
				s_nextCompactMemoryTime = DateTime.Now.AddMinutes(CompactMemoryDuration);
			}

			if (Logger.CommonLogger.IsVerbose)
			{
				long gcMem = GC.GetTotalMemory(false);
				string msg = string.Format(@"exiting after GC/compact - total memory: {0} next compact time: {1}", gcMem.ToString(), s_nextCompactMemoryTime.ToLongTimeString());
				Logger.CommonLogger.LogVerbose(msg);
			}
		}

		/// <summary>
		/// These flags are shared by all callers and are not locked, so the first check may run
		/// more than once at the same time.
		/// </summary>
		static bool s_checkVstoV3 = true;
		static bool s_isVstoV3;
		/// <summary>
		/// Gets a value indicating whether this instance is VSTO V3.
		/// </summary>
		/// <value><c>true</c> if this instance is VSTO v3; otherwise, <c>false</c>.</value>
		static bool IsVstoV3
		{
			get
			{
				//check whether the V3 assembly exists
				if (s_checkVstoV3)
				{
					//only check once - not thread safe
					s_checkVstoV3 = false;

					Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
					foreach (Assembly asm in assemblies)
					{
						AssemblyName name = asm.GetName();

						// The runtime is identified by assembly name and major version 9, not by
						// the version of this add-in.
						if (name.Name.Equals("Microsoft.Office.Tools.v9.0") && name.Version.Major == 9)
						{
							s_isVstoV3 = true;
							break;
						}
					}
					if (!s_isVstoV3)
					{
						Logger.CommonLogger.LogVerbose("runtime assembly not found");
					}
				}
				return s_isVstoV3;
			}
		}

		/// <summary>
		/// Let ADE workbook know when non-critical memory is needed. This causes it to dump its caches
		/// (xml of its schemas, data, resources).
		/// </summary>
		static void CompactCurrentWorkbookMemory()
		{
			Microsoft.Office.Interop.Excel.Workbook adeWorkbook = oracle.adf.client.windows.excel.common.workbook.WorkbookContext.Workbook;
			if (adeWorkbook == null)
			{
				Logger.CommonLogger.LogVerbose("CurrentWorkbook not set");
				return;
			}

			//see if we can do this - workaround dependent upon the VSTO 3 proxy manager memory compact for document customizations 
			if (IsVstoV3 == false)
			{
				Logger.CommonLogger.LogVerbose("exiting: not Vsto 3");
				return;
			}

			try
			{
				//Call path: RealProxy.get_TypeInfrastructureManager().get_ProxyManager().CompactIfNecessary()
				BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod;

				// The workbook object seen here is a remoting proxy, and its RealProxy gives
				// access to the proxy manager that holds the cached objects.
				object realProxy = System.Runtime.Remoting.RemotingServices.GetRealProxy(adeWorkbook);
				object typeInfrastructureManager = realProxy.GetType().InvokeMember("get_TypeInfrastructureManager", bindingFlags, null, realProxy, new object[0]);
				object proxyManager = typeInfrastructureManager.GetType().InvokeMember("get_ProxyManager", bindingFlags, null, typeInfrastructureManager, new object[0]);
				proxyManager.GetType().InvokeMember("CompactIfNecessary", bindingFlags, null, proxyManager, new object[0]);

				Logger.CommonLogger.LogVerbose(@"released additional memory for workbook: " + adeWorkbook.Name);
			}
			catch (System.Exception excep)
			{
				Logger.CommonLogger.LogVerbose(excep, "unexpected exception");
			}
		}

		/// <summary>
		/// Excel cell string value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		/// <remarks>
		/// Prefixes a single quote to a non-empty value so that Excel stores it as text.
		/// </remarks>
		static string ExcelCellStringValue(string value)
		{
			// The leading quote makes Excel keep the text as typed, so strings such as "00123" or
			// "=x" are not turned into numbers or formulas. Null and empty values are written
			// without a quote.
			return ((!string.IsNullOrEmpty(value)) ? FormulaSingleQuote + value : value);
		}

		/// <summary>
		/// Gets the cells with constant values.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns></returns>
		public static Range GetCellsWithConstantValues(Range source)
		{
			// SpecialCells on a single cell searches the whole used range of the sheet, so one
			// cell is checked directly instead.
			if (source.Count == 1)
			{
				// if a single cell is in ranges, check if it's a constant cell.
				if (IsSingleCellConstant(source))
				{
					return source;
				}
				else
				{
					// not a constant cell.  return null to not process it.
					return null;
				}
			}

			try
			{
				// When there are no constant cells, SpecialCells raises a COMException, so null
				// means either none were found or the call failed.
				return source.SpecialCells(XlCellType.xlCellTypeConstants, Type.Missing);
			}
			catch (System.Runtime.InteropServices.COMException ce)
			{
				//some spreadsheets will throw an exception when doing .SpecialCell method - try to recover
				Logger.CommonLogger.LogVerbose("SpecialCells produced a COMException: " + ce.Message);
			}

			return null;
		}

		private static bool IsSingleCellConstant(Range cell)
		{
			// HasFormula is a bool for a single cell, which is the only case that reaches here.
			if ((bool)cell.HasFormula)
			{
				return false;
			}
			return !IsSingleCellEmptyOrNull(cell);
		}

		/// <summary>
		/// Determines whether the cell contains a value of null or an empty string.
		/// </summary>
		/// <param name="cell">The cell.</param>
		/// <returns>
		///    <c>true</c> if the cell contains a value of null or an empty string; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>
		/// Cells may be empty in their original state, and may not have a value at all.
		/// </remarks>
		public static bool IsSingleCellEmptyOrNull(Range cell)
		{
			//trap if the value is null object or an empty string - cell.HasFormula is false in both cases.
			object val = cell.Value2;
			if (val == null)
			{
				return true;
			}
			// A cell set to an empty string counts as empty, the same as a cell that never had a
			// value.
			if ((val is string) && (string.IsNullOrEmpty((string)val)))
			{
				return (true);
			}
			return false;
		}

		/// <summary>
		/// Logs worksheet characteristics for debugging purposes.
		/// </summary>
		/// <param name="sheet">The sheet.</param>
		/// <param name="diagnostics">The diagnostics text.</param>
		[System.Diagnostics.Conditional("DEBUG")]
		public static void GetWorksheetDiagnostics(Microsoft.Office.Interop.Excel.Worksheet sheet, ref string diagnostics)
		{
			StringBuilder sb = new StringBuilder();
			if (sheet == null)
			{
				sb.AppendLine("sheet is null");
			}
			else
			{
				try
				{
					sb.AppendLine("Worksheet.Name: " + sheet.Name);
					sb.AppendLine("Worksheet.CodeName: " + sheet.CodeName);
					sb.AppendLine("Worksheet.Index: " + sheet.Index);
					sb.AppendLine("Worksheet.Visible: " + sheet.Visible);
				}
				catch (Exception excep)
				{
					sb.AppendLine(excep.ToString());
				}
			}
			diagnostics = sb.ToString();
		}

		/// <summary>
		/// Gets the open workbooks.
		/// </summary>
		/// <returns>all open workbooks</returns>
		public static HashSet<Workbook> GetOpenWorkbooks()
		{
            Workbooks wbks = ClientContext.Application.Workbooks;
            HashSet<Workbook> list = new HashSet<Workbook>();

            // A HashSet drops repeated references to the same workbook wrapper.
            foreach (Workbook item in wbks)
            {
                list.Add(item);
            }

            return list;
		}

		/// <summary>
		/// The second argument, false, tells CultureInfo to ignore user overrides of the regional
		/// settings, so number and date formats stay fixed.
		/// </summary>
		private static readonly System.Globalization.CultureInfo USCulture = new System.Globalization.CultureInfo(1033, false);
		private static readonly char[] IllegalWorkbookNameChars = new char[] { '*', '[', ']', '/', '?', '<', '>', '"', '|', ':' };
		private static readonly char[] IllegalWorksheetNameChars = new char[] { '*', '[', ']', '\\', '/', '?', ':' };

		/// <summary>
		/// Cell error values as returned by Value2.
		/// </summary>
		public enum CellValueErr : int
		{
			ErrDiv0 = -2146826281,
			ErrNA = -2146826246,
			ErrName = -2146826259,
			ErrNull = -2146826288,
			ErrNum = -2146826252,
			ErrRef = -2146826265,
			ErrValue = -2146826273,
		}
	}
}
