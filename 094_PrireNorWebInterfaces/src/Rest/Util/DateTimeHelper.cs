/*
 * Gives Unix epoch milliseconds for a DateTime. The value is converted to UTC, the epoch is
 * subtracted, and the long cast truncates the result toward zero.
 */
using System;

namespace PrireNor.Web.Interfaces.Rest.Util
{
    public static class DateTimeHelper
    {
        public static long GetCurrentUtcMilliseconds()
        {
            return ConvertFromDateTimeToUtcMilliseconds(DateTime.UtcNow);
        }

        public static long ConvertFromDateTimeToUtcMilliseconds(DateTime dateTime)
        {
            // ToUniversalTime treats a value of Unspecified kind as local time.
            var timeStamp = dateTime.ToUniversalTime();
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (long)(timeStamp - epoch).TotalMilliseconds;
        }
    }
}
