using Newtonsoft.Json;

namespace PrireNor.Organization.SCIM.Schema
{
    /// <summary>
    /// The SCIM "name" complex attribute.
    /// </summary>
    public class Name
    {
        [JsonProperty("formatted")]
        public string Formatted { get; set; }

        [JsonProperty("familyName")]
        public string FamilyName { get; set; }

        [JsonProperty("givenName")]
        public string GivenName { get; set; }

        [JsonProperty("middleName")]
        public string MiddleName { get; set; }
    }
}
