/*
 * Answers calendar lookups by reading the cache first, building the value only on a miss and then
 * storing it for later calls. Calendar and holiday values come from the metadata manager, fully
 * loaded and converted by the adapter. Per-user ranges and the id-to-GUID maps come from the
 * database facade. A value counts as missing only when the cache returns null, so an empty list or
 * map, once stored, is reused as is. The find-then-add steps take no lock, so concurrent misses
 * for one key can each load and add.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.ProcessEngine.Calendar;

using Prirenor.Organization.Calendars.Cache;
using Prirenor.Organization.Calendars.Data;
using Prirenor.Organization.Calendars.Helper;

using Prirenor.UtilCommon.Organization.Calendars.Entities;

using System;
using System.Collections.Generic;

namespace Prirenor.Organization.Calendars.Metadata
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class WorkCalendarMetadataManager : IWorkCalendarMetadataManager
    {
        private IMetadataManager _metadataManager;
        /// <summary>
        /// Created here rather than injected; the adapter holds no state.
        /// </summary>
        private WorkCalendarAdapter _adapter;
        private ICalendarDataFacade _calendarDataFacade;
        private IWorkCalendarCache _cache;

        public WorkCalendarMetadataManager(IMetadataManager metadataManager, IWorkCalendarCache cache, ICalendarDataFacade calendarDataFacade)
        {
            _metadataManager = metadataManager;
            _cache = cache;
            _calendarDataFacade = calendarDataFacade;
            _adapter = new WorkCalendarAdapter();
        }

        public WorkCalendarVO WorkCalendar(Guid guidWorkCalendar)
        {
            //Try to find it in the cache
            WorkCalendarVO workCalendarVO = _cache.FindWorkCalendarVO(guidWorkCalendar);

            if (workCalendarVO == null)
            {
                //Create it using the adapter
                Prirenor.Metadata.ProcessEngine.Calendar.WorkCalendar workCalendar = _metadataManager.GetById<Prirenor.Metadata.ProcessEngine.Calendar.WorkCalendar>(guidWorkCalendar, LoadType.FullLoad);
                // A null metadata result or another NullReferenceException during conversion
                // surfaces as SystemMetadataException, and nothing is cached in that case.
                workCalendarVO = _adapter.WorkCalendarVO(workCalendar);
                //Add it to cache
                _cache.AddWorkCalendarVO(workCalendarVO, guidWorkCalendar);
            }

            return workCalendarVO;
        }

        public HolidaysVO Holidays(Guid guidHolidays)
        {
            //Try to find it in the cache
            HolidaysVO holidaysVO = _cache.FindHolidaysVO(guidHolidays);

            if (holidaysVO == null)
            {
                //Create it using the adapter
                Holidays holidays = _metadataManager.GetById<Holidays>(guidHolidays, LoadType.FullLoad);
                holidaysVO = _adapter.HolidaysVO(holidays);
                //Add it to cache
                _cache.AddHolidaysVO(holidaysVO, guidHolidays);
            }

            return holidaysVO;
        }

        public List<CalendarRangeVO> CalendarRangeByUser(int idUser)
        {
            // Keyed by user id. A user with no rows gets an empty list cached, so this class does
            // not query the database again for that user.
            List<CalendarRangeVO> calendarRange = _cache.FindCalendarRangeVO(idUser);

            if (calendarRange == null)
            {
                //Create it
                calendarRange = _calendarDataFacade.WorkCalendarByUser(idUser);
                //Add it to cache
                _cache.AddCalendarRangeVO(calendarRange, idUser);
            }

            return calendarRange;
        }

        /// <summary>
        /// The whole map is loaded on first use, and this class never reloads a map it finds in the
        /// cache. An id missing from the map makes the indexer throw KeyNotFoundException.
        /// </summary>
        public Guid GuidWorkCalendarById(int idWorkCalendar)
        {
            Dictionary<int, Guid> ids = _cache.FindMapWorkCalendarGuidIds();
            if (ids == null)
            {
                ids = _calendarDataFacade.AllWorkCalendars();
                _cache.AddMapWorkCalendarGuidIds(ids);
            }
            return ids[idWorkCalendar];
        }

        public Guid GuidHolidayById(int idHoliday)
        {
            Dictionary<int, Guid> ids = _cache.FindMapHolidaysGuidIds();
            if (ids == null)
            {
                ids = _calendarDataFacade.AllHolidays();
                _cache.AddMapHolidaysGuidIds(ids);
            }
            return ids[idHoliday];
        }
    }
}
