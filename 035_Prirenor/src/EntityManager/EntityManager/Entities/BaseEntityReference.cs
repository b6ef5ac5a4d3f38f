/*
 * Serialized link to another record: the kind written as its enum name, an entity Guid left out of
 * the JSON when null, and a business key of any type.
 */
using PrireNor.Defs;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace PrireNor.EntityManager.EntityManager.Entities
{
    public class BaseEntityReference
    {
        [JsonProperty(PropertyName = "type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public EntityReferenceType Type { get; set; }


        [JsonProperty(PropertyName = "entity", NullValueHandling = NullValueHandling.Ignore)]
        public Guid? EntityId { get; set; }


        [JsonProperty(PropertyName = "key")]
        public Object BusinessKey { get; set; }
    }
}
