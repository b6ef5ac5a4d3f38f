namespace PrireNor.OAuth2.Util.Errors
{
    /// <summary>
    /// Names of the OAuth2 response fields, as the responses write and read them in JSON
    /// (the same names as PrireNor.Defs' AccessTokenResponse and AuthorizationCodeResponse use).
    /// </summary>
    public static class OAuth2Constants
    {
        public const string ACCESS_TOKEN = "access_token";
        public const string TOKEN_TYPE = "token_type";
        public const string EXPIRES_IN = "expires_in";
        public const string REFRESH_TOKEN = "refresh_token";
        public const string SCOPE = "scope";
        public const string EXPIRES_ON = "expires_on";
        public const string EXT_EXPIRES_IN = "ext_expires_in";
        public const string ID_TOKEN = "id_token";
        public const string HTTP_STATUS_CODE = "http_status_code";
        public const string ASSERTION_ID = "assertionId";
        public const string ERROR = "error";
        public const string ACCESS_TOKEN_ORIGINAL = "access_token_original";
        public const string REFRESH_TOKEN_ORIGINAL = "refresh_token_original";
        public const string CODE = "code";
        public const string STATE = "state";
        public const string REDIRECT_URI = "redirect_uri";
        public const string CALLBACK_URI_STRATEGY = "callback_uri_strategy";
    }
}
