/*
 * Converts between client date values and server DateTime values. A number is read as JavaScript
 * milliseconds since the Unix epoch and turned into server-local time. A string is either such a
 * number or a date in the invariant culture's short patterns. ToJavaScript reverses the
 * millisecond conversion, and ToInvariantDate formats a date for output.
 */
using System;
using System.Globalization;

namespace PrireNor.Web.Interfaces.Rest.Util
{
    public class DateConverter
    {
        /// <summary>
        /// Numbers must arrive boxed as long. An int or a double matches neither branch and gives
        /// null, and so does null input.
        /// </summary>
        public static DateTime? ObjectOnlyDateToServerDate(object value)
        {
            DateTime? serverDate = null;

            if (value is long)
            {
                serverDate = ToServerDate(Convert.ToInt64(value));
            }
            else if (value is string)
            {
                // A digits-only string is still read as milliseconds. Any other string must match
                // the date-only pattern exactly, or ParseExact throws a FormatException.
                serverDate = StringToServerDate(value.ToString(), OnlyDateFormat());
            }

            return serverDate;
        }

        public static DateTime? ObjectToServerDate(object value)
        {
            DateTime? serverDate = null;

            if (value is long)
            {
                serverDate = ToServerDate(Convert.ToInt64(value));
            }
            else if (value is string)
            {
                serverDate = StringToServerDate(value.ToString(), DateTimeFormat());
            }

            return serverDate;
        }

        private static DateTime StringToServerDate(string date, string format)
        {
            long jsmiliseconds;
            return long.TryParse(date, out jsmiliseconds) ? ToServerDate(jsmiliseconds) : ToServerDate(date, format);
        }

        public static DateTime ToServerDate(long jsMiliseconds)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Adds the offset to the UTC epoch, then converts to the server time zone. For
            // example, 3600000 gives one hour past the epoch, shown in local time.
            return epoch.AddMilliseconds(jsMiliseconds).ToLocalTime();
        }

        public static long ToJavaScript(DateTime dateTime)
        {
            // dateTime is treated as server-local whatever its Kind and moved to UTC before
            // subtracting, so it must already be server-local. This mirrors ToServerDate.
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Convert.ToInt64(DateTime.SpecifyKind(dateTime, DateTimeKind.Local).ToUniversalTime().Subtract(epoch).TotalMilliseconds);
        }

        public static string ToInvariantDate(DateTime date)
        {
            // With the invariant culture the pattern is MM/dd/yyyy HH:mm, so seconds and
            // milliseconds are dropped.
            return date.ToString(DateTimeFormat(), CultureInfo.InvariantCulture);
        }

        private static DateTime ToServerDate(string date, string format)
        {
            return DateTime.ParseExact(date, format, CultureInfo.InvariantCulture);
        }
        
        private static string DateTimeFormat()
        {
            return CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;
        }

        private static string OnlyDateFormat()
        {
            return CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern ?? "";
        }
    }
}
