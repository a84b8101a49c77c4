namespace oracle.adf.client.windows.excel.common.compdef
{

	/// <summary>
	/// Used to indicate how initialization should occur.
	/// </summary>
	public enum CompDefInit
	{
		/// <summary>
		/// Create an empty instance.
		/// </summary>
		Empty,

		/// <summary>
		/// Create an empty instance and set default property values.
		/// </summary>
		Normalize,

		/// <summary>
		/// Initialize the instance as a new entity (used by clients).
		/// </summary>
		New
	}
}
