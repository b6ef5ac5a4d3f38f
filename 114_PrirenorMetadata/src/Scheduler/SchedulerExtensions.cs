using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace Prirenor.Metadata.Scheduler
{
    /// <summary>
    /// Reads the scheduler jobs of the catalog through the metadata manager. Written from 047's and
    /// 041's callers (recurring services, start timers, replications, custom jobs, system jobs).
    /// </summary>
    public static class SchedulerExtensions
    {
        private const string SCHEDULER_PREFIX = "Scheduler";

        /// <summary>
        /// Every job of the given scheduler job type.
        /// </summary>
        public static List<T> GetJobs<T>(this IMetadataManager metadataManager, JobSchedulerType.JobType jobType) where T : Job
        {
            return metadataManager.GetAll<T>(LoadType.FullLoad).Where(job => job.JobType == jobType).ToList();
        }

        /// <summary>
        /// The enabled jobs of the given scheduler job type.
        /// </summary>
        public static List<T> GetEnabledJobs<T>(this IMetadataManager metadataManager, JobSchedulerType.JobType jobType) where T : Job
        {
            return metadataManager.GetJobs<T>(jobType).Where(job => job.Enabled).ToList();
        }

        /// <summary>
        /// The jobs with the given ids; ids with no job are left out.
        /// </summary>
        public static List<T> GetJobRepository<T>(this IMetadataManager metadataManager, List<Guid> ids) where T : Job
        {
            return ids.Select(id => metadataManager.GetById<T>(id, LoadType.FullLoad)).Where(job => job != null).ToList();
        }

        /// <summary>
        /// The system (maintenance) jobs, kept in the cache once read.
        /// </summary>
        public static List<Job> GetSystemJobs(this IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            return cacheManager.Get(SCHEDULER_PREFIX, "SystemJobs", () => metadataManager.GetJobs<Job>(JobSchedulerType.JobType.System));
        }
    }
}
