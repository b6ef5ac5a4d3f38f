using Newtonsoft.Json;

namespace Prirenor.Catalog.Entities
{
    /// <summary>
    /// The "index" part of a query item: the index name, the ids it is looked up by and the
    /// object types it includes.
    /// </summary>
    public class Index
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("id")]
        public string[] Ids { get; set; }

        [JsonProperty("include")]
        public IndexInclude[] Includes { get; set; }
    }
}
