namespace oracle.adf.client.windows.excel.common.compdef
{
	/// <summary>
	/// Specifies the type of in-app UI context.
	/// </summary>
	public enum DialogTarget
	{
		/// <summary>
		/// Microsoft Excel pop-up.
		/// </summary>
		Popup,

		/// <summary>
		/// Microsoft Excel task pane.
		/// </summary>
		TaskPane

	}
}
