/*
 * Holds one group row under a multi-instance property, with its order and xpath.
 * BaMultiInstancePropertyRelational creates these rows and sets their Deleted flag, because this
 * type's own MapFromCatalog is not supported.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    public class BaMultiInstanceGroupRelational : IRelationalBaMultiInstanceGroup
    {
        public bool? IsSystem { get; set; }
        public int idMultiInstanceGroup { get; set; }
        public int idMultiInstanceProperty { get; set; }
        public int GroupOrder { get; set; }
        public string xpath { get; set; }
        public Guid guidMultiInstanceGroup { get; set; }
        public short dplyMultiInstanceGroup { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // This throws on every call, so a group cannot be filled from a catalog object through
            // this method.
            throw new NotSupportedException();
        }
    }
}
