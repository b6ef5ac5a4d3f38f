using System;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.Web.Interfaces.WorkflowEngine;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler.AsynchExecutionJobs
{
    /// <summary>
    /// The queue jobs of the scheduler 1.0 task list (AsynchExecuteJobsAdapter runs them when their
    /// system job is due): each hands its queue's work on to the code of the tree that does it.
    /// The job is one step; a failure is written to the scheduler trace and the event log.
    /// </summary>
    [Obsolete("Scheduler 1.0 Implementation")]
    public abstract class AsynchQueueJob : IAsynchExecutionJobs
    {
        private readonly IEventLogService _eventLogService;
        private readonly string _taskName;

        protected AsynchQueueJob(IEventLogService eventLogService, string taskName)
        {
            _eventLogService = eventLogService;
            _taskName = taskName;
        }

        /// <summary>
        /// The job is one step: the run that Execute(drRange, updateFunction) reports.
        /// </summary>
        public int GetAmountOfWorkToDo()
        {
            return 1;
        }

        /// <summary>
        /// Runs as Execute(drRange) does, then reports the step to updateFunction (null: no report).
        /// </summary>
        public void Execute(IOperationalRange drRange, Action<PrireNor.Scheduler.Migrators.MigrationProgressUpdate> updateFunction)
        {
            Execute(drRange);
            updateFunction?.Invoke(new PrireNor.Scheduler.Migrators.MigrationProgressUpdate { CurrentTask = _taskName });
        }

        public void Execute(TimeSpan startHour, TimeSpan endHour)
        {
            Execute(new OperationalRange(startHour, endHour));
        }

        public void Execute(IOperationalRange range)
        {
            try
            {
                Run(range);
            }
            catch (Exception e)
            {
                string errorMessage = UtilServer.ExtractException(e);
                CHelperTrace.LogSchedulerError(errorMessage);
                _eventLogService.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), errorMessage);
            }
        }

        /// <summary>
        /// The queue's work, within the hours of range.
        /// </summary>
        protected abstract void Run(IOperationalRange range);
    }

    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    [Obsolete("Scheduler 1.0 Implementation")]
    public class AsynchMetadataCacheJob : AsynchQueueJob
    {
        public AsynchMetadataCacheJob(IEventLogService eventLogService) : base(eventLogService, "Metadata cache synchronization")
        {
        }

        /// <summary>
        /// The cache synchronization the agent's tick runs (050's CCacheManager: the cache changes
        /// other nodes recorded, in the contexts that synchronize).
        /// </summary>
        protected override void Run(IOperationalRange range)
        {
            CCacheManager.CheckCacheSynchronization();
        }
    }

    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    [Obsolete("Scheduler 1.0 Implementation")]
    public class AsynchRemoteCommandJob : AsynchQueueJob
    {
        public AsynchRemoteCommandJob(IEventLogService eventLogService) : base(eventLogService, "Remote cache commands")
        {
        }

        /// <summary>
        /// 050's CRemoteCache runs the queued remote cache commands (DEPLOY, FLUSH, REMOVE, LOADDIAG)
        /// when the node synchronizes through the database, once its interval passed; the UDP
        /// commands are run by its own listener thread.
        /// </summary>
        protected override void Run(IOperationalRange range)
        {
            CRemoteCache.CheckCacheSynchronization();
        }
    }

    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    [Obsolete("Scheduler 1.0 Implementation")]
    public class AsynchSlowWorkflowJob : AsynchQueueJob
    {
        private readonly IWorkflowEngineSchedulerFacade _workflowEngineFacade;

        public AsynchSlowWorkflowJob(IEventLogService eventLogService, IWorkflowEngineSchedulerFacade workflowEngineFacade) : base(eventLogService, "Pending asynchronous executions")
        {
            _workflowEngineFacade = workflowEngineFacade;
        }

        /// <summary>
        /// One pass of the workflow engine over its pending asynchronous executions, with the
        /// scheduler's credential, as the single-thread asynch work item runner does.
        /// </summary>
        protected override void Run(IOperationalRange range)
        {
            _workflowEngineFacade.DoAsynchExecutionsJob(CAsynchWorkItemRunner.GetSchedulerCredentials(), false);
        }
    }

    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    [Obsolete("Scheduler 1.0 Implementation")]
    public class AsynchFileSynchronizationJob : AsynchQueueJob
    {
        private readonly IAsynchECMProcessor _ecmProcessor;

        public AsynchFileSynchronizationJob(IEventLogService eventLogService, IAsynchECMProcessor ecmProcessor) : base(eventLogService, "ECM file synchronization")
        {
            _ecmProcessor = ecmProcessor;
        }

        /// <summary>
        /// The pending ECM upload jobs, one by one while the hours last, as the ECM offline runner
        /// runs them on its own thread.
        /// </summary>
        protected override void Run(IOperationalRange range)
        {
            foreach (var job in new FileUploadDAECM().GetPendingScheduledJobs())
            {
                if (!range.InActiveTimeRange())
                {
                    return;
                }
                _ecmProcessor.RunJob(job, false);
            }
        }
    }

    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    [Obsolete("Scheduler 1.0 Implementation")]
    public class AsynchTaskNotificationJob : AsynchQueueJob
    {
        public AsynchTaskNotificationJob(IEventLogService eventLogService) : base(eventLogService, "Task notifications")
        {
        }

        protected override void Run(IOperationalRange range)
        {
            // No queue: the engine mails a task's notification itself when the work item is created (017's CWorkItem.sendNotification).
        }
    }
}
