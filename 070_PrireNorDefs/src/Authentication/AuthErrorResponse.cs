/*
 * Holds an authentication error as properties mapped to JSON names, and converts it to and from a
 * JObject. ToJson serializes through Newtonsoft using the JsonProperty names, and PopulateFromJson
 * reads the same names back one key at a time. The Error property returns the instance itself, and
 * when set it copies another response's values in through a JSON round trip. HasError is fixed at
 * true.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;
using System.Net;

namespace PrireNor.Defs.Authentication
{
    public class AuthErrorResponse : IAuthResponse
    {
        [JsonProperty("error")]
        [StringLength(500)]
        public string Name { get; set; }
        [JsonProperty("error_description")]
        [StringLength(1000)]
        public string ErrorDescription { get; set; }
        [JsonProperty("http_status_code")]
        public HttpStatusCode HttpStatusCode { get; set; }
        [JsonProperty("state")]
        [StringLength(200)]
        public string State { get; set; }
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("paramError")]
        [StringLength(1000)]
        public string ParamError { get; set; }

        public AuthErrorResponse() { }

        public AuthErrorResponse(JObject json)
        {
            this.PopulateFromJson(json);
        }

        [JsonIgnore]
        public AuthErrorResponse Error { get { return this; } set {this.PopulateFromJson(value.ToJson()); } }

        [JsonIgnore]
        public bool HasError { get { return true; } }

        public JObject ToJson()
        {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }

        public void PopulateFromJson(JObject json)
        {
            // A null object leaves every property as it was; keys missing from a non-null object
            // also leave the matching property untouched, except HttpStatusCode.
            if ((json != null))
            {
                JToken jToken;
               
                if (json.TryGetValue("error", out jToken))
                {
                    this.Name = jToken.Value<string>();
                }
                if (json.TryGetValue("error_description", out jToken))
                {
                    this.ErrorDescription = jToken.Value<string>();
                }
                if (json.TryGetValue("state", out jToken))
                {
                    this.State = jToken.Value<string>();
                }
                if (json.TryGetValue("status", out jToken))
                {
                    this.Status= jToken.Value<int>();
                }
                if (json.TryGetValue("paramError", out jToken))
                {
                    this.ParamError = jToken.Value<string>();
                }

                // HttpStatusCode is reset to 400 before the key is checked, so a JSON object
                // without http_status_code always yields BadRequest, whatever value was held
                // before.
                this.HttpStatusCode = System.Net.HttpStatusCode.BadRequest;
                if (json.TryGetValue("http_status_code", out jToken))
                {
                    int statusCode = jToken.Value<int>();
                    // A zero or negative code is read as success: http_status_code -1 becomes 200,
                    // while 401 stays 401 and an absent key gives 400.
                    if (statusCode <= 0)
                    {
                        statusCode = 200;
                    }
                    this.HttpStatusCode = (HttpStatusCode)statusCode;
                }
            }
        }
    }
}
