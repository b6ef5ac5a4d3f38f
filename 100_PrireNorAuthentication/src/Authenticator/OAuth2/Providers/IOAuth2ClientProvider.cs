using PrireNor.Defs.Authentication;
using PrireNor.OAuth2.Model;
using System.Web;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers
{
    /// <summary>
    /// Interface para manejar los calls al servidor Authorization
    /// </summary>
    public interface IOAuth2ClientProvider
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <returns></returns>
        OAuth2ServerToken GetAccessTokenFromAuthorizationServer(string code, OAuth2ServerToken oauth2Token, 
                                                                 OAuth2ClientConfiguration oauth2ClientConfiguration, HttpContext httpContext);
    }
}
