namespace PrireNor.Defs.Authentication
{
    using System.Collections.Generic;

    /// <summary>
    /// Class that defines authentication methods
    /// </summary>
    public class AuthenticationMethod
    {
        #region Propierties

        /// <summary>
        /// Gets the type of the authentication.
        /// </summary>
        /// <value>
        /// The type of the authentication.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the sub type of the authentication.
        /// </summary>
        /// <value>
        /// The sub type of the authentication.
        /// </value>
        public string SubType { get; private set; }

        /// <summary>
        /// Gets the options.
        /// </summary>
        /// <value>
        /// The options.
        /// </value>
        public IAuthenticationOptions Options { get; private set; }

        /// <summary>
        /// Gets the oAuth2 options.
        /// </summary>
        /// <value>
        /// The oAuth2 options.
        /// </value>
        public IOAuth2Options OAuth2Options { get; set; }

        /// <summary>
        /// The constructor never assigns this list, so it stays null until a caller sets it.
        /// Readers must check for null before enumerating.
        /// </summary>
        public List<string> ImportMethods { get; set; }
        #endregion Propierties

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationMethod"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="subType">Type of the sub.</param>
        /// <param name="options">The options.</param>
        /// <param name="oauth2Options">The oauth2 configuration.</param>
        public AuthenticationMethod(string name, string subType, IAuthenticationOptions options, IOAuth2Options oauth2Options)
        {
            // None of the arguments are checked, so Options and OAuth2Options may be null. Name
            // and SubType can only be set here, because their setters are private.
            this.Options = options;
            this.SubType = subType;
            this.Name = name;
            this.OAuth2Options = oauth2Options;
        }
    }
}
