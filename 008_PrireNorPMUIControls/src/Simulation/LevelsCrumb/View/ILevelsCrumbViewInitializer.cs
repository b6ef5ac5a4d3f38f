/*
 * Initializer contract for levels crumb views; its attribute names the same view interface and
 * LevelsCrumbView as the factory does.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View
{
    /// <summary>
    /// Defines the levels crumb's initializer
    /// </summary>
    [DefaultAssistedInitializerImplementation(typeof(IView<ILevelsCrumbPresenter>), typeof(LevelsCrumbView))]
    public interface ILevelsCrumbViewInitializer : IAssistedInjectionInitializer
    {
        /// <summary>
        /// Works on an existing view instead of creating one, unlike the factory's parameterless
        /// Create.
        /// </summary>
        void InitializeDependencies(IView<ILevelsCrumbPresenter> objectToInitialize);
    }
}
