/*
 * Turns a stored authentication method definition into a PrirenorOptions object by reading named
 * keys from its option list through IAuthenticationUtilities. ResolveAuthenticationMapping binds
 * this builder to EAuthenticationType.PrireNor, and callers reach it through BuildOptions. The
 * result is kept in _options, so the Options property returns whatever the most recent successful
 * BuildOptions call produced, or null before any such call. BuildOAuth2Options is part of the
 * shared builder interface, but here it never produces OAuth2 settings; that work is done by
 * OAuth2OptionsBuilder and PrirenorOAuth2OptionsBuilder.
 */
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Security.Authentication;

namespace PrireNor.Authentication.Options.Build
{
    /// <summary>
    /// MethodName returns "prirenor", the same name PrirenorOAuth2OptionsBuilder uses, so the two
    /// builders cannot be told apart by MethodName alone.
    /// </summary>
    internal class PrirenorOptionsBuilder : IAuthenticationOptionsBuilder
    {
        #region Parameter

        //General settings
        private const string Concurrentsession = "concurrentSession";
        /// <summary>
        /// Each constant below is the exact key looked up in definition.Options, so changing a
        /// string changes which stored option gets read, even if the C# name stays the same.
        /// </summary>
        private const string Enablelockaccount = "enableLockAccount";
        private const string Enablequicklogin = "enableQuickLogin";
        private const string Enforcepasswordhistory = "enforcePasswordHistory";
        private const string Forcepasswordchange = "forcePasswordChange";
        private const string Logauthenticationevents = "logAuthenticationEvents";
        private const string Maxlogonattempts = "maxLogonAttempts";
        private const string Passwordblocktime = "passwordBlockTime";
        private const string Passwordexpirationtime = "passwordExpirationTime";
        private const string Passwordmaxlength = "passwordMaxLength";
        private const string Passwordminlength = "passwordMinLength";
        private const string Passwordmusthavenumbers = "passwordMustHaveNumbers";
        private const string Passwordmusthaveletters = "passwordMustHaveLetters";
        private const string Passwordremindernotificationbody = "passwordReminderNotificationBody";
        private const string Passwordremindernotificationsubject = "passwordReminderNotificationSubject";
        private const string Pendingrequestservicetime = "pendingRequestServiceTime";
        private const string Sendmailonuserrequest = "sendMailOnUserRequest";
        private const string Sentpasswordnotificationbody = "sentPasswordNotificationBody";
        private const string Sentpasswordnotificationsubject = "sentPasswordNotificationSubject";
        /// <summary>
        /// This is read first for the session timeout. BuildOptions falls back to the "sessionTime"
        /// key when this value is not greater than zero.
        /// </summary>
        private const string SessionTimeoutInMinutes = "sessionTimeoutInMinutes";
        private const string Unlockrequestnotificationbody = "unlockRequestNotificationBody";
        private const string Unlockrequestnotificationsubject = "unlockRequestNotificationSubject";
        private const string Usesecretquestion = "useSecretQuestion";
        private const string Useradminmail = "userAdminMail";
        /// <summary>
        /// The key is kept exactly as the metadata stores it; correcting its spelling here would
        /// stop the existing value from being found.
        /// </summary>
        private const string Verifypasswordsecuences = "verifyPasswordSecuences";

        // Prirenor Authentication name
        private const string BuilderName = "prirenor";

        // Prirenor Parameter
        private const string Minimumpasswordage = "minimumPasswordAge";
        private const string Accountlockoutduration = "accountLockoutDuration";
        private const string Resetaccountlockoutcounterafter = "resetAccountLockoutCounterAfter";
        private const string Forcespecialcharacters = "forceSpecialCharacters";
        private const string ForceincludeuppercaseLetters = "forceIncludeUpperCaseLetters";
        private const string ForceincludelowercaseLetters = "forceIncludeLowerCaseLetters";
        /// <summary>
        /// The cookie type is stored as an integer and read with a default of 1, then converted to
        /// the CookieType enum.
        /// </summary>
        private const string CookieTypeLiteral = "cookieType";
        private const string ShowDetailedAuthenticationErrorMessages = "showDetailedAuthenticationErrorMessages";
        private const string EnableMultiFactorAuthentication = "enableMultiFactorAuthentication";
        private const string MultiFactorAuthenticationType = "multiFactorAuthenticationType";
        private const string FormsAuthenticationEnabled = "formsAuthenticationEnabled";
        private const string FormsAuthenticationCookieName = "formsAuthenticationCookieName";
        private const string FormsAuthenticationCookieDomain = "formsAuthenticationCookieDomain";
        /// <summary>
        /// Unlike the other keys, this one is passed to GetFormsAuthenticationRedirectLoginPage on
        /// the utilities object instead of GetOptionValue.
        /// </summary>
        private const string FormsAuthenticationRedirectLoginPage = "formsAuthenticationRedirectLoginPage";

