/*
 * Looks up the installed WebView2 runtime's version in the registry. It checks the machine hive
 * before the user hive and returns the first usable value.
 */
using Microsoft.Win32;

namespace oracle.adf.client.windows.common.browser
{
    public static class WebView2Helper
    {
        private const string ClientKey = @"Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";

        /// <summary>The installed WebView2 runtime's version; null when it is not installed.</summary>
        public static string GetWebView2Version()
        {
            // Within each hive the WOW6432Node path comes first, so up to four locations are
            // checked.
            string[] paths = { @"SOFTWARE\WOW6432Node\" + ClientKey, @"SOFTWARE\" + ClientKey };
            foreach (RegistryKey root in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                foreach (string path in paths)
                {
                    string version = win32.RegistryUtils.GetRegistryValue(root, path, "pv") as string;
                    if (!string.IsNullOrEmpty(version) && version != "0.0.0.0")
                    {
                        return version;
                    }
                }
            }
            return null;
        }
    }
}
