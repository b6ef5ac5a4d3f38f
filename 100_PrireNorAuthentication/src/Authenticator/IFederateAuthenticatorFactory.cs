using Prirenor.Injection.Factories;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Gives the federated authenticator of an authentication sub type (see FederateAuthenticatorFactory).
    /// </summary>
    public interface IFederateAuthenticatorFactory : IFactory<EAuthenticationSubType, IAuthenticator>
    {
    }
}
