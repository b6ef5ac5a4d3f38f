/*
 * Holds the JSON token response of the cloud sign-in, mapping snake_case fields to properties;
 * id_token is required, so deserializing a body without it throws.
 */
using Newtonsoft.Json;

namespace Prirenor.Commons.Clients.RPA.UiPath.Models
{
    public class CloudAuthentication
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "id_token", Required = Required.Always)]
        public string IdToken { get; set; }

        [JsonProperty(PropertyName = "scope")]
        public string Scope { get; set; }

        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }
    }
}
