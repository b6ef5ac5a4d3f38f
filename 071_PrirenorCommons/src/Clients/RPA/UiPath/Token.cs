/*
 * Token maps a JSON reply object. Result, success, unAuthorizedRequest and __abp must be present
 * and non-null. targetUrl and error must appear but may be null.
 */
using Newtonsoft.Json;

namespace Prirenor.Commons.Clients.RPA.UiPath
{
    /// <summary>
    /// Object
    /// </summary>
    public class Token
    {
        [JsonProperty(PropertyName = "result", Required = Required.Always)]
        public string Result { get; set; }

        /// <summary>
        /// A reply lacking this key fails to deserialize even though null is allowed.
        /// </summary>
        [JsonProperty(PropertyName = "targetUrl", Required = Required.AllowNull)]
        public string TargetUrl { get; set; }

        [JsonProperty(PropertyName = "success", Required = Required.Always)]
        public bool Success { get; set; }

        [JsonProperty(PropertyName = "error", Required = Required.AllowNull)]
        public string Error { get; set; }

        [JsonProperty(PropertyName = "unAuthorizedRequest", Required = Required.Always)]
        public bool UnAuthorizedRequest { get; set; }

        /// <summary>
        /// The C# name drops the leading underscores of the JSON key.
        /// </summary>
        [JsonProperty(PropertyName = "__abp", Required = Required.Always)]
        public bool Abp { get; set; }
    }
}
