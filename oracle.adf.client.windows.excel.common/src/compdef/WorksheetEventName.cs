namespace oracle.adf.client.windows.excel.common.compdef
{
	/// <summary>
	/// Defines workbook events that handled in client code.
	/// </summary>
	public enum WorksheetEventName
	{
		/// <summary>
		/// Worksheet_Event_Startup
		/// </summary>
		Startup, //0

		/// <summary>
		/// Worksheet_Event_Shutdown
		/// </summary>
		Shutdown, //1

		/// <summary>
		/// Worksheet_Event_Activate
		/// </summary>
		Activate, //2

		/// <summary>
		/// Worksheet_Event_Deactivate
		/// </summary>
		Deactivate //3
	}
}
