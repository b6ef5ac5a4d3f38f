using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.Results.Presenter;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.Results.View
{
    /// <summary>
    /// Factory for simulation's result view
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(IView<ISimulationResultPresenter>), typeof(SimulationResultsView))]
    public interface ISimulationResultsViewFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// creates the specified view.
        /// </summary>
        IView<ISimulationResultPresenter> Create();
    }
}
