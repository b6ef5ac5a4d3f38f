/*
 * Pairs an entity GUID with an attribute GUID. Unlike most rows here, it does not implement
 * IMigratorObject.
 */
using System;

namespace Prirenor.Metadata.Adapter.Migrator.Entities.Relational
{
    public class EntityKeyRelational
    {
        public Guid GuidEnt { get; set; }
        public Guid GuidAttrib { get; set; }
    }
}
