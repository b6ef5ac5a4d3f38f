/*
 * Facade over the workflow engine. It loads cases and work items, saves, advances and steps back
 * work items, creates cases, runs asynchronous activities and checks request ids. Instance members
 * are reached through GetInstance, which lazily builds one shared WFEFacade. Static helpers cover
 * activity validation, asynchronous processing, request validation and listing the other users on
 * a case. Saving, advancing and stepping back a work item run under the process's own
 * WorkingCredential instead of a caller credential.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Collections;
using PrireNor.Defs.WFES;
using PrireNor.WFES;
using PrireNor.PAL;
using PrireNor.PAL.historylog;
using PrireNor.Cache;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Model.ActionProcessors;
using PrireNor.Defs;
using PrireNor.Defs.Validations;
using PrireNor.Organization;
using Prirenor.Injection;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model;
using PrireNor.EntityManager;
using Newtonsoft.Json;
using PrireNor.Rules;
using PrireNor.Rules.ExceptionManagement;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DataServices;
using PrireNor.WFES.ProcessEngine;
using PrireNor.Render.JQuery.ExceptionManagement;
using Prirenor.BusinessEntities;
using PrireNor.Globalization;
using PrireNor.Web.Interfaces.Entities.Model;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Facade
{
	public class WFEFacade : IWFEFacade
	{
		public static IWFEFacade GetInstance()
		{
			return _instance.Value;
		}

		//Singleton design pattern
		private WFEFacade() { }

		public CWorkItem GetWorkItem(CCredential credential, int idCase, long idWorkitem)
		{
			log.LogParameters("GetWorkItem", idCase, idWorkitem);
			CWorkItem workItem;
			// The process is loaded first with the credential check, and the work item is then
			// found by id within that case.
			workItem = (CWorkItem)CWorkflowManager.WfManager.getProcessInstance(credential, idCase).getWorkItemById(idWorkitem);
			log.LogReturnValue("GetWorkItem", workItem);
			return workItem;
		}

		public CWorkItem GetWorkItemWithoutAuthorization(int idCase, long idWorkitem)
		{
			log.LogParameters("GetWorkItemWOAuthorization", idCase, idWorkitem);
			CWorkItem workItem;
			// The same lookup, but the process is loaded without the credential check.
			workItem = (CWorkItem)CWorkflowManager.WfManager.getProcessInstanceWithoutAuthorization(idCase).getWorkItemById(idWorkitem);
			log.LogReturnValue("GetWorkItemWOAuthorization", workItem);
			return workItem;
		}

		public CProcess GetProcess(CCredential credential, int idCase)
		{
			log.LogParameters("GetProcess", idCase);
			CProcess cProcess;
			cProcess = CProcessManager.getProcessInstance(credential, idCase);
			log.LogReturnValue("GetProcess", cProcess);
			return cProcess;
		}

		public CProcess GetProcess(CCredential credential, Guid guid)
		{
			log.LogParameters("GetProcess", guid);
			CProcess cProcess;

			cProcess = CProcessManager.getProcessInstance(credential, guid);
			log.LogReturnValue("GetProcess", cProcess);
			return cProcess;
		}

		public CProcess SaveCase(CWorkItem wi)
		{
			log.LogParameters("SaveCase", wi);
			var wfpm = CWorkflowManager.WfManager;
			var wPABC = wi.Process;
			var wfdictionary = new Hashtable();
			// Saves with an empty parameter table and returns the process instance the manager
			// hands back.
			wPABC = wfpm.saveWorkItem(wPABC.WorkingCredential, wPABC.Id, wi.Id, wfdictionary);
			log.LogReturnValue("SaveCase", wPABC);
			return wPABC;
		}

		public static void ExecuteActivityValidations(CCredential credential, CWorkItem wi)
		{
			var taskId = wi.Task.Id;
			// The validation rules are chosen by the work item's task id.
			var validator = new ActivityValidator(taskId);
			validator.ValidateActivity(credential, wi);
		}

		public CProcess ProcessCase(CWorkItem cWorkItem)
		{
			// Passes a null transition list, which the overload below forwards as null to
			// doWorkItemById.
			return this.ProcessCase(cWorkItem, null);
		}

		public CProcess ProcessCase(CWorkItem wi, List<int> transitionIds)
		{
			log.LogParameters("ProcessCase", wi, transitionIds);
			var wfpm = CWorkflowManager.WfManager;
			var wPABC = wi.Process;
			var wfdictionary = new Hashtable();
			List<int> transitionIdList = null;
			// Copies the ids into a new list, so the caller's own list is not the one handed to
			// the manager; null stays null.
			if (transitionIds != null)
			{
				transitionIdList = new List<int>();
				for (int i = 0; i < transitionIds.Count; i++)
				{
					transitionIdList.Add(transitionIds[i]);
				}
			}

			wPABC = wfpm.doWorkItemById(wPABC.WorkingCredential, wPABC.Id, wi.Id, transitionIdList);

			log.LogReturnValue("ProcessCase", wPABC);
			return wPABC;
		}

		public void ProcessCase(CWorkItem workItem, IScopeable scope, List<int> transitionsIds, 
			List<ActionTO> actions, List<ConstructorTO> constructors)
		{
			log.LogParameters("ProcessCase", workItem, null);
			var process = workItem.Process;
			// Advances the work item through the process engine manager taken from the service
			// locator, passing along the scope, transitions, actions and constructors. Unlike the
			// other overloads, it returns nothing.
			ServiceLocator.GlobalLazyComponentForLegacyCode<IProcessEngineManager>.Service.DoNext((ICredential)workItem.Process.WorkingCredential, process.Id, workItem.Id, scope, transitionsIds,
			actions, constructors);
			log.LogReturnValue("ProcessCase", process);
		}

		public CProcess BackWorkItem(CWorkItem wi)
		{
			log.LogParameters("BackWorkItem", wi);
			var wfpm = CWorkflowManager.WfManager;
			var wPABC = wi.Process;
			var wfdictionary = new Hashtable();
			// Steps back by the work item's task id, not by its work item id.
			wPABC = wfpm.backWorkItem(wPABC.WorkingCredential, wPABC.Id, wi.Task.Id);

			log.LogReturnValue("BackWorkItem", wPABC);
			return wPABC;
		}

		public CProcess NewCase(CCredential credential, int idWFClass)
		{
			log.LogParameters("NewCase", idWFClass);
			var wpbc = CWorkflowManager.WfManager;
			var parameters = new Hashtable();
			var process = wpbc.createProcessInstance(credential, idWFClass, parameters);

			log.LogReturnValue("NewCase", process);
			return process;
		}

		public List<CWorkItem> GetCurrentWorkItems(CCredential credential, CProcess process)
		{
			log.LogParameters("GetCurrentWorkItems", process);
			var list = CWorkflowManager.WfManager.getMyProcWorkItemList(credential, process);
			// Each element of the manager's list is cast to CWorkItem; an element of any other
			// type would throw InvalidCastException.
			var wiList = new List<CWorkItem>(list.Count);
			var it = list.GetEnumerator();
			while (it.MoveNext())
			{
				wiList.Add((CWorkItem)it.Current);
			}
			log.LogReturnValue("GetCurrentWorkItems", wiList);
			return wiList;
		}

		public void DoAsynchWorkitem(CCredential credential, int idCase, long idWorkitem,
				   bool bThrowException)
		{
			log.LogParameters("DoAsynchWorkitem", idCase, idWorkitem, bThrowException);
			var wfpm = CWorkflowManager.WfManager;
			var wPABC = wfpm.getProcessInstance(credential, idCase);

			var aynchExecutionID = wPABC.getAsynchExecution(idWorkitem);
			// Runs only when the case reports an asynchronous execution for this work item;
			// otherwise the call does nothing.
			if (aynchExecutionID != null)
			{
				wfpm.doAsynchExecution(credential, idCase, idWorkitem, bThrowException);
			}
		}

		/// <summary>
		/// Calls the rules of automatic activities
		/// </summary>
		/// <returns>The workitem</returns>
		public static CProcess ProcessAsynchWorkitem(CWorkItem workItem)
		{
			log.LogParameters("ProcessAsynchWorkitem", workItem);
			var idCase = workItem.Process.Id;
			var wfpm = CWorkflowManager.WfManager;
			// Runs under a fixed account name instead of a caller credential.
			wfpm.processAsynchExecution(idCase, workItem.Id, @"domain\admon");

			var wPABC = workItem.Process;
			wPABC.ProcessingAsynchExecutions = true; //Turn on the flag to indicate that the case has processed async activites
			log.LogReturnValue("ProcessAsynchWorkitem", wPABC);
			return wPABC;
		}

		public static void ValidateRequestInfo(int idCase, long idWorkitem, CCredential credential)
		{
			log.LogParameters("ValidateRequestInfo", idCase, idWorkitem, credential);
			CProcess process;
			// The checks run in order. The case must load and be open, then the work item must
			// exist and be Active. Each failure is reported as an ArgumentException, and load
			// errors are kept as inner exceptions.
			try
			{
				process = CProcessManager.getProcessInstance(credential, idCase);
			}
			catch (Exception ex)
			{
				// Exception put on log in calling methods 
				throw new ArgumentException("Invalid Case Information", ex);
			}

			// Validate Case
			if (process.IsClosed)
				throw new ArgumentException("Invalid Case Information. The case is closed.");

			// Validate Workitem
			CWorkItem workItem;
			try
			{
				workItem = process.getWorkItemById(idWorkitem);
			}
			catch (Exception ex)
			{
				// Exception put on log in calling methods 
				throw new ArgumentException("Invalid Workitem", ex);
			}

			// A work item that exists but is no longer Active is treated the same as a missing
			// one.
			if (workItem == null || workItem.WorkItemState != EWorkItemState.Active )
			{
				throw new ArgumentException("Invalid Workitem. The work item does not exist or is closed for the given idCase and user.");
			}
		}

		public static List<CUser> GetProcessUsers(CProcess process, CCredential credential)
		{
			log.LogParameters("GetProcessUsers", process, credential);
			var processUsers = new List<CUser>();

			foreach (CWorkItem wi in process.CurrentWorkItems)
			{
				foreach (CUser au in wi.Assignees)
				{
					// Skips the caller's own user and any assignee already listed. The check uses
					// List.Contains, and so CUser's equality, so a user assigned to several
					// current work items appears once.
					if (credential.UserId != au.Id && !processUsers.Contains(au))
					{
						processUsers.Add(au);
					}
				}
			}
			log.LogReturnValue("GetProcessUsers", processUsers);
			return processUsers;
		}

		private static RenderTrace log = new RenderTrace(typeof(WFEFacade));

		/// <summary>
		/// The true argument makes the Lazy thread-safe, so concurrent first calls to GetInstance
		/// still create only one facade.
		/// </summary>
		private static Lazy<IWFEFacade> _instance = new Lazy<IWFEFacade>(() => new WFEFacade(), true);
	}
}
