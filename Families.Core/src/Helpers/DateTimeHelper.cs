using System;

namespace Families.Core.Helpers
{
    /// <summary>
    /// Dates as the API sends them: milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static class DateTimeHelper
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A date that is not UTC is read as local time.
        /// </summary>
        public static double ConvertDateTimeToTimestamp(this DateTime date)
        {
            return Math.Floor((date.ToUniversalTime() - UnixEpoch).TotalMilliseconds);
        }

        /// <summary>
        /// Gives the local time of the timestamp.
        /// </summary>
        public static DateTime ConvertTimestampToDateTime(long timestamp)
        {
            return UnixEpoch.AddMilliseconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// How long ago the date was, in the largest whole unit up to weeks; older dates are given
        /// as the date itself.
        /// </summary>
        public static string ToTimeAgo(DateTime date)
        {
            var elapsed = DateTime.Now - (date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date);
            if (elapsed.TotalMinutes < 1)
                return "just now";
            if (elapsed.TotalHours < 1)
                return Ago((int)elapsed.TotalMinutes, "minute");
            if (elapsed.TotalDays < 1)
                return Ago((int)elapsed.TotalHours, "hour");
            if (elapsed.TotalDays < 7)
                return Ago((int)elapsed.TotalDays, "day");
            if (elapsed.TotalDays < 30)
                return Ago((int)elapsed.TotalDays / 7, "week");
            return date.ToString("d");
        }

        private static string Ago(int count, string unit)
        {
            return count == 1 ? $"1 {unit} ago" : $"{count} {unit}s ago";
        }
    }
}
