/*
 * Keeps synchronized task records in the database through one shared data-access object. Register
 * and Enable run their database call on a separate task, wait for it, and wrap it in an unbounded
 * retry loop, so they return only after the call succeeds. RunService fetches a bounded batch of
 * pending tasks, lets each task's definition validate it and deregisters those that pass.
 * CreateFixJob schedules a recurring system job whose single step command names
 * FixSynchronizedTasks.
 */
using System;
using System.Threading.Tasks;
using Prirenor.Injection.Attributes;
using PrireNor.Scheduler;
using Prirenor.Diagnostics;
using Prirenor.Interfaces.Jobs;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Newtonsoft.Json;
using PrireNor.WFES.DA;
using PrireNor.Cache;
using Prirenor.DA;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.Catalog;
using JobType = Prirenor.Interfaces.Jobs.JobType;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using SchType = Prirenor.UtilCommon.Scheduler.Enum.SchType;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;

namespace PrireNor.WFES.WFE
{
    public class SynchAgentService
    {
        #region private static attributes

        private static readonly CProcessDefinition _processDefinition = new CProcessDefinition();
        private static readonly SynchAgentServiceDA _synchServiceDA = new SynchAgentServiceDA();
        /// <summary>
        /// Cached batch size; zero means it has not yet been read from settings, see
        /// GetMaxTasksToProcess.
        /// </summary>
        private static volatile int _numTaskToProcess = 0;

        #endregion

        #region ProcessEngine methods
        
        public  SingletonTaskInfo Register(CWorkItem workitem)
        {
            long workitemId = 0;
            var task = new SingletonTaskInfo
            {
                IdTask = workitem.Task.Id,
                IdCase = workitem.Process.Id,
                IdWorkitem = workitem.Id,
                RetryTime = workitem.Task.RetryInterval
            };
            // No retry amount is passed, so the policy repeats until RegisterOnDB completes
            // without throwing. A failure inside the started task surfaces from Wait as an
            // AggregateException, which the policy logs before trying again.
            SynchronizationHelper.ExecuteRetryPolicy(() =>
            {
                new TaskFactory().StartNew(
                    () => workitemId = _synchServiceDA.RegisterOnDB(task, 5),
                    TaskCreationOptions.PreferFairness)
                    .Wait();
            });
            // Only a positive id returned by the database replaces the work item id copied from
            // the work item; otherwise the original id is kept.
            if (workitemId > 0)
                task.IdWorkitem = workitemId;
            return task;
        }

        public SingletonTaskInfo Enable(SingletonTaskInfo task)
        {
            SynchronizationHelper.ExecuteRetryPolicy(() =>
            {
                new TaskFactory().StartNew(
                    () => _synchServiceDA.EnableOnDB(task),
                    TaskCreationOptions.PreferFairness)
                    .Wait();
            });

            return task;
        }

        public void Deregister(SingletonTaskInfo task)
        {
            // Unlike Register and Enable, this runs once without the retry policy, so a database
            // error propagates to the caller.
            _synchServiceDA.DeregisterFromDB(task);
        }

        /// <summary>
        /// Gets a list of task to process and validates if the tasks have the autoDeregister property.  
        /// </summary>
        public bool RunService()
        {
            // Tasks whose definition is not an ISingletonTask, or whose Validate returns false,
            // stay registered for a later run.
            var listTask = _synchServiceDA.GetTaskListToProcess(GetMaxTasksToProcess());
            foreach (var task in listTask)
            {
                var processTask = _processDefinition.getTask(task.IdTask) as ISingletonTask;
                if (processTask != null && processTask.Validate(task))
                    Deregister(task);
            }
            // True whenever any task was fetched, even if none was deregistered.
            return listTask.Count > 0;
        }

        /// <summary>
        /// Creates a fix tasks job
        /// </summary>
        public void CreateFixJob()
        {
            var oJobManager = new CJobManager(JobContentType.StoredProcedure);
            var job = oJobManager.GetJobByName("FixSynchronizedTasks");
            // The job is created only when no job with this name exists, so repeated calls leave
            // the existing job untouched.
            if (job == null)
            {
                JobParameters parameters;
                CJob action;
                var _dtServerDate = DateTime.Now;
                parameters = new JobParameters("FixSynchronizedTasks", "Description of FixSynchronizedTasks", JobType.System, _dtServerDate, true);
                action = oJobManager.CreateJob(parameters);

                var sCommand = "PrireNor.WFES.SynchAgentService.FixSynchronizedTasks();";
                action.AddJobStep("Step1", sCommand, 1, OnEndStep.QuitWithSuccess, OnEndStep.QuitWithFailure);
                var bIsForever = true;
                action.AddJobSchedule("FixSynchronizedTasksSchedule", bIsForever, DateTime.Now, 1, SchType.Minutely);
            }
        }

        /// <summary>
        /// Fixes the tasks into the data base
        /// </summary>
        public static void FixSynchronizedTasks()
        {
            _synchServiceDA.FixSynchronizedTasks();
        }
        #endregion
        #region private methods

        private static int GetMaxTasksToProcess()
        {
            // The setting is read only while the cached value is unset. For example "25" gives 25,
            // while "0", "-3" or an unparsable value gives 10. The result is then kept in the
            // static field for every later call.
            if (_numTaskToProcess <= 0)
            {
                var size = 10;
                int numTasksToProcess;
                if (int.TryParse(Prirenor.Settings.CSettingsFactory.Settings["SynchronizedTaskWorkingSetSize"],
                out numTasksToProcess))
                    size = numTasksToProcess > 0 ? numTasksToProcess : 10;
                _numTaskToProcess = size;
            }
            return _numTaskToProcess;
        }
        #endregion
    }
}
