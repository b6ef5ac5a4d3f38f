/*
 * Deleted catalog object, identified by type and id, with an integer changeset number.
 */
using System;

namespace Prirenor.Catalog.DeletedObjects
{
    public class DeletedCatalogObject
    {
        public Objects ObjectType { get; set; }
        public Guid Id { get; set; }
        public int Changeset { get; set; }
    }
}
