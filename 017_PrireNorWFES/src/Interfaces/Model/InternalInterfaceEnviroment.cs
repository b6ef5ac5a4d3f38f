/*
 * Binds one environment's connection settings from JSON: URL, timeout and threshold, security,
 * message security entries, port name, and size limits for a .NET binding. The environment type
 * arrives as a string and is parsed into EnvironmentType, with PRODUCTION as the fallback. All
 * other members bind directly by their keys.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireNor.Defs;
using System.Xml.Serialization;

namespace PrireNor.WFES.Interfaces.Model
{
    /// <summary>
    /// Represents the InterfaceEnvironment class, The internal representation of the enviroment xml with a list of members
    /// </summary>
    public class InternalInterfaceEnviroment
    {
        [JsonIgnore]
        public EnvironmentType Environmenttype { get; set; }

        [JsonProperty("environmenttype")]
        private string EnvironmenttypeString
        {
            get
            {
                return this.Environmenttype.ToString();
            }
            set
            {
                EnvironmentType result;

                // Missing, null or unmatched text gives PRODUCTION, so an environment without this
                // key is treated as production.
                this.Environmenttype = System.Enum.TryParse(value, true, out result) ? result : EnvironmentType.PRODUCTION;
            }
        }

        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// Thresholdtime and Timeout are ints, so a missing key leaves 0 rather than null.
        /// </summary>
        [JsonProperty("thresholdtime")]
        public int Thresholdtime { get; set; }

        [JsonProperty("timeout")]
        public int Timeout { get; set; }

        /// <summary>
        /// Security stays null when its key is absent; nothing here creates a default.
        /// </summary>
        [JsonProperty("security")]
        public InterfaceSecurity Security { get; set; }

        [JsonProperty("messagesecurity")]
        public List<MessageSecurity> MessageSecurity { get; set; }

        [JsonProperty("portname")]
        public string PortName { get; set; }

        /// <summary>
        /// Every binding limit is 0 when its key is absent. Only the buffer pool size and the
        /// received message size are long, so only those two can hold values beyond the int range.
        /// </summary>
        [JsonProperty("net-bindingmaxbuffersize")]
        public int NetBindingMaxBufferSize { get; set; }

        [JsonProperty("net-bindingmaxbufferpoolsize")]
        public long NetBindingMaxBufferPoolSize { get; set; }

        [JsonProperty("net-bindingmaxreceivedmessagesize")]
        public long NetBindingMaxReceivedMessageSize { get; set; }

        [JsonProperty("net-bindingreaderquotasmaxstringcontentlength")]
        public int NetBindingReaderQuotasMaxStringContentLength { get; set; }

        [JsonProperty("net-bindingreaderquotasmaxarraylength")]
        public int NetBindingReaderQuotasMaxArrayLength { get; set; }

        [JsonProperty("net-bindingeeaderquotasmaxbytesperread")]
        public int NetBindingReaderQuotasMaxBytesPerRead { get; set; }

        [JsonProperty("net-bindingreaderquotasmaxnametablecharcount")]
        public int NetBindingReaderQuotasMaxNameTableCharCount { get; set; }
    }
}
