/*
 * Decides which start-timer jobs need a new next run time and converts start-timer jobs into
 * Schedule objects, one per schedule definition. The conversion reads legacy schedule parameters
 * through the job mapper. For each schedule it also asks the start-timer data manager whether the
 * parent task is on an active workflow.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.StartTimer;
using PrireNor.Scheduler.JobsMetadataExecution.StartTimer;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.StartTimer
{
    using Job = Prirenor.Metadata.Scheduler.Job;
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class StartTimerMapper : IStartTimerMapper
    {
        private readonly IStartTimerDataManager _startTimerDataManager;
        private readonly IJobMapper _jobMapper;

        public StartTimerMapper(
            IStartTimerDataManager startTimerDataManager,
            IJobMapper jobMapper)
        {
            _startTimerDataManager = startTimerDataManager;
            _jobMapper = jobMapper;
        }

        /// <summary>
        /// Selects definitions that have no stored row, plus those whose stored NextRunTime is
        /// default. For example, definitions A, B and C against stored rows A at 10:00, B at
        /// default and D at 09:00 give C from the first step and B from the second. The result
        /// lists B and C in definition order, while D, which has no definition, is ignored.
        /// </summary>
        public List<StartTimerJob> GetDeltaToUpdateNextRunTime(List<Job> startTimers, List<StartTimerJob> startTimersWithNextRunTime)
        {
            var guidsStartTimerJobs = startTimersWithNextRunTime.Select(sj => sj.IdJob).ToList();
            var guidsStartTimersForUpdate = startTimers.Where(s => !guidsStartTimerJobs.Contains(s.Id.Value)).Select(s => s.Id.Value).ToList();

            guidsStartTimersForUpdate.AddRange(startTimersWithNextRunTime.Where(sj => sj.NextRunTime == default).Select(sj => sj.IdJob).ToList());
            // The returned jobs carry no run time, so their NextRunTime stays default(DateTime).
            return startTimers.Where(s => guidsStartTimersForUpdate.Contains(s.Id.Value)).Select(s => new StartTimerJob { IdJob = s.Id.Value, Job = s }).ToList();
        }

        public List<Schedule> MapBusinessToExecutionObject(IEnumerable<StartTimerJob> startTimersForExecution)
        {
            var scheduleList = new List<Schedule>();

            //We iterate over each StartTimer job
            foreach (var startTimerJob in startTimersForExecution)
                foreach (var jobSchedule in startTimerJob.Job.Schedules)
                {
                    var oldScheduleParam = _jobMapper.GetOldScheduleParameters(jobSchedule); //Parameters of Job Schedule

                    // The result depends only on the job's parent id, so every schedule of one job
                    // gets the same value; ParentId.Value throws when the parent id is null.
                    var isSan = _startTimerDataManager.GetIfTaskOnActiveWorkFlow(startTimerJob.Job.ParentId.Value);  //Conversion here to extended properties the object
                    var extendedInfo = new ScheduleExtendedInfo { ActiveWorkflow = isSan };
                    var scheduleData = new ScheduleData { NextRunTime = startTimerJob.NextRunTime };
                    // The numeric legacy type and sub-day type are cast straight to the interface
                    // enums, and the job mapper converts the start date to integer form. Deleted
                    // is always false for freshly built schedules.
                    var scheduleElement = new Schedule
                    {
                        Enabled = startTimerJob.Job.Enabled,
                        ScheduleType = (Prirenor.Interfaces.Jobs.ScheduleType)oldScheduleParam.Type,
                        GuidStartTimer = startTimerJob.Job.Id.Value,
                        GuidTask = startTimerJob.Job.ParentId.Value,
                        StartDate = _jobMapper.GetIntegerDateFormat(oldScheduleParam.StartDate),
                        StartTime = oldScheduleParam.StartTime,
                        EndTime = oldScheduleParam.EndTime,
                        Interval = oldScheduleParam.Interval,
                        RecurrenceFactor = oldScheduleParam.RecurrenceFactor,
                        SubDayType = (Prirenor.Interfaces.Jobs.SubdayType)oldScheduleParam.SubDayType,
                        SubDayInterval = oldScheduleParam.SubDayInterval,
                        ScheduleExtendedInfo = extendedInfo,
                        ScheduleData = scheduleData,
                        Deleted = false,
                    };
                    scheduleList.Add(scheduleElement);
                }

            return scheduleList;
        }
    }
}
