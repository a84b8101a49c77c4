namespace oracle.adf.client.windows.excel.common.compdef
{
	/// <summary>
	/// Defines workbook methods used to enable features on a workbook.
	/// </summary>
	public enum WorkbookMethod
	{
		/// <summary>
		/// Workbook_Method_Login
		/// </summary>
		Login, //0

		/// <summary>
		/// Workbook_Method_Logout
		/// </summary>
		Logout, //1

		/// <summary>
		/// Workbook_Method_ClearAllData
		/// </summary>
		ClearAllData, //2

		/// <summary>
		/// Workbook_Method_EditOptions
		/// </summary>
		EditOptions, //3

		/// <summary>
		/// Workbook_Method_ViewAboutDialog
		/// </summary>
		ViewAboutDialog, //4

		/// <summary>
		/// Workbook_Method_ToggleStatusViewer
		/// </summary>
		ToggleStatusViewer //5
	}
}
