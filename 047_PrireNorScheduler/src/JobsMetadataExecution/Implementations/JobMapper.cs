/*
 * Converts scheduler jobs between the catalog form (Job, JobSchedule, JobStep) and the execution
 * form (CJob holding name-keyed dictionaries of schedules and steps), and derives legacy schedule
 * parameters from a catalog schedule. Going to execution, each job first becomes a CCustomJob, and
 * its schedules and steps, when present, are built into dictionaries and set on it. Going back,
 * schedules and steps are rebuilt from the adapter types and then attached to a new Job, whose
 * ParentId is read from the stored catalog job through the metadata manager. Enum values cross
 * between the two forms only through the private map helpers. The metadata manager is the only
 * instance state, and every per-call value lives in locals.
 */
using PrireNor.Scheduler.Job;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.CustomJob;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.Custom;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations
{
    using Job = Prirenor.Metadata.Scheduler.Custom.Job;
    using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
    using ScheduleType = Prirenor.Metadata.Scheduler.ScheduleType;
    using SchType = Prirenor.UtilCommon.Scheduler.Enum.SchType;
    using IJobSchedule = Prirenor.UtilCommon.Scheduler.Interfaces.IJobSchedule;
    using IJobStep = Prirenor.UtilCommon.Scheduler.Interfaces.IJobStep;
    using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;

    /// <summary>
    /// Implmentation of <see cref="IJobMapper"/>> 
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class JobMapper : IJobMapper
    {
        /// <summary>
        /// Placeholder passed for the numeric ids and counters that the source objects do not
        /// supply; GetOldRecurringParameters also writes it as SubDayInterval for non-recurring
        /// schedules.
        /// </summary>
        private const int DefaultValue = -1;

        /// <summary>
        /// The metadata manager
        /// </summary>
        private IMetadataManager _metadataManager = null;

        /// <summary>
        /// Inicia una nueva instancia de <see cref="JobMapper"/> class.
        /// </summary>
        public JobMapper(IMetadataManager metadataManager)
        {
            // The manager is read only by GetCustomJob, to load the stored job whose ParentId the
            // rebuilt job copies.
            _metadataManager = metadataManager;
        }
        
        /// <summary>
        /// Maps the business object to a execution object
        /// </summary>
        /// <param name="jobsForExecution">The jobs for execution.</param>
        /// <returns>A Collection of CJob</returns>
        public CJob[] MapBusinessToExecutionObject(List<CustomJobRunning> jobsForExecution)
        {
            // The result has one slot per input job, in input order, and contador is the index of
            // the slot being filled; an empty list gives an empty array.
            CJob[] arrjob = new CJob[jobsForExecution.Count];
            int contador = 0;
            foreach (var job in jobsForExecution)
            {
                // Get Job attributtes
                CCustomJob cjob = GetCGetJobProperties(job);

                // The job is stored in its slot first, and schedules and steps are then set on
                // that same object through the slot.
                arrjob[contador] = cjob;

                // Get schedules
                if (job.Job.Schedules != null)
                {
                    // Schedules and steps are attached only when the catalog collection is
                    // non-null; a null collection leaves the CJob without them, while an empty one
                    // gives an empty dictionary.
                    var schedules = GetCGetJobSchedule(job.Job.Schedules);

                    arrjob[contador].SetSchedules(schedules);
                }

                // Get steps
                if (job.Job.Steps != null)
                {
                    var steps = GetCJobSteps(job.Job.Steps);

                    arrjob[contador].SetSteps(steps);
                }

                contador++;
            }

            return arrjob;
        }

        /// <summary>
        /// Same mapping for catalog jobs read directly, but the properties helper it calls sets the
        /// next run time to DateTime.Now and copies ModifiedDate instead of using a stored
        /// NextRunTime.
        /// </summary>
        public CJob[] MapBusinessToExecutionObject(List<Job> jobsForExecution)
        {
            CJob[] arrjob = new CJob[jobsForExecution.Count];
            int contador = 0;
            foreach (var job in jobsForExecution)
            {
                // Get Job attributtes
                CCustomJob cjob = GetCGetJobProperties(job);

                arrjob[contador] = cjob;

                // Get schedules
                if (job.Schedules != null)
                {
                    var schedules = GetCGetJobSchedule(job.Schedules);

                    arrjob[contador].SetSchedules(schedules);
                }

                // Get steps
                if (job.Steps != null)
                {
                    var steps = GetCJobSteps(job.Steps);

                    arrjob[contador].SetSteps(steps);
                }

                contador++;
            }

            return arrjob;
        }

        /// <summary>
        /// Maps the execution to business object.
        /// </summary>
        /// <param name="arrjob">The job.</param>
        /// <returns>A <see cref="Job"/></returns>
        public Job MapExecutionToBusinessObject(CJob arrjob)
        {         
            // Schedules and steps are converted first and assigned after GetCustomJob, which
            // builds a fresh Job without them and does the metadata lookup for ParentId.
            var schedules = GetJobSchedules(arrjob.Schedules);           
            var steps = GetCustomJobStep(arrjob.Steps);
            var job = GetCustomJob(arrjob);
            job.Schedules = schedules;
            job.Steps = steps;

            return job;
        }

        /// <summary>
        /// Gets the integer date format.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns>A int that represebt a date</returns>
        public int GetIntegerDateFormat(DateTime date)
        {
            // Packs the date as yyyyMMdd digits: year times 10000, plus month times 100, plus day,
            // so month 7 and day 4 add 704 to the year times 10000; the time of day is ignored.
            return date.Year * 10000 + date.Month * 100 + date.Day;
        }

        /// <summary>
        /// Gets the old schedule parameters.
        /// </summary>
        /// <param name="jobSchedule">The job schedule.</param>
        /// <returns>OldScheduleParameters</returns>
        public OldScheduleParameters GetOldScheduleParameters(JobSchedule jobSchedule)
        {
            // Only Daily, Weekly and Monthly are handled below; for any other frequency type,
            // Type, Interval and RecurrenceFactor keep the values a new OldScheduleParameters
            // starts with, while the time fields are still filled afterwards.
            var oldScheduleParameters = new OldScheduleParameters();

            switch (jobSchedule.Frequency.Type)
            {
                case ScheduleType.Daily:

                    // Convert.ToInt32 gives the underlying integer of the interface-layer enum;
                    // daily schedules put the recurrence into Interval, whereas weekly and monthly
                    // put it into RecurrenceFactor.
                    oldScheduleParameters.Type = Convert.ToInt32(Prirenor.Interfaces.Jobs.ScheduleType.Daily);
                    oldScheduleParameters.Interval = jobSchedule.Frequency.Recurrence;

                    break;

                case ScheduleType.Weekly:

                    oldScheduleParameters.Type = Convert.ToInt32(Prirenor.Interfaces.Jobs.ScheduleType.Weekly);
                    // Interval becomes the sum of the integer values of the selected days, e.g.
                    // days whose values are 2 and 8 give 10; an empty DaysOfWeek gives 0.
                    oldScheduleParameters.Interval = jobSchedule.DaysOfWeek.Sum(x => Convert.ToInt32(x));
                    oldScheduleParameters.RecurrenceFactor = jobSchedule.Frequency.Recurrence;

                    break;

                case ScheduleType.Monthly:

                    oldScheduleParameters.Type = Convert.ToInt32(Prirenor.Interfaces.Jobs.ScheduleType.Monthly);
                    // For monthly schedules the day of the month becomes Interval.
                    oldScheduleParameters.Interval = jobSchedule.DayOfMonth;
                    oldScheduleParameters.RecurrenceFactor = jobSchedule.Frequency.Recurrence;

                    break;
            }

            // Fills the start and end times and the sub-day settings on the same object after the
            // type-specific fields.
            GetOldRecurringParameters(jobSchedule, oldScheduleParameters);

            return oldScheduleParameters;
        }

        /// <summary>
        /// Gets the C get job properties from external system.
        /// </summary>
        /// <param name="jobForExecution">The job.</param>
        /// <returns>A <see cref="CCustomJob"/></returns>
        private CCustomJob GetCGetJobProperties(CustomJobRunning jobForExecution)
        {
            // Stays null when the running job has no Id; otherwise a CCustomJob is built with
            // DefaultValue for every field the running job does not carry.
            CCustomJob cjob = null;

            if (jobForExecution.Job.Id != null)
            {
                // The NextRunTime of the running record is passed where the catalog overload
                // passes DateTime.Now, and a null CreationDate becomes DateTime.MinValue.
                cjob = new CCustomJob(
                                    DefaultValue,
                                    jobForExecution.Job.CatalogName,
                                    jobForExecution.Job.Description,
                                    JobType.User,
                                    jobForExecution.Job.CreationDate != null ? jobForExecution.Job.CreationDate.Value : DateTime.MinValue,
                                    jobForExecution.Job.Enabled,
                                    DefaultValue,
                                    DefaultValue,
                                    DefaultValue,
                                    jobForExecution.NextRunTime,
                                    DefaultValue,
                                    DefaultValue,
                                    (Guid)jobForExecution.Job.Id,
                                    jobForExecution.Job.WhenSuccess,
                                    jobForExecution.Job.WhenFails);
            }

            return cjob;
        }

        /// <summary>
        /// Gets the C get job properties from catalog.
        /// </summary>
        /// <param name="jobForExecution">The job.</param>
        /// <returns>A <see cref="CCustomJob"/></returns>
        private CCustomJob GetCGetJobProperties(Job jobForExecution)
        {
            // Id is cast to Guid, so callers must pass catalog jobs whose Id has a value, as a
            // null Id throws InvalidOperationException; the next run time is the current local
            // time and ModifiedDate is copied onto the result.
            CCustomJob cjob = new CCustomJob(
                                    DefaultValue,
                                    jobForExecution.CatalogName,
                                    jobForExecution.Description,
                                    JobType.User,
                                    jobForExecution.CreationDate != null ? jobForExecution.CreationDate.Value : DateTime.MinValue,
                                    jobForExecution.Enabled,
                                    DefaultValue,
                                    DefaultValue,
                                    DefaultValue,
                                    DateTime.Now,
                                    DefaultValue,
                                    DefaultValue,
                                    (Guid)jobForExecution.Id,
                                    jobForExecution.WhenSuccess,
                                    jobForExecution.WhenFails)
                                    {
                                        ModifiedDate = jobForExecution.ModifiedDate
                                    };

            return cjob;
        }

        private Dictionary<string, IJobSchedule> GetCGetJobSchedule(IEnumerable<JobSchedule> schedules)
        {
            // Keys are schedule names, so two schedules with the same name make Add throw
            // ArgumentException, and a null name throws as well.
            Dictionary<string, IJobSchedule> dictSchedule = new Dictionary<string, IJobSchedule>();

            foreach (var schedule in schedules)
            {
                // The frequency type goes through MapCatalogToExecutionScheduleType and an integer
                // cast back to SchType, giving the matching SchType or default(SchType) for an
                // unmatched catalog type.
                CCustomJobSchedule cschedule = new CCustomJobSchedule(
                                                    DefaultValue,
                                                    DefaultValue,
                                                    schedule.Name,
                                                    schedule.Recurring,
                                                    schedule.StartDate,
                                                    schedule.Frequency.Recurrence,
                                                    (SchType)Convert.ToInt32(MapCatalogToExecutionScheduleType(schedule.Frequency.Type)));

                // Keeps a reference to the catalog schedule, which carries fields such as
                // DaysOfWeek and DayOfMonth that the constructor does not take.
                cschedule.CatalogObject = schedule;
                dictSchedule.Add(cschedule.Name, cschedule);
            }

            return dictSchedule;
        }

        private Dictionary<string, IJobStep> GetCJobSteps(IEnumerable<JobStep> steps)
        {
            // Steps are keyed by name like schedules, so duplicate step names throw on Add; step
            // order travels in the Order argument, not in dictionary order.
            Dictionary<string, IJobStep> dictStep = new Dictionary<string, IJobStep>();

            foreach (var step in steps)
            {
                CCustomJobStep cstep = new CCustomJobStep(
                                            DefaultValue,
                                            DefaultValue,
                                            step.Name,
                                            step.Description,
                                            string.Empty,
                                            0,
                                            step.Order,
                                            MapCatalogToExecutionEndStep(step.WhenStepSuccess),
                                            MapCatalogToExecutionEndStep(step.WhenStepFails),
                                            step.Rule);

                dictStep.Add(cstep.Name, cstep);
            }

            return dictStep;
        }

        private Job GetCustomJob(CJob arrjob)
        {            
            // GuidJob must have a value, and the lookup must return a job, because its ParentId is
            // read directly.
            var jobTemplate = _metadataManager.GetById<Prirenor.Metadata.Scheduler.Custom.Job>((Guid)arrjob.GuidJob);

            // JobType is always Custom and DeployOnParent is false; the success and failure rule
            // Guids become WhenSuccess and WhenFails, and Schedules and Steps are left for the
            // caller to set.
            var job = new Job
            {
                Id = arrjob.GuidJob,
                CatalogName = arrjob.Name,
                DeployOnParent = false,
                JobType = JobSchedulerType.JobType.Custom,
                Enabled = arrjob.Enabled,
                Description = arrjob.Description,
                WhenFails = arrjob.GuidFailureRule,
                WhenSuccess = arrjob.GuidSuccessRule,
                CreationDate = arrjob.CreationDate,
                ParentId = jobTemplate.ParentId
            };
           return job;
        }

        private List<JobSchedule> GetJobSchedules(IDictionary<string, IJobSchedule> schedules)
        {
            List<JobSchedule> jobSchedules = new List<JobSchedule>();

            // Every value is cast to CJobScheduleAdapter, so any other IJobSchedule implementation
            // in the dictionary throws InvalidCastException; the rebuilt list follows the
            // dictionary's enumeration order.
            foreach (var schedule in schedules.Values)
            {
                Frequency frequency = new Frequency
                {
                    Recurrence = ((CJobScheduleAdapter)schedule).Occurs,
                    Type = MapExecutionToCatalogScheduleType(((CJobScheduleAdapter)schedule).ScheduleType)
                };

                // Each rebuilt schedule is marked enabled, and StartHour is the time-of-day part
                // of StartDate, e.g. a StartDate at 14:30 gives a StartHour of 14:30:00.
                JobSchedule jobSchedule = new JobSchedule
                {
                    Name = ((CJobScheduleAdapter)schedule).Name,
                    Enabled = true,
                    Frequency = frequency,
                    Recurring = ((CJobScheduleAdapter)schedule).Recurring,
                    StartDate = ((CJobScheduleAdapter)schedule).StartDate,
                    StartHour = ((CJobScheduleAdapter)schedule).StartDate.TimeOfDay
                };

                jobSchedules.Add(jobSchedule);
            }           

            return jobSchedules;
        }

        private List<JobStep> GetCustomJobStep(IDictionary<string, IJobStep> steps)
        {
            List<JobStep> jobSteps = new List<JobStep>();

            // Values must be CJobStepAdapter instances; Order is cast to int, and both end-step
            // actions are translated back to catalog values.
            foreach (var step in steps.Values)
            {
                JobStep jobStep = new JobStep
                {
                    Name = ((CJobStepAdapter)step).Name,
                    Description = ((CJobStepAdapter)step).Description,
                    Order = (int)((CJobStepAdapter)step).Order,
                    Rule = ((CJobStepAdapter)step).GuidRule,
                    WhenStepFails = MapExecutionToCatalogEndStep(((CJobStepAdapter)step).OnStepFailure),
                    WhenStepSuccess = MapExecutionToCatalogEndStep(((CJobStepAdapter)step).OnStepSuccess)
                };

                jobSteps.Add(jobStep);
            }

            return jobSteps;
        }

        private SchType MapCatalogToExecutionScheduleType(ScheduleType scheduleType)
        {
            // default(SchType) is returned for any catalog type not listed below.
            SchType type = default(SchType);

            switch (scheduleType)
            {
                case ScheduleType.Daily:

                    type = SchType.Daily;

                    break;

                case ScheduleType.Weekly:

                    type = SchType.Weekly;

                    break;

                case ScheduleType.Monthly:

                    type = SchType.Monthly;

                    break;

                case ScheduleType.AUTO_RUN:

                    type = SchType.AUTO_RUN;

                    break;

                case ScheduleType.ON_DEMAND:

                    type = SchType.ON_DEMAND;

                    break;
            }

            return type;
        }

        private OnEndStep MapCatalogToExecutionEndStep(Prirenor.Metadata.Scheduler.OnEndStep onEndStep)
        {
            // Any value other than the three listed yields default(OnEndStep);
            // MapExecutionToCatalogEndStep holds the inverse pairs.
            OnEndStep endStep = default(OnEndStep);

            switch (onEndStep)
            {
                case Prirenor.Metadata.Scheduler.OnEndStep.CONTINUE:

                    endStep = OnEndStep.GoToNextStep;

                    break;

                case Prirenor.Metadata.Scheduler.OnEndStep.RETRY:

                    endStep = OnEndStep.RetryCurrentStep;

                    break;

                case Prirenor.Metadata.Scheduler.OnEndStep.STOP:

                    endStep = OnEndStep.QuitWithFailure;

                    break;
            }

            return endStep;
        }

        private ScheduleType MapExecutionToCatalogScheduleType(SchType scheduleType)
        {
            // The inverse of MapCatalogToExecutionScheduleType for the five shared types; anything
            // else yields default(ScheduleType).
            ScheduleType type = default(ScheduleType);

            switch (scheduleType)
            {
                case SchType.Daily:

                    type = ScheduleType.Daily;

                    break;

                case SchType.Weekly:

                    type = ScheduleType.Weekly;

                    break;

                case SchType.Monthly:

                    type = ScheduleType.Monthly;

                    break;

                case SchType.ON_DEMAND:

                    type = ScheduleType.ON_DEMAND;

                    break;

                case SchType.AUTO_RUN:

                    type = ScheduleType.AUTO_RUN;

                    break;
            }

            return type;
        }

        private Prirenor.Metadata.Scheduler.OnEndStep MapExecutionToCatalogEndStep(OnEndStep onEndStep)
        {
            // Inverse of MapCatalogToExecutionEndStep; any other execution value yields the
            // default catalog OnEndStep.
            var endStep = default(Prirenor.Metadata.Scheduler.OnEndStep);

            switch (onEndStep)
            {
                case OnEndStep.GoToNextStep:

                    endStep = Prirenor.Metadata.Scheduler.OnEndStep.CONTINUE;

                    break;

                case OnEndStep.QuitWithFailure:

                    endStep = Prirenor.Metadata.Scheduler.OnEndStep.STOP;

                    break;

                case OnEndStep.RetryCurrentStep:

                    endStep = Prirenor.Metadata.Scheduler.OnEndStep.RETRY;

                    break;
            }

            return endStep;
        }

        private void GetOldRecurringParameters(JobSchedule jobSchedule, OldScheduleParameters oldScheduleParameters)
        {
            // Only the date part of StartDate is kept and the time comes from StartHour, so a
            // StartDate at 09:30 with StartHour 06:00 gives a StartDate of 06:00 on the same day.
            DateTime startDate = jobSchedule.StartDate.Date;

            // Set all day type
            if (!jobSchedule.Recurring)
            {
                // Non-recurring schedules get SubDayType 1 and a DefaultValue interval, and return
                // before EndDate and EndTime are set, so those keep their prior values.
                oldScheduleParameters.SubDayType = 1;
                oldScheduleParameters.StartDate = startDate.Add(jobSchedule.StartHour);
                // StartTime packs the clock time as hour*10000 + minute*100 + second, e.g.
                // 14:05:09 becomes 140509.
                oldScheduleParameters.StartTime = (oldScheduleParameters.StartDate.Hour * 10000) + (oldScheduleParameters.StartDate.Minute * 100) + oldScheduleParameters.StartDate.Second;
                oldScheduleParameters.SubDayInterval = DefaultValue;

                return;
            }

            // SubDayType is 8 when the daily execution is counted in hours and 4 for any other
            // SubDayType, and the recurrence becomes SubDayInterval.
            oldScheduleParameters.SubDayType = jobSchedule.DailyExecution.Type == SubDayType.Hours ? 8 : 4;
            oldScheduleParameters.SubDayInterval = jobSchedule.DailyExecution.Recurrence;
            oldScheduleParameters.StartDate = startDate.Add(jobSchedule.StartHour);
            // EndDate uses the start day combined with EndHour; an EndHour of 24 hours or more
            // rolls into the next day.
            oldScheduleParameters.EndDate = startDate.Add(jobSchedule.EndHour);
            oldScheduleParameters.StartTime = (oldScheduleParameters.StartDate.Hour * 10000) + (oldScheduleParameters.StartDate.Minute * 100) + oldScheduleParameters.StartDate.Second;
            // EndTime is packed the same way as StartTime.
            oldScheduleParameters.EndTime = (oldScheduleParameters.EndDate.Hour * 10000) + (oldScheduleParameters.EndDate.Minute * 100) + oldScheduleParameters.EndDate.Second;
        }
    }    
}
