namespace oracle.adf.client.windows.excel.common.compdef
{

	/// <summary>
	/// Describes the image used for a WorksheetRibbonCommand.
	/// </summary>
	public enum WorksheetRibbonCommandImage
	{
		/// <summary>
		/// Generic
		/// </summary>
		Generic,

		/// <summary>
		/// Download client data
		/// </summary>
		Download,

		/// <summary>
		/// Upload client data
		/// </summary>
		Upload,

		/// <summary>
		/// Invoke client query
		/// </summary>
		Search,

		/// <summary>
		/// Find highlighted rows
		/// </summary>
		DeleteRows
	}
}
