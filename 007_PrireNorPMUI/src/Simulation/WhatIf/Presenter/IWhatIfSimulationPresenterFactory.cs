/*
 * Declares the assisted-injection factory that builds a WhatIfSimulationPresenter from a
 * caller-supplied IWhatIfSimulationViewInternal, with WhatIfSimulationPresenter named by the
 * attribute as the default implementation.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Simulation.WhatIf.View;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Simulation.WhatIf.Presenter
{
    [DefaultAssistedFactoryImplementation(typeof(WhatIfSimulationPresenter))]
    internal interface IWhatIfSimulationPresenterFactory : IAssistedInjectionFactory
    {
        WhatIfSimulationPresenter Create(IWhatIfSimulationViewInternal view);
    }
}
