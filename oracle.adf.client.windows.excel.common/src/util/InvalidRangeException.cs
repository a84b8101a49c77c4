using System;

namespace oracle.adf.client.windows.excel.common.util
{
    /// <summary>
    /// Encapsulates an exception that we throw when someone
    /// tries inapproprately to map a range onto a set of bindings.
    /// </summary>
    public class InvalidRangeException : Exception
    {
        /// <summary>
        /// The text is left untranslated on purpose. The cause is placed into {0}.
        /// </summary>
        private static readonly string message = "Invalid two-dimensional range: {0}"; // NOI18N
        
        public InvalidRangeException(String cause) : base(String.Format(message, cause))
        {
        }
    }
}
