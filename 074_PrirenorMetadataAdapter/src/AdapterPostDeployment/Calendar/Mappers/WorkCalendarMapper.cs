/*
 * Builds one WorkCalendarRelationalAdapter from a typed WorkCalendar: it copies the guid, the
 * display name (as WtsName) and the system flag, and takes the integer id that IRelationGuidId
 * returns for that guid in the WorkingTimeSchema table.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.ProcessEngine.Calendar;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Mappers
{
    internal static class WorkCalendarMapper
    {
        public static WorkCalendarRelationalAdapter BuildRelationalObjects(WorkCalendar workCalendar, IRelationGuidId relationGuidId)
        {
            WorkCalendarRelationalAdapter workCalendarRelationalAdapter = new WorkCalendarRelationalAdapter
            {
                GuidWorkingTimeSchema = workCalendar.Id.Value,
                WtsName = workCalendar.DisplayName,
                IdWorkingTimeSchema = relationGuidId.GetId(workCalendar.Id.Value, TableType.WorkingTimeSchema),
                IsSystem = workCalendar.IsSystem
            };
            return workCalendarRelationalAdapter;
        }
    }
}
