/*
 * Converts values between the server's culture-independent text and forms for .NET and the user.
 * GetTypeFromJavaClass sorts a Java class name into a DataType. GetCanonicalStringFromObject and
 * GetCanonicalDateNoTimeString write .NET values as canonical text. GetLocalString parses
 * canonical text by its class's DataType and rewrites it in a given culture.
 */
using System;
using System.Globalization;

namespace oracle.adf.client.windows.datamanager
{
    /// <summary>
    /// The kind of value that decides how canonical text is parsed and shown; typeNone stands for
    /// no class name at all.
    /// </summary>
    public enum DataType
    {
        typeNone,
        typeString,
        typeDateTime,
        typeDateNoTime,
        typeDecimal,
        typeInteger,
        typeFloat,
        typeBoolean,
    }

    /// <summary>
    /// Values as the server exchanges them: the canonical text of a value is culture-independent
    /// (numbers in the invariant culture, dates as "yyyy-MM-dd HH:mm:ss" or "yyyy-MM-dd",
    /// booleans as "true"/"false").
    /// </summary>
    public static class DataUtils
    {
        public const string CanonicalDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        public const string CanonicalDateNoTimeFormat = "yyyy-MM-dd";

        /// <summary>The data type of a Java class name; typeNone for an empty name, typeString when unknown.</summary>
        public static DataType GetTypeFromJavaClass(string javaClass)
        {
            if (string.IsNullOrEmpty(javaClass))
            {
                return DataType.typeNone;
            }
            // Matching is exact and case-sensitive, so "java.lang.Long" gives typeInteger but
            // "java.lang.long" falls to the default.
            switch (javaClass)
            {
                case "java.sql.Timestamp":
                case "java.util.Date":
                case "oracle.jbo.domain.Timestamp":
                    return DataType.typeDateTime;
                case "java.sql.Date":
                case "oracle.jbo.domain.Date":
                    return DataType.typeDateNoTime;
                case "java.math.BigDecimal":
                case "oracle.jbo.domain.Number":
                    return DataType.typeDecimal;
                case "java.lang.Integer":
                case "java.lang.Long":
                case "java.lang.Short":
                case "java.lang.Byte":
                case "java.math.BigInteger":
                    return DataType.typeInteger;
                case "java.lang.Double":
                case "java.lang.Float":
                    return DataType.typeFloat;
                case "java.lang.Boolean":
                    return DataType.typeBoolean;
                default:
                    // Unknown classes, java.lang.String among them, become typeString, which
                    // GetLocalString passes through unchanged.
                    return DataType.typeString;
            }
        }

        public static string GetCanonicalStringFromObject(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // A DateTime always gets the full date-time format, even at midnight; use
            // GetCanonicalDateNoTimeString for a date-only value.
            if (value is DateTime)
            {
                return ((DateTime)value).ToString(CanonicalDateTimeFormat, CultureInfo.InvariantCulture);
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is double)
            {
                // "R" writes enough digits that parsing the text gives back the same double.
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            // Decimals and integers go through the invariant culture, so 1.5m becomes "1.5" even
            // where the current culture writes "1,5"; other types use plain ToString.
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        public static string GetCanonicalDateNoTimeString(DateTime value)
        {
            return value.ToString(CanonicalDateNoTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The canonical text of a value of the Java class, written in the culture; text that is
        /// not canonical for its type comes back unchanged.
        /// </summary>
        public static string GetLocalString(string value, string javaClass, CultureInfo culture)
        {
            // Null stays null and empty stays empty.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            DateTime date;
            decimal number;
            double real;
            switch (GetTypeFromJavaClass(javaClass))
            {
                case DataType.typeDateTime:
                    // Date-only text is accepted too and parses as midnight; ToString(culture)
                    // uses the culture's general date-time pattern.
                    if (DateTime.TryParseExact(value, new[] { CanonicalDateTimeFormat, CanonicalDateNoTimeFormat }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    {
                        return date.ToString(culture);
                    }
                    break;
                case DataType.typeDateNoTime:
                    // The formats are tried in reverse order here, and any time part parsed is
                    // dropped by the short-date "d" output.
                    if (DateTime.TryParseExact(value, new[] { CanonicalDateNoTimeFormat, CanonicalDateTimeFormat }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    {
                        return date.ToString("d", culture);
                    }
                    break;
                case DataType.typeDecimal:
                case DataType.typeInteger:
                    // Integers are parsed as decimal too, so values beyond the range of long still
                    // convert. NumberStyles.Float accepts exponents but no group separators, so
                    // "1.5E3" becomes 1500 and "1,500" is returned unchanged.
                    if (decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        return number.ToString(culture);
                    }
                    break;
                case DataType.typeFloat:
                    if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
                    {
                        return real.ToString("R", culture);
                    }
                    break;
            }
            // Booleans, strings, typeNone and text that failed to parse reach this line and come
            // back as given.
            return value;
        }
    }
}
