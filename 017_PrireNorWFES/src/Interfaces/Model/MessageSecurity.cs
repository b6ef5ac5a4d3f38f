using System;
using PrireNor.Authentication.Model;
using Newtonsoft.Json;

namespace PrireNor.WFES.Interfaces.Model
{
    /// <summary>
    /// Message security configuration
    /// </summary>
    public class MessageSecurity
    {
        /// <summary>
        /// Authentication type
        /// </summary>        
        [JsonIgnore]
        public SOAPMessageSecurityType Type { get; set; }
        /// <summary>
        /// type for json deserialize
        /// </summary>
        [JsonProperty("type")]
        private string TypeString { get { return Type.ToString(); } set { SOAPMessageSecurityType enumValue; Type = Enum.TryParse<SOAPMessageSecurityType>(value, true, out enumValue) ? enumValue : SOAPMessageSecurityType.None; } }

        /// <summary>
        /// username
        /// </summary>
        [JsonProperty("username")]
        public string Username { get; set; }

        /// <summary>
        /// password
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// domain
        /// </summary>
        [JsonProperty("domain")]
        public string Domain { get; set; }

        /// <summary>
        /// Authenticationcertificatevalidationmode
        /// </summary>
        [JsonProperty("authenticationcertificatevalidationmode")]
        public string Authenticationcertificatevalidationmode { get; set; }

    }
}
