using System;
using System.Diagnostics;
using System.Threading;
using PrireNor.Defs;
using Prirenor.Injection;
using Prirenor.Interfaces.Jobs;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Estipula Mediante un hilo, todos los procesos que ha sido encolados,
    /// accediendo al <see cref="ProcessJobQueue{T}"/>, generando una instancia del
    /// job, para posteriormente ejecutar el objeto <see cref="GenericJobProcessor"/>
    /// <seealso cref="GenericJobProcessor"/>
    /// </summary>
    internal class ProcessJobConsumer
    {
        // It have a little impact in performance time inside of lock.
        // It's primary use is concern to metric purposes.
        private static readonly PerformanceCounter _jobProcessCounter;
        /// <summary>
        /// Shared by every consumer instance, so dequeue-and-start is serialised across all of
        /// them.
        /// </summary>
        private static readonly object gateway = new object();

        /// <summary>
        /// Initializes the <see cref="ProcessJobConsumer"/> class.
        /// </summary>
        static ProcessJobConsumer()
        {
            // May be null; every use checks for that.
            _jobProcessCounter = SchedulerPerformanceCounterHelper.GetAndInitializeCounter(ESchedulerCounter.JOB_THREADS);
            
        }

        #region Global Variables
        /// <summary>
        /// Referencia a la cola de Jobs
        /// </summary>
        private readonly ProcessJobQueue<CJob> _processJobQueue;
        /// <summary>
        /// <see cref="ThreadCounter"/>
        /// </summary>
        private readonly ThreadCounter _threadCounter = new ThreadCounter();
        /// <summary>
        /// Si el proceso de hilos esta activo
        /// </summary>
        private bool running;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessJobConsumer"/> class.
        /// </summary>
        /// <param name="processJob">Proceso a ser encolado</param>
        public ProcessJobConsumer(ProcessJobQueue<CJob> processJob)
        {
            _processJobQueue = processJob;
        }

        #endregion

        #region IProcessJobConsumer Members

        /// <summary>
        /// Ejecuta el Thread del proceso
        /// </summary>
        public void Run()
        {
            running = true;
            // Read once at startup, so a change to MaxThreadsForJobs needs a restart. Zero or less
            // means no job ever starts while the queue has items.
            _threadCounter.MaxThreads = GetMaxThreadsForJobs();

            while (running)
            {
                if (_processJobQueue.Count == 0)
                {
                    // Polls every 100 ms while the queue is empty.
                    Thread.Sleep(100);
                }
                else
                {
                    ParallelizeUsingThreads();
                }
            }

            // A final drain after stop() so jobs queued before stopping still start.
            ParallelizeUsingThreads();
        }

        /// <summary>
        /// Returns MaxThreads from the configuration file
        /// </summary>
        private int GetMaxThreadsForJobs()
        {
            
            return CSettingsFactory.Settings.GetValue<int>("MaxThreadsForJobs", 2);
        }

        /// <summary>
        /// Creates threads, but provides a way to control thread count
        /// </summary>
        private void ParallelizeUsingThreads()
        {
            while (_processJobQueue.Count > 0)
            {
                if (_threadCounter.AreThreadsAvailable)
                {
                    // Checked again inside the lock because another thread could take the last
                    // free slot between the first check and acquiring the lock.
                    lock (gateway)
                    {
                        if (_threadCounter.AreThreadsAvailable)
                        {
                            var job = _processJobQueue.Dequeue();
                            var thread = new Thread(RunProcessJobThread);
                            // Incremented before Start so the slot is counted before the new
                            // thread can finish and decrement.
                            _threadCounter.IncrementCount();
                            thread.Start(job);
                        }
                    }
                }
                else
                {
                    WaitUntilThereAreAvailableThreads();
                }
            }
        }

        /// <summary>
        /// Waita until there are available threads
        /// </summary>
        private void WaitUntilThereAreAvailableThreads()
        {
            while (_threadCounter.AvailableThreads <= 0)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Executes a generic job
        /// </summary>
        /// <param name="job">Job to be executed</param>
        private void RunCustomJob(CJob job)
        {
            try
            {
                if (_jobProcessCounter != null)
                {
                    _jobProcessCounter.Increment();
                }
                ServiceLocator.GlobalLazyComponentForLegacyCode<IGenericJobProcessor>.Service.RunCustomJob(job);
                
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so a failing job cannot end its worker
                // thread abnormally.
                registerEventLog(ex);
            }
            finally
            {
                if (_jobProcessCounter != null)
                {
                    _jobProcessCounter.Decrement();
                }
            }
        }
        private void RunProcessJobThread(Object param)
        {
            var job = (CJob)param;
            try
            {
                RunCustomJob(job);
            }
            finally
            {
                // Released in finally so a slot is always returned, even when the job throws.
                _threadCounter.DecrementCount();
            }
        }

        /// <summary>
        /// Registra algun evento en el 
        /// <see cref="EventLog"/>, para estar pendiente de dicho error
        /// </summary>
        /// <param name="ex">Excepcion registrada</param>
        internal static void registerEventLog(Exception ex)
        {

            String strException = UtilServer.ExtractException(ex);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(PrireNor.Defs.UtilServer.GetSchedulerServiceName(), strException);


        }

        /// <summary>
        /// Detiene la ejecución del servicio
        /// </summary>
        internal void stop()
        {
            running = false;
        }

        /// <summary>
        /// Determina si existen mas Jobs por procesar
        /// </summary>
        /// <returns></returns>
        internal bool AreThereMoreJobsToProcess()
        {
            // True while any worker thread is still counted, even if the queue is empty.
            return _threadCounter.ThreadsCounter > 0;
        }
        #endregion

    }

}
