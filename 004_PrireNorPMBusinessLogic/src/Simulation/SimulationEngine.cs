/*
 * Runs discrete simulations through the Bradetec.LSIM.Link library, either as one model run for a
 * set duration or as a what-if experiment over a PAF file, and turns the library's callbacks into
 * this engine's events. A Setup method stores the paths, then a Start method passes through
 * RunSimulation, which checks them and runs ThreadStartMethod on the caller's thread or on a
 * prepared worker thread. ThreadStartMethod raises SimulationStarted, picks the runner for the
 * mode, and finally calls Initialize to reset the running flag and build a new thread.
 * StopSimulation only sets a flag and stops the current model, and every model event handler
 * checks that flag too.
 */
using System;
using System.IO;
using System.Threading;

using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces.Simulation;

using Bradetec.LSIM.Link;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Simulation
{
    /// <summary>
    /// One instance runs at most one simulation at a time; its fields are read and written by both
    /// the caller's thread and the worker thread without locking.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SimulationEngine : ISimulationEngine
    {
        /// <summary>
        /// Decides which runner ThreadStartMethod calls and whether RunSimulation needs a results
        /// path.
        /// </summary>
        private enum SimulationMode
        {
            SingleScenario,

            WhatIf
        }

        #region Atributos

        /// <summary>
        /// Needed by both modes; RunSimulation rejects null or empty.
        /// </summary>
        private string _pafFilePath;
        /// <summary>
        /// Used only by single-scenario runs, where an existing file at this path is deleted before
        /// the new results are saved.
        /// </summary>
        private string _resultsFilePath;
        /// <summary>
        /// A Thread can be started only once, so Initialize replaces this after every run;
        /// synchronous runs never start it.
        /// </summary>
        private Thread _simulationThread;
        /// <summary>
        /// Set true when ThreadStartMethod begins and back to false by Initialize when it ends;
        /// every Setup and Start call throws while it is true.
        /// </summary>
        private Boolean _isThreadRunning;
        /// <summary>
        /// Set by StopSimulation or by a failure to save replication results; it is cleared only at
        /// the start of the next run.
        /// </summary>
        private Boolean _isStoppingSimulation;
        /// <summary>
        /// In single-scenario mode this is the loaded model; in what-if mode it is the model of the
        /// replication that most recently started.
        /// </summary>
        private Model _model;
        /// <summary>
        /// Exists only while a what-if run is in progress.
        /// </summary>
        private ExperimentManager _experimentManager;
        /// <summary>
        /// Passed to Model.Run; ignored in what-if mode.
        /// </summary>
        private TimeSpan _duration;
        private SimulationMode _simulationMode;
        /// <summary>
        /// Read by the statistics and token handlers, which then skip raising their events; time
        /// changes are not affected.
        /// </summary>
        private bool _supressStatisticsEvents;

        #endregion

        #region Constructor

        /// <summary>
        /// Prepares the first worker thread and clears both flags.
        /// </summary>
        public SimulationEngine()
        {
            this.Initialize();
        }

        #endregion

        #region Events

        /// <summary>
        /// Event fired when element statistics change.
        /// </summary>
        public event EventHandler<ElementStatisticsEventArgs> ElementStatisticsChanged;

        /// <summary>
        /// Event fired when a scenario replication is completed.
        /// </summary>
        public event EventHandler<SimulationScenarioEventArgs> ScenarioReplicationCompleted;

        /// <summary>
        /// Event fired when the simulation completes.
        /// </summary>
        public event EventHandler SimulationCompleted;

        /// <summary>
        /// Event fired when the simulation fails.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> SimulationFailed;

        /// <summary>
        /// Event fired when the simulation starts.
        /// </summary>
        public event EventHandler SimulationStarted;

        /// <summary>
        /// Event fired when a token moves from one element to another inside the simualation model.
        /// </summary>
        public event EventHandler<TokenEventArgs> TokenMoved;

        /// <summary>
        /// Event fired when the simulation time changes.
        /// </summary>
        public event EventHandler<ItemEventArgs<Double>> TimeChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Acts only on a real change. Turning suppression on detaches the statistics and token
        /// handlers from the current model, and turning it off attaches them again. In what-if mode
        /// that current model is the replication's model, which otherwise never gets these
        /// handlers.
        /// </summary>
        public bool SupressStatisticsEvents
        {
            get
            {
                return _supressStatisticsEvents;
            }
            set
            {
                // Both detach and reattach need a model, so with no run in progress only the flag
                // changes and the next run reads it.
                if (_supressStatisticsEvents != value)
                {
                    _supressStatisticsEvents = value;

                    if (_model != null)
                    {
                        if (_supressStatisticsEvents)
                        {
                            _model.ElementStatisticsChangedEvent -= new EventHandler<StatisticsChangedEventArgs>(this.Model_ElementStatisticsChangedEvent);
                            _model.TokenMovement -= new EventHandler<TokenMovementEventArgs>(this.Model_TokenMovement);
                        }
                        else
                        {
                            // Removing first keeps the handlers from being attached twice;
                            // removing a delegate that is not attached does nothing on a C# event.
                            _model.ElementStatisticsChangedEvent -= new EventHandler<StatisticsChangedEventArgs>(this.Model_ElementStatisticsChangedEvent);
                            _model.TokenMovement -= new EventHandler<TokenMovementEventArgs>(this.Model_TokenMovement);
                            _model.ElementStatisticsChangedEvent += new EventHandler<StatisticsChangedEventArgs>(this.Model_ElementStatisticsChangedEvent);
                            _model.TokenMovement += new EventHandler<TokenMovementEventArgs>(this.Model_TokenMovement);

                            try
                            {
                                // Errors are swallowed because the model may have no run in
                                // progress.
                                _model.RefreshStatistics();
                            }
                            catch (Exception)
                            {
                                // In case there is no running simulation
                            }
                        }
                    }
                }
            }
        }

        #endregion 

        #region Methods

        /// <summary>
        /// Set up a new simulation.
        /// </summary>
        /// <param name="pafFilePath">The simulation path to the PAF file.</param>
        /// <param name="resultsFilePath">Path to output the simulation results file.</param>
        /// <param name="duration">The simulation duration time span.</param>
        public void SetupSimulation(string pafFilePath, string resultsFilePath, TimeSpan duration)
        {
            // Paths are only stored here; RunSimulation checks that they are not empty.
            if (_isThreadRunning)
            {
                throw new ApplicationException("A simulation is already running");
            }

            _pafFilePath = pafFilePath;
            _resultsFilePath = resultsFilePath;
            _duration = duration;
        }

        /// <summary>
        /// Set up a new what-if analysis.
        /// </summary>
        /// <param name="pafFilePath">The simulation path to the PAF file.</param>
        public void SetupWhatIfSimulation(string pafFilePath)
        {
            if (_isThreadRunning)
            {
                throw new ApplicationException("A simulation is already running");
            }

            // Leaves the results path and duration from any earlier SetupSimulation in place,
            // since what-if runs do not read them.
            _pafFilePath = pafFilePath;
        }

        /// <summary>
        /// Starts the current simulation, using the current thread.
        /// </summary>
        public void StartSimulation()
        {
            this.RunSimulation(SimulationMode.SingleScenario, false);
        }

        /// <summary>
        /// Starts the current simulation using a non-blocking/asynchronous thread,
        /// so to catch the SimulationCompleted or SimulationFailed events is necessary
        /// to subscribe to those.
        /// </summary>
        public void StartSimulationAsync()
        {
            this.RunSimulation(SimulationMode.SingleScenario, true);
        }

        /// <summary>
        /// Starts the current what-if analysis, using the current thread.
        /// </summary>
        public void StartWhatIfSimulation()
        {
            this.RunSimulation(SimulationMode.WhatIf, false);
        }

        /// <summary>
        /// Starts the current what-if analysis using a non-blocking/asynchronous thread,
        /// so to catch the SimulationCompleted or SimulationFailed events is necessary
        /// to subscribe to those.
        /// </summary>
        public void StartWhatIfSimulationAsync()
        {
            this.RunSimulation(SimulationMode.WhatIf, true);
        }
        
        /// <summary>
        /// Stops the current simulation if it is running.
        /// </summary>
        public void StopSimulation()
        {
            // Does nothing when no run is in progress, and repeated calls during one run stop the
            // model only once.
            if (_isThreadRunning && !_isStoppingSimulation)
            {
                _isStoppingSimulation = true;

                // Between what-if replications _model may be null, so the flag alone makes the
                // next replication's start handler stop it.
                if (_model != null)
                {
                    _model.Stop();
                }
            }
        }

        #endregion 
        
        #region Protected Methods

        protected virtual void OnElementStatisticsChanged(ElementStatisticsEventArgs args)
        {
            if (this.ElementStatisticsChanged != null)
            {
                this.ElementStatisticsChanged(this, args);
            }
        }

        protected virtual void OnScenarioReplicationCompleted(SimulationScenarioEventArgs args)
        {
            if (this.ScenarioReplicationCompleted != null)
            {
                this.ScenarioReplicationCompleted(this, args);
            }
        }

        /// <summary>
        /// Empty hook called when a replication starts and no stop is pending; there is no public
        /// event for it.
        /// </summary>
        protected virtual void OnScenarioReplicationStarted()
        {
        }

        protected virtual void OnSimulationCompleted()
        {
            if (this.SimulationCompleted != null)
            {
                this.SimulationCompleted(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSimulationFailed(ExceptionEventArgs args)
        {
            if (this.SimulationFailed != null)
            {
                this.SimulationFailed(this, args);
            }
        }

        protected virtual void OnSimulationStarted()
        {
            if (this.SimulationStarted != null)
            {
                this.SimulationStarted(this, EventArgs.Empty);
            }
        }

        protected virtual void OnTokenMoved(TokenEventArgs args)
        {
            if (this.TokenMoved != null)
            {
                this.TokenMoved(this, args);
            }
        }

        /// <summary>
        /// Wraps the raw simulation time in an ItemEventArgs before raising TimeChanged.
        /// </summary>
        protected virtual void OnTimeChanged(Double args)
        {
            if (this.TimeChanged != null)
            {
                this.TimeChanged(this, new ItemEventArgs<Double>(args));
            }
        }

        #endregion 
        
        #region Private Methods

        /// <summary>
        /// Runs at construction and again at the end of every run, which resets _isThreadRunning to
        /// false and gives the next asynchronous start an unstarted thread.
        /// </summary>
        private void Initialize()
        {
            _simulationThread = new Thread(this.ThreadStartMethod);
            // When called at the end of an asynchronous run this executes on the worker, so the
            // new thread copies the worker's UI culture, which was itself copied from the first
            // caller.
            _simulationThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            _isThreadRunning = false;
            _supressStatisticsEvents = false;
        }

        private void ThreadStartMethod()
        {
            // Clearing the flag here means a stop requested during an earlier run does not cancel
            // this one.
            _isStoppingSimulation = false;
            _isThreadRunning = true;
            this.OnSimulationStarted();

            if (_simulationMode == SimulationMode.SingleScenario)
            {
                this.RunSingleScenarioSimulation();
            }
            else
            {
                this.RunWhatIfSimulation();
            }

            // Both runners catch their own exceptions, so this reset is reached after completion,
            // failure or stop alike.
            this.Initialize();
        }

        private void RunSimulation(SimulationMode simulationMode, bool runAsync)
        {
            if (_isThreadRunning)
            {
                throw new ApplicationException("A simulation is already running");
            }

            // For example, a what-if start with a PAF path and no results path passes, while a
            // single-scenario start with the same settings throws.
            if (String.IsNullOrEmpty(_pafFilePath) ||
               (simulationMode == SimulationMode.SingleScenario && String.IsNullOrEmpty(_resultsFilePath)))
            {
                throw new ApplicationException("The simulation paths are not configured");
            }

            _simulationMode = simulationMode;

            if (runAsync)
            {
                _simulationThread.Start();
            }
            else
            {
                this.ThreadStartMethod();
            }
        }

        private void RunSingleScenarioSimulation()
        {
            try
            {
                var simulationManager = Bradetec.LSIM.Link.SimulationManager.Current;
                _model = simulationManager.Load(_pafFilePath);
                _model.ElementStatisticsChangedEvent += new EventHandler<StatisticsChangedEventArgs>(this.Model_ElementStatisticsChangedEvent);
                _model.TokenMovement += new EventHandler<TokenMovementEventArgs>(this.Model_TokenMovement);
                _model.TimeChangedEvent += new EventHandler<TimeChangedEventArgs>(this.Model_TimeChangedEvent);
                // After this call returns, results are saved only if no stop was requested, so a
                // stopped run raises neither SimulationCompleted nor SimulationFailed.
                _model.Run(_duration);

                if (!_isStoppingSimulation)
                {
                    if (File.Exists(_resultsFilePath))
                    {
                        File.Delete(_resultsFilePath);
                    }

                    _model.SaveResults(_resultsFilePath);
                    this.OnSimulationCompleted();
                }
            }
            catch (Exception ex)
            {
                // An exception thrown while stopping is treated as part of the stop and is not
                // reported.
                if (!_isStoppingSimulation)
                {
                    this.OnSimulationFailed(
                        new ExceptionEventArgs()
                        {
                            Exception = ex
                        });
                }
            }
            finally
            {
                // Detaching with new delegate instances works because delegates compare equal by
                // target and method. The model is disposed and cleared so that later
                // StopSimulation and property changes do not touch it.
                if (_model != null)
                {
                    _model.ElementStatisticsChangedEvent -= new EventHandler<StatisticsChangedEventArgs>(this.Model_ElementStatisticsChangedEvent);
                    _model.TokenMovement -= new EventHandler<TokenMovementEventArgs>(this.Model_TokenMovement);
                    _model.TimeChangedEvent -= new EventHandler<TimeChangedEventArgs>(this.Model_TimeChangedEvent);
                    _model.Dispose();
                    _model = null;
                }
            }
        }

        private void RunWhatIfSimulation()
        {
            try
            {
                var simulationManager = Bradetec.LSIM.Link.SimulationManager.Current;
                _experimentManager = simulationManager.CreateExperimentManager();
                _experimentManager.ReplicationStartEvent += new EventHandler<ReplicationEventArgs>(this.ElementManager_ReplicationStarted);
                _experimentManager.ReplicationCompleteEvent += new EventHandler<ReplicationEventArgs>(this.ElementManager_ReplicationCompleted);
                // Replication callbacks arrive through the two handlers attached above while this
                // call runs, and they set and stop _model.
                _experimentManager.Run(_pafFilePath);

                // A failed replication save sets the stop flag, so in that case SimulationFailed
                // has already been raised and SimulationCompleted is skipped.
                if (!_isStoppingSimulation)
                {
                    this.OnSimulationCompleted();
                }

            }
            catch (Exception ex)
            {
                if (!_isStoppingSimulation)
                {
                    this.OnSimulationFailed(
                        new ExceptionEventArgs()
                        {
                            Exception = ex
                        });
                }
            }
            finally
            {
                if (_experimentManager != null)
                {
                    _experimentManager.ReplicationStartEvent -= new EventHandler<ReplicationEventArgs>(this.ElementManager_ReplicationStarted);
                    _experimentManager.ReplicationCompleteEvent -= new EventHandler<ReplicationEventArgs>(this.ElementManager_ReplicationCompleted);
                    _experimentManager.Dispose();
                    _experimentManager = null;
                }

                // The replication model is only cleared here, not disposed, because it was taken
                // from the replication rather than loaded by this engine.
                _model = null;
            }
        }
        
        #endregion 
        
        #region Eventos del modelo

        private void ElementManager_ReplicationCompleted(object sender, ReplicationEventArgs e)
        {
            // A pending stop skips saving and stops this replication's model instead.
            if (_isStoppingSimulation)
            {
                e.Replication.Model.Stop();
                return;
            }

            var tempPath = Path.GetTempPath();
            var resultsTempName = "{0}.xml";
            // Produces a unique file such as the temp directory joined with a GUID and ".xml", so
            // replications never overwrite each other's results.
            var resultsTempFile = Path.Combine(tempPath, String.Format(resultsTempName, Guid.NewGuid().ToString()));

            try
            {
                e.Replication.Model.SaveResults(resultsTempFile);

                this.OnScenarioReplicationCompleted(
                    new SimulationScenarioEventArgs()
                    {
                        ScenarioName = e.Replication.ScenarioName,
                        ResultsFileName = resultsTempFile,
                        ReplicationNumber = e.Replication.ReplicationNumber + 1
                    });

            }
            catch (Exception ex)
            {
                // Setting the stop flag makes the handlers stop every later replication and keeps
                // RunWhatIfSimulation from reporting completion or a second failure.
                _isStoppingSimulation = true;

                this.OnSimulationFailed(
                    new ExceptionEventArgs()
                    {
                        Exception = ex
                    });
            }
            finally
            {
                // The file is deleted as soon as the subscribers return, so they must read or copy
                // it during the ScenarioReplicationCompleted event.
                if (File.Exists(resultsTempFile))
                {
                    File.Delete(resultsTempFile);
                }
            }
        }
        
        private void ElementManager_ReplicationStarted(object sender, ReplicationEventArgs e)
        {
            // Stored before the stop check so StopSimulation, the suppression setter and the
            // statistics handlers all act on the replication now running.
            _model = e.Replication.Model;

            if (_isStoppingSimulation)
            {
                _model.Stop();
                return;
            }

            OnScenarioReplicationStarted();
        }

        private void Model_ElementStatisticsChangedEvent(object sender, StatisticsChangedEventArgs e)
        {
            // The stop check comes before the suppression check, so a stop takes effect even while
            // statistics events are suppressed.
            if (_isStoppingSimulation)
            {
                _model.Stop();
                return;
            }

            // Single-scenario runs always attach this handler, so suppression set before the run
            // is applied here rather than by detaching.
            if (this.SupressStatisticsEvents)
            {
                return;
            }

            var eventArgs =
                new ElementStatisticsEventArgs()
                {
                    TokenId = e.TokenId.ToString(),
                    Time = e.Time,
                    ElementId = e.Element.Name,
                    ElementData = e.Element.Data
                };
            this.OnElementStatisticsChanged(eventArgs);
        }

        private void Model_TokenMovement(object sender, TokenMovementEventArgs e)
        {
            if (_isStoppingSimulation)
            {
                _model.Stop();
                return;
            }

            if (this.SupressStatisticsEvents)
            {
                return;
            }

            // Token ids become strings, and each element is given by its name and data for both
            // the previous and the current position.
            var eventArgs =
                new TokenEventArgs()
                {
                    TokenId = e.TokenId.ToString(),
                    PreviousElementId = e.Previous.Name,
                    PreviousElementData = e.Previous.Data,
                    CurrentElementId = e.Current.Name,
                    CurrentElementData = e.Current.Data,
                    Time = e.Time
                };
            this.OnTokenMoved(eventArgs);
        }


        /// <summary>
        /// Always forwarded: it has no stop check and is not affected by SupressStatisticsEvents,
        /// and only single-scenario models attach it.
        /// </summary>
        void Model_TimeChangedEvent(object sender, TimeChangedEventArgs e)
        {
            this.OnTimeChanged(e.Time);
        }

        #endregion
    }
}
