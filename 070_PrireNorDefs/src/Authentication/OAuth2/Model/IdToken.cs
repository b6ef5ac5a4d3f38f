/*
 * Models the claims of an ID token. JsonProperty maps each property to its claim name, and a
 * public static *_NAME field next to it holds the same name string for code that reads claims by
 * key. ToJson turns the object into a JObject through Json.NET serialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    public class IdToken
    {
        public static readonly string ISS_NAME = "iss";
        [JsonProperty("iss")]
        public string ISS { get; set; }

        public static readonly string SUB_NAME = "sub";
        [JsonProperty("sub")]
        public string SUB { get; set; }

        public static readonly string AUD_NAME = "aud";
        [JsonProperty("aud")]
        public string AUD { get; set; }

        public static readonly string EXP_NAME = "exp";
        [JsonProperty("exp")]
        public long EXP { get; set; }

        public static readonly string IAT_NAME = "iat";
        [JsonProperty("iat")]
        public long IAT { get; set; }

        public static readonly string USER_DOMAIN_NAME = "user_domain";
        [JsonProperty("user_domain")]
        public string UserDomain { get; set; }

        public static readonly string USER_NAME_NAME = "user_name";
        [JsonProperty("user_name")]
        public string UserName { get; set; }

        public static readonly string AREA_ID_NAME = "area_id";
        [JsonProperty("area_id")]
        public int AreaId { get; set; }

        public static readonly string BOSS_ID_NAME = "boss_id";
        [JsonProperty("boss_id")]
        public int BossId { get; set; }

        public static readonly string EMAIL_NAME = "email";
        [JsonProperty("email")]
        public string Email { get; set; }

        public static readonly string NONCE_NAME = "nonce";
        [JsonProperty("nonce")]
        public string Nonce { get; set; }

        /// <summary>
        /// Serializes with default Json.NET settings, then parses the text back: unset string
        /// claims come out as JSON null, and the long and int claims are always present, as 0 when
        /// they were never set.
        /// </summary>
        public JObject ToJson()
        {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }

    }
}
