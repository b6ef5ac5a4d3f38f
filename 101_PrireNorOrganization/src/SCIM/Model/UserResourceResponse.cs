/*
 * Wraps a single user resource under the key "UserResource", which is left out of the JSON when it
 * is null.
 */
using PrireNor.Organization.SCIM.Schema;
using Newtonsoft.Json;

namespace PrireNor.Organization.SCIM.Model
{
    public class UserResourceResponse : SCIMResponse
    {
        [JsonProperty("UserResource", NullValueHandling = NullValueHandling.Ignore)]
        public UserResource UserResource { get; set; }
    }
}
