/*
 * Declares the contract for one authentication mechanism. It exposes the mechanism's type and
 * subtype and its session settings, such as the timeout and the forms-authentication cookie. It
 * also covers logging in and off, changing passwords, writing the authentication log, validating
 * requests and completing a multi-factor login.
 */
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Forms;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Defs.Authentication;
using System.Web;

namespace PrireNor.Authentication.Authenticator
{
    public interface IAuthenticator
    {
        EAuthenticationType AuthenticationType { get; }

        EAuthenticationSubType AuthenticationSubType { get; }

        /// <summary>
        /// ISessionValidationMethod.ValidateRequest takes the timeout, cookie type, cookie name and
        /// forms flag that this interface also exposes as properties.
        /// </summary>
        ISessionValidationMethod SessionValidationMethod { get; }

        bool ShowDetailedAuthenticationErrorMessages { get; }

        int SessionTimeoutInMinutes { get; }

        string ActiveDomain { get; }

        bool IsFormsAuthenticationEnabled { get; }

        string FormsAuthenticationCookieName { get; }

        string FormsAuthenticationCookieDomain { get; }

        string FormsAuthenticationRedirectLoginPage { get; }

        CookieType CookieType { get; }

        /// <summary>
        /// errorMessage is passed by reference, so an implementation can report failure text
        /// alongside the returned response.
        /// </summary>
        AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage);

        LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext);

        bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage);

        /// <summary>
        /// This overload also carries a secret question and answer together with the new password.
        /// </summary>
        bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage);

        /// <summary>
        /// forceLog defaults to false, so callers that omit it leave the decision on whether to log
        /// to the implementation.
        /// </summary>
        void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false);

        SessionValidationMethod.SessionValidationMethodResponse ValidateRequest(HttpContext httpContext);

        string CurrentDomainAndUsername(HttpContext httpContext);

        AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext current, ref string errorMessage);
    }
}
