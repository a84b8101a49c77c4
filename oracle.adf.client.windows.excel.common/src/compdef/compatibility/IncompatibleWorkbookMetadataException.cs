/*
 * Reports workbook metadata that this client cannot support. The fixed ExceptionText becomes the
 * outer message, and the formatted detail is wrapped in an inner AdfdiException, which also
 * carries any causing exception.
 */
using System;
using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.common.compdef.compatibility
{
    /// <summary>
    /// Exception that indicates a workbook contains metadata that this client does not support.
    /// </summary>
    public sealed class IncompatibleWorkbookMetadataException : AdfdiException
    {
        private const string ExceptionText = "Incompatible workbook metadata was encountered.";

        /// <summary>
        /// Use this form when there is no underlying exception; the cause passed on to the inner
        /// exception is null.
        /// </summary>
        public IncompatibleWorkbookMetadataException(string detailMsg, params object[] detailArgs) 
            :this(null, detailMsg, detailArgs)
        {
        }

        public IncompatibleWorkbookMetadataException(Exception grandchild, string detailMsg, params object[] detailArgs) :
            base(ExceptionText, new AdfdiException(StringHelper.SafeFormat(detailMsg, detailArgs), grandchild))
        {
        }
    }
}
