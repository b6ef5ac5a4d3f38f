using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Common.PresentationModel;
using PrireNor.PM.UI.Simulation.WhatIf.PresentationModel;

namespace PrireNor.PM.UI.Simulation.WhatIf.Presenter
{
    /// <summary>
    /// Presenter that runs one simulation per selected scenario and compares the results.
    /// </summary>
    public interface IWhatIfSimulationPresenter : IPresenter<WhatIfPresentationModel, IWhatIfSimulationPresenter>
    {
        /// <summary>
        /// Enables the simulation.
        /// </summary>
        bool CanStartSimulation(List<IdNameItem> selectedScenarios, out string message);

        /// <summary>
        /// Loads the scenarios and start the simulation.
        /// </summary>
        /// <param name="diagramModel">The diagram model.</param>
        /// <param name="diagram">The diagram.</param>
        /// <param name="selectedScenarios">The selected scenarios.</param>
        void LoadScenariosAndStartSimulation(DiagramModel diagramModel, Collaboration diagram, List<IdNameItem> selectedScenarios);

        /// <summary>
        /// Stops the simulation.
        /// </summary>
        void StopSimulation();
    }
}
