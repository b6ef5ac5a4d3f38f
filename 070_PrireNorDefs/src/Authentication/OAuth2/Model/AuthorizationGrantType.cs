namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    /// <summary>
    /// Grant type names as string constants; callers compare incoming grant_type values against
    /// these, so the spelling must not change.
    /// </summary>
    public class AuthorizationGrantType
    {
        /// <summary>
        /// Authorization code grant is a redirection-based flow used by server-side applications, 
        /// where developers can request an access token and asks the user for authorization. 
        /// </summary>
        public static readonly string AUTHORIZATION_CODE_GRANT = "authorization_code";

        /// <summary>
        /// Client credentials grant type contains only a step which is to request an access token.
        /// </summary>
        public static readonly string CLIENT_CREDENTIALS_GRANT = "client_credentials";

        /// <summary>
        /// Refresh token grant is used to request an access token.
        /// </summary>
        public static readonly string REFRESH_TOKEN_GRANT = "refresh_token";

        /// <summary>
        /// Client Side This grant is used by apps that will be installed on a device
        /// and can be used by clients who are unable to securely hold secrets
        /// </summary>
        public static readonly string IMPLICIT_GRANT = "implicit_grant";


        /// <summary>
        /// ANY
        /// </summary>
        public static readonly string ANY = "any";

        /// <summary>
        /// Bearer token grant is used to request an access token.
        /// </summary>
        public static readonly string BEARER_TOKEN_GRANT = "bearer_token";

    }
}
