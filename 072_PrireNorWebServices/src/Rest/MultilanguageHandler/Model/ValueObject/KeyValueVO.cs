/*
 * Key/value pair with an enabled flag, which JSON serialization names "enabled" instead of
 * IsEnabled.
 */
using Newtonsoft.Json;

namespace PrireNor.Web.Services.Rest.MultilanguageHandler.Model.ValueObject
{
    public class KeyValueVO
    {
        public string Key { get; set; }

        public string Value { get; set; }

        [JsonProperty("enabled")]
        public bool IsEnabled { get; set; }
    }
}
