/*
 * Derives from GlobalLazyComponentForLegacyCode with ICustomColumnFacade as its type argument,
 * adding no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query.Facade
{
    public class CustomColumnFacadeServiceLocator : GlobalLazyComponentForLegacyCode<ICustomColumnFacade>
    {
    }
}
