/*
 * Declares the authentication service contract: sign-in by credentials, sync token or MFA code,
 * logout and session validation, credential loading by several keys, OAuth2 and federation
 * redirects, password change, unlock and forgotten-password flows, authentication logging, and one
 * predicate per authentication mode. Many members take the request's HttpContext explicitly.
 * Results come back as dedicated response types, credentials as ICredential, and cached user data
 * as dictionaries or LanguageExt maps.
 */
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Forms;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.Multiple;
using PrireNor.Defs.Authentication.OAuth2;
using LanguageExt;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;

namespace PrireNor.Authentication.Service
{
    public interface IAuthenticationService
    {
        /// <summary>
        /// The three sign-in entry points all return AuthenticationResponse, given user
        /// credentials, a sync token or an MFA code, each together with the request's HttpContext.
        /// </summary>
        AuthenticationResponse UserAuthenticate(CredentialsFromUser credentialsFromUser, HttpContext httpContext);
        AuthenticationResponse UserAuthenticateWithSyncToken(string syncToken, HttpContext httpContext);
        AuthenticationResponse UserAuthenticateWithMFA(string code, HttpContext httpContext);
        LogOutResponse LogOut(HttpContext httpContext, string sourceLogout, string userIdentity);
        bool ValidateSession(HttpContext httpContext);
        /// <summary>
        /// The overloads resolve a credential from no argument, an explicit HttpContext, a combined
        /// domainAndUserName string, separate domain and username, or a numeric user id.
        /// </summary>
        ICredential LoadCredential();
        ICredential LoadCredential(HttpContext httpContext);
        ICredential LoadCredential(string domainAndUserName);
        ICredential LoadCredential(string domain, string username);
        /// <summary>
        /// This is the only overload that takes a client IP and lets the caller choose whether to
        /// check that the user is enabled.
        /// </summary>
        ICredential LoadCredential(string domain, string username, string clientIp, bool validateUserIsEnabled);
        ICredential LoadCredential(int idUser);
        ICredential LoadCredentialNoValidateUserIsDisable(int idUser);
        ICredential LoadAdmonCredential();
        AuthenticationResponse IsAuthenticatedWithPrincipalInjection(int calls);
        /// <summary>
        /// Both take an OAuth2 authorization code and the raw state value and return the access
        /// token as a string; the second is named for the work portal.
        /// </summary>
        string GetAccessTokenFromAuthorizationServer(string code, string rawState, HttpContext httpContext);
        string GetAccessTokenForWorkportal(string code, string rawState, HttpContext httpContext);
        string GetCurrentDomainAndUsername(HttpContext httpContext);
        ICredential GetCurrentCredential(HttpContext httpContext);
        IUserSession GetCurrentUserSession(HttpContext httpContext);
        /// <summary>
        /// One overload counts sessions by domain and username and the other by user Guid,
        /// mirroring the two key families of ICacheAuthenticationControl.
        /// </summary>
        int GetAmountUserCurrentSessions(string domain, string username);
        int GetAmountUserCurrentSessions(Guid guidUser);
        /// <summary>
        /// Takes the old and new password plus a secret question and answer in one call and reports
        /// the outcome through ChangePasswordResponse.
        /// </summary>
        ChangePasswordResponse ChangePassword(HttpContext httpContext, string domain, string username, string oldPassword, string newPassword, string secretQuestion, string secretAnswer);
        EAuthenticationType GetCurrentAuthenticationType();
        EAuthenticationSubType GetCurrentAuthenticationSubType();
        List<string> GetAllPrirenorCookieNames();
        CAuthenticationInfo LoadAuthenticationInfo(int idUser);
        void SendUnlockAccountRequest(string sDomain, string sUsername, string sPassword, string sObservation);
        bool VerifySecretAnswer(string sDomain, string sUsername, string sSecretAnswer);
        void PersistAuthenticationInfo(CAuthenticationInfo authInfo);
        DataTable GetUserPendingRequests();
        List<AuthLogInfo> GetAuthLogQueryResult(AuthLogParameters authLogParameters, PaginationInfo paginationInfo);
        void ProcessUserPendingRequest(CAuthenticationInfo authInfo);
        bool PrirenorAuthenticatorCheckerPassword(string domain, string userName, string password);
        bool FederateAutenticatorWebConfigFileIsModified();
        bool IsFederateRedirectRequest(HttpContext httpContext);
        void WriteRedirectIfUserSessionIsInvalid(HttpContext httpContext);
        /// <summary>
        /// Returns a LanguageExt Map, the same type ICacheAuthenticationControl keeps per user
        /// GUID.
        /// </summary>
        Map<string, object> GetPrirenorConfig(HttpContext httpContext, string domain);
        string GetUserIdentity(HttpContext httpContext);
        /// <summary>
        /// The AsServer variant also takes an explicit state string.
        /// </summary>
        OAuth2RedirectAuthorizationData GetOAuth2RedirectAuthorizationData(string domain, HttpContext httpContext);
        OAuth2RedirectAuthorizationData GetOAuth2RedirectAuthorizationDataAsServer(string domain, string state, HttpContext httpContext);
        OAuth2ClientConfiguration GetOAuth2ClientConfig(string domain, HttpContext httpContext);
        ArrayList GetAvailableDomains();
        ArrayList GetAllAvailableDomains();
        SecretQuestionResponse SecretQuestion(string domain, string userName);
        UnlockAccountResponse UnlockAccount(string domain, string username, string password, string observation);
        /// <summary>
        /// domain defaults to null when omitted.
        /// </summary>
        ArrayList GetEnabledUsers(string domain = null);
        Dictionary<string, object> GetUserCache();
        Dictionary<string, object> GetCacheKey(string key);
        ForgottenPasswordResponse ForgottenPassword(string username, string domain, string secretAnswer, HttpContext httpContext);
        Dictionary<string, string> ReadUserCookies(string source, string internalState, HttpContext httpContext);
        CultureInfo GetCurrentUICulture(ICredential credential, HttpContext httpContext);
        CultureInfo GetCurrencyCulture(ICredential credential, HttpContext httpContext);
        /// <summary>
        /// There is one predicate per authentication mode; the interface does not say whether more
        /// than one can be true at once.
        /// </summary>
        bool IsPrirenorAuthentication();
        bool IsLdapAuthentication();
        bool IsWindowsAuthentication();
        bool IsCustomAuthentication();
        bool IsFederateAuthentication();
        bool IsMixedAuthentication();
        bool IsMultipleAuthentication();
        bool IsSAMLAuthentication();
        /// <summary>
        /// These split a combined domain-and-username string, the form taken by
        /// LoadCredential(string) and by the cache's domainAndUsername keys.
        /// </summary>
        string ExtractDomain(string domainAndUsername);
        string ExtractUsername(string domainAndUsername);
        /// <summary>
        /// The caller chooses the options type; the Try variant looks the options up per domain for
        /// multiple authentication and reports a miss through its bool result.
        /// </summary>
        T GetAuthenticationOptions<T>() where T : class, IAuthenticationOptions;
        bool TryGetAuthenticationOptionsForMultipleAuthentication<T>(string domain, out T options) where T : class, IAuthenticationOptions;
        IAuthenticationOptions GetCurrentAuthenticationOptions();
        /// <summary>
        /// An overload below also takes an error code, and ShowDetailedAuthenticationErrorMessages
        /// is declared as a separate method.
        /// </summary>
        bool HideDetailedAuthenticationMessage(string domain);
        OAuth2UserProfile GetOAuth2UserProfile(string accessToken);
        string GetHostIpFromRequest(HttpRequest request);
        /// <summary>
        /// forceLog defaults to false; the event type and subtype classify the log entry.
        /// </summary>
        void AddToAuthenticationLog(int userId, string domain, string username, string hostIp, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false);
        bool HideDetailedAuthenticationMessage(int errorCode, string domain);
        string GetAzureNotificationHubConnection();
        /// <summary>
        /// Both build federation URLs from a domain and a state; logoff also needs the assertion
        /// id, user identity and an access-token invalidation value as strings.
        /// </summary>
        string GetFederateLoginUrl(string domain, string state, HttpContext httpContext);
        string GetFederateLogoffUrl(string domain, string state, string assertionId, string domainAndUsername, string userIdentity, string invalidateAccessToken, HttpContext httpContext);
        bool IsQuickLoginAllowed();
        /// <summary>
        /// GetSessionTimeOut is a separate method from GetCurrentSessionTimeoutInMinutes, declared
        /// below.
        /// </summary>
        int GetSessionTimeOut();
        string GetApplicationUrl(HttpContext httpContext);
        bool ShowDetailedAuthenticationErrorMessages(string domain);
        string GetXSRFToken(HttpContext httpContext);
        /// <summary>
        /// These are parameterless checks of the current configuration, like IsQuickLoginAllowed.
        /// </summary>
        bool IsFormsAuthenticationEnabled();
        bool IsValidAuthenticationMethod();

        /// <summary>
        /// Returns a <see cref="MultipleAuthenticatorConfiguration"/> instance with key configurations 
        /// for multiple authentication.
        /// </summary>
        /// <param name="domain">The domain alias wants to authentication whith.</param>
        /// <param name="httpContext">The HttpContext we want to get the configuration for.</param>
        /// <returns>The object with al key configurations.</returns>
        MultipleAuthenticatorConfiguration GetAuthenticationConfigForMultipleAuthenticatorByDomain(string domain, HttpContext httpContext);

        /// <summary>
        /// Returns the credential for user identity
        /// </summary>
        ICredential GetDomainAndUsernameByUserIdentity(string userIdentity);

        /// <summary>
        /// Returns true if a user needs to change his password after the first login
        /// or after his/her password expires for local databasses.
        /// </summary>
        bool IsForcePasswordChangeEnabled(string domain);

        /// <summary>
        /// Gets the real displayed session timeout that the current user should see on work porta, execution portal and the user admin.
        /// This is method is intented to replace other timeout calculation logic that does not consider all the variables that
        /// can impact the time of a user session timeout.
        /// </summary>
        /// <returns>The timeout in minutes</returns>
        int GetCurrentSessionTimeoutInMinutes();
    }
}
