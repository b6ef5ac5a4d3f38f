namespace PrireNor.Defs.Authentication
{
    using Prirenor.MD.Services.Forms;

    /// <summary>
    /// Settings for directory-based sign-in. Only type and subtype are fixed at construction; Path
    /// and the other settings start null, 0 or false and are not validated here.
    /// </summary>
    public class LdapOptions:IAuthenticationOptions
    {
        /// <summary>
        /// The authentication type
        /// </summary>
        private EAuthenticationType _authenticationType;

        /// <summary>
        /// The authentication sub type
        /// </summary>
        private EAuthenticationSubType _authenticationSubType;

        /// <summary>
        /// Initializes a new instance of the <see cref="LdapOptions"/> class.
        /// </summary>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="authenticationSubType">Type of the authentication sub.</param>
        public LdapOptions(EAuthenticationType authenticationType, EAuthenticationSubType authenticationSubType)
        {
            // The values are stored as given, with no check that the type matches directory
            // authentication.
            this._authenticationType = authenticationType;
            this._authenticationSubType = authenticationSubType;
        }

        /// <summary>
        /// Gets the type of the authentication.
        /// </summary>
        /// <value>
        /// The type of the authentication.
        /// </value>
        public EAuthenticationType AuthenticationType
        {
            // Read-only after construction.
            get
            {
                return this._authenticationType;
            }
        }

        /// <summary>
        /// Gets the type of the authentication sub.
        /// </summary>
        /// <value>
        /// The type of the authentication sub.
        /// </value>
        public EAuthenticationSubType AuthenticationSubType
        {
            // The subtype can only come from the constructor.
            get
            {
                return this._authenticationSubType;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use integration options].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use integration options]; otherwise, <c>false</c>.
        /// </value>
        public bool UseIntegrationOptions { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        public string Path { get; set; }
      
        /// <summary>
        /// Represents the number of minutes for the session before expiration 
        /// </summary>
        public int SessionTimeoutInMinutes { get; set; }

        /// <summary>
        /// Indicates whether the ui must log authentication events.
        /// </summary>
        public bool LogAuthenticationEvents { get; set; }

        /// <summary>
        /// Gets the type of the cookie.
        /// </summary>
        /// <value>
        /// The type of the cookie.
        /// </value>
        public CookieType CookieType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [showdetailed authetication exceptions].
        /// </summary>
        /// <value>
        /// <c>true</c> if [showdetailed authetication exceptions]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowDetailedAuthenticationErrorMessages { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [forms authentication enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [forms authentication enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool FormsAuthenticationEnabled { get; set; }

        /// <summary>
        /// Gets or sets the name of the forms authentication cookie.
        /// </summary>
        /// <value>
        /// The name of the forms authentication cookie.
        /// </value>
        public string FormsAuthenticationCookieName { get; set; }

        /// <summary>
        /// Gets or sets the forms authentication cookie domain.
        /// </summary>
        /// <value>
        /// The forms authentication cookie domain.
        /// </value>
        public string FormsAuthenticationCookieDomain { get; set; }

        /// <summary>
        /// Gets or sets the forms authentication redirect login page.
        /// </summary>
        /// <value>
        /// The forms authentication redirect login page.
        /// </value>
        public string FormsAuthenticationRedirectLoginPage { get; set; }
    }
}
