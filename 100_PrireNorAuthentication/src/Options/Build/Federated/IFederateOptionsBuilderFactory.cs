using Prirenor.Injection.Factories;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.Options.Build.Federated
{
    /// <summary>
    /// Gives the federated options builder of an authentication sub type (see FederateOptionsBuilderFactory).
    /// </summary>
    public interface IFederateOptionsBuilderFactory : IFactory<EAuthenticationSubType, IAuthenticationOptionsBuilder>
    {
    }
}
