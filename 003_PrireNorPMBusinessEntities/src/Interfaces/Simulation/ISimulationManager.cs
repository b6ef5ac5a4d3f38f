/*
 * Declares a simulation controller whose StartSimulation takes the model, collaboration, level and
 * one scenario in a single call, with no separate setup step. SimulationCompleted carries
 * SimulationResultsEventArgs, and statistics, token moves and elapsed time arrive as ItemEventArgs
 * wrappers.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using System;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace PrireNor.PM.BusinessEntities.Interfaces.Simulation
{
    public interface ISimulationManager
    {
        event EventHandler<ItemEventArgs<ElementStatistics>> ElementStatisticsChanged;
        event EventHandler<SimulationResultsEventArgs> SimulationCompleted;
        event EventHandler<ExceptionEventArgs> SimulationFailed;
        event EventHandler SimulationStarted;
        event EventHandler <ItemEventArgs<TokenStatistics>> TokenMoved;
        event EventHandler <ItemEventArgs<double>> ElapsedTimeChanged;

        bool SupressStatisticsEvents { get; set; }
        /// <summary>
        /// CurrentTimeUnit is get-only, so callers can read the TimeUnit but cannot set it.
        /// </summary>
        TimeUnit CurrentTimeUnit { get; }

        void StartSimulation(DiagramModel diagramModel, Collaboration collaboration, SimulationLevel simulationLevel, Scenario scenario);

        void StopSimulation();
    }
}
