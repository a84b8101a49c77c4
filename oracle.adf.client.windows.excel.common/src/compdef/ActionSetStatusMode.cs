namespace oracle.adf.client.windows.excel.common.compdef
{

	/// <summary>
	/// Defines how an action set should display task status.
	/// </summary>
	public enum ActionSetStatusMode
	{
		/// <summary>
		/// Display status messages in the detail task status bar if available.
		/// If the detail task status bar is not available then display the status in the 
		/// primary task status bar.
		/// </summary>
		Automatic,

		/// <summary>
		/// Always display the status in both the primary and detail task status bars.
		/// </summary>
		BothBarsAlways,

		/// <summary>
		/// Always display status message in primary task status bar.
		/// </summary>
		MainBarOnly,

		/// <summary>
		/// Always display status message in detail task status bar.
		/// </summary>
		DetailBarOnly,

		/// <summary>
		/// Always display status message in a message box instead of a task status bar(s).
		/// </summary>
		MainMessageOnly
	}
}
