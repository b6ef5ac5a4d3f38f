/*
 * Carries the attribute and entity relational adapters, each keyed by guid, that
 * EntityValuesMapper reads while mapping entity values.
 */
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational.Set
{
    internal class EntityValuesRelationalSetAdapter
    {
        public IDictionary<Guid, AttribRelationalAdapter> AttribRelational { get; set; }
        public IDictionary<Guid, EntityRelationalAdapter> EntityRelationals { get; set; }
    }
}
