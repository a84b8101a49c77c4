namespace oracle.adf.client.windows.excel.common.compdef
{
	/// <summary>
	/// Modes for how columns may be sized.
	/// </summary>
	public enum TableResizeColumnsMode
	{
		/// <summary>
		/// The Manual resize mode is also called UseColumnValue Mode
		/// </summary>
		UseColumnValue,

		/// <summary>
		/// The AutoFitWithHeader resize mode is also called AutoFitAllWithHeader Mode
		/// </summary>
		AutoFitAllWithHeader,

		/// <summary>
		/// The AutoFitWithoutHeader resize mode is also called AutoFitAllWithoutHeader Mode
		/// </summary>
		AutoFitAllWithoutHeader
	}
}
