namespace PrireNor.Defs.Authentication
{
    using PrireNor.Defs.Authentication.OAuth2;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Carries the outcome of an OAuth2 step for the client. ToJson builds the JSON by hand, so
    /// adding a property here has no effect on the output until ToJson writes it.
    /// </summary>
    public class OAuth2ClientConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is authenticate.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is authenticate; otherwise, <c>false</c>.
        /// </value>
        public bool IsAuthenticate { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        /// <value>
        /// The error.
        /// </value>
        public string Error { get; set; }

        /// <summary>
        /// Gets or sets the error description.
        /// </summary>
        /// <value>
        /// The error description.
        /// </value>
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Gets or sets the HTTP status code.
        /// </summary>
        /// <value>
        /// The HTTP status code.
        /// </value>
        public int HttpStatusCode { get; set; }

        /// <summary>
        /// Gets or sets the type of the response.
        /// </summary>
        /// <value>
        /// The type of the response.
        /// </value>
        public string ResponseType { get; set; }

        /// <summary>
        /// Gets or sets the scope.
        /// </summary>
        /// <value>
        /// The scope.
        /// </value>
        public string Scope { get; set; }

        /// <summary>
        /// Returns Http url where the Prirenor web app is hosted if is available
        /// </summary>
        public string HomeUrl { get; set; }

        /// <summary>
        /// Gets or sets the o authentičate properties.
        /// </summary>
        /// <value>
        /// The o authentičate properties.
        /// </value>
        public IOAuth2Properties OAuth2Properties { get; set; }

        /// <summary>
        /// Returns the json structure for oAuth2 authentication
        /// </summary>
        /// <returns></returns>
        public JObject ToJson()
        {
            // Key names are fixed literals that consumers read. Renaming a C# property leaves them
            // unchanged, and renaming a key breaks callers.
            var jRoot = new JObject();
            // isAuthenticate is written as the lowercase string "true" or "false", not a JSON
            // boolean. This matches OAuth2ProviderResponse.IsAuthenticateString, so readers
            // compare against strings.
            jRoot.Add("isAuthenticate", this.IsAuthenticate.ToString().ToLower());
            // Zero counts as unset and is sent as 200. A fresh instance yields 200, while 401
            // stays 401.
            jRoot.Add("oAuth2HttpStatusCode", this.HttpStatusCode == 0 ? 200 : this.HttpStatusCode);

            // Null or empty strings are left out entirely, not written as null or "". Consumers
            // must treat a missing key as no value.
            if(!string.IsNullOrEmpty(this.Status))
            {
                jRoot.Add("status", this.Status);
            }

            if(!string.IsNullOrEmpty(this.Error))
            {
                jRoot.Add("error", this.Error);
            }

            if(!string.IsNullOrEmpty(this.ErrorDescription))
            {
                jRoot.Add("errorDescription", this.ErrorDescription);
            }

            if(!string.IsNullOrEmpty(this.ResponseType))
            {
                jRoot.Add("responseType", this.ResponseType);
            }

            if(!string.IsNullOrEmpty(this.Scope))
            {
                jRoot.Add("scope", this.Scope);
            }

            if(!string.IsNullOrEmpty(this.HomeUrl))
            {
                jRoot.Add("homeUrl", this.HomeUrl);
            }

            if(this.OAuth2Properties != null)
            {
                // The provider properties are merged last. With default merge settings, a
                // same-named scalar key from them replaces the value written above, and their null
                // values are ignored.
                jRoot.Merge(this.OAuth2Properties.ToJson());
            }

            return jRoot;
        }
    }
}
