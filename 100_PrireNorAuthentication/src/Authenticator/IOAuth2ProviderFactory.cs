using Prirenor.Injection.Factories;
using Prirenor.MD.Services.Forms;
using PrireNor.Authentication.Authenticator.OAuth2.Providers;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Gives the OAuth2 client provider of an authentication sub type (see OAuth2ClientProviderFactory).
    /// </summary>
    public interface IOAuth2ProviderFactory : IFactory<EAuthenticationSubType, IOAuth2ClientProvider>
    {
    }
}
