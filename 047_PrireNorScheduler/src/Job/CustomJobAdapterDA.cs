/*
 * Builds the list of custom scheduler jobs by combining job definitions from the metadata manager
 * with runtime rows and execution logs from the jobs data manager, all obtained through the
 * service locator. GetCustomJob returns one mapped execution object for a given id. GetJobs loads
 * the three lists and asks the data manager to insert any missing runtime rows. When that call
 * reports an insert, it loads the lists again, then filters jobs by schedule state and flattens
 * the result into a DataTable.
 */
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.Custom;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Scheduler.JobsMetadataExecution;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.CustomJob;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace PrireNor.Scheduler.Job
{
    internal class CustomJobAdapterDA
    {
        /// <summary>
        /// Pairs the fully loaded definition with the runtime row for the same id, maps a one-item
        /// list, and returns the first mapped object or null if the mapper yields none.
        /// </summary>
        internal CJob GetCustomJob(Guid id)
        {
            var lstJobs = new List<CustomJobRunning>();
            var metadata = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetById<Prirenor.Metadata.Scheduler.Custom.Job>(id, Prirenor.Metadata.LoadType.FullLoad);
            var dbJob = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service.GetCustomJobsDataById(id);
            // The definition is attached to the runtime row so the mapper receives both in one
            // object.
            dbJob.Job = metadata;
            lstJobs.Add(dbJob);
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobMapper>.Service.MapBusinessToExecutionObject(lstJobs).FirstOrDefault();
        }

        public DataTable GetJobs(bool bExecuted)
        {
            List<CustomJobRunning> customJobsData;
            List<Prirenor.Interfaces.JobLog.CustomJobLogInfo> customJobsLog;
            var customJobsMetadata = GetCustomJobsRegisters(out customJobsData, out customJobsLog);

            var wasInsert = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service.InsertIfNotExistsCustomJobData(customJobsMetadata, customJobsData);
            // The rows just inserted are not in customJobsData, so the lists are loaded again;
            // otherwise the inner join in GetCustomJobsWithNextRunTime would drop those jobs.
            if (wasInsert)
            {
                customJobsMetadata = GetCustomJobsRegisters(out customJobsData, out customJobsLog);
            }

            return BuildDataTable(customJobsMetadata, customJobsData, customJobsLog, bExecuted);
        }

        private DataTable BuildDataTable(List<Prirenor.Metadata.Scheduler.Custom.Job> customJobsMetadata, List<CustomJobRunning> customJobsData, List<Prirenor.Interfaces.JobLog.CustomJobLogInfo> customJobsLog, bool bExecuted)
        {
            // GroupJoin followed by SelectMany over DefaultIfEmpty acts as a left outer join on
            // the log. A job with no log rows gives one row with a null JobExecutionDate, while a
            // job with three log rows gives three rows. Take(1000) is applied after the join, so
            // it caps log-expanded rows, not jobs.
            var query = GetCustomJobsWithNextRunTime(customJobsMetadata, customJobsData, bExecuted)
             .GroupJoin(customJobsLog,
                 customJob => customJob.Id,
                 customJobLog => customJobLog.GuidLog,
                 (customJob, jobsWithLog) => new { customJob, jobsWithLog })
             .SelectMany(a => a.jobsWithLog.DefaultIfEmpty(),
                 (a, jobWithLog) => new
                 {
                     a.customJob.Id,
                     a.customJob.Job.CatalogName,
                     a.customJob.Job.Description,
                     a.customJob.Job.JobType,
                     a.customJob.Job.CreationDate,
                     a.customJob.Job.Enabled,
                     Priority = 0,
                     a.customJob.Job.WhenSuccess,
                     a.customJob.Job.WhenFails,
                     NextRunTime = a.customJob.NextRunTime.Year != DateTime.MaxValue.Year ? (DateTime?)a.customJob.NextRunTime : null,
                     QueuedTime = 0,
                     RunningTime = 0,
                     JobExecutionDate = (DateTime?)jobWithLog?.JobExecutionDate
                 })
             .Take(1000)
             .ToList();

            DataTable dataTableResult = new DataTable();

            // With no rows, an unnamed table with no columns is returned.
            if (query.Any())
            {
                // Columns are taken by reflection from the anonymous row type's properties, and
                // the table is named after that type.
                Type type = query.ElementAt(0).GetType();
                dataTableResult = new DataTable(type.Name);

                foreach (PropertyInfo prop in type.GetProperties())
                {
                    var column = new DataColumn(prop.Name);
                    dataTableResult.Columns.Add(column);
                }

                foreach (var t in query)
                {
                    DataRow dr = dataTableResult.NewRow();
                    foreach (DataColumn col in dataTableResult.Columns)
                    {
                        // Every row has the same anonymous type, so each column name resolves to a
                        // property on it.
                        dr[col.ColumnName] = t.GetType().GetProperty(col.ColumnName).GetValue(t, null);
                    }

                    dataTableResult.Rows.Add(dr);
                }
            }

            return dataTableResult;
        }

        /// <summary>
        /// The inner join keeps only jobs that have both a definition and a runtime row. LINQ Join
        /// never matches null keys, so definitions with a null Id drop out here, which makes
        /// Id.Value below safe. Jobs with null Schedules are removed too.
        /// </summary>
        private List<CustomJobRunning> GetCustomJobsWithNextRunTime(List<Prirenor.Metadata.Scheduler.Custom.Job> customJobsMetadata, List<CustomJobRunning> customJobsData, bool bExecuted)
        {
            // Captured once, so every job is compared against the same instant.
            var now = DateTime.Now;
            var customJobsWithNextRunTime = customJobsMetadata
                .Join(customJobsData,
                      metadata => metadata.Id,
                      data => (Guid?)data.Id,
                      (metadata, data) => new { metadata, data })
                .Where(a => a.metadata.Schedules != null)
                .Select(a => new CustomJobRunning
                {
                    Id = a.metadata.Id.Value,
                    NextRunTime = a.data.NextRunTime,
                    Job = a.metadata
                })
                .ToList();

            List<CustomJobRunning> customJobsWithNextRunFilter;

            // Executed view keeps enabled one-off jobs, meaning no recurring schedule, that have
            // no next run left.
            if (bExecuted)
            {
                //just jobs triggered once
                customJobsWithNextRunFilter = customJobsWithNextRunTime.Where(x => x.Job.Enabled &&
                                                       x.Job.Schedules.All(y => !y.Recurring) &&
                                                       (x.NextRunTime.Year == DateTime.MaxValue.Year)).ToList();
            }
            else
            {
                //recurrents or pending execution
                customJobsWithNextRunFilter = customJobsWithNextRunTime.Where(x => !((x.NextRunTime.Year == DateTime.MaxValue.Year && x.Job.Schedules.Min(y => y.StartDate) < now) &&
                                                       (x.NextRunTime.Year == DateTime.MaxValue.Year && x.Job.Enabled &&
                                                        x.Job.Schedules.All(y => !y.Recurring)))).ToList();
            }

            return customJobsWithNextRunFilter;
        }

        private List<Prirenor.Metadata.Scheduler.Custom.Job> GetCustomJobsRegisters(out List<CustomJobRunning> customJobsData, out List<Prirenor.Interfaces.JobLog.CustomJobLogInfo> customJobsLog)
        {
            // The three lists are loaded independently and are matched by id only in the callers.
            var customJobsMetadata = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetJobs<Prirenor.Metadata.Scheduler.Custom.Job>(Prirenor.UtilCommon.Scheduler.Enum.JobSchedulerType.JobType.Custom);
            customJobsData = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service.GetCustomJobsData();

            customJobsLog = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service.GetCustomJobsLog();

            return customJobsMetadata;
        }
    }
}
