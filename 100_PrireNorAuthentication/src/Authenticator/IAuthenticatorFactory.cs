using Prirenor.Injection.Factories;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Gives the authenticator of an authentication type (see AuthenticatorFactory).
    /// </summary>
    public interface IAuthenticatorFactory : IFactory<EAuthenticationType, IAuthenticator>
    {
    }
}
