/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IRpaFacade; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Rpa
{
    public class RpaFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IRpaFacade>
    {
    }
}
