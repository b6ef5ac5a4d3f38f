/*
 * Wraps a native experiment manager handle and turns its callbacks into .NET scenario and
 * replication events. The Run overloads load a model file and run every replication, one
 * scenario's replications, or one replication of a scenario. A native listener is registered when
 * the first .NET handler is attached and removed once the last one is detached. Replications
 * reported by callbacks are wrapped on demand and cached by scenario name and replication number.
 * They are dropped and disposed after their completion event has been raised. Dispose removes the
 * registered listeners, disposes the cached replications and deletes the native manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Bradetec.LSIM.Link
{
    /// <summary>
    /// Provides access to an ExperimentManager that can load and run multiple
    /// replications of an LSIM model, optionally within a scenario.
    /// </summary>
    public sealed class ExperimentManager : IDisposable
    {
        #region Private members

        /// <summary>
        /// Set by Dispose(bool) after the first run, so any later Dispose call, including one from
        /// the finalizer, does nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Delegates handed to the native listener registration calls, kept here so they stay
        /// reachable while registered; Dispose checks them for null to decide which native
        /// listeners still need removing.
        /// </summary>
        private ExperimentManagerScenarioStartedProc scenarioStartedProc;
        private ExperimentManagerScenarioCompletedProc scenarioCompletedProc;
        private ExperimentManagerReplicationStartedProc replicationStartedProc;
        private ExperimentManagerReplicationCompletedProc replicationCompletedProc;

        /// <summary>
        /// .NET handler chains behind the public events; a null chain means nobody is subscribed.
        /// </summary>
        private EventHandler<ScenarioEventArgs> scenarioStartEvents;
        private EventHandler<ScenarioEventArgs> scenarioCompleteEvents;
        private EventHandler<ReplicationEventArgs> replicationStartEvents;
        private EventHandler<ReplicationEventArgs> replicationCompleteEvents;

        /// <summary>
        /// Two-level cache: scenario name, then replication number, then the wrapper of the native
        /// model created for that replication.
        /// </summary>
        private Dictionary<string, Dictionary<int, Replication>> activeModels;
        #endregion Private members

        #region Properties

        /// <summary>
        /// Native manager pointer passed to every NativeMethods call; Dispose sets it to
        /// IntPtr.Zero once the native manager is deleted.
        /// </summary>
        internal IntPtr Handle { get; private set; }

        /// <summary>
        /// Gets or sets the trace level for logging information.
        /// </summary>
        /// <remarks>
        /// Defaults to Info.
        /// </remarks>
        public LoggerTraceLevel TraceLevel { get; set; }

        #endregion Properties

        /// <summary>
        /// Takes a handle the caller has already created. TraceLevel starts at Info and is copied
        /// to a replication's logger only when that replication is created, so changing it later
        /// leaves loggers of cached replications unchanged.
        /// </summary>
        internal ExperimentManager(IntPtr handle)
        {
            Trace.WriteLine("Creating ExperimentManager");
            Handle = handle;
            InitialiseActiveModels();
            TraceLevel = LoggerTraceLevel.Info;
        }

        ~ExperimentManager()
        {
            Dispose(false);
        }

        #region Private methods

        /// <summary>
        /// Detaches OnModelDeleted from every cached wrapper before installing an empty map. A
        /// wrapper from an earlier run that is deleted later therefore cannot remove the same
        /// scenario and number from the new map. The old wrappers are only dropped here, not
        /// disposed.
        /// </summary>
        private void InitialiseActiveModels()
        {
            if(activeModels != null)
            {
                foreach(var models in activeModels.Values)
                {
                    foreach(var model in models.Values)
                    {
                        model.DeletingReplication -= OnModelDeleted;
                    }
                }
            }

            activeModels = new Dictionary<string, Dictionary<int, Replication>>();
        }

        private void OnScenarioStartEvent(string scenarioName)
        {
            OnScenarioStartEvent(new ScenarioEventArgs(scenarioName));
        }

        /// <summary>
        /// The chain is copied to a local before the null check, so a handler detached between the
        /// check and the call cannot cause a null invocation.
        /// </summary>
        private void OnScenarioStartEvent(ScenarioEventArgs ea)
        {
            var scenarioStartEvent = scenarioStartEvents;
            if (scenarioStartEvent != null)
            {
                scenarioStartEvent(this, ea);
            }
        }

        private void OnScenarioCompleteEvent(string scenarioName)
        {
            OnScenarioCompleteEvent(new ScenarioEventArgs(scenarioName));
        }

        private void OnScenarioCompleteEvent(ScenarioEventArgs ea)
        {
            var scenarioCompleteEvent = scenarioCompleteEvents;
            if (scenarioCompleteEvent != null)
            {
                scenarioCompleteEvent(this, ea);
            }
        }

        /// <summary>
        /// Native callback: finds or creates the wrapper for the reported scenario and replication
        /// number, so handlers receive a Replication object rather than raw values.
        /// </summary>
        private void OnReplicationStartEvent(string scenarioName, int replicationNumber)
        {
            var model = AcquireActiveReplicationModel(scenarioName, replicationNumber);
            OnReplicationStartEvent(new ReplicationEventArgs(model));
        }

        private void OnReplicationStartEvent(ReplicationEventArgs ea)
        {
            var replicationStartEvent = replicationStartEvents;
            if (replicationStartEvent != null)
            {
                replicationStartEvent(this, ea);
            }
        }

        /// <summary>
        /// Native completion callback: reuses the wrapper made at start if it is still cached;
        /// otherwise a new native model is created and wrapped.
        /// </summary>
        private void OnReplicationCompleteEvent(string scenarioName, int replicationNumber)
        {
            var model = AcquireActiveReplicationModel(scenarioName, replicationNumber);
            OnReplicationCompleteEvent(new ReplicationEventArgs(model));
        }

        /// <summary>
        /// Handlers run first, while the replication is still cached and not yet disposed. The
        /// entry is then removed and the wrapper disposed, so a handler should not keep the
        /// Replication for later use.
        /// </summary>
        private void OnReplicationCompleteEvent(ReplicationEventArgs ea)
        {
            var replicationCompleteEvent = replicationCompleteEvents;
            if (replicationCompleteEvent != null)
            {
                replicationCompleteEvent(this, ea);
            }

            if(activeModels.ContainsKey(ea.Replication.ScenarioName))
            {
                if(activeModels[ea.Replication.ScenarioName].ContainsKey(ea.Replication.ReplicationNumber))
                {
                    // This replication has finished, so remove the model from the active models
                    var model = activeModels[ea.Replication.ScenarioName][ea.Replication.ReplicationNumber];

                    // Called directly to drop the map entry, and the scenario key if it becomes
                    // empty, before the wrapper is disposed.
                    OnModelDeleted(model, new ReplicationDeleteEventArgs(model));

                    // Ensure the native model and its logger are destroyed
                    model.Dispose();
                }
            }
        }

        /// <summary>
        /// Both replication events share one pair of native listeners. Every add re-registers both
        /// with fresh delegates while either chain has a subscriber, not only the first add.
        /// </summary>
        private void AddReplicationEventListeners()
        {
            if (replicationStartEvents != null || replicationCompleteEvents != null)
            {
                replicationStartedProc = OnReplicationStartEvent;
                NativeMethods.ExperimentManager_AddListenerReplicationStarted(Handle,
                    replicationStartedProc);

                replicationCompletedProc = OnReplicationCompleteEvent;
                NativeMethods.ExperimentManager_AddListenerReplicationCompleted(Handle,
                    replicationCompletedProc);
            }
        }

        /// <summary>
        /// The native listeners are removed only when both replication chains are empty; removing
        /// the last start handler leaves them registered while complete handlers remain.
        /// </summary>
        private void RemoveReplicationEventListeners()
        {
            if (replicationStartEvents == null && replicationCompleteEvents == null)
            {
                NativeMethods.ExperimentManager_RemoveListenerReplicationStarted(Handle);
                replicationStartedProc = null;

                NativeMethods.ExperimentManager_RemoveListenerReplicationCompleted(Handle);
                replicationCompletedProc = null;
            }
        }

        #endregion Private methods

        #region Public events

        /// <summary>
        /// Event that is raised when a scenario replication is started.
        /// </summary>
        public event EventHandler<ScenarioEventArgs> ScenarioStartEvent
        {
            // The invocation list has length 1 only right after the first handler joins, so the
            // native listener is registered once per period with subscribers; later adds only
            // extend the chain.
            add
            {
                scenarioStartEvents += value;
                if (scenarioStartEvents.GetInvocationList().Length == 1)
                {
                    scenarioStartedProc = OnScenarioStartEvent;
                    NativeMethods.ExperimentManager_AddListenerScenarioStarted(Handle,
                        scenarioStartedProc);
                }
            }
            // Removing the last handler leaves the chain null; only then is the native listener
            // removed and its delegate released.
            remove
            {
                scenarioStartEvents -= value;
                if (scenarioStartEvents == null)
                {
                    NativeMethods.ExperimentManager_RemoveListenerScenarioStarted(Handle);
                    scenarioStartedProc = null;
                }
            }
        }

        /// <summary>
        /// Event that is raised when a scenario replication is complete.
        /// </summary>
        public event EventHandler<ScenarioEventArgs> ScenarioCompleteEvent
        {
            // Same first-handler registration rule as ScenarioStartEvent, for the native
            // scenario-completed listener.
            add
            {
                scenarioCompleteEvents += value;
                if (scenarioCompleteEvents.GetInvocationList().Length == 1)
                {
                    scenarioCompletedProc = OnScenarioCompleteEvent;
                    NativeMethods.ExperimentManager_AddListenerScenarioCompleted(Handle,
                        scenarioCompletedProc);
                }
            }
            remove
            {
                scenarioCompleteEvents -= value;
                if(scenarioCompleteEvents == null)
                {
                    NativeMethods.ExperimentManager_RemoveListenerScenarioCompleted(Handle);
                    scenarioCompletedProc = null;
                }
            }
        }

        /// <summary>
        /// Event that is raised before a replication (N in n) is started
        /// </summary>
        public event EventHandler<ReplicationEventArgs> ReplicationStartEvent
        {
            add
            {       
                replicationStartEvents += value;
                AddReplicationEventListeners();
            }

            remove
            {
                replicationStartEvents -= value;
                RemoveReplicationEventListeners();
            }
        }

        /// <summary>
        /// Event that is raised after a replication (N of n) has completed
        /// </summary>
        public event EventHandler<ReplicationEventArgs> ReplicationCompleteEvent
        {
            // Cache the event delegate
            add
            {
                replicationCompleteEvents += value;
                AddReplicationEventListeners();
            }

            // Remove the event delegate
            remove
            {
                replicationCompleteEvents -= value;
                RemoveReplicationEventListeners();
            }
        }
        #endregion Public events

        #region Public methods

        /// <summary>
        /// Removes the replication number from its scenario's map, and the scenario key too when
        /// that map becomes empty. E.g. {A:{1,2}}: deleting 2 gives {A:{1}}, then deleting 1 gives
        /// {}. An unknown scenario or number changes nothing.
        /// </summary>
        private void OnModelDeleted(object sender, ReplicationDeleteEventArgs ea)
        {
            if(activeModels.ContainsKey(ea.Replication.ScenarioName))
            {
                activeModels[ea.Replication.ScenarioName].Remove(ea.Replication.ReplicationNumber);
                if(activeModels[ea.Replication.ScenarioName].Count == 0)
                {
                    activeModels.Remove(ea.Replication.ScenarioName);
                }
            }
        }

        /// <summary>
        /// Returns the cached wrapper for this scenario and replication number. If none is cached,
        /// it asks the native manager to create a model, wraps it, applies TraceLevel to its logger
        /// and caches it. It also subscribes OnModelDeleted so the entry is removed when the
        /// replication is deleted. A second call with the same pair returns the same object instead
        /// of creating another native model.
        /// </summary>
        internal Replication AcquireActiveReplicationModel(string scenarioName, int replicationNumber)
        {
            Replication model = null;

            if (!activeModels.ContainsKey(scenarioName) ||
                !activeModels[scenarioName].ContainsKey(replicationNumber))
            {
                IntPtr modelHandle = IntPtr.Zero;
                NativeMethods.ExperimentManager_CreateModel(Handle, scenarioName,
                    replicationNumber, out modelHandle);

                model = new Replication(scenarioName, replicationNumber, modelHandle);
                model.Model.Logger.TraceLevel = TraceLevel;

                if (!activeModels.ContainsKey(scenarioName))
                {
                    activeModels.Add(scenarioName, new Dictionary<int, Replication>());
                }

                if (!activeModels[scenarioName].ContainsKey(replicationNumber))
                {
                    activeModels[scenarioName][replicationNumber] = model;
                    model.DeletingReplication += OnModelDeleted;
                }
                else
                {
                    model = activeModels[scenarioName][replicationNumber];
                }
            }
            else
            {
                model = activeModels[scenarioName][replicationNumber];
            }

            return model;
        }

        /// <summary>
        /// Suppresses finalisation first, then releases everything; repeat calls do nothing because
        /// of the disposed flag.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// Runs once and only while a native handle exists. Order: first remove the native
        /// listeners whose delegates are still held, then dispose the cached replications, then
        /// delete the native manager and zero the handle.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (Handle != IntPtr.Zero)
                {
                    if (scenarioStartedProc != null)
                    {
                        NativeMethods.ExperimentManager_RemoveListenerScenarioStarted(Handle);
                    }

                    if (scenarioCompletedProc != null)
                    {
                        NativeMethods.ExperimentManager_RemoveListenerScenarioCompleted(Handle);
                    }

                    if (replicationStartedProc != null)
                    {
                        NativeMethods.ExperimentManager_RemoveListenerReplicationStarted(Handle);
                    }

                    if (replicationCompletedProc != null)
                    {
                        NativeMethods.ExperimentManager_RemoveListenerReplicationCompleted(Handle);
                    }

                    // Wrappers are copied into a list and the map cleared before disposal, so the
                    // loop never enumerates a dictionary that OnModelDeleted could change.
                    var models = new List<Replication>();
                    if(activeModels != null)
                    {
                        foreach(var replicationModels in activeModels.Values)
                        {
                            foreach (var model in replicationModels.Values)
                            {
                                models.Add(model);
                            }
                        }
                    }

                    activeModels.Clear();
                    foreach(var model in models)
                    {
                        model.Dispose();
                    }

                    // Call the DLL Export to dispose this class
                    Trace.WriteLine("Destroying ExperimentManager");
                    NativeMethods.ExperimentManager_Delete(Handle);
                    Handle = IntPtr.Zero;
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Loads an LSIM simulation model and runs all the specified scenario replications.
        /// </summary>
        /// <param name="filename">The name of the file to load</param>
        public void Run(string filename)
        {
            // Re-initialise any models that may already be in existance from a previous run
            InitialiseActiveModels();
            // Clears the replication cache, then hands the file to the native manager to run all
            // scenario replications; replications reported through callbacks are cached afresh.
            NativeMethods.ExperimentManager_Run1(Handle, filename);
        }

        /// <summary>
        /// Loads an LSIM simulation model and runs the spedified scenario replications
        /// </summary>
        /// <param name="filename">The name of the file to load</param>
        /// <param name="scenarioName">The name of the scenario to run</param>
        public void Run(string filename, string scenarioName)
        {
            // Re-initialise any models that may already be in existance from a previous run
            InitialiseActiveModels();
            // Same reset as the one-argument Run, but only the named scenario's replications are
            // run.
            NativeMethods.ExperimentManager_Run2(Handle, filename, scenarioName);
        }

        /// <summary>
        /// Loads and LSIM simulaiton moded and runs the specified scenario replications
        /// </summary>
        /// <param name="filename">The name of the file to load</param>
        /// <param name="scenarioName">The name of the scenario to run</param>
        /// <param name="replicationNumber">The number of the replication to run</param>
        public void Run(string filename, string scenarioName, int replicationNumber)
        {
            // Re-initialise any models that may already be in existance from a previous run
            InitialiseActiveModels();
            // Same reset, then only the given replication number of the named scenario is run.
            NativeMethods.ExperimentManager_Run3(Handle, filename, scenarioName, 
                replicationNumber);
        }
        #endregion Public methods
    }
}
