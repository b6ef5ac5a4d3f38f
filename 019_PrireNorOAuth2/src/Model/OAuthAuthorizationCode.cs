/*
 * Holds one authorization code with the client, redirect URI, scope and state it was issued for,
 * plus creation and expiry times; ToJson serialises it through Json.NET and re-parses it into a
 * JObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace PrireNor.OAuth2.Model
{
    public class OAuthAuthorizationCode
    {
        public long? Id { get; set; }
        public string AssertionId { get; set; }
        public string AuthorizationCode { get; set; }
        public string ResponseType { get; set; }
        public string ClientId { get; set; }
        public string RedirectUri { get; set; }
        public string Scope { get; set; }
        public string State { get; set; }
        public DateTime ExpirationTime { get; set; }
        public DateTime CreationTime { get; set; }

        public JObject ToJson() {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }
    }
}
