using System;
using System.Diagnostics;
using System.Linq;

namespace Bradetec.LSIM.Link
{
    public sealed class Model : IDisposable
    {
        #region Private members

        /// <summary>
        /// Represents the pointer in the native model
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// Indicates whether the resources owned by this instance have already been disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The logger that represents log messages output by the model
        /// </summary>
        private Logger logger;

        /// <summary>
        /// Each delegate passed to native code is stored here so it stays referenced while
        /// subscribed. Each is null whenever its native subscription is off.
        /// </summary>
        private TokenMovementEventHandler tokenMovementEventHandler;
        private StatisticsChangedEventHandler statisticsChangedEventHandler;
        private TimeChangedEventHandler timeChangedEventHandler;
        /// <summary>
        /// Managed subscriber lists behind the public events.
        /// </summary>
        private EventHandler<TokenMovementEventArgs> tokenMovementEvent;
        private EventHandler<StatisticsChangedEventArgs> statisticsChangedEvent;
        private EventHandler<TimeChangedEventArgs> timeChangedEvent;
        #endregion

        #region Constructors & disposers

        /// <summary>
        /// Used internally to bind the .NET API object with an
        /// LSIM Model loaded into the ExperimentManager
        /// </summary>
        /// <param name="handle">Pointer to the Model object in the MI API call.</param>
        internal Model(IntPtr handle)
        {
            Trace.WriteLine("Creating Model");
            this.handle = handle;
            // The logger is created lazily on first access to Logger.
            this.logger = null;
        }

        ~Model()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only clears the reference when the disposed logger is the current one, so a replaced
        /// logger's disposal leaves the new one alone.
        /// </summary>
        private void OnLoggerDeleted(object sender, LoggerDeleteEventArgs ea)
        {
            if(logger == ea.Logger)
            {
                logger = null;
            }
        }

        /// <summary>
        /// Gets the logger associated with this model
        /// </summary>
        public Logger Logger
        {
            get
            {
                // Created on first access from this model's handle. After the logger is disposed,
                // OnLoggerDeleted clears the field and the next access creates a fresh one.
                if(logger == null)
                {
                    IntPtr loggerHandle = IntPtr.Zero;
                    NativeMethods.Model_CreateLogger(Handle, out loggerHandle);
                    // Goes through the setter so the DeletingLogger subscription is attached.
                    Logger = new Logger(loggerHandle);
                }

                return logger;
            }
            private set
            {
                if(logger != value)
                {
                    // Detach from the old logger so its later disposal no longer calls back into
                    // this model.
                    if(logger != null)
                    {
                        logger.DeletingLogger -= OnLoggerDeleted;
                    }
                    
                    logger = value;

                    if(logger != null)
                    {
                        logger.DeletingLogger += OnLoggerDeleted;
                    }
                }
            }
        }

        #endregion

        #region Public methods

        #region Functions referencing simulation time as a double

        /// <summary>
        /// Run the simulation for specified time in units of minutes. If the time specified is less than the current
        /// simulation time, the model will stop immediately without actually run.
        /// </summary>
        /// <param name="time">The length of time that the simualtion should run for</param>
        public void Run(double time)
        {
            // Run(double) passes true as the last argument and Run(TimeSpan) passes false; both
            // pass the time in minutes.
            NativeMethods.RunModel(handle, time, true);
        }

        /// <summary>
        /// Run the specified scenarioName and replcationNumber and then store the results of that run into "filename" resutls file
        /// </summary>
        public bool RunReplication(string filename, string scenarioName, int replicationNumber)
        {
            bool result = false;
            // result stays false unless native code writes true.
            NativeMethods.Model_RunReplication1(handle, filename, scenarioName, replicationNumber, out result);

            return result;
        }

        /// <summary>
        /// Run the original scenarioName and replcationNumber in compare mode and then store the results of that run into "filename" resutls file
        /// </summary>
        public bool RunReplication(string filename)
        {
            bool result = false;
            NativeMethods.Model_RunReplication2(handle, filename, out result);

            return result;
        }

        #endregion

        #region Functions refererencing simulation time in TimeSpan format

        /// <summary>
        /// Run the simulation for specified time in the format of TimeSpan. If the time specified is less than the current
        /// simulation time, the model will stop immediately without actually run. 
        /// </summary>
        /// <param name="time">The length of time that the simulation should run for</param>
        public void Run(TimeSpan time)
        {
            // Converted to minutes; for example, a TimeSpan of 1 hour 30 minutes gives 90.0.
            double simulationTime = time.TotalMinutes;
            NativeMethods.RunModel(handle, simulationTime, false);
        }

        #endregion

        /// <summary>
        /// Stop the run (if it is currently running). 
        /// </summary>
        public void Stop()
        {
            NativeMethods.Model_Stop(handle);
        }

        /// <summary>
        /// Resume running the simulation from where it was last stopped.
        /// </summary>
        public void Resume()
        {
            NativeMethods.Model_Resume(handle);
        }

        /// <summary>
        /// Stores results (except tokens) of model run into the file name "filename"
        /// </summary>
        public void SaveResults(string filename)
        {
            NativeMethods.SaveResults(handle, filename);
        }

        /// <summary>
        /// Returns the current simulation time. Useful to know the simulation time while the simulation is running. At the
        /// end of the simulation run, it can be used to check if the simulation has run for required time.
        /// </summary>
        public double CurrentTime
        {
            get
            {
                double time = 0.0;
                // Stays 0.0 unless native code writes the time.
                NativeMethods.GetCurrentModelTime(handle, out time);
                return time;
            }
        }

