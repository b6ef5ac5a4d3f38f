using System;
using System.Collections;

using PrireNor.Defs;
using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon;
using PrireNor.Organization.ExceptionManagement;
using PrireNor.Organization.DA;

namespace PrireNor.Organization.Calendars
{
	/// <summary>
	/// Summary description for CalendarFacade.
	/// </summary>
	public class CalendarFacade
	{
		#region Private members
		Prirenor.Organization.Calendars.IWorkCalendarManager _workCalendarManager = null;
		#endregion

		#region Constructor

		public CalendarFacade()
		{
            // The manager is resolved once per facade instance.
            _workCalendarManager = GlobalLazyComponentForLegacyCode<Prirenor.Organization.Calendars.IWorkCalendarManager>.Service;
		}

		#endregion

        #region EstimatedDate
        /// <summary>
        /// Calculates the estimated date
        /// </summary>
        /// <param name="fromDate">Start date</param>
        /// <param name="duration">Duration</param>
        /// <param name="organization">Organization that own the process definition</param>
        /// <param name="userPreference">User preferneces</param>
        /// <returns>Date calculated</returns>
        public DateTime EstimatedDate(DateTime fromDate, int duration, COrganization organization, CUserPreference userPreference)
        {
            // The overloads differ in how the calendar is chosen: from the organization and user
            // preference, from explicit schema guids, or from a set of assignees.
            return _workCalendarManager.EstimatedDate(fromDate, duration, organization, userPreference);
        }

        /// <summary>
        /// Calculates the estimated date
        /// </summary>
        /// <param name="fromDate">Start date</param>
        /// <param name="duration">Duration</param>
        /// <param name="workingTimeSchemaGuid">Working time schema</param>
        /// <param name="holidaySchemaGuid">Holiday schema</param>
        /// <returns>Date calculated</returns>
        public DateTime EstimatedDate(DateTime fromDate, int duration, Guid workingTimeSchemaGuid, Guid holidaySchemaGuid)
        {
            return _workCalendarManager.EstimatedDate(fromDate, duration, workingTimeSchemaGuid, holidaySchemaGuid);
        }

        #endregion

        
        #region SolutionDate
        /// <summary>
        /// Calculates the solution date based on the user preferences
        /// </summary>
        /// <param name="fromDate">Start date</param>
        /// <param name="duration">Duration</param>
        /// <param name="organization">Organization entity that contains working calendar</param>
        /// <param name="userPreference">User preference</param>
        /// <returns>Date calculated</returns>
        public DateTime SolutionDate(DateTime fromDate, int duration, COrganization organization, CUserPreference userPreference)
        {
            return _workCalendarManager.SolutionDate(fromDate, duration, organization, userPreference);
        }

        /// <summary>
        /// Calculates the solution date for a set of assignees
        /// </summary>
        /// <param name="fromDate">Start date</param>
        /// <param name="duration">Duration</param>
        /// <param name="assignees">Assignees array</param>
        /// <param name="organization">Organization entity that contains working calendar</param>
        /// <returns>Date calculated</returns>
        public DateTime SolutionDate(DateTime fromDate, int duration, ArrayList assignees, COrganization organization)
        {
            return _workCalendarManager.SolutionDate(fromDate, duration, assignees, organization);
        }
        #endregion

        #region EfectiveDuration
        /// <summary>
        /// Returns the effective period of time  with the working time schema
        /// </summary>
        /// <param name="dateFrom">Initial date</param>
        /// <param name="dateTo">End date</param>
        /// <param name="organzation">Organization entity that contains working calendar</param>
        /// <param name="userPreference">User preferences</param>
        /// <returns>effective time</returns>
        public double EfectiveDuration(DateTime dateFrom, DateTime dateTo, COrganization organzation, CUserPreference userPreference)
        {
            return _workCalendarManager.EfectiveDuration(dateFrom, dateTo, organzation, userPreference);

        }

        /// <summary>
        /// Calculates the effective time for a set of assignees
        /// </summary>
        /// <param name="dateFrom">Initial date</param>
        /// <param name="dateTo">End date</param>
        /// <param name="assignees">Assignees list</param>
        /// <param name="organization">Organization entity</param>
        /// <returns>Effective time</returns>
        public double EfectiveDuration(DateTime dateFrom, DateTime dateTo, ArrayList assignees, COrganization organization)
        {
            return _workCalendarManager.EfectiveDuration(dateFrom, dateTo, assignees, organization);

        }
        #endregion

        #region IsWorkingMinute
        /// <summary>
        /// Evaluates if a working time belong to a working time assignment
        /// </summary>
        /// <param name="date">Date to evalute</param>
        /// <param name="organization">Organization</param>
        /// <returns>true en caso de ser tiempo laboral</returns>
        public bool IsWorkingMinute(DateTime date, COrganization organization)
        {
            return _workCalendarManager.IsWorkingMinute(date, organization);
        }

        /// <summary>
        /// Evaluates if a working time belong to a working time assignment
        /// </summary>
        /// <param name="date">Date to evalute</param>
        /// <param name="userPreferences">User preferences</param>
        /// <returns>true en caso de ser tiempo laboral</returns>
        public bool IsWorkingMinute(DateTime date, CUserPreference userPreferences)
        {
            return _workCalendarManager.IsWorkingMinute(date, userPreferences);
        }
        #endregion

        #region IsWorkingDay
        /// <summary>
        /// Evalua si un dia es labolral o festivo
        /// </summary>
        /// <param name="date">Fecha en la que se desea realizar la evaluacion</param>
        /// <param name="userPreferences">Hace alusion a las preferencias configuradas por un determinado usuario</param>

        public bool IsWorkingDay(DateTime date, CUserPreference userPreferences)
        {
            return _workCalendarManager.IsWorkingDay(date, userPreferences);
        }

        /// <summary>
        /// Indicates if the day is working or holiday
        /// </summary>
        /// <param name="date">Date to test</param>
        /// <param name="organization">Organization</param>
        /// <returns>true if the day is a working day</returns>
        public bool IsWorkingDay(DateTime date, COrganization organization)
        {
            return _workCalendarManager.IsWorkingDay(date, organization);
        }
        #endregion        

        #region Working Hours on specific date

        /// <summary>
        /// Calculates the end hour for the working hours on a specific date.
        /// </summary>
        /// <param name="date">Date to find the working hours.</param>
        /// <param name="userPreferences">Hace alusion a las preferencias configuradas por un determinado usuario</param>
        /// <returns>The ending time.</returns>
        public int? EndHourWorkingByDate(DateTime date, CUserPreference userPreferences)
        {
            // Nullable result; null may be returned when the date has no working hours.
            return _workCalendarManager.EndHourWorkingByDate(date, userPreferences);
        }

        #endregion 
	}
}
