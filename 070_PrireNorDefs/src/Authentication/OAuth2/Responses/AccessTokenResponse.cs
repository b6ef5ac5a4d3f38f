namespace PrireNor.Defs.Authentication.OAuth2.Responses
{
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Token endpoint result with snake_case JSON keys, as in OAuth2 token responses. An error,
    /// when present, replaces "http_status_code" in the output.
    /// </summary>
    public class AccessTokenResponse : IAuthResponse
    {
        private AuthErrorResponse _error = null;

        /// <summary>
        /// The access token issued by the authorization server.
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// The type of the token issued
        /// </summary>
        public string TokenType { get; set; }

        /// <summary>
        /// The lifetime in seconds of the access token. After this many seconds since the time of 
        /// issue, the access token MUST be considered expired by the client.
        /// </summary>
        public long? ExpiresIn { get; set; }

        /// <summary>
        /// The refresh token which can be used to obtain new access  tokens
        /// using the same authorization grant.
        /// </summary>
        public string RefreshToken { get; set; }

        /// <summary>
        /// The scope of the access token issued as described in Section 3.3.
        /// </summary>
        public string Scope { get; set; }

        public string ExtExpiresIn { get; set; }

        public string ExpiresOn { get; set; }

        /// <summary>
        /// The HTTP status code.
        /// </summary>
        public int HttpStatusCode { get; set; }

        public string IdToken { get; set; }

        /// <summary>
        /// The assertion id.
        /// </summary>
        public string AssertionId { get; set; }

        /// <summary>
        /// The access token issued by the authorization server without some transformation.
        /// </summary>
        public string AccessTokenOriginal { get; set; }

        /// <summary>
        /// The refresh token issued by the authorization server without some transformation.
        /// </summary>
        public string RefreshTokenOriginal { get; set; }

        /// <summary>
        /// The auth error response
        /// </summary>
        public AuthErrorResponse Error
        {
            get
            {
                return _error;
            }
            set
            {
                _error = value;
                // Copies the error's status so that HttpStatusCode reflects the failure.
                HttpStatusCode = (int)_error.HttpStatusCode;
            }
        }

        public bool HasError
        {
            get
            {
                if (_error != null) return true;
                return false;
            }
        }

        public JObject ToJson()
        {
            var json = new JObject();

            if (!string.IsNullOrEmpty(AccessToken))
            {
                json.Add("access_token", AccessToken);
            }
            
            if (!string.IsNullOrEmpty(TokenType))
            {
                json.Add("token_type", TokenType);
            }

            // Null means the lifetime was not given, and the key is then omitted. Zero is still
            // written.
            if (ExpiresIn != null)
            {
                json.Add("expires_in", ExpiresIn.Value);
            }

            if (!string.IsNullOrEmpty(RefreshToken))
            {
                json.Add("refresh_token", RefreshToken);
            }

            if (!string.IsNullOrEmpty(Scope))
            {
                json.Add("scope", Scope);
            }

            if (!string.IsNullOrEmpty(ExpiresOn))
            {
                json.Add("expires_on", ExpiresOn);
            }

            if (!string.IsNullOrEmpty(ExtExpiresIn))
            {
                json.Add("ext_expires_in", ExtExpiresIn);
            }

            if (!string.IsNullOrEmpty(IdToken))
            {
                json.Add("id_token", IdToken);
            }

            if (!string.IsNullOrEmpty(AssertionId))
            {
                json.Add("assertionId", AssertionId);
            }

            // Error fields are merged at the top level rather than nested, so "error" and its
            // related keys sit beside the token fields.
            if (HasError)
            {
                foreach (var item in _error.ToJson())
                {
                    json.Add(item.Key, item.Value);
                }
            }
            else
            {
                // The status code is written only on success. With an error, any status comes from
                // the error's own JSON.
                json.Add("http_status_code", HttpStatusCode);
            }
            return json;
        }

        /// <summary>
        /// A null argument leaves the object unchanged. Only keys present overwrite fields, so
        /// fields from an earlier population survive.
        /// </summary>
        public void PopulateFromJson(JObject json)
        {
            if (json != null)
            {
                JToken value;

                if (json.TryGetValue("access_token", out  value))
                {
                    AccessToken = value.Value<string>();
                }

                if (json.TryGetValue("token_type", out value))
                {
                    TokenType = value.Value<string>();
                }

                if (json.TryGetValue("expires_in", out value))
                {
                    ExpiresIn = value.Value<long>();
                }

                if (json.TryGetValue("refresh_token", out value))
                {
                    RefreshToken = value.Value<string>();
                }

                if (json.TryGetValue("scope", out value))
                {
                    Scope = value.Value<string>();
                }

                if (json.TryGetValue("http_status_code", out value))
                {
                    HttpStatusCode = value.Value<int>();
                }

                if (json.TryGetValue("expires_on", out value))
                {
                    ExpiresOn = value.Value<string>();
                }

                if (json.TryGetValue("ext_expires_in", out value))
                {
                    ExtExpiresIn = value.Value<string>();
                }

                if (json.TryGetValue("id_token", out value))
                {
                    IdToken = value.Value<string>();
                }

                if (json.TryGetValue("assertionId", out value))
                {
                    AssertionId = value.Value<string>();
                }

                if (json.TryGetValue("error", out value))
                {
                    // This builds the error from the whole object, not just the "error" value, so
                    // sibling error keys are read too. Assigning the field skips the setter,
                    // leaving HttpStatusCode as read above.
                    _error = new AuthErrorResponse(json);
                }
            }
        }
    }
}
