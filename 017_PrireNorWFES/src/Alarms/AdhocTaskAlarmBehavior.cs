/*
 * Schedules alarm jobs for the workitem of an ad-hoc task and removes them again. registerAlarms
 * reads the task's alarm settings from the live process services. It calls RegisterAlarm once per
 * enabled alarm, or once for the current assignees when the task defines no alarms and the process
 * enables them. RegisterAlarm turns recipient types into user ids through RecipientSolverInvoker,
 * creates a one-step alarm job scheduled at the workitem's estimated solution date, and writes the
 * job and its recipients to the alarm job logs. unregisterAlarms reads those log entries back by
 * process and workitem id and removes each job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.Injection;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Log;
using PrireNor.Organization;
using PrireNor.Scheduler;
using PrireNor.UI.Util;
using PrireNor.Web.Interfaces.Scheduler;
using PrireNor.Web.Interfaces.WorkflowEngine;
using PrireNor.WFES.ProcessEngine.AdhocProcesses;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using JobType = Prirenor.Interfaces.Jobs.JobType;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;

namespace PrireNor.WFES.Alarms
{
	public class AdhocTaskAlarmBehavior : CTaskAlarmBehavior, IDisposable
	{
		public AdhocTaskAlarmBehavior(CWorkItem workItem) : base(workItem)
		{
		}

		public override void registerAlarms()
		{
			// Both lookups key on the ad-hoc process id stored on the case, and the task lookup
			// also needs the ad-hoc task id of the workitem's task.
			var adhocProcess = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessService>.Service.GetProcess((Guid)workItem.Process.IdAdhocProcess);
			var adhocTask = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessTaskService>.Service.GetTask((Guid)workItem.Process.IdAdhocProcess, (Guid)workItem.Task.IdAdhocTask);
			// A task with a null or empty alarm list falls back to the process-level switch, which
			// gives either a single alarm to the current assignees or no alarm at all.
			if (adhocTask.Alarms == null || adhocTask.Alarms.Count() == 0)
			{
				if (adhocProcess.EnableAlarms)
				{
					RegisterAlarm(new List<RecipientsType> { RecipientsType.CurrentAssignee });
				}
				return;
			}
			// Each enabled alarm becomes its own job. Disabled alarms, and alarms whose recipient
			// list is null or empty, create no job.
			foreach (TaskAlarm taskAlarm in adhocTask.Alarms?.Where(a => a.Enabled) ?? Enumerable.Empty<TaskAlarm>())
			{
				if (taskAlarm.Recipients?.Count > 0)
				{
					RegisterAlarm(taskAlarm.Recipients);
				}
			}
		}

		/// <summary>
		/// Builds, schedules and logs one alarm job for the given recipient types. It is called
		/// once per alarm, so a task with two enabled alarms gets two jobs.
		/// </summary>
		private void RegisterAlarm(List<RecipientsType> recipients)
		{
			// Recipients are resolved before anything else, so an unsupported recipient type
			// throws before any job is created.
			var recipientIds = RecipientSolverInvoker.GetRecipientsIds(workItem, recipients);
			var jobParametersData = CalculateJobCodeAndRecipients(recipientIds.ToList());
			var jobMgr = new CJobManager();
			// Job ownership comes from Sender: a CProcess gives only the process id, while a
			// CWorkItem gives its own id and, below, its process id. Example: a CWorkItem 42 in
			// process 7 yields 7 and 42, and any other sender leaves both at -1.
			int intProcId = Sender is CProcess ? ((CProcess)Sender).Id : -1;
			long intWorkItemId = Sender is CWorkItem ? ((CWorkItem)Sender).Id : -1;
			if (intProcId == -1 && intWorkItemId != -1L)
			{
				intProcId = ((CWorkItem)Sender).Process.Id;
			}
			string jobTitle = $"Task Alarm Case {workItem.Process.Id}";
			// The job is created as JobType.Alarm at the current time, and the manager is disposed
			// right after creation and not used again.
			var job = jobMgr.CreateJob(new Prirenor.Interfaces.Jobs.JobParameters("Task Alarm Job", jobTitle, JobType.Alarm, DateTime.Now, true, LanguageExt.Option<int>.None, intProcId, intWorkItemId, null, null));
			jobMgr.Dispose();
			// The single step carries the generated code. Success moves to the next step and
			// failure quits the job with failure.
			job.AddJobStep("Send Alarm", $"Send Alarm {workItem.Process.Id}", jobParametersData.JobJSCode, -1, 1, OnEndStep.GoToNextStep, OnEndStep.QuitWithFailure);
			// The schedule takes EstimatedSolutionDate as it stands at registration time.
			job.AddJobSchedule(jobTitle, false, workItem.EstimatedSolutionDate);
			// The id returned by the job log is the key for the recipient log entry written next.
			int num = addToAlarmJobLog(job.Id, -1, DateTime.Now, -1, -1, workItem.Process.Id, workItem.Id);
			addToAlarmJobRecipientLog(num, job.Id, -1, jobParametersData.CommaSeparatedRecipientIds);
			// When the background execution type setting is "2", running the job is also queued as
			// a delayed action on the background wrapper. It uses the job snapshot taken now and
			// the same estimated solution date.
			var configurationValue = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.BackgroundJobExecutionType, (CConfiguration)null, false);
			if (!string.IsNullOrWhiteSpace(configurationValue) && configurationValue == "2")
			{
				JobVO jobInfo = job.ConvertToJobVO();
				ServiceLocator.GlobalLazyComponentForLegacyCode<IWFEDelayedActions>.Service.AddAction(
					() => ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobExecutionWrapper>.Service.ExecuteJob(jobInfo, JobContentType.ReadStep, workItem.EstimatedSolutionDate));
			}
		}

		public override void unregisterAlarms()
		{
			// Each enabled alarm logged its own job for this workitem, so every logged job is removed.
			var adhocAlarmJobEntries = getAdhocAlarmJobEntries(workItem.Process.Id, workItem.Id);
			foreach (int adhocAlarmJobEntry in adhocAlarmJobEntries)
			{
				removeJob(adhocAlarmJobEntry);
			}
		}
	}

	internal static class RecipientSolverInvoker
	{
		/// <summary>
		/// Collects the user ids for all requested recipient types into one set, so a user reached
		/// by several types is listed once. Example: assignees {5, 8} plus case creator 5 give {5,
		/// 8}, and an empty type list gives an empty set.
		/// </summary>
		public static HashSet<int> GetRecipientsIds(CWorkItem workItem, IList<RecipientsType> recipientsTypes)
		{
			HashSet<int> recipientIds = new HashSet<int>();
			var recipientsSolvers = GetSolvers(workItem, recipientsTypes);
			foreach (var solver in recipientsSolvers)
			{
				recipientIds.UnionWith(solver.Solve());
			}
			return recipientIds;
		}

		/// <summary>
		/// Creates one solver per type, in list order. An unknown type throws
		/// NotImplementedException, which ends the whole resolution.
		/// </summary>
		private static List<IRecipientSolver> GetSolvers(CWorkItem workItem, IList<RecipientsType> recipientsTypes)
		{
			List<IRecipientSolver> solvers = new List<IRecipientSolver>();
			foreach (RecipientsType recipient in recipientsTypes)
			{
				switch (recipient) {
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
						throw new NotImplementedException($"{recipient} does not exist solver implementation");
				}
			}
			return solvers;
		}

		private interface IRecipientSolver
		{
			List<int> Solve();
		}

		private class CurrentAssigneeSolver : IRecipientSolver
		{
			private readonly CWorkItem _workItem;

			public CurrentAssigneeSolver(CWorkItem workItem)
			{
				_workItem = workItem;
			}

			public List<int> Solve()
			{
				var recipients = new List<int>();
				foreach (CUser user in _workItem.Assignees)
				{
					recipients.Add(user.Id);
				}
				return recipients;
			}
		}

		private class CurrentAssigneeBossSolver : IRecipientSolver
		{
			private readonly CWorkItem _workItem;

			public CurrentAssigneeBossSolver(CWorkItem workItem)
			{
				_workItem = workItem;
			}

			public List<int> Solve()
			{
				// Only assignees with a positive BossId contribute. Two assignees with the same
				// boss return that id twice, and the caller's set removes the copy.
				return _workItem.Assignees.Cast<CUser>().Where(u => u.BossId > 0).Select(u => u.BossId).ToList();
			}
		}

		private class CaseCreatorSolver : IRecipientSolver
		{
			private readonly CWorkItem _workItem;

			public CaseCreatorSolver(CWorkItem workItem)
			{
				_workItem = workItem;
			}

			public List<int> Solve()
			{
				var recipients = new List<int>();
				recipients.Add(_workItem.Process.Creator.Id);
				return recipients;
			}
		}

		private class CollaboratorsSolver : IRecipientSolver
		{
			private readonly CWorkItem _workItem;
			private readonly ILiveProcessCollaborationService liveProcessCollaborationService;

			public CollaboratorsSolver(CWorkItem workItem)
			{
				_workItem = workItem;
				liveProcessCollaborationService = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessCollaborationService>.Service;
			}

			public List<int> Solve()
			{
				var collaboration = liveProcessCollaborationService.GetCollaboration((Guid)_workItem.Process.IdAdhocProcess);
				// With no collaboration record for the ad-hoc process, no collaborators are
				// returned.
				return collaboration?.Collaborators ?? new List<int>();
			}
		}

		private class OwnerSolver : IRecipientSolver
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
				var collaboration = liveProcessCollaborationService.GetCollaboration((Guid)_workItem.Process.IdAdhocProcess);
				var process = liveProcessService.GetProcess((Guid)_workItem.Process.IdAdhocProcess);
				// The collaboration owner is used when a collaboration exists; otherwise the
				// ad-hoc process creator is returned as owner.
				var recipients = new List<int> { collaboration == null ? process.UserCreatorId : collaboration.Owner };
				return recipients;
			}
		}

		private class PreviousAssigneeSolver : IRecipientSolver
		{
			private readonly CWorkItem _workItem;

			public PreviousAssigneeSolver(CWorkItem workItem)
			{
				_workItem = workItem;
			}

			public List<int> Solve()
			{
				var recipients = new List<int>();
				// Returns the user id of the process's working credential.
				recipients.Add(_workItem.Process.WorkingCredential.UserId);
				return recipients;
			}
		}
	}
}
