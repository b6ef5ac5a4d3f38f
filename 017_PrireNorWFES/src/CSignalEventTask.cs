using System;
using System.Collections;
using System.Collections.Generic;

using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.WFES.DA;
using Prirenor.Diagnostics.Collector;
using Prirenor.UtilCommon;

namespace PrireNor.WFES
{
	/// <summary>
	///   Class that represents a 'Signal - Throwing Event' BPD Task.
	/// </summary>
	public class CSignalEventTask : CMessageEventTask
	{
		/// <summary>
		///   Method invoked when the token gets into a task.
		/// </summary>
		/// <param name="tskEvtType">Event that triggers that status change.</param>
		/// <param name="workItem">WorkItem to change status on.</param>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// Any failure while processing the event is logged, the work item is sent back with
			// ONBACK, and a wrapped exception is rethrown, so no signal is sent and no transition
			// runs for a failed event.
			try
			{
				processEvent(tskEvtType, workItem);
			}
			catch (Exception ex)
			{
				registerErrorInEventLog(ex);

				// cancel current workitem
				doTask(ETaskEventType.OnBackExit, workItem);

				throw new Exception(String.Format(CResources.GetResourceString("CSignalEventTask_Failed", "Signal Event task failed. idTask={0}, idCase={1}. {2}"), workItem.Task.Id, workItem.Process.Id, ex.Message), ex);
			}

			// Only a throwing signal broadcasts and moves on; for any other event the token stays
			// in this task.
			if (bIsThrow)
			{
				//send a signal to receiver event
				SendSignal(workItem);

				// send transition as a signal token
				workItem.Process.doTransitions(workItem, workItem.Task.Transitions, false);
			}
		}

		/// <summary>
		///   Sends a Signal
		/// </summary>
		/// <param name="workItem">current instance</param>
		protected void SendSignal(CWorkItem workItem)
		{
			//send signal to processes with signal event task
			List<Int32> processWithIntEvt = CProcessManager.GetProcessIdsHavingSignalAsIntEvent(workItem.Task.Name, workItem.Task.DisplayName);
			// Every running case that waits on this signal as an intermediate event gets each
			// matching event task triggered, with no source transitions given.
			foreach (Int32 idProcessChild in processWithIntEvt)
			{
				List<Int32> listTasks = CProcessManager.GetSignalIntEventTaskIdsForProcess(workItem.Task.Name, workItem.Task.DisplayName, idProcessChild);
				CProcess processChild = CProcessManager.getProcessInstance(workItem.Process.WorkingCredential, idProcessChild);

				foreach (Int32 taskChild in listTasks)
				{
					processChild.doWorkItem(taskChild, null);
				}
			}

			//send signal to processes with signal attached event
			List<Int32> processWithAttachedIntEvt =
				CProcessManager.GetProcessIdsHavingSignalAsAttachedIntEvent(
					workItem.Task.Name, workItem.Task.DisplayName);
			// Attached (boundary) signal events are reached through their transition, so each
			// transition id is passed as the single source transition of the work item it
			// triggers.
			foreach (Int32 idProcessChild in processWithAttachedIntEvt)
			{
				List<Int32> listTransitions =
					CProcessManager.GetSignalAttachedIntEventTransitionIdsForProcess(
						workItem.Task.Name, workItem.Task.DisplayName, idProcessChild);
				CProcess processChild = CProcessManager.getProcessInstance(workItem.Process.WorkingCredential, idProcessChild);
				foreach (Int32 transitionChild in listTransitions)
				{
					List<Int32> sourceTransitions = new List<Int32>();
					sourceTransitions.Add(transitionChild);
					Int32 taskChild = CProcessManager.GetSignalAttachedIntEventTaskIdsForTransition(transitionChild);

					processChild.doWorkItem(taskChild, null, sourceTransitions);
				}
			}
			//send signal to processDefinitions that have Signal as a Start Event
			List<Int32> procDefiniitons = CProcessManager.GetProcDefIdsHavingSignalAsStartEvent(workItem.Task.Name, workItem.Task.DisplayName);
			// Process definitions that start on this signal get one new case per matching start
			// task, so a definition with two such start tasks yields two cases.
			foreach (Int32 idProcDef in procDefiniitons)
			{
				CProcessDefinition procDef = CProcessDefinitionManager.GetExactProcessDefinition(workItem.Process.WorkingCredential, idProcDef);
				List<Int32> taskIds = CProcessManager.GetSignalStartEventTaskIdsForProcDef(workItem.Task.Name, workItem.Task.DisplayName, idProcDef);
				foreach (Int32 taskId in taskIds)
				{
					CTask targetTask = procDef.getTask(taskId);
					CreateProcessInstance(workItem, targetTask, procDef);
				}
			}
		}

