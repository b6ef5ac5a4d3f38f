/*
 * Keeps work calendar values, holiday values, per-user calendar ranges and two id-to-GUID maps in
 * the global cache, all inside one region. Each Find/Add pair shares one key. Entries tied to an
 * id use CacheKey, while the two maps sit under fixed names. Find methods cast whatever GetData
 * returns to the expected type, so an entry of another type under the same key throws
 * InvalidCastException.
 */
using PrireNor.Cache;
using Prirenor.Injection.Attributes;

using Prirenor.UtilCommon.Organization.Calendars.Entities;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Prirenor.Organization.Calendars.Cache
{
    /// <summary>
    /// Implementation of the work calendar cache
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class WorkCalendarCache : IWorkCalendarCache
    {
        /// <summary>
        /// Every Add and GetData call here passes this region name, so all keys below live side by
        /// side in it.
        /// </summary>
        private const string PE_CACHE = "PE_WORKCALENDAR";

        /// <summary>
        /// Prefixes for per-id keys; they stop a calendar GUID and a holiday GUID with the same
        /// text from landing on the same key.
        /// </summary>
        private const string WORK_CALENDAR = "WorkCalendar";
        private const string HOLIDAYS = "Holidays";
        private const string CALENDAR_RANGE = "calendarRange";

        /// <summary>
        /// Map keys are used as they stand, without CacheKey, so they carry no trailing dot.
        /// </summary>
        private const string WORKING_TIME_SCHEMA_IDMAP = "workingTimeSchemaIds";
        private const string HOLIDAY_SCHEMA_IDMAP = "holidaySchemaIds";

        public WorkCalendarVO FindWorkCalendarVO(Guid guidCalendar)
        {
            return (WorkCalendarVO)CCacheManager.GlobalCache.GetData(PE_CACHE, CacheKey(WORK_CALENDAR, guidCalendar.ToString()));
        }

        public void AddWorkCalendarVO(WorkCalendarVO workCalendarVO, Guid guidCalendar)
        {
            CCacheManager.GlobalCache.Add(PE_CACHE, CacheKey(WORK_CALENDAR, guidCalendar.ToString()), workCalendarVO);
        }

        public HolidaysVO FindHolidaysVO(Guid guidHolidays)
        {
            return (HolidaysVO)CCacheManager.GlobalCache.GetData(PE_CACHE, CacheKey(HOLIDAYS, guidHolidays.ToString()));
        }

        public void AddHolidaysVO(HolidaysVO holidaysVO, Guid guidHolidays)
        {
            CCacheManager.GlobalCache.Add(PE_CACHE, CacheKey(HOLIDAYS, guidHolidays.ToString()), holidaysVO);
        }

        /// <summary>
        /// The key uses the user id's decimal text, so user 42 is stored under "calendarRange.42.".
        /// </summary>
        public List<CalendarRangeVO> FindCalendarRangeVO(int userId)
        {
            return (List<CalendarRangeVO>)CCacheManager.GlobalCache.GetData(PE_CACHE, CacheKey(CALENDAR_RANGE, userId.ToString()));
        }

        public void AddCalendarRangeVO(List<CalendarRangeVO> calendarRange, int userId)
        {
            CCacheManager.GlobalCache.Add(PE_CACHE, CacheKey(CALENDAR_RANGE, userId.ToString()), calendarRange);
        }

        public Dictionary<int, Guid> FindMapWorkCalendarGuidIds()
        {
            return (Dictionary<int, Guid>)CCacheManager.GlobalCache.GetData(PE_CACHE, WORKING_TIME_SCHEMA_IDMAP);
        }

        public void AddMapWorkCalendarGuidIds(Dictionary<int, Guid> workCalendarIds)
        {
            CCacheManager.GlobalCache.Add(PE_CACHE, WORKING_TIME_SCHEMA_IDMAP, workCalendarIds);
        }

        public Dictionary<int, Guid> FindMapHolidaysGuidIds()
        {
            return (Dictionary<int, Guid>)CCacheManager.GlobalCache.GetData(PE_CACHE, HOLIDAY_SCHEMA_IDMAP);
        }

        public void AddMapHolidaysGuidIds(Dictionary<int, Guid> holidaysIds)
        {
            CCacheManager.GlobalCache.Add(PE_CACHE, HOLIDAY_SCHEMA_IDMAP, holidaysIds);
        }

        /// <summary>
        /// Joins the parts with a dot after each one, the last included. For example,
        /// ("WorkCalendar", guid text) gives "WorkCalendar.&lt;guid&gt;.".
        /// </summary>
        private string CacheKey(params string[] parts)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string part in parts)
            {
                sb.Append(part).Append(".");
            }

            return sb.ToString();
        }
    }
}
