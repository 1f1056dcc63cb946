/*
 * Formats dates for display in the current UI culture. One helper strips the year from the
 * culture's short date pattern; the other turns a UTC time into a local "today", "yesterday",
 * no-year or full-date text, chosen by how many calendar days ago it was.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Melneto.Honeywell.ServiceTool.Localization;

namespace Melneto.Honeywell.ServiceTool.Logic.Extensions
{
    public static class DateTimeExtension
    {
        public static string GetShortDateWithoutYearPattern(this DateTimeFormatInfo formatInfo)
        {
            string shortDatePattern = formatInfo.ShortDatePattern;

            // Removes every 'y', then trims one leftover separator at each end, e.g. "dd.MM.yyyy"
            // becomes "dd.MM." and then "dd.MM", and "yyyy-MM-dd" becomes "-MM-dd" and then
            // "MM-dd".
            shortDatePattern = shortDatePattern.Replace("y", "");

            if (shortDatePattern[0] != 'M' && shortDatePattern[0] != 'd')
            {
                shortDatePattern = shortDatePattern.Remove(0, 1);
            }
            if (shortDatePattern[shortDatePattern.Length - 1] != 'M' && shortDatePattern[shortDatePattern.Length - 1] != 'd')
            {
                shortDatePattern = shortDatePattern.Remove(shortDatePattern.Length - 1);
            }

            return shortDatePattern;
        }

        public static string ToReadableString(this DateTime dateTimeUtc)
        {
            // Counts whole local calendar days, not elapsed hours, so 23:50 yesterday compared
            // with 00:10 today still counts as 1 day.
            TimeSpan span = (DateTime.Now.Date - dateTimeUtc.ToLocalTime().Date);
            DateTime localTime = dateTimeUtc.ToLocalTime();
            DateTimeFormatInfo dtInfo = CultureInfo.CurrentUICulture.DateTimeFormat;
            int totalDays = (int)span.TotalDays;

            if (totalDays == 0)
            {
                // The resource text is used as a format string with the short local time as
                // argument {0}.
                return string.Format(LocalizedStrings.GetString("Today"), localTime.ToString(dtInfo.ShortTimePattern));
            }
            else if (totalDays == 1)
            {
                return string.Format(LocalizedStrings.GetString("Yesterday"), localTime.ToString(dtInfo.ShortTimePattern));
            }
            else if (totalDays > 365)
            {
                return localTime.ToString(dtInfo.ShortDatePattern);
            }
            else
            {
                return localTime.ToString($"{dtInfo.GetShortDateWithoutYearPattern()}, {dtInfo.ShortTimePattern}");
            }
        }
    }
}
