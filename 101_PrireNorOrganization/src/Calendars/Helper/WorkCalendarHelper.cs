/*
 * Builds a WorkCalendarConfiguration, pairing a work calendar with a holiday set, from one of
 * several sources: an organization, a list of assignees, a single user's preferences, two fixed
 * default GUIDs, or two given GUIDs. Integer schema ids from the organization or user manager are
 * turned into GUIDs through the metadata manager, which then loads the calendar and holiday values
 * through its cache. Only the user-preference path also attaches the user's dated calendar ranges,
 * so a single assignee gets those ranges while a group never does.
 */
using Prirenor.Organization.Calendars.Metadata;
using Prirenor.Organization.Calendars.Organization;
using Prirenor.Organization.Calendars.User;
using Prirenor.UtilCommon.Organization.Calendars;
using Prirenor.UtilCommon.Organization.Calendars.Entities;
using Prirenor.UtilCommon.Organization.Calendars.Solver;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;

namespace Prirenor.Organization.Calendars.Helper
{
    internal class WorkCalendarHelper
    {
        /// <summary>
        /// Injected collaborators; the helper keeps no other state and only reads through them.
        /// </summary>
        private IWorkCalendarMetadataManager _workCalendarMetadataManager;
        private IUserManager _userManager;
        private IOrganizationManager _organizationManager;

        internal WorkCalendarHelper(IWorkCalendarMetadataManager workCalendarMetadataManager, IUserManager userManager, IOrganizationManager organizationManager)
        {
            _workCalendarMetadataManager = workCalendarMetadataManager;
            _userManager = userManager;
            _organizationManager = organizationManager;
        }

        /// <summary>
        /// Uses the organization's working time and holiday schema ids; no per-user ranges are
        /// included.
        /// </summary>
        internal WorkCalendarConfiguration CalendarConfiguration(PrireNor.Organization.COrganization org)
        {

            //Retrieve configurations from metadata
            Guid workCalendarGuid = _workCalendarMetadataManager.GuidWorkCalendarById(_organizationManager.FindWorkingTimeSchemaId(org));
            Guid holidaysGuid = _workCalendarMetadataManager.GuidHolidayById(_organizationManager.FindHolidaysId(org));

            WorkCalendarVO workCalendarVO = _workCalendarMetadataManager.WorkCalendar(workCalendarGuid);
            HolidaysVO holidaysVO = _workCalendarMetadataManager.Holidays(holidaysGuid);

            return new WorkCalendarConfiguration(workCalendarVO, holidaysVO);
        }

        internal WorkCalendarConfiguration CalendarConfiguration([NotNull] List<PrireNor.Organization.CUser> assignees, PrireNor.Organization.COrganization org)
        {
            // A single assignee goes through the user-preference path so that user's dated ranges
            // are kept. With two or more, the organization manager picks the shared schema id or
            // falls back to the organization's. An empty list reaches assignees[0] there and
            // throws ArgumentOutOfRangeException.
            if (assignees.Count == 1)
            {
                return CalendarConfiguration(assignees[0].UserPreferences);
            }

            //Retrieve configurations from metadata
            Guid workCalendarGuid = _workCalendarMetadataManager.GuidWorkCalendarById(_organizationManager.FindWorkingTimeSchemaId(assignees, org));
            Guid holidaysGuid = _workCalendarMetadataManager.GuidHolidayById(_organizationManager.FindHolidaysId(assignees, org));

            WorkCalendarVO workCalendarVO = _workCalendarMetadataManager.WorkCalendar(workCalendarGuid);
            HolidaysVO holidaysVO = _workCalendarMetadataManager.Holidays(holidaysGuid);

            return new WorkCalendarConfiguration(workCalendarVO, holidaysVO);
        }

        internal WorkCalendarConfiguration CalendarConfiguration(PrireNor.Organization.CUserPreference userPreference)
        {

            //Retrieve configurations from metadata
            Guid workCalendarGuid = _workCalendarMetadataManager.GuidWorkCalendarById(_userManager.FindWorkingTimeSchemaId(userPreference));
            Guid holidaysGuid = _workCalendarMetadataManager.GuidHolidayById(_userManager.FindHolidaysId(userPreference));

            // Ranges are looked up by the user's id and cached per user, apart from the schema
            // GUIDs above.
            List<CalendarRangeVO> calendarRange = _workCalendarMetadataManager.CalendarRangeByUser(_userManager.FindUserId(userPreference));
            WorkCalendarVO workCalendarVO = _workCalendarMetadataManager.WorkCalendar(workCalendarGuid);
            HolidaysVO holidaysVO = _workCalendarMetadataManager.Holidays(holidaysGuid);

            return new WorkCalendarConfiguration(calendarRange, workCalendarVO, holidaysVO);
        }

        /// <summary>
        /// No id-to-GUID lookup happens on this path; the two fixed GUIDs go straight to the
        /// metadata manager.
        /// </summary>
        internal WorkCalendarConfiguration CalendarConfiguration()
        {
            //These GUIDs are the default ones and will be used in any other case because the entire implementation granularity is not calculated and is difficult to retrieve information
            Guid workCalendarGuid = new Guid("FC50E34D-DCD9-4FF2-8F67-F0AB280016C6");
            Guid holidaysGuid = new Guid("839B1CC9-1A19-4B39-8F24-A9635FC62C12");

            WorkCalendarVO workCalendarVO = _workCalendarMetadataManager.WorkCalendar(workCalendarGuid);
            HolidaysVO holidaysVO = _workCalendarMetadataManager.Holidays(holidaysGuid);

            return new WorkCalendarConfiguration(workCalendarVO, holidaysVO);

        }

        /// <summary>
        /// Skips the id-to-GUID step entirely, for callers that already hold both GUIDs.
        /// </summary>
        internal WorkCalendarConfiguration CalendarConfiguration(Guid workCalendarGuid, Guid holidaysGuid)
        {
            WorkCalendarVO workCalendarVO = _workCalendarMetadataManager.WorkCalendar(workCalendarGuid);
            HolidaysVO holidaysVO = _workCalendarMetadataManager.Holidays(holidaysGuid);

            return new WorkCalendarConfiguration(workCalendarVO, holidaysVO);
        }
    }
}
