using System;

namespace oracle.adf.client.windows.excel.common
{

	/// <summary>
	/// This interface is created to be implemented by component definition classes to facilitate the conversion of 
	/// time zone sensitive data, and checking the time zone conversion mode by time zone conversion component.
	/// </summary>
	public interface ITimeZoneSensitive
	{

		/// <summary>
		/// This method is called by the time zone conversion runtime component to verify if the template is has any time zone sensitive data.
		/// </summary>
		TzSensitivity CheckTzSensitivity();

		/// <summary>
		/// This method is called by the time zone conversion runtime component to convert the time zone sensitive data.
		/// </summary>
		void ConvertTimeZoneSensitiveData(TimeZoneInfo previous, TimeZoneInfo current);
	}
}
