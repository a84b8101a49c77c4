/*
 * Gives the checkers a string-formatting call that does not throw on bad input, and a regex-based
 * masking of text before it is logged.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    internal static class StringHelper
    {
        #region Fields

        internal const string SensitiveInfoMask = "{user profile directory}";

        #endregion

        #region Methods

        /// <summary>
        /// Returns readable text on every failure. A null fmt gives "fmt is null"; null args gives
        /// fmt plus ", args is null". A FormatException gives the format, the exception message in
        /// brackets, and each argument in parentheses, and logs the exception. Example:
        /// SafeFormat("{0} {1}", "a") returns "{0} {1} [message](a)". Any other exception,
        /// including one raised while building that fallback, returns fmt unchanged.
        /// </summary>
        internal static string SafeFormat(
            string fmt, params object[] args)
        {
            if (fmt == null)
            {
                return "fmt is null";
            }

            if (args == null)
            {
                return fmt + ", args is null";
            }

            try
            {
                try
                {
                    return string.Format(fmt, args);
                }
                catch (System.FormatException e)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(fmt);
                    sb.Append(" [").Append(e.Message).Append("]");
                    foreach (object arg in args)
                    {
                        sb.Append("(").Append(arg).Append(")");
                    }
                    string sf = sb.ToString();
                    HealthCheckLogger.Logger.LogToReport(e.ToString());
                    return sf;
                }
            }
            catch (System.Exception)
            {
                return fmt;
            }
        }

        #endregion

        #region Sensitive Info Replacement

        /// <summary>
        /// Defines the patterns (regular expression) that will be
        /// substituted by a 'mask'. Used in log lines.
        /// </summary>
        internal static List<KeyValuePair<string, string>> SensitiveInfoPatterns { get; set; }

        /// <summary>
        /// Applies every pattern in list order to the output of the previous one, so later patterns
        /// see already-masked text. Keys are regex patterns and values are replacement strings. The
        /// list must be assigned before the first call.
        /// </summary>
        internal static string ReplaceSensitiveInfo(string inputString)
        {
            string returnString = inputString;

            foreach (KeyValuePair<string, string> kvPair in StringHelper.SensitiveInfoPatterns)
            {
                returnString = Regex.Replace(returnString, kvPair.Key, kvPair.Value);
            }

            return returnString;
        }

        #endregion
    }
}
