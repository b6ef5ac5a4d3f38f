using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor
{
    /// <summary>
    /// Defines the element parameters facade.
    /// </summary>
    public interface IBPSimElementParametersFacade
    {
        /// <summary>
        /// Initializes the simulation levels crumb control.
        /// </summary>
        /// <param name="viewToInitialize">The view to initialize.</param>
        void InitializeSimulationLevelsCrumbControl(IView<ILevelsCrumbPresenter> viewToInitialize);
    }
}
