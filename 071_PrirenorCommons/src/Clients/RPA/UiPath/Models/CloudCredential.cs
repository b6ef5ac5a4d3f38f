/*
 * JSON body of the cloud token request; serialization throws when client_id is null because that
 * field is marked required.
 */
using Newtonsoft.Json;

namespace Prirenor.Commons.Clients.RPA.UiPath.Models
{
    public class CloudCredential
    {
        [JsonProperty(PropertyName = "grant_type")]
        public string GrantType { get; set; }

        [JsonProperty(PropertyName = "client_id", Required = Required.Always)]
        public string ClientId { get; set; }

        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; }
    }
}
