using System.Web;

namespace PrireNor.Authentication.Authenticator.Federate.Providers
{
    /// <summary>
    /// Represents a Federation Provider.
    /// </summary>
    internal interface IFederateProvider
    {
        /// <summary>
        /// Builds an URL that represents a login request to a Security Token Service
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="state">The state.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        string GetLogInUrl(string domain, string state, HttpContext context);

        /// <summary>
        /// Gets the log off URL.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="state">The state.</param>
        /// <param name="assertionId">The assertion identifier.</param>
        /// <param name="invalidateAccessToken">The invalidate access token.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        string GetLogOffURL(string domain, string state, string assertionId, string invalidateAccessToken, HttpContext context);

        /// <summary>
        /// Gets the log off URL by username.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="domainAndUsername">The domain and username.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns></returns>
        string GetLogOffURLByUsername(string state, string domainAndUsername, HttpContext httpContext);

        /// <summary>
        /// Gets the Login Binding Strategy
        /// </summary>
        string GetFederationLoginBindingProtocol(string domain, HttpContext httpContext);

        /// <summary>
        /// Gets the Logout Binding Strategy
        /// </summary>
        string GetFederationLogoutBindingProtocol(string domain, HttpContext httpContext);

        /// <summary>
        /// Reads the SAML assertion NameID from the current request.
        /// </summary>
        string GetNameIDFromSamlAssertionRequest(HttpContext httpContext);
    }
}
