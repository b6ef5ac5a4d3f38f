/*
 * Schedules and removes alarm jobs for a work item of an ad hoc process. registerAlarms reads the
 * live ad hoc process and task, decides which recipient groups each alarm targets, and passes each
 * group list to RegisterAlarm. RegisterAlarm resolves the groups to user ids through
 * RecipientSolverInvoker, creates a one-step job scheduled for the work item's estimated solution
 * date, and writes the job and its recipients to the alarm log. unregisterAlarms reads those log
 * entries back to remove the jobs, so a job it should remove has to be logged when it is created.
 */
using Prirenor.Injection;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Organization;
using PrireNor.Scheduler;
using PrireNor.Web.Interfaces.AdhocProcesses;
using PrireNor.Web.Interfaces.Scheduler;
using PrireNor.Web.Interfaces.WorkflowEngine;
using LanguageExt;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.ProcessEngine.AdhocProcesses;
using JobType = Prirenor.Interfaces.Jobs.JobType;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using SchType = Prirenor.UtilCommon.Scheduler.Enum.SchType;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;

namespace PrireNor.WFES.Alerts
{
    using System.Collections.Generic;
    /// <summary>
    /// The work item, sender, job-code calculation and alarm log helpers all come from the base
    /// class. The work item must belong to an ad hoc process, because both register paths read its
    /// ad hoc ids with .Value, which throws when they are null.
    /// </summary>
    public class AdhocTaskAlarmBehavior : CTaskAlarmBehavior, IDisposable
    {
        public AdhocTaskAlarmBehavior(CWorkItem workItem) : base(workItem)
        {
        }

        /// <summary>
        /// A task whose alarm list is null or empty gets a single current-assignee alarm, and only
        /// when the process has alarms enabled. A task that defines alarms never falls back to that
        /// default, so if all of its alarms are disabled, nothing is registered.
        /// </summary>
        public override void registerAlarms()
        {
            var adhocProcess = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessService>.Service.GetProcess(workItem.Process.IdAdhocProcess.Value);
            var adhocTask = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessTaskService>.Service.GetTask(workItem.Process.IdAdhocProcess.Value, workItem.Task.IdAdhocTask.Value);
            if (adhocTask.Alarms == null || adhocTask.Alarms.Count() == 0)
            {
                if (adhocProcess.EnableAlarms)
                {
                    RegisterAlarm(new List<RecipientsType> { RecipientsType.CurrentAssignee });
                }
            }
            else
            {
                // Each enabled alarm becomes its own job. For example, two enabled alarms, one for
                // the owner and one for the case creator and collaborators, create two jobs and
                // two log entries.
                foreach (TaskAlarm alarm in adhocTask.Alarms?.Where(a => a.Enabled) ?? Enumerable.Empty<TaskAlarm>())
                {
                    // An alarm with a null or empty recipient list is skipped rather than
                    // producing a job with no one to notify.
                    if (alarm.Recipients?.Count > 0)
                    {
                        RegisterAlarm(alarm.Recipients);
                    }
                }
            }
        }

