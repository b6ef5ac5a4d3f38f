/*
 * Declares the assisted-injection factory for the RTD simulation view; the attribute maps
 * IView<ISimulationPresenter> to SimulationView, and Create takes no caller arguments.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Simulation.RTD.Presenter;
using PrireNor.PM.UI.Controls.Common.MVP;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Simulation.RTD.View
{
  [DefaultAssistedFactoryImplementation(typeof(IView<ISimulationPresenter>), typeof(SimulationView))]
  internal interface ISimulationViewFactory : IAssistedInjectionFactory
  {
    IView<ISimulationPresenter> Create();
  }
}
