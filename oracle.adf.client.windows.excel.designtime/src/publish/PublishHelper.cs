using System;
using System.Globalization;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.designtime
{
	/// <summary>
	/// Publishes a design-mode workbook: the published workbook opens in runtime mode, carries the
	/// publishing time stamp and the stamp of this client, and keeps its definition (the
	/// _ADFDI_Metadata sheet is left as it is). Where it is saved is up to the subclass; the
	/// workbook is changed in memory only, so its own file stays as it was.
	/// </summary>
	internal abstract class PublishHelper
	{
		/// <summary>The time stamp's form (UTC, sortable).</summary>
		private const string PublishedVersionFormat = "yyyy-MM-dd HH:mm:ss 'UTC'";

		protected PublishHelper(ExcelWorkbook workbook)
		{
			Workbook = workbook;
		}

		protected ExcelWorkbook Workbook { get; private set; }

		internal void Publish()
		{
			WorkbookStartupInfo startupInfo = new WorkbookStartupInfo(Workbook);
			startupInfo.Mode = StartupMode.Runtime;
			startupInfo.PublishedVersion = DateTime.UtcNow.ToString(PublishedVersionFormat, CultureInfo.InvariantCulture);
			new ClientCompatibilty(Workbook, startupInfo).MarkWorkbookForThisClient();

			Logger.CommonLogger.LogVerbose("publishing workbook '{0}' at '{1}'", Workbook, startupInfo.PublishedVersion);
			SavePublishedWorkbook();
		}

		/// <summary>Saves the workbook, now stamped for runtime, where it is published.</summary>
		protected abstract void SavePublishedWorkbook();
	}
}
