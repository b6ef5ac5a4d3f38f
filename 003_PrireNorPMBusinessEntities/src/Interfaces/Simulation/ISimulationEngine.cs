/*
 * Declares a simulation run split into setup and start. The Start* methods take no arguments, so
 * the file paths and duration must already have been passed to SetupSimulation or
 * SetupWhatIfSimulation. Each start has a plain form and an Async form, and progress arrives
 * through the events.
 */
using PrireNor.PM.BusinessEntities.EventArgs;
using System;

namespace PrireNor.PM.BusinessEntities.Interfaces.Simulation
{
    public interface ISimulationEngine
    {
        event EventHandler<ElementStatisticsEventArgs> ElementStatisticsChanged;
        event EventHandler<SimulationScenarioEventArgs> ScenarioReplicationCompleted;
        event EventHandler SimulationCompleted;
        event EventHandler<ExceptionEventArgs> SimulationFailed;
        event EventHandler SimulationStarted;
        event EventHandler<TokenEventArgs> TokenMoved;
        /// <summary>
        /// TimeChanged carries a double wrapped in ItemEventArgs.
        /// </summary>
        event EventHandler<ItemEventArgs<double>> TimeChanged;

        bool SupressStatisticsEvents { get; set; }

        void SetupSimulation(string pafFilePath, string resultsFilePath, TimeSpan duration);
        void SetupWhatIfSimulation(string pafFilePath);

        void StartSimulation();

        void StartSimulationAsync();

        void StartWhatIfSimulation();

        void StartWhatIfSimulationAsync();

        void StopSimulation();
    }
}
