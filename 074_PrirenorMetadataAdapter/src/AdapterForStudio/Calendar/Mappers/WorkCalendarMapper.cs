/*
 * Maps catalog objects to a single work-calendar relational row built from the first object's Id
 * and DisplayName.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.ProcessEngine.Calendar;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.Mappers
{
    internal class WorkCalendarMapper : IAdapterMapper<WorkCalendarRelationalAdapter>
    {
        public IEnumerable<WorkCalendarRelationalAdapter> BuildRelationalObjects(IEnumerable<MetadataObjectAdapter> catalogObjects)
        {
            var relationalObjects = new List<WorkCalendarRelationalAdapter>();
            // Only the first catalog object is used and the rest are ignored. With an empty input,
            // workingTimeSchema is null and reading Id below throws NullReferenceException, so a
            // successful call always returns exactly one element.
            var workingTimeSchema = (WorkCalendar)catalogObjects.FirstOrDefault();
            relationalObjects.Add(
                new WorkCalendarRelationalAdapter
                {
                    GuidWorkingTimeSchema =  ((MetadataObjectAdapter)workingTimeSchema).Id.Value,
                    WtsName = workingTimeSchema.DisplayName
                });
            return relationalObjects;
        }
    }
}
