/*
 * Declares the assisted-injection factory for SimulationRibbonView, named by the attribute as its
 * default implementation. Create takes seven ribbon ButtonItem controls and the scenarios
 * RibbonBar from the caller; the arguments are positional, so swapping two buttons would bind the
 * wrong control to a command.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using DevComponents.DotNetBar;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Simulation.Ribbon.View
{
    [DefaultAssistedFactoryImplementation(typeof(SimulationRibbonView))]
    internal interface ISimulationRibbonViewFactory : IAssistedInjectionFactory
    {
        SimulationRibbonView Create(ButtonItem btnRunSimulation, ButtonItem btnWhatIfSimulation, ButtonItem btnCloseSimulationMode, ButtonItem btnManageScenarios, ButtonItem btnScenarioProperties, ButtonItem btnCalendars, ButtonItem btnManageResourcesForSimulation, RibbonBar rbScenarios);
    }
}
