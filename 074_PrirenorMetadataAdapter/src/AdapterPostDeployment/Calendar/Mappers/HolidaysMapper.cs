/*
 * Builds one HolidayRelationalAdapter from a typed Holidays entry: it copies the guid, display
 * name and system flag, and takes the integer id that IRelationGuidId returns for that guid in the
 * HolidaySchema table.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.ProcessEngine.Calendar;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Mappers
{
    internal static class HolidaysMapper
    {
        public static HolidayRelationalAdapter BuildRelationalObjects(Holidays holidayCatalog, IRelationGuidId relationGuidId)
        {
            HolidayRelationalAdapter holidayRelationalAdapter = new HolidayRelationalAdapter
            {
                GuidHolidaySchema = holidayCatalog.Id.Value,
                HolidaySchemaName = holidayCatalog.DisplayName,
                IdHolidaySchema = relationGuidId.GetId(holidayCatalog.Id.Value, TableType.HolidaySchema),
                IsSystem = holidayCatalog.IsSystem
            };
            return holidayRelationalAdapter;
        }
    }
}
