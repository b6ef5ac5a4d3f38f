/*
 * Release maps a JSON object with Json.NET, and each attribute sets how strictly its key is
 * checked. Always fields must be present and non-null. AllowNull fields must be present but may be
 * null. Default fields may be absent. A null Guid is ignored.
 */
using Newtonsoft.Json;

namespace Prirenor.Commons.Clients.RPA.UiPath
{
    /// <summary>
    /// Object
    /// </summary>
    public class Release
    {
        /// <summary>
        /// A null Guid is omitted on write. Unlike Id, it is not required on read.
        /// </summary>
        [JsonProperty(PropertyName = "Guid", NullValueHandling = NullValueHandling.Ignore)]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "Key", Required = Required.Always)]
        public string Key { get; set; }

        [JsonProperty(PropertyName = "ProcessKey", Required = Required.Always)]
        public string ProcessKey { get; set; }

        [JsonProperty(PropertyName = "ProcessVersion", Required = Required.Always)]
        public string ProcessVersion { get; set; }

        [JsonProperty(PropertyName = "IsLatestVersion", Required = Required.Always)]
        public bool IsLatestVersion { get; set; }

        [JsonProperty(PropertyName = "IsProcessDeleted", Required = Required.Always)]
        public bool IsProcessDeleted { get; set; }

        /// <summary>
        /// The key must appear, but null is accepted, for example "Description": null.
        /// </summary>
        [JsonProperty(PropertyName = "Description", Required = Required.AllowNull)]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "Name", Required = Required.Always)]
        public string Name { get; set; }

        /// <summary>
        /// The type is nullable, so an absent EnvironmentId stays null instead of becoming 0.
        /// </summary>
        [JsonProperty(PropertyName = "EnvironmentId", Required = Required.Default)]
        public int? EnvironmentId { get; set; }

        [JsonProperty(PropertyName = "EnvironmentName", Required = Required.Default)]
        public string EnvironmentName { get; set; }

        /// <summary>
        /// This is a non-nullable int marked Always, so a missing or null Id fails deserialization
        /// rather than defaulting to 0.
        /// </summary>
        [JsonProperty(PropertyName = "Id", Required = Required.Always)]
        public int Id { get; set; }

        /// <summary>
        /// The raw string is kept as given. Nothing here parses it into the Arguments property
        /// below.
        /// </summary>
        [JsonProperty(PropertyName = "InputArguments", Required = Required.Default)]
        public string InputArguments { get; set; }

        [JsonProperty(PropertyName = "Arguments", Required = Required.Default)]
        public Arguments Arguments { get; set; }
    }
}
