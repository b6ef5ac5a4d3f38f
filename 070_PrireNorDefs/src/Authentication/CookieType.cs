namespace PrireNor.Defs.Authentication {
    /// <summary>
    /// Type of the authentication cookie
    /// </summary>
    public enum CookieType {
        /// <summary>
        /// Persistent cookies survive a browser restart.
        /// </summary>
        Persistent = 1,
        /// <summary>
        /// Session cookies end when the browser closes.
        /// </summary>
        Session = 2
    }
}
