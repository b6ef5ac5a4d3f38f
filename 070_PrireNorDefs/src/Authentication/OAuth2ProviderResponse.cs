namespace PrireNor.Defs.Authentication
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Class that defines the properties sent to BPM after an authentication process is done
    /// This class is specific for oAuth2Authentication authentication
    /// Copy this class and send it to BPM services in order to Authenticate users
    /// </summary>
    public class OAuth2ProviderResponse
    {
        /// <summary>
        /// Backs the HttpStatusCode property
        /// </summary>
        private int _httpStatusCode;

        /// <summary>
        /// Backs the isAuthenticate property
        /// </summary>
        private bool _isAuthenticate;

        /// <summary>
        /// Gets or sets a value indicating whether this response defines valid Credentials provider info
        /// </summary>
        /// <value>
        ///   <c>true</c> if authenticated; otherwise, <c>false</c>.
        /// </value>
        [JsonIgnore]
        public bool IsAuthenticate
        {
            // This flag is JsonIgnore'd. Serialized output carries it only through
            // IsAuthenticateString, as a lowercase string.
            get
            {
                return this._isAuthenticate;
            }
            set
            {
                this._isAuthenticate = value;
            }
        }

        /// <summary>
        /// Gets the is authenticate string.
        /// </summary>
        /// <value>
        /// The is authenticate string.
        /// </value>
        [JsonProperty("isAuthenticate")]
        public string IsAuthenticateString
        {
            get
            {
                // The value becomes "true" or "false" in lowercase, the same form
                // OAuth2ClientConfiguration.ToJson writes. bool.ToString alone would give "True".
                return this._isAuthenticate.ToString().ToLower();
            }
        }

        /// <summary>
        /// Gets the redirect URI.
        /// </summary>
        /// <value>
        /// The redirect URI.
        /// </value>
        [JsonProperty("callbackUri")]
        public string CallbackUri { get; set; }

        /// <summary>
        /// Gets or sets the callback URI strategy.
        /// </summary>
        /// <value>
        /// The callback URI strategy.
        /// </value>
        [JsonProperty("callbackUriStrategy")]
        public string CallbackUriStrategy { get; set; }

        /// <summary>
        /// OAuth State instance
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        /// <value>
        /// The error.
        /// </value>
        [JsonProperty("error")]
        public string Error { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has error; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("hasError")]
        public bool HasError { get; set; }

        /// <summary>
        /// Gets or sets the error description.
        /// </summary>
        /// <value>
        /// The error description.
        /// </value>
        [JsonProperty("errorDescription")]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Gets the internal state.
        /// </summary>
        /// <value>
        /// The internal state.
        /// </value>
        [JsonProperty("internalState")]
        public string InternalState { get; set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Gets the param error.
        /// </summary>
        /// <value>
        /// The param error.
        /// </value>
        [JsonProperty("paramError")]
        public string ParamError { get; set; }

        /// <summary>
        /// Gets the domain and username.
        /// </summary>
        /// <value>
        /// The domain and username.
        /// </value>
        [JsonProperty("domainAndUsername")]
        public string DomainAndUsername { get; set; }

        /// <summary>
        /// Gets the client URL error.
        /// </summary>
        /// <value>
        /// The client URL error.
        /// </value>
        [JsonProperty("clientUrlError")]
        public string ClientUrlError { get; set; }

        /// <summary>
        /// Gets or sets the type of the HTTP status code.
        /// </summary>
        /// <value>
        /// The type of the HTTP status code.
        /// </value>
        [JsonProperty("httpStatusCode")]
        public int HttpStatusCode
        {
            get
            {
                // Zero means never set. The getter then reports 200, so serialized output always
                // has a nonzero code, e.g. an unset value emits 200 and 302 emits 302.
                if(this._httpStatusCode != 0)
                {
                    return this._httpStatusCode;
                }

                return 200;
            }

            // Setting 0 resets the value to the 200 default on read. A value of 0 itself can never
            // be read back.
            set
            {
                this._httpStatusCode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [credentials successfully submitted for MFA].
        /// </summary>
        /// <value>
        /// <c>true</c> if [credentials successfully submitted for MFA]; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("credentialSuccessForMFA")]
        public bool CredentialSuccessForMFA { get; set; }

        /// <summary>
        /// Gets or sets the MFA Parameters.
        /// </summary>
        /// <value>
        /// The MFA Parameters.
        /// </value>
        [JsonProperty("MFAParameters")]
        public MFAParameters MFAParameters { get; set; }

        /// <summary>
        /// Formats the instance to Json.
        /// </summary>
        /// <returns>
        /// Instance of the formatted json
        /// </returns>
        public JObject ToJson()
        {
            // Serialization goes through the JsonProperty names. Note the key "MFAParameters" is
            // upper case, unlike the other camelCase keys. Null strings appear as explicit nulls.
            string strJson = JsonConvert.SerializeObject(this);
            return JObject.Parse(strJson);
        }
    }
}
