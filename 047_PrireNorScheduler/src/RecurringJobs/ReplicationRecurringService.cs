/*
 * Keeps replication jobs from the metadata store in step with the background job scheduler, and
 * runs them. RegisterTasks and Update both go through InternalUpdate, which works per schedule: it
 * removes the old background job, then registers either a recurring cron job or a one-off job at
 * the replication's next run time, and records the resulting id through Scheduler20DA. That stored
 * id is either a recurring-job name or a numeric one-off job id, and the deletion and change
 * checks tell the two apart with Int32.TryParse. ExecuteJob runs one replication and, when asked,
 * queues its following one-off run in the same way. GetData lists the jobs for display.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using System;
using PrireNor.Scheduler.DA;
using PrireNor.Scheduler.JobsMetadataExecution.Replication;
using Prirenor.Scheduler.Framework.Hangfire;
using System.Collections.Generic;
using Prirenor.Metadata;
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.Replication;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using Prirenor.Metadata.Interfaces;
using static PrireNor.Scheduler.AsynchExecution.CronExpressionBuilder;
using PrireNor.Defs;
using PrireNor.Scheduler.Replication;
using Prirenor.Diagnostics.Collector;
using Newtonsoft.Json;

namespace PrireNor.Scheduler.RecurringJobs
{
    using Job = Prirenor.Metadata.Scheduler.Replication.Job;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    /// <summary>
    /// With the singleton lifetime, the processor, log services and data access object built in the
    /// constructor are shared by every call.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class ReplicationRecurringService : IRecurringJob, IRecurringSchedule
    {
        /// <summary>
        /// Filters metadata queries and checks Update requests, so only jobs of the Replication job
        /// type are handled here.
        /// </summary>
        private static Prirenor.UtilCommon.Scheduler.Enum.JobSchedulerType.JobType JobInternalType => Prirenor.UtilCommon.Scheduler.Enum.JobSchedulerType.JobType.Replication;
        private readonly Prirenor.Metadata.Interfaces.IMetadataManager _metadataManager;
        private readonly ISchedulerConfigurationService _configuration;
        private readonly global::PrireNor.Scheduler.Replication.ReplicationProcessor _processor;
        private readonly IReplicationLogServices _logServices;
        private readonly IWrapperSchedulerExecution _schedulerProgrammer;
        /// <summary>
        /// Reads and writes the stored background job id of each replication job; RegisterTasks and
        /// InternalUpdate read it, and every scheduling path writes it.
        /// </summary>
        private global::PrireNor.Scheduler.DA.Scheduler20DA _schedulerDA;

        public ReplicationRecurringService(Prirenor.Metadata.Interfaces.IMetadataManager metadataManager, ISchedulerConfigurationService configuration, IWrapperSchedulerExecution schedulerProgrammer)
        {
            _metadataManager = metadataManager;
            _configuration = configuration;
            // Only the metadata manager, configuration and scheduler wrapper are injected; the
            // other three helpers are created here.
            _processor = new global::PrireNor.Scheduler.Replication.ReplicationProcessor(configuration);
            _logServices = new global::PrireNor.EntityManager.ReplicationLogServices();
            _schedulerDA = new Scheduler20DA();
            _schedulerProgrammer = schedulerProgrammer;
        }

        /// <summary>
        /// Runs one replication by id. With calculateNextRuntime false, a NullReplicationHelper is
        /// passed and nothing is rescheduled. With true, ReplicationHelperOld is used, and if the
        /// replication then has a next run time, a one-off job is queued for that time with the
        /// flag true again.
        /// </summary>
        public void ExecuteJob(Guid? jobId, bool calculateNextRuntime = false)
        {
                     
            try
            {
         
                var cemReplication = new PrireNor.EntityManager.CEMReplication(_logServices);
                // A null jobId throws here and is handled by the catch below like any other
                // failure.
                var replication = ServiceLocator.GlobalLazyComponentForLegacyCode<IReplicationManager>.Service.GetReplicationObject(jobId.Value);

                var replicationHelper = !calculateNextRuntime
                                    ? (IReplicationHelper)new global::PrireNor.Scheduler.Replication.NullReplicationHelper()
                                    : (IReplicationHelper)new ReplicationHelperOld();

                // The processor takes a list, so the single replication is wrapped in one.
                _processor.ProcessReplications(cemReplication, new List<IReplication> { replication }, _logServices, replicationHelper);

                // DateTime.MinValue means no next run was set, so nothing is scheduled.
                if (calculateNextRuntime && replication.NextRunTime > DateTime.MinValue)
                {
                    var backgroundJobId = _schedulerProgrammer.ScheduleJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(jobId,
                        Prirenor.UtilCommon.Scheduler.Enum.MaintenanceTaskType.Replication,
                        true), replication.NextRunTime);

                    //Registrar el backgroundId del job de replicacion en la base de datos
                    _schedulerDA.PersistBackgroundJobIdForReplication(jobId.Value, backgroundJobId);
                }
            }
            catch (Exception e)
            {
                // Errors go to diagnostics and the event log and are not rethrown, so the caller
                // sees the call end normally.
                DiagnosticEvent.DiagnoseException(e);
                PrireNor.Scheduler.Replication.CRepRunner.RegisterEventLog(e);
            }
            finally
            {
                // Commits any log transaction left open by the processing, whether it succeeded or
                // failed.
                var logManager = PrireNor.Log.CLogManager.getInstance();
                if (logManager.inTransaction)
                {
                    logManager.commitLogTransaction();
                }
            }
        }

        /// <summary>
        /// For each replication job, re-registers its background work unless the stored id is
        /// numeric and that one-off job is no longer in the Scheduled state. Example: a stored "42"
        /// in any other state is skipped, while a null id, a recurring-job name, or a "42" that is
        /// still scheduled goes through InternalUpdate. GetBackgroundJobState is only reached for
        /// numeric ids.
        /// </summary>
        void IRecurringSchedule.RegisterTasks()
        {
            var jobs = _metadataManager.GetJobs<Job>(JobInternalType);

            foreach (var metadata in jobs)
            {
                //Validar si existe un idBackgroundJob con este id de job
                var backgroundJobId = _schedulerDA.GetBackgroundJobIdForReplication(metadata.Id.Value);

                //Si el job existía, primero validar que en la base de datos de hangfire  exista un job con el backId ej. RecurringId
                //Si existe, validar que todavia no se haya ejecutado                
                var isNumeric = Int32.TryParse(backgroundJobId, out var result);

                //Si el job no existía, insertar un nuevo registro con la ultima corrida
                if (backgroundJobId == null || !isNumeric || _schedulerProgrammer.GetBackgroundJobState(backgroundJobId).ToLower() == "scheduled")
                {
                    // A null id is passed on as it is; only the empty-string default makes
                    // InternalUpdate look the stored id up again.
                    InternalUpdate(metadata, backgroundJobId);
                }
            }
        }

        /// <summary>
        /// Applies an outside change to one job: the enabled flag and, if given, a JSON schedule
        /// that replaces only the first schedule. Background jobs are rebuilt from the changed
        /// metadata before that metadata is saved.
        /// </summary>
        void IRecurringSchedule.Update(RecurringJobData jobInfo)
        {
            var metadata = _metadataManager.GetById<Job>(jobInfo.Id, LoadType.FullLoad);
            if (metadata == null)
            {
                throw new Exception($"The job Id '{jobInfo.Id}' doesn't exist.");
            }

            if (metadata.JobType != JobInternalType)
            {
                throw new Exception($"Scheduler API: The job Id '{jobInfo.Id}' doesn't belong to the maintenance task type '{(int)jobInfo.Type}'.");
            }

            metadata.Enabled = jobInfo.Enabled;
            if (jobInfo.Scheduling != null)
            {
                var scheduler = JsonConvert.DeserializeObject<JobSchedule>(jobInfo.Scheduling);
                metadata.Schedules[0] = scheduler;
            }

            // Called without an id, so InternalUpdate fetches the stored one.
            InternalUpdate(metadata);
            _metadataManager.Save(metadata);
        }

        /// <summary>
        /// Actualizar un replication con base en metadata de job de replication
        /// </summary>
        /// <param name="metadata">El job metadata</param>
        /// <param name="backgroundJobId">El id del trabajo de hangfire</param>
        private void InternalUpdate(Job metadata, string backgroundJobId = "")
        {
            // Index of the schedule being handled. It selects the recurring id checked for
            // schedules after the first, and the suffix given to a newly registered job.
            int currentCronExecutionCount = 0;
            foreach (var schedule in metadata.Schedules)
            {
                // The stored id is only fetched when none was given; a null from RegisterTasks is
                // not looked up here.
                if (backgroundJobId == "")
                {
                    backgroundJobId = _schedulerDA.GetBackgroundJobIdForReplication(metadata.Id.Value);
                }

                // Later schedules are checked against their own recurring id.
                if (currentCronExecutionCount > 0)
                {
                    // A later schedule is checked against its own recurring id; with CatalogName
                    // "Sales", the second schedule uses "Replication_Sales_Sch_1".
                    backgroundJobId = RecurringJobId(metadata, currentCronExecutionCount);
                }

                // For a disabled job, the current id is removed and nothing new is registered for
                // this schedule.
                if (!metadata.Enabled)
                {
                    //Si el jo fue deshabilitado eliminar el job y retornar sin registrado nada
                    DeleteBackgroundJob(backgroundJobId);
                    continue;
                }

                //Validar los cambios del job con respecto al trabajador de hangfire
                var newCronExpression = ConvertToCron(schedule);
                // CronValue is read before the state check, but it is only used when the
                // expression is Valid.
                var cronExpressionValue = newCronExpression.CronValue();
                if (newCronExpression.State == ECronState.Valid)
                {

                    //EN EL caso de notificaciones recurrentes
                    if (!HasChanges(backgroundJobId, cronExpressionValue, schedule.StartDate))
                    {
                        // The schedule is unchanged, so the existing job stays and only the index
                        // moves on.
                        currentCronExecutionCount++;
                        continue;
                    }

                    //Se organizó la eliminación aquí, en caso de que la eliminarlo de arriba falle no afecte la creación de los nuevos
                    //jobs
                    DeleteBackgroundJob(backgroundJobId);
                    // The new job is named after the schedule index, so the first schedule becomes
                    // "..._Sch_0" even if its stored id was a numeric one-off job before.
                    backgroundJobId = RecurringJobId(metadata, currentCronExecutionCount);
                    RegisterBackgroundJob(metadata.Id.Value, backgroundJobId, schedule.StartDate, cronExpressionValue);
                }
                else //en el caso de notificaciones que no necesitan recurrencia
                {
                    // A schedule that does not convert to a valid cron expression runs as one-off
                    // jobs at the replication's next run time instead of as a recurring job.
                    DeleteBackgroundJob(backgroundJobId);

                    //No se ha cambiado el nextruntime aqui ya que ya fue cambiado cuando se ejecutó desde el ejecutor
                    var replication = ServiceLocator.GlobalLazyComponentForLegacyCode<IReplicationManager>.Service.GetReplicationObject(metadata.Id.Value, metadata);

                    IReplicationHelper replicationHelper = new ReplicationHelperOld();
                    // Recomputes NextRunTime on the replication object before it is used as the
                    // schedule time below.
                    replicationHelper.UpdateNextRunTime(replication, false);

                    backgroundJobId = _schedulerProgrammer.ScheduleJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(metadata.Id.Value,
                        Prirenor.UtilCommon.Scheduler.Enum.MaintenanceTaskType.Replication,
                        true)
                        , replication.NextRunTime);

                    //Registrar el backgroundId del job de replicacion en la base de datos
                    _schedulerDA.PersistBackgroundJobIdForReplication(metadata.Id.Value, backgroundJobId);
                }
                currentCronExecutionCount++;
            }
        }

        /// <summary>
        /// The recurring job name of a replication schedule: Replication_{CatalogName}_Sch_{index}.
        /// </summary>
        private static string RecurringJobId(Job metadata, int index)
        {
            // Enum ToString gives the member name, so CatalogName "Sales" with index 2 yields
            // "Replication_Sales_Sch_2".
            return $"{Prirenor.UtilCommon.Scheduler.Enum.MaintenanceTaskType.Replication.ToString()}_{metadata.CatalogName}_Sch_{index}";
        }

        /// <summary>
        /// If the start date has arrived, the recurring job is registered now. Otherwise a one-off
        /// job is scheduled at the start date that asks IRecurringJobHelper to start the recurring
        /// task then. The persisted id is whatever currently exists in the scheduler: the recurring
        /// name in the first case, the one-off job id in the second, which is why stored ids can be
        /// of either kind.
        /// </summary>
        private void RegisterBackgroundJob(Guid jobId, string backgroundJobId, DateTime startDate,
            string newCronExpression)
        {
            // A start date equal to now counts as already started.
            if (startDate <= DateTime.Now)
            {
                _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj =>
                obj.ExecuteRecurrentJob(jobId,
                Prirenor.UtilCommon.Scheduler.Enum.MaintenanceTaskType.Replication,
                false),
                        backgroundJobId,
                        newCronExpression);

                //Registrar el backgroundId del job de replicacion en la base de datos
                _schedulerDA.PersistBackgroundJobIdForReplication(jobId, backgroundJobId);
            }
            else
            {
                var data = new RecurringJobData()
                {
                    RecurrentJobId = backgroundJobId,
                    Id = jobId,
                    Type = Prirenor.UtilCommon.Scheduler.Enum.MaintenanceTaskType.Replication,
                    StartDate = startDate
                };

                // Uses the globally located scheduler wrapper, not the injected one. The data
                // object carries the intended recurring id and the start date, which HasChanges
                // later compares.
                var wid = ServiceLocator.GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service.ScheduleJob<IRecurringJobHelper>(
                        obj => obj.StartRecurringTask(data, newCronExpression, false), startDate);

                //Registrar el id del job recurrente en relación al job de hangfire
                _schedulerDA.PersistBackgroundJobIdForReplication(jobId, wid);
            }
        }

        /// <summary>
        /// Decides whether a schedule must be registered again. For an existing recurring job the
        /// answer is yes if its cron differs or its start date is still in the future; an unchanged
        /// cron with a past start date keeps the job. Otherwise the id must be a numeric one-off
        /// job whose RecurringJobData has the same StartDate. A non-numeric id with no recurring
        /// job, a missing job, or a different date all count as changed.
        /// </summary>
        private bool HasChanges(string backgroundJobId, string newCronExpression, DateTime startDate)
        {
            if (_schedulerProgrammer.ExistRecurringJob(backgroundJobId))
            {
                if (_schedulerProgrammer.GetRecurringJobCron(backgroundJobId) != newCronExpression)
                {
                    return true;
                }

                if (startDate > DateTime.Now)
                {
                    return true;
                }

                return false;
            }
            //En el caso de la programación estático ya se tiene el id del hangfire job                
            if (!Int32.TryParse(backgroundJobId, out var jobNumber))
            {
                return true;
            }

            var backgroundJobFound = (RecurringJobData)_schedulerProgrammer.GetBackgroundJob(backgroundJobId, false);
            if (backgroundJobFound == null || backgroundJobFound.StartDate != startDate)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes whichever kind of job the id names, trying a recurring job first and then a
        /// numeric one-off job. A null id, or a non-numeric id with no matching recurring job, is
        /// ignored without error.
        /// </summary>
        private void DeleteBackgroundJob(string backgroundJobId)
        {
            if (backgroundJobId != null)
            {
                if (_schedulerProgrammer.ExistRecurringJob(backgroundJobId))
                {
                    _schedulerProgrammer.RemoveRecurringJob(backgroundJobId);
                    return;
                }

                var idIsNumber = Int32.TryParse(backgroundJobId, out var result);
                if (idIsNumber)
                {
                    _schedulerProgrammer.RemoveJob(backgroundJobId);
                    return;
                }
            }

        }

        #region "List"

        /// <summary>
        /// Builds one display object per replication job, reporting only the first schedule. Those
        /// schedule fields are serialized into a JSON string kept in the scheduling property.
        /// Optional fields are set only when present, so they are missing from that JSON rather
        /// than null.
        /// </summary>
        public object GetData()
        {
            var result = new List<object>();
            var jobs = _metadataManager.GetJobs<Job>(JobInternalType);

            foreach (var job in jobs)
            {
                dynamic item = new System.Dynamic.ExpandoObject();

                item.jobGuid = job.Id;
                item.name = job.DisplayName;
                item.description = job.Description;
                item.enabled = job.Enabled;
                item.type = 2;

                dynamic schedulingItem = new System.Dynamic.ExpandoObject();
                schedulingItem.enabled = job.Schedules[0].Enabled;
                schedulingItem.recurring = job.Schedules[0].Recurring;
                // The TimeSpan format needs the escaped colon; 7 hours 5 minutes gives "07:05".
                schedulingItem.startHour = job.Schedules[0].StartHour.ToString(@"hh\:mm");
                schedulingItem.endHour = job.Schedules[0].EndHour.ToString(@"hh\:mm");

                if (job.Schedules[0].StartDate > DateTime.MinValue)
                {
                    // An unset start date (DateTime.MinValue) is left out. The value is converted
                    // to UTC, and H is not zero-padded, so 9:05 UTC prints as "T9:05:00Z".
                    schedulingItem.startDate = job.Schedules[0].StartDate.ToUniversalTime().ToString("yyyy-MM-ddTH:mm:ssZ");
                }

                // The frequency type is written as the enum member name.
                schedulingItem.frequency = new { type = job.Schedules[0].Frequency.Type.ToString(), recurrence = job.Schedules[0].Frequency.Recurrence };
                if (job.Schedules[0].DailyExecution != null)
                {
                    schedulingItem.dailyExecution = new { type = job.Schedules[0].DailyExecution.Type.ToString(), recurrence = job.Schedules[0].DailyExecution.Recurrence.ToString() };
                }

                if (job.Schedules[0].DaysOfWeek != null)
                {
                    schedulingItem.daysOfWeek = job.Schedules[0].DaysOfWeek;
                }

                if (job.Schedules[0].DayOfMonth > 0)
                {
                    schedulingItem.dayOfMonth = job.Schedules[0].DayOfMonth;
                }

                item.scheduling = Newtonsoft.Json.JsonConvert.SerializeObject(schedulingItem);
                result.Add(item);
            }
            return result;
        }
        #endregion
    }
}
