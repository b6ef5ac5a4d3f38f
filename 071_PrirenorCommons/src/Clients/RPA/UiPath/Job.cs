/*
 * Maps a job record onto fixed JSON keys for Newtonsoft.Json. The Required settings decide what a
 * read accepts: Always keys must be present and non-null, AllowNull keys must be present but may
 * be null, and Default keys may be missing. A payload lacking Key, State or any other Always field
 * makes deserialization throw JsonSerializationException instead of yielding a partial object.
 * Times and Id are all kept as raw strings, so callers parse them themselves.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class Job
    {
        /// <summary>
        /// Context and Guid use NullValueHandling.Ignore rather than Required, so they may be
        /// missing on read and are left out when null on write.
        /// </summary>
        [JsonProperty(PropertyName = "@odata.context", NullValueHandling = NullValueHandling.Ignore)]
        public string Context { get; set; }

        [JsonProperty(PropertyName = "Guid", NullValueHandling = NullValueHandling.Ignore)]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "Key", Required = Required.Always)]
        public string Key { get; set; }

        /// <summary>
        /// A payload with "StartTime": null is accepted, but one with no StartTime key at all is
        /// rejected; EndTime follows the same rule.
        /// </summary>
        [JsonProperty(PropertyName = "StartTime", Required = Required.AllowNull)]
        public string StartTime { get; set; }

        [JsonProperty(PropertyName = "EndTime", Required = Required.AllowNull)]
        public string EndTime { get; set; }

        [JsonProperty(PropertyName = "State", Required = Required.Always)]
        public string State { get; set; }

        [JsonProperty(PropertyName = "Source", Required = Required.Always)]
        public string Source { get; set; }

        [JsonProperty(PropertyName = "SourceType", Required = Required.Always)]
        public string SourceType { get; set; }

        [JsonProperty(PropertyName = "BatchExecutionKey", Required = Required.Always)]
        public string BatchExecutionKey { get; set; }

        [JsonProperty(PropertyName = "Info", Required = Required.AllowNull)]
        public string Info { get; set; }

        [JsonProperty(PropertyName = "CreationTime", Required = Required.Always)]
        public string CreationTime { get; set; }

        [JsonProperty(PropertyName = "StartingScheduleId", Required = Required.AllowNull)]
        public string StartingScheduleId { get; set; }

        [JsonProperty(PropertyName = "ReleaseName", Required = Required.Always)]
        public string ReleaseName { get; set; }

        [JsonProperty(PropertyName = "Type", Required = Required.Always)]
        public string Type { get; set; }

        /// <summary>
        /// InputArguments and OutputArguments are the only Default members here, so an absent or
        /// null key just leaves them null.
        /// </summary>
        [JsonProperty(PropertyName = "InputArguments", Required = Required.Default)]
        public string InputArguments { get; set; }

        [JsonProperty(PropertyName = "OutputArguments", Required = Required.Default)]
        public string OutputArguments { get; set; }

        [JsonProperty(PropertyName = "Id", Required = Required.Always)]
        public string Id { get; set; }
    }
}
