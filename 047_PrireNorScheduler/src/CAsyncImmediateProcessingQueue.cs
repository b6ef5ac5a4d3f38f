/*
 * A process-wide static queue of pending asynchronous executions, plus an obsolete job adapter
 * that runs one kind of asynchronous job. A setting read once in the static constructor picks
 * either a ConcurrentQueue (first in, first out) or a PriorityQueue ordered by ascending Id. Every
 * member then branches on that same flag, so only one of the two collections ever holds items.
 * When the process runs in the scheduler context and not in the cloud, Enqueue and Dequeue keep a
 * performance counter in step with the queue length. The adapter reads the system jobs and runs
 * the wrapped job only for interval jobs of its own type that are inside their time range.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using PrireNor.Defs;
using Prirenor.Settings;
using Prirenor.Injection;
using Prirenor.Diagnostics.Collector;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// First-in First-out queue, wrapper of a ConcurrentQueue
    /// </summary>
    public class CAsyncImmediateProcessingQueue
    {
        /// <summary>
        /// Stays null unless the static constructor reaches the counter setup, which needs the
        /// scheduler context and no cloud flag, so every use checks for null first.
        /// </summary>
        private static PerformanceCounter pendingThreadCounter = null;

        /// <summary>
        /// Read once, so switching collections needs a process restart; items are never moved from
        /// one collection to the other.
        /// </summary>
        private static readonly bool USE_PRIORITY_QUEUE;

        private static readonly bool ENGINE_RUNNING_IN_CLOUD;

        static ConcurrentQueue<PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef> queue;
        static PriorityQueue<PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef> priorityqueue;

        static CAsyncImmediateProcessingQueue()
        {
            USE_PRIORITY_QUEUE = CSettingsFactory.Settings.GetBoolean("UsePriorityQueueForAsyncW", false);

            ENGINE_RUNNING_IN_CLOUD = CSettingsFactory.Settings.GetBoolean("EngineRunningInCloud", false);

            queue = new ConcurrentQueue<PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef>();
            // Orders by Id ascending and returns exactly +1, -1 or 0; PriorityQueue.Insert tests
            // for the value 1 explicitly, so a comparer that returned other positive numbers would
            // misplace items. Example: Ids 7 and 3 give +1 for (7,3), so 3 is dequeued before 7.
            priorityqueue = new PriorityQueue<PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef>((a, b) =>
            {
                return (a.Id > b.Id)
                    ? +1
                    : (a.Id < b.Id)
                        ? -1
                        : 0
                            ;
            });

            // Outside the scheduler context the queues still work, but without a performance
            // counter.
            if (!IsProcessingOnScheduler)
            {
                return;
            }

            // We create this performance counter in case we're also running in Scheduler mode
            string catName = "Prirenor Asynchronous Batch Queue";
            string counterName = "Async Execution Queue";
            if (!ENGINE_RUNNING_IN_CLOUD)
            {
                // The category has to exist before a counter instance in it can be opened.
                CheckOrCreatePerformanceCounterCategory(catName, counterName);
                // The category is multi-instance, so each scheduler service name gets its own
                // instance; readOnly is false so Increment and Decrement can write to it.
                pendingThreadCounter = new PerformanceCounter(catName, counterName, UtilServer.GetSchedulerServiceName(), false);
                pendingThreadCounter.BeginInit();
                // The queues start empty, so the counter is reset to match instead of keeping a
                // value left by an earlier run.
                pendingThreadCounter.RawValue = 0;
                pendingThreadCounter.EndInit();
            }
        }

    
        private static void CheckOrCreatePerformanceCounterCategory(string categoryName, string counterName)
        {
            if (!PerformanceCounterCategory.Exists(categoryName))
            {
                // One NumberOfItems32 counter is registered, with the counter name also used as
                // its help text.
                CounterCreationData[] arrCounterCreationDatas = new CounterCreationData[1];

                arrCounterCreationDatas[0] = new CounterCreationData(counterName, counterName, PerformanceCounterType.NumberOfItems32);

                PerformanceCounterCategory.Create(categoryName, categoryName, PerformanceCounterCategoryType.MultiInstance, new CounterCreationDataCollection(arrCounterCreationDatas));
            }
            else
            {
                // Check if the category already exists:
                new PerformanceCounterCategory(categoryName);
            }
        }

        public static int Count
        {
            get
            {
                // Reads from the active collection only, which matches Enqueue and Dequeue.
                if (USE_PRIORITY_QUEUE)
                {
                    return priorityqueue.Count;
                }

                return queue.Count;
            }
        }

        public static void Enqueue(PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef execution)
        {
            // The counter is raised before the item is added and lowered only after a successful
            // removal, so it tracks the number of items queued.
            if (pendingThreadCounter != null)
            {
                pendingThreadCounter.Increment();
            }

            if (USE_PRIORITY_QUEUE)
            {
                priorityqueue.Enqueue(execution);
                return;
            }

            queue.Enqueue(execution);
        }

        public static PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef Dequeue()
        {
            PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef execution;
            // On the priority path the lowest Id comes out first, not the oldest entry.
            if (USE_PRIORITY_QUEUE)
            {
                if (priorityqueue.TryDequeue(out execution))
                {
                    if (pendingThreadCounter != null)
                    {
                        pendingThreadCounter.Decrement();
                    }

                    return execution;
                }
            }
            else if (queue.TryDequeue(out execution))
            {
                if (pendingThreadCounter != null)
                {
                    pendingThreadCounter.Decrement();
                }

                return execution;
            }

            // An empty queue returns null instead of throwing, and the counter is left unchanged;
            // consumers test for null.
            return null;
        }

        /// <summary>
        /// Find the correct collection for enumeration
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef> AsEnumerable()
        {
            if (USE_PRIORITY_QUEUE)
            {
                // The priority queue enumerates a list copied at call time, in ascending Id order;
                // the ConcurrentQueue enumerates a snapshot in FIFO order.
                return priorityqueue.AsEnumerable();
            }

            return queue.AsEnumerable();
        }

        public static void AssignSchedulerCultureToCurrentThread()
        {
            string schedulerCulture = CSettingsFactory.Settings["Scheduler_Culture"];
            // When the setting is absent the thread keeps its current culture; otherwise the same
            // name sets both the formatting and the UI culture.
            if (schedulerCulture != null)
            {
                //Assigns the culture to the thread which allow to have the right culture in the further operations
                Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(schedulerCulture);
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(schedulerCulture);
            }
        }

        internal static bool IsProcessingOnScheduler
        {
            // True only when the application context is the scheduler; the static constructor uses
            // it to decide whether to create the counter.
            get { return (CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Scheduler); }
        }
    }


    /// <summary>
    /// Asynchronous Jobs adapter
    /// </summary>
    [Obsolete("Scheduler 1.0 Implementation")]
    public class AsynchExecuteJobsAdapter : BaseSchedulableJobRunner
    {
        /// <summary>
        /// Runs once for every matching job, with that job's start and end hours.
        /// </summary>
        private readonly PrireNor.Scheduler.AsynchExecutionJobs.IAsynchExecutionJobs _asynchJob;
        /// <summary>
        /// Only a system job whose CatalogName parses to this enum value triggers the wrapped job.
        /// </summary>
        private readonly PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType _jobType;
        
        public AsynchExecuteJobsAdapter(ISchedulerConfigurationService configuration, PrireNor.Scheduler.AsynchExecutionJobs.IAsynchExecutionJobs asynchJob, PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType jobType) : base(configuration)
        {
            _asynchJob = asynchJob;
            _jobType = jobType;
        }
        
        public override void RunCurrentJobs()
        {
            // When DisableAsynchCaseClosing is "1" this runner does nothing at all.
            if (IS_SLAVE_SCHEDULER)
            {
                return;
            }
            // The first exception ends the whole pass, so jobs after the failing one are skipped
            // until the next run; the error goes both to diagnostics and to the event log.
            try
            {
                //Get the job from cache. Job collection and its settings.
                List<Prirenor.Metadata.Scheduler.Job> jobs = Prirenor.Metadata.Scheduler.SchedulerExtensions.GetSystemJobs(ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service, ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service);

                CSystemJobsTimeRangesHelper cSystemJobsTimeRangesHelper = new CSystemJobsTimeRangesHelper();

                // Only interval-type jobs are considered, and only their first schedule is
                // checked; a job without schedules is skipped.
                foreach (Prirenor.Metadata.Scheduler.Job job in from x in jobs where x.Schedules.Any() && x.Schedules[0].Frequency.Type == Prirenor.Metadata.Scheduler.ScheduleType.Interval select x)
                {
                    
                    PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType jobtype;
                    
                    //Execute jobs
                    if (Enum.TryParse(((Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter)job).CatalogName, out jobtype) &&
                        jobtype == _jobType &&
                        cSystemJobsTimeRangesHelper.IsInJobTimeRange(job))
                    {

                        //Get start and end time
                        TimeSpan jobStartHour = TimeSpan.Zero;
                        TimeSpan jobEndHour = TimeSpan.Zero;
                        // The helper fills both hours from the job's settings; the zero values are
                        // only initial values for the out parameters.
                        cSystemJobsTimeRangesHelper.GetSystemJobStartAndEndHours(job,out jobStartHour, out jobEndHour);
                        _asynchJob.Execute(jobStartHour, jobEndHour);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticEvent.DiagnoseException(ex);
                RegisterEventLog(ex);
            }

        }

        /// <summary>
        /// Write exception in EventLog
        /// </summary>
        /// <param name="ex"></param>
        private void RegisterEventLog(Exception ex)
        {
            // The exception is turned into text and written under the scheduler service name.
            string exception = UtilServer.ExtractException(ex);

            Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService eventLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service;
            eventLogService.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), exception);
        }

        /// <summary>
        /// Determines if the scheduler must block users from logging
        /// </summary>
        public override bool MustHaveExclusiveAccess
        {
            get
            {
                // This job never blocks user logins while it runs.
                return false;
            }
        }

        /// <summary>
        /// Set once when the class is first used; a missing setting or any value other than exactly
        /// "1" leaves jobs enabled.
        /// </summary>
        static bool IS_SLAVE_SCHEDULER = CSettingsFactory.Settings["DisableAsynchCaseClosing"] == "1";

        /// <summary>
        /// Determines if the scheduler job can run
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Determines if the scheduler is being monitored by the scheduler monitor service
        /// </summary>
        public override bool DoMonitor
        {
            get
            {
                return true;
            }
        }

    }
}
