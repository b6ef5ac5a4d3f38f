/*
 * Picks the time zone name for a job from its assignees or organization, and picks the preference
 * object the assignees share. It also converts dates between a named user time zone and server
 * time. GetTimeZoneJob tries the assignees' preference zones first, then their location zones,
 * then the organization's zone, and returns an empty string when none decides. Each conversion
 * method builds a new CTimeZoneManager, so no time zone state is kept between calls.
 */
using PrireNor.Globalization.TimeZone;
using PrireNor.Organization;
using Prirenor.UtilCommon.Scheduler.VOs;
using System;
using System.Collections;
using System.Linq;

namespace PrireNor.WFES.Util
{
    public static class CJobTimeZoneUtility
    {
        public static string GetTimeZoneJob(ArrayList usersAssignees, COrganizationVO organization)
        {
            if (usersAssignees != null)
            {
                var users = usersAssignees.Cast<CUser>();
                // Only users whose preferences carry a non-empty zone name are counted, and
                // Distinct collapses repeats. Preferences of {"A","A"} give one name and are
                // returned; {"A","B"} give two names, so the method falls through to locations
                // even though some users agree.
                var timeZoneNameUsersResult = users.Where(user => user.UserPreferences != null && !string.IsNullOrEmpty(user.UserPreferences.TimeZoneName)).Select(user => user.UserPreferences.TimeZoneName).Distinct();
                if (timeZoneNameUsersResult.Count() == 1)
                {
                    return timeZoneNameUsersResult.First();
                }

                // Location zones are used only when preference zones are missing or disagree, and
                // the same rule applies: exactly one distinct name wins.
                var timeZoneLocationResult = users.Where(user => user.Location != null && !string.IsNullOrEmpty(user.Location.TimeZoneName)).Select(user => user.Location.TimeZoneName).Distinct();
                if (timeZoneLocationResult.Count() == 1)
                {
                    return timeZoneLocationResult.First();
                }
            }

            // Reached when there are no assignees or neither user source gives a single zone.
            if (organization != null && !string.IsNullOrEmpty(organization.TimeZoneName))
            {
                return organization.TimeZoneName;
            }

            return string.Empty;
        }

        public static CUserPreference GetUserPreference(ArrayList usersAssignees)
        {
            if (usersAssignees != null)
            {
                var users = usersAssignees.Cast<CUser>();
                // An assignee without preferences counts as a schema of its own.
                var workingTimeSchemaFilter = users.Select(user => user.UserPreferences?.WorkingTimeSchemaId).Distinct();
                var timeZoneFilter = users.Where(user => user.UserPreferences != null && !string.IsNullOrEmpty(user.UserPreferences.TimeZoneName)).Select(user => user.UserPreferences.TimeZoneName).Distinct();
                if (workingTimeSchemaFilter.Distinct().Count() == 1 && timeZoneFilter.Count() == 1)
                {
                    // All assignees share one schema and one zone, so the first user's preference
                    // object stands for the group.
                    return users.First().UserPreferences;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Treats date as wall-clock time in timeZoneName and returns the matching server time.
        /// </summary>
        public static DateTime GetCurrentTimeServer(DateTime date, string timeZoneName) 
        {
            CTimeZoneManager timeZoneManager = new CTimeZoneManager(timeZoneName, string.Empty);
            return timeZoneManager.UserDateToServerDate(date);
        }

        public static DateTime GetCurrentTimeUser(string timeZoneName)
        {
            CTimeZoneManager timeZoneManager = new CTimeZoneManager(timeZoneName, string.Empty);
            // The current server time is converted into the given user zone.
            return timeZoneManager.ServerDateToUserDate(GetCurrentTimeServer());
        }

        public static DateTime GetCurrentTimeServer()
        {
            // The machine's current Olson zone is the client zone, so DateTime.Now (local time) is
            // turned into server time.
            CTimeZoneManager timeZoneManager = new CTimeZoneManager(string.Empty, OlsonTimeZone.CurrentTimeZone.Name);
            return timeZoneManager.ClientDateToServerDate(DateTime.Now);
        }
    }
}
