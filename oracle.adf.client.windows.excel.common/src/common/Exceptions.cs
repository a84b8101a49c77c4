using System;

namespace oracle.adf.client.windows.common
{
    /// <summary>An error of the product.</summary>
    public class AdfdiException : Exception
    {
        public AdfdiException(string message)
            : base(message)
        { }

        public AdfdiException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// An error with a code: its message is the code and the text formatted with the args,
    /// as in "ADFDI-07507: Invalid buffer length (expected 16 but received 12)".
    /// </summary>
    public class XmrException : Exception
    {
        public XmrException(string code, string text, Exception inner, params object[] args)
            : base(code + ": " + StringHelper.SafeFormat(text, args ?? new object[0]), inner)
        {
            ErrorCode = code;
        }

        public string ErrorCode { get; private set; }
    }
}
