/*
 * Computes dates across time zones: the current time for a user or organization, conversions
 * between the organization's zone and the server's zone, and working solution dates.
 */
using PrireNor.Organization;
using System;

namespace PrireNor.WFES.ProcessEngine.Settings
{
    public interface ITimeZoneManager
    {
        /// <summary>
        /// Gets current time based on the user's time zone
        /// </summary>
        DateTime GetTimeZone(CUser user);

        /// <summary>
        /// Derives a date from a start date and a duration, in the context of the given user.
        /// </summary>
        DateTime GetWorkingSolutionDate(DateTime fromDate, int duration, CUser user);

        DateTime GetCurrentTimeForOrganization(COrganization organization);

        DateTime ConvertFromOrganizationToServerTimeZone(COrganization organization, DateTime dateTime);
        DateTime ConvertFromServerToOrganizationTimeZone(COrganization organization, DateTime dateTime);
    }
}
