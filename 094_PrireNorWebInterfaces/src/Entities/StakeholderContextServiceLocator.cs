/*
 * Closes the GlobalLazyComponentForLegacyCode base over IStakeholderContext and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Entities
{
    public class StakeholderContextServiceLocator : GlobalLazyComponentForLegacyCode<IStakeholderContext>
    {
    }
}
