using System;
using Prirenor.UtilCommon.Organization.Calendars.Entities;
using System.Collections.Generic;

namespace Prirenor.Organization.Calendars.Metadata
{
    /// <summary>
    /// Manager for calendar meta data base.
    /// This manager will store the calendar information in memory,
    /// otherwise use the cache manager and database to retrieve the metadata
    /// </summary>
    public interface IWorkCalendarMetadataManager
    {
        /// <summary>
        ///  Return the work calendar for guidWorkCalendar
        /// </summary>
        /// <param name="guidWorkCalendar">Guid of work calendar</param>
        /// <returns></returns>
        WorkCalendarVO WorkCalendar(Guid guidWorkCalendar);

        /// <summary>
        /// Return the holidays for guidHolidays
        /// </summary>
        /// <param name="guidHolidays">Guid of holidays</param>
        HolidaysVO Holidays(Guid guidHolidays);

        /// <summary>
        /// Return CalendarRangeVO information assigned to given user
        /// </summary>
        /// <param name="idUser">id of user</param>
        /// <returns></returns>
        List<CalendarRangeVO> CalendarRangeByUser(int idUser);

        /// <summary>
        /// Returns the guid of a work calendar vo given its id.
        /// </summary>
        /// <param name="idWorkCalendar"></param>
        /// <returns></returns>
        Guid GuidWorkCalendarById(int idWorkCalendar);

        /// <summary>
        /// Returns the guid of a holiday vo given its id.
        /// </summary>
        /// <param name="idHoliday"></param>
        /// <returns></returns>
        Guid GuidHolidayById(int idHoliday);
    }
}
