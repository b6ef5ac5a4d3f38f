using System;
using PrireNor.PM.BusinessEntities.EventArgs;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter.WebBrowserEventHandling
{
    /// <summary>
    /// Defines the levels crumb events handler
    /// </summary>
    public interface ILevelsCrumbEvents
    {
        /// <summary>
        /// Occurs when [level button clicked].
        /// </summary>
        event EventHandler<ItemEventArgs<SimulationLevel>> LevelButtonClicked;

        /// <summary>
        /// Changes the level.
        /// </summary>
        /// <param name="simulationLevel">The simulation level.</param>
        void ChangeLevel(string simulationLevel);
    }
}
