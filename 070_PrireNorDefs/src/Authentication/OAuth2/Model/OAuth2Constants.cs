/*
 * Collects string constants used by the OAuth2 code: the client-state keys (nonce, state,
 * errorPage), marker prefixes and fixed client and server names.
 */
namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    public class OAuth2Constants
    {
        private static readonly string SSO_AUTHENTICATION_APPLICATION_NAME_CONST = "bz:oauth:2.0:client:external.sso.login.";
        /// <summary>
        /// Appends the domain directly to the fixed prefix: domain "corp" gives
        /// "bz:oauth:2.0:client:external.sso.login.corp", and a null domain gives the bare prefix.
        /// </summary>
        public static string SSO_AUTHENTICATION_APPLICATION_NAME(string domain){ return SSO_AUTHENTICATION_APPLICATION_NAME_CONST + domain; }

        public static readonly string SERVER_MOBILE_TITLE_BAR_BROWSER = "bz:oauth:2.0:server:mobiletitlebarbrowser";

        public static readonly string NONCE = "nonce";
        public static readonly string STATE = "state";
        public static readonly string PREFIX_STATE_SERVER = "__OAuIntSta__";
        public static readonly string ERROR_PAGE = "errorPage";

        public static readonly string PREFIX_DOMAIN_BEGIN = "__domain__";
        public static readonly string PREFIX_DOMAIN_END = "__ed__";

    }
}
