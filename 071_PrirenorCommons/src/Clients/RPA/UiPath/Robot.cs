/*
 * Maps a robot record nested in queue item models. Most members are AllowNull, so their keys must
 * appear but may be null; members marked Default may be missing. Value-type members that are
 * missing keep their defaults, so a reader cannot tell an absent UserId from 0 or an absent
 * Enabled from false. A missing AllowNull key such as Name or MachineName makes reading throw
 * JsonSerializationException.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class Robot
    {
        [JsonProperty(PropertyName = "LicenseKey", Required = Required.AllowNull)]
        public string LicenseKey { get; set; }

        [JsonProperty(PropertyName = "MachineName", Required = Required.AllowNull)]
        public string MachineName { get; set; }

        /// <summary>
        /// MachineId is the only nullable number here, so both a missing key and a JSON null read
        /// as null rather than 0.
        /// </summary>
        [JsonProperty(PropertyName = "MachineId", Required = Required.Default)]
        public int? MachineId { get; set; }

        [JsonProperty(PropertyName = "Name", Required = Required.AllowNull)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Username", Required = Required.AllowNull)]
        public string Username { get; set; }

        /// <summary>
        /// ExternalName, like Version and ProvisionType, is Default and may be left out of the
        /// payload.
        /// </summary>
        [JsonProperty(PropertyName = "ExternalName", Required = Required.Default)]
        public string ExternalName { get; set; }

        [JsonProperty(PropertyName = "Description", Required = Required.AllowNull)]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "Version", Required = Required.Default)]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "Type", Required = Required.AllowNull)]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "HostingType", Required = Required.AllowNull)]
        public string HostingType { get; set; }

        [JsonProperty(PropertyName = "ProvisionType", Required = Required.Default)]
        public string ProvisionType { get; set; }

        /// <summary>
        /// Password is a plain string that must appear as a key but may be null.
        /// </summary>
        [JsonProperty(PropertyName = "Password", Required = Required.AllowNull)]
        public string Password { get; set; }

        /// <summary>
        /// UserId is a non-nullable int with Default, so an absent key reads as 0.
        /// </summary>
        [JsonProperty(PropertyName = "UserId", Required = Required.Default)]
        public int UserId { get; set; }

        /// <summary>
        /// Enabled, IsExternalLicensed and LimitConcurrentExecution are Default bools, so an absent
        /// key reads as false.
        /// </summary>
        [JsonProperty(PropertyName = "Enabled", Required = Required.Default)]
        public bool Enabled { get; set; }

        [JsonProperty(PropertyName = "CredentialType", Required = Required.AllowNull)]
        public string CredentialType { get; set; }

        /// <summary>
        /// RobotEnvironments is held as a single raw string, not a list.
        /// </summary>
        [JsonProperty(PropertyName = "RobotEnvironments", Required = Required.AllowNull)]
        public string RobotEnvironments { get; set; }

        [JsonProperty(PropertyName = "IsExternalLicensed", Required = Required.Default)]
        public bool IsExternalLicensed { get; set; }

        [JsonProperty(PropertyName = "LimitConcurrentExecution", Required = Required.Default)]
        public bool LimitConcurrentExecution { get; set; }

        [JsonProperty(PropertyName = "Id", Required = Required.AllowNull)]
        public int Id { get; set; }

        /// <summary>
        /// ExecutionSettings is held as a string and must appear as a key.
        /// </summary>
        [JsonProperty(PropertyName = "ExecutionSettings", Required = Required.AllowNull)]
        public string ExecutionSettings { get; set; }
    }
}
