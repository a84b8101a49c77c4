using System;
using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.common.compdef.compatibility
{
    /// <summary>
    /// Exception that indicates that a workbook's metadata could not be parsed.
    /// </summary>
    public sealed class CompDefDeserializationException : AdfdiException
    {
        private const string ExceptionText = "An error was encountered during workbook metadata deserialization.";

        /// <summary>
        /// The top-level message is always the fixed text. The formatted detail becomes the inner
        /// exception, and the cause becomes the inner exception of the detail.
        /// </summary>
        public CompDefDeserializationException(Exception grandchild, string detailMsg, params object[] detailArgs) :
            base(ExceptionText, new AdfdiException(StringHelper.SafeFormat(detailMsg, detailArgs), grandchild))
        {
        }
    }
}