		/// <summary>
		/// Creates a new instance of the subprocess.
		/// </summary>
		/// <param name="workItem">WorkItem to change status on.</param>
		/// <param name="targetTask">The event signal definition</param>
		/// <param name="procDef">The ProcDef for new instance</param>
		private void CreateProcessInstance(CWorkItem workItem, CTask targetTask, CProcessDefinition procDef)
		{
			// The new case takes priority, severity, credential and organization from the
			// signalling case but gets no parent ids (zeros), so it is not linked back as a
			// sub-case.
			CProcess parentProcess = workItem.Process;

			CProcess process = CProcessManager.createProcess(procDef, parentProcess.Priority, parentProcess.Severity, 0, 0, 0L, ESubProcessType.SIGNAL_EVENT, null, parentProcess.WorkingCredential, null, null, parentProcess.Organization.Id);

			// A marker in the global cache under "TST" for the signalling case is carried over to
			// the new case.
			if (Cache.CCacheManager.GlobalCache.GetData("TST", parentProcess.Id.ToString()) != null)
			{
			    Cache.CCacheManager.GlobalCache.Add("TST", process.Id.ToString(), process.Id.ToString());
			}

			Log.Extended.ExtendedLog.Start("createProcessInstance processId=\"" + process.Id + "\"", "");
			// Case data is copied only when the new case has a case scope, and the copy runs
			// through ExecuteWithoutPV.
			if (process.caseScope != null)
			{
				process.caseScope.ExecuteWithoutPV(delegate
				{
					CreateAppEntity(workItem, procDef, process);
				});
			}

			ArrayList al = new ArrayList();
			al.Add(targetTask.Id);

			// The new case is sent straight to the matching signal start task, not to the
			// definition's initial task.
			process.goToTask(0, al, 0, 0L, false, false, false);

			// Scope-based cases must persist and commit their scope here, after the token has
			// moved.
			if (process.ProcessDefinition.SupportsScopes)
			{
				process.caseScope.Persist();
				process.caseScope.commit();
			}
			Log.Extended.ExtendedLog.End("createProcessInstance", process.Id);
			Log.Extended.ExtendedLog.logSub(process.Id);
		}

		/// <summary>
		/// Creates the entity to be used for the attributes of the subprocess.
		///   In Legacy this creates a separete entity
		///   In SupportsScopes a separate particle is used
		/// Maps the properties of the application entity to the new entity
		/// </summary>
		/// <param name="workItem">WorkItem to change status on.</param>
		/// <param name="procDef">Process Definition of the subprocess</param>
		/// <param name="process">Instance of the subprocess.</param>
		private void CreateAppEntity(CWorkItem workItem, CProcessDefinition procDef, CProcess process)
		{
			// Only legacy (non-scope) cases keep the built entity as the creation entity; with
			// scopes the values are already in the new case scope.
			CEntity appEntity = MapProperties(workItem, workItem.Scope, process.caseScope, procDef);
			if (!workItem.Process.ProcessDefinition.SupportsScopes)
			{
				process.CreationAppEntity = appEntity;
			}
		}

		/// <summary>
		///   Maps any matching property from the calling process instance to the subprocess instance
		/// </summary>
		/// <param name="workItem">Current WorkItem.</param>
		/// <param name="source">Source Scope.</param>
		/// <param name="destination">Destination Scope.</param>
		/// <param name="procDef">Subprocess Process Definition</param>
		/// <returns>
		///   CEntity with the propierties
		/// </returns>
		private CEntity MapProperties(CWorkItem workItem, PAL.IScopeable source, PAL.IScopeable destination, CProcessDefinition procDef)
		{
			// With scopes, every scope item except idCase and fact collections is copied; in
			// legacy mode, every attribute except the surrogate key is copied.
			CProcess process = workItem.Process;
			CEntity appEntity = null;
			if (!workItem.Process.ProcessDefinition.SupportsScopes)
			{
				appEntity = CEntityManager.GetEntity(procDef.Category.Application.Name);
			}

			Hashtable propsSource = new Hashtable();
			if (workItem.Process.ProcessDefinition.SupportsScopes)
			{
				foreach (object oItem in source.Definition.getItems())
				{
					string propName = ((ContextManager.ScopeItemDefinition)oItem).getName();
					if (propName == "idCase" || process.ApplicationEntity.Facts.Contains(propName))
					{
						continue;
					}
					propsSource[propName] = source.GetPropertyValue(propName);
				}
			}
			else
			{
				foreach (EntityManager.CAttribute item in process.ApplicationEntity.Attributes.Values)
				{
					if (item.Name != process.ApplicationEntity.SurrogateKey)
					{
						propsSource[item.Name] = item.Value;
					}
				}
			}

			foreach (string propName in propsSource.Keys)
			{
				object value = propsSource[propName];
				// With a destination scope, only properties that exist there are set; without one,
				// the legacy entity is written and a missing attribute name is not guarded.
				if (destination != null)
				{
					if (destination.containsAttribute(propName))
					{
						destination.setXPath(propName, value);
					}
				}
				else
				{
					appEntity.Attributes[propName].Value = value;
				}
			}
			return appEntity;
		}
	}
}
