using System;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View
{
    /// <summary>
    /// internal view of Levels Crumb UserControl
    /// </summary>
    public interface ILevelsCrumbViewInternal : IViewInternal<LevelsCrumbPresentationModel,
        LevelsCrumbPresentationModelInternal,
        ILevelsCrumbPresenter,
        LevelsCrumbPresenter,
        ILevelsCrumbViewInternal>
    {
        /// <summary>
        /// Level button click event
        /// </summary>
        event EventHandler<ItemEventArgs<SimulationLevel>> LevelButtonClicked;
    }
}
