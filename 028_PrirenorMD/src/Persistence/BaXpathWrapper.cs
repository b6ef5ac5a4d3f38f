/*
 * JSON shape that nests one BaXpath under the baxpath property.
 */
using Newtonsoft.Json;

namespace Prirenor.MD.Persistence
{
    public class BaXpathWrapper
    {
        [JsonProperty("baxpath")]
        public BaXpath BaXpath { get; set; }
    }
}