        #endregion

        /// <summary>
        /// The authentication utilities reference
        /// </summary>
        private readonly IAuthenticationUtilities _authenticationUtilities;

        /// <summary>
        /// The authentication options instance
        /// </summary>
        private IAuthenticationOptions _options;

        /// <summary>
        /// The oauth2 authentication options instance
        /// </summary>
        private IOAuth2Options _oauth2Options;

        /// <summary>
        /// Get current options
        /// </summary>
        public IAuthenticationOptions Options => _options;

        /// <summary>
        /// Method Name associated to the PrirenorOptionsBuilder
        /// </summary>
        public string MethodName => BuilderName;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrirenorOptionsBuilder" /> class.
        /// </summary>
        /// <param name="authenticationUtilities">Authentication utilities reference</param>
        public PrirenorOptionsBuilder(IAuthenticationUtilities authenticationUtilities)
        {
            // This single dependency does every option lookup in BuildOptions, so the builder has
            // no other source of values.
            _authenticationUtilities = authenticationUtilities;
        }

        /// <summary>
        /// Build authentication options from metadata
        /// </summary>
        /// <param name="method">Authentication method reference</param>
        /// <returns>The parsed authentication options</returns>
        public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
        {
            // Input of any other type, or null, skips the whole build and leaves _options
            // unchanged. The method then returns the previous result, or null if nothing was built
            // before.
            if ((method != null) && (method is AuthenticationObjectMethod))
            {
                // The cast cannot fail here, because the type check above has already passed.
                AuthenticationObjectMethod definition = method as AuthenticationObjectMethod;

                // Type and Subtype are stored as strings and parsed into enums. These feed the
                // PrirenorOptions constructor rather than being set as properties.
                Prirenor.MD.Services.Forms.EAuthenticationType methodType =
                    Prirenor.MD.Services.Forms.EAuthenticationTypeParser.ToType(definition.Type);

                // The subtype is parsed independently of the type, so a mismatched pair is passed
                // through unchanged.
                Prirenor.MD.Services.Forms.EAuthenticationSubType methodSubType =
                    Prirenor.MD.Services.Forms.EAuthenticationSubTypeParser.ToSubType(definition.Subtype);

                // The preferred key is read twice, once to test and once to use. For example,
                // sessionTimeoutInMinutes = 30 gives 30. A value of 0 or below, with sessionTime =
                // 15, gives 15.
                int sessionTimeoutInMinutes = _authenticationUtilities
                        .GetOptionValue<int>(definition.Options, SessionTimeoutInMinutes) > 0 
                        ? _authenticationUtilities.GetOptionValue<int>(definition.Options, SessionTimeoutInMinutes)
                        : _authenticationUtilities.GetOptionValue<int>(definition.Options, "sessionTime");

                // A new object replaces _options on every successful build, so Options always
                // reflects the last method processed, not a merge of earlier ones.
                _options = new Defs.Authentication.PrirenorOptions(methodType, methodSubType)
                {
                    //General Parameter
                    ConcurrentSession = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Concurrentsession),
                    EnableLockAccount = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Enablelockaccount),
                    EnableQuickLogin = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Enablequicklogin),
                    EnforcePasswordHistory = _authenticationUtilities.GetOptionValue<int>(definition.Options, Enforcepasswordhistory),
                    ForcePasswordChange = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Forcepasswordchange),
                    LogAuthenticationEvents = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Logauthenticationevents),
                    MaxLogonAttempts = _authenticationUtilities.GetOptionValue<int>(definition.Options, Maxlogonattempts),
                    PasswordBlockTime = _authenticationUtilities.GetOptionValue<int>(definition.Options, Passwordblocktime),
                    PasswordExpirationTime = _authenticationUtilities.GetOptionValue<int>(definition.Options, Passwordexpirationtime),
                    PasswordMaxLength = _authenticationUtilities.GetOptionValue<int>(definition.Options, Passwordmaxlength),
                    PasswordMinLength = _authenticationUtilities.GetOptionValue<int>(definition.Options, Passwordminlength),
                    PasswordMustHaveLetters = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Passwordmusthaveletters),
                    PasswordMustHaveNumbers = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Passwordmusthavenumbers),
                    PasswordReminderNotificationBody = _authenticationUtilities.GetOptionValue<string>(definition.Options, Passwordremindernotificationbody),
                    PasswordReminderNotificationSubject = _authenticationUtilities.GetOptionValue<string>(definition.Options, Passwordremindernotificationsubject),
                    PendingRequestService = _authenticationUtilities.GetOptionValue<int>(definition.Options, Pendingrequestservicetime),
                    SendMailOnUserRequest = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Sendmailonuserrequest),
                    SentPasswordNotificationBody = _authenticationUtilities.GetOptionValue<string>(definition.Options, Sentpasswordnotificationbody),
                    SentPasswordNotificationSubject = _authenticationUtilities.GetOptionValue<string>(definition.Options, Sentpasswordnotificationsubject),
                    SessionTimeoutInMinutes = sessionTimeoutInMinutes,
                    UnlockRequestNotificationBody = _authenticationUtilities.GetOptionValue<string>(definition.Options, Unlockrequestnotificationbody),
                    UnlockRequestNotificationSubject = _authenticationUtilities.GetOptionValue<string>(definition.Options, Unlockrequestnotificationsubject),
                    UseSecretQuestion = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Usesecretquestion),
                    UserAdminMail = _authenticationUtilities.GetOptionValue<string>(definition.Options, Useradminmail),
                    VerifyPasswordSecuences = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Verifypasswordsecuences),
                    // Prirenor parameters
                    MinimumPasswordAge = _authenticationUtilities.GetOptionValue<int>(definition.Options, Minimumpasswordage),
                    AccountLockoutDuration = _authenticationUtilities.GetOptionValue<int>(definition.Options, Accountlockoutduration),
                    ResetAccountLockoutCounterAfter = _authenticationUtilities.GetOptionValue<int>(definition.Options, Resetaccountlockoutcounterafter),
                    ForceSpecialCharacters = _authenticationUtilities.GetOptionValue<bool>(definition.Options, Forcespecialcharacters),
                    ForceIncludeUpperCaseLetters = _authenticationUtilities.GetOptionValue<bool>(definition.Options, ForceincludeuppercaseLetters),
                    ForceIncludeLowerCaseLetters = _authenticationUtilities.GetOptionValue<bool>(definition.Options, ForceincludelowercaseLetters),
                    CookieType = AuthenticationTools.ParseEnum(_authenticationUtilities.GetOptionValue<int>(definition.Options, CookieTypeLiteral, 1), CookieType.Session),
                    ShowDetailedAuthenticationErrorMessages = _authenticationUtilities.GetOptionValue<bool>(definition.Options, ShowDetailedAuthenticationErrorMessages, false),
                    EnableMultiFactorAuthentication = _authenticationUtilities.GetOptionValue<bool>(definition.Options, EnableMultiFactorAuthentication),
                    MultiFactorAuthenticationType = _authenticationUtilities.GetOptionValue<string>(definition.Options, MultiFactorAuthenticationType),
                    FormsAuthenticationEnabled = _authenticationUtilities.GetOptionValue<bool>(definition.Options, FormsAuthenticationEnabled),
                    FormsAuthenticationCookieName = _authenticationUtilities.GetOptionValue<string>(definition.Options, FormsAuthenticationCookieName),
                    FormsAuthenticationCookieDomain = _authenticationUtilities.GetOptionValue<string>(definition.Options, FormsAuthenticationCookieDomain),
                    FormsAuthenticationRedirectLoginPage = _authenticationUtilities.GetFormsAuthenticationRedirectLoginPage(definition.Options, FormsAuthenticationRedirectLoginPage)
                };
            }

            // Returns the shared field rather than a local, which is why a rejected input still
            // yields the earlier result.
            return _options;
        }

        /// <summary>
        /// Gets the FormsAuthenticationRedirectLoginPage value, filtering and ignoring invalid url values
        /// </summary>
        /// <param name="url">The url value set by the user</param>
        /// <returns>Empty string if the url is invalid, return the user provided url otherwise</returns>
        private string GetFormsAuthenticationRedirectLoginPage(string url)
        {
            // Invalid values
            if (string.IsNullOrEmpty(url))
            {
                // Null and empty input both collapse to an empty string, so callers only need to
                // check for "".
                return "";
            }
            
            // Trimming happens before the prefix check, so surrounding spaces cannot hide a
            // disallowed value. For example, " login.aspx " becomes "login.aspx".
            url = url.Trim();

            // The check ignores case. " Index.html#/login " trims to "Index.html#/login",
            // lowercases to a string starting with "index.html", and is rejected.
            if (url.ToLower().StartsWith("index.html"))
            {
                // Any URL beginning with index.html is treated the same as no URL.
                return "";
            }

            // Return the user provided url
            return url;
        }

        /// <summary>
        /// Build OAuth2 specific authentication options from metadata
        /// </summary>
        /// <param name="method">Authentication method reference</param>
        /// <returns>Null, no oauth2 options</returns>
        public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
        {
            // This builder only serves BuildOptions. Callers that need OAuth2 settings must go
            // through the OAuth2 builders, and must handle this null.
            return null;
        }	

    }
}
