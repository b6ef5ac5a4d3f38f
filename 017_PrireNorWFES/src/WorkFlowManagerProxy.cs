using Prirenor.Injection.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Authentication;
using PrireNor.PAL;
using PrireNor.WFES.ProcessEngine.Entities;
using PrireNor.Web.Interfaces.Plans.Model;
using Case = PrireNor.WFES.ProcessEngine.Entities.Case;
using Prirenor.Metadata.Process.AdHoc;

namespace PrireNor.WFES
{
	/// <summary>
	/// Concrete implementation of WorkFlowManagerProxy.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
	internal class WorkFlowManagerProxy : IWorkFlowManagerProxy
	{
		/// <summary>
		/// Creates the current case.
		/// </summary>
		/// <param name="idWfClass">The id wf class.</param>
		/// <param name="credential">The credential.</param>
		/// <param name="accumulatedContext">The accumulated context.</param>
		/// <returns></returns>
		public Case CreateCase(int idWfClass, Defs.ICredential credential, Hashtable accumulatedContext)
		{
			var process = CWorkflowManager.WfManager.createProcessInstance((CCredential)credential,
																			idWfClass,
																			accumulatedContext);

			// Every case-creation method in this class maps the created process to a Case in the
			// same way: definition class id, scope, entity id and radication number.
			return new Case
			{
				Id = process.Id,
				IdProcess = process.ProcessDefinition.ProcDefClassId,
				CaseScope = process.caseScope,
				IdEnt = process.ProcessDefinition.GetProcessEntityId(),
				RadNumber = process.RadicationNumber
			};
		}

		/// <summary>
		/// Creates the current case.
		/// </summary>
		/// <param name="idWfClass">The id wf class.</param>
		/// <param name="credential">The credential.</param>
		/// <param name="accumulatedContext">The accumulated context.</param>
		/// <param name="idParentcase">The id parentcase.</param>
		/// <returns></returns>
		public Case CreateCase(int idWfClass, Defs.ICredential credential, Hashtable accumulatedContext, int idParentcase)
		{
			// Same defaults as the entity XML overloads, but with a parent case id and an
			// accumulated context instead of entity XML.
			var process = CWorkflowManager.WfManager.createProcessInstance((CCredential)credential,
																			idWfClass,
																			Defs.EPriority.Normal,
																			Defs.ESeverity.Low,
																			idParentcase,
																			0,
																			0,
																			Defs.ESubProcessType.None,
																			true,
																			accumulatedContext,
																			null,
																			null);
			return new Case
			{
				Id = process.Id,
				IdProcess = process.ProcessDefinition.ProcDefClassId,
				CaseScope = process.caseScope,
				IdEnt = process.ProcessDefinition.GetProcessEntityId(),
				RadNumber = process.RadicationNumber
			};
		}

		/// <summary>
		/// Creates the current case.
		/// </summary>
		/// <param name="idWfClass">The id wf class.</param>
		/// <param name="credential">The credential.</param>
		/// <param name="entitiesXml">The entities XML.</param>
		/// <returns></returns>
		public Case CreateCase(int idWfClass, Defs.ICredential credential, XmlNode entitiesXml)
		{
			var process = CWorkflowManager.WfManager.createProcessInstance((CCredential)credential,
																			idWfClass,
																			Defs.EPriority.Normal,
																			Defs.ESeverity.Low,
																			0,
																			0,
																			0,
																			Defs.ESubProcessType.None,
																			true,
																			null,
																			null,
																			entitiesXml);

			return new Case
			{
				Id = process.Id,
				IdProcess = process.ProcessDefinition.ProcDefClassId,
				CaseScope = process.caseScope,
				IdEnt = process.ProcessDefinition.GetProcessEntityId(),
				RadNumber = process.RadicationNumber
			};
		}

