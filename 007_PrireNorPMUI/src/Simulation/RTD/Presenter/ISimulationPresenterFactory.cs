/*
 * Declares the assisted-injection factory that builds a SimulationPresenter around a
 * caller-supplied ISimulationViewInternal, with SimulationPresenter named by the attribute as the
 * default implementation.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using PrireNor.PM.UI.Simulation.RTD.View;
using PrireNor.PM.UI.Simulation.RTD.Presenter;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Simulation.RTD.Presenter
{
  [DefaultAssistedFactoryImplementation(typeof(SimulationPresenter))]
  internal interface ISimulationPresenterFactory : IAssistedInjectionFactory
  {
    /// <summary>
    /// Returns the concrete SimulationPresenter rather than the ISimulationPresenter interface.
    /// </summary>
    SimulationPresenter Create(ISimulationViewInternal view);
  }
}
