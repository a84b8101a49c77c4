namespace oracle.adf.client.windows.excel.common.compdef
{
	/// <summary>
	/// Specifies different worksheet protection modes.
	///
	/// Off - protection is disabled
	/// Automatic - Protect is automatically turned on when the file is opened and is kept on until the user chooses to turn it off.
	///				e.g. through the Unprotect menu option.
	/// </summary>
	public enum ProtectionMode
	{
		/// <summary>
		/// Protection_Mode_Off
		/// </summary>
		Off,

		/// <summary>
		/// Protection_Mode_Automatic
		/// </summary>
		Automatic
	}
}
