/*
 * Factory contract for the levels crumb view; its attribute pairs IView<ILevelsCrumbPresenter>
 * with LevelsCrumbView as the implementation type.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter;
using PrireNor.PM.UI.Controls.Common.MVP;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View
{
    /// <summary>
    /// Defines the levels crumb's view factory
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(IView<ILevelsCrumbPresenter>), typeof(LevelsCrumbView))]
    public interface ILevelsCrumViewFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// Takes no arguments and returns the view typed by its public presenter interface.
        /// </summary>
        IView<ILevelsCrumbPresenter> Create();
    }
}
