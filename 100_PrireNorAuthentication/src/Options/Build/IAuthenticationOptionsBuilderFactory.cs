using Prirenor.Injection.Factories;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.Options.Build
{
    /// <summary>
    /// Gives the options builder of an authentication type (see ResolveAuthenticationMapping).
    /// </summary>
    public interface IAuthenticationOptionsBuilderFactory : IFactory<EAuthenticationType, IAuthenticationOptionsBuilder>
    {
    }
}
