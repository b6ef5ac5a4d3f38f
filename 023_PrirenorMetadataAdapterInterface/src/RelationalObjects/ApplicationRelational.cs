/*
 * Plain property bag for an application row: name, display name, description, Guid,
 * DplyApplication and the linked entity Guid.
 */
using System;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.Interfaces.RelationalObjects
{
    public class ApplicationRelational : IRelationalApplication
    {
        public bool? IsSystem { get; set; }

        public string AppName { get; set; }

        public string AppDisplayName { get; set; }

        public Guid GuidApplication { get; set; }

        public string AppDescription { get; set; }

        public short DplyApplication { get; set; }

        public Guid GuidEntity { get; set; }

        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // Mapping from a catalog is not supported, so fill the properties directly instead.
            throw new NotSupportedException();
        }
    }
}
