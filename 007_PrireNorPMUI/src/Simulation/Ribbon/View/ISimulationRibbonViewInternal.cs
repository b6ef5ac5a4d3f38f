using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.Ribbon.PresentationModel;
using PrireNor.PM.UI.Simulation.Ribbon.Presenter;

namespace PrireNor.PM.UI.Simulation.Ribbon.View
{
    /// <summary>
    /// Operations the simulation ribbon presenter calls on its view.
    /// </summary>
    internal interface ISimulationRibbonViewInternal : IViewInternal<SimulationRibbonPresentationModel,
        SimulationRibbonPresentationModelInternal, ISimulationRibbonPresenter, SimulationRibbonPresenter,
        ISimulationRibbonViewInternal>
    {
    }
}
