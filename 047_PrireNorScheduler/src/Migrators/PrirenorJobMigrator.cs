using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Jobs;
using Prirenor.Interfaces.Scheduler;
using PrireNor.Scheduler.Migrators.DA;
using PrireNor.Web.Interfaces.Scheduler;
using PrireNor.Scheduler.Execution;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using JobVO = Prirenor.UtilCommon.Scheduler.VOs.JobVO;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;
using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;
using SchedulingVO = Prirenor.UtilCommon.Scheduler.VOs.SchedulingVO;
using StepVO = Prirenor.UtilCommon.Scheduler.VOs.StepVO;
using SchType = Prirenor.UtilCommon.Scheduler.Enum.SchType;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using ISchedulerExecution = Prirenor.Scheduler.Framework.Hangfire.IWrapperSchedulerExecution;

namespace PrireNor.Scheduler.Migrators
{
    /// <summary>
    /// Migrates jobs from a given node in task management tables to the Scheduling Service
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    class PrirenorJobMigrator : SchedulerMigratorBase
    {
        private readonly IBackgroundJobProcessorFactory _jobProcessorFactory;
        private readonly IRecurringJobHelper _recurringJobHelper;
        const string TaskName = "Job migration";

        /// <summary>
        /// Initializes a new instance of the <see cref="PrirenorJobMigrator"/> class.
        /// </summary>
        /// <param name="schedulerExecution">The scheduler execution.</param>
        /// <param name="jobProcessorFactory">The job processor factory.</param>
        /// <param name="recurringJobHelper">The recurring job helper.</param>
        /// <param name="dataServiceFactory">The data service factory.</param>
        public PrirenorJobMigrator(ISchedulerExecution schedulerExecution, IBackgroundJobProcessorFactory jobProcessorFactory, IRecurringJobHelper recurringJobHelper, IDataServiceFactory dataServiceFactory) : base(schedulerExecution, dataServiceFactory)
        {
            _jobProcessorFactory = jobProcessorFactory;
            _recurringJobHelper = recurringJobHelper;
        }

        /// <summary>
        /// Migrates the tasks.
        /// </summary>
        public override void MigrateTasks()
        {
            // Same transaction rule as the async migrator: begin and commit only when no outer
            // transaction exists.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            if (!dataProvider.InTransaction)
            {
                try
                {
                    dataProvider.BeginTransaction();

                    InternalMigrateTasks();

                    dataProvider.Commit();
                }
                catch (Exception ex)
                {
                    dataProvider.Rollback(true);
                    throw;
                }
            }
            else
            {
                // We can't participate in a transaction and commit, it would be too draconian.
                // If we are currently on a transaction, let it commit or rollback, but do not commit it without knowing what is happening.
                // Only bad things can happen if we commit in the middle of a transaction maintained by an upper node.
                InternalMigrateTasks();
            }
        }

        /// <summary>
        /// Migrates the tasks.
        /// </summary>
        /// <param name="updateFunction">The update function.</param>
        public override void MigrateTasks(Action<MigrationProgressUpdate> updateFunction)
        {
            using (var dataProvider = _dataServiceFactory.createDataProvider())
            {
                try
                {
                    var migrationUpdate = new MigrationProgressUpdate
                    {
                        CurrentTask = TaskName,
                        CurrentTaskDetails = "Retrieving jobs",
                        ErrorEncountered = false
                    };
                    updateFunction(migrationUpdate);

                    // The error handler outside this block reports a failure whether it came from
                    // the batches or from the rollback.
                    if (!dataProvider.InTransaction)
                    {
                        try
                        {
                            dataProvider.BeginTransaction();

                            BatchTaskMigration(updateFunction);

                            // Reported before Commit, so a commit failure still reaches the error
                            // status above.
                            UpdateMigrationStatus(TaskName, "Commiting...", updateFunction);
                            dataProvider.Commit();
                        }
                        catch
                        {
                            dataProvider.Rollback(true);
                            throw;
                        }
                    }
                    else
                    {
                        BatchTaskMigration(updateFunction);
                    }
                }
                catch (Exception ex)
                {
                    UpdateMigrationErrorStatus(TaskName, "Incomplete Job migration\t" + ex.Message, updateFunction);
                    throw;
                }
            }
        }

        /// <summary>
        /// Executes in batches of migrations to avoid data retrieval exceptions and timeouts
        /// </summary>
        /// <param name="updateFunction">UI reporting to be used</param>
        private void BatchTaskMigration(Action<MigrationProgressUpdate> updateFunction)
        {
            // Must stay equal to batchSizeAssumption in the estimate, or progress totals drift.
            const int batchSize = 200;
            var migratedJobs = 0;

            var rowsRetrieved = 1;
            // Ends on the first batch that migrates no jobs; starts at 1 so at least one batch
            // runs.
            var batchExecutionsCreated = new List<string>();
            try
            {
                while (rowsRetrieved > 0)
                {
                    rowsRetrieved = InternalMigrateTasks(batchSize, batchExecutionsCreated);
                    migratedJobs += rowsRetrieved;
                    UpdateMigrationStatus(TaskName, string.Format("Migrated {0} Jobs", migratedJobs), updateFunction);
                }
            }
            catch
            {
                if (batchExecutionsCreated.Count > 0) OperationalRollback(batchExecutionsCreated);
                throw;
            }
        }

        /// <summary>
        /// Computes the amount of tasks to consider for the migration of Jobs plus a buffer that is related to additional tasks of the algorithm
        /// </summary>
        /// <returns>Amount of subtasks to migrate in the node</returns>
        public override int EstimateAmountOfSubTasksForMigration()
        {
            // Any amount would be a guess, since both jobs and steps migrated are indeterminate.
            // However we reach an approximation by computing the amount of batches of migrations we're performing
            const int batchSizeAssumption = 200;
            // 450 pending jobs gives 450 / 200 = 2, plus 2 for extra steps, so 4 subtasks.
            var pendingJobs = SchedulerMigratorDA.GetAmountOfPendingJobs();
            const int additionalTasks = 2;
            return (pendingJobs / batchSizeAssumption) + additionalTasks;
        }

        /// <summary>
        ///  Returns the jobs to their original status
        /// </summary>
        public override void LocalRollback()
        {
            // Clears stored background job ids for "JOB" records, returning them to pending.
            SchedulerMigratorDA.CleanBackgroundJobId("JOB");
        }

        public override void LocalRollback(Action<MigrationProgressUpdate> updateFunction)
        {
            UpdateMigrationStatus(TaskName, "Recovering Jobs...", updateFunction);
            Migrators.DA.SchedulerMigratorDA.CleanBackgroundJobId("JOB");
        }

        public override int EstimateAmountOfSubTasksForRollback()
        {
            return 1;
        }
        
        /// <summary>
        /// Migrates the tasks.
        /// </summary>
        private int InternalMigrateTasks(int? batchSize = null, List<string> batchExecutionsCreated = null)
        {
            var tasksMigrated = 0;

            // Keep a list of executions created so they can be deleted if an error ever occurs
            var executionsCreated = new List<string>();
            try
            {
                // Retrieves the jobs and Steps defined in a given Node
                DataTable table = SchedulerMigratorDA.GetPrireNorJobs(batchSize);
                foreach (DataRow row in table.Rows)
                {
                    var jobInfo = new JobVO();

                    jobInfo.IdJob = Convert.ToInt32(row["idJob"]);
                    jobInfo.Name = (string)row["jobName"];
                    // A null description falls back to the job name.
                    jobInfo.Description = (row["jobDescription"] != DBNull.Value) ? (string)row["jobDescription"] : (string)row["jobName"];
                    jobInfo.JobType = (JobType)Convert.ToInt32(row["jobType"]);
                    jobInfo.CreationDate = (DateTime)row["jobCreationDate"];
                    // Every migrated job is enabled, whatever its source state.
                    jobInfo.Enabled = true;
                    // A missing creator becomes -1.
                    jobInfo.IdCreatorUser = (row["idCreatorUser"] != DBNull.Value) ? Convert.ToInt32(row["idCreatorUser"]) : -1;

                    jobInfo.IdCase = Convert.ToInt32(row["idCase"]);
                    jobInfo.IdWorkItem = Convert.ToInt64(row["idWorkItem"]);
                    jobInfo.Priority = 1;   // Priority not considered on Prirenor side, set to normal by default

                    // Recurring Job
                    DataTable dtJobSchedules = SchedulerMigratorDA.GetPrireNorJobSchedules(jobInfo.IdJob);
                    var isRecurring = false;
                    DateTime? schedulingStart;

                    // If it has a scheduling assigned, the first one is defined as RECURRING
                    if (dtJobSchedules.Rows.Count > 0)
                    {
                        var schedulingRow = dtJobSchedules.Rows[0];
                        isRecurring = Convert.ToBoolean(schedulingRow["schRecurring"]);
                        // A schedule row always supplies the start date, even when it is not
                        // recurring.
                        schedulingStart = (DateTime)schedulingRow["schStartDate"];
                        if (isRecurring)
                        {
                            var scheduling = new SchedulingVO
                            {
                                Recurring = true,
                                StartDate = schedulingStart,
                                Ocurrs = Convert.ToInt32(schedulingRow["schOccurs"]),
                                SchType = (schedulingRow["schOccurs"] != DBNull.Value) ? (SchType)Convert.ToInt32(schedulingRow["schOccurs"]) : SchType.None
                            };

                            jobInfo.AddScheduling(scheduling);
                        }
                    }
                    else
                    {
                        // Without a schedule the start comes from jobNextRuntime; a null there
                        // makes schedulingStart.Value throw below.
                        schedulingStart = (DateTime?)row["jobNextRuntime"];
                    }

                    //Retrieves a list of the steps
                    DataTable dtJobSteps = SchedulerMigratorDA.GetPrireNorJobSteps(jobInfo.IdJob);
                    foreach (DataRow stepRow in dtJobSteps.Rows)
                    {
                        jobInfo.AddStep(new StepVO
                        {
                            IdStep = Convert.ToInt32(stepRow["idJobStep"]),
                            Name = (string)stepRow["jsName"],
                            Code = (string)stepRow["jsCode"],
                            Order = (int)Convert.ToByte(stepRow["jsOrder"]),
                            OnStepSuccess = (OnEndStep)Convert.ToInt32(stepRow["OnStepSuccess"].ToString()),
                            OnStepFailure = (OnEndStep)Convert.ToInt32(stepRow["OnStepFailure"].ToString())
                        });
                    }

                    string backgroundJobId;
                    if (isRecurring)
                    {
                        // A recurring job's id is its name followed by its id, e.g. "Backup" and
                        // 12 give "Backup12", so different jobs should not share that pair.
                        backgroundJobId = $"{jobInfo.Name}{jobInfo.IdJob}";
                        string cronExpression = _schedulerExecution.GetCronExpression(jobInfo.Schedulings[0]);
                        // Schedules a one-off job at the start date that then registers the
                        // recurring job; the cron runs only from that point.
                        _schedulerExecution.ScheduleJob(() => _recurringJobHelper.StartRecurringJob(jobInfo, backgroundJobId, cronExpression), schedulingStart.Value);
                    }
                    else
                    {
                        backgroundJobId = _schedulerExecution.ScheduleJob<IBackgroundJobExecution>(obj => obj.ExecuteJob(null, jobInfo, JobContentType.Data), schedulingStart.Value);
                    }

                    // Tracked so a later failure in this batch removes the created job.
                    executionsCreated.Add(backgroundJobId);

                    // Gets the workflow job processor
                    IBackgroundJobProcessor processor = _jobProcessorFactory.GetInstance(JobContentType.Data);
                    // Writes the background job id and start time back to the job log; this is
                    // also what removes the job from the pending set for the next batch.
                    processor.SetPrirenorJobLog(jobInfo.IdJob, backgroundJobId, schedulingStart);
                    tasksMigrated++;
                }

            }
            catch (Exception ex)
            {
                if (executionsCreated.Count > 0) OperationalRollback(executionsCreated);
                throw;
            }

            batchExecutionsCreated?.AddRange(executionsCreated);
            return tasksMigrated;
        }
    }
}
