using Prirenor.Util.Rest;
using PrireNor.Organization;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prirenor.Organization.Calendars
{
    /// <summary>
    /// Works out due dates, durations and working time from work calendars and holiday schemas. The
    /// calendar used comes from an organization, a user preference, a list of assignees, or two
    /// explicit guids.
    /// </summary>
    public interface IWorkCalendarManager
    {
        /// <summary>
        /// Execute the calculus of a date of estimation based on organization context. The date of estimation will be calculated based on the workCalendar operation days and holiday schema.
        /// I.e: According to the organization configurations an est. date will take into account only operational business days.
        /// </summary>
        /// <param name="fromDate">The from date.</param>
        /// <param name="duration">The duration.</param>
        /// <param name="organization">The organization.</param>
        /// <param name="userPreference">The user preference.</param>
        /// <returns>Date of estimation</returns>
        DateTime EstimatedDate(DateTime fromDate, int duration, COrganization organization, CUserPreference userPreference);

        /// <summary>
        /// Execute the calculus of a date of estimation based on workCalendar and holidaySchema guid. The date of estimation will be calculated based on the workCalendar operation days and holiday schema.
        /// I.e: An est. date will take into account only operational business days.
        /// </summary>
        /// <param name="fromDate">The from date.</param>
        /// <param name="duration">The duration.</param>
        /// <param name="workingTimeSchemaGuid">The working time schema unique identifier.</param>
        /// <param name="holidaySchemaGuid">The holidays schema unique identifier.</param>
        /// <returns>Date of estimation</returns>
        DateTime EstimatedDate(DateTime fromDate, int duration, Guid workingTimeSchemaGuid, Guid holidaySchemaGuid);

        /// <summary>
        /// This method provides a way to calculate the date for a given duration based on the given parameters; the -out- parameters (user preference, organization) are considered as the calendar rule.
        /// This means that a date of solution will take into account for rendering the final effective date operational holidays, work days and the hours.
        /// </summary>
        /// <param name="fromDate">The from date.</param>
        /// <param name="duration">The duration.</param>
        /// <param name="organization">The organization.</param>
        /// <param name="userPreference">The user preference.</param>
        /// <returns>The calculated Effective Date.</returns>
        DateTime SolutionDate(DateTime fromDate, int duration, COrganization organization, CUserPreference userPreference);


        /// <summary>
        /// This method provides a way to calculate the Date of Solution.
        /// </summary>
        /// <param name="fromDate">The from date.</param>
        /// <param name="duration">The duration.</param>
        /// <param name="assignees">The assignees.</param>
        /// <param name="organization">The organization.</param>
        /// <returns>Date of solution</returns>
        DateTime SolutionDate(DateTime fromDate, int duration, ArrayList assignees, COrganization organization);


        /// <summary>
        /// This method provides a way to calculate the duration date.
        /// </summary>
        /// <param name="dateFrom"> Date from for start.</param>
        /// <param name="dateTo">Date from for end.</param>
        /// <param name="organzation"></param>
        /// <param name="userPreference"></param>
        /// <returns></returns>
        double EfectiveDuration(DateTime dateFrom, DateTime dateTo, COrganization organzation, CUserPreference userPreference);

        /// <summary>
        /// This method provides a way to calculate the duration date.
        /// </summary>
        /// <param name="dateFrom"> Date from for start.</param>
        /// <param name="dateTo">Date from for end.</param>
        /// <param name="assignees">List of assignees.</param>
        /// <param name="organization">Organization.</param>
        /// <returns>Duration calculated.</returns>
        double EfectiveDuration(DateTime dateFrom, DateTime dateTo, ArrayList assignees, COrganization organization);


        /// <summary>
        /// Determines whether this instance is a work minute the given date.
        /// </summary>
        /// <param name="date"> The date input.</param>
        /// <param name="organization">The organization.</param>
        /// <returns> 
        /// <c> True </c> if is a work minute; otherwise <c> false </c>.
        /// </returns>
        bool IsWorkingMinute(DateTime date, COrganization organization);

        /// <summary>
        /// Determines whether this instance is a work minute the given date.
        /// </summary>
        /// <param name="date"> The date input.</param>
        /// <param name="userPreferences">The user preferences.</param>
        /// <returns>
        /// <c> True </c> if is a work minute; otherwise <c> false </c>.
        /// </returns>
        bool IsWorkingMinute(DateTime date, CUserPreference userPreferences);

        /// <summary>
        /// Determines whether this instance is a work day for the given date.
        /// </summary>
        /// <param name="date">The date. </param>
        /// <param name="userPreferences">The user preferences.</param>
        /// <returns>
        /// <c>true</c> if the specified date is work day; otherwise, <c>false</c>.
        /// </returns>
        bool IsWorkingDay(DateTime date, CUserPreference userPreferences);

        /// <summary>
        /// Determines whether this instance is a work day for the given date.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <param name="organization">The organization.</param>
        /// <returns>
        /// <c>true</c> if the specified date is work day; otherwise, <c>false</c>.
        /// </returns>
        bool IsWorkingDay(DateTime date, COrganization organization);

        /// <summary>
        /// Validates if the date is a work day in any period time and find the end work time. 
        /// </summary>
        /// <param name="date">The date to check.</param>
        /// <param name="userPreferences">The user preferences.</param>
        /// <returns>Nullable int value.</returns>
        int? EndHourWorkingByDate(DateTime date, CUserPreference userPreferences);
    }
}
