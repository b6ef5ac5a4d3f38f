/*
 * Turns replication jobs into execution objects and finds jobs that still have no next run time.
 * MapBusinessToExecutionObject builds one CReplicationAdapter for each schedule of each job. It
 * uses the job mapper to convert each schedule to the older parameter set and its start date to an
 * integer. GetDeltaToUpdateNextRunTime only compares job ids between its two lists and uses no
 * other state.
 */
namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.Replication
{
    using PrireNor.Defs;
    using PrireNor.EntityManager;
    using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects;
    using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.Replication;
    using PrireNor.Scheduler.JobsMetadataExecution.Replication;
    using Prirenor.Injection.Attributes;
    using Prirenor.Interfaces.MetadataManager;
    using Prirenor.Metadata.Interfaces;
    using Prirenor.Metadata.Scheduler.Replication;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ReplicationMapper : IReplicationMapper
    {
        private readonly IJobMapper _jobMapper;
        private readonly IMetadataManager _metadataManager;

        /// <summary>
        /// Passed to every adapter as the argument after the sub-day interval, so no schedule value
        /// fills that slot.
        /// </summary>
        private const int DefaultValue = -1;

        public ReplicationMapper(IJobMapper jobMapper, IMetadataManager metadataManager)
        {
            _jobMapper = jobMapper;
            _metadataManager = metadataManager;
        }

        /// <summary>
        /// Output grows per schedule, not per job: two jobs with three and one schedules give four
        /// entries, and a job with no schedules gives none. The cast to the metadata Job type
        /// throws InvalidCastException for any other job type.
        /// </summary>
        public List<CReplication> MapBusinessToExecutionObject(IEnumerable<ReplicationJob> replicationJobs)
        {
            var response = new List<CReplication>();

            foreach (var replicationJob in replicationJobs)
            {
                foreach (var schedule in ((Prirenor.Metadata.Scheduler.Job)replicationJob.Job).Schedules)
                {
                    var oldSchedulerFormat = _jobMapper.GetOldScheduleParameters(schedule);
                    var tempResponse = new CReplicationAdapter(
                                            replicationJob.Job,
                                            replicationJob.NextRunTime,
                                            oldSchedulerFormat.Type,
                                            oldSchedulerFormat.Interval,
                                            oldSchedulerFormat.SubDayType,
                                            oldSchedulerFormat.SubDayInterval, DefaultValue,
                                            oldSchedulerFormat.RecurrenceFactor,
                                            oldSchedulerFormat.StartTime,
                                            oldSchedulerFormat.EndTime,
                                            _jobMapper.GetIntegerDateFormat(oldSchedulerFormat.StartDate)
                                            );

                    response.Add(tempResponse);
                }
            }
            return response;
        }

        /// <summary>
        /// Each replication is checked against the whole second list, so the work grows with the
        /// product of the two lengths. Example: ids 1, 2 and 3 checked against a list holding id 2
        /// return new ReplicationJob entries for 1 and 3, with NextRunTime not set here.
        /// </summary>
        public List<ReplicationJob> GetDeltaToUpdateNextRunTime(List<Job> replications, List<ReplicationJob> replicationsWithNextRunTime)
        {
            return replications.Where(replication => !replicationsWithNextRunTime.Any(job => job.IdJob == ((MetadataObjectAdapter)replication).Id)).Select(replication =>
            {
                return new ReplicationJob()
                {
                    IdJob = ((MetadataObjectAdapter)replication).Id.Value,
                    Job = replication
                };
            }).ToList();
        }
    }
}
