namespace PrireNor.Defs.Authentication
{
    using Prirenor.MD.Services.Forms;

    /// <summary>
    /// Class that defines Http authentication operationss
    /// </summary>
    public class PrirenorOptions : IAuthenticationOptions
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
        /// Initializes a new instance of the <see cref="PrirenorOptions"/> class.
        /// </summary>
        /// <param name="authenticationType">Type of the authentication.</param>
        /// <param name="authenticationSubtype">The authentication subtype.</param>
        public PrirenorOptions(EAuthenticationType authenticationType, EAuthenticationSubType authenticationSubType)
        {
            // Type and subtype are fixed here and exposed read-only. All other settings are plain
            // auto-properties that start at 0, false or null. Nothing in this class checks ranges
            // or relations between them, e.g. that PasswordMinLength is not above
            // PasswordMaxLength, or that counts and durations are non-negative; whatever consumes
            // these options has to handle such values.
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
            // Read-only after construction. Switching an instance to another authentication type
            // means building a new options object.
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
            // The subtype can only be set through the constructor, so it always matches the value
            // the instance was created with.
            get
            {
                return this._authenticationSubType;
            }
        }

        /// <summary>
        /// Gets or sets the pending request service.
        /// </summary>
        /// <value>
        /// The pending request service.
        /// </value>
        public int PendingRequestService { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [send mail on user request].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [send mail on user request]; otherwise, <c>false</c>.
        /// </value>
        public bool SendMailOnUserRequest { get; set; }

        /// <summary>
        /// Gets or sets the user admin mail.
        /// </summary>
        /// <value>
        /// The user admin mail.
        /// </value>
        public string UserAdminMail { get; set; }

        /// <summary>
        /// Gets or sets the unlock request notificationsubject.
        /// </summary>
        /// <value>
        /// The unlock request notificationsubject.
        /// </value>
        public string UnlockRequestNotificationSubject { get; set; }

        /// <summary>
        /// Gets or sets the unlock request notification body.
        /// </summary>
        /// <value>
        /// The unlock request notification body.
        /// </value>
        public string UnlockRequestNotificationBody { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [verify password secuences].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [verify password secuences]; otherwise, <c>false</c>.
        /// </value>
        public bool VerifyPasswordSecuences { get; set; }

        /// <summary>
        /// Gets or sets the enforce password history.
        /// </summary>
        /// <value>
        /// The enforce password history.
        /// </value>
        public int EnforcePasswordHistory { get; set; }

        /// <summary>
        /// Gets or sets the password block time.
        /// </summary>
        /// <value>
        /// The password block time.
        /// </value>
        public int PasswordBlockTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [concurrent session].
        /// </summary>
        /// <value>
        /// <c>true</c> if [concurrent session]; otherwise, <c>false</c>.
        /// </value>
        public bool ConcurrentSession { get; set; }

        /// <summary>
        /// Gets or sets the session timeout in minutes.
        /// </summary>
        /// <value>
        /// The session timeout in minutes.
        /// </value>
        public int SessionTimeoutInMinutes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [force password change].
        /// </summary>
        /// <value>
        /// <c>true</c> if [force password change]; otherwise, <c>false</c>.
        /// </value>
        public bool ForcePasswordChange { get; set; }

        /// <summary>
        /// Gets or sets the send password notification subject.
        /// </summary>
        /// <value>
        /// The send password notification subject.
        /// </value>
        public string SentPasswordNotificationSubject { get; set; }

        /// <summary>
        /// Gets or sets the send password notification body.
        /// </summary>
        /// <value>
        /// The send password notification body.
        /// </value>
        public string SentPasswordNotificationBody { get; set; }

        /// <summary>
        /// Gets or sets the max logon attempts.
        /// </summary>
        /// <value>
        /// The max logon attempts.
        /// </value>
        public int MaxLogonAttempts { get; set; }

        /// <summary>
        /// Gets or sets the password expiration time.
        /// </summary>
        /// <value>
        /// The password expiration time.
        /// </value>
        public int PasswordExpirationTime { get; set; }

        /// <summary>
        /// Gets or sets the length of the password min.
        /// </summary>
        /// <value>
        /// The length of the password min.
        /// </value>
        public int PasswordMinLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [password must have numbers].
        /// </summary>
        /// <value>
        /// <c>true</c> if [password must have numbers]; otherwise, <c>false</c>.
        /// </value>
        public bool PasswordMustHaveNumbers { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [password must have letters].
        /// </summary>
        /// <value>
        /// <c>true</c> if [password must have letters]; otherwise, <c>false</c>.
        /// </value>
        public bool PasswordMustHaveLetters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use secret question].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use secret question]; otherwise, <c>false</c>.
        /// </value>
        public bool UseSecretQuestion { get; set; }

        /// <summary>
        /// Gets or sets the password reminder notification subject.
        /// </summary>
        /// <value>
        /// The password reminder notification subject.
        /// </value>
        public string PasswordReminderNotificationSubject { get; set; }

        /// <summary>
        /// Gets or sets the password reminder notification body.
        /// </summary>
        /// <value>
        /// The password reminder notification body.
        /// </value>
        public string PasswordReminderNotificationBody { get; set; }

        /// <summary>
        /// Gets or sets the length of the password max.
        /// </summary>
        /// <value>
        /// The length of the password max.
        /// </value>
        public int PasswordMaxLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [log authentication events].
        /// </summary>
        /// <value>
        /// <c>true</c> if [log authentication events]; otherwise, <c>false</c>.
        /// </value>
        public bool LogAuthenticationEvents { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [enable lock account].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable lock account]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableLockAccount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [enable quick login].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable quick login]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableQuickLogin { get; set; }

        /// <summary>
        /// Gets or sets the minimum password age.
        /// </summary>
        /// <value>
        /// The minimum password age.
        /// </value>
        public int MinimumPasswordAge { get; set; }

        /// <summary>
        /// Gets or sets the account lockout duration.
        /// </summary>
        /// <value>
        /// The account lockout duration.
        /// </value>
        public int AccountLockoutDuration { get; set; }

        /// <summary>
        /// Gets or sets the reset account lockout counter after.
        /// </summary>
        /// <value>
        /// The reset account lockout counter after.
        /// </value>
        public int ResetAccountLockoutCounterAfter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [force special characters].
        /// </summary>
        /// <value>
        /// <c>true</c> if [force special characters]; otherwise, <c>false</c>.
        /// </value>
        public bool ForceSpecialCharacters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [force include upper case letters].
        /// </summary>
        /// <value>
        /// <c>true</c> if [force include upper case letters]; otherwise, <c>false</c>.
        /// </value>
        public bool ForceIncludeUpperCaseLetters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [force include lower case letters].
        /// </summary>
        /// <value>
        /// <c>true</c> if [force include lower case letters]; otherwise, <c>false</c>.
        /// </value>
        public bool ForceIncludeLowerCaseLetters { get; set; }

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
        /// Gets or sets a value indicating whether [EnableMFA].
        /// </summary>
        /// <value>
        /// <c>true</c> if [EnableMFA]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableMultiFactorAuthentication { get; set; }

        /// <summary>
        /// Gets or sets the type of multi factor authentication.
        /// </summary>
        /// <value>
        /// The type of multi factor authentication.
        /// </value>
        public string MultiFactorAuthenticationType { get; set; }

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
