/*
 * Reads and writes registry values, turning every exception into null or false so callers only
 * test the result.
 */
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
                    // A missing key gives null here, and GetValue gives null for a missing value,
                    // so callers can't tell the two apart.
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

        /// <summary>Writes the value under HKEY_CURRENT_USER\path; false when it can't.</summary>
        public static bool SetCurrentUserRegistryValue(string path, string name, object value)
        {
            try
            {
                // CreateSubKey opens the key or creates it and any missing keys above it; SetValue
                // picks the registry type from the value's .NET type.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
                {
                    key.SetValue(name, value);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
