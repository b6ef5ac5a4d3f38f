using System.Data;
using System.Collections;
using System.Threading;
using System;
using System.Linq;
using System.Collections.Generic;
using Prirenor.UtilCommon;
using Prirenor.Injection;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.ProcessEngine.Assignations;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using Polly;
using PrireNor.WFES.DA;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using Prirenor.Settings;
using PrireNor.PAL;
using PrireNor.Organization.Calendars;
using PrireNor.Organization;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES {
/*
	Business services class that represents a process workitem.
*/

   /// <summary>
   /// Class that will handle all the workitem managing functionaty.
   /// </summary>
   public class CWorkItemManager {
		private static readonly IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;
		private static readonly CWorkItemManagerDA _workItemManagerDA = new CWorkItemManagerDA();
		private static readonly CAsynchExecutionDA _asynchExecutionDA = new CAsynchExecutionDA();
		private static readonly IWorkItemCacheService _workItemCache = WorkItemCacheFactory.GetInstance();

		/// <summary>
	/// Creates a new workitem.
	/// </summary>
	internal static CWorkItem createWorkItem(
			CProcess p,
			CTask t,
      EWorkItemState wiState,
      DateTime dtEntryDate,
			DateTime dtSolutionDate,
			int iDuration,
			long idParentWorkItem,
			long idDeferredByWorkItem,
			CWorkItem callerWorkItem,
			int iExtendedDuration,
			DateTime dtExtendedSolutionDate,
			bool isShared,
			long parentMultiInstanceWorkitemId = 0) {

		CWorkItem workItem = null;
		if(p != null && t != null)
		{
			// Creating the scope needed for thw workitem.
			IScopeable workItemScope = null;

			if (p.ProcessDefinition.SupportsScopes)
			{
				IScopeable parentScope;
				// Take the scope from the parent workitem only when no caller is given, a parent
				// id is set and the case is not a normal subprocess. Business rules, global
				// actions and transient cases reach this branch.
				if (callerWorkItem == null && idParentWorkItem != 0 && p.SubProcessType != ESubProcessType.Integrated)  //IBusinessrule||GlobalAction||onTransient case in normal subprocesss was affected
				{
					parentScope = getParentWorkItem(p, idParentWorkItem).Scope;
				}
				else
				{
					// A cancelled case has no caller workitem, so the case scope is the fallback
					// parent.
					if (callerWorkItem != null) //When a case is cancelled the caller is null
					{
						parentScope = callerWorkItem.Scope;
					}
					else
					{
						parentScope = p.caseScope;
					}

					//If current workitem is an automatic task, we have to create an automatic scope
					//based on its caller's scope ( in this case, the bpmgeneric or activityguid)
					if (parentScope != null && parentScope.GetType().Name.Equals("AutomaticScope"))
					{
						parentScope = parentScope.ParentScope;
						// Required to commit previous automatic scope and its related workitem
						if (t.TaskType == ETaskType.Automatic) {
							parentScope.commit();
						}
					}
					else if (parentScope == null)
					{
						parentScope = p.caseScope;
					}
					// Requirement: Mutil Instance for CallSubProc
					// Missing the Scope for NormalSubprocess when is created from BR
					// Here it is determined the new scope level from the scope in which the WI is created
				}

				// Normal User Task Conditional, Script Gateways or 
				// Exclusive Gateway;
				// The conditional scope for MIs must include the MI in the scope name
				// to differenciate different Conditional instances for each MI.

				if ((t.TaskType == ETaskType.SubProcessMultiInstance ||
					t.TaskType == ETaskType.AutomaticSubProcessMultipleInstance) && t.Transactional)
				{
					//DynamicSubprocessCalling
             if(((CModuleTask)t).SubProcDefIdToCreate == 0){
               workItemScope = _scopeManager.createScope(((CModuleTask)t).SubProcDefClassIdToCreate, parentScope);
             }
						 else {
               workItemScope = _scopeManager.createScope(((CModuleTask)t).SubProcDefIdToCreate, parentScope);
             }
				}
				else if (t.TaskType == ETaskType.UserInteraction ||
					t.TaskType == ETaskType.AdhocTask ||
					t.TaskType == ETaskType.MultipleIntermediateEvent ||
					t.TaskType == ETaskType.Terminate ||
					t.TaskType == ETaskType.AndSplit ||
					t.TaskType == ETaskType.ComplexGateway
					)
				{
					CUserInteractionTask ut = t as CUserInteractionTask;
					WFE.Task.CConditionalTask ct = t as WFE.Task.CConditionalTask;
					CComplexGatewayTask cg = t as CComplexGatewayTask;
					// Only tasks with scopes enabled get a scope of their own. Every other task
					// shares the parent scope.
					if ((ut != null && ut.ScopeEnabled) || (ct != null && ct.ScopeEnabled) || (cg != null && cg.ScopeEnabled))
					{
						// A new automatic scope is created only directly under a case scope. Under
						// any deeper scope, the workitem reuses that scope, so nesting never goes
						// past one automatic level.
						if (parentScope.GetType().Name.Equals("CaseScope") ||
							parentScope.GetType().Name.Equals("AdhocCaseScope"))
						{
							if (parentScope.GetType().Name.Equals("AdhocCaseScope"))
								workItemScope = _scopeManager.CreateAdhocAutomaticScope(parentScope);
							else
								workItemScope = _scopeManager.createAutomaticScope(p.ProcessDefinition.Id, t.Id, parentScope);
						}
						else
						{
							workItemScope = parentScope;
						}
					}
					else
					{
						workItemScope = parentScope;
					}
				}
				else
				{
					workItemScope = parentScope;
				}
			}

			var calendarFacade = new CalendarFacade();
			// End events never fall due. MaxValue keeps them out of any due-date check.
			if (t.TaskType == ETaskType.Terminate || t.TaskType == ETaskType.MultipleEndEvent)
			{
				dtSolutionDate = DateTime.MaxValue;
			}
			else if (t.TaskType == ETaskType.Wait)
			{
				// On wait tasks the solution date has special process because a wait task
				// has a problem using calendar related to its estimated solution date.
				// That date is being used on the wait task to calculate the next time
				// calculate to look for workitems. Then, instead of using this problematic
				// method to calculate eslimated date, the factory has been built to avoid
				// this problem
				var solutionDateFactory = WFE.WaitTaskEstimaedSolutionDate.WaitTaskEstimatedSolutionDateFactory.Create();
				dtSolutionDate = solutionDateFactory.Calculate(DateTime.Now, iDuration, p);
			}
			else if (t.TaskType != ETaskType.UserInteraction &&
				t.TaskType != ETaskType.AdhocTask &&
				t.TaskType != ETaskType.PlanActivity) //Fix in Calendar of Activity.
			{
				// A solution date passed in by the caller wins. It is worked out from the calendar
				// only when the caller passed MinValue. A duration of 0 still goes through the
				// calendar.
				if (iDuration >= 0 && (dtSolutionDate == DateTime.MinValue))
					dtSolutionDate = calendarFacade.SolutionDate(dtEntryDate, iDuration, p.Organization, null);
				// The extended date is worked out only for a positive extended duration.
				if (iExtendedDuration > 0 && (dtExtendedSolutionDate == DateTime.MinValue))
					dtExtendedSolutionDate = calendarFacade.SolutionDate(dtEntryDate, iExtendedDuration, p.Organization, null);
			}
			else if (p.IsAdhocProcess)
			{
				dtSolutionDate = CalculateAdhocTaskSolutionDate(p.WorkingCredential, p.IdAdhocProcess.Value, t.IdAdhocTask.Value, dtEntryDate);
			}

			// A date still unset falls back to the entry date, so an undated workitem is due as
			// soon as it is created.
			if (dtSolutionDate == DateTime.MinValue) {
				dtSolutionDate = dtEntryDate;
			}

			long idWorkItem = 0;
			Guid workitemGuid = Guid.Empty;

			// Create the workitem
			if (p.IdPlan != Guid.Empty) {
				var resultWorkItem = _workItemManagerDA.CreateWorkItemPlan(p.Id, t.Guid, wiState, dtEntryDate, iDuration,
					dtSolutionDate,
					idParentWorkItem, idDeferredByWorkItem, iExtendedDuration, dtExtendedSolutionDate,
					p.ProcessDefinition.SupportsScopes ? workItemScope.Id : 0);
				idWorkItem = resultWorkItem.Item1;
				workitemGuid = resultWorkItem.Item2;
			}
			else {
				// Script tasks, and synchronous user activities that are not ad hoc, use the
				// stored-procedure path. This path takes no shared flag.
				if (t.TaskType == ETaskType.ScriptTask || (t.TaskType == ETaskType.UserInteraction && !t.IsAsynchTask && !t.IdAdhocTask.HasValue)) {
					// Ad hoc tasks send a null task id. The ad hoc task Guid passed last
					// identifies them.
					var resultWorkItem = _workItemManagerDA.createWorkItemSP(p.Id, t.IdAdhocTask.HasValue ? null : (int?)t.Id, wiState, dtEntryDate, iDuration, 
						dtSolutionDate,
						idParentWorkItem, idDeferredByWorkItem, iExtendedDuration, dtExtendedSolutionDate,
						p.ProcessDefinition.SupportsScopes ? workItemScope.Id : 0,
						parentMultiInstanceWorkitemId,t.IdAdhocTask);
					idWorkItem = resultWorkItem.Item1;
					workitemGuid = resultWorkItem.Item2;
				}
				else {
					var resultWorkItem = _workItemManagerDA.createWorkItem(p.Id, t.IdAdhocTask.HasValue ? null : (int?)t.Id, wiState, dtEntryDate, iDuration,
					dtSolutionDate,
					idParentWorkItem, idDeferredByWorkItem, iExtendedDuration, dtExtendedSolutionDate,
					p.ProcessDefinition.SupportsScopes ? workItemScope.Id : 0,
					isShared, parentMultiInstanceWorkitemId, t.IdAdhocTask);
					idWorkItem = resultWorkItem.Item1;
					workitemGuid = resultWorkItem.Item2;
				}
			}
			// An id of 0 or less means the row was not inserted. That case throws instead of
			// returning null.
			if (idWorkItem > 0) {
				// The final parameter is to indicate whether we are using manual workitems or not
				workItem = new CWorkItem(idWorkItem, workitemGuid, dtEntryDate, iDuration, dtSolutionDate, wiState, idParentWorkItem, t, p, 0, 0, 0, idDeferredByWorkItem, callerWorkItem, iExtendedDuration, dtExtendedSolutionDate, true, workItemScope, false, parentMultiInstanceWorkitemId);
				// The entry date is cached under WLD, keyed by workitem id, for use later in the
				// same operation.
				CCacheManager.OperationCache.Add("WLD", workItem.Id.ToString(), dtEntryDate);
				// The in-memory state is always set to Current, whatever wiState was written to
				// the database.
				workItem.WorkItemState = EWorkItemState.Active;
				_workItemCache.AddOrUpdateWorkItem(workItem);
				// The instance is cached under WKI so getWorkItemById returns this same object for
				// the rest of the operation, instead of rebuilding it from a row.
				CCacheManager.OperationCache.Add("WKI", workItem.Id.ToString(), workItem);
			}
			else {
				throw new ProcessException(
					CErrors.PROC_EXCEPTION,
					string.Format(
						CResources.GetResourceString(
							"CWorkItemMgr_NotCreate", "Could Not Create WorkItem Process (id:{0}) Task (id:{1})"),
						p.Id,
						t.Id));
			}
		}
		return (workItem);
	}
		/// <summary>
		/// Creates a new workitem for a plan board
		/// </summary>
		internal static CWorkItem CreateWorkItemPlan(
			CProcess process,
			CTask task,
			EWorkItemState wiState,
			DateTime dtEntryDate,
			DateTime dtSolutionDate,
			long idPreviousWorkItem,
			Guid parentWorkItemPlan,
			long idDeferredByWorkItem,
			CWorkItem callerWorkItem,
			DateTime dtExtendedSolutionDate) {

			CWorkItem workItem = null;
			if (process != null && task != null)
			{
				// With no solution date given, the workitem falls due at its entry date.
				if (dtSolutionDate == DateTime.MinValue) {
					dtSolutionDate = dtEntryDate;
				}

				long idWorkItem = 0;
				Guid workitemGuid = Guid.Empty;

				// Create the workitem
				if (process.IdPlan != Guid.Empty) {
					// Plan board workitems carry no duration, no extended duration and no scope id
					// in the database.
					var resultWorkItem = _workItemManagerDA.CreateWorkItemPlan(process.Id, task.Guid, wiState, dtEntryDate, 0,
						dtSolutionDate,
						idPreviousWorkItem, idDeferredByWorkItem, 0, dtExtendedSolutionDate, 0);
					idWorkItem = resultWorkItem.Item1;
					workitemGuid = resultWorkItem.Item2;
				}
				else {
					// DA looks for the process instance principal because is where the transition is executed. Maybe this validation must be corrected in the Domain layer but Work is Work.
					return null;
				}
				if (idWorkItem > 0) {
					IScopeable parentScope;
					// This uses the same parent-workitem rule as createWorkItem.
					if (callerWorkItem == null && idPreviousWorkItem != 0 && process.SubProcessType != ESubProcessType.Integrated)  //IBusinessrule||GlobalAction||onTransient case in normal subprocesss was affected
					{
						parentScope = getParentWorkItem(process, idPreviousWorkItem).Scope;
					}
					else
					{
						// When a case is cancelled the caller is null
						parentScope = callerWorkItem != null ? callerWorkItem.Scope : process.caseScope;

						//If the caller workitem is an automatic task, we have to create an automatic scope
						//based on its caller's scope ( in this case, the bpmgeneric or activityguid)

						if (parentScope != null && parentScope.GetType().Name.Equals("AutomaticScope"))
							parentScope = parentScope.ParentScope;
						else
							parentScope = process.caseScope;// When a case is cancelled the caller is null
					}

					// When the case has no scope loaded, the factory builds one from the process
					// so the workitem always has a scope.
					if (parentScope == null)
						parentScope = ScopeableFactory.GetScopeable(process);

					// The final parameter is to indicate whether we are using manual workitems or not.
					// The false parameter is for the IsOnSecondDepth, always in a BP the workitem is not in a scope.
					// The last 0 parameter is for the Parent Manual Instance Id, always it's zero in BP.
					workItem = new CWorkItem(idWorkItem, workitemGuid, 
						dtEntryDate, 0, dtSolutionDate, wiState,
						idPreviousWorkItem, task, process, 
						0, 0, 0, 
						idDeferredByWorkItem, callerWorkItem, 0, 
						dtExtendedSolutionDate, true, parentScope, false, 0);
					CCacheManager.OperationCache.Add("WLD", workItem.Id.ToString(), dtEntryDate);
					workItem.WorkItemState = EWorkItemState.Active;
					_workItemCache.AddOrUpdateWorkItem(workItem);
					// Only automatic tasks are put in the WKI cache here, unlike createWorkItem,
					// which caches every new workitem.
					if (task.TaskType == ETaskType.Automatic) {
						CCacheManager.OperationCache.Add("WKI", workItem.Id.ToString(), workItem); // Cache utilizado para cuando guarda la forma de activities o de epsilon
					}
				}
				else {
					throw new ProcessException(
						CErrors.PROC_EXCEPTION,
						string.Format(
							CResources.GetResourceString(
								"CWorkItemMgr_NotCreate", "Could Not Create WorkItem Process (id:{0}) Task (id:{1})"),
							process.Id,
							task.Id));
				}
			}

			return (workItem);
		}

		/// <summary>
		/// Calculate end date based on entry date and activity plan duration 
		/// </summary>
		/// <param name="idActivity"></param>
		/// <param name="entryDate"></param>
		/// <returns></returns>
		internal static DateTime CalculateSolutionDateActivityPlan(Guid idActivity, DateTime entryDate)
		{
			PlanManagerDA planManager = new PlanManagerDA();
			Activity activity = planManager.GetActivity(idActivity);
			// A stored estimated finish date always wins over any duration.
			if (activity != null && activity.EstimatedFinishDate != null)
			{
				return activity.EstimatedFinishDate.Value;
			}
			// A missing activity, or one with no duration and no finish date, is due now rather
			// than worked out from a calendar.
			if (activity == null || (activity.Duration == null || activity.Duration == 0) && activity.EstimatedFinishDate == null)
				return DateTime.Now;

			CalendarFacade calendarFacade = new CalendarFacade();
				CUser user = ((CUserManager)new CUserManager()).getUser(activity.UserAssigned);
			// The activity duration is in hours, and the calendar works in minutes. For example, 3
			// hours becomes 180 minutes, counted on the assigned user's calendar preferences.
			return calendarFacade.SolutionDate(entryDate, activity.Duration.GetValueOrDefault() * 60, null, user.UserPreferences);
		}

		/// <summary>
		/// Calculate estimated solution date for a adhoc task
		/// </summary>
		/// <param name="credential"></param>
		/// <param name="processId"></param>
		/// <param name="taskId"></param>
		/// <param name="entryDate"></param>
		/// <returns></returns>
		internal static DateTime CalculateAdhocTaskSolutionDate(ICredential credential, Guid processId, Guid taskId, DateTime entryDate)
		{
			AdhocTask adhocTask = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService>.Service
				.GetTask(processId, taskId);
			return CalculateAdhocTaskSolutionDate(credential, adhocTask, entryDate);
		}

		/// <summary>
		/// Calculate estimated solution date for a adhoc task
		/// </summary>
		/// <param name="credential"></param>
		/// <param name="activity"></param>
		/// <param name="entryDate"></param>
		/// <returns></returns>
		internal static DateTime CalculateAdhocTaskSolutionDate(ICredential credential, AdhocTask activity, DateTime entryDate)
		{
			CalendarFacade calendarFacade = new CalendarFacade();
			CUser user = ((CUserManager)new CUserManager()).getUser(credential.UserId);
			// A null duration counts as 0 minutes. The calendar then starts from the entry date on
			// the current user's preferences.
			return calendarFacade.SolutionDate(entryDate, activity.DurationInMinutes.GetValueOrDefault(), null, user.UserPreferences);
		}

		/// <summary>
		/// Calculate estimated solution date for a plan board activity
		/// </summary>
		internal static DateTime CalculateSolutionDateActivityPlan(Activity activity, DateTime entryDate)
		{
			// The same precedence applies here: a stored finish date first, then the duration in
			// hours times 60 on the assignee's calendar. The activity must not be null once there
			// is no finish date.
			if (activity != null && activity.EstimatedFinishDate != null)
			{
				return activity.EstimatedFinishDate.Value;
			}

			CalendarFacade calendarFacade = new CalendarFacade();
			CUser user = ((CUserManager)new CUserManager()).getUser(activity.UserAssigned);
			return calendarFacade.SolutionDate(entryDate, activity.Duration.GetValueOrDefault() * 60, null, user.UserPreferences);
		}

		/// <summary>
		/// Deletes a workitem.
		/// </summary>
		internal static void deleteWorkItem(long idWorkitem, ETaskType taskType) {
			// By default, closing checks whether the workitem is already closed.
			deleteWorkItem(idWorkitem, taskType, true);
		}
		internal static void deleteWorkItem(long idWorkitem, ETaskType taskType, bool bValidateAlreadyClosed) {
			// The database row is closed first. The cache entry is dropped only after that
			// succeeds, so a failed close leaves the cache in step with the database.
			_workItemManagerDA.MarkWorkItemAsClosed(idWorkitem, bValidateAlreadyClosed);
			_workItemCache.RemoveWorkItem(idWorkitem);
		}
		internal static void CloseAllWorkItemsForProcess(int iProcId) {
			_workItemManagerDA.MarkAllWorkItemsAsClosed(iProcId);
			// The cache is cleared per case after the bulk close, so that later reads in the same
			// case go back to the database.
			RemoveAllWorkItemsForProcessFromCache(iProcId);
		}
		internal static void RemoveAllWorkItemsForProcessFromCache(int iProcId)
		{
			_workItemCache.RemoveAllWorkItemsForProcess(iProcId);
		}

		/// <summary>
		/// Removes the given workitem
		/// </summary>
		/// <param name="process"></param>
		/// <param name="idWorkitem"></param>
		internal static void removeWorkitem(CProcess process, long idWorkitem) {
			CWorkItem workItem = getWorkItemById(process, idWorkitem);
			removeWorkitem(process, workItem);
		}
		/// <summary>
		/// Removes the given workitem
		/// </summary>
		/// <param name="process"></param>
		/// <param name="workItem"></param>
		internal static void removeWorkitem(CProcess process, CWorkItem workItem) {
			// This releases the workitem's scope and drops it from the cache. The database row is
			// not touched here.
			workItem.removeWorkItemScope();
			_workItemCache.RemoveWorkItem(workItem.Id);
		}

		/// <summary>
		/// Marks the specified workitem as cancelled by another event based exclusive gateway,
		/// that is, if there's more than one event based exclusive gateway and one of those
		/// gateways are triggered, the rest of activated gateways must be cleared/removed, so,
		/// when a gateway is selected the rest of gateways will be sent as "cancelled" meaning
		/// that the remaining WIs must be removed (and that's done).
		/// </summary>
		/// <param name="idWorkitem">ID of the workitem</param>
		internal static void CancelledByEventBasedExcWorkitem(long idWorkitem)
		{
			// The row is marked with its own cancelled state rather than closed, and then dropped
			// from the cache.
			_workItemManagerDA.MarkWorkItemAsCancelledByEventBasedExclusiveGateway(idWorkitem);
			_workItemCache.RemoveWorkItem(idWorkitem);
		}

		/// <summary>
		/// Gets a workitem data based on its process and workitem data.
		/// </summary>
		/// <param name="p">The process for wich we are going to get the workitem.</param>
		/// <param name="iTaskId">The workitem id.</param>
		internal static CWorkItem getWorkItem(CProcess p, int iTaskId) {
			CWorkItem workItem = null;
			DataRow drWorkItem = null;
			if (p != null && iTaskId != 0) {
				// Item1 tells whether the cache had an entry. On a hit, Item2 may still be null,
				// and then null is returned.
				var result = _workItemCache.TryGetWorkItem(p.Id, iTaskId);
				if (!result.Item1) {
					// Getting the data from the DB.
					DataTable dtWorkItems = _workItemManagerDA.getWorkItems(p.Id, iTaskId, true);

					if (dtWorkItems.Rows.Count > 0) {
						CTask t = p.ProcessDefinition.getTask(iTaskId);

						// For a multi-instance activity, the row used is the first child instance,
						// that is, one with a parent multi-instance id above 0. The parent row
						// itself is skipped.
						if (t is UserActivityMultiInstance) {
							foreach (DataRow item in dtWorkItems.Rows) {
								if (item["wiparentmiid"] != null && item["wiparentmiid"] != DBNull.Value &&
										Convert.ToInt64(item["wiparentmiid"]) > 0) {
									drWorkItem = item;
									break;
								}
							}
						}
						else {
							drWorkItem = dtWorkItems.Rows[0];

						}

						// Create the workitem
						workItem = buildWorkItemInstance(drWorkItem, t, p, null);
					}
				}
				else {
					drWorkItem = result.Item2;
					if (drWorkItem != null) {
						CTask t = p.ProcessDefinition.getTask(Convert.ToInt32(drWorkItem["idTask"]));
						workItem = buildWorkItemInstance(drWorkItem, t, p, null);
					}
				}
			}
			return workItem;
		}
		/// <summary>
		/// Gets a workitem data based on its process and workitem data.
		/// </summary>
		/// <param name="p">The process for wich we are going to get the workitem.</param>
		/// <param name="sTaskName">The workitem task name.</param>
		internal static CWorkItem getWorkItem(CProcess p, string sTaskName) {
			CWorkItem workItem = null;
			DataRow drWorkItem = null;
			// sTaskName must not be null. An empty name returns null without a query.
			if (p != null && sTaskName.Length > 0) {
				// Getting the data from the DB.
				DataTable dtWorkItems = _workItemManagerDA.getWorkItems(p.Id, sTaskName);

				if (dtWorkItems.Rows.Count > 0) {
					// The task is resolved from the first row. This assumes every row of the same
					// name shares one task.
					CTask t = p.ProcessDefinition.getTask(Convert.ToInt32((dtWorkItems.Rows[0])["idTask"]));

					if (t is UserActivityMultiInstance) {
						foreach (DataRow item in dtWorkItems.Rows) {
							if (item["wiparentmiid"] != null && item["wiparentmiid"] != DBNull.Value && Convert.ToInt64(item["wiparentmiid"]) > 0) {
								drWorkItem = item;
								break;
							}
						}
					}
					else {
						drWorkItem = dtWorkItems.Rows[0];

					}

					// Create the workitem
					workItem = buildWorkItemInstance(drWorkItem, t, p, null);
					dtWorkItems.Dispose();
				}
			}
			return workItem;
		}
		/// <summary>
		/// Gets a workitem id based on its process and workitem data.
		/// </summary>
		/// <param name="p">The process for wich we are going to get the workitem.</param>
		/// <param name="iTaskId">The workitem id.</param>
		internal static long getWorkItemId(CProcess p, int iTaskId) {
			long idWorkItem = 0;

			if (p != null && iTaskId != 0) {
				// A cached id avoids the database call. An id of 0 is returned for a null process
				// or a zero task id.
				long? existingId = _workItemCache.GetWorkItemId(p.Id, iTaskId);
				if (!existingId.HasValue) {
					// Getting the id from the DB.
					idWorkItem = _workItemManagerDA.getWorkItemId(p.Id, iTaskId);
				}
				else {
					idWorkItem = existingId.Value;
				}
			}

			return idWorkItem;
		}
		/// <summary>
		/// Gets the workitems from the given activity's name.
		/// Applies to activities and normal user tasks.
		/// </summary>
		/// <param name="process">The process object</param>
		/// <param name="taskName">The name of the task</param>
		/// <param name="typeToLookFor">Task type to look for</param>
		/// <returns>A list of workitems from the given task name</returns>
		internal static IReadOnlyList<CWorkItem> GetWorkItemsFromTaskName(CProcess process, string taskName, ETaskType? typeToLookFor = null)
		{
			List<CWorkItem> workitems = new List<CWorkItem>();
			if (process != null && !string.IsNullOrWhiteSpace(taskName))
			{
				using (DataTable dtWorkItems = _workItemManagerDA.getWorkItems(process.Id, taskName))
				{
					if (dtWorkItems.Rows.Count > 0)
					{
						// Buscamos las tareas asociadas a los work items
						foreach (DataRow drWorkItem in dtWorkItems.Rows)
						{
							CTask task = process.ProcessDefinition.getTask(Convert.ToInt32(drWorkItem["idTask"]));

							// Check for Task type
							if (typeToLookFor != null && task.TaskType != typeToLookFor)
							{
								continue;
							}

							// Creamos los work items
							CWorkItem item = buildWorkItemInstance(drWorkItem, task, process, null);
							workitems.Add(item);
						}
					}
				}
			}

			return workitems;
		}
		/// <summary>
		/// Gets a collection of adhoc workitems based on its case and task.
		/// </summary>
		/// <param name="p">The process for wich we are going to get the workitem.</param>
		/// <param name="taskId">The workitem taskId.</param>
		internal static List<CWorkItem> GetAdhocWorkItems(CProcess p, Guid taskId, bool getWorkItemsFromCache) {
			List<CWorkItem> workItems = new List<CWorkItem>();
			DataTable dtWorkItems = null;
			IEnumerator enumerator = null;

			if (p != null) {
				// The WIM cache is keyed by managed thread id. Everything on the same thread
				// shares one CWorkItemCache across cases and tasks until it is replaced.
				CWorkItemCache workitemCache =
					getWorkItemsFromCache
						? (CWorkItemCache)CCacheManager.OperationCache.GetData("WIM", Thread.CurrentThread.ManagedThreadId.ToString())
						: null;
				// The database is queried at most once per case and ad hoc task on a thread. Later
				// calls read the rows kept in the thread cache.
				if (workitemCache == null ||
																							(workitemCache != null &&
																							 !workitemCache.contains(p.Id, taskId))) //If the workitem is not in the cache, then bring only once
				{
					dtWorkItems = _workItemManagerDA.GetAdhocWorkItems(p.Id, taskId);
					// Cache for multi instance activities to avoid querying every time
					if (workitemCache == null) {
						workitemCache = new CWorkItemCache(Thread.CurrentThread.ManagedThreadId, p.Id);
					}
					workitemCache.add(dtWorkItems);
					// Add/update it on the cache
					CCacheManager.OperationCache.Add("WIM",
						Thread.CurrentThread.ManagedThreadId.ToString(), workitemCache);


					enumerator = dtWorkItems.Rows.GetEnumerator();
				}
				else {
					enumerator = workitemCache.getWorkItemsEnum(p.Id, taskId);
				}

				while (enumerator.MoveNext()) {
					// Create the workitem
					CWorkItem workItem = buildWorkItemInstance((DataRow)enumerator.Current, p.ProcessDefinition.GetAdhocTask(taskId), p, null);
					workItems.Add(workItem);
				}

				if (dtWorkItems != null)
					dtWorkItems.Dispose();
			}

			return workItems;
		}
		/// <summary>
		/// Gets the given workitems by the process.
		/// </summary>
		/// <param name="p">The process for wich we are going to get the workitem.</param>
		/// <param name="iTaskId">The workitem task id.</param>
		internal static List<CWorkItem> getWorkItems(CProcess p, int iTaskId, bool getWorkItemsFromCache) {

			List<CWorkItem> workItems = new List<CWorkItem>();
			DataTable dtWorkItems = null;
			if (p != null && iTaskId != 0) {
				// The third argument forces a reload. Passing getWorkItemsFromCache as false
				// always queries the database and refreshes the cached list.
				var workitems = _workItemCache.AddOrGetWorkItemList(p.Id, iTaskId, !getWorkItemsFromCache, (idCase, idTask) =>
				_workItemManagerDA.getWorkItems(idCase, idTask, false));

				foreach (DataRow drWorkItem in workitems) {

					// Create the workitem
					CWorkItem workItem = buildWorkItemInstance(drWorkItem, p.ProcessDefinition.getTask(Convert.ToInt32(drWorkItem["idTask"])), p, null);
					workItems.Add(workItem);
				}

				if (dtWorkItems != null)
					dtWorkItems.Dispose();
			}

			return workItems;
		}

		internal List<WorkItemPlanInfo> GetPlanWorkItems(Guid idPlan)
		{
			CWorkItem workItem = new CWorkItem();
			return workItem.GetPlanWorkItems(idPlan);
		}


		internal void UpdateWorkItemActivity(Activity activity)
		{
			CWorkItem workItem = new CWorkItem();
			WorkItemPlanInfo dataRowWorkitemPlan =  workItem.GetWorkItemPlan(activity.Id);
			if (dataRowWorkitemPlan != null)
			{
				if (dataRowWorkitemPlan.WorkItemState != null)
				{
					// A missing workitem id becomes 0, and a missing entry date becomes MinValue
					// before the date is recalculated.
					long idWorkItem = dataRowWorkitemPlan.IdWorkItem ?? 0;
					DateTime wiEntryDate = (DateTime)(dataRowWorkitemPlan.WiEntryDate ?? DateTime.MinValue);
					DateTime dtSolutionDate = CalculateSolutionDateActivityPlan(activity, wiEntryDate);
					workItem.UpdateEstimatedSolutionDateWorkItem(idWorkItem, dtSolutionDate);

					//Update assigned
					workItem.UpdateAssignedWorkItem(idWorkItem, activity.UserAssigned);

				}
			}
		}

		internal void UpdateAdhocTaskWorkItem(ICredential credential, AdhocTask activity)
		{
			CWorkItem workItem = new CWorkItem();
			List<AdhocWorkitem> workitems = workItem.GetAdhocTaskWorkItems(activity.Id.Value);
			if (workitems!=null)
			{
					foreach (AdhocWorkitem item in workitems)
					{
						if (item.WorkItemState != null)
						{
							// Each open workitem of the ad hoc task is redated from its own entry
							// date.
							DateTime dtSolutionDate = CalculateAdhocTaskSolutionDate(credential, activity, item.WiEntryDate.Value);
							workItem.UpdateEstimatedSolutionDateWorkItem(item.IdWorkitem, dtSolutionDate);

							// Update assigned
							IAssignationManager assignationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IAssignationManager>.Service;
							// The workitem is reloaded with its case so the assignation manager
							// resolves assignees against the current definition.
							workItem = getWorkItemById(CProcessManager.getProcessInstance((CCredential)credential, item.IdCase),  item.IdWorkitem);
							ArrayList assignedArr = assignationManager.GetAssignees(workItem, false, 0);
							workItem.UpdateAssignedWorkItem(item.IdWorkitem, assignedArr);
						}
					}
			}
		}

		/// <summary>
		/// Gets the given work items with its transition number updated by the process.
		/// </summary>
		/// <param name="p">The process for wich we are going to get the workitem.</param>
		/// <param name="iTaskId">The workitem task id.</param>
		internal static List<CWorkItem> GetWorkItemsWithTransitionCounted(CProcess p, int iTaskId, bool onlyOpenWorkitems)
		{
			List<CWorkItem> workItems = new List<CWorkItem>();
		
			if (p != null && iTaskId != 0)
			{
			
				var workitems = _workItemManagerDA.GetWorkItemsWithTransitionCounted(p.Id, iTaskId, onlyOpenWorkitems);

				foreach (DataRow drWorkItem in workitems.Rows)
				{

					// Create the workitem
					CWorkItem workItem = buildWorkItemInstance(drWorkItem, p.ProcessDefinition.getTask(Convert.ToInt32(drWorkItem["idTask"])), p, null);
					workItems.Add(workItem);
				}

				if (workitems != null)
					workitems.Dispose();
			}

			return workItems;
		}

		/// <summary>
		/// Gets the given workitems by the parent workitem id.
		/// </summary>
		/// <param name="p">The process for wich we are going to get the workitem.</param>
		/// <param name="iWorkitemParentId">The ParentTask associate to the task </param>
		internal static List<CWorkItem> getWorkItemsByParentId(CProcess p, long iWorkitemParentId, bool closed) {

			// The query reads closed or open children depending on the flag.
			DataTable dtWorkItems = _workItemManagerDA.getWorkItemByParentWorkitemId(iWorkitemParentId, closed);
			if (closed) {
				List<BAClosed> wiOrder = new List<BAClosed>();
				foreach (DataRow drWorkItem in dtWorkItems.Rows)
				{
				if (closed)
				{
					BAClosed bac = new BAClosed(Convert.ToInt64(drWorkItem["idWorkitem"]), Convert.ToInt64(drWorkItem["idParentWorkitem"]), Convert.ToInt64(drWorkItem["idWIClosed"]));
					wiOrder.Add(bac);
				}
				}
				// Closed children are put in the order given by OrderComparer before loading, not
				// in database order.
				wiOrder.Sort(new OrderComparer(true));
				List<CWorkItem> workItems = new List<CWorkItem>();
				foreach (var wiItem in wiOrder)
				{
					CWorkItem workitem = getWorkItemById(p, wiItem.idWorkItem);
					if (workitem != null)
						workItems.Add(workitem);
				}
				return workItems;

			}
			else {
				var workItems = new List<CWorkItem>();
				foreach (DataRow drWorkItem in dtWorkItems.Rows)
				{
					// Open children keep database order. A child that fails to load is added as
					// null, unlike the closed branch, which skips nulls.
					long idWorkitem = Convert.ToInt64(drWorkItem["idWorkitem"]);
					// Create the workitem
					CWorkItem workItem = getWorkItemById(p, idWorkitem);
					workItems.Add(workItem);
				}

				return workItems;
			}
		}

		/// <summary>
		/// Gets the given workitem by the process and workitem id.
		/// </summary>
		/// <param name="p">The process for wich we are going to get the workitem.</param>
		/// <param name="idWorkitem">The workitem id.</param>
		internal static CWorkItem getWorkItemById(CProcess p, long idWorkitem) {
			return getWorkItemById(p, idWorkitem, true);
		}

		internal static CWorkItem getWorkItemById(CProcess p, long idWorkitem, bool addToCache = true) {
			CWorkItem workItem = null;
			DataRow drWorkItem = null;
			// A WKI hit is returned at once, before the null-process and case-ownership checks.
			// Only workitems built from rows are checked.
			CWorkItem cachedWorkItem = (CWorkItem)CCacheManager.OperationCache.GetData("WKI", idWorkitem.ToString());
			if (cachedWorkItem != null) {
				return cachedWorkItem;
			}

      if (p != null)
			{
				// The delegate reads the database only on a cache miss. addToCache set to false
				// reads without storing the row in the shared cache.
				drWorkItem = _workItemCache.AddOrGetWorkItemById(idWorkitem, addToCache, (idWorkitemI) => _workItemManagerDA.getWorkItemById(idWorkitemI));

				if (drWorkItem != null) {
					// Plan cases rebuild the task from the activity Guid, and ad hoc cases from
					// the ad hoc task Guid. Only regular cases use the numeric task id.
					if (p.IdPlan != Guid.Empty) {
						// Activity workitems are used in plan cases
						workItem = buildWorkItemInstance(drWorkItem, GetActivityLikeCtask(Guid.Parse(drWorkItem["guidActivity"].ToString()), 0),
							p, null);
					}
					else if (p.IdAdhocProcess != null) {
						Guid adhocTask = Guid.Parse(drWorkItem["guidAdhocTask"].ToString());
						workItem = buildWorkItemInstance(drWorkItem, p.ProcessDefinition.GetAdhocTask(adhocTask), p, null);
					}
					else {
						// Create the workitem
						workItem = buildWorkItemInstance(drWorkItem, p.ProcessDefinition.getTask(Convert.ToInt32(drWorkItem["idTask"])), p, null);
					}
				}
      }
      if (drWorkItem != null)
      {
        int idCase = Convert.ToInt32(drWorkItem["idCase"]);
        // A workitem of the case itself or of its direct parent case is accepted. Anything else
        // throws, so one case cannot act on another's workitem.
        if (p.Id != idCase && p.ParentProcessId != idCase)
        {
          throw new ProcessException(
              CErrors.PROC_EXCEPTION,
              string.Format(
                  CResources.GetResourceString(
                      "CWorkItemMgr_InvalidWorkItem", "The given WorkItem does not belong to the given case. (idCase:{0}), idWorkItem (id:{1})"),
                  p.Id,
                  idWorkitem));
        }
      }
      if (workItem != null)
			{
				CCacheManager.OperationCache.Add("WKI", idWorkitem.ToString(), workItem);
			}
			return workItem;
		}

		public static void updateNewScopeFromWorkitems(long idWorkitem, long idNewScope)
		{
			_workItemManagerDA.updateNewScopeFromWorkitems(idWorkitem, idNewScope);
			_workItemCache.UpdateScope(idWorkitem, idNewScope);
		}
			
		/// <summary>
		/// Gets all the workitems of the given process.
		/// </summary>
		/// <param name="process">The given proceses</param>
		/// <param name="bSkipSubprocessGlobalForm">Indicates when globalform is not called</param>
		internal static List<CWorkItem> getProcWorkItems(CProcess process, bool bSkipSubprocessGlobalForm = false, bool directCall = false) {
			List<CWorkItem> workItems = new List<CWorkItem>();
			if (process != null)
			{
				// The loader runs only when the list is not cached. With bSkipSubprocessGlobalForm
				// and a radication number, it loads every case that shares that number.
				var workitems = _workItemCache.AddOrGetWorkItemList(process.Id, directCall, (idCase) =>
					bSkipSubprocessGlobalForm && process.RadicationNumber != string.Empty 
						? _workItemManagerDA.getCurrentWorkItemsWithRadNumber(process.RadicationNumber) 
						: _workItemManagerDA.getCurrentWorkItems(process.Id, !directCall)
				);

				foreach (DataRow drWorkItem in workitems.ReturnObject) {
					CWorkItem workItem = null;
					if (bSkipSubprocessGlobalForm) {
						// Rows may come from different cases that share the radication number. The
						// process is reloaded per row so each workitem is bound to its own case.
						process = CProcessManager.getProcessInstance(process.WorkingCredential, Convert.ToInt32(drWorkItem["idCase"]));
						CTask t = null;
						if (process.IdPlan != Guid.Empty) {
							// Activity workitems are used in plan cases
							t = GetActivityLikeCtask(Guid.Parse(drWorkItem["guidActivity"].ToString()), 0);
						}
						else if (process.IdAdhocProcess != null) {
							Guid adhocTask = Guid.Parse(drWorkItem["guidAdhocTask"].ToString());
							t = process.ProcessDefinition.GetAdhocTask(adhocTask);
						}
						else {
							t = process.ProcessDefinition.getTask(Convert.ToInt32(drWorkItem["idTask"]));
						}
						workItem = buildWorkItemInstance(drWorkItem, t, process, null);
					}
					else {
						if (process.IdPlan != Guid.Empty) {
							// Activity workitems are used in plan cases
							workItem = buildWorkItemInstance(drWorkItem, GetActivityLikeCtask(Guid.Parse(drWorkItem["guidActivity"].ToString()), 0), process, null);
						}
						else if (process.IdAdhocProcess != null) {
							Guid adhocTask = Guid.Parse(drWorkItem["guidAdhocTask"].ToString());
							workItem = buildWorkItemInstance(drWorkItem, process.ProcessDefinition.GetAdhocTask(adhocTask), process, null);
						}
						else {
							// Create the workitem
							workItem = buildWorkItemInstance(drWorkItem, process.ProcessDefinition.getTask(Convert.ToInt32(drWorkItem["idTask"])), process, null);
						}
					}
					workItems.Add(workItem);
				}
			}

			return (workItems);
		}

		/// <summary>
		/// Loads all the assignments for the current work items of the process.
		/// </summary>
		/// <param name="radNumber">The case number.</param>
		private static Dictionary<long, ArrayList> loadCurrentAssigneesForRadNumber(string radNumber) {
			Dictionary<long, ArrayList> assignedUsers = new Dictionary<long, ArrayList>();
			Dictionary<long, ArrayList> assignees = new Dictionary<long, ArrayList>();

			CWorkItemDA workItemDA = new CWorkItemDA();

			DataTable assignedUsersDT = workItemDA.loadAssigneesWithRadNumber(radNumber);

			foreach (DataRow row in assignedUsersDT.Rows) {
				long idwi = Convert.ToInt64(row["IdWorkitem"]);
				ArrayList users = new ArrayList();
				// Every workitem gets an entry, even if no user is resolved later. Callers then
				// see null rather than a missing key.
				if (!assignedUsers.ContainsKey(idwi)) {
					assignedUsers.Add(idwi, null);
				}
				if (!assignees.ContainsKey(idwi)) {
					assignees.Add(idwi, new ArrayList());
				}
				assignees[idwi].Add(Convert.ToInt32(row["idUser"]));
			}

			foreach (long idwi in assignees.Keys) {
				CCurrentAssignee ca = new CCurrentAssignee(idwi, assignees[idwi]);

				ArrayList users = new ArrayList();
				if (ca != null) {
					users = ca.CurrentAssignees;
				}

				// Getting the real users for this array
				if (users.Count > 0) {
					var um = new CUserManager();
					// Raw user ids are swapped for user objects only when CCurrentAssignee returns
					// any.
					assignedUsers[idwi] = um.getUsers(users);
					um.Dispose();
				}
			}

			return assignedUsers;
		}

		/// <summary>
		/// Loads all the assignments for the current work items of the process.
		/// </summary>
		/// <param name="idCase">The case id.</param>
		private static Dictionary<long, ArrayList> loadCurrentAssigneesForProcId(int idCase) {
			Dictionary<long, ArrayList> assignedUsers = new Dictionary<long, ArrayList>();
			Dictionary<long, ArrayList> assignees = new Dictionary<long, ArrayList>();

			CWorkItemDA workItemDA = new CWorkItemDA();

			DataTable assignedUsersDT = workItemDA.loadAssigneesWithProcId(idCase);

			foreach (DataRow row in assignedUsersDT.Rows) {
				long idwi = Convert.ToInt64(row["IdWorkitem"]);
				ArrayList users = new ArrayList();
				if (!assignedUsers.ContainsKey(idwi)) {
					assignedUsers.Add(idwi, null);
				}
				if (!assignees.ContainsKey(idwi)) {
					assignees.Add(idwi, new ArrayList());
				}
				assignees[idwi].Add(Convert.ToInt32(row["idUser"]));
			}

			foreach (long idwi in assignees.Keys) {
				CCurrentAssignee ca = new CCurrentAssignee(idwi, assignees[idwi]);

				ArrayList users = new ArrayList();
				if (ca != null) {
					users = ca.CurrentAssignees;
				}

				// Getting the real users for this array
				if (users.Count > 0) {
					var um = new CUserManager();
					assignedUsers[idwi] = um.getUsers(users);
					um.Dispose();
				}
			}

			return assignedUsers;
		}

		/// <summary>
		/// Gets all the workitems of the given process without loading into memory the process definition nor Tasks instance
		/// </summary>
		/// <param name="process">The given proceses</param>
		internal static List<CWorkItemFlat> getProcWorkItemsWithoutLoadingInstance(CProcess process, bool bSkipSubprocessGlobalForm) {
			var workItems = new List<CWorkItemFlat>();
			DataTable dtWorkItems = null;
			Dictionary<long, ArrayList> assignedUsers = null;
			if (process != null)
			{
				// WIMAHP is a separate per-thread cache from WIM, so the flat and the full loaders
				// do not overwrite each other.
				var workitems = CCacheManager.OperationCache.GetData(
					"WIMAHP",
					Thread.CurrentThread.ManagedThreadId.ToString());
				CWorkItemCache workItemCache = workitems == null ? null : (CWorkItemCache)workitems;
				IEnumerator detail;
				if (workItemCache == null || (workItemCache != null && !workItemCache.contains(process.Id)))
				{
					if (bSkipSubprocessGlobalForm && process.RadicationNumber != string.Empty)
					{
						dtWorkItems = _workItemManagerDA.getCurrentWorkItemsWithRadNumberAndPlans(process.RadicationNumber);
						assignedUsers = loadCurrentAssigneesForRadNumber(process.RadicationNumber);
					}
					else
					{
						dtWorkItems = _workItemManagerDA.getCurrentWorkItemsWithPlans(process.Id);
						assignedUsers = loadCurrentAssigneesForProcId(process.Id);
					}

					// Cache for multi instance activities to avoid querying every time
					if (workItemCache == null)
					{
						workItemCache = new CWorkItemCache(Thread.CurrentThread.ManagedThreadId, process.Id);
					}
					workItemCache.add(dtWorkItems);
					// Add/update it on the cache
					CCacheManager.OperationCache.Add(
						"WIMAHP",
						Thread.CurrentThread.ManagedThreadId.ToString(), workItemCache);
					detail = dtWorkItems.Rows.GetEnumerator();
				}
				else
				{
					detail = workItemCache.getWorkItemsEnum(process.Id);
					// On a cache hit, assignees are always reloaded by case id. They are never
					// cached with the rows.
					assignedUsers = loadCurrentAssigneesForProcId(process.Id);
				}

				// Ready to load all the work items of this case with arrays of assignees to which they are asigned to :-)  
				while (detail.MoveNext())
				{
					var row = (DataRow)detail.Current;
					// A workitem with no assignee row gets an empty list, so the indexer below
					// never throws for an unassigned workitem.
					if (!assignedUsers.ContainsKey(Convert.ToInt64(row["IdWorkitem"])))
					{
						assignedUsers.Add(Convert.ToInt64(row["IdWorkitem"]), new ArrayList());
					}
					CWorkItemFlat workItem = null;
					if (bSkipSubprocessGlobalForm)
					{
						//  Create the workitem
						CTask t = null;

						// Rows from other cases may lack the plan column. The column is checked
						// before it is read.
						if (row.Table.Columns.Contains("guidPlan") && row["guidPlan"] != DBNull.Value && GetPlanGuid(row) != Guid.Empty)
						{
							// Activity workitems are used in plan cases
							t = GetActivityLikeCtask(Guid.Parse(row["guidActivity"].ToString()), 0);
						}
						else if (row.Table.Columns.Contains("guidAdHocProcess") && row["guidAdHocProcess"] != DBNull.Value)
						{
							Guid adhocTask = Guid.Parse(((DataRow)detail.Current)["guidAdhocTask"].ToString());
							t = CProcessDefinitionManager.GetAdhocProcessDefinition(Guid.Parse(row["guidAdHocProcess"].ToString())).GetAdhocTask(adhocTask);
						}
						else
						{
							t = CProcessDefinitionManager.GetExactProcessDefinition(Convert.ToInt32(row["IdWorkflow"])).getTask(Convert.ToInt32(row["idTask"]));
						}
						// The task comes from each row's own workflow, ad hoc process or plan.
						// This works for rows from several cases without loading their process
						// instances.
						workItem = buildWorkItemInstanceWithNullDefinition(row, t, assignedUsers[Convert.ToInt64(row["IdWorkitem"])]);

					}
					else if (row["guidPlan"] != DBNull.Value && GetPlanGuid(row) != Guid.Empty) {
						// Activity workitems are used in plan cases
						workItem = buildWorkItemInstanceWithNullDefinition(row, GetActivityLikeCtask(Guid.Parse(row["guidActivity"].ToString()), 0),
							assignedUsers[Convert.ToInt64(row["IdWorkitem"])]);
					}
					else if (process.IdAdhocProcess != null) {
						// Create the adhoc workitem
						Guid adhocTask = Guid.Parse(((DataRow)detail.Current)["guidAdhocTask"].ToString());
						CTask t = CProcessDefinitionManager.GetAdhocProcessDefinition(Guid.Parse(row["guidAdHocProcess"].ToString())).GetAdhocTask(adhocTask);
						workItem = buildWorkItemInstanceWithNullDefinition(row, t, assignedUsers[Convert.ToInt64(row["IdWorkitem"])]);
					}
					else{
						// Create the workitem
						workItem = buildWorkItemInstanceWithNullDefinition((DataRow)detail.Current, CProcessDefinitionManager.GetExactProcessDefinition(Convert.ToInt32(row["IdWorkflow"])).getTask(Convert.ToInt32(row["idTask"])), assignedUsers[Convert.ToInt64(row["IdWorkitem"])]);
                    }
					workItems.Add(workItem);
				}

				if (dtWorkItems != null)
					dtWorkItems.Dispose();
			}

			return (workItems);
		}

		/// <summary>
		/// Gets the plan guid from a row
		/// </summary>
		private static Guid GetPlanGuid(DataRow currentRow) {
			object guid = currentRow["guidPlan"];
			// guidPlan may come back as a string or as a Guid, depending on how the row was
			// filled. Both forms are accepted.
			if (guid is string) {
				return Guid.Parse((string)guid);
			}
			return (Guid)guid;
		}

		/// <summary>
		/// Gets all the workitems for all the processes.
		/// </summary>
		/// <param name="credential">The user credential.</param>
		internal static ArrayList getAllWorkItems(CCredential credential) {
			ArrayList workItems = new ArrayList();
			DataTable dtWorkItems = _workItemManagerDA.getAllWorkItems(credential);
			CProcessDefinition pd = null;
			CProcess p = null;
			CTask t = null;

			foreach (DataRow drWorkItem in dtWorkItems.Rows) {
				// The definition and the process are reloaded only when the row's workflow or case
				// changes. Rows grouped by case and workflow load each one once.
				if (pd == null) {
					pd = CProcessDefinitionManager.GetExactProcessDefinition(credential, Convert.ToInt32(drWorkItem["idWorkflow"]));
				}
				else if (pd.Id != Convert.ToInt32(drWorkItem["idWorkflow"])) {
					pd = CProcessDefinitionManager.GetExactProcessDefinition(credential, Convert.ToInt32(drWorkItem["idWorkflow"]));
				}

				if (p == null) {
					p = CProcessManager.getProcessInstance(credential, Convert.ToInt32(drWorkItem["idCase"]));
				}
				else if (p.Id != Convert.ToInt32(drWorkItem["idCase"])) {
					p = CProcessManager.getProcessInstance(credential, Convert.ToInt32(drWorkItem["idCase"]));
				}
				t = pd.getTask(Convert.ToInt32(drWorkItem["idTask"]));

				// Create the workitem
				CWorkItem workItem = buildWorkItemInstance(drWorkItem, t, p, null);
				workItems.Add(workItem);
			}

			if (dtWorkItems != null)
				dtWorkItems.Dispose();

			return (workItems);
		}




		/// <summary>
		/// Gets all the workitems for an application.
		/// </summary>
		/// <param name="credential">The user credential.</param>
		internal static ArrayList getAppWorkItems(CCredential credential, int iAppId) {
			ArrayList workItems = new ArrayList();
			DataTable dtWorkItems = _workItemManagerDA.getAppWorkItems(credential, iAppId);
			CProcessDefinition pd = null;
			CProcess p = null;
			CTask t = null;

			foreach (DataRow drWorkItem in dtWorkItems.Rows) {
				if (pd == null) {
					pd = CProcessDefinitionManager.GetExactProcessDefinition(credential, Convert.ToInt32(drWorkItem["idWorkflow"]));
				}
				else if (pd.Id != Convert.ToInt32(drWorkItem["idWorkflow"])) {
					pd = CProcessDefinitionManager.GetExactProcessDefinition(credential, Convert.ToInt32(drWorkItem["idWorkflow"]));
				}

				if (p == null) {
					p = CProcessManager.getProcessInstance(credential, Convert.ToInt32(drWorkItem["idCase"]));
				}
				else if (p.Id != Convert.ToInt32(drWorkItem["idCase"])) {
					p = CProcessManager.getProcessInstance(credential, Convert.ToInt32(drWorkItem["idCase"]));
				}
				t = pd.getTask(Convert.ToInt32(drWorkItem["idTask"]));

				// Create the workitem
				CWorkItem workItem = buildWorkItemInstance(drWorkItem, t, p, null);
				workItems.Add(workItem);
			}

			if (dtWorkItems != null)
				dtWorkItems.Dispose();

			return (workItems);
		}

		/// <summary>
		/// Gets all the workitems for adhoc processes who doesn't use a specific workflow
		/// </summary>
		internal static ArrayList getWFWorkItems(CCredential credential, int iProcDefId) {
			ArrayList workItems = new ArrayList();
			DataTable dtWorkItems = _workItemManagerDA.getWFWorkItems(credential, iProcDefId);
			CProcessDefinition pd = null;
			CProcess p = null;
			CTask t = null;

			foreach (DataRow drWorkItem in dtWorkItems.Rows) {
				if (pd == null) {
					// The definition is loaded once, from the first row. All rows are assumed to
					// share iProcDefId's workflow.
					pd = CProcessDefinitionManager.GetExactProcessDefinition(credential, Convert.ToInt32(drWorkItem["idWorkflow"]));
				}

				if (p == null) {
					p = CProcessManager.getProcessInstance(credential, Convert.ToInt32(drWorkItem["idCase"]));
				}
				else if (p.Id != Convert.ToInt32(drWorkItem["idCase"])) {
					p = CProcessManager.getProcessInstance(credential, Convert.ToInt32(drWorkItem["idCase"]));
				}
				t = pd.getTask(Convert.ToInt32(drWorkItem["idTask"]));

				// Create the workitem
				CWorkItem workItem = buildWorkItemInstance(drWorkItem, t, p, null);
				workItems.Add(workItem);
			}

			if (dtWorkItems != null)
				dtWorkItems.Dispose();

			return (workItems);
		}

		/// <summary>
		/// Gets all the workitems for a specified process.
		/// </summary>
		/// <param name="credential">The user credential.</param>
		/// <param name="process">The given process.</param>
		internal static ArrayList getProcWorkItems(CCredential credential, CProcess process) {

			ArrayList workItems = new ArrayList();
			IEnumerable<DataRow> dtWorkItems= null;
			CProcessDefinition pd = null;
			CProcess p = null;
			CTask t = null;
			var dataRowWorkItems = _workItemCache.AddOrGetWorkItemList(process.Id, false,
			(idCase) => _workItemManagerDA.getProcWorkItems(credential, process));
			// On a cache miss, the freshly loaded rows are used as they are.
			if (!dataRowWorkItems.FoundOnCache)
			{
				dtWorkItems = dataRowWorkItems.ReturnObject;
			}
			else
			{
				IEnumerable<DataRow> drResults = dataRowWorkItems.ReturnObject;
				string IDs = string.Empty;
				foreach (DataRow item in drResults)
				{
					// On a cache hit, only workitems whose cached CAS assignees contain the
					// credential are kept.
					var result = (CCurrentAssignee)CCacheManager.OperationCache.GetData("CAS", item["idWorkItem"].ToString());
					if (result != null && result.CurrentAssignees.Contains(credential))
						IDs += item["idWorkItem"].ToString() + ",";
				}

				// When no cached workitem matches, the list is read again from the database.
				// Otherwise the comma-separated ids are filtered, with the trailing comma dropped:
				// "12,15," becomes "12,15".
				if (IDs == string.Empty)
					dtWorkItems = _workItemManagerDA.getProcWorkItems(credential, process).Rows.Cast<DataRow>();
				else
					dtWorkItems = _workItemCache.FilterWorkItems(IDs.Remove(IDs.Length - 1, 1));
			}
			foreach (DataRow drWorkItem in dtWorkItems) {
				if (p == null) {
					p =
						CProcessManager.getProcessInstance(credential, Convert.ToInt32(drWorkItem["idCase"]));
				}
				// The definition is taken from the first row's case. All rows are assumed to
				// belong to that process.
				if (pd == null) {
					pd = p.ProcessDefinition;
				}
				t = pd.getTask(Convert.ToInt32(drWorkItem["idTask"]));

				// Create the workitem
				CWorkItem workItem = buildWorkItemInstance(drWorkItem, t, p, null);
				workItems.Add(workItem);
			}

			return (workItems);
		}

		/// <summary>
		/// Gets all the event workitems for the given user.
		/// </summary>
		/// <param name="credential">The user credential.</param>
		internal static DataTable getProcEvents(CCredential credential) {
			return _workItemManagerDA.getEventWorkItems(credential);
		}

		/// <summary>
		/// Gets all the event workitems for the given user authorizations and process id.
		/// </summary>
		/// <param name="credential">The user credential.</param>
		internal static DataTable getProcEvents(CCredential credential, int iProcId) {
			return _workItemCache.AddOrGetWorkItemTable(iProcId, false,
				(idCase) => _workItemManagerDA.getEventWorkItems(credential, idCase, false)).ReturnObject;
		}

		/// <summary>
		/// Gets the workitems data of all the wf needed events.
		/// </summary>
		/// <param name="credential">The user credential.</param>
		internal static DataTable getNamedEvents(CCredential credential, string sEventName) {
			return _workItemManagerDA.getEventWorkItems(credential, sEventName);
		}

		/// <summary>
		/// Gets the workitems data of all the wf needed events based on the idTask.
		/// </summary>
		/// <param name="credential">The user credential.</param>
		internal static DataTable getNamedEvents(CCredential credential, int iTaskId) {
			return _workItemManagerDA.getEventWorkItemsById(credential, iTaskId);
		}
		/// <summary>
		/// Gets the given closed workitem by id.
		/// </summary>
		/// <param name="idWorkitem">The id workitem.</param>
		internal static DataTable getClosedWorkItem(long idWorkitem) {

			return _workItemManagerDA.getClosedWorkItem(idWorkitem);
		}

		/// <summary>
		/// Gets the data row of the given workitem
		/// </summary>
		/// <param name="process"></param>
		/// <param name="idWorkitem"></param>
		/// <returns></returns>
		internal static DataRow getWorkItemDataRow(CProcess process, long idWorkitem) {
			DataRow drWorkItem = null;

			DataTable dtWorkitem = _workItemManagerDA.getWorkItemById(idWorkitem);
			if (dtWorkitem.Rows.Count > 0) {
				drWorkItem = dtWorkitem.Rows[0];
			}
			return drWorkItem;
		}

		/// <summary>
		/// Get the WorkItems given the filters.
		/// </summary>
		/// <param name="filters">Filters to be used during the search.</param>
		/// <returns></returns>
		internal static CWorkItemCollection getWorkItems(CWorkItemFilters filters) {
			int iSubprocessLevel = 0;
			CWorkItemCollection workitems = new CWorkItemCollection();
			DataTable dtWorkitems = _workItemManagerDA.getWorkItems(filters);
			foreach (DataRow drWorkitem in dtWorkitems.Rows) {
				CTaskVO task = new CTaskVO { 
					Id = UtilCommons.NullToInt(drWorkitem["idTask"],0),
					Guid = UtilCommons.NullToGuid(drWorkitem["guidTask"]),
					Name = UtilCommons.NullToString(drWorkitem["tskName"],""),
					DisplayName = UtilCommons.NullToString(drWorkitem["tskDisplayName"],""),
					Description = UtilCommons.NullToString(drWorkitem["tskDescription"],""),
					HelpText = UtilCommons.NullToString(drWorkitem["tskHelpText"],""),
					EstimatedDuration = UtilCommons.NullToInt(drWorkitem["tskDuration"],0),
					Cost = UtilCommons.NullToDouble(drWorkitem["tskCost"],0),
					Priority = UtilCommons.NullToInt(drWorkitem["tskPriority"],0) == 0? EPriority.Normal : (EPriority)UtilCommons.NullToEnum(typeof(EPriority), drWorkitem["tskPriority"], null),
					Transactional = UtilCommons.NullToBool(drWorkitem["tskTransactional"],false),
					Compensation = UtilCommons.NullToBool(drWorkitem["tskCompensation"], false),
					TimerEventDuration = UtilCommons.NullToInt(drWorkitem["tskTimerEventDuration"], 0),
					HelpURL = UtilCommons.NullToString(drWorkitem["tskURLHelp"],"")
				};
				EAllocationPrinciple allocationPrinciple;
				EProcessType processType;
				// Rows without ad hoc Guids are regular tasks. Ad hoc rows are shown as
				// multi-instance subprocess tasks assigned to everyone, with the default process
				// type.
				if (drWorkitem["guidAdhocTask"] is System.DBNull && drWorkitem["guidAdHocProcess"] is System.DBNull)
				{
					task.TaskType = (ETaskType)UtilCommons.NullToEnum(typeof(ETaskType), drWorkitem["idTaskType"], null);
					allocationPrinciple = (EAllocationPrinciple)UtilCommons.NullToEnum(typeof(EAllocationPrinciple), drWorkitem["idAllocPrinciple"], null);
					processType = (EProcessType)UtilCommons.NullToEnum(typeof(EProcessType), drWorkitem["idwfAccessType"], null);
				}
				else
				{
					task.TaskType = ETaskType.SubProcessMultiInstance;
					task.IdAdhocTask = UtilCommons.NullToGuid(drWorkitem["guidAdhocTask"]);
					allocationPrinciple = EAllocationPrinciple.Everyone;
					processType = default(EProcessType);
				}
				CWorkflowClassVO wfClass = new CWorkflowClassVO(UtilCommons.NullToInt(drWorkitem["idWfClass"],0),
					UtilCommons.NullToGuid(drWorkitem["guidWfClass"]),
					UtilCommons.NullToString(drWorkitem["wfClsName"],""),
					UtilCommons.NullToString(drWorkitem["wfClsDisplayName"], ""),
					UtilCommons.NullToString(drWorkitem["wfClsDescription"], ""),
					UtilCommons.NullToString(drWorkitem["wfClsHelpText"], ""),
					UtilCommons.NullToInt(drWorkitem["wfClsDisplayOrder"], 0),
					UtilCommons.NullToDateTime(drWorkitem["wfClsCreationDate"]),
					UtilCommons.NullToGuid(drWorkitem["idGlobalForm"]),
					allocationPrinciple,
					processType,
					UtilCommons.NullToBool(drWorkitem["display"], false),
					UtilCommons.NullToBool(drWorkitem["wfClsUseParentRadNumber"], false),
					UtilCommons.NullToBool(drWorkitem["wfSupportsScopes"], false),
					UtilCommons.NullToString(drWorkitem["wfClsHelpURL"], ""),
          (ECaseAccessType)UtilCommons.NullToInt(drWorkitem["wfCaseAccessType"], 1)
          );
				CProcessVO process = new CProcessVO(Convert.ToInt32(Convert.ToInt32(drWorkitem["idCase"])),
						 drWorkitem["radNumber"].ToString(),
						 UtilCommons.NullToDateTime(drWorkitem["casCreationDate"]),
						 UtilCommons.NullToDateTime(drWorkitem["casSolutionDate"]),
						 wfClass,
						 drWorkitem["CaseGUID"].ToString());
				CWorkItemVO workItem = new CWorkItemVO(
						Convert.ToInt64(drWorkitem["idWorkItem"]),
						(EWorkItemState)UtilCommons.NullToEnum(typeof(EWorkItemState), drWorkitem["idWorkItemState"], null),
						UtilCommons.NullToDateTime(drWorkitem["wiEntryDate"]),
						Convert.ToInt32(drWorkitem["wiDuration"]),
						UtilCommons.NullToDateTime(drWorkitem["wiEstimatedSolutionDate"]),
						task,
						process,
						UtilCommons.NullToGuid(drWorkitem["guidWorkitem"]));
				bool addWorkitem = true;

				// Loading the subprocess if necessary.
				iSubprocessLevel = Convert.ToInt32(filters.SubprocessLevel);
				// Subprocesses are loaded recursively, one level less each time. For example,
				// level 2 loads the subprocesses with level 1, and their own subprocesses with
				// level 0, where the recursion stops.
				if (iSubprocessLevel > 0) {
					ArrayList arrSubprocesses = CProcessManager.getSubProcessByParentWorkItem(Convert.ToInt64(drWorkitem["idWorkItem"]));
					bool hasSubprocesses = (arrSubprocesses.Count > 0);
					iSubprocessLevel--;
					foreach (CProcess subprocess in arrSubprocesses) {
						CWorkItemCollection subProcessWIs = getWorkItems(new CWorkItemFilters(
							filters.Domain,
							filters.UserName,
							subprocess.Id.ToString(),
							string.Empty,
							filters.ApplicationName,
							filters.CategoryName,
							filters.ProcessName,
							filters.CreationFrom,
							filters.CreationTo,
							filters.ExpirationFrom,
							filters.ExpirationTo, filters.IsSOA) {
								SubprocessLevel = iSubprocessLevel.ToString()
							});
						if (subProcessWIs.Items.Length > 0) {
							workItem.SubProcesses.add(subProcessWIs);
						}
					}
					// A workitem that has subprocesses is kept only if at least one of them
					// returned matching workitems. A workitem without subprocesses is always kept.
					if (hasSubprocesses) {
						// in case of having subprocesses, this workitem have to have subprocesses.
						addWorkitem = (workItem.SubProcesses.Items.Length > 0);
					}
				}

				if (addWorkitem) {
					workitems.add(workItem);
				}
				}
			return workitems;
		}

		/// <summary>
		/// Get the events given the filters.
		/// </summary>
		/// <param name="filters">Filters to be used during the search.</param>
		/// <returns></returns>
		internal static CWorkItemCollection getEvents(CWorkItemFilters filters) {
			CWorkItemCollection workitems = new CWorkItemCollection();
			DataTable dtWorkitems = _workItemManagerDA.getEvents(filters);
			foreach (DataRow drWorkitem in dtWorkitems.Rows) {
				CTaskVO task = new CTaskVO { 
					Id = Convert.ToInt32(drWorkitem["idTask"]),
					Guid = Guid.Parse(drWorkitem["guidTask"].ToString()),
					Name = UtilCommons.NullToString(drWorkitem["tskName"],""),
					DisplayName = UtilCommons.NullToString(drWorkitem["tskDisplayName"],""),
					Description = UtilCommons.NullToString(drWorkitem["tskDescription"],""),
					HelpText = UtilCommons.NullToString(drWorkitem["tskHelpText"],""),
					EstimatedDuration = UtilCommons.NullToInt(drWorkitem["tskDuration"], 0),
					TaskType = (ETaskType)UtilCommons.NullToEnum(typeof(ETaskType), drWorkitem["idTaskType"],null),
					Cost = UtilCommons.NullToDouble(drWorkitem["tskCost"], 0),
					Priority = UtilCommons.NullToInt(drWorkitem["tskPriority"], 0) == 0 ? EPriority.Normal : (EPriority)UtilCommons.NullToEnum(typeof(EPriority), drWorkitem["tskPriority"], null),
					Transactional = UtilCommons.NullToBool(drWorkitem["tskTransactional"], false),
					Compensation = UtilCommons.NullToBool(drWorkitem["tskCompensation"], false),
					TimerEventDuration = UtilCommons.NullToInt(drWorkitem["tskTimerEventDuration"], 0),
					HelpURL = UtilCommons.NullToString(drWorkitem["tskURLHelp"], "")
				};
				CWorkItemVO workItem = new CWorkItemVO(
						Convert.ToInt64(drWorkitem["idWorkItem"]),
						(EWorkItemState)UtilCommons.NullToEnum(typeof(EWorkItemState), drWorkitem["idWorkItemState"],null),
						UtilCommons.NullToDateTime(drWorkitem["wiEntryDate"]),
						Convert.ToInt32(drWorkitem["wiDuration"]),
						UtilCommons.NullToDateTime(drWorkitem["wiEstimatedSolutionDate"]),
						task,
						UtilCommons.NullToGuid(drWorkitem["guidWorkitem"]));
				workitems.add(workItem);
			}
			return workitems;
		}

		/// <summary>
		/// Gets closed workitems for a given case id.
		/// </summary>
		/// <param name="iProcessId">Id of the case to be queried.</param>
		/// <returns>Returns a closed WorkitemCollection</returns>
		internal static CWorkItemCollection getClosedWorkItems(Int32 iProcessId) {
			return getClosedWorkItems(new CWorkItemFilters { IdCase = iProcessId.ToString() });
		}

		/// <summary>
		/// Gets closed workitems based on the case id and subprocess level.
		/// </summary>
		/// <param name="filters">Filters with the ID case to be queried.</param>
		/// <returns>Returns a closed WorkitemCollection</returns>
		internal static CWorkItemCollection getClosedWorkItems(CWorkItemFilters filters) {
			int iSubprocessLevel = 0;
			CWorkItemCollection workitems = new CWorkItemCollection();
			var dtWorkItems = _workItemManagerDA.getClosedWorkItems(Convert.ToInt32(filters.IdCase));
			foreach (DataRow drWorkitem in dtWorkItems.Rows) {
				CTaskVO task = new CTaskVO {
					Id = Convert.ToInt32(drWorkitem["idTask"]),
					Guid = Guid.Parse(drWorkitem["guidTask"].ToString()),
					Name = UtilCommons.NullToString(drWorkitem["tskName"],""),
					DisplayName = UtilCommons.NullToString(drWorkitem["tskDisplayName"],""),
					Description = UtilCommons.NullToString(drWorkitem["tskDescription"],""),
					HelpText = UtilCommons.NullToString(drWorkitem["tskHelpText"],""),
					EstimatedDuration = UtilCommons.NullToInt(drWorkitem["tskDuration"], 0),
					TaskType = (ETaskType)UtilCommons.NullToEnum(typeof(ETaskType), drWorkitem["idTaskType"], null),
					Cost = UtilCommons.NullToDouble(drWorkitem["tskCost"], 0),
					Priority = UtilCommons.NullToInt(drWorkitem["tskPriority"], 0) == 0 ? EPriority.Normal : (EPriority)UtilCommons.NullToEnum(typeof(EPriority), drWorkitem["tskPriority"], null),
					Transactional = UtilCommons.NullToBool(drWorkitem["tskTransactional"], false),
					Compensation = UtilCommons.NullToBool(drWorkitem["tskCompensation"], false),
					TimerEventDuration = UtilCommons.NullToInt(drWorkitem["tskTimerEventDuration"], 0),
					HelpURL = UtilCommons.NullToString(drWorkitem["tskURLHelp"], "")
				};
				CWorkflowClassVO wfClass = new CWorkflowClassVO(Convert.ToInt32(drWorkitem["idWfClass"]),
					UtilCommons.NullToGuid(drWorkitem["guidWfClass"]),
					UtilCommons.NullToString(drWorkitem["wfClsName"],""),
					UtilCommons.NullToString(drWorkitem["wfClsDisplayName"], ""),
					UtilCommons.NullToString(drWorkitem["wfClsDescription"], ""),
					UtilCommons.NullToString(drWorkitem["wfClsHelpText"], ""),
					UtilCommons.NullToInt(drWorkitem["wfClsDisplayOrder"], 0),
					UtilCommons.NullToDateTime(drWorkitem["wfClsCreationDate"]),
					UtilCommons.NullToGuid(drWorkitem["idGlobalForm"]),
					(EAllocationPrinciple)UtilCommons.NullToEnum(typeof(EAllocationPrinciple), drWorkitem["idAllocPrinciple"], null),
					(EProcessType)UtilCommons.NullToEnum(typeof(EProcessType), drWorkitem["idwfAccessType"], null),
					UtilCommons.NullToBool(drWorkitem["display"], false),
					UtilCommons.NullToBool(drWorkitem["wfClsUseParentRadNumber"], false),
					UtilCommons.NullToBool(drWorkitem["wfSupportsScopes"], false),
					UtilCommons.NullToString(drWorkitem["wfClsHelpURL"], ""),
          (ECaseAccessType)UtilCommons.NullToInt(drWorkitem["wfCaseAccessType"], 1)
						 );
				CProcessVO process = new CProcessVO(Convert.ToInt32(Convert.ToInt32(drWorkitem["idCase"])),
						 drWorkitem["radNumber"].ToString(),
						 UtilCommons.NullToDateTime(drWorkitem["casCreationDate"]),
						 UtilCommons.NullToDateTime(drWorkitem["casSolutionDate"]),
						 wfClass,
						 drWorkitem["CaseGUID"].ToString());
				CWorkItemVO workItem = new CWorkItemVO(
						Convert.ToInt64(drWorkitem["idWorkItem"]),
						(EWorkItemState)UtilCommons.NullToEnum(typeof(EWorkItemState), drWorkitem["idWorkItemState"], null),
						UtilCommons.NullToDateTime(drWorkitem["wiEntryDate"]),
						Convert.ToInt32(drWorkitem["wiDuration"]),
						UtilCommons.NullToDateTime(drWorkitem["wiEstimatedSolutionDate"]),
						UtilCommons.NullToDateTime(drWorkitem["wiSolutionDate"]),
						task,
						process,
						UtilCommons.NullToGuid(drWorkitem["guidWorkitem"]));

				// Add the subprocess if necessary.
				iSubprocessLevel = Convert.ToInt32(filters.SubprocessLevel);
				// Closed subprocess collections are added even when empty, unlike in getWorkItems.
				if (iSubprocessLevel > 0) {
					ArrayList arrSubprocesses = CProcessManager.getSubProcessByParentWorkItem(Convert.ToInt64(drWorkitem["idWorkItem"]));
					iSubprocessLevel--;
					foreach (CProcess subprocess in arrSubprocesses) {
						CWorkItemFilters subProcFilters = new CWorkItemFilters();
						subProcFilters.IdCase = subprocess.Id.ToString();
						subProcFilters.SubprocessLevel = iSubprocessLevel.ToString();
						workItem.SubProcesses.add(getClosedWorkItems(subProcFilters));
					}
				}
				workitems.add(workItem);
			}
			return workitems;
		}

		/// <summary>
		/// The CWorkItem instance representing the workItem.
		/// </summary>
		internal static CWorkItem getParentWorkItem(CProcess p, long idParentWorkItem)
		{
			CWorkItem workItem = null;
			CProcess parentProcess = p.getParentProcess();

			if (parentProcess == null) {
				// A case without a parent searches within itself.
				parentProcess = p;
			}

			// The parent case is tried first, without caching the row. A row from the wrong case
			// throws ProcessException, and that is what triggers the fallback below.
			try {
				// It avoid to send "getWorkItem" to a process that is not exactly the parent
				workItem = getWorkItemById(parentProcess, idParentWorkItem, false);
			}
			catch (ProcessException exp) {
				// For parent prozesses the ProcessException.PROC_INVALIDWORKITEM will be thrown
				workItem = getWorkItemById(p, idParentWorkItem);

				// In a normal subprocess, a found workitem that is not a module task returns null
				// instead of crossing cases.
				if (p.SubProcessType == ESubProcessType.Integrated && !(workItem.Task is CModuleTask)) {
					// Normal Subprocess wil not search in other process
					return null;
				}
				else {
					// Otherwise, only module tasks and embedded subprocess tasks may be looked up
					// outside their case. Anything else rethrows the original error.
					if (!(workItem.Task.GetType() == typeof(CModuleTask) || workItem.Task.GetType() == typeof(CSubProcessXAEmb))) {
						// only a subprocess task may be searched outside its case
						throw exp;
					}
				}
			}
			return workItem;
		}

    /// <summary>
    /// The CWorkItem instance representing the workItem.
    /// </summary>
    internal static CWorkItem GetWorkItemById(long idParentWorkItem) {
      CWorkItem workItem = new CWorkItem();
      DataTable dtWorkItem = _workItemManagerDA.GetWorkitemById(idParentWorkItem);
      // An empty table yields an empty CWorkItem, not null.
      workItem = GetObjectWorkItem(dtWorkItem);
      return workItem;
    }

    /// <summary>
    /// Get Work Item
    /// </summary>
    /// <param name="dataTableWorkitem"></param>
    /// <returns></returns>
    private static CWorkItem GetObjectWorkItem(DataTable dataTableWorkitem) {
      CWorkItem workItem = new CWorkItem();
      if (dataTableWorkitem != null && dataTableWorkitem.Rows.Count > 0) {
        DataRow dataRowWorkItem = dataTableWorkitem.Rows[0];
        workItem = new CWorkItem(
          Prirenor.UtilCommon.UtilCommons.NullToLong(dataRowWorkItem["idWorkItem"], 0),
          Prirenor.UtilCommon.UtilCommons.NullToGuid(dataRowWorkItem["guidWorkitem"]),
          Prirenor.UtilCommon.UtilCommons.NullToDateTime(dataRowWorkItem["wiEntryDate"]),
          Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["wiDuration"], 0),
          Prirenor.UtilCommon.UtilCommons.NullToDateTime(dataRowWorkItem["wiEstimatedSolutionDate"]),
          (EWorkItemState)Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["idWorkItemState"], 0),
          Prirenor.UtilCommon.UtilCommons.NullToLong(dataRowWorkItem["idParentWorkItem"], 0),
          GetTaskWorkItem(dataRowWorkItem),
          null,
          Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["wiSubProcMICurrCount"], 0),
          Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["wiSubProcMICountToWaitFor"], 0),
          Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["wiMultiInstanceEnded"], 0),
          Prirenor.UtilCommon.UtilCommons.NullToLong(dataRowWorkItem["idDeferredByWorkItem"], 0),
          null,
          Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["wiExtDuration"], 0),
          Prirenor.UtilCommon.UtilCommons.NullToDateTime(dataRowWorkItem["wiExtEstimatedSolutionDate"]),
          false,
          Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["isShared"],false),
          -1,
          -1);
      }

      return workItem;
    }

    /// <summary>
    /// Get task work item
    /// </summary>
    /// <param name="dataRowWorkItem"></param>
    /// <returns></returns>
    private static CTask GetTaskWorkItem(DataRow dataRowWorkItem) {
      CTask ctask;
      int taskId = Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["idTask"], 0);

      // Tasks are cached globally under TSK, keyed by task id. The first row seen for an id fixes
      // the task for every later caller.
      ctask = (CTask)CCacheManager.GlobalCache.GetData("TSK", taskId.ToString());
      if (ctask == null) {
        // When the task is not cached, a CEventTask is filled from the row's columns.
        ctask = new CEventTask();
        ctask.AllowsReassign = Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["allowReassign"], false);
        ctask.TaskType = (ETaskType)Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["idTaskType"], 0);
        ctask.AllowReleaseActivity = Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["tskAllowReleaseActivity"], false);
        ctask.Compensation = Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["tskCompensation"], false);
        ctask.Cost = Prirenor.UtilCommon.UtilCommons.NullToDouble(dataRowWorkItem["tskCost"], 0);
        ctask.Deleted = Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["deleted"], false);
        ctask.Description = Prirenor.UtilCommon.UtilCommons.NullToString(dataRowWorkItem["tskDescription"], "");
        ctask.DisplayName = Prirenor.UtilCommon.UtilCommons.NullToString(dataRowWorkItem["tskDisplayName"], "");
        ctask.EstimatedDuration = Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["tskDuration"], 0);
        ctask.ExtendedEstimatedDuration = Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["tskExtDuration"], 0);
        ctask.Form = Prirenor.UtilCommon.UtilCommons.NullToGuid(dataRowWorkItem["idForm"]);
        ctask.Guid = Prirenor.UtilCommon.UtilCommons.NullToGuid(dataRowWorkItem["guidTask"]);
        ctask.HelpText = Prirenor.UtilCommon.UtilCommons.NullToString(dataRowWorkItem["tskHelpText"], "");
        ctask.HelpURL = Prirenor.UtilCommon.UtilCommons.NullToString(dataRowWorkItem["tskURLHelp"], "");
        ctask.Id = Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["idTask"], 0);
        ctask.IdAdhocTask = Prirenor.UtilCommon.UtilCommons.NullToNullableGuid(dataRowWorkItem["guidAdhocTask"]);
        ctask.IsAsynchTask = Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["tskIsAsynchTask"], false);
        ctask.MessageAfterProcess = Prirenor.UtilCommon.UtilCommons.NullToString(dataRowWorkItem["tskMessageAfterProcess"], "");
        ctask.MobileAccess = Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["tskMobileAccess"], false);
        ctask.Name = Prirenor.UtilCommon.UtilCommons.NullToString(dataRowWorkItem["tskName"], "");
        ctask.NumberOfRetries = Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["tskNumberOfRetries"], 0);
        ctask.Priority = (EPriority)Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["tskPriority"], 0);
        ctask.RetryInterval = Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["tskRetryInterval"], 0);
        ctask.SendAlarms = Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["sendAlarms"], false);
        ctask.SendNotification = Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["sendNotification"], false);
        ctask.ShowFeedback = Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["tskShowFeedBack"], false);
        ctask.TaskType = (ETaskType)Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["idTaskType"], 0);
        ctask.TimerEventDuration = Prirenor.UtilCommon.UtilCommons.NullToInt(dataRowWorkItem["tskTimerEventDuration"], 0);
        ctask.Transactional = Prirenor.UtilCommon.UtilCommons.NullToBool(dataRowWorkItem["tskTransactional"], false);
        ctask = AddPropertiesValuesFromTask(ctask);
        // Task id 0 is never cached, so rows without a task are rebuilt each time.
        if (taskId != 0) {
          CCacheManager.GlobalCache.Add("TSK", taskId.ToString(), ctask);
        }
      }
      return ctask;
    }

    /// <summary>
    /// Add task properties values
    /// </summary>
    /// <param name="task"></param>
    /// <returns></returns>
    private static CTask AddPropertiesValuesFromTask(CTask task) {

      if (task.Guid != Guid.Empty) {
        // allowCancelCase is read from the task metadata by Guid. A task with an empty Guid keeps
        // its default value.
        task.AllowCancelCase = WFE.CTaskMetadataHelper.GetBooleanPropertyValueFromTask(task.Guid, "allowCancelCase");
      }

      return task;
    }

    /// <summary>
    /// The CTask instance representing the activity.
    /// </summary>
    internal static CTask GetActivityLikeCtask(Guid idActivity, int idParentTask) {
      // Activities share the TSK cache with tasks, keyed by Guid string instead of numeric id.
      CTask ctask = (CTask)CCacheManager.GlobalCache.GetData("TSK", idActivity.ToString());
      if (ctask == null) {
        Activity activity = GetActivityByGuid(idActivity);
        if (activity != null) {
          PlanManagerDA planManager = new PlanManagerDA();
          // The form comes from the top-level plan, not from the activity's own plan.
          Guid idPlanActual = GetIdPlanParent(activity.IdPlan);
          Guid idFormParentWorkItem = planManager.GetIdFormParentWorkItem(idPlanActual);
          ctask = BuildInstancePlanActivity(activity, idParentTask, idFormParentWorkItem);
          CCacheManager.GlobalCache.Add("TSK", idActivity.ToString(), ctask);
        } else {
          // An unknown activity Guid throws rather than returning null.
          throw new WorkflowException(
            CErrors.INVALID_TASKDEFINITION,
            string.Format(
            CResources.GetResourceString("CProcessDefinition_NotExists", "Task (id:{0}) does not exist"),
            idActivity.ToString()));
        }
      }
      return ctask;
    }//End method 

    /// <summary>
    /// Get plan activity data
    /// </summary>
    /// <param name="idActivity"></param>
    /// <returns></returns>
    public static Activity GetActivityByGuid(Guid idActivity) {
      CProcessDefinitionDA processDefinition = new CProcessDefinitionDA();
      return processDefinition.GetPlanActivity(idActivity);
    }

    /// <summary>
    /// Build task plan
    /// </summary>
    /// <param name="activity"></param>
    /// <param name="idParentTask"></param>
    /// <param name="idFormParentWorkItem"></param>
    /// <returns></returns>
    private static CTask BuildInstancePlanActivity(Activity activity, int idParentTask, Guid idFormParentWorkItem) {
      return CTaskFactory.CreateActivity(activity, idParentTask, idFormParentWorkItem);

    }

    /// <summary>
    /// Gets the plan board at level 1
    /// </summary>
    /// <param name="idPlan"></param>
    /// <returns></returns>
    private static Guid GetIdPlanParent(Guid idPlan) {
      PlanManagerDA planManager = new PlanManagerDA();
      Guid idJumpPlan = idPlan;
      Guid idPlanMain = idPlan;
      // This walks parent links until one is empty and returns the last non-empty plan. For
      // example, C with parent B, whose parent is A, which has no parent, returns A. A plan with
      // no parent returns itself.
      while (idJumpPlan != Guid.Empty) {
        idJumpPlan = planManager.GetPlanParent(idJumpPlan);
        if (idJumpPlan != Guid.Empty) {
          idPlanMain = idJumpPlan;
        }
      }
      return idPlanMain;
    }

    /// <summary>
    /// Updates the shared state of the given workitem.
    /// </summary>
    /// <param name="idWorkItem"></param>
    /// <param name="isShared"></param>
    /// <returns></returns>
    internal static bool UpdateShareState(long idWorkItem, bool isShared) {
			CWorkItemDA workItemDA = new CWorkItemDA();
      return workItemDA.UpdateShareState(idWorkItem, isShared);
    }

		/// <summary>
		/// Returns a list of pending asynch executions.
		/// </summary>
		/// <returns>Pending executions list.</returns>
		internal static DataTable getPendingAsynchExecutions() {

			return _asynchExecutionDA.GetPendingAsyncExecutions();
		}

		/// <summary>
		/// Updates the pending flag of the given asynch execution.
		/// </summary>
		/// <param name="idAsynchExecution">The id of the given asynch execution.</param>
		internal static void updatePendingAsynchExecution(long idAsynchExecution) {
			_asynchExecutionDA.updatePendingAsynchExecution(idAsynchExecution);
		}

		/// <summary>
		/// Returns a list of disabled asynch executions.
		/// </summary>
		/// <returns>The list of disabled asynch executions.</returns>
		internal static DataTable getDisabledAsynchExecutions() {

			return _asynchExecutionDA.getDisabledAsynchExecutions();
		}

		internal static DataTable getDisabledAsynchExecutionsAll() {

			return _asynchExecutionDA.getDisabledAsynchExecutionsAll();
		}

		internal static DataTable getDisabledAsynchExecutionsByTask() {

			return _asynchExecutionDA.getDisabledAsynchExecutionsByTask();
		}

		/// <summary>
		/// Updates as pending every async workitem execution which has been lost due to overloading.
		/// </summary>
		internal static void FixLostAsynchExecutions() {

			// Executions lost through overload are put back to pending so the scheduler runs them
			// again.
			_asynchExecutionDA.FixLostAsynchExecutions();
		}


		internal static void FixLostAsynchExecutionsBy(int schedulerId)
		{

			_asynchExecutionDA.FixLostAsynchExecutionsBy(schedulerId);
		}

		internal static int getProcessWfClassFromSubProcessCaseId(int idCase) {

			return _asynchExecutionDA.getProcessWfClassFromSubProcessCaseId(idCase);
		}

		/// <summary>
		/// Re-enables all asynch executions of the given wfClass and task.
		/// </summary>
		/// <param name="idWfClass">The wfClass identifier.</param>
		/// <param name="idTask">The task identifier.</param>
		internal static void enableAsynchExecutions(int idWfClass, int idTask) {
			_asynchExecutionDA.enableAsynchExecutions(idWfClass, idTask);
		}

		/// <summary>
		/// Re-enables the asynch workitem.
		/// </summary>
		/// <param name="idAsynchWorkitem">The asynch workitem identifier.</param>
		internal static void enableAsynchExecutions(long idAsynchWorkitem) {
			_asynchExecutionDA.enableAsynchExecutions(idAsynchWorkitem);
		}

		private static CWorkItem buildWorkItemInstance(DataRow drWorkItem, CTask task, CProcess process, CWorkItem callerWorkItem) {
			long idWorkitemScope = 0;
			// The scope id is read only for cases that support scopes or belong to a plan. For any
			// other case it stays 0, even when the column holds a value.
			if (process.ProcessDefinition.SupportsScopes || process.IdPlan != Guid.Empty) {
				if (!UtilCommons.IsNull(drWorkItem["idWorkItemScope"])) {
					idWorkitemScope = Convert.ToInt64(drWorkItem["idWorkItemScope"]);
				}
			}
			// The final parameter indicates whether we are using manual workitems or not for the post-save actions
			return new CWorkItem(
				Convert.ToInt64(drWorkItem["idWorkItem"]),
				UtilCommons.NullToGuid(drWorkItem["guidWorkitem"]),
				DateTime.Parse(drWorkItem["wiEntryDate"].ToString()),
				Convert.ToInt32(drWorkItem["wiDuration"]),
				UtilCommons.NullToDateTime(drWorkItem["wiEstimatedSolutionDate"]),
				(EWorkItemState)UtilCommons.NullToEnum(typeof(EWorkItemState), drWorkItem["idWorkItemState"], null),
				UtilCommons.NullToLong(drWorkItem["idParentWorkItem"], 0),
				task,
				process,
				UtilCommons.NullToInt(drWorkItem["wiSubProcMICurrCount"], 0),
				UtilCommons.NullToInt(drWorkItem["wiSubProcMICountToWaitFor"], 0),
				UtilCommons.NullToInt(drWorkItem["wiMultiInstanceEnded"], 0),
				UtilCommons.NullToLong(drWorkItem["idDeferredByWorkItem"], 0),
				callerWorkItem,
				(CWorkflowManager.WfManager.ExtendedDurationSupported) ? UtilCommons.NullToInt(drWorkItem["wiExtDuration"], 0) : 0,
				(CWorkflowManager.WfManager.ExtendedDurationSupported) ? UtilCommons.NullToDateTime(drWorkItem["wiExtEstimatedSolutionDate"]) : DateTime.MinValue,
				false,
				UtilCommons.NullToBool(drWorkItem["isShared"], false),
				idWorkitemScope,
				UtilCommons.NullToLong(drWorkItem["wiParentMIId"], 0));
		}

		private static CWorkItemFlat buildWorkItemInstanceWithNullDefinition(DataRow drWorkItem, CTask task, ArrayList assigneesForWi) {
			long idWorkitemScope = 0;
			// In this flat form, only plan rows carry a scope id.
			if (drWorkItem["guidPlan"] != DBNull.Value && GetPlanGuid(drWorkItem) != Guid.Empty &&
					!UtilCommons.IsNull(drWorkItem["idWorkItemScope"])) {
				idWorkitemScope = Convert.ToInt64(drWorkItem["idWorkItemScope"]);
			}
			CWorkItemFlat workItemFlat = new CWorkItemFlat {
				Id = Convert.ToInt64(drWorkItem["idWorkItem"]),
				EstimatedSolutionDate = UtilCommons.NullToDateTime(drWorkItem["wiEstimatedSolutionDate"]),
				IdTask = task.Id,
				Task = task,
				Guid = UtilCommons.NullToGuid(drWorkItem["guidWorkitem"]),
				DisplayName = task.DisplayName,
				IdCase = Convert.ToInt32(drWorkItem["idCase"]),
				IdWorkflow = drWorkItem["idWorkflow"] == DBNull.Value ? -1 : Convert.ToInt32(drWorkItem["idWorkflow"]),
				IdAdHocProcess = drWorkItem["guidAdHocProcess"] != DBNull.Value ? Guid.Parse(drWorkItem["guidAdHocProcess"].ToString()) : (Guid?)null,
				IdAdHocTask = drWorkItem["guidAdHocTask"] != DBNull.Value ? Guid.Parse(drWorkItem["guidAdHocTask"].ToString()) : (Guid?)null,
				IdPlan = drWorkItem["guidPlan"] != DBNull.Value ? Guid.Parse(drWorkItem["guidPlan"].ToString()) : (Guid?)null, 
				IdPlanActivity = drWorkItem["guidActivity"] != DBNull.Value ? Guid.Parse(drWorkItem["guidActivity"].ToString()) : (Guid?)null,
				IsAsynchTask = task.IsAsynchTask,
				TaskType = task.TaskType,
				Assignees = assigneesForWi,
				IsShared = Convert.ToBoolean(drWorkItem["isShared"]),
				WorkitemState = (EWorkItemState)UtilCommons.NullToEnum(typeof(EWorkItemState), drWorkItem["idWorkItemState"], null),
				IdParentCase = drWorkItem["idParentCase"] != DBNull.Value ? Convert.ToInt32(drWorkItem["idParentCase"]) : (int?)null
			};
			return workItemFlat;
		}

		/// <summary>
		/// Determines if scheduler optimizations can be used, such as batch enabling/disabling asynch work items.
		/// </summary>
		/// <returns>Whether scheduler optimizations can be used.</returns>
		internal static bool UseSchedulerOptimizations()
		{

			// The default is 4 threads. A setting of 0 or less turns the optimizations off.
			return CSettingsFactory.GetValue<int>("MaxThreadsForAsynchWorkitems", 4) > 0;
		}
  }
}