		/// <summary>
		/// Creates the case.
		/// </summary>
		/// <param name="idWfClass">The id wf class.</param>
		/// <param name="credential">The credential.</param>
		/// <param name="entitiesXml">The entities XML.</param>
		/// <param name="organizationIdNewCase">The organization identifier new case.</param>
		/// <returns></returns>
		public Case CreateCase(int idWfClass, Defs.ICredential credential, XmlNode entitiesXml, int organizationIdNewCase)
		{
			// Sets the new case's organization on the credential object that was passed in, so the
			// caller's credential keeps that value after this call.
			var cred = (CCredential)credential;
			// Throws when the requested organization is not in the credential's organization list.
			// A value of zero or less falls back to the first listed organization.
			cred.iIdOrganizationNewCase = ValidateIfOrganizationIdExist(cred, organizationIdNewCase);


			var process = CWorkflowManager.WfManager.createProcessInstance(cred,
																			idWfClass,
																			Defs.EPriority.Normal,
																			Defs.ESeverity.Low,
																			0,
																			0,
																			0,
																			Defs.ESubProcessType.None,
																			true,
																			null,
																			null,
																			entitiesXml);

			return new Case
			{
				Id = process.Id,
				IdProcess = process.ProcessDefinition.ProcDefClassId,
				CaseScope = process.caseScope,
				IdEnt = process.ProcessDefinition.GetProcessEntityId(),
				RadNumber = process.RadicationNumber
			};

		}

		/// <summary>
		/// Gets the process definition.
		/// </summary>
		/// <param name="idWfClass">The id wf class.</param>
		/// <param name="credential">The credential.</param>
		/// <returns></returns>
		public CProcessDefinition GetProcessDefinition(int idWfClass, Defs.ICredential credential)
		{
			return CProcessDefinitionManager.getProcessDefinition((CCredential)credential, idWfClass);
		}

		/// <summary>
		/// Creates the current process.
		/// </summary>
		/// <param name="process">The process.</param>
		/// <param name="priority">The priority.</param>
		/// <param name="severity">The severity.</param>
		/// <param name="parentProcessId">The parent process id.</param>
		/// <param name="parentTaskId">The parent task id.</param>
		/// <param name="idParentWorkItem">The id parent work item.</param>
		/// <param name="subProcessType">Type of the sub process.</param>
		/// <param name="credential">The credential.</param>
		/// <returns></returns>
		public Case CreateProcess(ProcessEngine.Entities.Process process,
													Defs.EPriority priority,
													Defs.ESeverity severity,
													int parentProcessId,
													int parentTaskId,
													long idParentWorkItem,
													Defs.ESubProcessType subProcessType,
													Defs.ICredential credential,
													IScopeable startScope,
													object timerTask)
		{
			var idWorkFlow = process.IdWorkFlow;
			var guidWorkflow = process.GuidWorkflow;
			var idWfClass = process.IdWFclass;
			var versionNumber = 0;
			var timeLimitDate = Convert.ToDateTime(null);
			// Every NullToEnum call here passes a null string, so each one yields its default:
			// Classic allocation, Parallel type and Dynamic forms rendering.
			var allocationPrinciple = Prirenor.UtilCommon.UtilCommons.NullToEnum((string)null, Defs.EAllocationPrinciple.FIFO);
			var refused = false;
			var estimatedDuration = process.EstimatedDuration;
			var processType = Prirenor.UtilCommon.UtilCommons.NullToEnum((string)null, Defs.EProcessType.Parallel);
			var isActivityAdhoc = false;
			var extendedEstimatedDuration = 0;
			// The extended duration is copied from the process only when the engine supports it.
			// Otherwise it stays 0.
			if (CWorkflowManager.WfManager.ExtendedDurationSupported)
			{
				extendedEstimatedDuration = process.ExtendedEstimatedDuration;
			}
			var defaultFormGuid = Guid.Empty;
			var defaultMobileFormGuid = Guid.Empty;
			var formsRenderVersion = Prirenor.UtilCommon.UtilCommons.NullToEnum((string)null, Defs.EFormsRenderVersion.Dynamic);
			var isModelerDefined = false;
			var supportScopes = process.SupportsScopes;
			var caseAccessType = process.CaseAccessType;
			var processDefClassGuid = process.GuidWfClass;

			// Builds a minimal definition from the process entity. Names, descriptions and version
			// are left null or 0, and the version number is 0.
			var procDef = new CProcessDefinition(idWorkFlow, guidWorkflow, idWfClass, null, null, null, null, versionNumber, timeLimitDate, allocationPrinciple, null, refused,
														estimatedDuration, processType, isActivityAdhoc, extendedEstimatedDuration, defaultFormGuid, defaultMobileFormGuid,
														formsRenderVersion, isModelerDefined, supportScopes, null, (Defs.ECaseAccessType)caseAccessType, processDefClassGuid, null);


