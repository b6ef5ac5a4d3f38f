using System.ComponentModel.DataAnnotations;

namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    /***
     * 4.1.3.  Access Token Request
     * 
     * */
    public class AccessTokenParameters
    {

        /// <summary>
        /// REQUIRED. Value MUST be set to "authorization_code".
        /// Example: grant_type=authorization_code
        /// </summary>
        [StringLength(250)]
        public string Grant_Type { get; set; }

        /// <summary>
        /// REQUIRED, if the client is not authenticating with the
        /// authorization server as described in Section 3.2.1.
        /// The client identifier as described in Section 2.2.
        /// 
        /// </summary>
        [StringLength(350)]
        public string Client_Id { get; set; }

        /// <summary>
        /// REQUIRED, if the client is not authenticating with the
        /// authorization server as described in Section 3.2.1.
        /// The client secret.
        /// </summary>
        [StringLength(350)]
        public string Client_Secret { get; set; }

        /// <summary>
        /// REQUIRED, if the client is not authenticating with the
        /// authorization server as described in Section 3.2.1.
        /// The client refresh token.
        /// can contain any character.
        /// </summary>
        [StringLength(350)]
        public string Refresh_Token { get; set; }

        /// <summary>
        /// REQUIRED.  The authorization code received from the authorization server.
        /// Example: code=SplxlOBeZQQYbYS6WxSbIA
        /// </summary>
        [StringLength(350)]
        public string Code { get; set; }
        
        /// <summary>
        /// REQUIRED, if the "redirect_uri" parameter was included in the authorization request 
        /// as described in Section 4.1.1, and their values MUST be identical.
        /// </summary>
        [StringLength(4250)]
        public string Redirect_Uri { get; set; }

        /// <summary>
        /// The client identifier of the mobile application.
        /// </summary>
        [StringLength(100)]
        public string Client_Id_Mobile { get; set; }

    }
}
