/*
 * Runs a what-if simulation of several scenarios of one diagram on the simulation engine and
 * collects the results. RunSimulation assigns BPMN ids, prepares a trimmed clone of each scenario,
 * writes all the clones into one input file and starts the engine asynchronously. From then on,
 * everything arrives through the engine's events. The run's model, collaboration, id dictionary,
 * clones and results live in fields that the event handlers read. _isRunning gates those handlers,
 * so engine events outside a run are dropped and only the first of completion or failure is
 * reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces.Simulation;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using PrireNor.PM.Persistence.DiagramInterchange;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.PM.BusinessLogic.Simulation
{
    /// <summary>
    /// What-if simulation manager: the chosen scenarios of a diagram are written to one BPSim input
    /// file, the engine runs each scenario's replications (an experiment), and each replication's
    /// results, read while the engine holds them, become that scenario's results. Prepared as
    /// SimulationManager prepares a single run (BPMN ids, default trigger counts, parameters the
    /// simulation level does not support removed).
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class WhatIfSimulationManager : IWhatIfSimulationManager
    {
        /// <summary>
        /// Input file of the what-if runs, in the temporary BPSim folder.
        /// </summary>
        public const string InputFileName = "WhatIfInput.xml";

        private readonly ISimulationEngine _simulationEngine;
        private readonly ISimulationInitializer _simulationInitializer;
        private readonly ISimulationUtilFacade _simulationUtilFacade;
        private readonly IStatisticsGenerator _statisticsGenerator;
        private readonly IDefinitionsAdapter _definitionsAdapter;

        private DiagramModel _diagramModel;
        private Collaboration _collaboration;
        private IdDictionary _idDictionary;
        private List<Scenario> _scenarios;
        /// <summary>
        /// Holds one entry per finished replication and is handed over whole when the run
        /// completes.
        /// </summary>
        private List<SimulationResults> _results;
        private bool _isRunning;

        public WhatIfSimulationManager(
            ObjectProvider<ISimulationEngine> simulationEngine,
            ISimulationInitializer simulationInitializer,
            ISimulationUtilFacade simulationUtilFacade,
            IStatisticsGenerator statisticsGenerator,
            IDefinitionsAdapter definitionsAdapter)
        {
            // One engine instance serves the manager's whole lifetime; its events are subscribed
            // here once and never removed.
            _simulationEngine = simulationEngine.GetInstance();
            _simulationInitializer = simulationInitializer;
            _simulationUtilFacade = simulationUtilFacade;
            _statisticsGenerator = statisticsGenerator;
            _definitionsAdapter = definitionsAdapter;

            _simulationEngine.SimulationStarted += SimulationEngine_SimulationStarted;
            _simulationEngine.ScenarioReplicationCompleted += SimulationEngine_ScenarioReplicationCompleted;
            _simulationEngine.SimulationCompleted += SimulationEngine_SimulationCompleted;
            _simulationEngine.SimulationFailed += SimulationEngine_SimulationFailed;
        }

        public event EventHandler<SimulationResultsEventArgs> SimulationCompleted;
        public event EventHandler<ExceptionEventArgs> SimulationFailed;
        public event EventHandler SimulationStarted;
        public event EventHandler<SimulationScenarioEventArgs> ScenarioReplicationCompleted;

        public void RunSimulation(DiagramModel diagramModel, Collaboration collaboration, List<Scenario> whatIfScenarios, PrireNor.PM.BusinessEntities.Interfaces.SimulationLevel simulationLevel)
        {
            // Each call replaces the run state, so a call during a running simulation swaps the
            // lists that the engine handlers use.
            _diagramModel = diagramModel;
            _collaboration = collaboration;
            _results = new List<SimulationResults>();
            _scenarios = new List<Scenario>();
            try
            {
                _isRunning = true;
                // Ids are generated before the scenarios are prepared. The dictionary is kept for
                // GetAllSimulationResults to read each replication's results.
                _idDictionary = new IdManager().GenerateBpmnIds(_collaboration);
                BpmnIdAssociation.GenerateCollaborationAssociations(_collaboration);

                foreach (Scenario scenario in whatIfScenarios)
                {
                    if (!_simulationInitializer.ExistTriggerCountInStartEvent(_collaboration, scenario))
                    {
                        // The default trigger count is added to the caller's scenario itself,
                        // before cloning, so it persists after the run.
                        _simulationInitializer.GenerateDefaultTriggerCountInStartEvent(_collaboration, scenario);
                    }
                    // Only the clone is trimmed of the parameters the level does not support, and
                    // only clones go into the input file and receive results.
                    Scenario tempScenario = scenario.Clone();
                    // The level is converted between the two enum types by numeric value, so both
                    // types must keep the same numbering.
                    _simulationUtilFacade.RemoveInvalidElementParameters(_diagramModel, _collaboration, tempScenario, (SimulationLevel)(int)simulationLevel);
                    _scenarios.Add(tempScenario);
                }

                var doc = DISerializationUtil.Serialize(_definitionsAdapter.GeneratePAF(_diagramModel, _collaboration, _scenarios));
                var bpsimFolder = Path.Combine(DiagramModel.TEMP_PATH, SimulationManager.SimulationFolder);
                // Creating an existing folder is harmless, and every run overwrites the input
                // file.
                Directory.CreateDirectory(bpsimFolder);
                var inputFile = Path.Combine(bpsimFolder, InputFileName);
                doc.Save(inputFile);

                _simulationEngine.SetupWhatIfSimulation(inputFile);
                // Returns at once. The start, per-replication results, completion and failure all
                // come back through the engine events.
                _simulationEngine.StartWhatIfSimulationAsync();
            }
            catch (Exception ex)
            {
                // Any failure while preparing is reported through SimulationFailed on the caller's
                // thread rather than thrown.
                _isRunning = false;
                OnSimulationFailed(ex);
            }
        }

        public void StopSimulation()
        {
            // Only asks the engine to stop; _isRunning stays set until the engine reports
            // completion or failure.
            _simulationEngine.StopSimulation();
        }

        private void OnSimulationFailed(Exception ex)
        {
            if (SimulationFailed != null)
            {
                SimulationFailed(this, new ExceptionEventArgs { Exception = ex });
            }
        }

        private void SimulationEngine_SimulationStarted(object sender, EventArgs e)
        {
            if (_isRunning && SimulationStarted != null)
            {
                SimulationStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The engine names the scenario by its id and deletes the results file once this returns.
        /// </summary>
        private void SimulationEngine_ScenarioReplicationCompleted(object sender, SimulationScenarioEventArgs e)
        {
            if (!_isRunning)
            {
                return;
            }
            // Matched against the clones. A replication of an unknown scenario adds no results but
            // is still forwarded.
            Scenario scenario = _scenarios.Find(s => s.Id == e.ScenarioName);
            if (scenario != null)
            {
                var resultsDoc = new XmlDocument();
                // With no resolver, external DTDs and entities in the results file are not
                // fetched.
                resultsDoc.XmlResolver = null;
                resultsDoc.Load(e.ResultsFileName);
                // The results text is stored on the clone, so the caller's scenario does not get
                // it. Each replication overwrites this text, while _results keeps one entry per
                // replication, for example three entries for three replications.
                scenario.SimulationResult = resultsDoc.OuterXml;
                _results.Add(_statisticsGenerator.GetAllSimulationResults(_diagramModel, _collaboration, scenario, _idDictionary, resultsDoc));
            }
            if (ScenarioReplicationCompleted != null)
            {
                ScenarioReplicationCompleted(this, e);
            }
        }

        private void SimulationEngine_SimulationCompleted(object sender, EventArgs e)
        {
            if (!_isRunning)
            {
                return;
            }
            // Cleared before raising, so later engine events are ignored and a handler can start a
            // new run.
            _isRunning = false;
            if (SimulationCompleted != null)
            {
                SimulationCompleted(this, new SimulationResultsEventArgs { Results = _results });
            }
        }

        private void SimulationEngine_SimulationFailed(object sender, ExceptionEventArgs e)
        {
            if (!_isRunning)
            {
                return;
            }
            _isRunning = false;
            OnSimulationFailed(e.Exception);
        }
    }
}
