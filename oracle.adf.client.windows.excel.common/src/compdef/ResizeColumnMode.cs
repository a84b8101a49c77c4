namespace oracle.adf.client.windows.excel.common.compdef
{
	/// <summary>
	/// Modes for how columns may be sized.
	/// </summary>
	public enum ResizeColumnMode
	{
		/// <summary>
		/// Microsoft Excel resizes to table settings.
		/// </summary>
		InheritFromTable, //0

		/// <summary>
		/// Microsoft Excel resizes determined by column values.
		/// </summary>
		Manual, //1

		/// <summary>
		/// Microsoft Excel resizes columns to include the header and its data.
		/// </summary>
		AutoFitWithHeader, //2

		/// <summary>
		/// Microsoft Excel resizes columns to include only its data.
		/// </summary>
		AutoFitWithoutHeader, //3

		/// <summary>
		/// Columns indicated width is the specified width.
		/// </summary>
		SpecifiedWidth //4
	}
}