			var caseCreated = CWorkflowManager.WfManager.CreateProcess(procDef, priority, severity, parentProcessId, parentTaskId, idParentWorkItem, subProcessType,
														(CCredential)credential, null, null, null, startScope);

			return new Case
			{
				Id = caseCreated.Id,
				IdProcess = caseCreated.ProcessDefinition.ProcDefClassId,
				CaseScope = caseCreated.caseScope,
				IdEnt = caseCreated.ProcessDefinition.GetProcessEntityId(),
				RadNumber = caseCreated.RadicationNumber
			};
		}

		/// <summary>
		/// Checkpoints the scope.
		/// </summary>
		/// <param name="caseScope">The case scope.</param>
		public void CheckPointScope(IScopeable caseScope)
		{
			caseScope.checkPoint();
		}

		/// <summary>
		/// Commits the data scope.
		/// </summary>
		/// <param name="caseScope">The case scope.</param>
		public void CommitDataScope(IScopeable caseScope)
		{
			caseScope.commitData();
		}

		/// <summary>
		/// Commits the scope.
		/// </summary>
		/// <param name="caseScope">The case scope.</param>
		public void CommitScope(IScopeable caseScope)
		{
			// Commits the whole scope, unlike CommitDataScope above, which calls commitData.
			caseScope.commit(); ;
		}

		/// <summary>
		/// Goes to the initial task of the case.
		/// </summary>
		/// <param name="timerTask">The timer task.</param>
		/// <param name="credential">The credential.</param>
		/// <param name="caseCreated">The case created.</param>
		public void GoToTask(object timerTask, Defs.ICredential credential, Case caseCreated)
		{
			var processInstance = CProcessManager.getProcessInstance((CCredential)credential, caseCreated.Id);
			// The initial task depends on the channel: SOA (whose query reads the cached start timer)
			// when a timer task is given, WebSite otherwise.
			processInstance.goToTask(0, processInstance.ProcessDefinition.getInitialTaskId(timerTask != null ? Defs.EChannel.SOA : Defs.EChannel.WebSite),
									0, 0, false, false, false);
			// Copies the radication number onto the Case because it is read again after the case
			// moves to its first task.
			caseCreated.RadNumber = processInstance.RadicationNumber;
		}

		/// <summary>
		/// Begins a transaction for the process
		/// </summary>
		/// <returns></returns>
		public bool BeginTransaction()
		{
			return CWorkflowManager.WfManager.beginTransaction(false);
		}

		/// <summary>
		/// Commits a transaction for the process
		/// </summary>
		/// <param name="transactionCreated">if set to <c>true</c> [transaction created].</param>
		/// <param name="StartScope">if set to <c>true</c> [start scope].</param>
		/// <param name="credential">The credential.</param>
		/// <param name="idCase">The id case.</param>
		public void CommitTransaction(bool transactionCreated, bool StartScope, Defs.ICredential credential, int idCase)
		{
			// An id of zero or less commits without loading a case instance.
			if (idCase > 0)
			{
				var caseCreated = CProcessManager.getProcessInstance((CCredential)credential, idCase);
				CWorkflowManager.WfManager.commitTransaction(transactionCreated, caseCreated, StartScope);
			}
			else
				CWorkflowManager.WfManager.commitTransaction(transactionCreated, null, StartScope);
		}

		/// <summary>
		/// Commits the transaction.
		/// </summary>
		/// <param name="transactionCreated">if set to <c>true</c> [transaction created].</param>
		/// <param name="StartScope">if set to <c>true</c> [start scope].</param>
		/// <param name="credential">The credential.</param>
		/// <param name="scope">The scope.</param>
		public void CommitTransaction(bool transactionCreated, bool StartScope, Defs.ICredential credential, IScopeable scope)
		{
			// A null scope or a scope with no positive case id commits without a case instance.
			if (scope != null && scope.IdCase > 0)
			{
				var caseCreated = CProcessManager.getProcessInstance((CCredential)credential, scope.IdCase);
				CWorkflowManager.WfManager.commitTransaction(transactionCreated, caseCreated, StartScope);
			}
			else
				CWorkflowManager.WfManager.commitTransaction(transactionCreated, null, StartScope);
		}

