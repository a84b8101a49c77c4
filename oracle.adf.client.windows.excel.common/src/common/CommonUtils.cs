using System;
using System.Globalization;
using System.Text;
using oracle.adf.client.windows.common_internal.util;

namespace oracle.adf.client.windows.common
{
    public static class CommonUtils
    {
        /// <summary>True when both are null or empty, or equal under the comparison.</summary>
        public static bool AreNullOrEqual(string a, string b, StringComparison comparison)
        {
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
            {
                return string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b);
            }
            return string.Equals(a, b, comparison);
        }

        /// <summary>The value as an int; the default when it is null or not a number.</summary>
        public static int SafeConvertToInt(object value, int defaultValue)
        {
            try
            {
                return value == null ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }

    public static class CommonConstants
    {
        public const string AdfVersion = "12.2.1.5.0";

        // the form of the publish tool's text (its UIController.GetCopyright)
        public const string Copyright = "Copyright (C) 1997, 2020, Oracle and/or its affiliates. All rights reserved.";
    }

    /// <summary>Its assembly's version is the product's.</summary>
    public static class AdfdiConstants
    {
    }

    public static class EncodingUtils
    {
        public static byte[] GetUTF8Bytes(string text)
        {
            return Encoding.UTF8.GetBytes(text ?? string.Empty);
        }
    }

    /// <summary>Configuration items from the application's settings (key "group.section.key").</summary>
    public static class ConfigurationUtils
    {
        public static int GetItem(string group, string section, string key, int defaultValue)
        {
            string text = AppSettingsUtils.GetString(group + "." + section + "." + key, null);
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
