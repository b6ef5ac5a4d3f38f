/*
 * Factory contract that builds the concrete levels crumb presenter around an internal levels crumb
 * view.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter
{
    [DefaultAssistedFactoryImplementation(typeof(LevelsCrumbPresenter))]
    interface ILevelsCrumbPresenterFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// The view is the only input, and the presenter comes back as its concrete class.
        /// </summary>
        LevelsCrumbPresenter Create(ILevelsCrumbViewInternal view);
    }
}
