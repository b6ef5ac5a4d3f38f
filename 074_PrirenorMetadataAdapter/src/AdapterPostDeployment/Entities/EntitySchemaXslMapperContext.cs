/*
 * Pairs the id lookup with a list of entity schemas, handed to EntitySchemaMapperXsl when it maps
 * schema XSL records.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities
{
    internal class EntitySchemaXslMapperContext
    {
        public IRelationGuidId RelationGuidId { get; set; }

        public List<EntitySchema> EntitySchemas { get; set; }
    }
}
