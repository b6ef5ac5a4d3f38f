namespace PrireNor.Defs.Authentication
{
    using System;
    using Prirenor.MD.Services.Forms;
    using System.Security.Cryptography.X509Certificates;
    using Prirenor.Interfaces.Util;

    /// <summary>
    /// Class that defines the previous steps that bring to the Saml2 redirect process
    /// This class is specific for Saml2 authentication
    /// </summary>
    public class SamlFederateOptions : IAuthenticationOptions
    {
        /// <summary>
        /// Fields
        /// </summary>
        private EAuthenticationType _authenticationType;

        private EAuthenticationSubType _authenticationSubType;

        /// <summary>
        /// FileUtil
        /// </summary>
        private readonly IFileUtil _fileUtil;

        /// <summary>
        /// Caches for the certificates built from their base64 forms on first read, or assigned
        /// directly through the setters.
        /// </summary>
        private X509Certificate2 _signatureCertificate;

        private X509Certificate2 _encryptionCertificate;

        private X509Certificate2 _mainRootCA;

        private X509Certificate2 _subRootCA;

        /// <summary>
        /// fileUtil is only used to decode the base64 certificate strings. A null value fails once
        /// a certificate is first built, not here.
        /// </summary>
        public SamlFederateOptions(EAuthenticationType authenticationType, EAuthenticationSubType authenticationSubType, IFileUtil fileUtil)
        {
            this._authenticationType = authenticationType;
            this._authenticationSubType = authenticationSubType;
            this._fileUtil = fileUtil;
        }

        /// <summary>
        /// Gets the type of the authentication.
        /// </summary>
        /// <value>
        /// The type of the authentication.
        /// </value>
        public EAuthenticationType AuthenticationType
        {
            get
            {
                return this._authenticationType;
            }
        }

        /// <summary>
        /// The subtype is fixed at construction.
        /// </summary>
        public EAuthenticationSubType AuthenticationSubType
        {
            get
            {
                return this._authenticationSubType;
            }
        }

        /// <summary>
        /// Gets or sets the idp metadata file path.
        /// </summary>
        /// <value>
        /// The idp metadata file path.
        /// </value>
        public string IdentityProviderMetadataFilePath { get; set; }

        /// <summary>
        /// Gets or sets the selected signature algorithm.
        /// </summary>
        /// <value>
        /// The selected signature algorithm.
        /// </value>
        public FederateSignaturegAlgorithm SelectedSigningAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [force re authentication].
        /// </summary>
        /// <value>
        /// <c>true</c> if [force re authentication]; otherwise, <c>false</c>.
        /// </value>
        public bool ForceAuthn { get; set; }

        /// <summary>
        /// Gets or sets the name of the organization.
        /// </summary>
        /// <value>
        /// The name of the organization.
        /// </value>
        public string OrganizationName { get; set; }

        /// <summary>
        /// Gets or sets the organization URL.
        /// </summary>
        /// <value>
        /// The organization URL.
        /// </value>
        public string OrganizationUrl { get; set; }

        /// <summary>
        /// Gets or sets the technical email contact address.
        /// </summary>
        /// <value>
        /// The technical email contact address.
        /// </value>
        public string TechnicalEmailContactAddress { get; set; }

        /// <summary>
        /// Gets or sets the signature certificate (public key) as base 64 string.
        /// </summary>
        /// <value>
        /// The signature certificate as base 64.
        /// </value>
        public string SignatureCertificateInBase64 { get; set; }

        /// <summary>
        /// Gets or sets the encryption certificate (public key) as base 64 string.
        /// </summary>
        /// <value>
        /// The encryption certificate as base 64.
        /// </value>
        public string EncryptionCertificateInBase64 { get; set; }

        /// <summary>
        /// Gets or sets the signature certificate password.
        /// </summary>
        /// <value>
        /// The signature certificate password.
        /// </value>
        public string SignatureCertificatePassword { get; set; }

        /// <summary>
        /// Gets or sets the encryption certificate password.
        /// </summary>
        /// <value>
        /// The encryption certificate password.
        /// </value>
        public string EncryptionCertificatePassword { get; set; }

        /// <summary>
        /// Gets or sets the service provider URL.
        /// </summary>
        /// <value>
        /// The service provider URL.
        /// </value>
        public string ServiceProviderURL { get; set; }

        /// <summary>
        /// Gets or sets the binding SSO.
        /// </summary>
        /// <value>
        /// The binding SSO.
        /// </value>
        public int BindingSSO { get; set; }

        /// <summary>
        /// Gets or sets the binding SLO.
        /// </summary>
        /// <value>
        /// The binding SLO.
        /// </value>
        public int BindingSLO { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [encrypt messages].
        /// </summary>
        /// <value>
        /// <c>true</c> if [encrypt messages]; otherwise, <c>false</c>.
        /// </value>
        public bool EncryptMessages { get; set; }

        /// <summary>
        /// Represents the number of minutes for the session before expiration 
        /// </summary>
        public int SessionTimeoutInMinutes { get; set; }

        /// <summary>
        /// Indicates whether the ui must log authentication events.
        /// </summary>
        public bool LogAuthenticationEvents { get; set; }

        /// <summary>
        /// Gets or sets the name of the signature certificate.
        /// </summary>
        /// <value>
        /// The name of the signature certificate.
        /// </value>
        public string SignatureCertificateName { get; set; }

        /// <summary>
        /// Gets or sets the name of the encryption certificate.
        /// </summary>
        /// <value>
        /// The name of the encryption certificate.
        /// </value>
        public string EncryptionCertificateName { get; set; }

        /// <summary>
        /// Gets the type of the cookie.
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
        /// Gets or sets a value indicating whether [redirect to logoff page after logoff process].
        /// </summary>
        /// <value>
        /// <c>true</c> if [redirect to logoff page after logoff process]; otherwise, <c>false</c>.
        /// </value>
        public bool RedirectToLogoffPageAfterLogoffProcess { get; set; }

        /// <summary>
        /// Gets the encryption public certificate.
        /// </summary>
        /// <value>
        /// The encryption public certificate.
        /// </value>
        public X509Certificate2 SignatureCertificate
        {
            get
            {
                try
                {
                    // A certificate is built only when nothing is cached and both the base64 text
                    // and the password are non-empty; otherwise the getter returns null or the
                    // cached value. Changing the base64 or password after the first successful
                    // read does not rebuild it, unless the setter clears the cache with null.
                    if(this._signatureCertificate == null && !string.IsNullOrEmpty(this.SignatureCertificateInBase64) && !string.IsNullOrEmpty(this.SignatureCertificatePassword))
                    {
                        var certificateBytes = this._fileUtil.FromBase64String(this.SignatureCertificateInBase64);
                        // MachineKeySet puts the private key in the machine key store rather than
                        // the user profile, PersistKeySet keeps it there after the object is
                        // released, and Exportable allows the key to be exported.
                        this._signatureCertificate = new X509Certificate2(certificateBytes, this.SignatureCertificatePassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                    }
                }
                catch(Exception ex)
                {
                    // Only the inner message is kept. The original exception type, stack trace and
                    // inner exception are dropped, and callers receive a plain Exception.
                    throw new Exception("SAML2 Signature Certificate Error: " + ex.Message);
                }

                return this._signatureCertificate;
            }

            set
            {
                // Assigning replaces the cache directly and bypasses the base64 and password
                // fields. Assigning null makes the next read rebuild from base64.
                this._signatureCertificate = value;
            }
        }

        /// <summary>
        /// Gets the encryption private certificate.
        /// </summary>
        /// <value>
        /// The encryption private certificate.
        /// </value>
        public X509Certificate2 EncryptionCertificate
        {
            get
            {
                try
                {
                    // Same rule as the signature certificate: built once, and only when the base64
                    // text and password are both non-empty.
                    if(this._encryptionCertificate == null && !string.IsNullOrEmpty(this.EncryptionCertificateInBase64) && !string.IsNullOrEmpty(this.EncryptionCertificatePassword))
                    {
                        var certificateBytes = this._fileUtil.FromBase64String(this.EncryptionCertificateInBase64);
                        // The same key storage flags as the signature certificate, so the key goes
                        // to the machine store, persists, and is exportable.
                        this._encryptionCertificate = new X509Certificate2(certificateBytes, this.EncryptionCertificatePassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                    }
                }
                catch(Exception ex)
                {
                    // Only the message is kept here too; the inner exception and stack trace are
                    // lost.
                    throw new Exception("SAML2 Encryption Certificate Error: " + ex.Message);
                }

                return this._encryptionCertificate;
            }

            set
            {
                // Setting null clears the cache so the next read decodes the base64 again.
                this._encryptionCertificate = value;
            }
        }
    }
}
