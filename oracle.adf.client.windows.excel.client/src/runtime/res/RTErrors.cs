using System;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.runtime.res
{
    /// <summary>
    /// The runtime's error codes, in the pattern of ExcelCommonErrors: each exception class passes
    /// its code and its text (the library's) to XmrException with the args.
    /// </summary>
    public static class RTErrors
    {
        /// <summary>
        /// The single arg is the detail shown as {0}.
        /// </summary>
        public sealed class UnexpectedAutomationErrorException : XmrException
        {
            public UnexpectedAutomationErrorException(params object[] args)
                : base("ADFDI-05600", ExcelCommonErrorResources.ErrorUnexpectedAutomationError, null, args)
            { }
        }
    }
}
