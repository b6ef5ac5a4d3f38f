/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IScopeManager; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;
using PrireNor.PAL;

namespace PrireNor.PAL
{
    public class ScopeManagerServiceLocator : GlobalLazyComponentForLegacyCode<IScopeManager>
    {
    }
}
