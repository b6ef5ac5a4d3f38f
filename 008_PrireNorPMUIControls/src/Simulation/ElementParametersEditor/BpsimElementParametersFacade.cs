/*
 * Gives callers one entry point for setting up the simulation levels crumb control. The facade
 * keeps the initializer it receives through its constructor and hands each view it is given to
 * that initializer's InitializeDependencies.
 */
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor
{
    /// <summary>
    /// The attribute marks this class as a default interface implementation, with its lifetime
    /// scope set to Singleton.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class BPSimElementParametersFacade : IBPSimElementParametersFacade
    {
        #region Attributes

        private ILevelsCrumbViewInitializer _levelsCrumbViewInitializer;

        #endregion

        internal BPSimElementParametersFacade(ILevelsCrumbViewInitializer levelsCrumbViewInitializer)
        {
            _levelsCrumbViewInitializer = levelsCrumbViewInitializer;
        }

        public void InitializeSimulationLevelsCrumbControl(IView<ILevelsCrumbPresenter> viewToInitialize)
        {
            // The facade does no checks of its own, so the view is passed straight to the
            // initializer whether or not it is null.
            _levelsCrumbViewInitializer.InitializeDependencies(viewToInitialize);
        }
    }
}
