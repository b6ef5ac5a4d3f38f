/*
 * Carries the email and phone keys used for multi-factor authentication, and serializes them to a
 * JObject under the names emailKey and phoneKey.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.Defs.Authentication
{
    public class MFAParameters
    {
        [JsonProperty("emailKey")]
        public string EmailKey { get; set; }
        [JsonProperty("phoneKey")]
        public string PhoneKey { get; set; }

        public JObject ToJson()
        {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }
    }
}
