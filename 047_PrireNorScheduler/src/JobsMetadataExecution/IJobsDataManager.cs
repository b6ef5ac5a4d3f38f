/*
 * Storage contract for custom job records. It covers reading jobs to run, inserting and updating
 * running entries, next run times and job data, deleting executed or timed-out entries, reading
 * logs, and taking a process table lock through a supplied data provider.
 */
using System;
using System.Collections.Generic;
using Prirenor.Interfaces.JobLog;
using Prirenor.Metadata.Scheduler.Custom;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.CustomJob;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.Replication;

namespace PrireNor.Scheduler.JobsMetadataExecution
{
    public interface IJobsDataManager
    {
        List<CustomJobRunning> GetCustomJobsDataForRunning();
        List<CustomJobRunning> GetCustomJobsData();
        CustomJobRunning GetCustomJobsDataById(Guid id);
        List<CustomJobRunning> GetCustomJobsRunning(int numJobsToRetrieve);
        void InsertCustomJobsRunning(List<CustomJobRunning> jobsWithExecutionExpectation);
        void UpdateCustomJobsStatus(List<CustomJobRunning> jobsWithExecutionExpectation);
        void DeleteCustomJobsExecutedOrWithTimeOut();
        int UpdateJobNextRunTime(Guid id, DateTime nextRunTime);
        int InsertCustomJobData(Guid id, DateTime nextRunTime);
        void DeleteCustomJobRunning(Guid id);
        void DeleteCustomJobData(Guid id);
        /// <summary>
        /// Unlike the other members, this one takes the data provider explicitly.
        /// </summary>
        int GetProcessTabLock(Prirenor.DA.IDataProvider dataProvider);
        List<CustomJobLogInfo> GetCustomJobsLog();
        /// <summary>
        /// Disabled job ids arrive as a single string rather than a list.
        /// </summary>
        void DeleteCustomJobRunningWithIdJobList(string disabledJobs);
        bool InsertIfNotExistsCustomJobData(List<Prirenor.Metadata.Scheduler.Custom.Job> customJobsMetadata, List<CustomJobRunning> customJobsData);
    }
}
