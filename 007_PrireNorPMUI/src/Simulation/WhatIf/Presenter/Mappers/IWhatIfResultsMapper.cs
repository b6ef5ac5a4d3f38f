using System.Collections.Generic;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.Simulation.Results;

namespace PrireNor.PM.UI.Simulation.WhatIf.Presenter.Mappers
{
    /// <summary>
    /// Combines the results of several scenario runs into one container for comparison.
    /// </summary>
    internal interface IWhatIfResultsMapper
    {
        /// <summary>
        /// Colours used to draw resources in the comparison charts.
        /// </summary>
        List<string> ResourceColors { get; set; }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <param name="simulationResults">The simulation results.</param>
        /// <param name="simulationLevel">The simulation level.</param>
        /// <returns></returns>
        ResultsContainer GetViewModel(List<SimulationResults> simulationResults, SimulationLevel simulationLevel);
    }
}
