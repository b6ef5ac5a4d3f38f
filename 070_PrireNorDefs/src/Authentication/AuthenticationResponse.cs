namespace PrireNor.Defs.Authentication
{
    using PrireNor.Defs.Authentication.OAuth2;
    using Prirenor.MD.Services.Forms;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Net;

    
    /// <summary>
    /// Login result sent to the client as JSON: locale formats, status and error details, OAuth2
    /// tokens and the user profile. Property names come from the JsonProperty attributes, not the
    /// C# names.
    /// </summary>
    public class AuthenticationResponse
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        [JsonProperty("decimalSeparator")]
        public string DecimalSeparator { get; set; }

        [JsonProperty("groupSeparator")]
        public string GroupSeparator { get; set; }

        [JsonProperty("decimalDigits")]
        public string DecimalDigits { get; set; }

        [JsonProperty("shortDateFormat")]
        public string ShortDateFormat { get; set; }

        [JsonProperty("timeFormat")]
        public string TimeFormat { get; set; }

        [JsonProperty("longDateFormat")]
        public string LongDateFormat { get; set; }

        [JsonProperty("uploadMaxFileSize")]
        public String UploadMaxFileSize { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("originalStatus")]
        public string OriginalStatus { get; set; }

        [JsonProperty("allowSaveCredentials")]
        public bool AllowSaveCredentials { get; set; }

        [JsonProperty("offlineForms")]
        public bool OfflineForms { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("paramError")]
        public string ParamError { get; set; }

        [JsonProperty("validationMethod")]
        public string ValidationMethod { get; set; }

        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("domainAndUsername")]
        public string DomainAndUsername { get; set; }

        [JsonProperty("httpStatusCode")]
        public HttpStatusCode HttpStatusCode { get; set; }

        [JsonProperty("saml2TokenSuccess")]
        public bool Saml2TokenSuccess { get; set; }

        /// <summary>
        ///  Return the Assertion Identifier to be use in the authentication process
        /// </summary>
        [JsonProperty("assertionId")]
        public string AssertionId { get; set; }

        /// <summary>
        ///  Return the access_token value
        /// </summary>
        [JsonProperty("accessToken")]
        public string AccessToken { get; set; }

        /// <summary>
        /// Return the Expires_In value property
        /// </summary>
        [JsonProperty("accessTokenExpiresIn")]
        public long AccessTokenExpiresIn { get; set; }

        /// <summary>
        ///  Return the refresh_token value
        /// </summary>
        [JsonProperty("refreshToken")]
        public string RefreshToken { get; set; }

        /// <summary>
        ///  Return the state value
        /// </summary>
        [JsonProperty("errorState")]
        public string ErrorState { get; set; }

        // Return the error value
        [JsonProperty("error")]
        public String Error { get; set; }

        /// <summary>
        ///  Return the who error parameters contains a error response from oauth authentication server
        /// </summary>
        [JsonProperty("hasError")]
        public bool HasError { get; set; }

        /// <summary>
        ///  Return the Error Redirect Uri. The who form is redirect to a error page
        /// </summary>
        [JsonProperty("errorRedirectUrl")]
        public string ErrorRedirectUrl { get; set; }

        /// <summary>
        ///  success
        /// </summary>
        [JsonProperty("credentialSuccess")]
        public bool CredentialSuccess { get; set; }

        /// <summary>
        ///  Indicates if multifactor authentication is enable for the request
        /// </summary>
        [JsonProperty("isMultiFactorAuthenticationEnabled")]
        public bool IsMultiFactorAuthenticationEnabled { get; set; }

        /// <summary>
        /// Multifactor parameters
        /// </summary>
        [JsonProperty("MFAParameters")]
        public MFAParameters MFAParameters { get; set; }

        /// <summary>
        /// Backing field shared by IsAuthenticate, which is not serialized, and
        /// IsAuthenticateString, which is.
        /// </summary>
        bool _isAuthenticate = false;
        [JsonIgnore]
        /// <summary>
        /// Flag that indicates the authentication's result. False when authentication fails, True otherwise
        /// </summary>
        public bool IsAuthenticate { get { return _isAuthenticate; } set { _isAuthenticate = value; } }

        /// <summary>
        /// Serialized as the lowercase string "true" or "false" rather than a JSON boolean, so
        /// readers of "isAuthenticate" get text. This property is read-only, so the value is only
        /// written out, never read back from JSON.
        /// </summary>
        [JsonProperty("isAuthenticate")]
        public string IsAuthenticateString { get { return _isAuthenticate.ToString().ToLower(); } }

        [JsonIgnore]
        /// <summary>
        /// TwoDigitYearMax, field with 0 value
        /// </summary>
        public int TwoDigitYearMax { get; set; }

        /// <summary>
        /// Zero means "not set". The getter then returns null, and NullValueHandling.Ignore drops
        /// the key from the JSON entirely. For example, 2049 is written as "2049", and 0 leaves no
        /// "twoDigitYearMax" key.
        /// </summary>
        [JsonProperty("twoDigitYearMax", NullValueHandling = NullValueHandling.Ignore)]
        public string TwoDigitYearMaxString
        {
            get
            {
                if (!TwoDigitYearMax.ToString().Equals("0")) return TwoDigitYearMax.ToString();
                return null;
            }
        }

        [JsonIgnore]
        /// <summary>
        /// TwoDigitYearMaxDelta, field with 0 value
        /// </summary>
        public int TwoDigitYearMaxDelta { get; set; }

        /// <summary>
        /// Same rule as twoDigitYearMax: 0 omits the key, and any other value is written as its
        /// decimal string, for example -5 becomes "-5".
        /// </summary>
        [JsonProperty("twoDigitYearMaxDelta", NullValueHandling = NullValueHandling.Ignore)]
        public string TwoDigitYearMaxDeltaString
        {
            get
            {
                if (!TwoDigitYearMaxDelta.ToString().Equals("0")) return TwoDigitYearMaxDelta.ToString();
                return null;
            }
        }

        [JsonProperty("userProfile")]
        public OAuth2UserProfile UserProfile { get; set; }


        /// <summary>
        /// Converts the object to a JResult
        /// </summary>
        /// <returns>JObject object</returns>
        public JObject ToJson()
        {
            // This round trip through a string applies the JsonProperty and JsonIgnore attributes,
            // which a plain JObject.FromObject would also honour. The result includes the computed
            // string properties.
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }


    }
}
