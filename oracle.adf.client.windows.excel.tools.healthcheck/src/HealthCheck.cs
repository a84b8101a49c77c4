/*
 * Holds health check results and one shared text log. Each HealthCheckItem pairs English and
 * localized names and comments with a result and help text. HealthCheckLogger has a single
 * instance, reached through Logger. Its LogToReport calls append lines to one buffer, and Output
 * returns the whole text.
 */
using System;
using System.Windows.Forms;

using Microsoft.Win32;

using oracle.adf.client.windows.excel.tools.healthcheck.Properties;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    internal sealed class HealthCheckItem
    {
        internal HealthCheckItem(string engName, string name, HealthCheckResult result, string engComment, string comment, string helpText)
        {
            EnglishName = engName;
            Name = name;
            Result = result;
            EnglishComment = engComment;
            Comment = comment;
            HelpText = helpText;
        }

        /// <summary>
        /// Makes an Info item with English text only; the localized name, comment and help text
        /// stay null.
        /// </summary>
        internal HealthCheckItem(string engName, string engComment) : this(engName, null, HealthCheckResult.Info, engComment, null, null)
        {
        }

        internal string EnglishName { get; private set; }
        
        internal string Name { get; private set; }
        
        internal HealthCheckResult Result { get; set; }
        
        internal string EnglishComment { get; set; }
        
        internal string Comment { get; set; }

        internal string HelpText { get; set; }

        internal string VersionString { get; set; }
    }

    internal sealed class HealthCheckLogger
    {
        /// <summary>
        /// Created once, so every caller shares this buffer and sees entries in call order.
        /// </summary>
        private static readonly HealthCheckLogger s_logger = new HealthCheckLogger();

        private System.Text.StringBuilder m_sbLog;

        private HealthCheckLogger()
        {
            m_sbLog = new System.Text.StringBuilder();
        }

        internal static HealthCheckLogger Logger
        {
            get
            {
                return s_logger;
            }
        }

        internal void LogToReport(Exception ex, string fmtStr, params object[] args)
        {
            LogToReport(fmtStr, args);
            // Passing the exception text as an argument, not as the format, keeps braces in it
            // from breaking String.Format.
            LogToReport("{0}", ex.ToString());
        }

        internal void LogToReport(string fmtStr, params object[] args)
        {
            // With no args the text is appended as is, so "{x}" is kept literally.
            m_sbLog.AppendLine(args.Length == 0 ? fmtStr : String.Format(fmtStr, args));
        }

        internal string Output()
        {
            return m_sbLog.ToString();
        }
    }
}
