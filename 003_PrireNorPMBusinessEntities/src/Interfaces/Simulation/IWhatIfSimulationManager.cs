/*
 * Declares running a list of what-if scenarios in one RunSimulation call over a model and
 * collaboration at a given SimulationLevel. ScenarioReplicationCompleted uses the same
 * SimulationScenarioEventArgs as the engine's event of that name, and SimulationCompleted delivers
 * results.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Interfaces.Simulation
{
    public interface IWhatIfSimulationManager
    {
        event EventHandler<SimulationResultsEventArgs> SimulationCompleted;
        event EventHandler<ExceptionEventArgs> SimulationFailed;
        event EventHandler SimulationStarted;
        event EventHandler<SimulationScenarioEventArgs> ScenarioReplicationCompleted;

        void RunSimulation(DiagramModel diagramModel, Collaboration collaboration, List<Scenario> whatIfScenarios, SimulationLevel simulationLevel);

        void StopSimulation();
    }
}
