/*
 * Turns calendar catalog data, holiday schemas and working-time schemas, into relational adapter
 * objects gathered in one list. One GetRelationalObjects overload takes the typed Holidays and
 * WorkCalendar lists and maps each entry through HolidaysMapper and WorkCalendarMapper with an
 * IRelationGuidId. The other takes raw CatalogObject sequences and lets each new adapter fill
 * itself through MapFromCatalog with an IRelationalObjectUtil. Both paths add holidays first, then
 * work calendars, to the same instance list.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Server;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Mappers;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.ProcessEngine.Calendar;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar
{
    internal class CalendarAdapter : IAdapter
    {
        /// <summary>
        /// Both overloads share this list and nothing clears it, so a second call on the same
        /// instance returns the objects from the first call, followed by the new ones.
        /// </summary>
        private readonly List<IRelationalObject> _relationalObjects;

        public CalendarAdapter()
        {
            _relationalObjects = new List<IRelationalObject>();
        }

        /// <summary>
        /// The typed path reads Holidays and WorkCalendars from the set, not the raw
        /// HolidaysCatalog and WorkCalendarsCatalog that the other overload uses.
        /// </summary>
        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration)
        {
            List<Holidays> holidaysCatalog = catalogObjectsSet.Holidays;
            List<WorkCalendar> workCalendarsCatalog = catalogObjectsSet.WorkCalendars;
            return GetRelationalObjectList(holidaysCatalog, workCalendarsCatalog, relationGuidId);
        }

        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, CConfiguration cConfiguration)
        {
            AdaptCatalogHolidays(catalogObjectsSet.HolidaysCatalog, relationalObjectUtil);
            AdaptCatalogWorkCalendar(catalogObjectsSet.WorkCalendarsCatalog, relationalObjectUtil);
            // The field itself is returned, not a copy, so later calls keep adding to the list the
            // caller already holds.
            return _relationalObjects;
        }

        private IEnumerable<IRelationalObject> GetRelationalObjectList(List<Holidays> holidaysCatalog, List<WorkCalendar> workCalendarsCatalog, IRelationGuidId relationGuidId)
        {
            AdaptCatalogHolidays(holidaysCatalog, relationGuidId);
            AdaptCatalogWorkCalendar(workCalendarsCatalog, relationGuidId);
            return _relationalObjects;
        }

        private void AdaptCatalogWorkCalendar(List<WorkCalendar> workCalendarsCatalog, IRelationGuidId relationGuidId)
        {
            foreach (WorkCalendar workCalendar in workCalendarsCatalog)
            {
                WorkCalendarRelationalAdapter workCalendarRelationalAdapter = WorkCalendarMapper.BuildRelationalObjects(workCalendar, relationGuidId);
                _relationalObjects.Add(workCalendarRelationalAdapter);
            }
        }

        private void AdaptCatalogHolidays(List<Holidays> holidayCatalog, IRelationGuidId relationGuidId)
        {
            foreach (Holidays holiday in holidayCatalog)
            {
                _relationalObjects.Add(HolidaysMapper.BuildRelationalObjects(holiday, relationGuidId));
            }
        }

        /// <summary>
        /// Each raw object gets a fresh adapter that maps itself. The adapter is added only after
        /// MapFromCatalog returns, so an exception there leaves the earlier objects already in the
        /// list.
        /// </summary>
        private void AdaptCatalogWorkCalendar(IEnumerable<CatalogObject> workCalendarCatalogObjects, IRelationalObjectUtil relationalObjectUtil)
        {
            foreach (CatalogObject catalogObjects in workCalendarCatalogObjects)
            {
                var workCalendarRelationalAdapter = new WorkCalendarRelationalAdapter();
                workCalendarRelationalAdapter.MapFromCatalog(catalogObjects, relationalObjectUtil);
                _relationalObjects.Add(workCalendarRelationalAdapter);
            }
        }

        private void AdaptCatalogHolidays(IEnumerable<CatalogObject> holidayCatalogObjects, IRelationalObjectUtil relationalObjectUtil)
        {
            foreach (CatalogObject catalogObjects in holidayCatalogObjects)
            {
                var workCalendarRelationalAdapter = new HolidayRelationalAdapter();
                workCalendarRelationalAdapter.MapFromCatalog(catalogObjects, relationalObjectUtil);
                _relationalObjects.Add(workCalendarRelationalAdapter);
            }
        }
    }
}
