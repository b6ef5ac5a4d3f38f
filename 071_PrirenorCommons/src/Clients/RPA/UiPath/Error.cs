/*
 * Error body model: reading throws JsonSerializationException if "message" is missing or null,
 * while errorCode and resourceIds are optional.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class Error
    {
        [JsonProperty(PropertyName = "message", Required = Required.Always)]
        public string Message { get; set; }

        /// <summary>
        /// ErrorCode is an int, so Ignore only matters when reading: an absent or null errorCode
        /// leaves it at 0, and it is always written.
        /// </summary>
        [JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public int ErrorCode { get; set; }

        [JsonProperty(PropertyName = "resourceIds", NullValueHandling = NullValueHandling.Ignore)]
        public string ResourceIds { get; set; }
    }
}
