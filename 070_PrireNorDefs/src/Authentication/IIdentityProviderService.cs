/*
 * Contract for OAuth2 sign-in, sign-in with an SSO cookie, MFA completion and logout. Each call
 * takes the current HttpContext and returns a provider response object.
 */
using System.Web;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Defs.Authentication {
    /// <summary>
    /// Contract to be implemented by custom authenticator 
    /// </summary>
    public interface IIdentityProviderService {
        OAuth2ProviderResponse OAuth2Authenticate(CredentialsFromClientOAuth2 credentialsExternalClient, HttpContext httpContext);

        OAuth2ProviderResponse OAuth2AuthenticateWithSSOCookie(string oauth2InternalState, bool ssoEnabled, HttpContext httpContext);

        OAuth2LogOutResponse OAuth2Logout(string sourceLogout, string invalidateAccessToken, string userIdentity, HttpContext httpContext);

        /// <summary>
        /// Takes the MFA code along with the same client credentials type that OAuth2Authenticate
        /// receives.
        /// </summary>
        OAuth2ProviderResponse OAuth2AuthenticateWithMFA(string code, CredentialsFromClientOAuth2 credentialsClient, HttpContext current);
    }
}
