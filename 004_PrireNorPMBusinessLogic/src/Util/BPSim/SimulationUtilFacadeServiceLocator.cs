/*
 * Gives lazy global access to ISimulationUtilFacade through its inherited locator base.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    public class SimulationUtilFacadeServiceLocator : GlobalLazyComponentForLegacyCode<ISimulationUtilFacade>
    {
    }
}
