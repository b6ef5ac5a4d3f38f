using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.Log;
using PrireNor.Cache;
using PrireNor.EntityManager.Entities;
using PrireNor.Log.Extended;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.WFES.ExceptionManagement;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.Defs;
using Prirenor.UtilCommon;
using PrireNor.EntityManager.Persistence;

namespace PrireNor.WFES
{
	/// <summary>
	/// Task that sends a message to other processes.
	/// </summary>
	public class CSendTask : CAutomaticTask
	{
		/// <summary>
		/// Id of task to search for
		/// </summary>
		protected int iTaskMessageId;

		/// <summary>
		/// Id of transition to search for
		/// </summary>
		protected int iTransitionMessageId;
		
		/// <summary>
		/// Expression used to search for caseid; 
		/// </summary>
		protected string sCaseIdXPath;

		public virtual int TaskMessageId{get{return iTaskMessageId;}
			set{iTaskMessageId = value;}}

		public virtual int TransitionMessageId{get{return iTransitionMessageId;}
			set{iTransitionMessageId = value;}}

		public virtual string CaseIdXPath{get{return sCaseIdXPath;}
			set{sCaseIdXPath = value;}}
		/// <summary>
		/// Initializes a new instance of the <see cref="CSendTask"/> class.
		/// </summary>
		public CSendTask()
		{
		}


		/// <summary>
		/// Executes the task and waits for request to finish.
		/// Used for sync tasks and synchronous automatic 
		/// </summary>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			try
			{
				// Checks task initialization
				processEvent(tskEvtType, workItem);
			}
			catch (System.Exception ex)
			{
				// Finish the task to avoid problems with .dat documents
				registerErrorInEventLog(ex);
				// The task is finished before rethrowing so a failed send does not leave the work
				// item open.
				doTask(ETaskEventType.OnTerminate, workItem);

				// continue the exception
				throw new System.Exception(
					string.Format(
						CResources.GetResourceString("CSendTask_Failed", "Send task failed. idTask={0}, idCase={1}. {2}"), 
						workItem.Task.Id, 
						workItem.Process.Id, 
						ex.Message), ex);
			}

			// The message is sent before the task's own transitions are taken.
			SendMessage(workItem, iTaskMessageId, iTransitionMessageId, sCaseIdXPath);
			workItem.Process.doTransitions(workItem, workItem.Task.Transitions);
		}

