/*
 * Event data naming a simulation scenario, its results file and a replication number.
 */
using System;

namespace PrireNor.PM.BusinessEntities.EventArgs {
    public class SimulationScenarioEventArgs : System.EventArgs {
        public string ScenarioName { get; set; }

        public string ResultsFileName { get; set; }

        public int ReplicationNumber { get; set; }
    }
}
