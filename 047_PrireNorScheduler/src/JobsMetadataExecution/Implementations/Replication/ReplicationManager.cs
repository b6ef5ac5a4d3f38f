/*
 * Builds CReplication execution objects by combining replication job definitions from the metadata
 * manager with stored next-run times from the replication data manager. The combined
 * ReplicationJob objects are then handed to the replication mapper. One path finds jobs whose next
 * run time must be computed, one finds jobs that are due now, and one builds a single job on
 * demand. Between calls the class keeps no state beyond its three injected collaborators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.Replication;
using PrireNor.Scheduler.JobsMetadataExecution.Replication;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.Replication
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ReplicationManager : IReplicationManager
    {
        private readonly IReplicationDataManager _replicationDataManager;
        private readonly IReplicationMapper _replicationMapper;
        private readonly IMetadataManager _metadataManager;

        public ReplicationManager(
            IReplicationDataManager replicationDataManager, 
            IReplicationMapper replicationMapper,
            IMetadataManager metadataManager)
        {
            _replicationDataManager = replicationDataManager;
            _replicationMapper = replicationMapper;
            _metadataManager = metadataManager;
        }

        public List<CReplication> GetReplicationsToUpdateNextRunTime()
        {
            // Only enabled replication definitions are considered; the mapper decides from these
            // two lists which of them need a new run time.
            var replications = _metadataManager.GetEnabledJobs<Prirenor.Metadata.Scheduler.Replication.Job>(Prirenor.UtilCommon.Scheduler.Enum.JobSchedulerType.JobType.Replication); //Get Replications from Metadata
            var replicationJobs = _replicationDataManager.GetReplicationJobData(); //Get Next Run Time Replication from Database

            var replicationsForExecution = _replicationMapper.GetDeltaToUpdateNextRunTime(replications, replicationJobs);
            return _replicationMapper.MapBusinessToExecutionObject(replicationsForExecution);
        }

        public IEnumerable<IReplication> GetReplicationsForRunning()
        {
            // The cutoff is the local time from DateTime.Now.
            var fromDate = DateTime.Now;
            var replicationsForRunning = _replicationDataManager.GetReplicationJobsForExecution(fromDate);
            var replicationsIds = replicationsForRunning.Select(x => x.IdJob).ToList();

            var executeReplications = new List<CReplication>();
            // When nothing is due, the metadata lookup is skipped and an empty sequence is
            // returned.
            if (replicationsIds.Any())
            {
                var replicationsMetadata = _metadataManager.GetJobRepository<Prirenor.Metadata.Scheduler.Replication.Job>(replicationsIds);
                var replicationsForExecutionObject = BuildBusinessObject(replicationsForRunning, replicationsMetadata);
                executeReplications = _replicationMapper.MapBusinessToExecutionObject(replicationsForExecutionObject);
            }
            
            return executeReplications.Cast<IReplication>();
        }

        private List<ReplicationJob> BuildBusinessObject(
            List<ReplicationJob> replicationJobs, 
            List<Prirenor.Metadata.Scheduler.Replication.Job> replications)
        {
            // This is an inner join on id, so a due row with no matching definition is dropped,
            // and so is one whose definition is disabled. For example, due ids A and B with
            // metadata A enabled and B disabled yield one ReplicationJob for A, which keeps A's
            // stored NextRunTime.
            return replicationJobs.Join(replications, job => job.IdJob, replication => replication.Id, (job, replication) => new {job, replication})
                .Where(a => a.replication.Enabled)
                .Select(a =>
                    new ReplicationJob
                    {
                        IdJob = a.job.IdJob,
                        Job = a.replication,
                        NextRunTime = a.job.NextRunTime
                    }).ToList();
        }

        private ReplicationJob BuildBusinessObject(Prirenor.Metadata.Scheduler.Replication.Job replication, DateTime nextRunTime)
        {
            return new ReplicationJob
            {
                IdJob = replication.Id.Value,
                Job = replication,
                NextRunTime = nextRunTime
            };
        }

        public IReplication GetReplicationObject(Guid replicationId, Prirenor.Metadata.Scheduler.Replication.Job metadata = null)
        {
            // When no definition is passed, it is fetched by id; First throws
            // InvalidOperationException if the repository returns nothing for that id.
            if (metadata == null)
                metadata = _metadataManager.GetJobRepository<Prirenor.Metadata.Scheduler.Replication.Job>(new List<Guid>{ replicationId }).First();

            // The run time is set to the current moment instead of being read from the database.
            // Id.Value inside the builder throws if the definition has no id.
            var repBusinessObject = BuildBusinessObject(metadata, DateTime.Now);
            return _replicationMapper.MapBusinessToExecutionObject(new[] {repBusinessObject}).First();
        }
    }
}
