using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.Simulation.Results {
    /// <summary>
    /// Results of a simulation run: one entry per process (keyed by the process id) and the
    /// resource statistics.
    /// </summary>
    public class SimulationResults {
        public SimulationResults() {
            ProcessResults = new Dictionary<Guid, ProcessResult>();
            ResourceResults = new List<ResourceStatistics>();
        }

        public Dictionary<Guid, ProcessResult> ProcessResults { get; set; }

        public List<ResourceStatistics> ResourceResults { get; set; }
        // Named by the what-if screens of the modeler UI (007): the scenario the results belong to.
        public string ScenarioName { get; set; }
    }

    /// <summary>
    /// Results of one process: its own statistics and those of the elements it holds.
    /// </summary>
    public class ProcessResult {
        public ProcessResult() {
            ElementResults = new List<ElementStatistics>();
        }

        public GraphicalElementBase Process { get; set; }

        public ProcessStatistics Results { get; set; }

        public List<ElementStatistics> ElementResults { get; set; }
    }
}