        private void RegisterAlarm(List<RecipientsType> recipients)
        {
            // Ids come back as a set, so a user reached through several groups appears only once
            // among the job's recipients.
            var recipientsIds = RecipientSolverInvoker.GetRecipientsIds(workItem, recipients);
            // The result supplies both the script run by the job step and the comma-separated ids
            // written to the recipient log.
            JobMessageData jobMessageData = CalculateJobCodeAndRecipients(recipientsIds.ToList());
            CJobManager jobManager = new CJobManager();
            // Process and work item ids come from the sender, with -1 meaning absent. A work item
            // sender with Id 42 in process 7 gives processId 7 and workItemId 42, and a process
            // sender with Id 7 gives 7 and -1.
            int processId = Sender is CProcess ? ((CProcess)Sender).Id : -1;
            long workItemId = Sender is CWorkItem ? ((CWorkItem)Sender).Id : -1;
            if (processId == -1 && workItemId != -1)
            {
                processId = ((CWorkItem)Sender).Process.Id;
            }

            // The name carries the case's process id, not the work item id, so alarms for
            // different work items of one case share a name. The job id written to the log is what
            // tells them apart.
            string jobName = string.Format("Task Alarm Case {0}", workItem.Process.Id);
            var job = jobManager.CreateJob(
                new JobParameters("Task Alarm Job", jobName, JobType.Alarm, DateTime.Now, true, Option<int>.None, processId, workItemId, null, null));
            jobManager.Dispose();
            job.AddJobStep("Send Alarm", string.Format("Send Alarm {0}", workItem.Process.Id), jobMessageData.JobJSCode,
                -1, 1, OnEndStep.GoToNextStep, OnEndStep.QuitWithFailure);
            // The single schedule fires at the work item's estimated solution date.
            job.AddJobSchedule(jobName, false, workItem.EstimatedSolutionDate, -1, SchType.None);
            // Logging comes after job creation because the log row needs the job id, and the
            // recipient row needs the id returned by this first row. unregisterAlarms depends on
            // these rows to find the job again.
            int id = addToAlarmJobLog(job.Id, -1, DateTime.Now, -1, -1, workItem.Process.Id, workItem.Id);
            addToAlarmJobRecipientLog(id, job.Id, -1, jobMessageData.CommaSeparatedRecipientIds);
            var multitenancyScope =
                ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.MultitenancyScope, null);
            // Only when the multitenancy scope setting is exactly "2" is execution also queued
            // through the delayed-action service. That service runs the job's script expression in
            // the background at the estimated solution date.
            if (!string.IsNullOrWhiteSpace(multitenancyScope) && multitenancyScope == "2")
            {
                // The job is converted once here, and the queued lambda captures that converted
                // value along with the work item.
                var jobInfo = job.ConvertToJobVO();
                ServiceLocator.GlobalLazyComponentForLegacyCode<IWFEDelayedActions>.Service.AddAction(() => ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobExecutionWrapper>.Service.ExecuteJob(jobInfo, JobContentType.JSEXPRESSION, workItem.EstimatedSolutionDate));
            }
        }

