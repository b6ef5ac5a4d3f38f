using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values;
using System.Collections.Generic;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Calendar = Prirenor.PM.BusinessEntities.Simulation.BPSim.Calendar;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter.Mappers
{
    /// <summary>
    /// Mapper from BPSim model to view model
    /// </summary>
    internal interface IBPSimResourcesToViewModelMapper
    {
        /// <summary>
        /// Gets the simulation resources definitions.
        /// </summary>
        /// <param name="modelResources">The model resources.</param>
        /// <param name="calendars">The calendars.</param>
        /// <param name="simulationLevel">The simulation level.</param>
        ResourcesSimulationParametersDefinition GetDefinitions(ElementCollection<Resource> modelResources,
            List<Calendar> calendars, SimulationLevel simulationLevel);

        /// <summary>
        /// Gets the simulation resources parameters values.
        /// </summary>
        /// <param name="activeScenario">The active scenario.</param>
        /// <param name="definition">The definition.</param>
        ResourcesSimulationParametersValue GetValues(Scenario activeScenario,
            ResourcesSimulationParametersDefinition definition);
    }
}
