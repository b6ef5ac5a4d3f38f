/*
 * Gets the server time for this moment by treating the local clock reading as a client date in the
 * current Olson time zone and converting it with CTimeZoneManager.
 */
using System;
using PrireNor.Globalization.TimeZone;

namespace PrireNor.Util.DateTimeUtils
{
    public class CTimeZoneManagerProxy
    {
        public static DateTime GetCurrentTimeServer()
        {
            var dateTimeNow = DateTime.Now;
            var timeZoneManager = new CTimeZoneManager(string.Empty, OlsonTimeZone.CurrentTimeZone.Name);
            var dateServer = timeZoneManager.ClientDateToServerDate(dateTimeNow);
            return dateServer;
        }
    }
}
