using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    /// <summary>
    /// Stored authorization code, linked to its access token through AssertionId.
    /// </summary>
    public class OAuthAuthorizationCode
    {
        #region Attributes

        /// <summary>
        /// Internal Id.
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// AssertionId, Understand this identifier as a link to the AccessToken
        /// e.g:
        /// {
        ///     AssertionId = "<GuuId>"
        /// }
        /// </summary>
        public string AssertionId { get; set; }

        /// <summary>
        /// Authorization code
        /// </summary>
        public string AuthorizationCode { get; set; }

        /// <summary>
        /// This parameter applies and is checked only for Prirenor IMC
        /// </summary>
        public string ResponseType { get; set; }

        /// <summary>
        /// Client Id
        /// e.g:
        /// {
        ///     ClientId = "<ClientId>",
        /// }
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Redirect uri
        /// e.g:
        /// {
        ///     RedirectUri = "http://client.example/callback/",
        /// }
        /// </summary>
        public string RedirectUri { get; set; }

        /// <summary>
        /// Scope
        /// e.g:
        /// {
        ///     Scope = "openid api usersync"
        /// }
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// In Authorization code, this parameter only is included.
        /// e.g:
        /// {
        ///     InternalState = "<State>"
        /// }
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Auth code expiration time, only applies to Auth code flow.
        /// In other flows, when the Auth code not found, the attribute value 
        /// is 0001/01/01 00:00:00.
        /// </summary>
        public DateTime ExpirationTime { get; set; }

        /// <summary>
        /// UTC Time.
        /// </summary>
        public DateTime CreationTime { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The output contains the authorization code itself.
        /// </summary>
        public JObject ToJson()
        {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }

        #endregion
    }
}
