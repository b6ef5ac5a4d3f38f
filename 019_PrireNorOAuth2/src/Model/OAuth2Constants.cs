/*
 * Holds the fixed strings the OAuth2 code shares: client-name prefixes, the form-field names of a
 * token request, and marker strings for state and domain values, all as static members.
 */
namespace PrireNor.OAuth2.Model
{
    public class OAuth2Constants
    {
        //Application Name
        private static readonly string SSO_AUTHENTICATION_APPLICATION_NAME_CONST = "bz:oauth:2.0:client:external.sso.login.";

        /// <summary>
        /// Appends the domain to the fixed prefix, so "acme" gives the prefix followed by acme; a
        /// null domain, the default, leaves the prefix alone because string concatenation treats
        /// null as empty.
        /// </summary>
        public static string SSO_AUTHENTICATION_APPLICATION_NAME(string domain = null)
        {
            return SSO_AUTHENTICATION_APPLICATION_NAME_CONST + domain;
        }

        public static readonly string SERVER_MOBILE_TITLE_BAR_BROWSER = "bz:oauth:2.0:server:mobiletitlebarbrowser";

        public static readonly string NONCE = "nonce";

        // Form fields of a token request (RFC 6749, section 4.1.3).
        public static readonly string GRANT_TYPE = "grant_type";
        public static readonly string CODE = "code";
        public static readonly string REDIRECT_URI = "redirect_uri";
        public static readonly string CLIENT_ID = "client_id";
        public static readonly string CLIENT_SECRET = "client_secret";

        public static readonly string STATE = "state";
        public static readonly string PREFIX_STATE_SERVER = "__OAuIntSta__";

        public static readonly string ERROR_PAGE = "errorPage";

        public static readonly string PREFIX_DOMAIN_BEGIN = "__domain__";
        public static readonly string PREFIX_DOMAIN_END = "__ed__";
    }
}
