/*
 * Holds the options for a Windows-based authentication set-up. The constructor fixes the type and
 * sub type, which are read-only afterwards. The session, cookie, multifactor and
 * forms-authentication settings stay freely settable.
 */
namespace PrireNor.Defs.Authentication
{
    using Prirenor.MD.Services.Forms;

    public class WindowsOptions : IAuthenticationOptions
    {
        private EAuthenticationType _authenticationType;
        private EAuthenticationSubType _authenticationSubType;

        /// <summary>
        /// The pair is taken as given, with no check that the sub type suits the type.
        /// </summary>
        public WindowsOptions(EAuthenticationType authenticationType, EAuthenticationSubType authenticationSubType)
        {
            _authenticationType = authenticationType;
            _authenticationSubType = authenticationSubType;
        }

        public EAuthenticationType AuthenticationType { get { return _authenticationType; } }

        public EAuthenticationSubType AuthenticationSubType { get { return _authenticationSubType; } }

        public int SessionTimeoutInMinutes { get; set; }

        public bool LogAuthenticationEvents { get; set; }

        public CookieType CookieType { get; set; }

        public bool ShowDetailedAuthenticationErrorMessages { get; set; }

        public bool EnableMultiFactorAuthentication { get; set; }

        public string MultiFactorAuthenticationType { get; set; }

        /// <summary>
        /// The forms-cookie name, domain and login page are separate settings from this flag and
        /// are not cleared when it is false.
        /// </summary>
        public bool FormsAuthenticationEnabled { get; set; }

        public string FormsAuthenticationCookieName { get; set; }

        public string FormsAuthenticationCookieDomain { get; set; }

        public string FormsAuthenticationRedirectLoginPage { get; set; }
    }
}
