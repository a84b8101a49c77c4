using System;
using System.Text;
using oracle.adf.client.windows.common.win32;

namespace oracle.adf.client.windows.common.internet
{
    public static class InternetUtils
    {
        private const string InternationalKey = @"Software\Microsoft\Internet Explorer\International";

        /// <summary>The browser's Accept-Language setting ("en-US,fr;q=0.5"); null when none is set.</summary>
        public static string GetMSIEAcceptLanguageSetting()
        {
            object value;
            return RegistryUtils.TryGetCurrentUserRegistryValue(InternationalKey, "AcceptLanguage", out value)
                ? value as string : null;
        }

        /// <summary>The text with every reserved character as %XX (UTF-8); a space gives "+".</summary>
        public static string UrlEncode(string text)
        {
            if (text == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.!*()".IndexOf(c) >= 0)
                {
                    sb.Append(c);
                }
                else if (c == ' ')
                {
                    sb.Append('+');
                }
                else
                {
                    sb.Append('%').Append(((int)b).ToString("X2"));
                }
            }
            return sb.ToString();
        }

        public static string UrlDecode(string text)
        {
            return text == null ? null : Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
