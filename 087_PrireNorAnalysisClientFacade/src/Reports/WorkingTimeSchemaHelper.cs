using System;
using PrireNor.Organization;
using PrireNor.Organization.Calendars;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Converts durations to working time using the calendar's working-time schema.
    /// </summary>
    internal static class WorkingTimeSchemaHelper
    {
        /// <summary>
        /// Get the Conversion Factor Hours to Days, valid for the working time schema of the organization defined
        /// </summary>
        /// <param name="org">organization</param>
        /// <returns></returns>
        public static double GetFactorConversionforDays(COrganization org = null)
        {
            // The result converts minutes to days. For an 8-hour day it is 1/(60*8) = 1/480, so
            // 960 minutes gives 2 days.
            return 1/(60 * GetHoursDayWithSchema(org));
        }

        /// <summary>
        /// Obtains the Time Worked for the selected interval valid for the working time schema of the organization defined
        /// </summary>
        /// <param name="dateFrom">First date</param>
        /// <param name="dateTo">Second date</param>
        /// <returns></returns>
        public static double GetTimeWorkedWithSchema(DateTime dateFrom, DateTime dateTo)
        {
            // Uses a null organization and null preference, so the calendar defaults apply.
            CalendarFacade cFacade = new CalendarFacade();
            COrganization org = null;
            CUserPreference pre = null;

            return cFacade.EfectiveDuration(dateFrom, dateTo, org, pre);
        }

        /// <summary>
        /// Obtains the number of hours for a day based on the day schedule defined by organization.
        /// </summary>
        /// <param name="org">org</param>
        /// <returns></returns>
        public static double GetHoursDayWithSchema(COrganization org = null)
        {
            double hours = 0;
            // Scans the previous 30 days and takes the first day that has working time. This skips
            // weekends and holidays.
            for (DateTime dateFrom = DateTime.Today.Subtract(new TimeSpan(30, 0, 0, 0)); dateFrom < DateTime.Today; dateFrom = dateFrom.AddDays(1))
            {
                // EfectiveDuration is in minutes here, so dividing by 60 gives hours.
                hours = GetHoursWorkedPerDay(dateFrom, org)/60;
                if (hours > 0.0)
                {
                    break;
                }
            }

            // If no day in the window had working time, the helper falls back to an 8-hour day.
            if (Math.Abs(hours - 0.0) < Double.Epsilon)
            {
                hours = 8;
            }

            return hours;
        }

        private static double GetHoursWorkedPerDay(DateTime dateFrom, COrganization org)
        {
            CalendarFacade cFacade = new CalendarFacade();
            CUserPreference pre = null;
            return cFacade.EfectiveDuration(dateFrom, dateFrom.AddDays(1), org, pre);
        }
    }
}
