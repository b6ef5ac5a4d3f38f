using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Simulation.Ribbon.PresentationModel
{
    /// <summary>
    /// Holds the simulation ribbon's state: its level, data and current scenario id.
    /// </summary>
    public class SimulationRibbonPresentationModel : IPresentationModel
    {
        /// <summary>
        /// Gets or sets the simulation level.
        /// </summary>
        /// <value>The simulation level.</value>
        public SimulationLevel SimulationLevel { get; set; }

        /// <summary>
        /// Gets or sets the simulation data.
        /// </summary>
        /// <value>The simulation data.</value>
        public BPSimData SimulationData { get; set; }

        /// <summary>
        /// Gets or sets the current scenario id.
        /// </summary>
        /// <value>The current scenario id.</value>
        public string CurrentScenarioId { get; set; }
    }
}
