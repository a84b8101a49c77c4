using System;

namespace oracle.adf.client.windows.excel.designtime.jdev
{
	/// <summary>A project's configuration lacks an expected entry</summary>
	internal sealed class JdevConfigException : Exception
	{
		internal JdevConfigException(string message) : base(message)
		{
		}
	}
}
