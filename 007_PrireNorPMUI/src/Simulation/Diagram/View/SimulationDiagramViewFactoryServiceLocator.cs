namespace PrireNor.PM.UI.Simulation.Diagram.View
{
    using PrireNor.Commons.ServiceLocator;
using Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Used by the ProcessModelerServiceLocators
    /// </summary>
    internal class SimulationDiagramViewFactoryServiceLocator : GlobalLazyComponentForLegacyCode<ISimulationDiagramViewFactory>
    {}
}
