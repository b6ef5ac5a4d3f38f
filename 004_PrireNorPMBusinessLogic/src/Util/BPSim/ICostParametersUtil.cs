using PrireNor.PM.BusinessEntities.Simulation.Results;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// Provides utilities to update the cost parameters of a scenario and the statistics of the simulation results.
    /// </summary>
    public interface ICostParametersUtil
    {
        /// <summary>
        /// Calculate all cost statistics results.
        /// </summary>
        /// <param name="scenario">The scenario to query.</param>
        /// <param name="simulationResults">The simulation results to update cost statistics.</param>
        void CalculateCostStatistics(Scenario scenario, SimulationResults simulationResults);

        /// <summary>
        /// Calculate all cost statistics results for an especific element.
        /// </summary>
        /// <param name="scenario">The simulation results to query.</param>
        /// <param name="elementStatistics">The element statistics to update cost statistics.</param>
        void CalculateCostStatistics(Scenario scenario, ElementStatistics elementStatistics);

        /// <summary>
        /// Gets the cost per hour.
        /// </summary>
        /// <param name="costValuePerScenarioUnit">The cost value per scenario unit.</param>
        /// <param name="scenarioBaseTimeUnit">The scenario base time unit.</param>
        /// <returns>The cost per hour</returns>
        double GetCostPerHour(double costValuePerScenarioUnit, TimeUnit scenarioBaseTimeUnit);

        /// <summary>
        /// Gets the cost per scenario units.
        /// </summary>
        /// <param name="costValuePerHour">The cost value per hour.</param>
        /// <param name="scenarioBaseTimeUnit">The scenario base time unit.</param>
        /// <returns>The cost per scenario units.</returns>
        double GetCostPerScenarioUnits(double costValuePerHour, TimeUnit scenarioBaseTimeUnit);

        /// <summary>
        /// Updates the cost parameters based on a base time unit.
        /// </summary>
        /// <param name="scenario">The scenario to update the cost parameters.</param>
        /// <param name="timeUnit">The time unit.</param>
        void UpdateCostParameters(Scenario scenario, TimeUnit timeUnit);
    }
}
