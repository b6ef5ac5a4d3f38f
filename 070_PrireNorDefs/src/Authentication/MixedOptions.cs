namespace PrireNor.Defs.Authentication
{
    using Prirenor.MD.Services.Forms;
    /// <summary>
    /// Class that defines mixed authentication operations
    /// </summary>
    public class MixedOptions : IAuthenticationOptions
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
        /// Initializes a new instance of the <see cref="MixedOptions"/> class.
        /// </summary>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="authenticationSubType">Type of the authentication sub.</param>
        public MixedOptions(EAuthenticationType authenticationType, EAuthenticationSubType authenticationSubType)
        {
            // Type and subtype are fixed here. Domain and OtherAuthenticationType are free strings
            // with no validation and stay null until set.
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
        /// Gets or sets the domain.
        /// </summary>
        /// <value>
        /// The domain.
        /// </value>
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets the type of the other authentication.
        /// </summary>
        /// <value>
        /// The type of the other authentication.
        /// </value>
        public string OtherAuthenticationType { get; set; }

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
