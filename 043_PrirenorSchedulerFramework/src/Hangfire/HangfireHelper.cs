/*
 * Reads recurring-job data directly from Hangfire's current job storage. Existence is checked
 * through the recurring-job hash, while the job and its cron come from the recurring job list,
 * looked up by id.
 */
using Prirenor.DA;
using Prirenor.UtilCommon.Scheduler.VOs;
using Hangfire;
using Hangfire.Storage;
using System;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    /// <summary>
    /// Helper for hangfire
    /// </summary>
    public static class HangfireHelper
    {
        /// <summary>
        /// Determine if a recurring job is already in the repository
        /// </summary>
        /// <param name="key">recurring job key</param>
        /// <returns>yes or no</returns>
        public static bool ExistRecurringJob(string key)
        {
            // Opens a storage connection and reads the hash "recurring-job:{key}"; any non-null
            // result counts as present.
            var entries = JobStorage.Current.GetConnection().GetAllEntriesFromHash($"recurring-job:{key}");

            if (entries == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Get the job information of a recurring job
        /// </summary>
        /// <param name="key">recurring job key</param>
        /// <returns>job information</returns>
        public static BaseJob GetRecurringJob(string key)
        {
            // The key must exist (check with ExistRecurringJob first), because the lookup returns
            // null for an unknown id. The first job argument must also be a BaseJob.
            var entries = GetInternalRecurringJob(key);

            return ((BaseJob)entries.Job.Args[0]);
        }

        /// <summary>
        /// Get the cron expression of a recurring job
        /// </summary>
        /// <param name="key">recurring job key</param>
        /// <returns>cron expression</returns>
        public static String GetRecurringJobCron(string key)
        {
            var entries = GetInternalRecurringJob(key);

            return entries.Cron;
        }

        private static global::Hangfire.Storage.RecurringJobDto GetInternalBackgroundJob(string key)
        {
            var st = JobStorage.Current.GetConnection();
            var jobs = st.GetRecurringJobs();

            var job = jobs.Find(obj => obj.Id == key);
            if (job == null) return null;

            return job;
        }

        /// <summary>
        /// Loads every recurring job and returns the first whose Id equals the key exactly, or null
        /// if none does; GetInternalBackgroundJob performs the same lookup.
        /// </summary>
        private static global::Hangfire.Storage.RecurringJobDto GetInternalRecurringJob(string key)
        {
            var st = JobStorage.Current.GetConnection();
            var jobs = st.GetRecurringJobs();

            var job = jobs.Find(obj => obj.Id == key);
            if (job == null) return null;

            return job;
        }
    }
}