        /// <summary>
        /// Set the trace function of an LSIM Model
        /// </summary>
        public bool TraceEnabled
        {
            get
            {
                return NativeMethods.IsTraceEnabled(handle);
            }
            set
            {
                NativeMethods.SetTraceEnabled(handle, value);
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    // The logger is disposed before the model because it was created from this
                    // model's handle. Its DeletingLogger callback also clears the field. This is
                    // skipped on the finalizer path, which must not touch other managed objects.
                    if(logger != null)
                    {
                        logger.Dispose();
                        logger = null;
                    }
                }

                // Call the DLL Export to dispose this class
                Trace.WriteLine("Destroying Model");
                // Zeroing the handle after deletion keeps later calls from passing the deleted
                // pointer.
                NativeMethods.DeleteModel(handle);
                handle = IntPtr.Zero;
                // Note disposing has been done.
                disposed = true;
            }
        }
        #endregion Public methods

        /// <summary>
        /// Used internally to create the logger from this model's native handle.
        /// </summary>
        internal IntPtr Handle
        {
            get { return handle; }
        }

        #region Public events

        public event EventHandler<TokenMovementEventArgs> TokenMovement
        {
            add
            {
                this.tokenMovementEvent += value;
                // Only the first subscriber registers with native code. The handler delegate is
                // kept in a field so it is not collected while registered.
                if (this.tokenMovementEvent.GetInvocationList().Length == 1)
                {
                    this.tokenMovementEventHandler = this.OnTokenMovement;
                    NativeMethods.SubscribeTokenMovement(this.handle, this.tokenMovementEventHandler);
                }
            }
            remove
            {
                this.tokenMovementEvent -= value;
                // Native unsubscription happens only when the last subscriber leaves.
                if (this.tokenMovementEvent == null)
                {
                    NativeMethods.UnsubscribeTokenMovement(this.handle);
                    this.tokenMovementEventHandler = null;
                }
            }
        }

        /// <summary>
        /// Called from native code for each movement. It wraps the previous and current element
        /// name and data pairs into the event arguments.
        /// </summary>
        private void OnTokenMovement(int tokenId, double time, string previousName, string previousData,
            string currentName, string currentData)
        {
            TokenMovementEventArgs ea = new TokenMovementEventArgs
            {
                Time = time,
                TokenId = tokenId,
                Previous = new Element
                {
                    Name = previousName,
                    Data = previousData
                },
                Current = new Element
                {
                    Name = currentName,
                    Data = currentData
                }
            };

            OnTokenMovementEvent(ea);
        }

        internal void OnTokenMovementEvent(TokenMovementEventArgs e)
        {
            // A local copy means a concurrent unsubscribe cannot null the field between the check
            // and the call.
            var tokenMovementEvent = this.tokenMovementEvent;
            if (tokenMovementEvent != null)
            {
                tokenMovementEvent(this, e);
            }
        }

        public event EventHandler<StatisticsChangedEventArgs> ElementStatisticsChangedEvent
        {
            add
            {
                this.statisticsChangedEvent += value;
                // Same first-subscriber registration as TokenMovement.
                if (this.statisticsChangedEvent.GetInvocationList().Length == 1)
                {
                    this.statisticsChangedEventHandler = this.OnStatisticsChanged;
                    NativeMethods.Model_SubscribeStatisticsChanged(this.handle, this.statisticsChangedEventHandler);
                }
            }
            remove
            {
                this.statisticsChangedEvent -= value;
                // Native unsubscription happens only when the last subscriber leaves.
                if (this.statisticsChangedEvent == null)
                {
                    NativeMethods.Model_UnsubscribeStatisticsChanged(this.handle);
                    this.statisticsChangedEventHandler = null;
                }
            }
        }

        private void OnStatisticsChanged(int tokenId, double time, string elementName,
            string elementData)
        {
            var ea = new StatisticsChangedEventArgs
            {
                Time = time,
                TokenId = tokenId,
                Element = new Element
                {
                    Name = elementName,
                    Data = elementData
                }
            };

            OnStatisticsChanged(ea);
        }

        internal void OnStatisticsChanged(StatisticsChangedEventArgs e)
        {
            var statisticsChangedEvent = this.statisticsChangedEvent;
            if (statisticsChangedEvent != null)
            {
                statisticsChangedEvent(this, e);
            }
        }

        public void SetTimeChangedInterval(double interval)
        {
            NativeMethods.Model_SetTimeChangedInterval(this.handle, interval);
        }

        public event EventHandler<TimeChangedEventArgs> TimeChangedEvent
        {
            add
            {
                this.timeChangedEvent += value;
                // Same first-subscriber registration as TokenMovement.
                if (this.timeChangedEvent.GetInvocationList().Length == 1)
                {
                    this.timeChangedEventHandler = this.OnTimeChanged;
                    NativeMethods.Model_SubscribeTimeChanged(this.handle, this.timeChangedEventHandler);
                }
            }
            remove
            {
                this.timeChangedEvent -= value;
                if (this.timeChangedEvent == null)
                {
                    NativeMethods.Model_UnsubscribeTimeChanged(this.handle);
                    this.timeChangedEventHandler = null;
                }
            }
        }

        /// <summary>
        /// Called from native code with the new simulation time, which is wrapped in event
        /// arguments.
        /// </summary>
        internal void OnTimeChanged(double time)
        {
            var ea = new TimeChangedEventArgs { Time = time };
            OnTimeChanged(ea);
        }

        internal void OnTimeChanged(TimeChangedEventArgs e)
        {
            var timeChangedEvent = this.timeChangedEvent;
            if (timeChangedEvent != null)
            {
                timeChangedEvent(this, e);
            }
        }

        public void RefreshStatistics()
        {
            NativeMethods.RefreshStatistics(this.handle);
        }
        #endregion Public events
    }
}
