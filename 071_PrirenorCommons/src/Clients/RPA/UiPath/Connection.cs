/*
 * Connection and Credential are Json.NET mappings. Connection holds a server, tenancy name,
 * username or email address, and password, plus an optional Guid. Credential holds only the
 * tenancy, username and password fields under the same JSON keys.
 */
using Newtonsoft.Json;

namespace Prirenor.Commons.Clients.RPA.UiPath
{
    /// <summary>
    /// Object
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// A null Guid is left out when serializing, so the JSON then has only the four required
        /// keys.
        /// </summary>
        [JsonProperty(PropertyName = "Guid", NullValueHandling = NullValueHandling.Ignore)]
        public string Guid { get; set; }

        /// <summary>
        /// Required.Always makes Json.NET throw if this key is missing or null when reading, or
        /// null when writing. The same holds for every required field here.
        /// </summary>
        [JsonProperty(PropertyName = "server", Required = Required.Always)]
        public string Server { get; set; }

        [JsonProperty(PropertyName = "tenancyName", Required = Required.Always)]
        public string TenancyName { get; set; }

        [JsonProperty(PropertyName = "usernameOrEmailAddress", Required = Required.Always)]
        public string UsernameOrEmailAddress { get; set; }

        [JsonProperty(PropertyName = "password", Required = Required.Always)]
        public string Password { get; set; }
    }

    /// <summary>
    /// Object
    /// </summary>
    public class Credential
    {
        /// <summary>
        /// The key names match Connection's, so JSON written from a Connection also carries every
        /// Credential field.
        /// </summary>
        [JsonProperty(PropertyName = "tenancyName", Required = Required.Always)]
        public string TenancyName { get; set; }

        [JsonProperty(PropertyName = "usernameOrEmailAddress", Required = Required.Always)]
        public string UsernameOrEmailAddress { get; set; }

        [JsonProperty(PropertyName = "password", Required = Required.Always)]
        public string Password { get; set; }
    }
}
