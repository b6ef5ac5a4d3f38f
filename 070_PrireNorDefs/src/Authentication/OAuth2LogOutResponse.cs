namespace PrireNor.Defs.Authentication
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Class that define the response for the logOut service when the authentication is oAutho2
    /// </summary>
    public class OAuth2LogOutResponse
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="OAuth2LogOutResponse"/> is logout.
        /// </summary>
        /// <value>
        ///   <c>true</c> if logout; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("logout")]
        public bool Logout { get; set; }

        /// <summary>
        /// Gets or sets the assertion id.
        /// </summary>
        /// <value>
        /// The assertion id.
        /// </value>
        [JsonProperty("assertionId")]
        public string AssertionId { get; set; }

        /// <summary>
        /// Formats the instance to Json.
        /// </summary>
        /// <returns>
        /// Instance of the formatted json
        /// </returns>
        public JObject ToJson()
        {
            // Round-tripping through a string makes the JsonProperty names apply ("logout",
            // "assertionId"). With default settings a null AssertionId comes out as an explicit
            // null, not a missing key.
            string strJson = JsonConvert.SerializeObject(this);
            return JObject.Parse(strJson);
        }
    }
}
