/*
 * Declares the assisted-injection factory for the simulation diagram view. The attribute maps
 * IView<ISimulationDiagramPresenter> to SimulationDiagramView, and Create takes no caller
 * arguments, returning the view through its interface.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.Diagram.Presenter;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Simulation.Diagram.View
{
    [DefaultAssistedFactoryImplementation(typeof (IView<ISimulationDiagramPresenter>), typeof (SimulationDiagramView))]
    
    internal interface ISimulationDiagramViewFactory : IAssistedInjectionFactory
    {
        IView<ISimulationDiagramPresenter> Create();
    }
}
