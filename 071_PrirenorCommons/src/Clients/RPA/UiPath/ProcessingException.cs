/*
 * Describes a processing failure attached to a queue item. Every key uses Required.AllowNull, so
 * each of the five must appear in the JSON; any may be null, but a missing key makes reading throw
 * JsonSerializationException.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class ProcessingException
    {
        [JsonProperty(PropertyName = "Reason", Required = Required.AllowNull)]
        public string Reason { get; set; }

        [JsonProperty(PropertyName = "Details", Required = Required.AllowNull)]
        public string Details { get; set; }

        [JsonProperty(PropertyName = "Type", Required = Required.AllowNull)]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "AssociatedImageFilePath", Required = Required.AllowNull)]
        public string AssociatedImageFilePath { get; set; }

        [JsonProperty(PropertyName = "CreationTime", Required = Required.AllowNull)]
        public string CreationTime { get; set; }
    }
}
