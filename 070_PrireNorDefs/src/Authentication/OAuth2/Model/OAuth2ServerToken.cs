/*
 * Holds the server-side record of one issued token: the application, user, scopes, access, refresh
 * and authorization-code values, expiry times and the state supplied by the client. State, Nonce
 * and ErrorPage are read-only views into ClientStates, keyed by the OAuth2Constants names. ToJson
 * serializes the whole record into a JObject, including the embedded original access-token
 * response.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireNor.Defs.Authentication.OAuth2.Responses;

namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    public class OAuth2ServerToken
    {

        #region Attributes

        public Guid? Id { get; set; }

        public Guid IdApplication { get; set; }

        public List<string> Scope { get; set; }

        public string UserName { get; set; }

        public string UserDomain { get; set; }

        public string AccessToken { get; set; }

        public string AuthorizationCode { get; set; }

        public string RefreshToken { get; set; }

        public string TokenType { get; set; }

        /// <summary>
        /// Holds values the client sent with its request, under the keys "state", "nonce" and
        /// "errorPage". The dictionary's own comparer decides whether key lookups are
        /// case-sensitive.
        /// </summary>
        public Dictionary<string, string> ClientStates { get; set; }

        /// <summary>
        /// Empty if ClientStates is missing or lacks the "state" key.
        /// </summary>
        public string State
        {
            // Checking ContainsKey before indexing keeps the indexer from throwing
            // KeyNotFoundException. If the key is present with a null value, the getter returns
            // null rather than an empty string.
            get
            {
                string result = string.Empty;
                if(ClientStates != null && ClientStates.ContainsKey(OAuth2Constants.STATE))
                {
                    result = ClientStates[OAuth2Constants.STATE];
                }
                return result;
            }
        }

        /// <summary>
        /// Empty if ClientStates is missing or lacks the "nonce" key.
        /// </summary>
        public string Nonce
        {
            get
            {
                string result = string.Empty;
                if (ClientStates != null && ClientStates.ContainsKey(OAuth2Constants.NONCE))
                {
                    result = ClientStates[OAuth2Constants.NONCE];
                }
                return result;
            }
        }

        /// <summary>
        /// Empty if ClientStates is missing or lacks the "errorPage" key.
        /// </summary>
        public string ErrorPage
        {
            get
            {
                string result = string.Empty;
                if (ClientStates != null && ClientStates.ContainsKey(OAuth2Constants.ERROR_PAGE))
                {
                    result = ClientStates[OAuth2Constants.ERROR_PAGE];
                }
                return result;
            }
        }

        public string InternalState { get; set; }

        public DateTime AccessTokenExpirationTimeUTC { get; set; }

        public DateTime AuthCodeExpirationTimeUTC { get; set; }

        public string AssertionId { get; set; }

        public string SynchronizationToken { get; set; }

        public DateTime CreationTimeUTC { get; set; }

        public DateTime SyncTokenExpirationTimeUTC { get; set; }

        public string AccessTokenOriginal { get; set; }

        public string RefreshTokenOriginal { get; set; }

        public AccessTokenResponse OriginalAccessTokenResponse { get; set; }

        public string IdToken { get; set; }

        public string Content { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Default Json.NET serialization also writes the getter-only State, Nonce and ErrorPage
        /// values next to ClientStates, so each value appears twice in the output.
        /// </summary>
        public JObject ToJson()
        {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }

        #endregion

    }
}
