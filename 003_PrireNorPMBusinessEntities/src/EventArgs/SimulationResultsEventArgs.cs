using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Simulation.Results;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// Simulation Results Event
    /// </summary>
    public class SimulationResultsEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets or sets the results.
        /// </summary>
        /// <value>The results.</value>
        public List<PrireNor.PM.BusinessEntities.Simulation.Results.SimulationResults> Results { get; set; }
    }
}
