using System;
using Prirenor.UtilCommon.Organization.Calendars.Entities;
using System.Collections.Generic;

namespace Prirenor.Organization.Calendars.Data
{
    /// <summary>
    /// Facade for Calendar 2.0
    /// This facade should load the calendar information from database
    /// and init the metadata.
    /// This facade should be stateless: never store any metadata, otherwise it will cause concurrency
    /// </summary>
    public interface ICalendarDataFacade
    {
        /// <summary>
        /// Returns all holidays rows
        /// </summary>
        Dictionary<int, Guid> AllHolidays();

        /// <summary>
        /// Returns all workcalendars rows
        /// </summary>
        Dictionary<int, Guid> AllWorkCalendars();

        /// <summary>
        /// Return the assigned work calendars to user
        /// </summary>
        /// <param name="idUser">user id</param>
        /// <returns></returns>
        List<CalendarRangeVO> WorkCalendarByUser(int idUser);
    }
}
