/*
 * Converts a workbook's startup mode, application root and name/value parameters to and from one
 * fixed-width character buffer, and checks such a buffer when reading it. The buffer is a start
 * tag, then three space-padded fields, then an end tag, all at fixed offsets. The buffer
 * constructor checks the length and both tags, slices out each field and trims its trailing
 * spaces; getBuffer pads each value back into its slot. Parameters are held as a dictionary but
 * always pass through their encoded form, so reading and writing share the same URL-encoded
 * "name=value/name=value" format and the same 2048-character limit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using oracle.adf.client.windows.common.internet;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// Fixed-length text buffer holding the startup mode, the application root
    /// and the parameters of a workbook.
    /// </summary>
    public class WorkbookParams
    {
        private const string WorkbookParamStartTag = "[ADFDIPARAM_BEG]";
        private const string WorkbookParamEndTag = "[ADFDIPARAM_END]";
        private const string WorkbookParamItemSeparator = "/";
        private const string WorkbookParamNVSeparator = "=";
        private const int WorkbookParamStartTagOffset = 0;
        private const int WorkbookModeLen = 16;
        private const int WorkbookAppRootLen = 2048;
        private const int WorkbookParametersLen = 2048;
        private const char WorkbookParamPadChar = ' ';

        /// <summary>
        /// The offsets follow from the field lengths: the start tag is at 0 (16 characters), the
        /// mode at 16, the application root at 32, the parameters at 2080 and the end tag at 4128.
        /// </summary>
        private static readonly int WorkbookModeOffset = WorkbookParamStartTagOffset + WorkbookParamStartTag.Length;
        private static readonly int WorkbookAppRootOffset = WorkbookModeOffset + WorkbookModeLen;
        private static readonly int WorkbookParametersOffset = WorkbookAppRootOffset + WorkbookAppRootLen;
        private static readonly int WorkbookParamEndTagOffset = WorkbookParametersOffset + WorkbookParametersLen;
        private static readonly char[] WorkbookParamPadCharArray = new char[] { WorkbookParamPadChar };

        /// <summary>
        /// With both tags 16 characters long, this totals 16 + 16 + 2048 + 2048 + 16 = 4144
        /// characters, and a buffer of any other length is rejected.
        /// </summary>
        public static readonly int WorkbookParamBufLen = WorkbookParamStartTag.Length + WorkbookModeLen
            + WorkbookAppRootLen + WorkbookParametersLen + WorkbookParamEndTag.Length;

        private string m_mode;
        private string m_appRoot;
        /// <summary>
        /// Stays null until a buffer is read or setParameters is called; if it is still null,
        /// getBuffer writes an empty parameters field.
        /// </summary>
        private Dictionary<string, string> m_parameters;

        public WorkbookParams()
        {
        }

        public WorkbookParams(char[] buffer)
        {
            // The length is checked first so that the fixed-offset slices below cannot run past
            // the end of the array.
            if (buffer.Length != WorkbookParamBufLen)
            {
                throw new ExcelCommonErrors.ParamBadBuffLenException(new object[] { WorkbookParamBufLen, buffer.Length });
            }

            string startTag = new string(buffer, WorkbookParamStartTagOffset, WorkbookParamStartTag.Length);
            if (!startTag.Equals(WorkbookParamStartTag))
            {
                throw new ExcelCommonErrors.ParamBadStartTagException(new object[] { WorkbookParamStartTag, startTag });
            }

            string endTag = new string(buffer, WorkbookParamEndTagOffset, WorkbookParamEndTag.Length);
            if (!endTag.Equals(WorkbookParamEndTag))
            {
                throw new ExcelCommonErrors.ParamBadEndTagException(new object[] { WorkbookParamEndTag, endTag });
            }

            // Trailing spaces are treated as padding, so a value that ended in spaces comes back
            // without them. A field written from null or empty reads back as an empty string, not
            // null.
            m_mode = new string(buffer, WorkbookModeOffset, WorkbookModeLen).TrimEnd(WorkbookParamPadCharArray);
            m_appRoot = new string(buffer, WorkbookAppRootOffset, WorkbookAppRootLen).TrimEnd(WorkbookParamPadCharArray);
            string parameters = new string(buffer, WorkbookParametersOffset, WorkbookParametersLen).TrimEnd(WorkbookParamPadCharArray);
            setParameters(parameters);
        }

        public char[] getBuffer()
        {
            char[] buffer = new char[WorkbookParamBufLen];
            charCopy(WorkbookParamStartTag, buffer, WorkbookParamStartTagOffset, WorkbookParamStartTag.Length, WorkbookParamPadChar);
            charCopy(m_mode, buffer, WorkbookModeOffset, WorkbookModeLen, WorkbookParamPadChar);
            charCopy(m_appRoot, buffer, WorkbookAppRootOffset, WorkbookAppRootLen, WorkbookParamPadChar);
            // The dictionary is re-encoded here, and because the left-over dictionary passed is
            // null, pairs that no longer fit the 2048-character field are left out rather than
            // raising an error.
            string parameters = getParametersAsString(m_parameters, null);
            charCopy(parameters, buffer, WorkbookParametersOffset, WorkbookParametersLen, WorkbookParamPadChar);
            charCopy(WorkbookParamEndTag, buffer, WorkbookParamEndTagOffset, WorkbookParamEndTag.Length, WorkbookParamPadChar);
            return buffer;
        }

        public string getString()
        {
            return new string(getBuffer());
        }

        public string getMode()
        {
            return m_mode;
        }

        public void setMode(string mode)
        {
            // Null is accepted here and is later written as a field of spaces only.
            if (mode != null && mode.Length > WorkbookModeLen)
            {
                throw new ExcelCommonErrors.ParamBadModeLenException(new object[] { WorkbookModeLen, mode.Length });
            }
            m_mode = mode;
        }

        public string getAppRoot()
        {
            return m_appRoot;
        }

        public void setAppRoot(string appRoot)
        {
            if (appRoot != null && appRoot.Length > WorkbookAppRootLen)
            {
                throw new ExcelCommonErrors.ParamBadApprootLenException(new object[] { WorkbookAppRootLen, appRoot.Length });
            }
            m_appRoot = appRoot;
        }

        /// <summary>
        /// Returns the stored dictionary itself, not a copy; entries added through it are only
        /// measured against the field length when getBuffer re-encodes them.
        /// </summary>
        public Dictionary<string, string> getParameters()
        {
            return m_parameters;
        }

        /// <summary>
        /// Going through the string form builds a fresh dictionary and drops any pairs past the
        /// 2048-character limit; a null argument gives an empty dictionary.
        /// </summary>
        public void setParameters(Dictionary<string, string> parameters)
        {
            setParameters(getParametersAsString(parameters, null));
        }

        /// <summary>
        /// Writes str left-aligned into the dstLen slot at dstOffset and fills the rest with the
        /// fill character; for example, "RT" in the 16-character mode slot becomes "RT" followed by
        /// 14 spaces. A null or empty str leaves the slot all fill, and a longer str throws after
        /// the slot has already been blanked.
        /// </summary>
        private static void charCopy(string str, char[] buffer, int dstOffset, int dstLen, char fill)
        {
            string padding = new string(fill, dstLen);
            padding.CopyTo(0, buffer, dstOffset, dstLen);

            if (str != null)
            {
                int length = str.Length;
                if (length > 0)
                {
                    if (length > dstLen)
                    {
                        throw new ExcelCommonErrors.ParamCopyLenException(new object[] { dstLen, length });
                    }
                    str.CopyTo(0, buffer, dstOffset, length);
                }
            }
        }

        /// <summary>
        /// Parses "name=value" items separated by "/" and URL-decodes each part. Empty items, as
        /// between "a=1//b=2", are skipped, and an item with no "=" gets an empty value. Only the
        /// text between the first and second "=" becomes the value, and a repeated name makes
        /// Dictionary.Add throw. m_parameters is replaced before the length check, so an over-long
        /// string leaves it empty.
        /// </summary>
        private void setParameters(string parameters)
        {
            m_parameters = new Dictionary<string, string>();
            if (parameters != null && parameters.Length > 0)
            {
                if (parameters.Length > WorkbookParametersLen)
                {
                    throw new ExcelCommonErrors.ParamBadParametersLenException(new object[] { WorkbookParametersLen, parameters.Length });
                }

                string[] items = parameters.Split(new string[] { WorkbookParamItemSeparator }, StringSplitOptions.None);
                foreach (string item in items)
                {
                    if (item != null && item.Length != 0)
                    {
                        string[] nameValue = item.Split(new string[] { WorkbookParamNVSeparator }, StringSplitOptions.None);
                        string name = InternetUtils.UrlDecode(nameValue[0]);
                        string value = (nameValue.Length < 2 || nameValue[1] == null)
                            ? string.Empty
                            : InternetUtils.UrlDecode(nameValue[1]);
                        m_parameters.Add(name, value);
                    }
                }
            }
        }

        /// <summary>
        /// Encodes the pairs in the dictionary's enumeration order and stops at the first pair that
        /// would push the string past 2048 characters; later pairs are not tried, even shorter
        /// ones. That pair and every pair after it go to leftOvers when one is given. For example,
        /// with 2040 characters already used, "/x=12345678" (11 characters) would reach 2051 and is
        /// left out.
        /// </summary>
        private static string getParametersAsString(Dictionary<string, string> parameters, Dictionary<string, string> leftOvers)
        {
            StringBuilder sb = new StringBuilder();
            bool overflow = false;

            if (parameters != null)
            {
                foreach (string key in parameters.Keys)
                {
                    string encodedName = InternetUtils.UrlEncode(key);
                    string value = parameters[key];
                    string encodedValue = InternetUtils.UrlEncode(value);

                    if (!overflow)
                    {
                        string item = encodedName + WorkbookParamNVSeparator + encodedValue;
                        if (sb.Length > 0)
                        {
                            item = WorkbookParamItemSeparator + item;
                        }
                        overflow = !append(sb, item, WorkbookParametersLen);
                    }

                    if (overflow && leftOvers != null)
                    {
                        leftOvers.Add(key, value);
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Appends only when the result stays within max, and an exact fit, where sb.Length +
        /// value.Length equals max, is still accepted.
        /// </summary>
        private static bool append(StringBuilder sb, string value, int max)
        {
            if (sb.Length + value.Length <= max)
            {
                sb.Append(value);
                return true;
            }
            return false;
        }
    }
}
