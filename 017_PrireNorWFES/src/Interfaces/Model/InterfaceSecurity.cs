/*
 * Holds the credentials for reaching an interface URL, bound from JSON. The security type arrives
 * as a string and is parsed case-insensitively; the other fields bind as plain strings.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.WFES.Interfaces.Model
{
    /// <summary>
    /// Represents the authentication for the URL.
    /// </summary>
    public class InterfaceSecurity
    {
        [JsonIgnore]
        public InterfaceResourcesSecurityType Type { get; set; }

        [JsonProperty("type")]
        private string TypeString
        {
            get
            {
                return this.Type.ToString();
            }
            set
            {
                InterfaceResourcesSecurityType type;

                // Missing or unrecognized type text becomes BasicHttpAuthentication, so a block
                // with only a username and password reads as basic authentication.
                this.Type = System.Enum.TryParse(value, true, out type) ? type : InterfaceResourcesSecurityType.BasicHttpAuthentication;
            }
        }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("domain")]
        public string Domain { get; set; }

        [JsonProperty("authenticationcertificatevalidationmode")]
        public string Authenticationcertificatevalidationmode { get; set; }
    }
}
