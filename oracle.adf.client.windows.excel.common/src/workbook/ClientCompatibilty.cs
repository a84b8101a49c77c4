using System;

using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.version;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common.workbook
{
	/// <summary>
	/// This class can be used to manage the "edited by" and "release number" properties of
	/// ADFdi excel workbooks, allowing the client to know the lowest release number that
	/// has edited the ADFdi workbook, and to ensure that the WLS data access layer is aware
	/// of the capabilities of the applciation that is operating of the ADFdi session.
	/// </summary>
	public sealed class ClientCompatibilty
	{
		internal const string ReleaseVersionFor420AndBeyond = "13.5.2.5.29987";

		/// <summary>
		/// Updates the edited-by and release version stamps through the startup info of the
		/// workbook.
		/// </summary>
		public ClientCompatibilty(ExcelWorkbook workbook, WorkbookStartupInfo wsi)
		{
			if (workbook == null)
			{
				throw new ArgumentNullException("workbook");
			}

			if (wsi == null)
			{
				throw new ArgumentNullException("wsi");
			}

			Workbook = workbook;
			StartupInfo = wsi;
		}

		/// <summary>
		/// Ensures that the workbook makes it obvious to the client of the system
		/// that this client has interacted with it.
		/// </summary>
		public void MarkWorkbookForThisClient()
		{
			string editedByVersion = StartupInfo.EditedByVersion;
			// The client stamp is compared as an exact string, so any other value, including a
			// newer one, is overwritten.
			string ourVersion = "5.2.5.29987";

			if (ourVersion.Equals(editedByVersion))
			{
				Logger.CommonLogger.LogVerbose(
					"not setting EditedBy version release number in workbook '{0}';" +
					" already at: '{1}'", Workbook, ourVersion);
			}
			else
			{
				Logger.CommonLogger.LogVerbose(
					"setting EditedBy version in workbook '{0}' to '{1}', previous: '{2}'", Workbook, ourVersion, editedByVersion);
				StartupInfo.EditedByVersion = ourVersion;
			}

			// the 4.0/4.1 releases have specific (different) "release numbers" that need to set, and we handle that here
			OracleReleaseNumber currentReleaseNumber = StartupInfo.ReleaseVersion;
			// The release number is compared with OracleReleaseNumber.Equals and is only written
			// when it differs, which avoids needless changes to the workbook.
			var expectedReleaseNumber = new OracleReleaseNumber(ReleaseVersionFor420AndBeyond);
			if (expectedReleaseNumber.Equals(currentReleaseNumber))
			{
			    Logger.CommonLogger.LogVerbose(
						"not setting (legacy) version release number in workbook '{0}';" +
						" already at: '{1}'", Workbook, expectedReleaseNumber);
				return;
			}

		    Logger.CommonLogger.LogVerbose(
					"setting (legacy) version release number in workbook '{0}' to '{1}', old version: '{2}'", Workbook, expectedReleaseNumber, currentReleaseNumber);
		    StartupInfo.ReleaseVersion = expectedReleaseNumber;
        }

		private ExcelWorkbook Workbook { get; set; }
		private WorkbookStartupInfo StartupInfo { get; set; }
	}
}
