using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Configuration.Web.Uri
{
    /// <summary>
    /// Provides access to the server UriService
    /// </summary>
    public class UriServiceLocator : GlobalLazyComponentForLegacyCode<IUriService>
    {        
    }
}
