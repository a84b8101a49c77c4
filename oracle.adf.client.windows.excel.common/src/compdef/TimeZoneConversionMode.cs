namespace oracle.adf.client.windows.excel.common.compdef
{
	/// <summary>
	/// Descibe how time zone sensitive are converted.
	/// </summary>
	public enum TimeZoneConversionMode
	{
		/// <summary>
		/// Convert time zone sensitive data. 
		/// </summary>
		Automatic = 0,

		/// <summary>
		/// Do not convert time zone sensitive data. 
		/// </summary>
		Off = 1
	}
}
