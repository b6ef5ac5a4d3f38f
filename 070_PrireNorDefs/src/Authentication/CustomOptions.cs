namespace PrireNor.Defs.Authentication
{
    using Prirenor.MD.Services.Forms;

    /// <summary>
    /// Class that defines custom component authentication operations
    /// </summary>
    public class CustomOptions : IAuthenticationOptions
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
        /// Initializes a new instance of the <see cref="CustomOptions"/> class.
        /// </summary>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="authenticationSubType">Type of the authentication sub.</param>
        public CustomOptions(EAuthenticationType authenticationType, EAuthenticationSubType authenticationSubType)
        {
            // Type and subtype are fixed at construction. Component and Class are plain settable
            // properties with no check that either is present. Component is a raw byte array kept
            // by reference, so changes to the caller's array show through here.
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
            // Read-only; a different type needs a new instance.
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
        /// Gets or sets the component.
        /// </summary>
        /// <value>
        /// The component.
        /// </value>
        public byte[] Component { get; set; }

        /// <summary>
        /// Gets or sets the class.
        /// </summary>
        /// <value>
        /// The class.
        /// </value>
        public string Class { get; set; }

        /// <summary>
        /// Gets or sets the session timeout in minutes.
        /// </summary>
        /// <value>
        /// The session timeout in minutes.
        /// </value>
        public int SessionTimeoutInMinutes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [log authentication events].
        /// </summary>
        /// <value>
        /// <c>true</c> if [log authentication events]; otherwise, <c>false</c>.
        /// </value>
        public bool LogAuthenticationEvents { get; set; }

        /// <summary>
        /// Gets or sets the type of the cookie.
        /// </summary>
        /// <value>
        /// The type of the cookie.
        /// </value>
        public CookieType CookieType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show detailed authentication error messages].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show detailed authentication error messages]; otherwise, <c>false</c>.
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
