/*
 * Models the claims of an ID token, each property paired with a static *_NAME string equal to its
 * JSON property name so callers can refer to a claim by name. ToJson serialises the instance with
 * Json.NET and re-parses the text into a JObject; static members are not serialised, so the result
 * holds only the claims.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.OAuth2.Model
{
    public class IdToken
    {

        #region ID Token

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
        /// <summary>
        /// EXP and IAT are plain longs; nothing here converts them to dates or checks their range.
        /// </summary>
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
        /// <summary>
        /// AreaId and BossId are non-nullable ints, so they read 0 when not set.
        /// </summary>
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

        public JObject ToJson()
        {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }
        #endregion
    }
}
