/*
 * Stores a named work calendar in two separate forms: per-day entries in CalendarByDays and ranges
 * in CalendarByRange. Type always returns Objects.WorkCalendar. Both lists stay null until
 * assigned, and nothing here keeps them consistent with each other.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.ProcessEngine.Calendar
{
    /// <summary>
    /// A work calendar (working days and hours).
    /// </summary>
    public class WorkCalendar : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.WorkCalendar; }
        }

        public string DisplayName { get; set; }

        public System.Collections.Generic.List<CalendarDay> CalendarByDays { get; set; }

        public System.Collections.Generic.List<Range> CalendarByRange { get; set; }
    }
}
