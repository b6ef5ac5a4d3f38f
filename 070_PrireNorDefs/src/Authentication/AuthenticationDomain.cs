namespace PrireNor.Defs.Authentication
{
    /// <summary>
    /// Domain names the authentication service falls back to.
    /// </summary>
    public static class AuthenticationDomain
    {
        /// <summary>
        /// The domain of local accounts, used when no domain is configured ("domain", as the
        /// authentication service's DefaultDomain and the login pages use).
        /// </summary>
        public const string LocalAccount = "domain";
    }
}
