using System;
using Newtonsoft.Json;

namespace PrireNor.WFES.Interfaces.Model
{
    /// <summary>
    /// Interface
    /// </summary>
    public class Interface
    {
        /// <summary>
        /// Id
        /// </summary>
        [JsonIgnore]
        public Guid Id { get; set; }

        /// <summary>
        /// ParentId
        /// </summary>
        [JsonIgnore]
        public Guid ParentId { get; set; }

        /// <summary>
        /// Displayname
        /// </summary>
        [JsonProperty("displayname")]
        public string Displayname { get; set; }

        /// <summary>
        /// Interfacetype
        /// </summary>
        [JsonIgnore]
        public InterfaceType Interfacetype { get; set; }

        /// <summary>
        /// type for json deserialize
        /// </summary>
        [JsonProperty("interfacetype")]
        private string InterfaceTypeString
        {
            get { return Interfacetype.ToString(); }
            // Unknown or empty type text maps to Rest instead of failing deserialization.
            set { InterfaceType enumValue; Interfacetype = Enum.TryParse<InterfaceType>(value, true, out enumValue) ? enumValue : InterfaceType.Rest; }
        }

        /// <summary>
        /// Baseurl
        /// </summary>
        [JsonProperty("baseurl")]
        public string Baseurl { get; set; }

        /// <summary>
        /// Contenttype
        /// </summary>
        [JsonProperty("contenttype")]
        public string Contenttype { get; set; }

        /// <summary>
        /// ProxyAssembly
        /// </summary>
        [JsonProperty("proxyAssembly")]
        public string ProxyAssembly { get; set; }

        /// <summary>
        /// ProxyConfig
        /// </summary>
        [JsonProperty("proxyConfig")]
        public string ProxyConfig { get; set; }

        /// <summary>
        /// Enviroment related to the interface but the configuration depends of the caller 
        /// </summary>
        [JsonIgnore]
        public InterfaceEnvironment Environment { get; set; }
    }
}
