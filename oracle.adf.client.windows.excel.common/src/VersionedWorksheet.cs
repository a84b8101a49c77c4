/*
 * Stores a version string in one worksheet cell and compares it with the version a caller expects.
 * Reading through the three-argument GetWorksheetVersion has a side effect: a blank or "0" cell is
 * taken as the default version and written back. CheckAndSetWorksheetVersion only reports whether
 * the versions match. CheckWorksheetVersionAndClear clears the sheet on a mismatch and stamps it
 * with the expected version.
 */
using System;

using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common
{
	public static class VersionedWorksheet
	{
		/// <summary>
		/// The version assumed for a blank cell or a cell holding "0".
		/// </summary>
		private const string DefaultVersion = "1";

		public static bool CheckAndSetWorksheetVersion(ExcelWorksheet worksheet,
													   string expectedVersion,
													   string versionNumberCellAddr)
		{
			// The only write here is the default back-fill. For example, a blank cell checked
			// against "2" becomes "1", and the method returns false.
			string versionStr = GetWorksheetVersion(worksheet, versionNumberCellAddr, DefaultVersion);
			if (versionStr.Equals(expectedVersion))
			{
				return true;
			}

			// we're not going to modify any existing data: let the caller figure out what to do
			// with any existing data associated with the old version
			return false;
		}

		public static void CheckWorksheetVersionAndClear(ExcelWorksheet worksheet,
														 string expectedVersion,
														 string versionCellAddr)
		{
			string worksheetVersion = GetWorksheetVersion(worksheet, versionCellAddr, DefaultVersion);
			if (!expectedVersion.Equals(worksheetVersion))
			{
				worksheet.Clear();
				// The version is written after Clear, so the cleared sheet carries the expected
				// version.
				SetWorksheetVersion(worksheet, expectedVersion, versionCellAddr);
			}
		}

		public static string GetWorksheetVersion(ExcelWorksheet worksheet, string versionNumberCellAddr)
		{
			if (worksheet == null)
			{
				throw new ArgumentNullException("worksheet");
			}

			ExcelRange versionNumberCell = worksheet.GetRange(versionNumberCellAddr);
			if (versionNumberCell == null)
			{
				// A missing cell and an empty cell both give "", which the three-argument overload
				// treats as the default version.
				return String.Empty;
			}

			object value = versionNumberCell.Value2;
			if (value == null)
			{
				return String.Empty;
			}

			// Value2 may hold a number rather than text, so ToString is used; a numeric 2 gives
			// "2".
			return value.ToString();
		}

		public static string GetWorksheetVersion(ExcelWorksheet worksheet, string versionNumberCellAddr, string defaultVer)
		{
			string versionStr = GetWorksheetVersion(worksheet, versionNumberCellAddr);
			// Both "" and "0" map to defaultVer, which is also written back, so later reads see it
			// directly.
			if (String.IsNullOrEmpty(versionStr) || versionStr.Equals("0"))
			{
				// missing backup file version indicates "legacy" backup (prior to version 1)
			    versionStr = defaultVer;
				SetWorksheetVersion(worksheet, versionStr, versionNumberCellAddr);
			}
			return versionStr;
		}

		public static void SetWorksheetVersion(ExcelWorksheet worksheet, string version, string versionNumberCellAddr)
		{
			if (worksheet == null)
			{
				throw new ArgumentNullException("worksheet");
			}

			var versionNumberCell = worksheet.GetRange(versionNumberCellAddr);
			if (versionNumberCell != null)
			{
				// Null is written as an empty string, which the next read maps back to the default
				// version.
				var value = version != null ? version : String.Empty;
				versionNumberCell.Value2 = value;
				Logger.CommonLogger.LogVerbose(
					"Set version in worksheet. {0}, Address: {1}, Value: {2}", worksheet, versionNumberCellAddr, value);
			}
			else
			{
				// A missing cell is only logged; nothing is thrown and nothing is written.
				Logger.CommonLogger.LogVerbose(
					"Version cell in worksheet is null. {0}, Address: {1}", worksheet, versionNumberCellAddr);
			}
		}
	}
}
