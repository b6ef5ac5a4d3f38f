namespace PrireNor.Defs.Authentication
{
    using Prirenor.MD.Services.Forms;
    using System.Collections.Generic;
    using System.IdentityModel.Selectors;
    using System.ServiceModel.Security;

    /// <summary>
    /// Class that defines WSFederation authentication data
    /// </summary>
    public class WSFederateOptions:IAuthenticationOptions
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
        /// Initializes a new instance of the <see cref="WSFederateOptions" /> class.
        /// </summary>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="authenticationSubType">Type of the authentication sub.</param>
        public WSFederateOptions(EAuthenticationType authenticationType, EAuthenticationSubType authenticationSubType)
        {
            // Type and subtype are fixed here. The remaining WS-Federation settings are plain
            // auto-properties with no validation, and ClaimsList and CertificateValidator stay
            // null until assigned.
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
        /// Gets or sets the prirenor web application URL.
        /// </summary>
        /// <value>
        /// The prirenor web application URL.
        /// </value>
        public string LorbeRiaAppURL { get; set; }
       
        /// <summary>
        /// Gets or sets a value indicating whether [passive redirect enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [passive redirect enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool PassiveRedirectEnabled { get; set; }

        /// <summary>
        /// Gets or sets the issuer.
        /// </summary>
        /// <value>
        /// The issuer.
        /// </value>
        public string Issuer { get; set; }

        /// <summary>
        /// Gets or sets the realm.
        /// </summary>
        /// <value>
        /// The realm.
        /// </value>
        public string Realm { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [require HTTPS] in WSFederation configuration
        /// </summary>
        /// <value>
        ///   <c>true</c> if [WSF requires https]; otherwise, <c>false</c>.
        /// </value>
        public bool WSFederationrequireHttps { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [cookie handler require SSL].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [cookie handler require SSL]; otherwise, <c>false</c>.
        /// </value>
        public bool CookieHandlerrequireSsl { get; set; }

        /// <summary>
        /// Gets or sets the trusted issuers thumbprint.
        /// </summary>
        /// <value>
        /// The trusted issuers thumbprint.
        /// </value>
        public string TrustedIssuersThumbprint { get; set; }

        /// <summary>
        /// Gets or sets the name of the trusted issuers.
        /// </summary>
        /// <value>
        /// The name of the trusted issuers.
        /// </value>
        public string TrustedIssuersName { get; set; }

        /// <summary>
        /// Gets or sets the federation metadata location.
        /// </summary>
        /// <value>
        /// The federation metadata location.
        /// </value>
        public string FederationMetadataLocation { get; set; }

        /// <summary>
        /// Gets or sets the certificate validation.
        /// </summary>
        /// <value>
        /// The certificate validation.
        /// </value>
        public int CertificateValidation { get; set; }

        /// <summary>
        /// Gets or sets the claims.
        /// </summary>
        /// <value>
        /// The claims.
        /// </value>
        public List<ClaimModel> ClaimsList { get; set; }

        /// <summary>
        /// Gets or sets the type of the certificate validation mode.
        /// </summary>
        /// <value>
        /// The type of the certificate validation mode.
        /// </value>
        public X509CertificateValidationMode CertificateValidationMode { get; set; }

        /// <summary>
        /// Gets or sets the certificate validator.
        /// </summary>
        /// <value>
        /// The certificate validator.
        /// </value>
        public X509CertificateValidator CertificateValidator { get; set; }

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
        /// Gets or sets a value indicating whether [showdetailed authetication exceptions].
        /// </summary>
        /// <value>
        /// <c>true</c> if [showdetailed authetication exceptions]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowDetailedAuthenticationErrorMessages { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [redirect to logoff page after logoff process].
        /// </summary>
        /// <value>
        /// <c>true</c> if [redirect to logoff page after logoff process]; otherwise, <c>false</c>.
        /// </value>
        public bool RedirectToLogoffPageAfterLogoffProcess { get; set; }
    }
}
