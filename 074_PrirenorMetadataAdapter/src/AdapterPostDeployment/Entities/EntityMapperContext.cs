/*
 * Carries the id lookup and two GUID-keyed dictionaries that EntityMapper reads: display-attribute
 * names by attribute GUID, and system GUIDs by provider GUID.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities
{
    internal class EntityMapperContext
    {
        public IRelationGuidId RelationGuidId { get; set; }

        public Dictionary<Guid?, string> DisplayAttributeRelativeToGuid { get; set; }

        public Dictionary<Guid?, Guid> GuidSystemRelativeToProviderGuid { get; set; }
    }
}
