using System;
using Microsoft.Win32;

namespace oracle.adf.client.windows.common.win32
{
    public static class RegistryUtils
    {
        /// <summary>The value under root\path; null when the key or value is missing or unreadable.</summary>
        public static object GetRegistryValue(RegistryKey root, string path, string name)
        {
            try
            {
                using (RegistryKey key = root.OpenSubKey(path))
                {
                    return key == null ? null : key.GetValue(name);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool TryGetCurrentUserRegistryValue(string path, string name, out object value)
        {
            value = GetRegistryValue(Registry.CurrentUser, path, name);
            return value != null;
        }

        public static void SetCurrentUserRegistryValue(string path, string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
            {
                key.SetValue(name, value);
            }
        }
    }
}
