using Prirenor.Injection.Factories;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    /// <summary>
    /// Gives the ADFS4 flow that authenticates for a grant type name (see OAuth2ADFS4AuthFlowFactory).
    /// </summary>
    public interface IOAuth2ADFS4AuthFlowFactory : IFactory<string, IAuthenticator>
    {
    }
}
