namespace PrireNor.Defs.Authentication
{
    /// <summary>
    /// Class that defines the Credentials used to generate the authentication token
    /// </summary>
    public class CredentialsFromClientOAuth2
    {
        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>
        /// The domain.
        /// </value>
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the host ip.
        /// </summary>
        /// <value>
        /// The host ip.
        /// </value>
        public string HostIp { get; set; }

        /// <summary>
        /// Gets or sets the CombinedAuth internal state.
        /// </summary>
        /// <value>
        /// The internal state.
        /// </value>
        public string OAuth2InternalState { get; set; }

        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        /// <value>
        /// The access token.
        /// </value>
        public string AccessToken { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [keep authentication].
        /// </summary>
        /// <value>
        /// <c>true</c> if [keep authentication]; otherwise, <c>false</c>.
        /// </value>
        public bool KeepAuthentication { get; set; }

        /// <summary>
        /// Gets or sets the login option.
        /// </summary>
        /// <value>
        /// The login option.
        /// </value>
        public string LoginOption { get; set; }
    }
}
