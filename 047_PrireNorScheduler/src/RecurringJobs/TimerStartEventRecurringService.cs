/*
 * Keeps background-scheduler entries for start-timer jobs in step with their metadata schedules,
 * and runs those jobs. A schedule that converts to a valid cron expression becomes a named
 * recurring job. If its start date is still in the future, a one-off job is queued instead to
 * start that recurring task later. Any other schedule becomes a one-off job at the next run time
 * from the timer calculator, and ExecuteJob re-queues that one-off after each run. RegisterTasks
 * and Update both go through InternalUpdate, which checks the stored background ids, deletes stale
 * entries and passes the new ids, comma-joined, to the data-access layer.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using PrireNor.Scheduler.AsynchExecution;
using PrireNor.Scheduler.DA;
using PrireNor.Scheduler.JobsMetadataExecution.StartTimer;
using Prirenor.Scheduler.Framework.Hangfire;
using PrireNor.Rules;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;

namespace PrireNor.Scheduler.RecurringJobs
{   
    using Job = Prirenor.Metadata.Scheduler.Job;
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    internal class TimerStartEventRecurringService : IRecurringJob, IRecurringSchedule
    {
        /// <summary>
        /// Fixed job type that filters the jobs read from metadata in RegisterTasks and GetData and
        /// is checked against in Update.
        /// </summary>
        private static JobSchedulerType.JobType JobInternalType => JobSchedulerType.JobType.StartTimer;
        private readonly IMetadataManager _metadataManager;
        private readonly IStartTimerManager _startTimerManager;
        private readonly ISchedulerConfigurationService _configuration;
        private readonly IWrapperSchedulerExecution _schedulerProgrammer;
        /// <summary>
        /// Created here rather than injected; it reads and writes the background ids stored per
        /// job.
        /// </summary>
        private readonly Scheduler20DA _da = new Scheduler20DA();

        /// <summary>
        /// Initializes a new instance of the <see cref="TimerStartEventRecurringService"/> class.
        /// </summary>
        /// <param name="metadataManager">Metadata Manager</param>
        /// <param name="startTimerManager">Start Timer Manager</param>
        /// <param name="configuration">Configuration Service</param>
        /// <param name="schedulerProgrammer">Scheduler Programmer</param>
        public TimerStartEventRecurringService(
            IMetadataManager metadataManager,
            IStartTimerManager startTimerManager,
            ISchedulerConfigurationService configuration,
            IWrapperSchedulerExecution schedulerProgrammer)
        {
            _metadataManager = metadataManager;
            _startTimerManager = startTimerManager;
            _configuration = configuration;
            _schedulerProgrammer = schedulerProgrammer;
        }

        /// <summary>
        /// Executes the TimerStartEvent Job
        /// </summary>
        /// <param name="jobId">The Job Id</param>
        /// <param name="calculateNextRuntime">Update the next runtime for recurrent jobs flag</param>
        public void ExecuteJob(Guid? jobId, bool calculateNextRuntime = false)
        {
            // jobId must not be null, since .Value is read before anything else runs.
            var timer = _startTimerManager.GetBussinessObject(jobId.Value, null);
            var logger = new TimerStartEventLogService();

            // The processor starts with the null calculator, and the timer calculator is swapped
            // in only for recurrent runs. This must happen before Process, because the block below
            // reads the NextRunTime that Process leaves on the timer.
            var timerStartEventProcessor = new TimerStartEventProcessor(
                _configuration,
                logger,
                new NullRunTimeCalculator(),
                new CommonServices(),
                new ScheduleDA(),
                new CRuleEngineService());

            if (calculateNextRuntime)
            {
                timerStartEventProcessor.RuntimeCalculator = new TimerStartEventRunTimeCalculator();
            }

            timerStartEventProcessor.Process(timer);

            //Only recurrent jobs
            if (calculateNextRuntime && timer.ScheduleData.NextRunTime > DateTime.MinValue)
            {
                // The follow-up one-off job calls back with true, so every run schedules the next
                // one. A NextRunTime of DateTime.MinValue ends the chain. The single new id is
                // persisted on its own.
                var nextOccurrence = this._schedulerProgrammer.ScheduleJob<IRecurrentJobProcessorExecution>(
                obj => obj.ExecuteRecurrentJob(jobId, MaintenanceTaskType.StartCases, true),
                timer.ScheduleData.NextRunTime);
                PersistIds(jobId.Value, nextOccurrence);
            }
        }

        void IRecurringSchedule.RegisterTasks()
        {
            var jobs = _metadataManager.GetEnabledJobs<Job>(JobInternalType);
            foreach (var job in jobs)
            {
                string backgroundJobId = _da.GetBackgroundJobIdForSystemJob(job.Id.Value);
                // InternalUpdate runs when no id is stored or the stored id is not an integer. It
                // also runs when the id is an integer whose job is still in the "scheduled" state.
                // GetBackgroundJobState is only queried for integer ids because the checks
                // short-circuit. Jobs whose numeric entry is in any other state are left as they
                // are.
                if (backgroundJobId == null || (!int.TryParse(backgroundJobId, out var previousBgId) || this._schedulerProgrammer.GetBackgroundJobState(backgroundJobId).ToLower() == "scheduled"))
                {                
                    InternalUpdate(job, backgroundJobId);
                }
            }
        }

        void IRecurringSchedule.Update(RecurringJobData jobInfo)
        {
            // Both checks run before anything is changed, so a wrong id or a job of another type
            // throws without touching the scheduler or metadata.
            var job = _metadataManager.GetById<Job>(jobInfo.Id, Prirenor.Metadata.LoadType.NoRelations);
            if (job == null)
            {
                throw new Exception($"The job Id '{jobInfo.Id}' doesn't exist.");
            }

            if (job.JobType != JobInternalType)
            {
                throw new Exception($"Scheduler API: The job Id '{jobInfo.Id}' doesn't belong to the maintenance task type '{(int)jobInfo.Type}'.");
            }

            job.Enabled = jobInfo.Enabled;

            if (jobInfo.Scheduling != null)
            {
                var jobSchedule = JsonConvert.DeserializeObject<JobSchedule>(jobInfo.Scheduling);
                // Only the first schedule is replaced from the JSON, and the job must already have
                // at least one schedule. Schedules at other indexes stay as loaded.
                job.Schedules[0] = jobSchedule;
            }

            // Passing "" makes InternalUpdate look up the stored ids. The scheduler entries are
            // updated before the metadata is saved.
            InternalUpdate(job, "");
            _metadataManager.Save(job);
        }

        private void InternalUpdate(Job metadata, String backgroundJobId = "")
        {
            var backgroundJobIds = new List<string>();
            for (int schIndex = 0; schIndex < metadata.Schedules.Count; schIndex++)
            {
                var schedule = metadata.Schedules[schIndex];
                // The stored id is looked up only while the value is empty; later schedules
                // are checked against their own recurring id.
                if (backgroundJobId == "")
                    backgroundJobId = _da.GetBackgroundJobIdForSystemJob(metadata.Id.Value);             
                // Every schedule after the first is identified only by its recurring name, for
                // example "StartCases_<guid>_Sch_1".
                if (schIndex > 0)
                    backgroundJobId = RecurringJobId(metadata.Id.Value, schIndex);


                // A disabled job only has its entries deleted and adds nothing to
                // backgroundJobIds, so PersistIds is not called for it.
                if (!metadata.Enabled)
                {
                    DeleteBackgroundJob(backgroundJobId);
                    continue;
                }

                // A schedule that cannot be turned into a valid cron expression falls through to
                // the next-run-time path below.
                var cronExpressionBuilder = CronExpressionBuilder.ConvertToCron(schedule);
                string newCronExpression = cronExpressionBuilder.CronValue();

                if (cronExpressionBuilder.State == CronExpressionBuilder.ECronState.Valid)
                {
                    // An unchanged schedule is skipped without adding its id to backgroundJobIds,
                    // so an all-unchanged job keeps its stored ids untouched.
                    if (HasChanges(backgroundJobId, newCronExpression, schedule.StartDate) == false)
                    {
                        continue;
                    }

                    // Old entries are removed first, and the id is then reset to the recurring
                    // name. For index 0 this discards whatever comma list was stored before.
                    DeleteBackgroundJob(backgroundJobId);
                    backgroundJobId = RecurringJobId(metadata.Id.Value, schIndex);
                    RegisterBackgroundJob(metadata.Id.Value, backgroundJobId, schedule.StartDate, newCronExpression, backgroundJobIds);

                    continue;
                }

                // Scheduler Recurrent Jobs need a timespan, if it is a cron expression with enough changes, it 
                // will be cancelled and transformed when we execute it and update the Next Run Time
                DeleteBackgroundJob(backgroundJobId);
                // This is the same one-off chain as in ExecuteJob. The next run time is computed
                // here and the one-off job is queued for it, and ExecuteJob computes later times
                // when that job runs.
                var timer = _startTimerManager.GetBussinessObject(metadata.Id.Value, metadata);
                var calculator = new TimerStartEventRunTimeCalculator();
                var processor = new TimerStartEventProcessor(_configuration, new TimerStartEventLogService(), calculator, new CommonServices(), new ScheduleDA(), new CRuleEngineService());
                processor.UpdateNextRuntime(timer);

                var nextOccurrence = this._schedulerProgrammer.ScheduleJob<IRecurrentJobProcessorExecution>(
               obj => obj.ExecuteRecurrentJob(metadata.Id.Value, MaintenanceTaskType.StartCases, true),
               timer.ScheduleData.NextRunTime);
                // The id returned for the queued job is what gets stored, so a later
                // DeleteBackgroundJob or HasChanges sees a numeric id rather than a recurring
                // name.
                backgroundJobIds.Add(nextOccurrence);
            }

            // Ids are joined in schedule order, for example "StartCases_<guid>_Sch_0,1234".
            // DeleteBackgroundJob splits on the same comma.
            if (backgroundJobIds.Count > 0)
                PersistIds(metadata.Id.Value, string.Join(",", backgroundJobIds));
        }

        /// <summary>
        /// The recurring job name of a start timer's schedule: the job Guid in "N" form and the
        /// schedule index.
        /// </summary>
        private static string RecurringJobId(Guid jobId, int schIndex)
        {
            // For job G and schIndex 2 this yields "StartCases_" followed by the 32 hex digits of
            // G and "_Sch_2".
            return String.Format("{0}_{1}_Sch_{2}", MaintenanceTaskType.StartCases.ToString(), jobId.ToString("N"), schIndex);
        }

        private void RegisterBackgroundJob(Guid jobId, string backgroundJobId, DateTime startDate, string newCronExpression, List<string> backgroundJobIds)
        {
            // A start date that has already arrived registers the cron job immediately under its
            // recurring name.
            if (startDate <= DateTime.Now)
            {                
                this._schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(
                  obj => obj.ExecuteRecurrentJob(jobId, MaintenanceTaskType.StartCases, false),
                  backgroundJobId, newCronExpression);
                        
                backgroundJobIds.Add(backgroundJobId);
                return;
            }

            // RecurringJobData takes into account the startdate, in this case all to maintain the same approach
            var data = new RecurringJobData
            {
                RecurrentJobId = backgroundJobId,
                Id = jobId,
                Type = MaintenanceTaskType.StartCases,
                StartDate = startDate
            };

            // A future start date is deferred by queuing a one-off job at that date, which calls
            // StartRecurringTask with the cron. The one-off id is recorded instead of the
            // recurring name, and HasChanges later reads that job back as RecurringJobData to
            // compare its StartDate.
            var newBackground = this._schedulerProgrammer.ScheduleJob<IRecurringJobHelper>(
            obj => obj.StartRecurringTask(data, newCronExpression, false),
            startDate);
            backgroundJobIds.Add(newBackground);
        }

        private void PersistIds(Guid id, string backgroundIds)
        {
            _da.UpdateBackgroundIdForTimerStartEvent(id, backgroundIds);
        }

        /// <summary>
        /// Check if the Job has configuration changes
        /// </summary>
        /// <param name="backgroundJobId">The background job identifier</param>
        /// <param name="newCronExpression">The new cron expression value</param>
        /// <param name="startDate">The start date to consider if the job has changes</param>
        /// <returns>True if the job has changes, False if the job hasn't changes</returns>      
        private bool HasChanges(string backgroundJobId, string newCronExpression, DateTime startDate)
        {
            // A live recurring job counts as changed when its cron differs. It also counts as
            // changed when the start date is still ahead, which routes it through the deferred
            // path in RegisterBackgroundJob.
            if (this._schedulerProgrammer.ExistRecurringJob(backgroundJobId))
            {
                bool hash = this._schedulerProgrammer.GetRecurringJobCron(backgroundJobId) != newCronExpression;
                if (hash == true)
                    return true;

                if (startDate > DateTime.Now)
                    return true;
            }
            else if (int.TryParse(backgroundJobId, out var previousBgId))
            {
                // A numeric id points to a deferred one-off job. The schedule counts as changed
                // when that job is gone or was queued for a different start date.
                var existingJob = (RecurringJobData)this._schedulerProgrammer.GetBackgroundJob(backgroundJobId, false);
                if (existingJob == null || existingJob.StartDate != startDate)
                    return true;
            }
            else
                return true;               
            
            // Any other id, including null or a name with no recurring job behind it, is treated
            // as changed by the else branch above.
            return false;
        }

        private void DeleteBackgroundJob(string backgroundJobId)
        {
            // For new timer our approach for Delete the bg jobs is to save the identifier separated by commas.
            if (backgroundJobId != null)
            {
                // A stored value such as "StartCases_<guid>_Sch_0,1234" is split. The first part
                // is removed as a recurring job and the second as a one-off job. Parts that are
                // neither are ignored.
                string[] bgJObs = backgroundJobId.Split(',');
                foreach(string bgjob in bgJObs)
                {
                    if (this._schedulerProgrammer.ExistRecurringJob(bgjob))
                    {
                        this._schedulerProgrammer.RemoveRecurringJob(bgjob);
                        continue;
                    }
                       
                    if (int.TryParse(bgjob, out var previousBgId))
                        this._schedulerProgrammer.RemoveJob(bgjob);
                }               
            }
        }

        public object GetData()
        {
            var jobInfo = new List<dynamic>();
            // All jobs of this type are listed, including disabled ones, whereas RegisterTasks
            // reads only enabled jobs.
            var jobs = _metadataManager.GetJobs<Job>(JobInternalType);
            int schIndex = 0;
            foreach (var job in jobs)
            {
                // schIndex counts loop iterations over jobs, so the first job's name ends in
                // "_Sch_0", the second in "_Sch_1", and so on.
                var bgId = RecurringJobId(job.Id.Value, schIndex);
                dynamic expando = new ExpandoObject();
                expando.jobGuid = job.Id;
                expando.name = bgId;
                expando.description = job.Description;
                expando.enabled = job.Enabled;
                expando.type = (int)MaintenanceTaskType.StartCases;
                dynamic schedule = new ExpandoObject();
                schedule.enabled = job.Schedules[0].Enabled;
                schedule.recurring = job.Schedules[0].Recurring;
                // Hours are TimeSpan values written as two-digit hours and minutes, for example
                // 08:30.
                schedule.startHour = job.Schedules[0].StartHour.ToString("hh\\:mm");
                schedule.endHour = job.Schedules[0].EndHour.ToString("hh\\:mm");
                if (job.Schedules[0].StartDate > DateTime.MinValue)
                    schedule.startDate = job.Schedules[0].StartDate.ToUniversalTime().ToString("yyyy-MM-ddTH:mm:ssZ");

                schedule.frequency = new
                {
                    type = job.Schedules[0].Frequency.Type.ToString(),
                    recurrence = job.Schedules[0].Frequency.Recurrence
                };

                // dailyExecution, daysOfWeek and dayOfMonth are added only when present, so absent
                // ones are missing from the JSON rather than null.
                if (job.Schedules[0].DailyExecution != null)
                    schedule.dailyExecution = new
                    {
                        type = job.Schedules[0].DailyExecution.Type.ToString(),
                        recurrence = job.Schedules[0].DailyExecution.Recurrence.ToString()
                    };

                if (job.Schedules[0].DaysOfWeek != null)
                    schedule.daysOfWeek = job.Schedules[0].DaysOfWeek;

                if (job.Schedules[0].DayOfMonth > 0)
                    schedule.dayOfMonth = job.Schedules[0].DayOfMonth;

                // The first schedule is serialized to a JSON string and stored as one property of
                // the job entry.
                expando.scheduling = Newtonsoft.Json.JsonConvert.SerializeObject(schedule);
                jobInfo.Add(expando);
                schIndex++;
            }

            return jobInfo;
        }
    }
}
