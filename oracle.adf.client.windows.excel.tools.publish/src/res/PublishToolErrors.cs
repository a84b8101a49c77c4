using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.tools.publish.res
{
    [GeneratedCodeAttribute("oracle.adf.client.windows.dev.XmrGenerator", "3.1.3.0")]
    [ExcludeFromCodeCoverage]
    public static class PublishToolErrors
    {
        #region Sub-Types

        internal sealed class WorkbookNotEnabledException : XmrException
        {

            #region Ctors

            internal WorkbookNotEnabledException(params object[] args) : this(null, args) { }

            internal WorkbookNotEnabledException(System.Exception inner, params object[] args) : base(Code, Text, inner, args) { }

            #endregion

            #region Contents

            internal static string Text
            {
                get { return PublishToolErrorResources.WorkbookNotEnabled; }
            }

            internal const string Code = "ADFDI-06000";
            internal const string Key = "WorkbookNotEnabled";

            #endregion
        }

        internal sealed class UnexpectedPublishException : XmrException
        {

            #region Ctors

            internal UnexpectedPublishException(params object[] args) : this(null, args) { }

            internal UnexpectedPublishException(System.Exception inner, params object[] args) : base(Code, Text, inner, args) { }

            #endregion

            #region Contents

            internal static string Text
            {
                get { return PublishToolErrorResources.UnexpectedPublish; }
            }

            internal const string Code = "ADFDI-06001";
            internal const string Key = "UnexpectedPublish";

            #endregion
        }

        internal static class ErrorArgumentsParsingFailure
        {

            #region Contents

            internal static string Text
            {
                get { return PublishToolErrorResources.ErrorArgumentsParsingFailure; }
            }

            internal static string Message
            {
                get { return Text + " (" + Code + ")"; }
            }

            internal const string Code = "ADFDI-06002";
            internal const string Key = "ErrorArgumentsParsingFailure";

            #endregion
        }

        internal static class ErrorArgumentsNumberInvalid
        {

            #region Contents

            internal static string Text
            {
                get { return PublishToolErrorResources.ErrorArgumentsNumberInvalid; }
            }

            internal static string GetMessage(params object[] args)
            {
                return StringHelper.SafeFormat(Text, args) + " (" + Code + ")";
            }

            internal const string Code = "ADFDI-06003";
            internal const string Key = "ErrorArgumentsNumberInvalid";

            #endregion
        }

        internal sealed class SourcePathRelativeException : XmrException
        {

            #region Ctors

            internal SourcePathRelativeException(params object[] args) : this(null, args) { }

            internal SourcePathRelativeException(System.Exception inner, params object[] args) : base(Code, Text, inner, args) { }

            #endregion

            #region Contents

            internal static string Text
            {
                get { return PublishToolErrorResources.SourcePathRelative; }
            }

            internal const string Code = "ADFDI-06005";
            internal const string Key = "SourcePathRelative";

            #endregion
        }

        #endregion
    }
}
