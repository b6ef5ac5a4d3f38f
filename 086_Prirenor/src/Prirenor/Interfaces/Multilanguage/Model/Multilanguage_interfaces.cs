/*
 * Plain data carriers with auto-properties and no behaviour. ParameterEntityLocalization groups an
 * entity's id, Guid, name, list of resources and a localized record count. EntityResource holds
 * per-attribute ids and Guids plus string fields such as the value, default value, category, uri,
 * field and key. Resources starts as null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Multilanguage.Model
{
    public class ParameterEntityLocalization
    {
        public int IdEntity { get; set; }
        
        public Guid GuidEntity { get; set; }
        public string Name { get; set; }
        public List<EntityResource> Resources { get; set; }
        public int LocalizedRecordCount { get; set; }
    }

    public class EntityResource
    {
        public int IdSurrogateKey { get; set; }
        public int IdAttrib { get; set; }
        public Guid GuidResource { get; set; }
        public Guid GuidAttrib { get; set; }
        public Guid GuidEntityValue { get; set; }
        public string Attrib { get; set; }
        public string AttribCatalogName { get; set; }
        public string Value { get; set; }
        public string Category { get; set; }
        public string Uri { get; set; }
        public string DefaultValue { get; set; }
        public string Field { get; set; }
        public string Key { get; set; }
    }
}
