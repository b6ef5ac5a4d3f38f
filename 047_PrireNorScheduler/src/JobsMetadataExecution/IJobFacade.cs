/*
 * Fetches custom jobs to run, either capped by a count or all of them, resolves an executor for
 * each job type, and runs rules by id or processes code strings.
 */
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System;

namespace PrireNor.Scheduler.JobsMetadataExecution
{
    public interface IJobFacade
    {
        CJob[] GetCustomJobsForRunning(int numJobsToRetrieve);
        CJob[] GetAllCustomJobsForRunning();
        Prirenor.UtilCommon.Scheduler.Interfaces.IJobExecution GetJobInstance(JobSchedulerType.JobType jobType);
        bool RunRule(Guid idRule);
        bool ProcessCode(string code);
    }
}
