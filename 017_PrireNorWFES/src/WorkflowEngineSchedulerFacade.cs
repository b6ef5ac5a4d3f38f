using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using Prirenor.UtilCommon;
using PrireNor.Authentication;
using PrireNor.WFES.ProcessEngine.Entities;
using PrireNor.Web.Interfaces.WorkflowEngine;
using Case = PrireNor.WFES.ProcessEngine.Entities.Case;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
	/// <summary>
	/// Workflow engine facade used by the scheduler, as a regular BPM user may don't have
	/// the permissions required by the scheduler.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
	internal class WorkflowEngineSchedulerFacade : IWorkflowEngineSchedulerFacade
	{
		/// <summary>
		/// Gets the pending asynch executions.
		/// </summary>
		/// <returns></returns>
		public DataTable GetPendingAsynchExecutions()
		{
			return CWorkflowManager.WfManager.getPendingAsynchExecutions();
		}

		/// <summary>
		/// Does the asynch executions job.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="keepProcessing">if set to <c>true</c> keep processing.</param>
		public void DoAsynchExecutionsJob(Defs.ICredential credential, bool keepProcessing)
		{
			// A credential of another type is replaced by one loaded from the authentication
			// service by user id, so the job always runs with a CCredential.
			var tmpCredential = credential as CCredential;
			if (tmpCredential == null)
				tmpCredential = (CCredential)ServiceLocator.GlobalLazyComponentForLegacyCode<Authentication.Service.IAuthenticationService>.Service.LoadCredential(credential.UserId);

			CWorkflowManager.WfManager.doAsynchExecutionsJob(tmpCredential, keepProcessing);
		}

		/// <summary>
		/// Gets the asynch execution.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idCase">The id case.</param>
		/// <param name="idAsynchExecution">The id asynch execution.</param>
		/// <returns></returns>
		public IAsynchExecutionRef GetAsynchExecution(Defs.ICredential credential, int idCase, long idAsynchExecution)
		{
			// The cast assumes a CCredential, unlike DoAsynchExecutionsJob, which loads one when
			// the credential is of another type.
			return CProcessManager.getProcessInstance((CCredential)credential, idCase).getAsynchExecution(idAsynchExecution);
		}

		/// <summary>
		/// Performs the async execution.
		/// </summary>
		/// <param name="execution">The execution.</param>
		public void PerformAsyncExecutionFromScheduler(IAsynchExecutionRef execution)
		{
			CWorkflowManager.WfManager.performAsyncExecutionFromScheduler((CAsynchExecution)execution);
		}


		/// <summary>
		/// Does the transition error.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idCase">The id case.</param>
		/// <param name="IdWorkItem">The id work item.</param>
		/// <param name="TransitionGuid">The transition GUID.</param>
		public void DoTransitionError(Defs.ICredential credential, int idCase, string IdWorkItem, string TransitionGuid)
		{
			var processInstance = CProcessManager.getProcessInstance((CCredential)credential, idCase);
			// The work item id and the transition GUID come in as strings. Convert.ToInt64 and the
			// Guid constructor throw when the text cannot be parsed.
			var workItem = processInstance.getWorkItemById(Convert.ToInt64(IdWorkItem));
			var transitionGuids = new List<Guid> { new Guid(TransitionGuid) };
			var transitions = workItem.Task.GetTransitionsBasedOnGuids(transitionGuids);
			// Runs the error transition directly on the process instance. The flag values are
			// passed as they stand.
			workItem.Process.doTransitions(workItem, transitions, false, false, true, false);
		}

		/// <summary>
		/// Does the work item by id.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idCase">The id case.</param>
		/// <param name="IdWorkItem">The id work item.</param>
		/// <param name="TransitionGuid">The transition GUID.</param>
		public void DoWorkItemByIdWithErrorTransition(Defs.ICredential credential, int idCase, string IdWorkItem, string TransitionGuid)
		{
			var processInstance = CProcessManager.getProcessInstance((CCredential)credential, idCase);
			var workItem = processInstance.getWorkItemById(Convert.ToInt64(IdWorkItem));
			var transitionGuids = new List<Guid> { new Guid(TransitionGuid) };
			var transitions = workItem.Task.GetTransitionsBasedOnGuids(transitionGuids);
			// The GUIDs are turned into numeric transition ids because doWorkItemById takes ids,
			// not GUIDs.
			var transitionIds = new List<int>();
			foreach (var transition in transitions)
			{
				transitionIds.Add(transition.Id);
			}

			CWorkflowManager.WfManager.doWorkItemById((CCredential)credential, idCase, Convert.ToInt64(IdWorkItem), transitionIds);
		}

		/// <summary>
		/// Does the work item by id.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idCase">The id case.</param>
		/// <param name="idWorkItem">The id work item.</param>
		/// <param name="xmlEntities">The XML entities.</param>
		public void DoWorkItemById(Defs.ICredential credential, int idCase, long idWorkItem, XmlNode xmlEntities)
		{
			var processInstance = CProcessManager.getProcessInstance((CCredential)credential, idCase);
			var workItem = processInstance.getWorkItemById(idWorkItem);
			// Only the work item's task id is passed on; the engine runs that task's work item for
			// the case.
			CWorkflowManager.WfManager.doWorkItem((CCredential)credential, idCase, workItem.Task.Id, xmlEntities, null);
		}

		/// <summary>
		/// Gets the process instance.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idCase">The id case.</param>
		/// <returns></returns>
		public string GetProcessInstance(Defs.ICredential credential, int idCase)
		{
			var processInstance = CProcessManager.getProcessInstance((CCredential)credential, idCase);
			// Returns the process class GUID as text, not the process instance itself.
			return processInstance.ProcessDefinition.GuidWfClass.ToString();
		}

		/// <summary>
		/// Gets a api workitem for an specific case and instance.
		/// </summary>
		/// <param name="idCase">The identifier case.</param>
		/// <param name="idWorkitem">The identifier workitem.</param>
		/// <param name="credential">The credential.</param>
		/// <returns></returns>
		public object GetAPIWorkItem(int idCase, long idWorkitem, PrireNor.Defs.ICredential credential)
		{
			// The `as` cast gives null for a credential that is not a CCredential, and
			// getProcessInstance then receives that null.
			return CProcessManager.getProcessInstance(credential as CCredential, idCase).getWorkItemById(idWorkitem).APIWorkItem;
		}
	}
}
