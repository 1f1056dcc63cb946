using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Extensions
{
    /// <summary>
    /// The Kind of the result is Utc, so it must be converted before being shown as local time.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The UTC time of a Unix timestamp in seconds, as the Combox writes it
        /// </summary>
        public static DateTime DateTimeFromUnitTimestamp(this long seconds) => DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
    }
}
