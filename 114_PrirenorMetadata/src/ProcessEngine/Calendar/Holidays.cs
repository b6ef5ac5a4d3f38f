/*
 * Stores a named set of holiday dates for the work calendars. Type always returns Objects.Holidays
 * and is tagged as the type property. The Dates list is null until assigned, and its contents are
 * not checked.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.ProcessEngine.Calendar
{
    /// <summary>
    /// A holiday set of the work calendars.
    /// </summary>
    public class Holidays : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Holidays; }
        }

        public string DisplayName { get; set; }

        public System.Collections.Generic.List<DateInfo> Dates { get; set; }
    }
}
