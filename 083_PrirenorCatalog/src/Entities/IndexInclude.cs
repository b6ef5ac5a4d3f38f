/*
 * Maps a JSON object's "type" and "tags" members to an object type and a tags string.
 */
using Newtonsoft.Json;

namespace Prirenor.Catalog.Entities
{
    public class IndexInclude
    {
        [JsonProperty("type")]
        public Objects ObjectType { get; set; }

        [JsonProperty("tags")]
        public string Tags { get; set; }
    }
}
