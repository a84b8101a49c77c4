/*
 * Formats text without throwing. A null format, null args or a bad format string all give readable
 * fallback text instead of an exception. Because it is an extension method, it can be called as
 * fmt.SafeFormat(args).
 */
using System;
using System.Text;
using oracle.adf.client.windows.common.logging;

namespace oracle.adf.client.windows.common
{
    public static class StringHelper
    {
        public static string SafeFormat(this string fmt, params object[] args)
        {
            if (fmt == null)
            {
                return "fmt is null";
            }

            // Reached only when null is passed as the array itself, not as a single argument.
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
                catch (FormatException e)
                {
                    // For example, SafeFormat("{1}", "a") gives "{1} [" plus the exception message
                    // plus "](a)", so every argument stays visible.
                    StringBuilder sb = new StringBuilder();
                    sb.Append(fmt);
                    sb.Append(" [").Append(e.Message).Append("]");
                    foreach (object arg in args)
                    {
                        sb.Append("(").Append(arg).Append(")");
                    }
                    Logger.CommonLogger.LogWarning(e, "bad format string: " + fmt);
                    return sb.ToString();
                }
            }
            catch (Exception)
            {
                // a failure in the logger or in an argument's ToString: the raw format
                return fmt;
            }
        }
    }
}
