/*
 * Closes the generic GlobalLazyComponentForLegacyCode base over IPlanManager, adding no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Plans
{
    public class PlanManagerServiceLocator : GlobalLazyComponentForLegacyCode<IPlanManager>
    {
    }
}