        public override void unregisterAlarms()
        {
            // Each enabled alarm logged its own job for this work item, and removing a job leaves
            // its log row, so every logged job is read from the log and removed.
            var idJobs = getAdhocAlarmJobEntries(workItem.Process.Id, workItem.Id);
            foreach (int idJob in idJobs)
            {
                removeJob(idJob);
            }
        }
    }

    /// <summary>
    /// Turns recipient groups into a merged set of user ids by building one solver per group and
    /// unioning their results.
    /// </summary>
    internal static class RecipientSolverInvoker
    {
        public static HashSet<int> GetRecipientsIds(CWorkItem workItem, IList<RecipientsType> recipientsTypes)
        {
            var recipientIds = new HashSet<int>();
            // Solvers run in the order the groups are given, and the union drops duplicates. An
            // assignee with id 5 who is also the case creator yields the set {5}.
            GetSolvers(workItem, recipientsTypes)
                .ForEach(s => recipientIds.UnionWith(s.Solve()));

            return recipientIds;
        }

        /// <summary>
        /// A group with no matching case throws NotImplementedException. Nothing here catches it,
        /// so it aborts the resolution and the alarm registration that asked for it.
        /// </summary>
        static List<IRecipientSolver> GetSolvers(CWorkItem workItem, IList<RecipientsType> recipientsTypes)
        {
            var solvers = new List<IRecipientSolver>();
            foreach (var recipientsType in recipientsTypes)
            {
                switch (recipientsType)
                {
                    case RecipientsType.CurrentAssignee:
                        solvers.Add(new CurrentAssigneeSolver(workItem));
                        break;
                    case RecipientsType.CurrentAssigneeBoss:
                        solvers.Add(new CurrentAssigneeBossSolver(workItem));
                        break;
                    case RecipientsType.CaseCreator:
                        solvers.Add(new CaseCreatorSolver(workItem));
                        break;
                    case RecipientsType.Collaborators:
                        solvers.Add(new CollaboratorsSolver(workItem));
                        break;
                    case RecipientsType.Owner:
                        solvers.Add(new OwnerSolver(workItem));
                        break;
                    case RecipientsType.PreviousAssignee:
                        solvers.Add(new PreviousAssigneeSolver(workItem));
                        break;
                    default:
                        throw new NotImplementedException(string.Format("{0} does not exist solver implementation",
                            recipientsType));
                }
            }

            return solvers;
        }

        interface IRecipientSolver
        {
            List<int> Solve();
        }

        class CurrentAssigneeSolver : IRecipientSolver
        {
            private readonly CWorkItem _workItem;
            public CurrentAssigneeSolver(CWorkItem workItem)
            {
                _workItem = workItem;
            }

            /// <summary>
            /// Returns the id of each current assignee, in the order the work item lists them.
            /// </summary>
            public List<int> Solve()
            {
                List<int> userIds = new List<int>();
                foreach (CUser user in this._workItem.Assignees)
                {
                    userIds.Add(user.Id);
                }

                return userIds;
            }
        }

        class CurrentAssigneeBossSolver : IRecipientSolver
        {
            private readonly CWorkItem _workItem;

            public CurrentAssigneeBossSolver(CWorkItem workItem)
            {
                _workItem = workItem;
            }

            /// <summary>
            /// Assignees whose BossId is zero or negative are left out, so the list can be shorter
            /// than the assignee count, or empty.
            /// </summary>
            public List<int> Solve()
            {
                return _workItem.Assignees.Cast<CUser>().Where(u => u.BossId > 0).Select(u => u.BossId).ToList();
            }
        }

        class CaseCreatorSolver : IRecipientSolver
        {
            private readonly CWorkItem _workItem;
            public CaseCreatorSolver(CWorkItem workItem)
            {
                _workItem = workItem;
            }

            /// <summary>
            /// Always returns exactly one id, the creator of the case's process.
            /// </summary>
            public List<int> Solve()
            {
                return new List<int> { _workItem.Process.Creator.Id };
            }
        }

        class CollaboratorsSolver : IRecipientSolver
        {
            private readonly CWorkItem _workItem;
            private readonly ILiveProcessCollaborationService liveProcessCollaborationService;

            public CollaboratorsSolver(CWorkItem workItem)
            {
                _workItem = workItem;
                liveProcessCollaborationService = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessCollaborationService>.Service;
            }

            /// <summary>
            /// When there is no collaboration record for the ad hoc process, this returns an empty
            /// list rather than null.
            /// </summary>
            public List<int> Solve()
            {
                return liveProcessCollaborationService.GetCollaboration(_workItem.Process.IdAdhocProcess.Value)?.Collaborators ?? new List<int>();
            }
        }

        class OwnerSolver : IRecipientSolver
        {
            private readonly CWorkItem _workItem;
            private readonly ILiveProcessCollaborationService liveProcessCollaborationService;
            private readonly ILiveProcessService liveProcessService;

            public OwnerSolver(CWorkItem workItem)
            {
                _workItem = workItem;
                liveProcessCollaborationService = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessCollaborationService>.Service;
                liveProcessService = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessService>.Service;
            }

            public List<int> Solve()
            {
                var adhocCollaboration = liveProcessCollaborationService.GetCollaboration(_workItem.Process.IdAdhocProcess.Value);
                var adhocProcess = liveProcessService.GetProcess(_workItem.Process.IdAdhocProcess.Value);
                // Uses the collaboration owner when a collaboration record exists, otherwise the
                // ad hoc process's creator. Either way the result is a single id.
                return new List<int> { adhocCollaboration == null ? adhocProcess.UserCreatorId : adhocCollaboration.Owner };
            }
        }

        class PreviousAssigneeSolver : IRecipientSolver
        {
            private readonly CWorkItem _workItem;

            public PreviousAssigneeSolver(CWorkItem workItem)
            {
                _workItem = workItem;
            }

            public List<int> Solve()
            {
                // Returns the user id of the process's working credential as a single id.
                return new List<int> { _workItem.Process.WorkingCredential.UserId };
            }
        }
    }
}
