using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.Organization.SCIM.Schema
{
    /// <summary>
    /// A SCIM 2.0 User resource (RFC 7643 section 4.1) with the enterprise extension and the
    /// Prirenor user properties extension.
    /// </summary>
    public class UserResource
    {
        [JsonProperty("schemas", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<string> Schemas { get; set; }

        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Identifier { get; set; }

        /// <summary>The WFUSER id; not part of the SCIM representation.</summary>
        [JsonIgnore]
        public long IdUser { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("name")]
        public Name Name { get; set; }

        [JsonProperty("active")]
        public bool? Active { get; set; }

        /// <summary>A user removed through SCIM stays in WFUSER marked as deleted; not part of the SCIM representation.</summary>
        [JsonIgnore]
        public bool? IsDeleted { get; set; }

        [JsonProperty("emails")]
        public IEnumerable<Email> Emails { get; set; }

        [JsonProperty("phoneNumbers")]
        public IEnumerable<PhoneNumber> PhoneNumbers { get; set; }

        [JsonProperty("roles")]
        public IEnumerable<Role> Roles { get; set; }

        [JsonProperty("urn:ietf:params:scim:schemas:extension:enterprise:2.0:User", NullValueHandling = NullValueHandling.Ignore)]
        public ExtensionEnterpriseUser ExtensionEnterpriseUser { get; set; }

        [JsonProperty("urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, object> PrirenorUserProperties { get; set; }

        [JsonProperty("meta", NullValueHandling = NullValueHandling.Ignore)]
        public Metadata Metadata { get; set; }

        /// <summary>
        /// The attributes a create or replace must carry: the schemas and the userName (RFC 7643:
        /// userName is required).
        /// </summary>
        public bool ValidateRequiredAttributes()
        {
            return Schemas != null && Schemas.Any() && !string.IsNullOrWhiteSpace(UserName);
        }

        public JObject ToJson(bool includeNullValues = true)
        {
            var settings = new JsonSerializerSettings();
            settings.NullValueHandling = includeNullValues ? NullValueHandling.Include : NullValueHandling.Ignore;

            return JObject.Parse(JsonConvert.SerializeObject(this, settings));
        }
    }
}
