/*
 * Holds the record of one issued token, linking an application and user to the access, refresh and
 * ID tokens, the authorization code and their expiry times. Values the client sent, such as state,
 * nonce and error page, live in ClientStates under OAuth2Constants keys, and the State, Nonce and
 * ErrorPage properties read them back. ToJson serialises the whole object, including the nested
 * OriginalAccessTokenResponse, through Json.NET into a JObject.
 */
using Prirenor.Metadata.Authentication.OAuth2;
using PrireNor.OAuth2.Responses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace PrireNor.OAuth2.Model
{
    public class OAuth2ServerToken
    {
        public Guid? Id { get; set; }
        /// <summary>
        /// IdApplication is a non-nullable Guid, so an unset value is Guid.Empty, while Id stays
        /// null until given.
        /// </summary>
        public Guid IdApplication { get; set; }
        public List<string> Scope { get; set; }
        public string UserName { get; set; }
        public string UserDomain { get; set; }
        public string AccessToken { get; set; }
        public string AuthorizationCode { get; set; }
        public string RefreshToken { get; set; }
        public string TokenType { get; set; }
        /// <summary>
        /// Keys are matched with the comparer the dictionary was created with; a key present with a
        /// null value makes the matching property return null, not empty.
        /// </summary>
        public Dictionary<string, string> ClientStates { get; set; }
        /// <summary>
        /// Empty if the dictionary is missing or lacks the state key.
        /// </summary>
        public string State {
            get {
                var _state = string.Empty;
                if (ClientStates != null && ClientStates.ContainsKey(OAuth2Constants.STATE)) {
                    _state = ClientStates[OAuth2Constants.STATE];
                }
                return _state;
            }
        }
        /// <summary>
        /// Empty if the dictionary is missing or lacks the nonce key.
        /// </summary>
        public string Nonce {
            get
            {
                var _nonce = string.Empty;
                if (ClientStates != null && ClientStates.ContainsKey(OAuth2Constants.NONCE))
                {
                    _nonce = ClientStates[OAuth2Constants.NONCE];
                }
                return _nonce;
            }
        }
        /// <summary>
        /// Empty if the dictionary is missing or lacks the error page key.
        /// </summary>
        public string ErrorPage {
            get
            {
                var _errorPage = string.Empty;
                if (ClientStates != null && ClientStates.ContainsKey(OAuth2Constants.ERROR_PAGE))
                {
                    _errorPage = ClientStates[OAuth2Constants.ERROR_PAGE];
                }
                return _errorPage;
            }
        }
        public string InternalState { get; set; }
        /// <summary>
        /// These DateTime values default to DateTime.MinValue when unset; nothing here converts
        /// them to UTC or sets their Kind.
        /// </summary>
        public DateTime AccessTokenExpirationTimeUTC { get; set; }
        public DateTime AuthCodeExpirationTimeUTC { get; set; }
        public string AssertionId { get; set; }
        public string SynchronizationToken { get; set; }
        public DateTime CreationTimeUTC { get; set; }
        public DateTime SyncTokenExpirationTimeUTC { get; set; }
        public string AccessTokenOriginal { get; set; }
        public string RefreshTokenOriginal { get; set; }
        public string IdToken { get; set; }
        public string Content { get; set; }
        public AccessTokenResponse OriginalAccessTokenResponse { get; set; }
        /// <summary>
        /// The read-only State, Nonce and ErrorPage are serialised too.
        /// </summary>
        public JObject ToJson()
        {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }
    }
}
