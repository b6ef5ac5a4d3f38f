/*
 * Converts dates between the server clock and user or organization time zones using
 * CTimeZoneManager. It also computes working-calendar solution dates through CalendarFacade. The
 * organization methods treat a null or empty time zone name as server time and return the server
 * value or the input unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PrireNor.Globalization.TimeZone;
using PrireNor.Organization;
using PrireNor.Organization.Calendars;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Scheduler.VOs;

namespace PrireNor.WFES.ProcessEngine.Settings
{
    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class TimeZoneManager : ITimeZoneManager
    {
        /// <summary>
        /// Returns the current server time converted into the user's preferred time zone.
        /// </summary>
        public DateTime GetTimeZone(CUser user)
        {
            var date = DateTime.Now;

            return new CTimeZoneManager(user.UserPreferences.TimeZoneName, string.Empty).ServerDateToUserDate(date);
        }

        public DateTime GetWorkingSolutionDate(DateTime fromDate, int duration, CUser user)
        {
            var calendarFacade = new CalendarFacade();

            // The solution date is computed from fromDate and duration, with the user's
            // preferences passed in and null for the third argument.
            return calendarFacade.SolutionDate(fromDate, duration, null, user.UserPreferences);
        }


        public DateTime GetCurrentTimeForOrganization(COrganization organization)
        {
            // With a null or empty TimeZoneName this returns DateTime.Now unchanged. Otherwise the
            // current server time is converted to the organization's zone.
            return string.IsNullOrEmpty(organization.TimeZoneName)
                ? DateTime.Now
                : new CTimeZoneManager(organization.TimeZoneName, string.Empty).ServerDateToUserDate(DateTime.Now);
        }

        public DateTime ConvertFromOrganizationToServerTimeZone(COrganization organization, DateTime dateTime)
        {
            // This is the reverse of ConvertFromServerToOrganizationTimeZone: UserDateToServerDate
            // instead of ServerDateToUserDate.
            return string.IsNullOrEmpty(organization.TimeZoneName)
                ? dateTime
                : new CTimeZoneManager(organization.TimeZoneName, string.Empty).UserDateToServerDate(dateTime);
        }

        public DateTime ConvertFromServerToOrganizationTimeZone(COrganization organization, DateTime dateTime)
        {
            return string.IsNullOrEmpty(organization.TimeZoneName)
                ? dateTime
                : new CTimeZoneManager(organization.TimeZoneName, string.Empty).ServerDateToUserDate(dateTime);
        }
    }
}
