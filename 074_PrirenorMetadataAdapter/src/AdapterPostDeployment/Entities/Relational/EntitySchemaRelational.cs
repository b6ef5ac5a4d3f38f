/*
 * Holds an entity-schema row that refers to its entity and to itself by guid. MapFromCatalog
 * throws NotSupportedException, so it cannot be filled from a catalog object, and its values come
 * only through the property setters.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using System;
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntitySchemaRelational : IRelationalEntitySchema
    {
        #region Interface implementation

        public bool? IsSystem { get; set; }

        public Guid? GuidEnt { get; set; }

        public string EntSchName { get; set; }

        public Guid GuidEntitySchema { get; set; }

        public string EntSchDescription { get; set; }

        public byte[] EntSchXml { get; set; }

        public bool? EntSchDefault { get; set; }

        public short DplyEntitySchema { get; set; }

        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }

        #endregion Interface implementation
    }
}
