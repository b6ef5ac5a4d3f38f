/*
 * Binds the simulation diagram user control to its presentation model, presenter and internal view
 * interface through the generic base view; the parameterless constructor adds no logic of its own.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.Diagram.PresentationModel;
using PrireNor.PM.UI.Simulation.Diagram.Presenter;

namespace PrireNor.PM.UI.Simulation.Diagram.View
{
    internal class SimulationDiagramViewAdapter : AbstractUserControlView
            <SimulationDiagramPresentationModel, SimulationDiagramPresentationModelInternal,
            ISimulationDiagramPresenter, SimulationDiagramPresenter, ISimulationDiagramViewInternal>
    {
        public SimulationDiagramViewAdapter()
        { }
    }
}
