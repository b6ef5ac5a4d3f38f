using Newtonsoft.Json;

namespace Prirenor.Catalog.Entities
{
    /// <summary>
    /// One node of a select query, holding an index, object type, data and where clause. Children
    /// and references nest further select items, so the query forms a tree.
    /// </summary>
    public class SelectItem
    {
        [JsonProperty("index")]
        public Index Indexes { get; set; }


        [JsonProperty("type")]
        public Objects Type { get; set; }


        [JsonProperty("data")]
        public string Data { get; set; }


        [JsonProperty("where")]
        public Where Where { get; set; }

        [JsonProperty("children")]
        public SelectItem[] Children { get; set; }

        [JsonProperty("references")]
        public SelectItem[] References { get; set; }
    }
}
