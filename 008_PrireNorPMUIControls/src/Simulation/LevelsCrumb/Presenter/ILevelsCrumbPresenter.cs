using System;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter.WebBrowserEventHandling;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter
{
    /// <summary>
    /// Defines public interfaz the levels crumb
    /// </summary>
    public interface ILevelsCrumbPresenter : IPresenter<
                                LevelsCrumbPresentationModel, 
                                ILevelsCrumbPresenter>
    {
        #region Propertues

        /// <summary>
        /// Gets or sets the name of the active scenario.
        /// </summary>
        /// <value>The name of the active scenario.</value>
        string ActiveScenarioName { get; set; }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when [level changed].
        /// </summary>
        event EventHandler LevelChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Hides the crumb control.
        /// </summary>
        void Hide();
        void Show();
	
	    #endregion
    }
}
