using System.ComponentModel.DataAnnotations;

namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    /// <summary>
    /// Query parameters of the authorize request. Length limits come from the StringLength
    /// attributes and apply only where data-annotation validation is run.
    /// </summary>
    public class AuthorizeParameters
    {
        /// <summary>
        /// REQUIRED.  Value MUST be set to "code".
        /// Example: response_type=code
        /// </summary>
        [StringLength(400)]
        public string Response_Type { get; set; }

        /// <summary>
        /// OPTIONAL.  As described in Section 3.1.2.
        ///  If the client omits this parameter, client's
        ///  registered redirect_uri will be used
        /// Example: redirect_uri=http://foo.com
        /// </summary>
        [StringLength(4250)]
        public string Redirect_Uri { get; set; }

        /// <summary>
        /// REQUIRED.  As described in Section 2.2.
        /// Example: client_id=s6BhdRkqt3
        /// </summary>
        [StringLength(350)]
        public string Client_Id { get; set; }

        /// <summary>
        /// OPTIONAL.  The scope of the access request as described by
        /// Section 3.3.  Example: scope=openid,api
        /// </summary>
        [StringLength(400)]
        public string Scope { get; set; }

        /// <summary>
        /// RECOMMENDED.  An opaque value used by the client to maintain
        ///  state between the request and callback. If this parameter is
        ///  not included, the server generates a new one.
        /// </summary>
        [StringLength(300)]
        public string State { get; set; }

        /// <summary>
        /// Nonce sent by the client.
        /// </summary>
        [StringLength(500)]
        public string Nonce { get; set; }

        /// <summary>
        /// SSO Cookie, is mandatory for setter the user in the requesst SSO.
        /// </summary>
        public bool SSO { get; set; }

        /// <summary>
        /// Username -> For adding claims to the authorization code
        /// </summary>
        [StringLength(200)]
        public string B_Username { get; set; }

        /// <summary>
        /// Origin -> name of the client
        /// </summary>
        [StringLength(200)]
        public string B_Origin { get; set; }

        /// <summary>
        /// Strategy for obtain the redirect Uri
        /// </summary>
        [StringLength(4250)]
        public string Redirect_Uri_Strategy { get; set; }

        /// <summary>
        /// Error page redirect url
        /// </summary>
        [StringLength(1000)]
        public string ErrorPage { get; set; }
    }
}
