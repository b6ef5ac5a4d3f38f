/*
 * Holds an entity-schema XSL row keyed by guids. MapFromCatalog throws NotSupportedException, so
 * it cannot be built from a catalog object, and its values come only through the property setters.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using System;
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntitySchemaXslRelational : IRelationalEntitySchemaXsl
    {
        #region Interface implementation

        public bool? IsSystem { get; set; }

        public Guid GuidEntitySchema { get; set; }

        public string XslName { get; set; }

        public Guid GuidEntitySchemaXsl { get; set; }

        public string XslDescription { get; set; }

        public byte[] XslFile { get; set; }

        public short XslDirection { get; set; }

        public short DplyEntitySchemaXsl { get; set; }

        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }

        #endregion Interface implementation
    }
}
