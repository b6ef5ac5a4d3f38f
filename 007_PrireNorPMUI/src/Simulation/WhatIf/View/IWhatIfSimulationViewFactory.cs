/*
 * Declares the assisted-injection factory for the what-if simulation view; the attribute maps
 * IView<IWhatIfSimulationPresenter> to WhatIfSimulationView, and Create takes no caller arguments.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.WhatIf.Presenter;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Simulation.WhatIf.View
{
    [DefaultAssistedFactoryImplementation(typeof (IView<IWhatIfSimulationPresenter>), typeof (WhatIfSimulationView))]
    internal interface IWhatIfSimulationViewFactory : IAssistedInjectionFactory
    {
        IView<IWhatIfSimulationPresenter> Create();
    }
}
