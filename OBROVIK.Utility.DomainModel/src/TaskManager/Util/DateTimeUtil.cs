/*
 * Converts between DateTime and counts since the Unix epoch, in milliseconds or seconds, and
 * builds a culture's date-time pattern.
 */
using System;

namespace OBROVIK.Utility.DomainModel.TaskManager.Util
{
    public static class DateTimeUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long DateTimeToMilliSec(DateTime dateTime)
        {
            // ToUniversalTime treats an Unspecified kind as local; the cast truncates toward zero,
            // e.g. 1.5 ms past the epoch gives 1.
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        public static DateTime MilliSecToDateTime(long milliSeconds)
        {
            // The result is always of kind Utc, so a local time converted to milliseconds comes
            // back as its UTC equivalent.
            return Epoch.AddMilliseconds(milliSeconds);
        }

        /// <summary>Short date and long time pattern of the culture (name), e.g. for the exported csv files.</summary>
        public static string GetDateFormat(string cultureName)
        {
            // Null is passed as the empty string; an unknown culture name throws
            // CultureNotFoundException.
            var format = System.Globalization.CultureInfo.GetCultureInfo(cultureName ?? string.Empty).DateTimeFormat;
            return format.ShortDatePattern + " " + format.LongTimePattern;
        }

        public static long ToUnixTimeInSeconds(DateTime dateTime)
        {
            // Whole seconds only, e.g. 999 ms past the epoch gives 0.
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }
    }
}
