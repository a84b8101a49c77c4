namespace oracle.adf.client.windows.excel.common.compdef
{
	/// <summary>
	/// Defines worksheet methods used to enable features on a worksheet.
	/// </summary>
	public enum WorksheetMethodType
	{
		/// <summary>
		/// Worksheet_Method_Down_Sync
		/// </summary>
		DownSync, //0

		/// <summary>
		/// Worksheet_Method_Up_Sync
		/// </summary>
		UpSync, //1

		/// <summary>
		/// Worksheet_Method_Display_Errors
		/// </summary>
		DisplayWorksheetErrors //2
	}
}
