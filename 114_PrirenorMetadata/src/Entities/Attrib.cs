using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// An attribute of an entity (ParentId is the entity): its column, type and relation.
    /// </summary>
    public class Attrib : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Attrib; }
        }
    }
}
