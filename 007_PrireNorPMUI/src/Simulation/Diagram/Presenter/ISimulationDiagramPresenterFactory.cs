/*
 * Declares the assisted-injection factory that builds a SimulationDiagramPresenter from a
 * caller-supplied internal diagram view; the attribute names SimulationDiagramPresenter as the
 * factory's default implementation.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Simulation.Diagram.View;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Simulation.Diagram.Presenter
{
    [DefaultAssistedFactoryImplementation(typeof(SimulationDiagramPresenter))]
    internal interface ISimulationDiagramPresenterFactory : IAssistedInjectionFactory
    {
        SimulationDiagramPresenter Create(ISimulationDiagramViewInternal view);
    }
}
