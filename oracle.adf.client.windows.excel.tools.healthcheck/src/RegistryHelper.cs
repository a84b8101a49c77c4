using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// Registry helper.
    /// </summary>
    internal sealed class RegistryHelper
    {
        /// <summary>
        /// This is a static helper only and is never instantiated.
        /// </summary>
        private RegistryHelper()
        {
        }

        /// <summary>
        /// Query whether a key is present in a registry key.
        /// </summary>
        /// <param name="isHKLM">true to query in HKEY_LOCAL_MACHINE; false to query in HKEY_CURRENT_USER</param>
        /// <param name="isWow6432node">true to query HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node node</param>
        /// <param name="subKeyName">name of subkey</param>
        /// <returns>true if the key is present; otherwise false</returns>
        internal static bool IsKeyPresent(bool isHKLM, bool isWow6432node, string subKeyName)
        {
            RegistryKey key = null;

            if (isWow6432node)
            {
                // This rewrites the first "SOFTWARE" segment to point at Wow6432Node; it applies
                // under HKCU too if the path contains SOFTWARE.
                subKeyName = ToWow64KeyName(subKeyName);
            }

            string fullPath = StringHelper.SafeFormat(@"{0}\{1}", isHKLM ? Registry.LocalMachine.Name : Registry.CurrentUser.Name, subKeyName);

            try
            {
                if (isHKLM)
                {
                    key = Registry.LocalMachine.OpenSubKey(subKeyName);
                }
                else
                {
                    key = Registry.CurrentUser.OpenSubKey(subKeyName);
                }

                if (key != null)
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} exists.", fullPath);
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} does not exist.", fullPath);
                }
            }
            catch (Exception e)
            {
                string errorMessage = StringHelper.SafeFormat("Unable to check registry key: {0}.", fullPath);
                HealthCheckLogger.Logger.LogToReport(e.Message);
                HealthCheckLogger.Logger.LogToReport(e.StackTrace);
                // Every helper in this class logs the original error and rethrows only a message,
                // so callers must catch RegistryOperationFailedException.
                throw new RegistryOperationFailedException(errorMessage);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            // key is still non-null after Close, so this reports whether the open succeeded.
            return key != null;
        }

        /// <summary>
        /// Get the value of a registry key.
        /// </summary>
        /// <param name="isHKLM">true to query in HKEY_LOCAL_MACHINE; false to query in HKEY_CURRENT_USER</param>
        /// <param name="isWow6432node">true to query HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node node</param>
        /// <param name="subKeyName">name of subkey</param>
        /// <param name="valueName">name of value</param>
        /// <param name="defaultValue">the default value to return if the key is not present</param>
        /// <returns>the value of a registry key if present; otherwise default value</returns>
        internal static object GetKeyValue(bool isHKLM, bool isWow6432node, string subKeyName, string valueName, object defaultValue)
        {
            RegistryKey key = null;
            // defaultValue is returned both when the key is missing and when the value is missing.
            object result = defaultValue;

            if (isWow6432node)
            {
                subKeyName = ToWow64KeyName(subKeyName);
            }

            string fullKeyPath = StringHelper.SafeFormat(@"{0}\{1}", isHKLM ? Registry.LocalMachine.Name : Registry.CurrentUser.Name, subKeyName);
            string fullNamePath = StringHelper.SafeFormat(@"{0}\{1}", fullKeyPath, valueName);

            try
            {
                if (isHKLM)
                {
                    key = Registry.LocalMachine.OpenSubKey(subKeyName);
                }
                else
                {
                    key = Registry.CurrentUser.OpenSubKey(subKeyName);
                }

                if (key != null)
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} exists.", fullKeyPath);
                    result = key.GetValue(valueName, defaultValue);

                    // A non-null default makes a missing value log as "exists".
                    if (result != null)
                    {
                        HealthCheckLogger.Logger.LogToReport("value {0} exists: {1}.", fullNamePath, result.ToString());
                    }
                    else
                    {
                        HealthCheckLogger.Logger.LogToReport("value {0} does not exist.", fullNamePath);
                    }
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} does not exist.", fullKeyPath);
                }
            }
            catch (Exception e)
            {
                string errorMessage = StringHelper.SafeFormat("Unable to check registry key: {0}.", fullKeyPath);
                HealthCheckLogger.Logger.LogToReport(e.Message);
                HealthCheckLogger.Logger.LogToReport(e.StackTrace);
                throw new RegistryOperationFailedException(errorMessage);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Get the value of a registry key, or null if the key or value is not present.
        /// </summary>
        internal static object GetKeyValue(bool isHKLM, bool isWow6432node, string subKeyName, string valueName)
        {
            return GetKeyValue(isHKLM, isWow6432node, subKeyName, valueName, null);
        }

        /// <summary>
        /// Set the value of a registry key.
        /// </summary>
        /// <param name="isHKLM">true to set in HKEY_LOCAL_MACHINE; false to set in HKEY_CURRENT_USER</param>
        /// <param name="subKeyName">name of subkey</param>
        /// <param name="valueName">name of value</param>
        /// <param name="value">the value to set</param>
        internal static void SetKeyValue(bool isHKLM, string subKeyName, string valueName, object value)
        {
            RegistryKey key = null;
            object oldValue = null;
            string fullKeyPath = StringHelper.SafeFormat(@"{0}\{1}", isHKLM ? Registry.LocalMachine.Name : Registry.CurrentUser.Name, subKeyName);
            string fullNamePath = StringHelper.SafeFormat(@"{0}\{1}", fullKeyPath, valueName);

            try
            {
                if (isHKLM)
                {
                    key = Registry.LocalMachine.OpenSubKey(subKeyName, true);
                }
                else
                {
                    key = Registry.CurrentUser.OpenSubKey(subKeyName, true);
                }

                if (key != null)
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} exists.", fullKeyPath);
                    oldValue = key.GetValue(valueName, null);

                    if (oldValue != null)
                    {
                        HealthCheckLogger.Logger.LogToReport("value {0} exists: {1}.", fullNamePath, oldValue.ToString());
                    }
                    else
                    {
                        HealthCheckLogger.Logger.LogToReport("value {0} does not exist.", fullNamePath);
                    }

                    // The value is always written as DWord, whatever the caller passes; a value
                    // that is not an integer makes SetValue throw, which is rethrown below.
                    key.SetValue(valueName, value, RegistryValueKind.DWord);
                    HealthCheckLogger.Logger.LogToReport("set new value {0} to {1}.", value, fullNamePath);
                }
                else
                {
                    // A missing key is only logged; SetKeyValue never creates the key.
                    HealthCheckLogger.Logger.LogToReport("Key {0} does not exist.", fullKeyPath);
                }
            }
            catch (Exception e)
            {
                string errorMessage = StringHelper.SafeFormat("Unable to set registry key: {0}.", fullKeyPath);
                HealthCheckLogger.Logger.LogToReport(e.Message);
                HealthCheckLogger.Logger.LogToReport(e.StackTrace);
                throw new RegistryOperationFailedException(errorMessage);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Delete the key value of a registry key.
        /// </summary>
        /// <param name="subKeyName">name of subkey</param>
        /// <param name="valueName">name of value</param>
        internal static void DeleteKeyValue(string subKeyName, string valueName)
        {
            RegistryKey key = null;
            object oldValue = null;
            string fullKeyPath = StringHelper.SafeFormat(@"{0}\{1}", Registry.CurrentUser.Name, subKeyName);
            string fullNamePath = StringHelper.SafeFormat(@"{0}\{1}", fullKeyPath, valueName);

            try
            {
                key = Registry.CurrentUser.OpenSubKey(subKeyName, true);

                if (key != null)
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} exists.", fullKeyPath);
                    oldValue = key.GetValue(valueName, null);

                    if (oldValue != null)
                    {
                        HealthCheckLogger.Logger.LogToReport("value {0} exists: {1}.", fullNamePath, oldValue.ToString());
                        // throwOnMissing is false, so a value removed between the read and the
                        // delete does not throw.
                        key.DeleteValue(valueName, false);
                        HealthCheckLogger.Logger.LogToReport("deleted value {0}.", fullNamePath);
                    }
                    else
                    {
                        HealthCheckLogger.Logger.LogToReport("value {0} does not exist.", fullNamePath);
                    }
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} does not exist.", fullKeyPath);
                }
            }
            catch (Exception e)
            {
                string errorMessage = StringHelper.SafeFormat("Unable to delete value: {0}.", fullNamePath);
                HealthCheckLogger.Logger.LogToReport(e.Message);
                HealthCheckLogger.Logger.LogToReport(e.StackTrace);
                throw new RegistryOperationFailedException(errorMessage);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Create or delete a key.
        /// </summary>
        /// <param name="isHKLM">true to create/delete key in HKEY_LOCAL_MACHINE; false to delete key in HKEY_CURRENT_USER</param>
        /// <param name="parentKeyName">name of parent key</param>
        /// <param name="subKeyName">name of key to create or delete</param>
        /// <param name="isDelete">true to delete key; false to create key</param>
        private static void CreateDeleteKey(bool isHKLM, string parentKeyName, string subKeyName, bool isDelete)
        {
            RegistryKey key = null;
            string fullKeyPath = StringHelper.SafeFormat(@"{0}\{1}", isHKLM ? Registry.LocalMachine.Name : Registry.CurrentUser.Name, parentKeyName);

            try
            {
                if (isHKLM)
                {
                    key = Registry.LocalMachine.OpenSubKey(parentKeyName, true);
                }
                else
                {
                    key = Registry.CurrentUser.OpenSubKey(parentKeyName, true);
                }

                if (key != null)
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} exists.", fullKeyPath);

                    if (isDelete)
                    {
                        // DeleteSubKey fails when the key has children, and that surfaces as
                        // RegistryOperationFailedException.
                        key.DeleteSubKey(subKeyName, false);
                    }
                    else
                    {
                        key.CreateSubKey(subKeyName);
                    }

                    HealthCheckLogger.Logger.LogToReport("Key {0}\\{1} {2}.", fullKeyPath, subKeyName, isDelete ? "deleted" : "created");
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} does not exist.", fullKeyPath);
                }
            }
            catch (Exception e)
            {
                string errorMessage = StringHelper.SafeFormat("Unable to {0} key: {1}\\{2}.", isDelete ? "delete" : "create", fullKeyPath, subKeyName);
                HealthCheckLogger.Logger.LogToReport(e.Message);
                HealthCheckLogger.Logger.LogToReport(e.StackTrace);
                throw new RegistryOperationFailedException(errorMessage);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Create a registry key.
        /// </summary>
        /// <param name="isHKLM">true to create key in HKEY_LOCAL_MACHINE; false to create key in HKEY_CURRENT_USER</param>
        /// <param name="parentKeyName">name of parent key</param>
        /// <param name="subKeyName">name of key to create</param>
        internal static void CreateKey(bool isHKLM, string parentKeyName, string subKeyName)
        {
            CreateDeleteKey(isHKLM, parentKeyName, subKeyName, false);
        }

        /// <summary>
        /// Delete a registry key.
        /// </summary>
        /// <param name="isHKLM">true to delete key in HKEY_LOCAL_MACHINE; false to delete key in HKEY_CURRENT_USER</param>
        /// <param name="parentKeyName">name of parent key</param>
        /// <param name="subKeyName">name of key to delete</param>
        internal static void DeleteKey(bool isHKLM, string parentKeyName, string subKeyName)
        {
            CreateDeleteKey(isHKLM, parentKeyName, subKeyName, true);
        }

        /// <summary>
        /// Delete a registry key given by its full path.
        /// </summary>
        /// <param name="isHKLM">true to delete key in HKEY_LOCAL_MACHINE; false to delete key in HKEY_CURRENT_USER</param>
        /// <param name="keyPath">path of the key to delete</param>
        internal static void DeleteKey(bool isHKLM, string keyPath)
        {
            int separator = keyPath.LastIndexOf('\\');
            CreateDeleteKey(isHKLM, keyPath.Substring(0, separator), keyPath.Substring(separator + 1), true);
        }

        /// <summary>
        /// Dump a mirror of registry hive
        /// </summary>
        /// <param name="isHKLM">true to query in HKEY_LOCAL_MACHINE; false to query in HKEY_CURRENT_USER</param>
        /// <param name="isWow6432node">true to query HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node node</param>
        /// <param name="subKeyName">name of subkey</param>
        internal static void Dump(bool isHKLM, bool isWow6432node, string subKeyName, StringBuilder sb)
        {
            // The existence check takes the unconverted name because IsKeyPresent does the
            // Wow6432Node rewrite itself; converting first would double it.
            if (!IsKeyPresent(isHKLM, isWow6432node, subKeyName))
            {
                HealthCheckLogger.Logger.LogToReport("Root node not found (OK)");
                return;
            }

            if (isWow6432node)
            {
                subKeyName = ToWow64KeyName(subKeyName);
            }

            // DumpNode receives the converted path and must not convert it again.
            DumpNode(isHKLM, subKeyName, sb);
        }

        /// <summary>
        /// Dump a mirror of registry hive
        /// </summary>
        /// <param name="isHKLM">true to query in HKEY_LOCAL_MACHINE; false to query in HKEY_CURRENT_USER</param>
        /// <param name="subKeyName">name of subkey</param>
        private static void DumpNode(bool isHKLM, string subKeyName, StringBuilder sb)
        {
            // The recursive dump writes a key name line, one "name: value" line per value, and
            // then all subkeys depth-first.
            RegistryKey key = null;

            try
            {
                if (isHKLM)
                {
                    key = Registry.LocalMachine.OpenSubKey(subKeyName);
                }
                else
                {
                    key = Registry.CurrentUser.OpenSubKey(subKeyName);
                }

                sb.AppendLine();
                // If the key disappeared after the check, key is null here and the error is
                // rethrown as RegistryOperationFailedException, which aborts the whole dump.
                sb.AppendLine(key.Name);

                string[] valueNames = key.GetValueNames();
                foreach (string valueName in valueNames)
                {
                    sb.AppendLine(StringHelper.SafeFormat("{0}: {1}", valueName, ConvertValueToString(key, valueName)));
                }

                string[] subkeyNames = key.GetSubKeyNames();
                foreach (string subkeyName in subkeyNames)
                {
                    // The child path is built from the parent path, so the recursion depth follows
                    // the hive depth.
                    DumpNode(isHKLM, StringHelper.SafeFormat(@"{0}\{1}", subKeyName, subkeyName), sb);
                }
            }
            catch (Exception e)
            {
                string errorMessage = StringHelper.SafeFormat("Unable to dump registry key: {0}\\{1}.", isHKLM ? Registry.LocalMachine.Name : Registry.CurrentUser.Name, subKeyName);
                HealthCheckLogger.Logger.LogToReport(e.Message);
                HealthCheckLogger.Logger.LogToReport(e.StackTrace);
                throw new RegistryOperationFailedException(errorMessage);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Get the names of all subkeys under a registry key.
        /// </summary>
        /// <param name="isHKLM">true to query in HKEY_LOCAL_MACHINE; false to query in HKEY_CURRENT_USER</param>
        /// <param name="isWow6432node">true to query HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node node</param>
        /// <param name="parentKeyName">name of parent key</param>
        /// <returns>all subkey names</returns>
        internal static List<string> GetSubKeyNames(bool isHKLM, bool isWow6432node, string parentKeyName)
        {
            RegistryKey key = null;

            if (isWow6432node)
            {
                parentKeyName = ToWow64KeyName(parentKeyName);
            }

            string fullPath = StringHelper.SafeFormat(@"{0}\{1}", isHKLM ? Registry.LocalMachine.Name : Registry.CurrentUser.Name, parentKeyName);
            List<string> result = new List<string>();

            try
            {
                if (isHKLM)
                {
                    key = Registry.LocalMachine.OpenSubKey(parentKeyName);
                }
                else
                {
                    key = Registry.CurrentUser.OpenSubKey(parentKeyName);
                }

                if (key != null)
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} exists.", fullPath);
                    string[] subkeyNames = key.GetSubKeyNames();

                    foreach (string subkeyName in subkeyNames)
                    {
                        result.Add(subkeyName);
                    }
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} does not exist.", fullPath);
                }
            }
            catch (Exception e)
            {
                string errorMessage = StringHelper.SafeFormat("Unable to get all subkey names of registry key: {0}\\{1}.", isHKLM ? Registry.LocalMachine.Name : Registry.CurrentUser.Name, parentKeyName);
                HealthCheckLogger.Logger.LogToReport(e.Message);
                HealthCheckLogger.Logger.LogToReport(e.StackTrace);
                throw new RegistryOperationFailedException(errorMessage);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Get the names and values of all values under a registry key.
        /// </summary>
        /// <param name="isHKLM">true to query in HKEY_LOCAL_MACHINE; false to query in HKEY_CURRENT_USER</param>
        /// <param name="isWow6432node">true to query HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node node</param>
        /// <param name="subKeyName">name of parent key</param>
        /// <returns>all value names and values</returns>
        internal static List<KeyValuePair<string, object>> GetValues(bool isHKLM, bool isWow6432node, string subKeyName)
        {
            RegistryKey key = null;

            if (isWow6432node)
            {
                subKeyName = ToWow64KeyName(subKeyName);
            }

            string fullPath = StringHelper.SafeFormat(@"{0}\{1}", isHKLM ? Registry.LocalMachine.Name : Registry.CurrentUser.Name, subKeyName);
            List<KeyValuePair<string, object>> result = new List<KeyValuePair<string, object>>();

            try
            {
                if (isHKLM)
                {
                    key = Registry.LocalMachine.OpenSubKey(subKeyName);
                }
                else
                {
                    key = Registry.CurrentUser.OpenSubKey(subKeyName);
                }

                if (key != null)
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} exists.", fullPath);
                    string[] valueNames = key.GetValueNames();

                    foreach (string valueName in valueNames)
                    {
                        // Values come back raw as stored objects, not converted to text as in the
                        // dump.
                        result.Add(new KeyValuePair<string, object>(valueName, key.GetValue(valueName)));
                    }
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} does not exist.", fullPath);
                }
            }
            catch (Exception e)
            {
                string errorMessage = StringHelper.SafeFormat("Unable to get all subkey names of registry key: {0}\\{1}.", isHKLM ? Registry.LocalMachine.Name : Registry.CurrentUser.Name, subKeyName);
                HealthCheckLogger.Logger.LogToReport(e.Message);
                HealthCheckLogger.Logger.LogToReport(e.StackTrace);
                throw new RegistryOperationFailedException(errorMessage);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Convert the internal stored data of a value to its string representation.
        /// </summary>
        /// <param name="key">registry key holding the value</param>
        /// <param name="valueName">value name</param>
        /// <returns>string representation of the internal stored data</returns>
        private static string ConvertValueToString(RegistryKey key, string valueName)
        {
            // Values are converted by kind; a kind not listed yields an error message as the text
            // instead of throwing.
            RegistryValueKind valueKind = key.GetValueKind(valueName);
            string result;

            switch (valueKind)
            {
                case RegistryValueKind.Binary:
                    result = ConvertFromBinary(key.GetValue(valueName));
                    break;
                case RegistryValueKind.DWord:
                    result = ConvertFromDword(key.GetValue(valueName));
                    break;
                case RegistryValueKind.Unknown:
                case RegistryValueKind.String:
                case RegistryValueKind.ExpandString:
                case RegistryValueKind.MultiString:
                case RegistryValueKind.QWord:
                    // MultiString and QWord use ToString, so a string array prints as its type
                    // name rather than its contents.
                    result = key.GetValue(valueName).ToString();
                    break;
                default:
                    result = new RegistryOperationFailedException(StringHelper.SafeFormat("Value name {0} of kind {1} is unexpected.", valueName, key.GetValueKind(valueName).ToString())).Message;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Convert registry 'Binary' type value to 'String'.
        /// </summary>
        /// <param name="rawValue">the 'Binary' type value</param>
        /// <returns>the result 'String' value</returns>
        internal static string ConvertFromBinary(object rawValue)
        {
            try
            {
                // Binary data is read as UTF-16 text; an odd byte count drops the last byte. The
                // fallback is only used when the cast or the decoding throws.
                return Encoding.Unicode.GetString((byte[])rawValue);
            }
            catch (Exception)
            {
            }

            // fall back to default approach.
            return rawValue != null ? rawValue.ToString() : "null";
        }

        /// <summary>
        /// Convert registry 'DWORD' type value to 'String'.
        /// </summary>
        /// <param name="rawValue">the 'DWORD' type value</param>
        /// <returns>the result 'String' value</returns>
        private static string ConvertFromDword(object rawValue)
        {
            string result;

            if (rawValue is Int32)
            {
                int int32Val = (int)rawValue;

                // Values 0 to 9 print as plain decimals; others also show hex, for example 255
                // prints as "255 (0xFF)" and -1 as "-1 (0xFFFFFFFF)".
                result = (int32Val < 0 || int32Val > 9) ? StringHelper.SafeFormat("{0} (0x{1})", int32Val, int32Val.ToString("X")) : int32Val.ToString();
            }
            else
            {
                // fall back to default approach.
                result = StringHelper.SafeFormat("{0} (type: {1})", rawValue, rawValue.GetType().Name);
            }

            return result;
        }

        /// <summary>
        /// Convert to Wow6432Node key path.
        /// </summary>
        /// <param name="subKeyName">subkey path</param>
        /// <returns>Wow6432Node key path</returns>
        internal static string ToWow64KeyName(string subKeyName)
        {
            // The match ignores case and only the first occurrence is replaced, so "Software\A"
            // becomes "SOFTWARE\Wow6432Node\A".
            Regex r = new Regex(@"SOFTWARE", RegexOptions.IgnoreCase);
            return r.Replace(subKeyName, @"SOFTWARE\Wow6432Node", 1);
        }
    }

    /// <summary>
    /// Registry operation failed exception.
    /// </summary>
    [Serializable]
    public class RegistryOperationFailedException : Exception
    {
        internal RegistryOperationFailedException()
        {
        }

        internal RegistryOperationFailedException(string message)
            : base(message)
        {
        }
    }
}
