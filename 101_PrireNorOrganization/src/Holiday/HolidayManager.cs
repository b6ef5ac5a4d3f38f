/*
 * Reads and edits holiday calendars stored as metadata, shaping the results through
 * HolidayAdapter. UpdateHoliday loads a holiday, changes its date list in memory, saves it and
 * only then clears the local and remote caches. Any failure during an update is returned as false,
 * not thrown.
 */
using PrireNor.Cache;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.ProcessEngine.Calendar;
using Prirenor.Metadata.Workspace;
using System;
using System.Collections.Generic;

namespace PrireNor.Organization.Holiday
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    class HolidayManager : IHolidayManager
    {
        private const string HOLIDAYS = "Holidays";
        readonly IMetadataManager _metadataManager;
        readonly ICacheManager _cacheManager;
        readonly HolidayAdapter _holidayAdapter;

        public HolidayManager(IMetadataManager manager, ICacheManager cacheManager)
        {
            _metadataManager = manager;
            _cacheManager = cacheManager;
            _holidayAdapter = new HolidayAdapter();
        }

        public dynamic GetAllHolidays()
        {
            IList<Holidays> holidays = _metadataManager.GetAll<Holidays>(LoadType.FullLoad);

            return _holidayAdapter.HolidayObjectList(holidays);
        }

        public dynamic GetHoliday(Guid id)
        {
            Holidays holiday = _metadataManager.GetById<Holidays>(id, LoadType.FullLoad);

            // Dates may be null; the adapter turns that into an empty list.
            return _holidayAdapter.HolidayDatesInfo(holiday.Dates);
        }

        public bool UpdateHoliday(Guid id, dynamic datesToReplace)
        {
            try
            {
                Holidays previousHoliday = _metadataManager.GetById<Holidays>(id, LoadType.FullLoad);
                // A holiday without a ParentId is attached to the current workspace before saving;
                // an existing ParentId is kept.
                previousHoliday.ParentId = previousHoliday.ParentId.HasValue ? previousHoliday.ParentId : _metadataManager.GetWorkspaceId(_cacheManager);

                // Delete and Add are bound at run time, so both must exist and hold DateInfo
                // items, or the binder throws and the method returns false. Past dates in Delete
                // are skipped. Matching is by calendar day: deleting day 10 at 00:00 removes the
                // first entry for day 10, such as one at 09:00.
                foreach (DateInfo dateInfo in datesToReplace.Delete)
                {
                    if (dateInfo.Date >= DateTime.Now && previousHoliday.Dates != null)
                    {
                        int datesElement = previousHoliday.Dates.FindIndex(info => info.Date.Date.Equals(dateInfo.Date.Date));

                        if (datesElement >= 0)
                        {
                            previousHoliday.Dates.RemoveAt(datesElement);
                        }
                    }
                }

                // Created here so AddRange still works when the holiday had no dates.
                if (previousHoliday.Dates == null)
                {
                    previousHoliday.Dates = new List<DateInfo>();
                }

                // New dates pass through ProcessInfoList, which drops those before the current UTC
                // time; days that already exist are not checked for.
                previousHoliday.Dates.AddRange(_holidayAdapter.ProcessInfoList(datesToReplace.Add));

                // If Save throws, the caches are left untouched and the method returns false.
                _metadataManager.Save(previousHoliday);
                _cacheManager.Remove("HOL", "*");
                // The remote key is the constant, the holiday id and a trailing dot, as in
                // Holidays.{id}.
                CRemoteCache.ClearRemoteFarmCache("PE_WORKCALENDAR", $"{HOLIDAYS}.{previousHoliday.Id}.");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
