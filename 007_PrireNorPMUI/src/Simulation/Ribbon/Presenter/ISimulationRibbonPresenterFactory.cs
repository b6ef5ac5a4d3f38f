/*
 * Declares the assisted-injection factory that builds a SimulationRibbonPresenter from a
 * caller-supplied ISimulationRibbonViewInternal, with SimulationRibbonPresenter named by the
 * attribute as the default implementation.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Simulation.Ribbon.View;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Simulation.Ribbon.Presenter
{
    [DefaultAssistedFactoryImplementation(typeof(SimulationRibbonPresenter))]
    internal interface ISimulationRibbonPresenterFactory : IAssistedInjectionFactory
    {
        SimulationRibbonPresenter Create(ISimulationRibbonViewInternal view);
    }
}
