/*
 * Defines the JSON shape of a case image: "id" is left out when zero, "name" is left out when
 * null, and "picture" is always written.
 */
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class CasesImagesVO
    {
        [JsonProperty("id", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int Id { get; set; }
        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
        public string FullName { get; set; }
        [JsonProperty("picture")]
        public string Picture { get; set; }
    }
}
