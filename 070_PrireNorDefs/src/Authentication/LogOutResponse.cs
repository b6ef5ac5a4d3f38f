namespace PrireNor.Defs.Authentication
{
    /// <summary>
    /// Class that define the response for the logOut service
    /// </summary>
    public class LogOutResponse
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LogOutResponse"/> is logout.
        /// </summary>
        /// <value>
        ///   <c>true</c> if logout; otherwise, <c>false</c>.
        /// </value>
        public bool Logout { get; set; }

        /// <summary>
        /// Gets or sets the error URL.
        /// </summary>
        /// <value>
        /// The error URL.
        /// </value>
        public string ErrorUrl { get; set; }

        /// <summary>
        /// Gets or sets the redirect URL.
        /// </summary>
        /// <value>
        /// The redirect URL.
        /// </value>
        public string RedirectUrl { get; set; }

        /// <summary>
        /// Gets or sets the post response data.
        /// </summary>
        /// <value>
        /// The post response data.
        /// </value>
        public string PostResponseData { get; set; }
        
        /// <summary>
        /// Gets or sets the assertion id.
        /// </summary>
        /// <value>
        /// The assertion id.
        /// </value>
        public string AssertionId { get; set; }

        /// <summary>
        /// Gets or sets the invalidate user access token path
        /// </summary>
        public string InvalidateAccessToken { get; set; }

        /// <summary>
        /// Gets or sets binding for logout: Redirect or Post
        /// </summary>
        public string Binding { get; set; }

        /// <summary>
        /// Gets or sets the ID token hint, used only for OID Connect login
        /// </summary>
        public string IdTokenHint { get; set; }
    }
}
