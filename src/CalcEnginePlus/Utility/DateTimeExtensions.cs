/*
 * Formats DateTime values with fixed invariant-culture patterns and converts them to whole seconds
 * since the Unix epoch.
 */
using System;
using System.Globalization;

namespace CalcEnginePlus.Utility
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// %K writes "Z" for UTC values, the offset such as +02:00 for local values, and nothing
        /// for unspecified ones.
        /// </summary>
        public const String Iso8601FormatWithTimezone = "yyyy'-'MM'-'dd'T'HH':'mm':'ss%K";
        public const String Iso8601FormatNoTimezone = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
        public const String PiFormat = "dd'-'MMM'-'yyyy' 'HH':'mm':'ss'.'f";

        public static String ToISO8601WithTimezone(this DateTime dateTime)
        {
            return dateTime.ToString(Iso8601FormatWithTimezone, CultureInfo.InvariantCulture);
        }

        public static String ToISO8601NoTimezone(this DateTime dateTime)
        {
            return dateTime.ToString(Iso8601FormatNoTimezone, CultureInfo.InvariantCulture);
        }

        public static int ToUnixTimestamp(this DateTime dateTime)
        {
            // The epoch has unspecified kind, so ToLocalTime treats it as UTC and shifts it to
            // local time. The input is thus read as local time, and the cast drops fractional
            // seconds.
            var ts = dateTime - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
            return (int)ts.TotalSeconds;
        }
    }
}
