/*
 * Entry point for work-calendar questions. Each method first builds a WorkCalendarConfiguration
 * through the helper, from a user preference, an organization, a list of assignees or a pair of
 * schema Guids. It then creates a new solver for that single call and returns the solver's answer.
 * The helper is created once in the constructor and shared by all calls, since the class is
 * registered as a singleton.
 */
using System.Collections;
using Prirenor.Injection.Attributes;
using System;
using Prirenor.Organization.Calendars.Helper;
using Prirenor.Organization.Calendars.Metadata;
using Prirenor.Organization.Calendars.User;
using Prirenor.Organization.Calendars.Solver;
using System.Linq;
using Prirenor.Organization.Calendars.Organization;
using Prirenor.UtilCommon.Organization.Calendars;
using Prirenor.UtilCommon.Organization.Calendars.Solver;
using PrireNor.Organization;

namespace Prirenor.Organization.Calendars
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class WorkCalendarManager : IWorkCalendarManager
    {
        /// <summary>
        /// The only field, built once from the three injected managers. Every method uses it to
        /// turn the caller's inputs into a configuration.
        /// </summary>
        private WorkCalendarHelper _helper;

        public WorkCalendarManager(IWorkCalendarMetadataManager workCalendarMetadataManager, User.IUserManager userManager, Organization.IOrganizationManager organizationManager)
        {
            _helper = new WorkCalendarHelper(workCalendarMetadataManager, userManager, organizationManager);
        }


        public DateTime EstimatedDate(DateTime fromDate, int duration, COrganization organization, CUserPreference userPreference)
        {
            // A non-null preference takes priority; otherwise the organization's configuration is
            // used.
            WorkCalendarConfiguration configuration = userPreference != null
                                                           ? _helper.CalendarConfiguration(userPreference)
                                                           : _helper.CalendarConfiguration(organization);
            DateTime result;
            // Durations of zero or less go to the backward solver and positive ones go forward.
            // The backward solver returns fromDate unchanged for zero. Example: -90 walks back 90
            // working minutes from fromDate.
            if (duration <= 0)
            {
                var solver = new SolutionDateBackwardSolver();
                result = solver.SolutionDate(configuration, fromDate, duration);
            }
            else
            {
                var solver = new SolutionDateForwardSolver();
                result = solver.SolutionDate(configuration, fromDate, duration);
            }
            return result;
        }

        public DateTime EstimatedDate(DateTime fromDate, int duration, Guid workingTimeSchemaGuid, Guid holidaySchemaGuid)
        {
            // Builds the configuration straight from the two schema Guids instead of from a user
            // or an organization.
            WorkCalendarConfiguration configuration = _helper.CalendarConfiguration(workingTimeSchemaGuid, holidaySchemaGuid);
            DateTime result;
            if (duration <= 0)
            {
                var solver = new SolutionDateBackwardSolver();
                result = solver.SolutionDate(configuration, fromDate, duration);
            }
            else
            {
                var solver = new SolutionDateForwardSolver();
                result = solver.SolutionDate(configuration, fromDate, duration);
            }
            return result;
        }

        public DateTime SolutionDate(DateTime fromDate, int duration, COrganization organization, CUserPreference userPreference)
        {
            var configuration = userPreference != null ? _helper.CalendarConfiguration(userPreference) :
                                                    _helper.CalendarConfiguration(organization);
            // Unlike EstimatedDate, this always uses the forward solver, whatever the sign of
            // duration.
            var solver = new SolutionDateForwardSolver();
            var result = solver.SolutionDate(configuration, fromDate, duration);
            return result;
        }

        public DateTime SolutionDate(DateTime fromDate, int duration, ArrayList assignees, COrganization organization)
        {
            // Cast converts each element to CUser, so an element of any other type throws
            // InvalidCastException when ToList enumerates the list.
            var configuration = this._helper.CalendarConfiguration(assignees.Cast<CUser>().ToList(),
                                                                   organization);
            var solver = new SolutionDateForwardSolver();
            var result = solver.SolutionDate(configuration, fromDate, duration);
            return result;
        }

        public double EfectiveDuration(DateTime dateFrom, DateTime dateTo, COrganization organzation, CUserPreference userPreference)
        {
            // Falls back from the preference to the organization, and to the parameterless
            // configuration when both are null.
            var configuration = userPreference != null ? _helper.CalendarConfiguration(userPreference) : organzation != null ? _helper.CalendarConfiguration(organzation) : _helper.CalendarConfiguration();
            var solver = new EffectiveDurationSolver();
            // The solver counts whole minutes as an int, which is widened to double on return.
            return solver.EffectiveDuration(configuration, dateFrom, dateTo);
        }

        public double EfectiveDuration(DateTime dateFrom, DateTime dateTo, ArrayList assignees, COrganization organization)
        {
            var configuration = _helper.CalendarConfiguration(assignees.Cast<CUser>().ToList(), organization);
            var solver = new EffectiveDurationSolver();
            return solver.EffectiveDuration(configuration, dateFrom, dateTo);
        }


        public bool IsWorkingMinute(DateTime date, COrganization organization)
        {
            // There is no fallback here: the organization goes straight to the helper, unlike in
            // EfectiveDuration.
            WorkCalendarConfiguration configuration = _helper.CalendarConfiguration(organization);
            var solver = new WorkingMinuteSolver();
            return solver.IsWorkingMinute(configuration, date);
        }

        public bool IsWorkingMinute(DateTime date, CUserPreference userPreferences)
        {
            WorkCalendarConfiguration configuration = _helper.CalendarConfiguration(userPreferences);
            var solver = new WorkingMinuteSolver();
            return solver.IsWorkingMinute(configuration, date);
        }

        public bool IsWorkingDay(DateTime date, CUserPreference userPreferences)
        {
            WorkCalendarConfiguration configuration = _helper.CalendarConfiguration(userPreferences);
            var solver = new WorkingDaySolver();
            return solver.IsWorkingDay(configuration, date);
        }

        public bool IsWorkingDay(DateTime date, COrganization organization)
        {
            WorkCalendarConfiguration configuration = _helper.CalendarConfiguration(organization);
            var solver = new WorkingDaySolver();
            return solver.IsWorkingDay(configuration, date);
        }

        public int? EndHourWorkingByDate(DateTime date, CUserPreference userPreferences)
        {
            WorkCalendarConfiguration configuration = _helper.CalendarConfiguration(userPreferences);
            var solver = new WorkingDaySolver();
            // Returns the end minute of the day's last work-time block, or null when the date has
            // no blocks.
            return solver.EndHourWorkingByDate(configuration, date);
        }
    }
}
