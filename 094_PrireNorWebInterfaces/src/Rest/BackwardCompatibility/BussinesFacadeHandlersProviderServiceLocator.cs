/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IBussinesFacadeHandlersProvider; all its
 * members are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Rest.BackwardCompatibility
{
    public class BussinesFacadeHandlersProviderServiceLocator : GlobalLazyComponentForLegacyCode<IBussinesFacadeHandlersProvider>
    {
    }
}
