/*
 * Binds IRelationalFacade to the GlobalLazyComponentForLegacyCode base and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.Metadata.Relational
{
    public class RelationalFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IRelationalFacade>
    {}
}
