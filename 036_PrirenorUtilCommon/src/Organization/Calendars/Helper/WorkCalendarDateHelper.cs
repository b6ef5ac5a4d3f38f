using System;

namespace Prirenor.UtilCommon.Organization.Calendars.Helper
{
    public class WorkCalendarDateHelper
    {
        /// <summary>
        /// Converts the date to int.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns></returns>
        public static int ConvertDateToInt(DateTime date)
        {
            // The yyyyMMdd digits make integer order match date order, and the value fits in an
            // int. Formatting uses the current culture's calendar.
            return Convert.ToInt32(date.ToString("yyyyMMdd"));
        }

        /// <summary>
        /// Converts the time to minutes.
        /// </summary>
        /// <param name="dateTime">The date to convert.</param>
        /// <returns></returns>
        public static int ConvertTimeToMinutes(DateTime dateTime)
        {
            int hour = dateTime.Hour;
            int min = dateTime.Minute;
            // For example, 17:45 gives 1065.
            int minutes = (hour * 60) + min;
            return minutes;
        }
    }
}
