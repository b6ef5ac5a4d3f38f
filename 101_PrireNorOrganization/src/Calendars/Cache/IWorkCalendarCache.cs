using System;
using System.Collections.Generic;
using Prirenor.UtilCommon.Organization.Calendars.Entities;

namespace Prirenor.Organization.Calendars.Cache
{
    /// <summary>
    /// Cache manager interface for work calendar metadata
    /// The metadata will be loaded only when it is required
    /// </summary>
    public interface IWorkCalendarCache
    {
        /// <summary>
        /// Find work calendar information in the cache
        /// </summary>
        /// <param name="guidCalendar">Guid of work calendar</param>
        /// <returns></returns>
        WorkCalendarVO FindWorkCalendarVO(Guid guidCalendar);

        /// <summary>
        /// Add work calendar information to the cache
        /// </summary>
        /// <param name="workCalendarVO">Work calendar value object</param>
        /// <param name="guidCalendar">Guid of work calendar</param>
        void AddWorkCalendarVO(WorkCalendarVO workCalendarVO, Guid guidCalendar);

        /// <summary>
        /// Find holidays information in the cache
        /// </summary>
        /// <param name="guidHolidays">Guid of holidays</param>
        /// <returns></returns>
        HolidaysVO FindHolidaysVO(Guid guidHolidays);

        /// <summary>
        /// Add holidays information to the cache
        /// </summary>
        /// <param name="holidaysVO">Holidays value object</param>
        /// <param name="guidHolidays">GUid of holidays</param>
        void AddHolidaysVO(HolidaysVO holidaysVO, Guid guidHolidays);

        /// <summary>
        /// Cache the ranges of CalendarVO assigned to user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        List<CalendarRangeVO> FindCalendarRangeVO(int userId);

        /// <summary>
        /// Add calendar ranges assigned to user into cache
        /// </summary>
        /// <param name="calendarRange"></param>
        /// <param name="userId"></param>
        void AddCalendarRangeVO(List<CalendarRangeVO> calendarRange, int userId);

        /// <summary>
        /// Gets a dictionary which map from work calendar id to guid.
        /// </summary>
        /// <returns></returns>
        Dictionary<int, Guid> FindMapWorkCalendarGuidIds();

        /// <summary>
        /// Adds a dictionary which map from work calendar id to guid.
        /// </summary>
        /// <returns></returns>
        void AddMapWorkCalendarGuidIds(Dictionary<int, Guid> map);

        /// <summary>
        /// Gets a dictionary which map from holiday id to guid.
        /// </summary>
        /// <returns></returns>
        Dictionary<int, Guid> FindMapHolidaysGuidIds();

        /// <summary>
        /// Adds a dictionary which map from holiday id to guid.
        /// </summary>
        /// <returns></returns>
        void AddMapHolidaysGuidIds(Dictionary<int, Guid> map);
    }
}
