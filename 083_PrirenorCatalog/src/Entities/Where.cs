using Newtonsoft.Json;

namespace Prirenor.Catalog.Entities
{
    /// <summary>
    /// The "where" part of a query item; Tags is a tag expression such as "name = 'x'".
    /// </summary>
    public class Where
    {
        [JsonProperty("id")]
        public string[] Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("parentId")]
        public string[] ParentId { get; set; }

        [JsonProperty("tags")]
        public string Tags { get; set; }
    }
}
