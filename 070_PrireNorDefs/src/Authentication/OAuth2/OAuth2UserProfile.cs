/*
 * Carries the user identity returned with an OAuth2 authentication and renders it as a JObject
 * through Json.NET. ToJson serialises the object to text and parses it back. As a result, the keys
 * are the JsonProperty names, and null strings or lists appear as JSON null rather than being
 * dropped.
 */
namespace PrireNor.Defs.Authentication.OAuth2
{
    using Prirenor.MD.Services.Forms;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Collections;

    public class OAuth2UserProfile
    {
        /// <summary>
        /// ToJson does not read these constants; the serialised keys come only from the
        /// JsonProperty attributes below.
        /// </summary>
        public static readonly string DOMAIN_NAME = "domain";

        public static readonly string USERNAME_NAME = "userName";

        public static readonly string SCOPE_NAME = "scope";

        public static readonly string IS_ADMINISTRATOR_NAME = "isAdministrator";

        public static readonly string IS_ENABLED_NAME = "isEnabled";

        public static readonly string EMAIL_NAME = "email";

        public static readonly string POSITIONS_NAME = "positions";

        public static readonly string ROLES_NAME = "roles";

        public static readonly string USER_GUID = "userGuid";

        [JsonProperty("domain")]
        public string Domain { get; set; }


        [JsonProperty("username")]
        public string UserName { get; set; }


        [JsonProperty("scope")]
        public string Scope { get; set; }


        [JsonProperty("isAdministrator")]
        public bool IsAdministrator { get; set; }


        [JsonProperty("isEnabled")]
        public bool IsEnabled { get; set; }


        [JsonProperty("email")]
        public string Email { get; set; }


        /// <summary>
        /// Positions and Roles are untyped ArrayLists, so Json.NET writes each element according to
        /// its runtime type.
        /// </summary>
        [JsonProperty("positions")]
        public ArrayList Positions { get; set; }


        [JsonProperty("roles")]
        public ArrayList Roles { get; set; }


        [JsonProperty("userGuid")]
        public string UserGuid { get; set; }


        [JsonProperty("assertionId")]
        public string AssertionId { get; set; }


        /// <summary>
        /// Converts the object to a JResult
        /// </summary>
        /// <returns>JObject object</returns>
        public JObject ToJson()
        {
            // Booleans here stay real JSON booleans, unlike the string-valued flags written by the
            // property classes' ToJson.
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }
    }
}
