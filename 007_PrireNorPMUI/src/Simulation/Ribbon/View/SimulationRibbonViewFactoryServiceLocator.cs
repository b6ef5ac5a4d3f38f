using PrireNor.Commons.ServiceLocator;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.PM.UI.Simulation.Ribbon.View
{
    /// <summary>
    /// Responsible for bridging between (near) legacy code and our services.
    /// </summary>
    internal class SimulationRibbonViewFactoryServiceLocator : GlobalLazyComponentForLegacyCode<ISimulationRibbonViewFactory>
    {
    }
}
