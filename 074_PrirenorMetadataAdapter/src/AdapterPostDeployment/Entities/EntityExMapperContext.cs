/*
 * Bundles the id lookup with the EntityEx GUIDs already recorded, keyed by entity id, which
 * EntityExMapper reads to reuse a GUID.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities
{
    internal class EntityExMapperContext
    {
        public IRelationGuidId RelationGuidId { get; set; }

        public Dictionary<int, Guid> EntityExGuidRelativeToEntityId { get; set; }
    }
}
