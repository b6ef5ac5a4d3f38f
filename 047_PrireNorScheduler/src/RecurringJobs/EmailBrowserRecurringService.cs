/*
 * Keeps a recurring email-browsing entry in the scheduler in step with a stored job definition,
 * and turns each email found by a browse into its own queued processing job. RegisterTasks and
 * Update both load the definition by the fixed JobGuid, convert its first schedule to a cron
 * string, and create, rewrite or remove the entry named BackgroundJobName. RegisterTasks follows
 * the EmailIntegrationEnabled setting, while Update follows the caller's enabled flag and then
 * saves the definition. GetData reports the same definition as a dynamic object. The scheduled
 * entry runs through IRecurrentJobProcessorExecution.ExecuteRecurrentJob with this job's id and
 * type.
 */
using System;
using System.Dynamic;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Scheduler;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Trace;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Scheduler.AsynchExecution;
using PrireNor.Web.Interfaces.Integration.Messaging;
using Prirenor.Injection;
using Prirenor.Settings;
using PrireNor.Scheduler.Email;
using Prirenor.Metadata.Interfaces;
using Newtonsoft.Json;
using IEmailProcessorService = PrireNor.Scheduler.Email.IEmailProcessorService;
using EmailData = PrireNor.Scheduler.Email.EmailData;

namespace PrireNor.Scheduler.RecurringJobs
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class EmailBrowserRecurringService : IRecurringJob, IRecurringSchedule
    {
        private readonly IEmailIntegrationProcessorFacade _emailProcessor;
        private readonly IEmailAccountBrowserProcessor _emailAccountBrowserProcessor;
        private readonly IWrapperSchedulerExecution _schedulerProgrammer;
        private readonly IMetadataManager _metadataManager;
        private readonly ISchedulerConfigurationService _configuration;

        private readonly Tracer Trace = TraceManager.GetTrace(PrireNorTraces.Scheduler_EmailIntegration);
        /// <summary>
        /// The scheduler entry is found, compared, replaced and removed by this name in every
        /// method, so changing it leaves any entry under the old name in place.
        /// </summary>
        protected static string BackgroundJobName => "EmailBrowser";
        protected static Guid JobGuid => Guid.Parse("74485066-6B07-41D6-A1B4-CB9C9F2825FA");
        protected static MaintenanceTaskType JobType => MaintenanceTaskType.EmailBrowser;

        public EmailBrowserRecurringService(IEmailIntegrationProcessorFacade emailProcessor, IWrapperSchedulerExecution schedulerProgrammer, IMetadataManager metadataManager, IEmailAccountBrowserProcessor emailAccountBrowserProcessor, ISchedulerConfigurationService configuration)
        {
            _emailProcessor = emailProcessor;
            _emailAccountBrowserProcessor = emailAccountBrowserProcessor;
            _schedulerProgrammer = schedulerProgrammer;
            _metadataManager = metadataManager;
            _configuration = configuration;
        }

        public void ExecuteJob(Guid? jobId, bool calculateNextRuntime = false)
        {
            // Each email id the browser reports becomes a separate background ProcessEmail job
            // carrying only that id, and the callback returns true for every id.
            _emailAccountBrowserProcessor.BrowseEmail(emailId =>
            {
                _schedulerProgrammer.EnqueueJob<IEmailProcessorService>(processor => processor.ProcessEmail(new EmailData() { IdEmail = emailId }));
                return true;
            });
        }

        /// <summary>
        /// Read again on each access, so a changed setting takes effect at the next RegisterTasks
        /// call; false is passed as the default.
        /// </summary>
        private bool IsEnabled => CSettingsFactory.Settings.GetBoolean("EmailIntegrationEnabled", false);

        public void RegisterTasks()
        {
            var jobDefinition = _metadataManager.GetById<Prirenor.Metadata.Scheduler.Job>(JobGuid);
            // Only the first schedule is used, so a definition with an empty Schedules list throws
            // here.
            var cronSchedule = CronExpressionBuilder.ConvertToCron(jobDefinition.Schedules[0]);
            var cronValue = cronSchedule.CronValue();

            // Cases: entry exists and integration is off, remove it; exists and on, rewrite only
            // if the cron changed; missing and on, create it; missing and off, do nothing.
            if (_schedulerProgrammer.ExistRecurringJob(BackgroundJobName))
            {
                //Remove if is diabled
                if (!IsEnabled)
                {
                    _schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
                    return;
                }
                var currentCron = _schedulerProgrammer.GetRecurringJobCron(BackgroundJobName);
                if (!currentCron.Equals(cronValue))
                {
                    _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, JobType, false),
                        BackgroundJobName,
                        cronValue);
                }
            }
            else if (IsEnabled) //only if integration is enabled, otherwise dont need to create the job
            {
                // A new entry is created with the singleton variant, whereas rewrites here and in
                // Update use SetRecurringJob.
                _schedulerProgrammer.SetRecurringSingletonJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, JobType, false),
                    BackgroundJobName,
                    cronValue);
            }
        }

        public void Update(RecurringJobData jobInfo)
        {
            // An empty id is accepted and treated as this job; any other id throws.
            if (jobInfo.Id != Guid.Empty && jobInfo.Id != JobGuid)
            {
                throw new Exception(String.Format("Scheduler API: The job Id '{0}' doesn't belong to the maintenance task type '{1}'.", jobInfo.Id, (int)jobInfo.Type));
            }
            var jobDefinition = _metadataManager.GetById<Prirenor.Metadata.Scheduler.Job>(JobGuid);
            jobDefinition.Enabled = jobInfo.Enabled;
            if (!jobDefinition.Enabled)
            {
                if (_schedulerProgrammer.ExistRecurringJob(BackgroundJobName))
                {
                    _schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
                }
            }
            else
            {
                // Only the recurrence is copied from the JSON, so the frequency type stays as
                // stored.
                if (jobInfo.Scheduling != null)
                {
                    var schedule = JsonConvert.DeserializeObject<JobSchedule>(jobInfo.Scheduling);
                    jobDefinition.Schedules[0].Frequency.Recurrence = schedule.Frequency.Recurrence;
                }

                var cronSchedule = CronExpressionBuilder.ConvertToCron(jobDefinition.Schedules[0]);
                var cronValue = cronSchedule.CronValue();

                // The entry is set whether or not it existed and regardless of the
                // EmailIntegrationEnabled setting.
                _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, JobType, false),
                    BackgroundJobName,
                    cronValue);
            }

            // Saved in both branches, so disabling stores Enabled as false even when no entry
            // existed.
            _metadataManager.Save(jobDefinition);
        }

        object IRecurringSchedule.GetData()
        {
            var jobDefinition = _metadataManager.GetById<Prirenor.Metadata.Scheduler.Job>(JobGuid);

            dynamic job = new ExpandoObject();
            job.jobGuid = jobDefinition.Id;
            job.name = BackgroundJobName;
            job.description = jobDefinition.DisplayName;
            job.enabled = jobDefinition.Enabled;
            job.type = (int)JobType;
            dynamic frequency = new ExpandoObject();
            frequency.frequency = new
            {
                frequency = jobDefinition.Schedules[0].Frequency.Type.ToString(),
                period = jobDefinition.Schedules[0].Frequency.Recurrence
            };

            // Produces JSON shaped like {"frequency":{"frequency":"<type
            // name>","period":<recurrence>}}.
            job.scheduling = JsonConvert.SerializeObject(frequency);

            return job;
        }
    }
}
