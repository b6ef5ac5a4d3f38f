/*
 * Maps simulation results into a results container for one simulation level, and supplies default
 * cell and font colors as strings.
 */
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.UI.Controls.Simulation.Common.UILogic
{
    public interface ISimulationResultsMapper
    {
        string GetDefaultCellColor();

        string GetDefaultFontColor();

        /// <summary>
        /// The same results yield different containers for different simulation levels.
        /// </summary>
        ResultsContainer GetViewModel(SimulationResults simulationResults, SimulationLevel simulationLevel);
    }
}
