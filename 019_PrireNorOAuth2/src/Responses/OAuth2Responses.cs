/*
 * Defines the two shapes the OAuth2 exchanges produce: the token answer and the authorization-code
 * answer. Each carries its fields under JSON names from OAuth2Constants, plus an optional
 * AuthErrorResponse that HasError reports. Each converts itself to and from JObject by hand.
 * ToJson writes only fields that are set and merges in the error's own fields when present.
 * PopulateFromJson overwrites only properties whose keys appear and builds the error from the
 * whole incoming object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireNor.OAuth2.Util.Errors;
using PrireNor.Defs.Authentication;

namespace PrireNor.OAuth2.Responses
{
    /// <summary>
    /// Representes an OAuth2 access token resntation
    /// OAuth2Server application implementation 
    /// </summary>
    //Representes an OAuth2 server access token response
    public class AccessTokenResponse : IAuthResponse
    {
        /// <summary>
        /// Backing field for Error; PopulateFromJson writes it directly, which skips the setter's
        /// status-code update.
        /// </summary>
        AuthErrorResponse _error;

        #region OAUth2 standard specification parameters

        [JsonProperty(PropertyName = OAuth2Constants.ACCESS_TOKEN)]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.TOKEN_TYPE)]
        public string TokenType { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.EXPIRES_IN)]
        public long? ExpiresIn { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.REFRESH_TOKEN)]
        public string RefreshToken { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.SCOPE)]
        public string Scope { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.EXPIRES_ON)]
        public string ExpiresOn { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.EXT_EXPIRES_IN)]
        public string ExtExpiresIn { get; set; }

        #endregion

        [JsonProperty(PropertyName = OAuth2Constants.ID_TOKEN)]
        public string IdToken { get; set; }

        /// <summary>
        /// ToJson writes this value only when there is no error; with an error, the status travels
        /// through the error's fields instead.
        /// </summary>
        [JsonProperty(PropertyName = OAuth2Constants.HTTP_STATUS_CODE)]
        public int HttpStatusCode { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.ASSERTION_ID)]
        public string AssertionId { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.ERROR)]
        public AuthErrorResponse Error
        {
            get
            {
                return _error;
            }
            set
            {
                _error = value;
                // Assigning Error copies the error's status code into HttpStatusCode, so assigning
                // null throws here.
                HttpStatusCode = (int)_error.HttpStatusCode;
            }
        }

        [JsonProperty(PropertyName = OAuth2Constants.ACCESS_TOKEN_ORIGINAL)]
        public string AccessTokenOriginal { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.REFRESH_TOKEN_ORIGINAL)]
        public string RefreshTokenOriginal { get; set; }

        /// <summary>
        /// Indicates if the error is defined on the response. 
        /// Check this property befor analyse object content.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has error]; otherwise, <c>false</c>.
        /// </value>
        public bool HasError
        {
            get
            {
                if (_error != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns a Json Data representation of the the object
        /// </summary>
        /// <returns>A object containing a json representation
        /// to serialize/deserialize to transport/commmunicate
        /// objects with OAuth2 model.</returns>
        public JObject ToJson()
        {
            JObject jsonResult = new JObject();
            // Null or empty strings and a null ExpiresIn are omitted, so the JSON carries only the
            // fields actually received or set.
            if (!string.IsNullOrEmpty(AccessToken))
            {
                jsonResult.Add(OAuth2Constants.ACCESS_TOKEN, AccessToken);
            }
            if (!string.IsNullOrEmpty(TokenType))
            {
                jsonResult.Add(OAuth2Constants.TOKEN_TYPE, TokenType);
            }
            if (ExpiresIn != null)
            {
                jsonResult.Add(OAuth2Constants.EXPIRES_IN, ExpiresIn.Value);
            }
            if (!string.IsNullOrEmpty(RefreshToken))
            {
                jsonResult.Add(OAuth2Constants.REFRESH_TOKEN, RefreshToken);
            }
            if (!string.IsNullOrEmpty(Scope))
            {
                jsonResult.Add(OAuth2Constants.SCOPE, Scope);
            }
            if (!string.IsNullOrEmpty(ExpiresOn))
            {
                jsonResult.Add(OAuth2Constants.EXPIRES_ON, ExpiresOn);
            }
            if (!string.IsNullOrEmpty(ExtExpiresIn))
            {
                jsonResult.Add(OAuth2Constants.EXT_EXPIRES_IN, ExtExpiresIn);
            }
            if (!string.IsNullOrEmpty(IdToken))
            {
                jsonResult.Add(OAuth2Constants.ID_TOKEN, IdToken);
            }
            if (!string.IsNullOrEmpty(AssertionId))
            {
                // assertionId uses a literal key, the same one PopulateFromJson reads.
                jsonResult.Add("assertionId", AssertionId);
            }

            if (HasError)
            {
                // The error's keys are merged in at the top level; JObject.Add throws if one of
                // them repeats a key already written above.
                foreach (var value in _error.ToJson())
                {
                    jsonResult.Add(value.Key, value.Value);
                }
            }
            else
            {
                jsonResult.Add(OAuth2Constants.HTTP_STATUS_CODE, HttpStatusCode);
            }

            return jsonResult;
        }

        /// <summary>
        /// Populates the object itself from a json object.
        /// </summary>
        /// <param name="json">The json.</param>
        public void PopulateFromJson(JObject json)
        {
            // A null object leaves everything as it is; missing keys keep their current values, so
            // populating twice merges the two sources.
            if (json != null)
            {
                JToken jsonPropertyValue;
                if (json.TryGetValue(OAuth2Constants.ACCESS_TOKEN, out jsonPropertyValue))
                {
                    AccessToken = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.TOKEN_TYPE, out jsonPropertyValue))
                {
                    TokenType = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.EXPIRES_IN, out jsonPropertyValue))
                {
                    // Reads expires_in as a whole number of seconds into the nullable long.
                    ExpiresIn = jsonPropertyValue.Value<long>();
                }
                if (json.TryGetValue(OAuth2Constants.REFRESH_TOKEN, out jsonPropertyValue))
                {
                    RefreshToken = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.SCOPE, out jsonPropertyValue))
                {
                    Scope = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.HTTP_STATUS_CODE, out jsonPropertyValue))
                {
                    HttpStatusCode = jsonPropertyValue.Value<int>();
                }
                if (json.TryGetValue(OAuth2Constants.EXPIRES_ON, out jsonPropertyValue))
                {
                    ExpiresOn = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.EXT_EXPIRES_IN, out jsonPropertyValue))
                {
                    ExtExpiresIn = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.ID_TOKEN, out jsonPropertyValue))
                {
                    IdToken = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue("assertionId", out jsonPropertyValue))
                {
                    AssertionId = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.ERROR, out jsonPropertyValue))
                {
                    // The error is given the whole response object, not just the error value, and
                    // it is assigned to the field, so HttpStatusCode keeps whatever the JSON
                    // supplied.
                    _error = new AuthErrorResponse(json);
                }
            }
        }

    }

    /// <summary>
    /// Representes an OAuth2 (grant code type) server application authorization operation resntation
    /// OAuth2Server application implementation 
    /// </summary>
    public class AuthorizationCodeResponse : IAuthResponse
    {
        /// <summary>
        /// Backing field for Error, set both through the property and directly by PopulateFromJson.
        /// </summary>
        AuthErrorResponse _error;

        [JsonProperty(PropertyName = OAuth2Constants.CODE)]
        public string Code { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.STATE)]
        public string State { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.REDIRECT_URI)]
        public string RedirectUri { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.CALLBACK_URI_STRATEGY)]
        public string CallbackUriStrategy { get; set; }

        [JsonProperty(PropertyName = OAuth2Constants.ERROR)]
        public AuthErrorResponse Error
        {
            get
            {
                return _error;
            }
            set
            {
                _error = value;
            }
        }

        /// <summary>
        /// Indicates if the error is defined on the response. 
        /// Check this property befor analyse object content.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has error]; otherwise, <c>false</c>.
        /// </value>
        public bool HasError
        {
            get
            {
                if (_error != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns a Json Data representation of the the object
        /// </summary>
        /// <returns>A object containing a json representation
        /// to serialize/deserialize to transport/commmunicate
        /// objects with OAuth2 model.</returns>
        public JObject ToJson()
        {
            // Writes code, state and redirect URI only when they are non-empty, plus the error
            // fields; CallbackUriStrategy and a status code are not part of the output.
            JObject jsonResult = new JObject();
            if (!string.IsNullOrEmpty(Code))
            {
                jsonResult.Add(OAuth2Constants.CODE, Code);
            }
            if (!string.IsNullOrEmpty(State))
            {
                jsonResult.Add(OAuth2Constants.STATE, State);
            }
            if (!string.IsNullOrEmpty(RedirectUri))
            {
                jsonResult.Add(OAuth2Constants.REDIRECT_URI, RedirectUri);
            }

            if (HasError)
            {
                foreach (var value in _error.ToJson())
                {
                    jsonResult.Add(value.Key, value.Value);
                }
            }

            return jsonResult;
        }

        /// <summary>
        /// Populates the object itself from a json object.
        /// </summary>
        /// <param name="json">The json.</param>
        public void PopulateFromJson(JObject json)
        {
            if (json != null)
            {
                JToken jsonPropertyValue;
                if (json.TryGetValue(OAuth2Constants.CODE, out jsonPropertyValue))
                {
                    Code = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.STATE, out jsonPropertyValue))
                {
                    State = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.REDIRECT_URI, out jsonPropertyValue))
                {
                    RedirectUri = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.CALLBACK_URI_STRATEGY, out jsonPropertyValue))
                {
                    CallbackUriStrategy = jsonPropertyValue.Value<string>();
                }
                if (json.TryGetValue(OAuth2Constants.ERROR, out jsonPropertyValue))
                {
                    // As in AccessTokenResponse, the error is built from the whole response
                    // object.
                    _error = new AuthErrorResponse(json);
                }
            }
        }

    }
}
