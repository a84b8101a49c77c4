using System;
using System.Globalization;
using System.Threading;

namespace oracle.adf.client.windows.common.resources
{
    /// <summary>
    /// The culture the user prefers for the product's texts (by default the UI culture at start),
    /// and switching the current thread to it or to the default (en-US).
    /// </summary>
    public static class CultureUtil
    {
        public const string DefaultCultureName = "en-US";

        private static CultureInfo s_preferred = CultureInfo.CurrentUICulture;

        public static CultureInfo Preferred
        {
            get { return s_preferred; }
        }

        public static string GetPreferredCultureName()
        {
            return s_preferred.Name;
        }

        /// <summary>Whether the current UI culture, the one the texts show in, reads right to left.</summary>
        public static bool IsRightToLeft()
        {
            return Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft;
        }

        public static bool TrySetPreferredCultureName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            try
            {
                s_preferred = CultureInfo.GetCultureInfo(name);
                return true;
            }
            catch (CultureNotFoundException)
            {
                return false;
            }
        }

        public static bool TrySetPreferredLocale(int lcid)
        {
            try
            {
                s_preferred = CultureInfo.GetCultureInfo(lcid);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public static void SetCultureToDefault()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(DefaultCultureName);
        }

        public static void SetCultureToPreferred()
        {
            Thread.CurrentThread.CurrentUICulture = s_preferred;
        }
    }
}
