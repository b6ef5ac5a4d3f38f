using Prirenor.Injection.ServiceLocator;

namespace PrireNor.DataServices
{
    /// <summary>
    /// Publication service locator
    /// </summary>
    public class PublicationServiceLocator
                : GlobalLazyComponentForLegacyCode<IPublicationServices>
    {
    }
}
