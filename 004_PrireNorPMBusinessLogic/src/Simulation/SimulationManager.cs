/*
 * Runs a BPSim simulation for a collaboration and turns the engine's events into statistics about
 * the model's own elements. StartSimulation gives the collaboration BPMN ids and completes the
 * scenario. It writes a cleaned copy of the model as XML input to a temporary folder and then
 * starts the engine, which runs asynchronously. The model, collaboration and id dictionary stay in
 * fields that every engine handler reads to map engine ids back to elements. The _isRunning flag
 * gates every handler: it is set before preparation and cleared when preparation throws or
 * completion is handled. Only one run's state is held at a time, so a second StartSimulation
 * overwrites the first.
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
using PrireNor.PM.BusinessLogic.Simulation.Results;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using PrireNor.PM.Persistence.DiagramInterchange;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.PM.BusinessLogic.Simulation
{
    /// <summary>
    /// Simulation manager
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SimulationManager : ISimulationManager
    {
        #region Constants
        /// <summary>
        /// Simulation folder
        /// </summary>
        public const string SimulationFolder = "BPSim";

        /// <summary>
        /// Input file name
        /// </summary>
        public const string InputFileName = "Input.xml";

        /// <summary>
        /// Result files name
        /// </summary>
        public const string ResultFileName = "Results.xml";
        #endregion

        #region Variables
        /// <summary>
        /// Set by StartSimulation together with the collaboration and id dictionary; the engine
        /// handlers read them to resolve the element ids carried by engine events.
        /// </summary>
        private DiagramModel _diagramModel;
        private Collaboration _collaboration;
        /// <summary>
        /// Dictionary returned by GenerateBpmnIds; engine events name elements by BPMN id, and the
        /// statistics generator resolves those ids to model elements through it.
        /// </summary>
        private IdDictionary _idDictionary;
        private string _modelTempPath;
        /// <summary>
        /// Set during StartSimulation and read by the completion handler, which loads the results
        /// file the engine wrote at this path.
        /// </summary>
        private string _resultsFilePath;
        /// <summary>
        /// Gate checked first in every engine handler; while false, engine events are dropped
        /// rather than forwarded.
        /// </summary>
        private bool _isRunning;
        private SimulationLevel _simulationLevel;
        /// <summary>
        /// Only assigned when the scenario carries at least one duration item; otherwise it keeps
        /// the previous run's value or the enum default.
        /// </summary>
        private TimeUnit _currentTimeUnit;
        private IDefinitionsAdapter _definitionsAdapter;
        private ISimulationEngine _simulationEngine;
        private IElementStatisticsMapper _elementStatisticsMapper;
        private ISimulationInitializer _simulationInitializer;
        private ISimulationUtilFacade _simulationUtilFacade;
        private IStatisticsGenerator _statisticsGenerator;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="simulationEngine"></param>
        /// <param name="elementStatisticsMapper"></param>
        /// <param name="simulationInitializer"></param>
        /// <param name="simulationUtilFacade"></param>
        /// <param name="statisticsGenerator"></param>
        /// <param name="definitionsAdapter"></param>
        public SimulationManager(
            ObjectProvider<ISimulationEngine> simulationEngine,
            IElementStatisticsMapper elementStatisticsMapper,
            ISimulationInitializer simulationInitializer,
            ISimulationUtilFacade simulationUtilFacade,
            IStatisticsGenerator statisticsGenerator,
            IDefinitionsAdapter definitionsAdapter
            )
        {
            // The engine instance is taken once from the provider, so all runs of this manager
            // share it and its SupressStatisticsEvents setting.
            _simulationEngine = simulationEngine.GetInstance();
            _elementStatisticsMapper = elementStatisticsMapper;
            _simulationInitializer = simulationInitializer;
            _simulationUtilFacade = simulationUtilFacade;
            _statisticsGenerator = statisticsGenerator;
            _definitionsAdapter = definitionsAdapter;

            // Subscribed once here rather than per run; the handlers below filter by _isRunning
            // instead of subscribing and unsubscribing around each simulation.
            _simulationEngine.ElementStatisticsChanged += SimulationEngine_ElementStatisticsChanged;
            _simulationEngine.SimulationCompleted += SimulationEngine_SimulationCompleted;
            _simulationEngine.SimulationFailed += SimulationEngine_SimulationFailed;
            _simulationEngine.SimulationStarted += SimulationEngine_SimulationStarted;
            _simulationEngine.TokenMoved += SimulationEngine_TokenMoved;
            _simulationEngine.TimeChanged += SimulationEngine_TimeChanged;

            _isRunning = false;
        }
        #endregion

        #region Events

        /// <summary>
        /// Event started when an element change its statistics
        /// </summary>
        public event EventHandler<ItemEventArgs<ElementStatistics>> ElementStatisticsChanged;

        /// <summary>
        /// Event raised when simulation completes successfully.
        /// </summary>
        public event EventHandler<SimulationResultsEventArgs> SimulationCompleted;

        /// <summary>
        /// Event raised when simulation ends because an error.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> SimulationFailed;

        /// <summary>
        /// Event raised when simulation is starting.
        /// </summary>
        public event EventHandler SimulationStarted;

        /// <summary>
        /// Event raised when a token is moved from one element to the next one.
        /// </summary>
        public event EventHandler<ItemEventArgs<TokenStatistics>> TokenMoved;

        /// <summary>
        /// Event raised when a new timeunit is processed.
        /// </summary>
        public event EventHandler<ItemEventArgs<double>> ElapsedTimeChanged;
        #endregion

        #region Event raisers
        /// <summary>
        /// Raises <see cref="ElementStatisticsChanged"/> event.
        /// </summary>
        /// <param name="args"></param>
        protected void OnElementStatisticsChanged(ItemEventArgs<ElementStatistics> args)
        {
            if (ElementStatisticsChanged != null)
            {
                ElementStatisticsChanged(this, args);
            }
        }

        /// <summary>
        /// Raises <see cref="SimulationCompleted"/> event.
        /// </summary>
        /// <param name="args"></param>
        protected void OnSimulationCompleted(SimulationResultsEventArgs args)
        {
            if (SimulationCompleted != null)
            {
                SimulationCompleted(this, args);
            }
        }

        /// <summary>
        /// Raises <see cref="SimulationFailed"/> event.
        /// </summary>
        /// <param name="args"></param>
        protected void OnSimulationFailed(ExceptionEventArgs args)
        {
            if (SimulationFailed != null)
            {
                SimulationFailed(this, args);
            }
        }

        /// <summary>
        /// Raises <see cref="SimulationStarted"/> event.
        /// </summary>
        protected void OnSimulationStarted()
        {
            if (SimulationStarted != null)
            {
                // Unlike the other raisers, this passes null as sender, so SimulationStarted
                // listeners cannot rely on the sender argument.
                SimulationStarted(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises <see cref="TokenMoved"/> event.
        /// </summary>
        /// <param name="args"></param>
        protected void OnTokenMoved(ItemEventArgs<TokenStatistics> args)
        {
            if (TokenMoved != null)
            {
                TokenMoved(this, args);
            }
        }

        /// <summary>
        /// Raises <see cref="ElapsedTimeChanged"/> event.
        /// </summary>
        /// <param name="args"></param>
        protected void OnElapsedTimeChanged(ItemEventArgs<double> args)
        {
            if (ElapsedTimeChanged != null)
            {
                ElapsedTimeChanged(this, args);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// If true, element statistics changed events are not sent when running the simulations.
        /// </summary>
        public bool SupressStatisticsEvents
        {
            // Forwards straight to the engine, so the setting is stored there and carries over
            // from one run to the next.
            get { return _simulationEngine.SupressStatisticsEvents; }
            set { _simulationEngine.SupressStatisticsEvents = value; }
        }

        /// <summary>
        /// Returns the currrent simulation time unit.
        /// </summary>
        public TimeUnit CurrentTimeUnit
        {
            // Base time unit of the last started scenario that had a duration; see the field for
            // when it is left unchanged.
            get { return _currentTimeUnit; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// ISimulationManager (003) names the run level with Interfaces.SimulationLevel (Level1..Level4); its
        /// values stand in the order of the BPSim level (Low, Medium, High, Custom) the run uses.
        /// </summary>
        void ISimulationManager.StartSimulation(DiagramModel diagramModel, Collaboration collaboration, PrireNor.PM.BusinessEntities.Interfaces.SimulationLevel simulationLevel, Scenario scenario)
        {
            // The cast goes through int, so the two enums are matched by numeric value, not by
            // name; a value with no counterpart passes through unchecked.
            StartSimulation(diagramModel, collaboration, (SimulationLevel)(int)simulationLevel, scenario);
        }

        /// <summary>
        /// Starts the simulation of a process model.
        /// </summary>
        /// <param name="diagramModel">Diagram with process model.</param>
        /// <param name="collaboration">Collboration to simulate.</param>
        /// <param name="scenario">BpSim scenario to simulate.</param>
        /// <param name="simulationLevel">Simulation level</param>
        public void StartSimulation(DiagramModel diagramModel, Collaboration collaboration, SimulationLevel simulationLevel, Scenario scenario)
        {
            // These fields are assigned before the try block, so they hold the latest request even
            // if preparation then fails.
            _diagramModel = diagramModel;
            _collaboration = collaboration;
            _modelTempPath = DiagramModel.TEMP_PATH;
            _simulationLevel = simulationLevel;

            try
            {
                // Raised before preparation so engine events fired during setup and start already
                // pass the handlers' gate; the catch below resets it.
                _isRunning = true;

                //Ensure that collaboration has BPMN Ids.
                var idManager = new IdManager();
                // The returned dictionary is kept for the handlers, which need it to translate the
                // engine's BPMN ids back into model elements.
                _idDictionary = idManager.GenerateBpmnIds(_collaboration);

                BpmnIdAssociation.GenerateCollaborationAssociations(_collaboration);

                // The default trigger count is written into the passed scenario before cloning, so
                // the caller's scenario keeps it and the clone contains it too.
                if (!_simulationInitializer.ExistTriggerCountInStartEvent(_collaboration, scenario))
                {
                    _simulationInitializer.GenerateDefaultTriggerCountInStartEvent(_collaboration, scenario);
                }

                // Parameter removal and PAF export below work on this clone, not on the passed
                // scenario object.
                var tempScenario = scenario.Clone();

                //Remove parameters on elements that don't support them
                _simulationUtilFacade.RemoveInvalidElementParameters(_diagramModel, _collaboration, tempScenario, _simulationLevel);

                // The PAF model is built from the cleaned clone, so parameters the chosen level
                // rejects never reach the engine input.
                var pafModel = _definitionsAdapter.GeneratePAF(diagramModel, _collaboration, tempScenario);
                var doc = DISerializationUtil.Serialize(pafModel);

                //Path of the temporary BPSim folder.
                var bpsimFolder = Path.Combine(_modelTempPath, SimulationFolder);
                var inputFile = Path.Combine(bpsimFolder, InputFileName);

                // The folder and file names are fixed, so every run writes to the same input path
                // under the temporary directory.
                if (!Directory.Exists(bpsimFolder))
                {
                    Directory.CreateDirectory(bpsimFolder);
                }

                //Save to file.
                if (File.Exists(inputFile))
                {
                    // Any input left by an earlier run is deleted first, so the engine reads only
                    // this run's serialized model.
                    File.Delete(inputFile);
                }

                doc.Save(inputFile);

                // The engine writes its results here; the completion handler reads the same path.
                _resultsFilePath = Path.Combine(bpsimFolder, ResultFileName);

                // Default run length of 30 days, used when the scenario gives no duration or its
                // first duration item is not a DurationParameter.
                var simulationTime = new TimeSpan(30, 0, 0, 0);

                DurationParameter dParameter = null;
                // Only the first duration item is read. The time unit is taken as soon as any item
                // exists, even when that item turns out not to be a DurationParameter.
                if (tempScenario.ScenarioParameters != null && tempScenario.ScenarioParameters.Duration != null && tempScenario.ScenarioParameters.Duration.Items != null && tempScenario.ScenarioParameters.Duration.Items.Count > 0)
                {
                    _currentTimeUnit = tempScenario.ScenarioParameters.BaseTimeUnit;
                    dParameter = tempScenario.ScenarioParameters.Duration.Items[0] as DurationParameter;
                    if (dParameter != null)
                    {
                        // XmlConvert parses an ISO 8601 duration, for example "P7D" gives 7 days
                        // and "PT8H" gives 8 hours; a malformed value throws and ends in the catch
                        // below.
                        simulationTime = System.Xml.XmlConvert.ToTimeSpan(dParameter.Value);
                    }
                }

                //Run simulation
                _simulationEngine.SetupSimulation(inputFile, _resultsFilePath, simulationTime);
                // Returns before the simulation ends; progress, results and failures arrive later
                // through the engine events handled below.
                _simulationEngine.StartSimulationAsync();
            }
            catch (Exception ex)
            {
                // Preparation errors are not rethrown; callers learn of them only through
                // SimulationFailed, with the gate closed again.
                _isRunning = false;
                OnSimulationFailed(new ExceptionEventArgs()
                {
                    Exception = ex
                });
            }
        }

        /// <summary>
        /// Stop the simulation of the model.
        /// </summary>
        public void StopSimulation()
        {
            // Only forwards to the engine; _isRunning is not changed here, so the handlers still
            // pass on whatever the engine raises afterwards.
            _simulationEngine.StopSimulation();
        }
        #endregion

        #region Events handlers

        /// <summary>
        /// Handles the event that the statistics changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulationEngine_ElementStatisticsChanged(object sender, ElementStatisticsEventArgs e)
        {
            if (!_isRunning)
            {
                return;
            }

            // A null result means no statistics could be built for this element id, and then no
            // event is raised.
            var elementStatistics = _statisticsGenerator.CreateElementStatistics(_diagramModel, _collaboration, _idDictionary, e.ElementData, e.ElementId);

            if (elementStatistics != null)
            {
                // Costs are calculated against the collaboration's active scenario, not the
                // cleaned clone that was exported to the engine.
                _simulationUtilFacade.CalculateCostStatistics(_collaboration.BPSimData.GetActiveScenario(), elementStatistics);
                OnElementStatisticsChanged(new ItemEventArgs<ElementStatistics>()
                {
                    Item = elementStatistics
                });
            }
        }

        /// <summary>
        /// Handles the event that the simulation has been completed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulationEngine_SimulationCompleted(object sender, System.EventArgs e)
        {
            if (!_isRunning)
            {
                return;
            }

            //Load results in bpsim xml
            var resultsDoc = new XmlDocument();
            // With no resolver, DTDs and external entities referenced by the results file are not
            // fetched while loading.
            resultsDoc.XmlResolver = null;
            // Load throws if the engine wrote no file here; nothing in this handler catches it.
            resultsDoc.Load(_resultsFilePath);
            Scenario scenario = _collaboration.BPSimData.GetActiveScenario();
            // The raw results XML is stored as a string on the active scenario before the
            // statistics are generated from the same document.
            scenario.SimulationResult = resultsDoc.OuterXml;

            //Generate results
            var results = _statisticsGenerator.GetAllSimulationResults(_diagramModel, _collaboration, scenario, _idDictionary, resultsDoc);
            // Cleared only after the results are generated, so events the engine raises after
            // completion are dropped.
            _isRunning = false;
            // The single run's results are wrapped in a one-item list to match the event's
            // collection property.
            OnSimulationCompleted(new SimulationResultsEventArgs()
                {
                    Results = new List<SimulationResults>() { results }
                });
        }

        /// <summary>
        /// Handles the simulation failed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulationEngine_SimulationFailed(object sender, ExceptionEventArgs e)
        {
            if (!_isRunning)
            {
                return;
            }

            // The engine's own arguments, with its exception, are passed on unchanged.
            OnSimulationFailed(e);
        }

        /// <summary>
        /// Handles the simulation started event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulationEngine_SimulationStarted(object sender, System.EventArgs e)
        {
            if (!_isRunning)
            {
                return;
            }

            OnSimulationStarted();
        }

        /// <summary>
        /// Handles the token moved event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulationEngine_TokenMoved(object sender, TokenEventArgs e)
        {
            if (!_isRunning)
            {
                return;
            }

            // Previous and current elements stay null when the event has no id or the id cannot be
            // resolved through the dictionary.
            var tokenStatistics = new TokenStatistics()
            {
                TokenId = e.TokenId,
                Time = e.Time,
            };

            if (!string.IsNullOrEmpty(e.PreviousElementId))
            {
                var elementId = _statisticsGenerator.GetElementId(_idDictionary, e.PreviousElementId);
                if (elementId.HasValue)
                {
                    tokenStatistics.PreviousElement = _statisticsGenerator.GetElement(_collaboration, elementId.Value);
                }
            }

            if (!string.IsNullOrEmpty(e.CurrentElementId))
            {
                var elementId = _statisticsGenerator.GetElementId(_idDictionary, e.CurrentElementId);
                if (elementId.HasValue)
                {
                    tokenStatistics.CurrentElement = _statisticsGenerator.GetElement(_collaboration, elementId.Value);
                }
            }

            OnTokenMoved(new ItemEventArgs<TokenStatistics>() { Item = tokenStatistics });

            // Only tasks and subprocesses refresh statistics, and the previous element wins: when
            // a token moves from task A to task B, only A's statistics are rebuilt. B's are
            // rebuilt only when the token comes from a non-task element such as a gateway.
            if (tokenStatistics.PreviousElement != null && (tokenStatistics.PreviousElement.ElementType == ElementType.AbstractTask || tokenStatistics.PreviousElement.ElementType == ElementType.SubProcess))
            {
                var elementStatistics = _statisticsGenerator.CreateElementStatistics(_diagramModel, _collaboration, _idDictionary, e.PreviousElementData, e.PreviousElementId);
                if (elementStatistics != null)
                {
                    _simulationUtilFacade.CalculateCostStatistics(_collaboration.BPSimData.GetActiveScenario(), elementStatistics);
                    OnElementStatisticsChanged(new ItemEventArgs<ElementStatistics>() { Item = elementStatistics });
                }
            }
            else if (tokenStatistics.CurrentElement != null && (tokenStatistics.CurrentElement.ElementType == ElementType.AbstractTask || tokenStatistics.CurrentElement.ElementType == ElementType.SubProcess))
            {
                var elementStatistics = _statisticsGenerator.CreateElementStatistics(_diagramModel, _collaboration, _idDictionary, e.CurrentElementData, e.CurrentElementId);
                if (elementStatistics != null)
                {
                    _simulationUtilFacade.CalculateCostStatistics(_collaboration.BPSimData.GetActiveScenario(), elementStatistics);
                    OnElementStatisticsChanged(new ItemEventArgs<ElementStatistics>() { Item = elementStatistics });
                }
            }
        }

        /// <summary>
        /// Handles the time changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulationEngine_TimeChanged(object sender, ItemEventArgs<double> e)
        {
            if (!_isRunning)
            {
                return;
            }

            // The elapsed time value is forwarded unchanged; its unit is whatever the engine
            // reports.
            OnElapsedTimeChanged(e);
        }
        #endregion
    }
}