		/// <summary>
		/// Rolls back the transaction for a process.
		/// </summary>
		/// <param name="transactionCreated">if set to <c>true</c> [transaction created].</param>
		public void RollBackTransaction(bool transactionCreated)
		{
			CWorkflowManager.WfManager.rollBackTransaction(transactionCreated);
		}

		/// <summary>
		/// Updates the conditional task.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idCase">The id case.</param>
		/// <param name="idTask">The id task.</param>
		/// <param name="state">The state.</param>
		public void UpdateConditionalTask(Defs.ICredential credential, int idCase, int idTask, Defs.EWorkItemState state)
		{
			var processInstance = CProcessManager.getProcessInstance((CCredential)credential, idCase);
			var workItem = processInstance.getWorkItem(idTask);

			// Only a work item leaving the Waiting state gets a new entry date and solution date.
			// For example, a duration of 2 gives 120 in the units SolutionDate takes, counted from
			// now on the assignees' and organization's calendar.
			if (workItem.WorkItemState == Defs.EWorkItemState.StandBy && state != Defs.EWorkItemState.StandBy)
			{
				var calendarFacade = new Organization.Calendars.CalendarFacade();
				var duration = workItem.Duration;
				var entryDate = DateTime.Now;
				var solutionDate = calendarFacade.SolutionDate(entryDate, (duration * 60), workItem.Assignees, workItem.Process.Organization);

				workItem.UpdateConditionalTaskEntryDate(entryDate, solutionDate);
				workItem.EstimatedSolutionDate = solutionDate;
			}

			workItem.WorkItemState = state;
			// Persists the work item in every branch, including when the state is set without
			// leaving Waiting.
			workItem.persistWorkItem(false);
		}

		/// <summary>
		/// Gets the id of the active process definition for a process class (No IdCase, just process)
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idWfClass">The id wf class.</param>
		/// <returns>Return the id for the definition selected</returns>
		public int GetIdActiveProcess(Defs.ICredential credential, int idWfClass)
		{
			return CWorkflowManager.WfManager.getProcessDefinition((CCredential)credential, idWfClass).Id;
		}

		/// <summary>
		/// Does the next.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idProcess">The id process.</param>
		/// <param name="idWorkitem">The id workitem.</param>
		/// <param name="transitionsIds">The transitions ids.</param>
		public void DoNext(Defs.ICredential credential, int idProcess, long idWorkitem, List<int> transitionsIds)
		{
			CWorkflowManager.WfManager.doWorkItemById((CCredential)credential, idProcess, idWorkitem, transitionsIds);
		}

		/// <summary>
		/// Runs the work item of the given task with the entity XML. The last argument is passed as
		/// null.
		/// </summary>
		public Defs.WFES.CProcessStateVO DoNext(Defs.ICredential credential, int idProcess, int taskId, XmlNode entitiesXml)
		{
			return CWorkflowManager.WfManager.doWorkItem((CCredential)credential, idProcess, taskId, entitiesXml, null);
		}

		/// <summary>
		/// Creates the case for a plan
		/// </summary>
		/// <param name="idPlan">The id plan.</param>
		/// <param name="credential">The credential.</param>
		/// <param name="idParentWorkFlow">The id parent work flow.</param>
		/// <param name="parentWorkItem">The parent work item.</param>
		/// <returns></returns>
		public Case CreatePlanCase(Guid idPlan, Defs.ICredential credential, int idParentWorkFlow, Guid parentWorkItem)
		{
			var process = CWorkflowManager.WfManager.CreatePlanInstance((CCredential)credential,
																		idPlan, Defs.EPriority.Normal, Defs.ESeverity.Low, 0, 0, parentWorkItem,
																		Defs.ESubProcessType.None, true, null, null, null, Defs.EChannel.WebSite, idParentWorkFlow);
			
			return new Case
			{
				Id = process.Id,
				IdProcess = process.ProcessDefinition.ProcDefClassId,
				CaseScope = process.caseScope,
				IdEnt = process.ProcessDefinition.GetProcessEntityId(),
				RadNumber = process.RadicationNumber
			};
		}

		/// <summary>
		/// Closes the plan case.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idCase">The id case.</param>
		public void ClosePlanCase(Defs.ICredential credential, int idCase)
		{
			CWorkflowManager.WfManager.ClosePlanCase((CCredential)credential, idCase);
		}

