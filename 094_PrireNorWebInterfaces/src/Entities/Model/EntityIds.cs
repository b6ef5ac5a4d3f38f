/*
 * Identifies an entity record in JSON by its entity guid and surrogate key; "caseId" is written
 * only when it has a value.
 */
using Newtonsoft.Json;
using System;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class EntityIds
    {
        [JsonProperty("entityId")]
        public Guid EntityId { get; set; }
        [JsonProperty("surrogateKey")]
        public long SurrogateKey { get; set; }
        [JsonProperty("caseId", NullValueHandling = NullValueHandling.Ignore)]
        public long? CaseId { get; set; }
    }
}
