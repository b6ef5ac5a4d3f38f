/*
 * Carries an authentication type and subtype plus a domain display name, and serializes both the
 * enum values and their name strings.
 */
using Prirenor.MD.Services.Forms;
using Newtonsoft.Json;

namespace PrireNor.Defs.Authentication.Multiple
{
    public class TargetAuthenticationType
    {
        /// <summary>
        /// A new instance defaults to Prirenor with an Unknown subtype, never to an unset value.
        /// </summary>
        public TargetAuthenticationType()
        {
            Type = EAuthenticationType.PrireNor;
            Subtype = EAuthenticationSubType.Unknown;
        }

        [JsonProperty("type")]
        public EAuthenticationType Type { get; set; }

        [JsonProperty("subType")]
        public EAuthenticationSubType Subtype { get; set; }

        /// <summary>
        /// These are computed and getter-only, so Json.NET writes them when serializing but cannot
        /// set them when reading; they always follow the current Type and Subtype.
        /// </summary>
        [JsonProperty("authenticationType")]
        public string TypeName => EAuthenticationTypeParser.ToName(Type);

        [JsonProperty("authenticationSubType")]
        public string SubtypeName => EAuthenticationSubTypeParser.ToName(Subtype);

        [JsonProperty("domainDisplayName")]
        public string DomainDisplayName { get; set; }
    }
}
