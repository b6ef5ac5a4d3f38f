/*
 * Creates the scheduler's job runners, one for each MaintenanceTaskType that has a case in
 * GetTask. GetAllTasks walks every enum value, asks GetTask for a runner and keeps the non-null
 * ones. Most runners receive the shared configuration service. The queue-backed runners also take
 * a job from the asynchronous job factory, and the trigger and offline ECM runners take services
 * from the service locator. The internal and custom job runners are chosen by their MaxThreads
 * settings.
 */
namespace PrireNor.Scheduler
{
    using System;
    using System.Collections.Generic;            

    using Prirenor.Injection;
    using PrireNor.Scheduler.AsynchExecutionJobs;
    using PrireNor.Scheduler.ECM;
    using PrireNor.Scheduler.Email;
    using PrireNor.Scheduler.JobsMetadataExecution;
    using PrireNor.Scheduler.LDAP;
    using PrireNor.Scheduler.Replication;
    using Prirenor.UtilCommon.Scheduler.Enum;
    using Prirenor.UtilCommon.Scheduler.Interfaces;
    using PrireNor.Web.Interfaces.WorkflowEngine;    
    using EAsynchJobType = PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType;
    using IAsynchECMProcessor = Prirenor.UtilCommon.Scheduler.Interfaces.IAsynchECMProcessor;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    public class SchedulableTaskFactory : ISchedulableTaskFactory
    {
        private readonly IAsynchExecutionJobFactory _jobFactory;
        private readonly IWorkflowEngineSchedulerFacade _workflowEngineFacade;
        private readonly ISchedulerConfigurationService _configuration;

        /// <summary>
        /// Both services are resolved once, here, through the global service locator. The
        /// configuration service is kept and handed to each runner built later.
        /// </summary>
        [Obsolete("Scheduler 1.0 ")]
        public SchedulableTaskFactory(ISchedulerConfigurationService configuration)
        {
            _jobFactory = ServiceLocator.GlobalLazyComponentForLegacyCode<IAsynchExecutionJobFactory>.Service;
            _workflowEngineFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service;
            _configuration = configuration;
        }

        /// <summary>
        /// Builds a new runner on each call. The five queue-backed types all use
        /// AsynchExecuteJobsAdapter, which gets the job that _jobFactory returns for the same
        /// EAsynchJobType it is passed. Any type without a case returns null.
        /// </summary>
        private ISchedulableJobRunner GetTask(MaintenanceTaskType taskType)
        {
            switch (taskType)
            {
                case MaintenanceTaskType.Replication:
                    return new CRepRunner(_configuration);

                case MaintenanceTaskType.LDAPSynch:
                    return new LDAPSynchRunner(_configuration);

                case MaintenanceTaskType.AsynchExecution:
                    return new AsynchExecuteJobsAdapter(_configuration, _jobFactory.GetInstance(EAsynchJobType.AsynchMetadataCache), EAsynchJobType.AsynchMetadataCache);

                case MaintenanceTaskType.RemoteCommandQueue:
                    return new AsynchExecuteJobsAdapter(_configuration, _jobFactory.GetInstance(EAsynchJobType.AsynchRemoteCommand), EAsynchJobType.AsynchRemoteCommand);

                case MaintenanceTaskType.SlowWorkflowExecution:
                    return new AsynchExecuteJobsAdapter(_configuration, _jobFactory.GetInstance(EAsynchJobType.AsynchSlowWorkflow), EAsynchJobType.AsynchSlowWorkflow);

                case MaintenanceTaskType.FileSynchronization:
                    return new AsynchExecuteJobsAdapter(_configuration, _jobFactory.GetInstance(EAsynchJobType.AsynchFileSynchronization), EAsynchJobType.AsynchFileSynchronization);

                case MaintenanceTaskType.TaskNotificationQueue:
                    return new AsynchExecuteJobsAdapter(_configuration, _jobFactory.GetInstance(EAsynchJobType.AsynchTaskNotification), EAsynchJobType.AsynchTaskNotification);

                case MaintenanceTaskType.StartCases:
                    return new TimerStartEventRunner(_configuration);

                case MaintenanceTaskType.EmailBrowser:
                    return new EmailAccountBrowser(_configuration);

                case MaintenanceTaskType.EmailProcessor:
                    return new EmailProcessor(_configuration);

                case MaintenanceTaskType.DataTrigger:
                    // The trigger runners get no configuration service; their job object comes
                    // from IJobFacade, and JobExecutionAdapter forwards calls to it.
                    return new JobExecutionAdapter(ServiceLocator.GlobalLazyComponentForLegacyCode<IJobFacade>.Service.GetJobInstance(JobSchedulerType.JobType.DataTrigger));

                case MaintenanceTaskType.ProcessTrigger:
                    return new JobExecutionAdapter(ServiceLocator.GlobalLazyComponentForLegacyCode<IJobFacade>.Service.GetJobInstance(JobSchedulerType.JobType.ProcessTrigger));

                case MaintenanceTaskType.ECMOffline:
                    return new CAsynchEcmRunner(_configuration, ServiceLocator.GlobalLazyComponentForLegacyCode<IAsynchECMProcessor>.Service);

                case MaintenanceTaskType.Jobs:
                    return GetInternalJob(_configuration);
                    
                case MaintenanceTaskType.CustomJobs:
                    return GetCustomJob(_configuration);
                    
                case MaintenanceTaskType.AsynchWorkitems:
                    return new CAsynchWorkItemRunner(_configuration, _workflowEngineFacade);
                    
                default:
                    return null;
            }
        }

        /// <summary>
        /// Enum.GetValues lists members in ascending order of their underlying value, so the
        /// runners come back in that order. Each call builds fresh instances, and types that
        /// GetTask maps to null are left out.
        /// </summary>
        public List<ISchedulableJobRunner> GetAllTasks()
        {
            var jobs = new List<ISchedulableJobRunner>();

            foreach (var each in Enum.GetValues(typeof(MaintenanceTaskType)))
            {
                var taskType = (MaintenanceTaskType)each;
                var task = GetTask(taskType);
                if (task != null)
                {
                    jobs.Add(task);
                }
            }
            return jobs;
        }

        /// <summary>
        /// The runner kind is fixed when the runner is created: MaxThreads 4 gives
        /// CThreadedJobRunner, and 0 or -1 gives CJobRunner with true. A later configuration update
        /// does not change the runner already returned.
        /// </summary>
        private static ISchedulableJobRunner GetInternalJob(ISchedulerConfigurationService configuration)
        {            
            if (configuration.CurrentConfiguration.InternalJobConfiguration.MaxThreads > 0)
            {
                return new CThreadedJobRunner(configuration);
            }
            else
            {
                return new CJobRunner(configuration, true);
            }
        }
        
        /// <summary>
        /// Makes the same choice for custom jobs from CustomJobConfiguration.MaxThreads, passing
        /// false to CJobRunner.
        /// </summary>
        private static ISchedulableJobRunner GetCustomJob(ISchedulerConfigurationService configuration)
        {            
            if (configuration.CurrentConfiguration.CustomJobConfiguration.MaxThreads > 0)
            {
                return new CThreadedCustomJobRunner(configuration);
            }
            else
            {
                return new CJobRunner(configuration, false);
            }
        }
    }    
}
