using Prirenor.Injection.Factories;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    /// <summary>
    /// Gives the Prirenor flow that authenticates for a grant type name (see OAuth2PrirenorAuthFlowFactory).
    /// </summary>
    public interface IOAuth2PrirenorAuthFlowFactory : IFactory<string, IAuthenticator>
    {
    }
}
