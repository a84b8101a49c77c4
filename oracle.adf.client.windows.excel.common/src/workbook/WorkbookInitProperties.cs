using System;
using System.Collections.Generic;
using System.Text;

using oracle.adf.client.windows.common.internet;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.workbook
{
	// This class is not meant to be instantiated directly.  It is only used for
	// manipulation of workbook-level init properties datum.  This class has two
	// client that are "friends" (but not members).  ClientStartupHelper uses
	// this class to write the workbook-level init properties, and WorkbookStartupInfo
	// uses this class to read the workbook-level init properties.
	internal sealed class WorkbookInitProperties
	{
	    private const string InitPropertiesStartTag = "[ADFDIPARAM_BEG]";
	    private const string InitPropertiesEndTag = "[ADFDIPARAM_END]";
	    private const string InitPropertiesItemSeparator = "/";
	    private const string InitPropertiesNVSeparator = "=";

	    private const int InitPropertiesStartTagOffset = 0;
        /// <summary>
        /// The offsets use the length constants declared below them. Const values are already fixed
        /// at compile time, so the order of declaration does not matter here.
        /// </summary>
        private static readonly int WorkbookModeOffset = InitPropertiesStartTag.Length;
        private static readonly int WorkbookAppRootOffset = WorkbookModeOffset + WorkbookModeLen;
        private static readonly int WorkbookParametersOffset = WorkbookAppRootOffset + WorkbookAppRootLen;
        private static readonly int InitPropertiesEndTagOffset = WorkbookParametersOffset + WorkbookParametersLen;

	    private const int WorkbookModeLen = 16;
	    private const int WorkbookAppRootLen = 2048;
	    private const int WorkbookParametersLen = 2048;

	    private const char InitPropertiesPadChar = ' ';
	    private static readonly char[] InitPropertiesPadCharArray = new char[] { InitPropertiesPadChar };

	    private static readonly int WorkbookParamBufLen =
	        InitPropertiesStartTag.Length + WorkbookModeLen + WorkbookAppRootLen +
	        WorkbookParametersLen + InitPropertiesEndTag.Length;

	    private string m_mode;
	    private string m_appRoot;
	    private Dictionary<string, string> m_parameters;

	    internal WorkbookInitProperties()
		{
		}

	    internal WorkbookInitProperties(char[] buffer)
		{
			// should always be at least as large as we create it.  Other clients may have
			// larger values, forcing a larger buffer, or there may be garbage after all of
			// our populated values due to existing file content or string operations (e.g.,
			// string truncate), so we don't guarantee that we support strings beyond
			// our data.
			if (buffer.Length != WorkbookParamBufLen)
			{
				throw new ExcelCommonErrors.ParamBadBuffLenException(buffer.Length);
			}

			// use the helper methods to break apart the fixed-sized buffer based upon the
			// start/end tags, but don't assume that end tag follows start tag, as it might in
			// the future.
			string startTag = new string(buffer, InitPropertiesStartTagOffset, InitPropertiesStartTag.Length);
			if (!startTag.Equals(InitPropertiesStartTag))
			{
				throw new ExcelCommonErrors.ParamBadStartTagException(startTag);
			}

			string endTag = new string(buffer, InitPropertiesEndTagOffset, InitPropertiesEndTag.Length);
			if (!endTag.Equals(InitPropertiesEndTag))
			{
				throw new ExcelCommonErrors.ParamBadEndTagException(endTag);
			}

			// Trailing pad spaces are removed, so a value that really ends in spaces does not
			// round-trip.
			m_mode = new string(buffer, WorkbookModeOffset, WorkbookModeLen).TrimEnd(InitPropertiesPadCharArray);
			m_appRoot = new string(buffer, WorkbookAppRootOffset, WorkbookAppRootLen).TrimEnd(InitPropertiesPadCharArray);

			string parameters = new string(buffer, WorkbookParametersOffset, WorkbookParametersLen).TrimEnd(InitPropertiesPadCharArray);
			SetParameters(parameters);
		}

		// build a char[] buffer out of the WorkbookInitProperties instance
		private char[] GetBuffer()
		{
			char[] buffer = new char[WorkbookParamBufLen];

			CharCopy(InitPropertiesStartTag, buffer, InitPropertiesStartTagOffset,
					InitPropertiesStartTag.Length, InitPropertiesPadChar);
			CharCopy(m_mode, buffer, WorkbookModeOffset, WorkbookModeLen, InitPropertiesPadChar);
			CharCopy(m_appRoot, buffer, WorkbookAppRootOffset, WorkbookAppRootLen, InitPropertiesPadChar);
			
			// Parameters that do not fit in 2048 characters are dropped silently here because
			// leftovers is null.
			string parameters = GetParametersAsString(m_parameters, null);
			CharCopy(parameters, buffer, WorkbookParametersOffset, WorkbookParametersLen, InitPropertiesPadChar);
			
			CharCopy(InitPropertiesEndTag, buffer, InitPropertiesEndTagOffset,
					InitPropertiesEndTag.Length, InitPropertiesPadChar);
			
			return buffer;
		}

		// Get a string built from the char[] buffer
		internal string GetString()
		{
			return new string(GetBuffer());
		}

		// getter/setter methods
		internal string GetMode()
		{
			return m_mode;
		}

		internal void SetMode(string mode)
		{
			// A null mode is allowed and is written as all padding.
			if ((mode != null) && (mode.Length > WorkbookModeLen))
			{
				throw new ExcelCommonErrors.ParamBadModeLenException(mode.Length);
			}

			Logger.CommonLogger.LogVerbose("Changing mode from {0} to {1}", m_mode, mode);

			m_mode = mode;
		}

		internal string GetAppRoot()
		{
			return m_appRoot;
		}

		internal void SetAppRoot(string appRoot)
		{
			if ((appRoot != null ) && (appRoot.Length > WorkbookAppRootLen))
			{
				throw new ExcelCommonErrors.ParamBadApprootLenException(appRoot.Length);
			}
			m_appRoot = appRoot;
		}

		internal Dictionary<string, string> GetParameters()
		{
			return m_parameters;
		}

		internal void SetParameters(Dictionary<string, string> parameters)
		{
			// The parameters go through encoding and then parsing, so keys and values are stored
			// in their decoded form and any pairs that do not fit are lost.
			SetParameters(GetParametersAsString(parameters, null));
		}


		// Helper method to copy a string to a buffer at a specific offset.  If the string
		// is undefined (null), or shorter than the destination length, pad it with the
		// 'fill' character specified.  Protect against strings that are too long, indicating
		// an error.
		private static void CharCopy(string str, char[] buffer, int dstOffset, int dstLen, char fill)
		{
			// always do a fill pad for any 'left over space'.  This allows us to
			// use a StringBuilder or assume truncation for long strings, and guarantees
			// that we blank out existing values if we update a workbook.
			// NOTE: this is not a high-performance ipmlementation.  Not going to sweat it
			// because it really won't get used much.
			string fillStr = new string(fill, dstLen);
			fillStr.CopyTo(0, buffer, dstOffset, dstLen);

			if (str != null)
			{
				int length = str.Length;
				if (length > 0)
				{
					if (length > dstLen)
					{
						throw new ExcelCommonErrors.ParamCopyLenException(dstLen, length);
					}

					str.CopyTo(0, buffer, dstOffset, length);
				}
			}
		}

		// Helper method to parse name/value pairs into the member variable m_parameters
		private void SetParameters(string parameters)
		{
			m_parameters = new Dictionary<string, string>();

			// optional
			if (parameters == null || parameters.Length == 0) return;

			// Check against the defined max length
			if (parameters.Length > WorkbookParametersLen)
			{
				throw new ExcelCommonErrors.ParamBadParametersLenException(parameters.Length);
			}

			// break apart into items delimited by InitPropertiesItemSeparator
			var items = parameters.Split(new [] {InitPropertiesItemSeparator}, StringSplitOptions.None);
			foreach (string item in items)
			{
				// protect against incorrect separator/delimiter usage
				if (item == null || item.Length == 0) continue;

				// <name>=<value>
				string[] nv = item.Split(new [] {InitPropertiesNVSeparator}, StringSplitOptions.None);
				string name = InternetUtils.UrlDecode(nv[0]);
					// this is required to allow us to have zero-length values (flattened nulls)
				string value = (nv[1] == null) ? string.Empty : InternetUtils.UrlDecode(nv[1]);
				m_parameters.Add(name, value);
			}
		}

		// GetParametersAsString will take a Dictionary and build a string with contents of the form
		//		<name>=<value>/<name>=<value>/<name>=<value> where the <name> and <value>
		//		must be Url encoded.
		// The leftovers argument is designed to be used by clients that require all of the
		// firstRow to be copied, even if there are too many to be expressed with just
		// this set.  We are gentle and don't complain for a null or empty dictionary,
		// nor for a leftovers argument whose value is null.
		internal static string GetParametersAsString(Dictionary<string, string> parameters,
		                                             Dictionary<string, string> leftovers)
		{
			// this is a utility for other ADFdi utilities, so don't do any nasty truncation
			var sb = new StringBuilder();
			if (parameters != null)
			{
				foreach (string key in parameters.Keys)
				{
					var encodedKey = InternetUtils.UrlEncode(key);

					string value = parameters[key];
					var encodedValue = InternetUtils.UrlEncode(value);

					string newPairStr = encodedKey + InitPropertiesNVSeparator + encodedValue;
					// The separator is counted toward the limit, so the joined string never
					// exceeds 2048 characters.
					if (sb.Length > 0)
						newPairStr = InitPropertiesItemSeparator + newPairStr;

					// A pair that does not fit is skipped, and a later, shorter pair may still be
					// added, so the order is not kept strictly.
					if (!Append(sb, newPairStr, WorkbookParametersLen) && leftovers != null)
					{
						leftovers.Add(key, value);
					}
				}
			}

			return sb.ToString();
		}

		private static bool Append(StringBuilder sb, string value, int max)
		{
			if ((sb.Length + value.Length) <= max)
			{
				sb.Append(value);
				return true;
			}
			return false;
		}
	}
}
