/*
 * Serializes an action reply in which the Response enum is written by its name rather than its
 * number, together with an integer id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class ActionVO
    {
        [JsonProperty("response")]
        [JsonConverter(typeof(StringEnumConverter))]
        public Response Response { get; set; }
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }
    }
}
