/*
 * Holds three unrelated static helpers: a text listing of a time zone's daylight-saving rules, a
 * deep copy made by an XML round trip, and an appSettings lookup with a fallback.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.common_internal.util
{
    public static class TimeZoneUtils
    {
        public static TimeZoneInfo GetLocalTimeZoneInfo()
        {
            return TimeZoneInfo.Local;
        }

        /// <summary>The zone's daylight-saving rules, one per line ("none" when it has none).</summary>
        public static string GetTimeZoneRulesDisplayValue(TimeZoneInfo tz)
        {
            TimeZoneInfo.AdjustmentRule[] rules = tz.GetAdjustmentRules();
            if (rules.Length == 0)
            {
                return "none";
            }
            StringBuilder sb = new StringBuilder();
            foreach (TimeZoneInfo.AdjustmentRule rule in rules)
            {
                if (sb.Length > 0)
                {
                    sb.Append(Environment.NewLine);
                }
                // Each line gives the rule's start and end dates, its daylight offset and its two
                // transitions, each a fixed month/day or a week, weekday and month, with a time;
                // the invariant culture keeps the text the same in every locale.
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd} - {1:yyyy-MM-dd}: {2} ({3} to {4})",
                    rule.DateStart, rule.DateEnd, rule.DaylightDelta,
                    Describe(rule.DaylightTransitionStart), Describe(rule.DaylightTransitionEnd));
            }
            return sb.ToString();
        }

        private static string Describe(TimeZoneInfo.TransitionTime t)
        {
            return t.IsFixedDateRule
                ? string.Format(CultureInfo.InvariantCulture, "{0}/{1} {2:HH:mm}", t.Month, t.Day, t.TimeOfDay)
                : string.Format(CultureInfo.InvariantCulture, "week {0} {1} of {2} {3:HH:mm}", t.Week, t.DayOfWeek, t.Month, t.TimeOfDay);
        }
    }

    public static class MiscInternalUtils
    {
        /// <summary>A copy of the object and everything it holds (through XML serialization).</summary>
        public static T CreateDeepClone<T>(T source)
        {
            if (source == null)
            {
                return source;
            }
            // The runtime type, not T, is serialized, so a derived object comes back as its own
            // type; only what XmlSerializer writes (public read/write members) survives, and a
            // type it can't handle throws.
            XmlSerializer serializer = new XmlSerializer(source.GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, source);
                // The stream must be rewound after writing, or Deserialize would read from its
                // end.
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
    }

    /// <summary>The settings of the application's configuration file (appSettings).</summary>
    public static class AppSettingsUtils
    {
        public static string GetString(string key, string defaultValue)
        {
            try
            {
                return ConfigurationManager.AppSettings[key] ?? defaultValue;
            }
            catch (ConfigurationErrorsException)
            {
                return defaultValue;
            }
        }
    }
}
