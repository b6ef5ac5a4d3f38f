/*
 * Maps a process record for Newtonsoft.Json. Version, Key, Published, IsLatestVersion, IsActive
 * and Id must be present and non-null, or reading throws JsonSerializationException; Title,
 * Description, OldVersion and Arguments must be present but may be null. Guid alone may be
 * missing.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class Process
    {
        [JsonProperty(PropertyName = "Guid", NullValueHandling = NullValueHandling.Ignore)]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "Title", Required = Required.AllowNull)]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "Version", Required = Required.Always)]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "Key", Required = Required.Always)]
        public string Key { get; set; }

        [JsonProperty(PropertyName = "Description", Required = Required.AllowNull)]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "Published", Required = Required.Always)]
        public string Published { get; set; }

        /// <summary>
        /// Both flags are Required.Always, so a JSON null or a missing key throws rather than
        /// silently reading as false.
        /// </summary>
        [JsonProperty(PropertyName = "IsLatestVersion", Required = Required.Always)]
        public bool IsLatestVersion { get; set; }

        [JsonProperty(PropertyName = "OldVersion", Required = Required.AllowNull)]
        public string OldVersion { get; set; }

        [JsonProperty(PropertyName = "IsActive", Required = Required.Always)]
        public bool IsActive { get; set; }

        [JsonProperty(PropertyName = "Id", Required = Required.Always)]
        public string Id { get; set; }

        /// <summary>
        /// Arguments is read as a nested object into the Arguments model; the key must exist, and
        /// "Arguments": null leaves this property null.
        /// </summary>
        [JsonProperty(PropertyName = "Arguments", Required = Required.AllowNull)]
        public Arguments Arguments { get; set; }
    }
}
