/*
 * Declares the mapper from simulation statistics to RTD presentation models. One overload turns a
 * single element's statistics into ElementResultsValues, the other a whole SimulationResults into
 * an RTDResultsModel, both at a given SimulationLevel.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using PrireNor.PM.BusinessEntities.Simulation.Results;

namespace PrireNor.PM.UI.Simulation.RTD.Presenter.Mappers
{
    internal interface IResultsMapper
    {
        /// <summary>
        /// Translates ElementResults into its view Model
        /// </summary>
        /// <param name="elementStatistics"></param>
        /// <returns></returns>
        ElementResultsValues ToPresentationModel(ElementStatistics elementStatistics,
                                                 SimulationLevel simulationLevel);
        RTDResultsModel ToPresentationModel(SimulationResults simulationResults, SimulationLevel simulationLevel);

        /// <summary>
        /// Updates an existing RTDResultsModel with resource statistics instead of returning a new
        /// model.
        /// </summary>
        void UpdateResourceStatistics(RTDResultsModel resultsModel, ResourceStatistics resourceStatistics);

    }
}
