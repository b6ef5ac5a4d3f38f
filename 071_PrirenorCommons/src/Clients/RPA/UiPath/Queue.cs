/*
 * Maps a queue definition. Every member but Guid and Description must be present and non-null, so
 * a payload with no MaxNumberOfRetries, for example, throws on read instead of defaulting to 0.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class Queue
    {
        [JsonProperty(PropertyName = "Guid", NullValueHandling = NullValueHandling.Ignore)]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "Name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Description", Required = Required.AllowNull)]
        public string Description { get; set; }

        /// <summary>
        /// MaxNumberOfRetries is an int and Required.Always, so a null value throws rather than
        /// becoming 0.
        /// </summary>
        [JsonProperty(PropertyName = "MaxNumberOfRetries", Required = Required.Always)]
        public int MaxNumberOfRetries { get; set; }

        [JsonProperty(PropertyName = "AcceptAutomaticallyRetry", Required = Required.Always)]
        public bool AcceptAutomaticallyRetry { get; set; }

        [JsonProperty(PropertyName = "EnforceUniqueReference", Required = Required.Always)]
        public bool EnforceUniqueReference { get; set; }

        [JsonProperty(PropertyName = "CreationTime", Required = Required.Always)]
        public string CreationTime { get; set; }

        /// <summary>
        /// Id is an int here, while Job and Process keep their Id as a string.
        /// </summary>
        [JsonProperty(PropertyName = "Id", Required = Required.Always)]
        public int Id { get; set; }
    }
}