		/// <summary>
		/// Called when a task is processed correctly
		/// </summary>
		public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			base.onExit(tskEvtType, workItem);
			checkForCancellations(workItem);
		}	


		/// <summary>
		/// Sends a message to other processes related
		/// </summary>
		/// <param name="iTaskMessageId"></param>
		/// <param name="iTransitionMessageId"></param>
		/// <param name="sCaseIdXPath"></param>
		internal static void SendMessage(CWorkItem workItem, int iTaskMessageId, int iTransitionMessageId, string sCaseIdXPath)
		{
			int iCaseIdToSend = 0;
			CProcessDefinition oTargetProcDef = null;
			CProcess oTargetProcess = null;
			// Targeted message in workItem
			CWorkItem oTargetWorkItem = null;
			CTask oTargetTask = null;

			// Get the targeted workitem
			if (iTaskMessageId != 0)
			{
				oTargetProcDef = CProcessDefinitionManager.getProcessDefinitionFromTask(iTaskMessageId);
				oTargetTask = oTargetProcDef.getTask(iTaskMessageId);
				switch (oTargetTask.TaskType)
				{
					case ETaskType.MessageIntEvent:
					case ETaskType.SignalIntEvent:
						break;
					// A start event target creates a new case instead of signalling an existing
					// one; task types other than these three are ignored.
					case ETaskType.MessageStartEvent:
						CreateProcessInstance(workItem, oTargetTask, oTargetProcDef);
						return;
					default:
						return;
				}

				// The target case id comes from the sender's scope; a missing or non-positive
				// value sends nothing.
				iCaseIdToSend = Convert.ToInt32(workItem.Scope.getXPath(sCaseIdXPath));

				if (iCaseIdToSend > 0)
				{
					oTargetProcess = CProcessManager.getProcessInstance(workItem.Process.WorkingCredential, iCaseIdToSend);
			
					// When the target case runs a different definition version, the task id does
					// not match, so the work item is found by task name and type.
					if (oTargetProcDef.Id == oTargetProcess.ProcessDefinition.Id)
					{
						oTargetWorkItem = CWorkItemManager.getWorkItem(oTargetProcess, oTargetTask.Id);					
					}
					else
					{
						System.Collections.Generic.IReadOnlyList<CWorkItem> oTargetWorkItems = CWorkItemManager.GetWorkItemsFromTaskName(oTargetProcess, oTargetTask.Name, oTargetTask.TaskType);

						if (oTargetWorkItems.Count == 1)
						{
							oTargetWorkItem = oTargetWorkItems[0];
						}
						else if (oTargetWorkItems.Count > 0)
						{
							foreach(CWorkItem oWorkItem in oTargetWorkItems)
							{
								CMessageEventTask oMessageEventTask = oWorkItem.Task as CMessageEventTask;
								bool isThrow = oMessageEventTask != null ? oMessageEventTask.IsThrow : false;

								// With several candidates, the first one that is neither the
								// sending work item nor a throwing message event is chosen, so a
								// case cannot signal itself.
								if (workItem.Id != oWorkItem.Id && !isThrow)
								{
									oTargetWorkItem = oWorkItem;
									break;
								}
							}
						}
					}


					// Sends the message
					if (oTargetWorkItem != null)
					{
						oTargetProcess.doWorkItem(oTargetWorkItem, null);
					}
				}
			}

			// Get the targeted transition
			else if (iTransitionMessageId != 0)
			{
				oTargetProcDef = CProcessDefinitionManager.getProcessDefinitionFromTransition(iTransitionMessageId);
				oTargetTask = oTargetProcDef.getTaskFromForTransition(iTransitionMessageId);
				iCaseIdToSend = Convert.ToInt32(workItem.Scope.getXPath(sCaseIdXPath));
				if (iCaseIdToSend > 0)
				{
					oTargetProcess = CProcessManager.getProcessInstance(workItem.Process.WorkingCredential, iCaseIdToSend);
					oTargetWorkItem = oTargetProcess.getWorkItem(oTargetTask.Id);					
				
					if (oTargetWorkItem != null)
					{
						List<int> oTransitions = new List<int>();
						oTransitions.Add(iTransitionMessageId);
						// Only the named transition is taken on the target task.
						oTargetProcess.doWorkItem(oTargetTask.Id, null, oTransitions);
					}
				}
			}
		}
			
		/// <summary>
		/// Create a new processInstance
		/// </summary>
		/// <param name="oTargetTask"></param>
		private static void CreateProcessInstance(CWorkItem workItem, CTask oTargetTask, CProcessDefinition oTargetProcDef)
		{
			CProcess oParentProcess = workItem.Process;
			CProcess oSubProcess = CProcessManager.createProcess(
				oTargetProcDef, 
				oParentProcess.Priority, 
				oParentProcess.Severity, 
				null, 
				oParentProcess.WorkingCredential);



			// Pass the new process Id to the TST cache
			if (CCacheManager.GlobalCache.GetData("TST", oParentProcess.Id.ToString()) != null)
			{
				// Add the new subprocess id to the parent TST
				CCacheManager.GlobalCache.Add("TST", oSubProcess.Id.ToString(), oSubProcess.Id.ToString());

			}

			// Create the subprocess start log
			ExtendedLog.Start("createProcessInstance processId=\"" + oSubProcess.Id + "\"");
	
			// Start the subprocess
			ArrayList oTasksList = new ArrayList();
			oTasksList.Add(oTargetTask.Id);
			// The new case starts directly at the start event task, with no parent work item.
			oSubProcess.goToTask(0, oTasksList, 0, 0, false, false, false);
					
			ExtendedLog.End("createProcessInstance", oSubProcess.Id);
			ExtendedLog.logSub(oSubProcess.Id);

		}


	}
}
