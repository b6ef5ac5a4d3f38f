/*
 * Empty subclass of GlobalLazyComponentForLegacyCode typed to IScopeMapping; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.ScopeMapping;

namespace PrireNor.Web.Interfaces.ScopeMapping
{
    public class ScopeMappingServiceLocator : GlobalLazyComponentForLegacyCode<IScopeMapping>
    {
    }
}
