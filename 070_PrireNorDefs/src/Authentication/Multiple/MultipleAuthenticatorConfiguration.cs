using Prirenor.MD.Services.Forms;
using Newtonsoft.Json;

namespace PrireNor.Defs.Authentication.Multiple
{
    /// <summary>
    /// Settings one domain reports for sign-in under multiple authentication. Optional members are
    /// left out of the JSON when null, so a client must treat a missing key as "not set".
    /// </summary>
    public class MultipleAuthenticatorConfiguration
    {
        /// <summary>
        /// Type and subtype are plain strings here, not the enums, so the JSON carries whatever
        /// names the producer wrote.
        /// </summary>
        [JsonProperty("authenticationType")]
        public string AuthenticationType { get; set; }

        [JsonProperty("authenticationSubType")]
        public string AuthenticationSubType { get; set; }

        /// <summary>
        /// Only for federate domains
        /// </summary>
        [JsonProperty("homeRealmDiscoveryURL", NullValueHandling = NullValueHandling.Ignore)]
        public string HomeRealmDiscoveryURL { get; set; }

        /// <summary>
        /// Only for federate domains
        /// </summary>
        [JsonProperty("federationLoginBindingProtocol", NullValueHandling = NullValueHandling.Ignore)]
        public string FederationLoginBindingProtocol { get; set; }

        /// <summary>
        /// Only for Prirenor, LDAP, Windows, Web, ADFS, AzureAD and Oauth2 authentications
        /// </summary>
        [JsonProperty("isQuickLogin", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsQuickLogin { get; set; }

        /// <summary>
        /// Only for Prirenor, LDAP, Windows, Web, ADFS, AzureAD and Oauth2 authentications
        /// </summary>
        [JsonProperty("isFormsAuthenticationEnabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsFormsAuthenticationEnabled { get; set; }

        /// <summary>
        /// Configuration for forms authentication redirect login page, only for ADFS and AzureAD and Oauth2 authentications
        /// </summary>
        [JsonProperty("formsAuthenticationRedirectLoginPage", NullValueHandling = NullValueHandling.Ignore)]
        public string FormsAuthenticationRedirectLoginPage { get; set; }

        /// <summary>
        /// When set, the other members may be left unfilled; check HasError before reading them.
        /// </summary>
        [JsonProperty("error", NullValueHandling = NullValueHandling.Ignore)]
        public AuthErrorResponse Error { get; set; }

        /// <summary>
        /// Derived only from Error and never serialized, so it cannot disagree with the payload.
        /// </summary>
        [JsonIgnore]
        public bool HasError => Error != null;
    }
}
