using Prirenor.Injection.Factories;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Gives the OAuth2 client authenticator of an authentication sub type (see OAuth2ClientAuthenticatorFactory).
    /// </summary>
    public interface IOAuth2AuthenticatorFactory : IFactory<EAuthenticationSubType, IAuthenticator>
    {
    }
}
