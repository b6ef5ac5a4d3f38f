/*
 * Declares the simulation results presenter and its injection factory, which builds the default
 * SimulationResultPresenter around an internal results view.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.Results.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.Results.View;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.Results.Presenter
{
    /// <summary>
    /// Presenter paired with ResultsPresentationModel.
    /// </summary>
    public interface ISimulationResultPresenter : IPresenter<ResultsPresentationModel,
        ISimulationResultPresenter>
    {
        /// <summary>
        /// Receives the ResultsContainer whose data the presenter shows.
        /// </summary>
        void SetResults(ResultsContainer results);
    }

    /// <summary>
    /// Factory for simulation results views
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(SimulationResultPresenter))]
    internal interface ISimulationResultPresenterFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// The caller supplies the view; the attribute maps this method to
        /// SimulationResultPresenter.
        /// </summary>
        SimulationResultPresenter Create(ISimulationResultsViewInternal view);
    }
}
