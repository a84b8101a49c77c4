using System.Net;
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
            return WebUtility.UrlEncode(text);
        }

        public static string UrlDecode(string text)
        {
            return WebUtility.UrlDecode(text);
        }
    }
}