		/// <summary>
		/// Aborts the plan case.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idCase">The id case.</param>
		public void AbortPlanCase(Defs.ICredential credential, int idCase)
		{
			// A plan case is aborted as an ordinary process instance, with the user-abort option
			// and an empty reason.
			CWorkflowManager.WfManager.abortProcessInstance((CCredential)credential, idCase, Defs.EProcessAbortOptions.OnlyProcess, string.Empty);
		}

		/// <summary>
		/// Gets the plan work items.
		/// </summary>
		/// <param name="idPlan">The id plan.</param>
		/// <returns></returns>
		public List<WorkItemPlanInfo> GetPlanWorkItems(Guid idPlan)
		{
			return CWorkflowManager.WfManager.GetPlanWorkItems(idPlan);
		}

		/// <summary>
		/// Updates the work item activity.
		/// </summary>
		/// <param name="activity">The activity.</param>
		public void UpdateWorkItemActivity(Activity activity)
		{
			CWorkflowManager.WfManager.UpdateWorkItemActivity(activity);
		}
		
		public void UpdateAdhocTaskWorkItem(Defs.ICredential credential, AdhocTask activity)
		{
			CWorkflowManager.WfManager.UpdateAdhocTaskWorkItem(credential, activity);
		}

		/// <summary>
		/// Creates an ad hoc workitem for plan
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idCase">The id case.</param>
		/// <param name="newActivity">The new activity.</param>
		public void CreateAdditionalWorkitemForPlan(Defs.ICredential credential, int idCase, Guid newActivity)
		{
			CWorkflowManager.WfManager.CreateAdditionalWorkitemForPlan((CCredential)credential, idCase, newActivity);
		}

		/// <summary>
		/// Creates the Ad Hoc process case.
		/// </summary>
		/// <param name="idAdhocProcess">The id ad hoc process.</param>
		/// <param name="credential">The credential.</param>
		/// <returns></returns>
		public Case CreateAdhocProcessCase(Guid idAdhocProcess, Defs.ICredential credential)
		{
			var process = CWorkflowManager.WfManager.CreateAdhocProcessInstance((CCredential)credential,
																		idAdhocProcess, Defs.EPriority.Normal, Defs.ESeverity.Low, 0, 0,
																		Defs.ESubProcessType.None, true, null, null, null, Defs.EChannel.WebSite);

			return new Case
			{
				Id = process.Id,
				IdProcess = process.ProcessDefinition.ProcDefClassId,
				CaseScope = process.caseScope,
				IdEnt = process.ProcessDefinition.GetProcessEntityId(),
				RadNumber = process.RadicationNumber
			};
		}

		/// <summary>
		/// Saves the activity.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="idProcess">The id process.</param>
		/// <param name="workItemId">The work item id.</param>
		/// <param name="entitiesXml">The entities XML.</param>
		/// <returns></returns>
		public Defs.WFES.CProcessStateVO SaveActivity(Defs.ICredential credential, int idProcess, long workItemId, XmlNode entitiesXml)
		{
			return CWorkflowManager.WfManager.saveWorkItem((CCredential)credential, idProcess, workItemId, entitiesXml);
		}

		#region Private Methods

		/// <summary>
		/// Validates if organization identifier exist.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="OrganizationIdNewCase">The organization identifier new case.</param>
		/// <returns></returns>
		/// <exception cref="System.Exception"></exception>
		internal static int ValidateIfOrganizationIdExist(CCredential credential, int OrganizationIdNewCase)
		{
			// Zero or less picks the first organization, and throws when the credential has no
			// organizations.
			if (OrganizationIdNewCase > 0)
			{
				// With exactly one organization, that organization must match the requested id, or
				// execution falls through to the exception below.
				if (credential.alOrganizations.Count == 1)
				{
					if (((COrganizationVO)credential.alOrganizations[0]).Id == OrganizationIdNewCase)
						return ((COrganizationVO)credential.alOrganizations[0]).Id;

				}
				else
				{
					foreach (COrganizationVO organizationCredential in credential.alOrganizations)
					{
						if (OrganizationIdNewCase == organizationCredential.Id)
						{
							return organizationCredential.Id;
						}
					}
				}
			}
			else
				return ((COrganizationVO)credential.alOrganizations[0]).Id;


			// Reached only when a positive id matches none of the credential's organizations.
			throw new Exception(string.Format("The Organization Id: {0}, is not valid.", OrganizationIdNewCase));
		}

		#endregion
	}
}
