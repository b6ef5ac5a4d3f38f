/*
 * Plain data holder for an entity fact, serialized to JSON with Newtonsoft.
 */
using System;
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.Facts.Model
{
    public class EntityFact
    {
        public string DisplayName { get; set; }

        public string Name { get; set; }

        public Guid GuidLeftEntity { get; set; }

        public long SurrogateKeyLeftEntity { get; set; }

        public string Xpath { get; set; }
        /// <summary>
        /// When GuidRightEntity equals Guid.Empty, its default, Newtonsoft leaves it out of the
        /// serialized JSON.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid GuidRightEntity { get; set; }

        public Guid GuidCollection { get; set; }

        /// <summary>
        /// CollectionType is never written to or read from JSON.
        /// </summary>
        [JsonIgnore]
        public CollectionType CollectionType { get; set; }

        public int? Order { get; set; }
    }
}
