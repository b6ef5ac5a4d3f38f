/*
 * Wraps the array of select items read from the JSON "select" member.
 */
using Newtonsoft.Json;

namespace Prirenor.Catalog.Entities
{
    public class Select
    {        
        [JsonProperty("select")]
        public SelectItem[] Items { get; set; }
    }
}
