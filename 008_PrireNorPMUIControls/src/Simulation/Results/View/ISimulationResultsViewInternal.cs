using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.Results.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.Results.Presenter;

namespace PrireNor.PM.UI.Controls.Simulation.Results.View
{
    /// <summary>
    /// internal view of the simulation results UserControl
    /// </summary>
    internal interface ISimulationResultsViewInternal : IViewInternal<ResultsPresentationModel,
        ResultsPresentationModelInternal,
        ISimulationResultPresenter,
        SimulationResultPresenter,
        ISimulationResultsViewInternal>
    {
    }
}
