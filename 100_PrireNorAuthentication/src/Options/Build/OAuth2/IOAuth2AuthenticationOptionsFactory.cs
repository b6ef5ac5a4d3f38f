using Prirenor.Injection.Factories;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.Options.Build.OAuth2
{
    /// <summary>
    /// Gives the OAuth2 options builder of an authentication sub type (see OAuth2AuthenticationOptionsFactory).
    /// </summary>
    public interface IOAuth2AuthenticationOptionsFactory : IFactory<EAuthenticationSubType, IAuthenticationOptionsBuilder>
    {
    }
}
