using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Entities.Values
{
    /// <summary>
    /// The values (rows) of a parametric entity, deployed with the entity.
    /// </summary>
    public class EntityValue : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.EntityValue; }
        }

        public int IdEntityValue { get; set; }

        /// <summary>The instance's attribute values by attribute guid (a related entity's value is its instance guid).</summary>
        public System.Collections.Generic.Dictionary<Guid, object> Fields { get; set; }

        public string FinalEntity { get; set; }

        public Guid? HolidaySchema { get; set; }

        public bool? Disable { get; set; }
    }
}
