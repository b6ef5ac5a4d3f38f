/*
 * Closes the GlobalLazyComponentForLegacyCode base over IServiceHost and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Integration.WCF
{
    public class ServiceHostServiceLocator : GlobalLazyComponentForLegacyCode<IServiceHost>
    {
    }
}
