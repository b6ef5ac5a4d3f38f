using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.Diagram.PresentationModel;
using PrireNor.PM.UI.Simulation.Diagram.Presenter;

namespace PrireNor.PM.UI.Simulation.Diagram.View
{
    /// <summary>
    /// Operations the simulation diagram presenter calls on its view.
    /// </summary>
    internal interface ISimulationDiagramViewInternal : IViewInternal<SimulationDiagramPresentationModel,
        SimulationDiagramPresentationModelInternal, ISimulationDiagramPresenter, SimulationDiagramPresenter,
        ISimulationDiagramViewInternal>
    {
    }
}
