/*
 * Names the grant types as static readonly strings rather than constants, so they can be compared
 * with Equals or == but not used as switch case labels or attribute arguments.
 */
namespace PrireNor.OAuth2.Model
{
    public class AuthorizationGrantType
    {
        public static readonly string AUTHORIZATION_CODE_GRANT = "authorization_code";
        public static readonly string CLIENT_CREDENTIALS_GRANT = "client_credentials";
        public static readonly string REFRESH_TOKEN_GRANT = "refresh_token";
        public static readonly string IMPLICIT_GRANT = "implicit_grant";
        public static readonly string ANY = "any";
        public static readonly string BEARER_TOKEN_GRANT = "bearer_token";
        
    }
}
