using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.Diagram.PresentationModel;

namespace PrireNor.PM.UI.Simulation.Diagram.Presenter
{
    /// <summary>
    /// Presenter for the diagram shown in simulation mode, deciding which elements take simulation
    /// data.
    /// </summary>
    public interface ISimulationDiagramPresenter : IPresenter<SimulationDiagramPresentationModel, ISimulationDiagramPresenter>
    {
        /// <summary>
        /// Gets a value indicating if the element is enabled to edit Statistics
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        bool IsEnabledForProbability(GraphicalElementBase element);
    }
}
