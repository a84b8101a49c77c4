using System;
using System.IO;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.designtime
{
	/// <summary>
	/// Publishes for the publish tool: the published workbook is saved as a copy to the output
	/// path, which it replaces.
	/// </summary>
	internal sealed class CommandLinePublishHelper : PublishHelper
	{
		private readonly string m_outputPath;

		internal CommandLinePublishHelper(ExcelWorkbook workbook, string outputPath)
			: base(workbook)
		{
			m_outputPath = outputPath;
		}

		protected override void SavePublishedWorkbook()
		{
			string path = Path.GetFullPath(m_outputPath);
			try
			{
				Workbook.InteropWorkbook.SaveCopyAs(path);
			}
			catch (Exception ex)
			{
				throw new ExcelCommonErrors.CannotSaveXlsFileException(ex, path, ex.Message);
			}
		}
	}
}
