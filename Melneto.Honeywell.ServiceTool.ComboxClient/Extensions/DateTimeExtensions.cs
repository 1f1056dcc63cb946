/*
 * Converts between DateTime and whole seconds since the Unix epoch.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Extensions
{
    internal static class DateTimeExtensions
    {
        public static long ToUnixTimestamp(this DateTime dateTime)
        {
            // The cast truncates toward zero, so 90.9 elapsed seconds give 90.
            return (long)(dateTime - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static DateTime DateTimeFromUnitTimestamp(this long seconds)
        {
            // Rejects times before the epoch.
            if (seconds < 0)
            {
                throw new ArgumentException();
            }
            return new DateTime(1970, 1, 1).AddSeconds(seconds);
        }
    }
}
