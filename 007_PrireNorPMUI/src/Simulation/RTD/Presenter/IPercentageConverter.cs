using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
namespace PrireNor.PM.UI.Simulation.RTD.Presenter
{
    /// <summary>
    /// Writes element results into the live results model and sets the profile time unit from those
    /// results.
    /// </summary>
    public interface IPercentageConverter
    {
        /// <summary>
        /// Update Elements result in the ResultsModel, infer the profiles TimeUnit in elements results.
        /// </summary>
        /// <param name="simulationResults">Base elements results.</param>
        /// <param name="resultsModel">Results instance where update elements and profile timeunit.</param>
        void UpdateElementResults(SimulationResults simulationResults, RTDResultsModel resultsModel);

        /// <summary>
        /// Update Elements result in the ResultsModel, infer the profiles TimeUnit in elements results.
        /// </summary>
        /// <param name="processStatistics">Base elements statistics.</param>
        /// <param name="resultsModel">Results instance where update elements and profile timeunit.</param>
        void UpdateElementResults(ElementStatistics processStatistics, RTDResultsModel resultsModel);
    }
}
