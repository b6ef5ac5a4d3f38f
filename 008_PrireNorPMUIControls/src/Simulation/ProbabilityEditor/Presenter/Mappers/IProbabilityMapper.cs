using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using System.Collections.Generic;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter.Mappers
{
    /// <summary>
    /// Mapper interface for transform the  DiagramContext model into probability editor model
    /// </summary>
    public interface IProbabilityMapper
    {
        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <param name="selectedElement">The selected element.</param>
        /// <param name="diagramContext">The diagram context.</param>
        /// <param name="scenario">The scenario.</param>
        ProbabilityEditorModel GetViewModel(GraphicalElementBase selectedElement, DiagramContext diagramContext,
            Scenario scenario);

        /// <summary>
        /// Despite its name it returns nothing. Its only inputs are the scenario and the
        /// probabilities taken from the view, so its effect lands on those objects, the reverse
        /// direction of GetViewModel.
        /// </summary>
        void GetProbabilitiesFromView(Scenario scenario,
            List<SequenceFlowProbabilityModel> sequenceFlowsProbabilities);
    }
}
