/*
 * Holds the relationships the extenders iterate, read from JSON under the key "relationships". The
 * list starts empty rather than null until it is assigned.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Prirenor.DataStore.ExtendData
{
    public class RelationshipContract
    {
        [JsonProperty(PropertyName = "relationships")]
        public List<Relationship> Relationships
        {
            get
            {
                return _relationships;
            }
            set
            {
                _relationships = value;
            }
        }

        private List<Relationship> _relationships = new List<Relationship>();
    }
}
