using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.designtime.res
{
	/// <summary>
	/// A class that contains the error component IDs of the designer parts.
	/// </summary>
	internal static class DTErrors
	{
		/// <summary>
		/// The args are the usage id then its dotted path, matching {0} and {1}.
		/// </summary>
		internal static class WarningPagedefsFileNotFound
		{
			public const string Code = "ADFDI-05500";
			public const string Key = "WarningPagedefsFileNotFound";

			public static string Text { get { return DTErrorResources.WarningPagedefsFileNotFound; } }
			public static string GetMessage(params object[] args) { return "ADFDI-05500" + ": " + Text.SafeFormat(args); }
		}

		internal static class DataBindingRegistryFileLoadingFailure
		{
			public const string Code = "ADFDI-05501";
			public const string Key = "DataBindingRegistryFileLoadingFailure";

			public static string Text { get { return DTErrorResources.DataBindingRegistryFileLoadingFailure; } }
			public static string Message { get { return "ADFDI-05501" + ": " + Text; } }
		}
	}
}
