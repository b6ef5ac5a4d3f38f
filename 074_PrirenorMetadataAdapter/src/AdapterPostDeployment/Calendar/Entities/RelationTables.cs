/*
 * Turns catalog objects for holiday schemas and working-time schemas into relational row shapes.
 * Each adapter's MapFromCatalog resolves the numeric id from the object's Guid and a table type
 * through the supplied util. It then copies the Guid, system flag and deleted flag. It reads the
 * display name from the JSON content only for live objects, so deleted objects keep a null name.
 * The Dply properties are not set here.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Newtonsoft.Json.Linq;
using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities
{
    internal class HolidayRelationalAdapter : IRelationalHoliday, IRelationalObject
    {
        public bool? IsSystem { get; set; }
        public int IdHolidaySchema { get; set; }
        public string HolidaySchemaName { get; set; }
        public Guid GuidHolidaySchema { get; set; }
        public short DplyHolidaySchema { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // The numeric id comes from the relation lookup keyed by the catalog Guid, so the Guid
            // and the id on this row name the same schema.
            IdHolidaySchema = relationalObjectUtil.GetRelationGuidId(obj.Id, Prirenor.Metadata.Adapter.Interfaces.TableType.HolidaySchema);
            GuidHolidaySchema = obj.Id;
            IsSystem = obj.IsSystem;
            // Only a stored value of exactly 1 counts as deleted; 0, 2 or any other value maps to
            // a live row.
            Deleted = obj.Deleted == 1;

            if (!Deleted)
            {
                // Content is parsed only for live objects, so deleted ones may carry content that
                // is not valid JSON. A live object's content must hold a displayName key, or the
                // ToString call fails on a null token.
                var jObject = JObject.Parse(obj.Content);
                HolidaySchemaName = jObject["displayName"].ToString();
            }
        }
    }

    internal class WorkCalendarRelationalAdapter : IRelationalWorkCalendar, IRelationalObject
    {
        public bool? IsSystem { get; set; }
        public int IdWorkingTimeSchema { get; set; }
        public Guid GuidWorkingTimeSchema { get; set; }
        public string WtsName { get; set; }
        public short DplyWorkingTimeSchema { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            IdWorkingTimeSchema = relationalObjectUtil.GetRelationGuidId(obj.Id, Prirenor.Metadata.Adapter.Interfaces.TableType.WorkingTimeSchema);
            GuidWorkingTimeSchema = obj.Id;
            IsSystem = obj.IsSystem;
            // Same rule as the holiday adapter: deleted only when the catalog value equals 1, and
            // the name is read only for live objects.
            Deleted = obj.Deleted == 1;

            if (!Deleted)
            {
                var jObject = JObject.Parse(obj.Content);
                WtsName = jObject["displayName"].ToString();
            }
        }
    }
}
