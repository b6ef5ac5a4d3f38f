/*
 * Carries a SCIM error body serialized with Newtonsoft.Json. The status is held as an
 * HttpStatusCode that is kept out of the JSON and is written instead as its numeric string under
 * "status".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net;

namespace PrireNor.Organization.SCIM.Errors
{
    public class SCIMErrorResponse
    {
        [JsonProperty(PropertyName = "schemas")]
        public IEnumerable<string> Schemas { get; set; }

        [JsonProperty(PropertyName = "scimType")]
        public string ScimType { get; set; }

        [JsonProperty(PropertyName = "detail")]
        public string Detail { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status
        {
            get
            {
                // NotFound becomes "404"; a status cast from a bare number, such as 308, prints
                // that number.
                return ((int)HttpStatus).ToString();
            }
        }

        [JsonIgnore]
        public HttpStatusCode HttpStatus { get; set; }

        public JObject ToJson()
        {
            // Round-trips through a JSON string to get a JObject, using default settings, so null
            // properties appear as null.
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }
    }
}
