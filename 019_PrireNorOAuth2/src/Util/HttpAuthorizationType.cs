namespace PrireNor.OAuth2.Util.FeedbackLogger
{
    /// <summary>
    /// Schemes of the HTTP Authorization header that the OAuth2 server reads and writes.
    /// </summary>
    public static class HttpAuthorizationType
    {
        public const string Basic = "Basic";
        public const string Bearer = "Bearer";
    }
}
