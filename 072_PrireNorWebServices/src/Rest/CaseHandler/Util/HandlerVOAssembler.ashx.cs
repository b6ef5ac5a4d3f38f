/*
 * Builds the value objects that the case REST handlers return. It reads query DataSets and
 * DataTables and live workflow objects, and produces case summaries with their current work items,
 * task and event lists, sub-process lists, assignees, paged logs, and asynchronous work item and
 * RPA job listings. The constructor binds one credential and resolves the plan, ad hoc task and
 * delegation services, the favorites facade and the time-zone helpers, and later calls share these
 * fields. A summary request goes from GetCaseSummaryVO through GetDataRow, which picks the case
 * and task rows, to GetCaseValue. GetCaseValue fills missing columns from a case info view and
 * resolves each current work item on the process instance. Paged builders pick rows through
 * PaginationInfo.hasRecords and currentIndex, while parent access and delegation flags come from
 * isAssignee, isDelegateOfCurrentAssignee and the delegation manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Collections.ObjectModel;
using Prirenor.Injection;
using PrireNor.BL;
using PrireNor.BL.Item;
using PrireNor.BL.Cases.Utils;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Organization;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.UI.WFBase;
using PrireNor.Defs.Extensions;
using PrireNor.WFES.WFE;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.FavoritesHandler.Facade;
using PrireNor.Web.Services.Rest.FavoritesHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.FavoritesHandler.Util;
using PrireNor.Web.Services.Rest.QueryHandler.Util;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.WFES;
using PrireNor.WFES.DA;
using PrireNor.WFES.WFE.Share;
using PrireNor.Organization.UserDelegate;
using PrireNor.Organization.Exceptions;
using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.Plans;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.AdhocProcesses;
using Prirenor.Metadata;
using Prirenor.UtilCommon;
using LanguageExt;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.UI;
using PrireNor.WFES.Query;

namespace PrireNor.Web.Services.Rest.CaseHandler.Util
{
	/// <summary>
	/// No method assigns a field after the constructor, so one instance can serve several calls for
	/// the same credential. Per-call sets, maps and caches are all locals.
	/// </summary>
	public class HandlerVOAssembler
	{
		/// <summary>
		/// Workflow business object shared by the builders for open-state checks, task lists, task
		/// types and work item ids. Both GetCaseValue overloads declare a local of the same name,
		/// so a fresh instance is used inside them instead.
		/// </summary>
		CItemWFBiz wfBiz;
		/// <summary>
		/// Credential of the calling user, fixed at construction. It supplies the user id for
		/// assignment, delegation and favorite lookups, and the time zone for date conversion.
		/// GetAsignees and GetAsigneesPreview compare against their own credential parameter
		/// instead.
		/// </summary>
		CCredential _credential = null;
		/// <summary>
		/// Favorites facade, queried with the case id, the CASES type and the caller's user id to
		/// fill IsFavorite and GuidFavorite on each summary.
		/// </summary>
		PrireNor.Web.Services.Rest.FavoritesHandler.Facade.FavoritesHandlerFacade fac;
		/// <summary>
		/// Computes a work item's state text from its estimated solution date. GetState serves
		/// regular workflows and GetAdhocCaseState serves ad hoc processes.
		/// </summary>
		private readonly CaseUtil _caseUtil;
		/// <summary>
		/// Plan service that resolves the activity named by the guidActivityPlan column when a
		/// current work item's task is a manual task.
		/// </summary>
		private PrireNor.Web.Interfaces.Plans.IPlanManager _planManager;
		/// <summary>
		/// Live ad hoc task service. The int-keyed GetCaseValue reads from it the reassign
		/// permission of ad hoc tasks, replacing the task's own flag.
		/// </summary>
		private PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService _liveProcessTaskService;
		/// <summary>
		/// Delegation manager used in two directions. GetUsersDelegatedByUser lists whom an
		/// assignee has delegated to, and GetUsersWhoDelegateToUser lists who has delegated to the
		/// caller within a workflow class.
		/// </summary>
		private readonly PrireNor.Organization.UserDelegate.IUserDelegationManager _userDelegationManager;
		/// <summary>
		/// Time-zone converter for the caller. It stays null when the credential is null, and
		/// GetGlobalizationDate then returns dates unchanged.
		/// </summary>
		private CBLGlobalization _globalization = null;
		/// <summary>
		/// Query helper whose FormatDate output GetUserTimeZoneDate parses back into a DateTime for
		/// work item entry dates.
		/// </summary>
		private PrireNor.Web.Services.Rest.QueryHandler.Util.Util _util;

		/// <summary>
		/// Initializes a new instance of the <see cref="HandlerVOAssembler"/> class.
		/// </summary>
		/// <param name="credential">The credential.</param>
		public HandlerVOAssembler(CCredential credential)
		{
			// The plan, ad hoc task and delegation services are resolved once here and kept in
			// fields. The resource catalog and the event log service are fetched from the service
			// locator at each use instead.
			wfBiz = new CItemWFBiz();
			this._credential = credential;
			fac = new PrireNor.Web.Services.Rest.FavoritesHandler.Facade.FavoritesHandlerFacade();
			_caseUtil = new CaseUtil();
			_planManager = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Plans.IPlanManager>.Service;
			_liveProcessTaskService = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService>.Service;
			_userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Organization.UserDelegate.IUserDelegationManager>.Service;
			// Must run after _credential is assigned above, because it reads that field. Called
			// earlier, it would leave _globalization null, and log and activity dates would stay
			// in server time.
			SetGlobalization();
			_util = new PrireNor.Web.Services.Rest.QueryHandler.Util.Util();
			// The helper is given the same credential, so it and this assembler act for the same
			// user.
			_util.Credential = credential;
		}

		#region

		/// <summary>
		/// Gets the case summary VO.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="ds">The ds.</param>
		/// <returns></returns>
		/// <exception cref="BaseHandlerException">500;Unable to get row Case</exception>
		public CaseSummary GetCaseSummaryVO(int idCase, DataSet ds)
		{
			// Both tables are looked up by their QueryConsts names. A missing table name yields
			// null from the indexer, and GetDataRow then fails when it reads Rows.
			DataTable dtCases = ds.Tables[QueryConsts.CaseTable];
			DataTable dtCasesTasks = ds.Tables[QueryConsts.TaskTable];
			// GetDataRow returns null rather than an empty list when nothing matches. A case with
			// no current tasks therefore reaches GetCaseValue with a null task list, which that
			// method accepts.
			var lstcase = GetDataRow(idCase, dtCases, "IDCASE");
			var lsttask = GetDataRow(idCase, dtCasesTasks, "idCase");

			// Exactly one case row must match: no row (null) and duplicate rows both end in the
			// 500 error. The task list may hold any number of rows, and each one is read as a
			// current work item.
			if (lstcase == null || lstcase.Count != 1)
			{
				throw new BaseHandlerException(500, "Unable to get row Case");
			}
			return GetCaseValue(idCase, lstcase[0], lsttask);
		}

		/// <summary>
		/// Gets the case summary VO.
		/// </summary>
		/// <param name="guid">The unique identifier.</param>
		/// <param name="ds">The ds.</param>
		/// <returns></returns>
		/// <exception cref="BaseHandlerException">500;Unable to get row Case</exception>
		public CaseSummary GetCaseSummaryVO(Guid guid, DataSet ds)
		{
			// Same flow, keyed by GUID. GetDataRow compares the cell's text with guid.ToString(),
			// which is lowercase with hyphens, so the column must render the same way to match.
			var dtCases = ds.Tables[QueryConsts.CaseTable];
			var dtCasesTasks = ds.Tables[QueryConsts.TaskTable];
			var lstcase = GetDataRow(guid, dtCases, "GUID");
			var lsttask = GetDataRow(guid, dtCasesTasks, "guid");

			if (lstcase == null || lstcase.Count != 1)
			{
				throw new BaseHandlerException(500, "Unable to get row Case");
			}
			return GetCaseValue(guid, lstcase[0], lsttask);
		}

		/// <summary>
		/// Gets the case summary.
		/// </summary>
		/// <param name="process">The process.</param>
		/// <param name="workitems">The workitems.</param>
		/// <returns></returns>
		public CaseSummary GetCaseSummary(CProcess process, List<CWorkItem> workitems)
		{
			// Built only from the live process and the work items passed in, with no DataRow.
			// Process and task texts go through the resource catalog, which is given the GUID, the
			// key and the definition's stored text.
			CaseSummary vo = new CaseSummary(_credential)
			{
				IdCase = process.Id,
				CaseNumber = process.RadicationNumber,
				Process = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					GetStringMetadata(process.ProcessDefinition.GuidWfClass, "DisplayName",
										  process.ProcessDefinition.DisplayName),
				ProcessPath = process.Path,
				CreationDate = process.CreationDate,
				EstimatedSolutionDate = null,
				SolutionDate = process.SolutionDate,
				CreatedBy = new CreatedBy()
				{
					Domain = process.Creator.Domain,
					Id = process.Creator.Id,
					UserName = process.Creator.UserName,
					Name = process.Creator.FullName
				},
				CaseDescription = "",
				IsOpen = wfBiz.IsCaseOpen(process.Id),
				HelpUrl = process.ProcessDefinition.HelpURL,
				HasGlobalForm = process.ProcessDefinition.HasSummaryForm,
				IdParentCase = process.ParentProcessId,
				IsDelegatedCase = this.IsDelegatedCase(process),
				RadNumberParentCase = string.Empty,
				ParentDisplayName = string.Empty
			};
			// Parent details are looked up only for a positive parent id. Otherwise
			// RadNumberParentCase and ParentDisplayName stay empty and CanAccesToParentProcess
			// keeps its default.
			if (vo.IdParentCase > 0)
			{
				var parentProcessVO = CProcessManager.getProcessInstance(_credential, vo.IdParentCase);
				vo.ParentDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					GetStringMetadata(parentProcessVO.ProcessDefinition.GuidWfClass, "DisplayName",
										  parentProcessVO.ProcessDefinition.WorkflowClassVO.DisplayName);
				vo.RadNumberParentCase = parentProcessVO.RadicationNumber;
				// Tells the client whether the parent link may be followed.
				// CanAccesToParentProcess makes the role, assignment, delegation and case-access
				// checks.
				vo.CanAccesToParentProcess = this.CanAccesToParentProcess(this._credential, parentProcessVO);
			}

			//Gets aborted process info
			vo.IsAborted = false;
			// Only the Aborted state sets the flag and copies the abort reason; other states leave
			// AbortReason untouched.
			if (process.ProcessState == EProcessState.Aborted)
			{
				vo.IsAborted = true;
				vo.AbortReason = process.AbortReason;
			}

			//Gets current state info
			List<WorkItemInfo> cstate = new List<WorkItemInfo>();
			foreach (var item in workitems)
			{
				string taskDescription = item.Task.Description;
				string taskURL = item.Task.HelpText;
				bool isEvent = item.Task.TaskType == ETaskType.Event || item.Task.TaskType == ETaskType.AttachedEvent;
				var task = item.Task;
				var iamInWorkitem = item.IsCurrentUserInWorkitem(_credential);
				// Reassignment is offered only when the task allows it and the work item reports
				// the caller as one of its users.
				var reassign = task.AllowsReassign && iamInWorkitem;

				WorkItemInfo wii = new WorkItemInfo(
					item.Id,
					item.Task.DisplayName,
					_caseUtil.GetState(item.EstimatedSolutionDate, item.Process.ProcessDefinition.Id),
					taskDescription,
					item.EstimatedSolutionDate,
					item.Task.Id,
					isEvent,
					taskURL,
					reassign,
					iamInWorkitem,
					_credential,
					task.AllowReleaseActivity,
					task.AllowCancelCase
					)
				{
					TskDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
						 GetStringMetadata(item.Task.Guid, "DisplayName", item.Task.DisplayName),
					TskHelpText = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					GetStringMetadata(item.Task.Guid, "HelpText", item.Task.HelpText),
					TskName = item.Task.Name
				};

				cstate.Add(wii);

				// Overwritten on each pass, so the summary ends with the last work item's
				// estimated date. For items due on day 3 and then day 5, the result is day 5. With
				// no work items, it keeps the null set above.
				vo.EstimatedSolutionDate = item.EstimatedSolutionDate;
			}
			vo.CurrentState = cstate;

			//Gets process summary
			ProcessSummary proSum = new ProcessSummary
			{
				Description = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
						 GetStringMetadata(process.ProcessDefinition.GuidWfClass, "Description",
										  process.ProcessDefinition.Description),
				DisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
						 GetStringMetadata(process.ProcessDefinition.GuidWfClass, "DisplayName",
										  process.ProcessDefinition.DisplayName),
				HelpText = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
						 GetStringMetadata(process.ProcessDefinition.GuidWfClass, "HelpText",
										  process.ProcessDefinition.HelpText),
				HelpURL = process.ProcessDefinition.HelpURL,
				Id = process.ProcessDefinition.Id,
				IdCategory = process.ProcessDefinition.Category.Id,
				IdWfClass = process.ProcessDefinition.WorkflowClassId,
				Name = process.ProcessDefinition.Name
			};

			vo.ProcessSummary = proSum;

			//Gets favorite info
			IsFavoriteInfo infofav = new IsFavoriteInfo();
			// The IsFavoriteInfo created on the line above is replaced by the facade's result. The
			// case id is passed as text.
			infofav = fac.IsFavorite(process.Id.ToString(), FavoritesTypes.CASES, this._credential.UserId);
			vo.IsFavorite = infofav.IsFavorite;
			vo.GuidFavorite = infofav.GuidFavorite;

			return vo;
		}

		/// <summary>
		/// Gets the case summary.
		/// </summary>
		/// <param name="guid">The unique identifier.</param>
		/// <param name="drCase">The dr case.</param>
		/// <param name="wi">The wi.</param>
		/// <returns></returns>
		public CaseSummary GetCaseSummary(Guid guid, DataRow drCase, WorkItems wi)
		{
			// Resolves the numeric case id from the GUID and delegates, so both overloads produce
			// the same summary for the same case.
			int idCase = CProcessManager.getIdCaseByGuid(guid);
			return GetCaseSummary(idCase, drCase, wi);
		}

		/// <summary>
		/// Gets the case summary.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="drCase">The dr case.</param>
		/// <param name="wi">The wi.</param>
		/// <returns></returns>
		public CaseSummary GetCaseSummary(int idCase, DataRow drCase, WorkItems wi)
		{
			// The live process is loaded first because the help URL, delegation, summary form and
			// ad hoc or plan status come from it. The number, dates and creator come from drCase.
			CProcess pi = CProcessManager.getProcessInstance(_credential, idCase);

			CaseSummary vo = new CaseSummary(_credential);
			vo.IdCase = idCase;
			vo.CaseNumber = drCase["radNumber"].ToString();
			vo.Process = drCase["wfClsDisplayName"].ToString();
			vo.CreationDate = Convert.ToDateTime(drCase["casCreationDate"]);
			vo.EstimatedSolutionDate = null;
			vo.SolutionDate = Convert.ToDateTime(drCase["casSolutionDate"]);
			vo.CreatedBy = new CreatedBy(drCase["fullName"].ToString(), drCase["userName"].ToString(), Convert.ToInt32(drCase["idUser"]));
			vo.CaseDescription = "";
			vo.IsOpen = wfBiz.IsCaseOpen(idCase);
			vo.HelpUrl = pi.ProcessDefinition.HelpURL;
			vo.IsDelegatedCase = this.IsDelegatedCase(pi);
			vo.IsAborted = false;
			vo.HasGlobalForm = pi.ProcessDefinition.HasSummaryForm;

			// Ad hoc and plan cases have no workflow class path, so the path is blank and the name
			// comes straight from the process definition. Regular cases get a path from idwfclass
			// and a catalog name looked up by guidwfclass, with the row's display name passed
			// along.
			if (pi.IsAdhocProcess || pi.IdPlan != Guid.Empty)
			{
				vo.ProcessPath = "";
				vo.Process = pi.ProcessDefinition.DisplayName;
			}
			else
			{
				vo.ProcessPath = CApplicationUtils.GetElementPath(Convert.ToInt32(drCase["idwfclass"].ToString()), true);
				vo.Process = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					 GetStringMetadata(new Guid(drCase["guidwfclass"].ToString()), "displayName", vo.Process);
			}

			// Defaults to -1. DBNull turns into an empty string under ToString, so a null parent
			// cell fails the length test and keeps -1.
			int parentProcess = -1;
			if (drCase["IDPARENTCASE"] != null && drCase["IDPARENTCASE"].ToString().Length > 0)
				parentProcess = Convert.ToInt32(drCase["IDPARENTCASE"].ToString());
			vo.IdParentCase = parentProcess;
			vo.RadNumberParentCase = string.Empty;
			vo.ParentDisplayName = string.Empty;
			if (parentProcess > 0)
			{
				var parentProcessVO = CProcessManager.getProcessInstance(_credential, parentProcess);
				vo.ParentDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					GetStringMetadata(parentProcessVO.ProcessDefinition.GuidWfClass, "DisplayName",
										  parentProcessVO.ProcessDefinition.WorkflowClassVO.DisplayName);
				vo.RadNumberParentCase = parentProcessVO.RadicationNumber;
				vo.CanAccesToParentProcess = this.CanAccesToParentProcess(this._credential, parentProcessVO);
			}

			//Gets aborted process info
			if (drCase.Table.Columns.Contains("IDCASESTATE") &&
				drCase["IDCASESTATE"] != null &&
				Convert.ToInt32(drCase["IDCASESTATE"].ToString()) == (int)EProcessState.Aborted)
			{
				// The abort reason is read through a data-access object only when the row carries
				// IDCASESTATE and that value equals Aborted. The object is disposed right after
				// the read.
				var processDA = new CProcessDA();
				vo.AbortReason = processDA.getAbortReason(idCase);
				vo.IsAborted = true;
				processDA.Dispose();
			}

			//Gets current state info
			List<WorkItemInfo> cstate = new List<WorkItemInfo>();
			// Builds one WorkItemInfo per current work item. The ad hoc branch reads
			// IdAdHocProcess.Value, so an ad hoc work item without that id throws
			// InvalidOperationException.
			foreach (CWorkItemFlat item in wi.CurrentWorkItems)
			{
				string taskDescription;
				string taskURL;
				String caseState;
				Guid? guidAdhocTask = null;
				if (pi.IsAdhocProcess)
				{
					taskDescription = item.Task.Description;
					taskURL = item.Task.HelpURL;
					caseState = _caseUtil.GetAdhocCaseState(item.EstimatedSolutionDate, item.IdAdHocProcess.Value);
					guidAdhocTask = item.Task.IdAdhocTask;
				}
				else
				{
					// Manual tasks keep their own description; other regular tasks take it from
					// task metadata by GUID. A non-positive IdWorkflow leaves the state text
					// empty.
					taskDescription = item.Task.TaskType == ETaskType.ManualTask ? item.Task.Description : GetTaskDescription(item.Task);
					taskURL = GetTaskUrl(item.Task);
					int idWorkflow = item.IdWorkflow;
					caseState = idWorkflow > 0
						? _caseUtil.GetState(item.EstimatedSolutionDate, idWorkflow)
						: "";
				}

				bool isEvent = item.Task.TaskType == ETaskType.Event || item.Task.TaskType == ETaskType.AttachedEvent;
				bool iamInWorkitem = item.IsCurrentUserInWorkitem(this._credential);
				bool reassign = item.Task.AllowsReassign && iamInWorkitem;
				// Sharing is offered only when the share feature is both shown and enabled and the
				// work item reports the caller as one of its users.
				bool canShare = ShareActivity.ShowIcon && ShareActivity.IsEnabled && iamInWorkitem;

				cstate.Add(
					new WorkItemInfo(
						item.IdCase,
						item.Id,
						item.Task.DisplayName,
						caseState,
						taskDescription,
						item.EstimatedSolutionDate,
						item.Task.Id,
						isEvent,
						taskURL,
						reassign,
						iamInWorkitem,
						_credential,
						item.Task.AllowReleaseActivity,
						item.IsShared,
						canShare,
						item.Task.AllowCancelCase
						)
					{GuidAdhocTask = guidAdhocTask});


				// As in the other overload, the last work item's estimated date wins.
				vo.EstimatedSolutionDate = item.EstimatedSolutionDate;
			}
			vo.CurrentState = cstate;

			//Gets favorite info
			IsFavoriteInfo infofav = new IsFavoriteInfo();
			// The case id is passed as text, as in the other summary builders.
			infofav = fac.IsFavorite(idCase.ToString(), FavoritesTypes.CASES, this._credential.UserId);
			vo.IsFavorite = infofav.IsFavorite;
			vo.GuidFavorite = infofav.GuidFavorite;

			// Gets the sub process

			vo.CountSubProcesses = wi.OpenSubProc.SubProcess.Count;

			// CountSubProcesses, set just above, is the number of entries in
			// wi.OpenSubProc.SubProcess, so wi must carry that list.
			return vo;
		}

		/// <summary>
		/// Gets the case tasks.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="ds">The ds.</param>
		/// <param name="alAuthorizedApplications">The al authorized applications</param>
		/// <returns>
		/// CaseSummary
		/// </returns>
		public CaseTasks GetCaseTasks(int idCase, DataSet ds, ReadOnlyCollection<int> alAuthorizedApplications)
		{
			// Lists the tasks that the caller's authorized applications expose for the case's
			// workflow class. Each task is paired with its work item id for this case.
			CaseTasks ct = new CaseTasks
			{
				IdCase = idCase
			};
			List<TaskInfo> tasks = new List<TaskInfo>();

			var dtCases = ds.Tables[QueryConsts.CaseTable];
			DataRow drCase = null;
			// Only the first matching case row is used. A missing row gives a 400, not the 500
			// raised by GetCaseSummaryVO.
			var lstcase = GetDataRow(idCase, dtCases, "IDCASE");

			if (lstcase?.Count > 0)
			{
				drCase = lstcase[0];
			}
			if (drCase == null)
			{
				throw new BaseHandlerException(400, "Data Row for Id Case " + idCase + " not Founded");
			}
			// IDWFCLASS must be present and numeric in the case row, because every task query
			// below filters on it.
			int idWfClass = Convert.ToInt32(drCase["IDWFCLASS"]);

			//Get the tasks
			if (alAuthorizedApplications.Count < 1)
			{
				// An empty authorization list is rejected with a 400 before any task query runs.
				throw new BaseHandlerException(400, "Application(s) Not Found for Id Case " + idCase);
			}

			// Tasks from each authorized application are appended with no de-duplication, so a
			// task returned for two applications appears twice. GetIdWorkFlow is evaluated again
			// for each application.
			foreach (int idapp in alAuthorizedApplications)
			{

				// Get Task List
				var dtTasks = wfBiz.GetTaskList(wfBiz.GetIdWorkFlow(idCase), idWfClass, idapp);
				if (dtTasks.Rows.Count > 0)
				{
					foreach (DataRow drTask in dtTasks.Rows)
					{
						int idTask = Convert.ToInt32(drTask["idTask"]);
						string dispname = drTask["tskDisplayName"].ToString();
						// One lookup per task row. The work item id is whatever GetIdWorkItem
						// returns for this case and task.
						long idworkitem = wfBiz.GetIdWorkItem(idCase, idTask);

						TaskInfo tinfo = new TaskInfo
						{
							IdTask = idTask,
							DisplayName = dispname,
							IdWorkitem = idworkitem
						};
						tasks.Add(tinfo);
					}
				}
			}
			ct.Tasks = tasks;
			return ct;
		}

		/// <summary>
		/// Gets the case events.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="dtEvents">The dt events.</param>
		/// <returns>
		/// CaseEvents
		/// </returns>
		public CaseEvents GetCaseEvents(int idCase, DataTable dtEvents)
		{
			// Maps each event row to an EventInfo with a task name from the resource catalog, and
			// reports the workflow id of the last row read.
			CaseEvents ce = new CaseEvents
			{
				IdCase = idCase
			};
			// Stays -1 when dtEvents has no rows. Otherwise each row overwrites it, so rows from
			// several workflows leave the last one's id.
			Int32 idWorkflow = -1;
			List<EventInfo> events = new List<EventInfo>();
			if (dtEvents.Rows.Count > 0)
			{
				foreach (DataRow drev in dtEvents.Rows)
				{
					long idWorkItem = Convert.ToInt64(drev["idWorkItem"]);
					int idTask = Convert.ToInt32(drev["idTask"]);
					int idevCase = 0;
					// The idCase column is optional; without it, every EventInfo gets IdCase 0.
					if (dtEvents.Columns.Contains("idCase"))
						idevCase = Convert.ToInt32(drev["idCase"]);
					string dispname = drev["tskDisplayName"].ToString();
					idWorkflow = Convert.ToInt32(drev["idWorkFlow"]);
					// guidTask must hold a GUID in text form; a null or malformed cell makes new
					// Guid throw FormatException.
					dispname = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					GetStringMetadata(new Guid(drev["guidTask"].ToString()), "DisplayName",
										  dispname);
					EventInfo einfo = new EventInfo
					{
						IdTask = idTask,
						DisplayName = dispname,
						IdWorkitem = idWorkItem,
						IdCase = idevCase
					};
					events.Add(einfo);
				}
			}
			ce.IdWorkflow = idWorkflow;
			ce.Events = events;
			return ce;
		}

		/// <summary>
		/// Gets the case events.
		/// </summary>
		/// <param name="guid">The unique identifier.</param>
		/// <param name="dtEvents">The dt events.</param>
		/// <returns>
		/// CaseEvents
		/// </returns>
		public CaseEvents GetCaseEvents(Guid guid, DataTable dtEvents)
		{
			// Same mapping as the int overload. The case id comes from the GUID through
			// CProcessManager and is not compared with the rows' idCase values.
			CaseEvents ce = new CaseEvents();
			var idCase = CProcessManager.getIdCaseByGuid(guid);
			ce.IdCase = idCase;
			Int32 idWorkflow = -1;
			List<EventInfo> events = new List<EventInfo>();
			if (dtEvents.Rows.Count > 0)
			{
				foreach (DataRow drev in dtEvents.Rows)
				{
					long idWorkItem = Convert.ToInt64(drev["idWorkItem"]);
					int idTask = Convert.ToInt32(drev["idTask"]);
					int idevCase = 0;
					if (dtEvents.Columns.Contains("idCase"))
						idevCase = Convert.ToInt32(drev["idCase"]);
					string dispname = drev["tskDisplayName"].ToString();
					idWorkflow = Convert.ToInt32(drev["idWorkFlow"]);
					dispname = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					GetStringMetadata(new Guid(drev["guidTask"].ToString()), "DisplayName",
										  dispname);
					EventInfo einfo = new EventInfo
					{
						IdTask = idTask,
						DisplayName = dispname,
						IdWorkitem = idWorkItem,
						IdCase = idevCase
					};
					events.Add(einfo);
				}
			}
			ce.IdWorkflow = idWorkflow;
			ce.Events = events;
			return ce;
		}

		/// <summary>
		/// Gets the case sub processes.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="dtSP">The dt sp.</param>
		/// <returns>
		/// CaseSubprocesses
		/// </returns>
		public CaseSubprocesses GetCaseSubProcesses(int idCase, DataTable dtSP, CProcess parentProcess, CCredential credential, List<CustomizedSubProcessInfo> custSubProInfo)
		{
			// Builds one SubprocessInfo per distinct sub-process case and fills IsOpen through
			// batched open-state queries. The parent entry is added when a parent is given.
			CaseSubprocesses csp = new CaseSubprocesses();
			List<SubprocessInfo> sp = new List<SubprocessInfo>();
			csp.IdCase = idCase;
			// LanguageExt sets are immutable: Add returns a new set. The result must be assigned
			// back, or the id is lost and de-duplication stops working.
			Set<int> currentIdCases = Prelude.Set<int>();
			if (dtSP.Rows.Count > 0)
			{
				foreach (DataRow row in dtSP.Rows)
				{
					int currentSubprocessCase = Convert.ToInt32(row["idCase"]);
					// A case id can repeat across rows; only the first row of each case is kept.
					if (!currentIdCases.Contains(currentSubprocessCase))
					{
						currentIdCases = currentIdCases.Add(currentSubprocessCase);
						string dispName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
							GetStringMetadata(new Guid(row["guidWFClass"].ToString()), "DisplayName",
												  row["wfClsDisplayName"].ToString());
						string radNumber = row["radNumber"].ToString();
						// Collects the customized columns for this sub-process. A case with no
						// customized values gets three empty lists, not null.
						CustomizedSubProcessInfoVO cspInfo = GetMetadataObject(currentSubprocessCase, custSubProInfo);
						SubprocessInfo spInfo = new SubprocessInfo
						{
							IdCase = currentSubprocessCase,
							DisplayName = dispName,
							RadNumber = radNumber,
							CustomizedFields = cspInfo.CustomizedFields,
							CustomizedData = cspInfo.CustomizedData,
							CustomizedDataTypes = cspInfo.CustomizedDataTypes,
							IsOpen = false
						};
						sp.Add(spInfo);
					}
				}
			}

			//Ask for is open case
			var subprocess = new List<SubprocessInfo>();
			// Open states are requested 500 ids at a time. With 1,201 distinct sub-processes, that
			// is three AreCasesOpen calls of 500, 500 and 201 ids; with none, no call is made.
			var idSubprocess = ChunkBy(currentIdCases, 500);
			// The map is immutable as well: AddRange returns the merged map, which replaces the
			// old one.
			var openCases = Prelude.HashMap<int, bool>();
			foreach (var id in idSubprocess)
			{
				var areOpenCases = wfBiz.AreCasesOpen(id);
				openCases = openCases.AddRange(areOpenCases);
			}
			foreach (var item in sp)
			{
				// A case that is absent from every batch answer keeps the IsOpen false it was
				// built with.
				if (openCases.ContainsKey(item.IdCase))
					item.IsOpen = openCases[item.IdCase];
				subprocess.Add(item);
			}

			// The parent entry carries only its id and the definition's display name, with no
			// resource-catalog lookup.
			if (parentProcess != null)
			{
				SubprocessInfo parentInfo = new SubprocessInfo
				{
					IdCase = parentProcess.Id,
					DisplayName = parentProcess.ProcessDefinition.DisplayName
				};
				csp.ParentProcess = parentInfo;
			}
			// Entries keep the order of their first row in dtSP, whatever order the open-state
			// batches ran in.
			csp.SubProcess = subprocess;
			return csp;
		}


		/// <summary>
		/// Same algorithm for typed rows. De-duplication here uses List.Contains, a linear scan per
		/// row, instead of a set.
		/// </summary>
		public CaseSubprocesses GetCaseSubProcesses(int idCase, List<SubProcessInfoExtended> dtSP, CProcess parentProcess, CCredential credential, List<CustomizedSubProcessInfo> custSubProInfo)
		{
			CaseSubprocesses csp = new CaseSubprocesses();
			var sp = new List<SubprocessInfo>();
			csp.IdCase = idCase;
			var currentIdCases = new List<int>();
			if (dtSP.Count > 0)
			{
				CustomizedSubProcessInfoVO cspInfo = null;
				foreach (var row in dtSP)
				{

					if (!currentIdCases.Contains(row.IdCase))
					{

						currentIdCases.Add(row.IdCase);
						cspInfo = GetMetadataObject(row.IdCase, custSubProInfo);

						SubprocessInfo spInfo = new SubprocessInfo
						{
							IdCase = row.IdCase,
							DisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
																				GetStringMetadata(row.GuidWFClass, "DisplayName",
																								  row.WfClsDisplayName),
							RadNumber = row.RadNumber,
							CustomizedFields = cspInfo.CustomizedFields,
							CustomizedData = cspInfo.CustomizedData,
							CustomizedDataTypes = cspInfo.CustomizedDataTypes,
							IsOpen = false
						};
						sp.Add(spInfo);
						cspInfo = null;
					}
				}
			}

			//Ask for is open case
			var subprocess = new List<SubprocessInfo>();
			// Chunking and merging work as in the DataTable overload; the ids come in first-seen
			// order.
			var idSubprocess = ChunkBy(currentIdCases, 500);
			var openCases = Prelude.HashMap<int, bool>();
			foreach (var id in idSubprocess)
			{
				var areOpenCases = wfBiz.AreCasesOpen(id);
				openCases = openCases.AddRange(areOpenCases);
			}
			foreach (var item in sp)
			{
				if (openCases.ContainsKey(item.IdCase))
					item.IsOpen = openCases[item.IdCase];
				subprocess.Add(item);
			}

			if (parentProcess != null)
			{
				SubprocessInfo parentInfo = new SubprocessInfo
				{
					IdCase = parentProcess.Id,
					DisplayName = parentProcess.ProcessDefinition.DisplayName
				};
				csp.ParentProcess = parentInfo;
			}
			csp.SubProcess = subprocess.ToList();
			return csp;
		}

		/// <summary>
		/// Splits source into consecutive lists of chunkSize items, grouping by index / chunkSize.
		/// With chunkSize 500, indexes 0-499 form list 0 and 500-999 form list 1. An empty source
		/// gives an empty list, and chunkSize 0 throws DivideByZeroException during ToList.
		/// </summary>
		private static List<List<T>> ChunkBy<T>(IEnumerable<T> source, int chunkSize)
		{
			return source
				.Select((x, i) => new { Index = i, Value = x })
				.GroupBy(x => x.Index / chunkSize)
				.Select(x => x.Select(v => v.Value).ToList())
				.ToList();
		}


		/// <summary>
		/// Gets the case sub processes.
		/// </summary>
		/// <param name="guid">The unique identifier.</param>
		/// <param name="dtSP">The dt sp.</param>
		/// <returns>
		/// CaseSubprocesses
		/// </returns>
		public CaseSubprocesses GetCaseSubProcesses(Guid guid, DataTable dtSP, CProcess parentProcess, CCredential credential, List<CustomizedSubProcessInfo> custSubProInfo)
		{
			// Unlike the other two overloads, this one keeps every row, duplicates included. It
			// also asks IsCaseOpen once per row instead of in batches.
			CaseSubprocesses csp = new CaseSubprocesses();
			List<SubprocessInfo> sp = new List<SubprocessInfo>();
			var idCase = CProcessManager.getIdCaseByGuid(guid);
			csp.IdCase = idCase;
			Boolean isOpen = wfBiz.IsCaseOpen(idCase);

			if (dtSP.Rows.Count > 0)
			{
				foreach (DataRow row in dtSP.Rows)
				{
					int currentSubprocessCase = Convert.ToInt32(row["idCase"]);
					string dispName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
						GetStringMetadata(new Guid(row["guidWFClass"].ToString()), "DisplayName",
											  row["wfClsDisplayName"].ToString());
					string radNumber = row["radNumber"].ToString();
					// CaseClosed must exist and convert to an integer; otherwise the row throws
					// before its entry is added.
					int closed = Convert.ToInt32(row["CaseClosed"]);
					CustomizedSubProcessInfoVO cspInfo = GetMetadataObject(currentSubprocessCase, custSubProInfo);
					var spInfo = new SubprocessInfo();
					spInfo.IdCase = currentSubprocessCase;
					spInfo.DisplayName = dispName;
					spInfo.RadNumber = radNumber;
					spInfo.CustomizedFields = cspInfo.CustomizedFields;
					spInfo.CustomizedData = cspInfo.CustomizedData;
					spInfo.CustomizedDataTypes = cspInfo.CustomizedDataTypes;
					// One open-state query per row, so a long sub-process list costs one call per
					// entry.
					spInfo.IsOpen = wfBiz.IsCaseOpen(currentSubprocessCase);
					sp.Add(spInfo);
				}
			}

			if (parentProcess != null)
			{
				var parentInfo = new SubprocessInfo();
				parentInfo.IdCase = parentProcess.Id;
				parentInfo.DisplayName = parentProcess.ProcessDefinition.DisplayName;
				csp.ParentProcess = parentInfo;
			}
			csp.SubProcess = sp;
			return csp;
		}

		/// <summary>
		/// Gets the asignees.
		/// </summary>
		/// <param name="dt">The dt.</param>
		/// <returns>
		/// List of assignees
		/// </returns>
		public List<Assignee> GetAsignees(DataTable dt, CCredential credential)
		{
			// Maps each assignee row to an Assignee and marks delegation. Which task fields are
			// filled depends on the key column present, checked in this order: idtask, then
			// guidActivity, then guidAdhocTask.
			List<Assignee> lA = new List<Assignee>();

			if (dt.Rows.Count > 0)
			{
				foreach (DataRow row in dt.Rows)
				{
					Assignee assignee = new Assignee();
					// Rows are kept by default; only the ad hoc branch can drop a row.
					bool insert = true;
					assignee.FullName = row["fullName"].ToString();
					assignee.UserName = row["domain"] + "\\" + row["userName"];
					assignee.IdUser = Convert.ToInt32(row["idUser"].ToString());
					assignee.IdWorkitem = Convert.ToInt64(row["idWorkItem"].ToString());
					assignee.IsDelegator = false;
					// Lists the users this assignee has delegated to. A circular delegation is
					// logged and yields an empty list, as shown in GetUserDelegatedByUser.
					List<int> delegatedUsers = GetUserDelegatedByUser(assignee.IdUser);
					// When the assignee has at least one delegate, " --> " and the
					// delegatesFullNames cell are appended to the full name. IsDelegator is set
					// when the caller's id is in that list, for example an assignee delegating to
					// users 7 and 9 while the caller is 9.
					if (delegatedUsers.Count > 0)
					{
						if (delegatedUsers.Contains(credential.UserId))
						{
							assignee.IsDelegator = true;
						}
						assignee.FullName += " --> " + row["delegatesFullNames"];
					}

					if (dt.Columns.Contains("idtask"))
					{
						assignee.TaskName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
							GetStringMetadata(Guid.Parse(row["guidTask"].ToString()), "DisplayName",
											  row["tskdisplayname"].ToString());	
						assignee.IdTask = Convert.ToInt32(row["idtask"].ToString());
						// The task type is fetched once per row. The integer is then turned into
						// ETaskType by parsing its decimal text, and Enum.Parse accepts a number
						// even when no named member matches it.
						int taskType = wfBiz.GetTaskType(assignee.IdTask);
						ETaskType taskTypeFriendly = (ETaskType)Enum.Parse(typeof(ETaskType), taskType.ToString());
						assignee.IsEvent = (taskTypeFriendly == ETaskType.Event || taskTypeFriendly == ETaskType.AttachedEvent);
					}
					else if (dt.Columns.Contains("guidActivity"))
					{
						// Plan activity rows take their name and activity GUID straight from the
						// row, with no catalog lookup and no event flag.
						assignee.TaskName = row["name"].ToString();
						assignee.IdActivity = Guid.Parse(row["guidActivity"].ToString());
					}
					else if (dt.Columns.Contains("guidAdhocTask"))
					{
						// The ad hoc definition is loaded per row by guidAdhocProcess, and the
						// task is looked up by guidAdhocTask. Rows whose task is neither
						// PlanActivity nor AttachedEvent are dropped. An Event task gets IsEvent
						// true but is still discarded, while an AttachedEvent task is kept with
						// IsEvent true.
						var adhocProcess = CProcessDefinitionManager.GetAdhocProcessDefinition(Guid.Parse(row["guidAdhocProcess"].ToString()));
						var adhocTask = adhocProcess.GetAdhocTask(Guid.Parse(row["guidAdhocTask"].ToString()));
						insert = false;
						assignee.IsEvent = (adhocTask.TaskType == ETaskType.Event || adhocTask.TaskType == ETaskType.AttachedEvent);
						if (adhocTask.TaskType == ETaskType.PlanActivity || adhocTask.TaskType == ETaskType.AttachedEvent)
						{
							insert = true;
							assignee.TaskName = adhocProcess.GetAdhocTask(Guid.Parse(row["guidAdhocTask"].ToString())).DisplayName;
							assignee.IdActivity = Guid.Parse(row["guidAdhocTask"].ToString());
						}
					}
					if (insert)
					{
						lA.Add(assignee);
					}
				}
			}
			return lA;
		}
		/// <summary>
		/// Returns whom userId has delegated to. A UserDelegationException is logged as a circular
		/// reference and an empty list is returned; other exceptions propagate to the caller.
		/// </summary>
		List<int> GetUserDelegatedByUser(int userId)
		{
			var delegatedTo = new List<int>();
			try
			{
				delegatedTo = _userDelegationManager.GetUsersDelegatedByUser(userId, 0);
			}
			catch (UserDelegationException ex)
			{
				ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service
					.WriteErrorInEventLog(
						String.Format("When calculating the delegation of the user '{0}' there is a circular reference problem. \n", userId) +
						"Exception message: " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
			}

			return delegatedTo;
		}
		/// <summary>
		/// Gets the asignees preview.
		/// </summary>
		/// <param name="dt">The dt.</param>
		/// <returns></returns>
		public List<Assignee> GetAsigneesPreview(DataTable dt, CCredential credential)
		{
			// An empty table returns an empty list without touching the delegation manager.
			// Otherwise the rows go through GetAssigneesToShow, which collapses repeats.
			List<Assignee> lA = new List<Assignee>();

			if (dt.Rows.Count > 0)
			{
				lA = GetAssigneesToShow(credential, dt);
			}
			return lA;
		}

		/// <summary>
		/// Same mapping as GetAsignees, with a de-duplication rule and two differences. Every ad
		/// hoc row is kept whatever its task type, and delegation errors are not caught here.
		/// </summary>
		private List<Assignee> GetAssigneesToShow(CCredential credential, DataTable dataTable)
		{
			var assignees = new List<Assignee>();
			for (int i = 0; i < dataTable.Rows.Count; i++)
			{
				var assignee = new Assignee();

				assignee.IdUser = Convert.ToInt32(dataTable.Rows[i]["idUser"].ToString());
				// IdTask is 0 when the table has no idtask column. It is set again later from the
				// same column, so the value compared below matches the one stored.
				assignee.IdTask = dataTable.Columns.Contains("idtask") ? Convert.ToInt32(dataTable.Rows[i]["idTask"].ToString()) : 0;
				// A row is skipped when an earlier assignee has the same user and either the same
				// task, or the new row has task 0. For rows (user 5, task 10), (user 5, task 11),
				// (user 5, task 10), the third is skipped. Without an idtask column, every repeat
				// of user 5 after the first is skipped.
				if (!assignees.Any(assig => assig.IdUser == assignee.IdUser && (assig.IdTask == assignee.IdTask || assignee.IdTask == 0)))
				{
					assignee.FullName = dataTable.Rows[i]["fullName"].ToString();
					assignee.UserName = dataTable.Rows[i]["domain"] + "\\" + dataTable.Rows[i]["userName"];
					assignee.IdWorkitem = Convert.ToInt64(dataTable.Rows[i]["idWorkItem"].ToString());

					if (dataTable.Columns.Contains("idtask"))
					{
						assignee.TaskName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
							GetStringMetadata(Guid.Parse(dataTable.Rows[i]["guidTask"].ToString()), "DisplayName",
											  dataTable.Rows[i]["tskdisplayname"].ToString());	
						assignee.IdTask = Convert.ToInt32(dataTable.Rows[i]["idtask"].ToString());
						int taskType = wfBiz.GetTaskType(assignee.IdTask);
						ETaskType taskTypeFriendly = (ETaskType)Enum.Parse(typeof(ETaskType), taskType.ToString());
						assignee.IsEvent = (taskTypeFriendly == ETaskType.Event || taskTypeFriendly == ETaskType.AttachedEvent);
					}
					else if (dataTable.Columns.Contains("guidActivity"))
					{
						assignee.TaskName = dataTable.Rows[i]["name"].ToString();
						assignee.IdActivity = Guid.Parse(dataTable.Rows[i]["guidActivity"].ToString());
					}
					else if (dataTable.Columns.Contains("guidAdhocTask"))
					{
						var adhocProcess = CProcessDefinitionManager.GetAdhocProcessDefinition(Guid.Parse(dataTable.Rows[i]["guidAdhocProcess"].ToString()));
						assignee.TaskName = adhocProcess.GetAdhocTask(Guid.Parse(dataTable.Rows[i]["guidAdhocTask"].ToString())).DisplayName;
						assignee.IdActivity = Guid.Parse(dataTable.Rows[i]["guidAdhocTask"].ToString());
					}

					assignee.IsDelegator = false;
					// Called on the manager directly, so a UserDelegationException propagates
					// instead of being logged as in GetUserDelegatedByUser.
					var delegatedUsers = _userDelegationManager.GetUsersDelegatedByUser(assignee.IdUser, 0);
					if (delegatedUsers.Count > 0)
					{
						if (delegatedUsers.Contains(credential.UserId))
						{
							assignee.IsDelegator = true;
						}
						assignee.FullName += " --> " + dataTable.Rows[i]["delegatesFullNames"];
					}

					assignees.Add(assignee);
				}
			}
			return assignees;
		}


		/// <summary>
		/// Builds one page of activity-log entries. When sTaskTypes is set, steps through task
		/// types outside UserInteractionTaskType are first folded into the surrounding interactive
		/// steps.
		/// </summary>
		public List<CaseActivityLogVO> GetCaseActivityLog(int idCase, string radNumber, DataTable dtLog, Boolean sTaskTypes, PaginationInfo pagInfo)
		{
			List<CaseActivityLogVO> lst = new List<CaseActivityLogVO>();



			//Remove all Events, Gateways, UtilityTasks to show
			if (sTaskTypes)
			{
				// Clone copies only the schema; dtNew receives the kept and merged rows.
				DataTable dtNew = dtLog.Clone();
				for (int i = 0; i < dtLog.Rows.Count; i++)
				{
					var row = dtLog.Rows[i];
					// This row leads into a non-interactive task, so the loop scans forward to the
					// first row whose target is interactive and keeps the current row with that
					// target. The loop index jumps to the row found, so the skipped rows are not
					// revisited. With no such row, the rest of the log is dropped.
					if (!UserInteractionTaskType((ETaskType)Convert.ToInt32(row["idTaskTypeTO"])))
					{
						for (int j = i + 1; j < dtLog.Rows.Count; j++)
						{
							var row2 = dtLog.Rows[j];
							i = j; //skip next record
							if (UserInteractionTaskType((ETaskType)Convert.ToInt32(row2["idTaskTypeTO"])))
							{
								// This writes into the source table's row before copying it. For
								// example, if row 0 goes from A (Plain) to an Event and row 1 goes
								// from that Event to B (Plain), row 0 is kept as A to B with row
								// 1's date, and processing resumes at row 2.
								row["TaskToDisplayName"] = row2["TaskToDisplayName"];
								row["tlEntryDate"] = row2["tlEntryDate"];
								dtNew.Rows.Add(row.ItemArray);
								break;
							}
						}
						continue;
					}
					// Both the source and target tasks are interactive, so the row is kept as it
					// is.
					if (UserInteractionTaskType((ETaskType)Convert.ToInt32(row["idTaskType"])))
					{
						dtNew.Rows.Add(row.ItemArray);
					}
					else
					{
						// This row leaves a non-interactive task for an interactive one. A copy of
						// the last kept row is added with this row's target and date, so this step
						// depends on dtNew already holding a row.
						var newRow = dtNew.Rows.Add(dtNew.Rows[dtNew.Rows.Count - 1].ItemArray);
						newRow["TaskToDisplayName"] = row["TaskToDisplayName"];
						newRow["tlEntryDate"] = row["tlEntryDate"];
					}
				}
				dtLog = dtNew;
			}

			// Counted after folding, so the pager total matches the entries actually built.
			pagInfo.TotalRecords = dtLog.Rows.Count;

			// Get Resource Values for headers
			string strHeaderLogTaskFrom = CResourceManager.RM.GetString("HeaderLogTaskFrom");
			string strHeaderLogTaskTo = CResourceManager.RM.GetString("HeaderLogTaskTo");
			string strHeaderLogUser = CResourceManager.RM.GetString("HeaderLogUser");
			string strHeaderLogEntryDate = CResourceManager.RM.GetString("HeaderLogEntryDate");
			string strLogDetailsLink = CResourceManager.RM.GetString("LogDetailsLink");
			// The five localized column titles joined by semicolons; the same header is set on
			// every entry.
			string strHeader = strLogDetailsLink + ";" + strHeaderLogTaskFrom + ";" + strHeaderLogTaskTo + ";" + strHeaderLogUser + ";" + strHeaderLogEntryDate;


			// Recorrer cada registro
			for (int i = 0; i < dtLog.Rows.Count; i++)
			{
				// Stops at the end of the requested page.
				if (!pagInfo.hasRecords(i)) break;

				// currentIndex maps the position on the page to a table row.
				var row = dtLog.Rows[pagInfo.currentIndex(i)];
				// Falls back to the fullName_1 column, writing it into the row before it is read
				// below.
				if (row["fullName"] == DBNull.Value)
				{
					row["fullName"] = row["fullName_1"];
				}

				CaseActivityLogVO logVO = new CaseActivityLogVO();
				logVO.IdCase = idCase;
				logVO.RadNumber = radNumber;
				// -1 marks an entry with no source work item. A DBNull cell gives an empty string
				// and keeps -1.
				logVO.IdWorkitemFrom = -1;
				if (row["idWorkItemFrom"] != null && row["idWorkItemFrom"].ToString() != string.Empty)
				{
					logVO.IdWorkitemFrom = Convert.ToInt64(row["idWorkItemFrom"]);
				}
				logVO.IdTaskFrom = Convert.ToInt32(row["idTaskFrom"]);
				logVO.HeaderLogTaskFrom = Convert.ToString(row["TaskFromDisplayName"]);
				logVO.IdTaskTo = Convert.ToInt32(row["idTaskTo"]);
				logVO.HeaderLogTaskTo = Convert.ToString(row["TaskToDisplayName"]);
				logVO.HeaderLogUser = Convert.ToString(row["fullName"]);
				// Entry dates are moved to the caller's time zone when a credential was given.
				logVO.HeaderLogEntryDate = GetGlobalizationDate(Convert.ToDateTime(row["tlEntryDate"]));
				ETaskType idTaskType = (ETaskType)Convert.ToInt32(row["idTaskType"]);
				logVO.Header = strHeader;
				logVO.HasDetails = false;
				// Details are offered only when the entry has a source work item and the row's
				// idTaskType is not Plain.
				if (logVO.IdWorkitemFrom > 0 && idTaskType != ETaskType.Plain)
				{
					logVO.HasDetails = true;
				}
				lst.Add(logVO);
			}
			return lst;
		}

		/// <summary>
		/// Gets the case activity log detail.
		/// </summary>
		/// <param name="idWorkitemFrom">The unique identifier workitem from.</param>
		/// <param name="dtLog">The data table log.</param>
		/// <param name="pagInfo">The page info.</param>
		/// <returns></returns>
		public List<CaseActivityDetailLogVO> GetCaseActivityLogDetail(long idWorkitemFrom, DataTable dtLog, PaginationInfo pagInfo)
		{
			// Caches entity definitions by id for this call, so rows on the same entity load it
			// only once.
			Hashtable htEntity = new Hashtable();
			List<CaseActivityDetailLogVO> lst = new List<CaseActivityDetailLogVO>();

			// Get Resource Values for headers
			string strHeaderLogEntity = CResourceManager.RM.GetString("HeaderLogEntity");
			string strHeaderLogAttrib = CResourceManager.RM.GetString("HeaderLogAttrib");
			string strHeaderLogAttribValue = CResourceManager.RM.GetString("HeaderLogAttribValue");
			string strHeaderLogEntryDate = CResourceManager.RM.GetString("HeaderLogEntryDate");
			string strHeader = strHeaderLogEntity + ";" + strHeaderLogAttrib + ";" + strHeaderLogAttribValue + ";" + strHeaderLogEntryDate;

			//Sort by attrib name
			dtLog = dtLog.OrderBy("entDisplayName, attribDisplayName");
			// Recorrer cada registro
			for (int i = 0; pagInfo.hasRecords(i); i++)
			{
				// The table is sorted by entity and then attribute display name before paging.
				// This method does not set TotalRecords.
				var row = dtLog.Rows[pagInfo.currentIndex(i)];
				CEntity entity = null;
				int idEnt = Convert.ToInt32(row["idEnt"]);
				if (htEntity.ContainsKey(idEnt))
				{
					entity = (CEntity)htEntity[idEnt];
				}
				else
				{
					entity = CEntityManager.GetEntity(idEnt);
					htEntity.Add(idEnt, entity);
				}

				CaseActivityDetailLogVO logDetailVO = new CaseActivityDetailLogVO();
				logDetailVO.IdWorkitemFrom = idWorkitemFrom;
				logDetailVO.IdEntity = Convert.ToInt32(row["idEnt"]);
				logDetailVO.EntityName = Convert.ToString(row["entDisplayName"]);
				logDetailVO.IdAttrib = Convert.ToInt32(row["idAttrib"]);
				logDetailVO.AttribName = Convert.ToString(row["attribDisplayName"]);
				// When the attribute is a reference, the raw new value is replaced by the related
				// entity's display value. The attribute is looked up by attribName, not by its
				// display name.
				logDetailVO.Value = GetRelatedValue(entity, Convert.ToString(row["attribName"]), Convert.ToString(row["alNewValue"]));
				logDetailVO.DateEntry = GetGlobalizationDate(Convert.ToDateTime(row["blEntryDate"]));
				logDetailVO.Header = strHeader;

				lst.Add(logDetailVO);
			}
			return lst;
		}

		/// <summary>
		/// Gets the related value.
		/// </summary>
		/// <param name="ent">The ent.</param>
		/// <param name="attribName">Name of the attrib.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private string GetRelatedValue(CEntity ent, string attribName, string value)
		{
			// Returns value unchanged unless the attribute references another entity that has a
			// display attribute. For a reference, that entity is loaded with value and its display
			// attribute is read. Any exception during the lookup also leaves the raw value.
			string val = value;
			try
			{
				CAttribute attribute = ent.Attributes[attribName];
				if (attribute.IdRelatedEntity > 0)
				{
					var relEnt = CEntityManager.GetEntity(attribute.IdRelatedEntity, value);
					if (relEnt.DisplayAttrib.Length > 0)
					{
						val = relEnt.Attributes[relEnt.DisplayAttrib].Value.ToString();
					}
				}
			}
			catch (Exception) { }
			return val;
		}

		/// <summary>
		/// Gets the entity log.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="dtLog">The data table log.</param>
		/// <param name="enableEntityLog">The enable entity log.</param>
		/// <param name="pagInfo">The page info.</param>
		/// <returns></returns>
		public List<EntityLogInfo> GetEntityLog(int idCase, DataTable dtLog, Boolean enableEntityLog, PaginationInfo pagInfo)
		{
			// One entry per log row, sorted by entity display name. HasDetails copies
			// enableEntityLog into every entry, and this method does not set TotalRecords.
			List<EntityLogInfo> lst = new List<EntityLogInfo>();

			// Get Resource Values for headers
			string strHeaderLogEntity = CResourceManager.RM.GetString("HeaderLogEntity");
			string strHeader = CResourceManager.RM.GetString("HeaderLogDetails") + ";" + strHeaderLogEntity;
			var hasEntityDetail = enableEntityLog;

			//Sort by attrib name
			dtLog = dtLog.OrderBy("entDisplayName");

			// Recorrer cada registro
			for (int i = 0; pagInfo.hasRecords(i); i++)
			{
				var row = dtLog.Rows[pagInfo.currentIndex(i)];
				EntityLogInfo logVO = new EntityLogInfo();
				logVO.IdCase = idCase;
				logVO.Header = strHeader;
				logVO.IdEntity = Convert.ToInt32(row["idEnt"]);
				logVO.EntityDisplayName = Convert.ToString(row["entDisplayName"]);
				logVO.HasDetails = hasEntityDetail;
				lst.Add(logVO);
			}
			return lst;
		}

		/// <summary>
		/// Gets the entity detail log.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="idEnt">The id ent.</param>
		/// <param name="dtLog">The data table log.</param>
		/// <param name="pagInfo">The page info.</param>
		/// <param name="filters">The filters.</param>
		/// <returns></returns>
		public List<EntityDetailLogInfo> GetEntityDetailLog(int idCase, int idEnt, DataTable dtLog, PaginationInfo pagInfo, Dictionary<String, String> filters)
		{
			List<EntityDetailLogInfo> lst = new List<EntityDetailLogInfo>();

			// Get Resource Values for headers
			string strHeaderLogAttrib = CResourceManager.RM.GetString("HeaderLogAttrib");
			string strHeaderLogAttribValue = CResourceManager.RM.GetString("HeaderLogAttribValue");
			string strHeaderLogTaskFrom = CResourceManager.RM.GetString("LogTaskFromDisplayName");
			string strHeaderLogUser = CResourceManager.RM.GetString("HeaderLogUserFullName");
			string strHeaderLogUserPosition = CResourceManager.RM.GetString("HeaderLogUserPosition");
			string strHeaderLogEntryDate = CResourceManager.RM.GetString("HeaderLogEntryDate");
			string strHeader = strHeaderLogAttrib + ";" + strHeaderLogAttribValue + ";" + strHeaderLogTaskFrom + ";" + strHeaderLogUser + ";" + strHeaderLogUserPosition + ";" + strHeaderLogEntryDate;

			//Sort by attrib name
			dtLog = dtLog.FilterBy(filters).OrderBy("attribDisplayName");
			// Filtering runs before counting, so TotalRecords counts only the rows that match
			// filters.
			pagInfo.TotalRecords = dtLog.Rows.Count;
			// Recorrer cada registro
			for (int i = 0; pagInfo.hasRecords(i); i++)
			{
				var row = dtLog.Rows[pagInfo.currentIndex(i)];
				EntityDetailLogInfo logVO = new EntityDetailLogInfo();
				logVO.IdCase = idCase;
				logVO.IdEntity = idEnt;
				logVO.AttribDisplayName = Convert.ToString(row["attribDisplayName"]);
				logVO.AlNewValue = Convert.ToString(row["alNewValue"]);
				logVO.TskDisplayName = Convert.ToString(row["tskDisplayName"]);
				logVO.FullName = Convert.ToString(row["fullName"]);
				logVO.PosName = Convert.ToString(row["posName"]);
				logVO.EntryDate = Convert.ToDateTime(row["blEntryDate"]);
				logVO.Header = strHeader;
				lst.Add(logVO);
			}
			return lst;
		}

		/// <summary>
		/// Gets the user log.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="dtLog">The data table log.</param>
		/// <param name="EnableEntityLog">The enable entity log.</param>
		/// <param name="pagInfo">The page info.</param>
		/// <returns></returns>
		public List<UserLogInfo> GetUserLog(int idCase, DataTable dtLog, String EnableEntityLog, PaginationInfo pagInfo)
		{
			List<UserLogInfo> lst = new List<UserLogInfo>();

			// Get Resource Values for headers
			bool hasDetails = false;
			// Null or empty means no details. Otherwise Boolean.Parse decides, ignoring case and
			// surrounding spaces; any other text throws FormatException.
			if (EnableEntityLog != null && EnableEntityLog != String.Empty && Boolean.Parse(EnableEntityLog) == true)
				hasDetails = true;
			string strHeaderLogDetails = CResourceManager.RM.GetString("HeaderLogDetails");
			string strHeaderLogUserFullName = CResourceManager.RM.GetString("HeaderLogUserFullName");
			string strHeaderLogUserName = CResourceManager.RM.GetString("HeaderLogUserName");
			string strHeaderLogUserPosition = CResourceManager.RM.GetString("HeaderLogUserPosition");
			string strHeader = strHeaderLogDetails + ";" + strHeaderLogUserFullName + ";" + strHeaderLogUserName + ";" + strHeaderLogUserPosition;

			// Recorrer cada registro
			for (int i = 0; pagInfo.hasRecords(i); i++)
			{
				// Rows are paged in their incoming order. Unlike the detail logs, this method
				// neither sorts nor sets TotalRecords.
				var row = dtLog.Rows[pagInfo.currentIndex(i)];
				UserLogInfo logVO = new UserLogInfo();
				logVO.IdCase = idCase;
				logVO.FullName = Convert.ToString(row["fullName"]);
				logVO.FullUserName = Convert.ToString(row["fullUserName"]);
				logVO.Position = Convert.ToString(row["posName"]);
				logVO.IdUser = Convert.ToInt32(row["idUser"]);
				logVO.Header = strHeader;
				logVO.HasDetails = hasDetails;

				lst.Add(logVO);
			}
			return lst;
		}

		/// <summary>
		/// Gets the user detail log.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="dtLog">The data table log.</param>
		/// <param name="pagInfo">The page info.</param>
		/// <param name="filters">The filters.</param>
		/// <returns></returns>
		public List<UserLogDetailInfo> GetUserDetailLog(int idCase, DataTable dtLog, PaginationInfo pagInfo, Dictionary<String, String> filters)
		{
			List<UserLogDetailInfo> lst = new List<UserLogDetailInfo>();

			string strHeaderLogEntity = CResourceManager.RM.GetString("HeaderLogEntity");
			string strHeaderLogAttrib = CResourceManager.RM.GetString("HeaderLogAttrib");
			string strHeaderLogAttribValue = CResourceManager.RM.GetString("HeaderLogAttribValue");
			string strHeaderLogTaskFrom = CResourceManager.RM.GetString("LogTaskFromDisplayName");
			string strHeaderLogEntryDate = CResourceManager.RM.GetString("HeaderLogEntryDate");
			string strHeader = strHeaderLogEntity + ";" + strHeaderLogAttrib + ";" + strHeaderLogAttribValue + ";" + strHeaderLogTaskFrom + ";" + strHeaderLogEntryDate;

			//Sort by entity and attrib name

			dtLog = dtLog.FilterBy(filters).OrderBy("entDisplayName, attribDisplayName"); ;
			// As in GetEntityDetailLog, the total counts only the filtered rows.
			pagInfo.TotalRecords = dtLog.Rows.Count;

			// Recorrer cada registro

			for (int i = 0; pagInfo.hasRecords(i); i++)
			{
				var row = dtLog.Rows[pagInfo.currentIndex(i)];
				UserLogDetailInfo logVO = new UserLogDetailInfo();
				logVO.EntDisplayName = Convert.ToString(row["entDisplayName"]);
				logVO.AttribDisplayName = Convert.ToString(row["attribDisplayName"]);
				logVO.AlNewValue = Convert.ToString(row["alNewValue"]);
				logVO.TskDisplayName = Convert.ToString(row["tskDisplayName"]);
				logVO.EntryDate = Convert.ToDateTime(row["blEntryDate"]);
				logVO.Header = strHeader;

				lst.Add(logVO);
			}
			return lst;
		}

		/// <summary>
		/// Gets the admin log.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="dtLog">The data table log.</param>
		/// <param name="pagInfo">The page info.</param>
		/// <returns></returns>
		public List<AdminLogInfo> GetAdminLog(int idCase, DataTable dtLog, PaginationInfo pagInfo)
		{
			// Each admin log row becomes an AdminLogInfo. Its Aditional text is rewritten into a
			// localized sentence chosen by the operation code.
			List<AdminLogInfo> lst = new List<AdminLogInfo>();
			// Get Resource Values for headers
			string strHeaderOperation = CResourceManager.RM.GetString("HeaderLogAdminOperation");
			string strHeaderAdmin = CResourceManager.RM.GetString("HeaderLogAdminAdministrator");
			string strHeaderTask = CResourceManager.RM.GetString("HeaderLogAdminTask");
			string strHeaderAditional = CResourceManager.RM.GetString("HeaderLogAdminAditionalInfo");
			string strHeaderDate = CResourceManager.RM.GetString("HeaderLogAdminDate");
			string strHeader = strHeaderOperation + ";" + strHeaderAdmin + ";" + strHeaderTask + ";" + strHeaderAditional + ";" + strHeaderDate;

			// Recorrer cada registro
			for (int i = 0; pagInfo.hasRecords(i); i++)
			{
				var row = dtLog.Rows[pagInfo.currentIndex(i)];
				AdminLogInfo logVO = new AdminLogInfo();
				logVO.IdOperation = Convert.ToInt32(row["Operation"]);

				// DBNull additional information becomes an empty string, so the format calls below
				// receive text.
				logVO.Aditional = (row["AditionalInformation"] != System.DBNull.Value) ? row["AditionalInformation"].ToString() : string.Empty;
				// Operation carries the reassign label for every code; the switch below rewrites
				// only Aditional.
				logVO.Operation = CResourceManager.RM.GetString("AdminLogReassign");

				switch (logVO.IdOperation)
				{
					// Cancelled: the label replaces the text, and the original text, if any,
					// follows after a colon. For reason X with the default label, the result is
					// "Case cancelled: X".
					case 1001:
						string oAdditional = logVO.Aditional;
						logVO.Aditional = GetResourceOrDefault("workportal-case-log-admin-cancelled", "Case cancelled");
						if (string.IsNullOrEmpty(oAdditional) == false)
						{
							logVO.Aditional += ": " + oAdditional;
						}
						break;
					// Reassigned: the text holds two names separated by @@@@, which fill the two
					// placeholders, so userA@@@@userB gives "Task reassigned from userA to userB".
					// Empty parts are removed; fewer than two remaining parts makes String.Format
					// throw FormatException.
					case 1002:
						string reassignedString = GetResourceOrDefault("workportal-case-log-admin-reassigned", "Task reassigned from {0} to {1}");
						logVO.Aditional = String.Format(
							reassignedString,
							logVO.Aditional.Split(new string[] { "@@@@" }, 
							StringSplitOptions.RemoveEmptyEntries)
							);
						break;
					// Codes 1, 3, 4, 6 and 7 wrap the text in a sentence with one placeholder; any
					// other code keeps the raw text.
					case 1:
						string assignedString = GetResourceOrDefault("workportal-case-log-admin-assigned", "Task assigned to {0}");
						logVO.Aditional = String.Format(assignedString, logVO.Aditional);
						break;
					case 3:
						string bestCandidateString = GetResourceOrDefault("workportal-case-log-admin-best-candidate", "Best candidate: {0}");
						logVO.Aditional = String.Format(bestCandidateString, logVO.Aditional);
						break;
					case 4:
						string skipAssignationRuleString = GetResourceOrDefault("workportal-case-log-admin-assignation-rules-skipped", "Assignation rules ignored by configuration, case assigned to {0}");
						logVO.Aditional = String.Format(skipAssignationRuleString, logVO.Aditional);
						break;
					case 6:
						string releaseTaskString = GetResourceOrDefault("workportal-case-log-admin-task-released", "Task released by {0}");
						logVO.Aditional = String.Format(releaseTaskString, logVO.Aditional);
						break;
					case 7:
						string takeTaskString = GetResourceOrDefault("workportal-case-log-admin-task-taken", "Task taken by {0}");
						logVO.Aditional = String.Format(takeTaskString, logVO.Aditional);
						break;
					default:
						break;
				}

				logVO.Administrator = Convert.ToString(row["FullName"]);
				logVO.Task = Convert.ToString(row["Task"]);
				// The date is moved to the caller's time zone like the other log dates.
				logVO.DateEntry = GetGlobalizationDate(Convert.ToDateTime(row["PrirenorLogDate"]));
				logVO.Header = strHeader;

				lst.Add(logVO);
			}
			return lst;
		}

		public FormsRenderVersion GetFormsRenderVersion(EFormsRenderVersion formsRenderVersion)
		{
			// RenderVersion is the enum's numeric value.
			return new FormsRenderVersion
			{
				RenderVersion = Convert.ToInt32(formsRenderVersion)
			};
		}

		/// <summary>
		/// Totals every row, then converts the two date columns of every row in place before
		/// paging. Only the current page is mapped.
		/// </summary>
		public AsynchronousActivityData GetActivities(DataTable dt, PaginationInfo pagInfo)
		{
			var objects = new List<AsynchronousActivity>();

			pagInfo.TotalRecords = dt.Rows.Count;

			// Runs over the whole table, not just the page, and changes the caller's DataTable.
			TransformDateToTimeZoneUser(dt, new string[] { "awcreationdate", "awLastProcessDate" });

			var columns = this.getAsyncActivitiesColumnHeaders();

			// GetAnalysisData maps rows by column position, so the query behind dt must keep its
			// column order.
			this.GetAnalysisData(dt, pagInfo, objects);

			return new AsynchronousActivityData(columns, objects, pagInfo);
		}

		/// <summary>
		/// Grouped counts per task. TotalRecords is set, but every row is mapped regardless of the
		/// page, and no column headers are returned.
		/// </summary>
		public AsynchronousActivityData GetActivitiesByTask(DataTable dt, PaginationInfo pagInfo)
		{
			var objects = new List<AsynchronousActivity>();

			pagInfo.TotalRecords = dt.Rows.Count;

			GetAnalysisDataByTask(dt, pagInfo, objects);

			return new AsynchronousActivityData(null, objects, pagInfo);
		}

		/// <summary>
		/// RPA jobs are paged like GetActivities, but without date conversion and without headers.
		/// </summary>
		public AsynchronousRpaJobData GetRpaJobs(DataTable dt, PaginationInfo pagInfo)
		{
			var objects = new List<AsynchronousRpaJob>();

			pagInfo.TotalRecords = dt.Rows.Count;

			GetAnalysisDataRpaJob(dt, pagInfo, objects);

			return new AsynchronousRpaJobData(null, objects, pagInfo);
		}

		/// <summary>
		/// Like GetActivitiesByTask, every grouped row is mapped whatever the page.
		/// </summary>
		public AsynchronousRpaJobData GetRPAJobsByTask(DataTable dt, PaginationInfo pagInfo)
		{
			var objects = new List<AsynchronousRpaJob>();

			pagInfo.TotalRecords = dt.Rows.Count;

			GetAnalysisDataRpaJobByTask(dt, pagInfo, objects);

			return new AsynchronousRpaJobData(null, objects, pagInfo);
		}

		/// <summary>
		/// Passes the key and the English default text to the catalog's GetResourceOrDefault.
		/// </summary>
		private string GetResourceOrDefault(string key, string @default)
		{
			return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
				GetResourceOrDefault(key, @default);
		}

		/// <summary>
		/// Builds a summary from the case row and its task rows. Missing columns are read from the
		/// case info view, and work items are resolved on the live process instance. The first task
		/// row sets EstimatedSolutionDate, and each task row becomes one CurrentState entry.
		/// </summary>
		private CaseSummary GetCaseValue(int idCase, DataRow drCase, List<DataRow> drTaskList)
		{
			DataRow drTask = null;
			if (drTaskList != null && drTaskList.Count > 0)
			{
				drTask = drTaskList[0];
			}

			// The null check comes after the task-row handling; both callers pass a row they have
			// already matched.
			if (drCase == null)
			{
				throw new BaseHandlerException(500, "Imposible to Get Cases Data");
			}

			// A local instance that shadows the field for the rest of this method.
			var wfBiz = new CItemWFBiz();
			CaseSummary vo = new CaseSummary(_credential);
			PrireNor.BL.User.CUser oUser = wfBiz.GetUserByIdCase(idCase);
			// Loaded lazily and at most once, because each fallback checks for null first. A row
			// missing both date columns therefore triggers a single GetCaseInfoView call.
			DataRow drCaseInfo = null;

			int idParentCase = -1;

			vo.CaseNumber = drCase["RADNUMBER"].ToString();
			if (drCase.Table.Columns.Contains("CASCREATIONDATE"))
			{
				vo.CreationDate = Convert.ToDateTime(drCase["CASCREATIONDATE"]);
			}
			else
			{
				if (drCaseInfo == null)
				{
					drCaseInfo = wfBiz.GetCaseInfoView(idCase);
				}
				vo.CreationDate = Convert.ToDateTime(drCaseInfo["CASCREATIONDATE"]);
			}
			if (drCase.Table.Columns.Contains("CASSOLUTIONDATE"))
			{
				vo.SolutionDate = Convert.ToDateTime(drCase["CASSOLUTIONDATE"]);
			}
			else
			{
				if (drCaseInfo == null)
				{
					drCaseInfo = wfBiz.GetCaseInfoView(idCase);
				}
				vo.SolutionDate = Convert.ToDateTime(drCaseInfo["CASSOLUTIONDATE"]);
			}

			// Plan and ad hoc cases get only their GUID here and leave ProcessPath and Process
			// null. Process is filled later from the definition, and the null path skips the
			// suffix step.
			if (drCase.Table.Columns.Contains("IDPLAN") && drCase["IDPLAN"] != DBNull.Value)
			{
				vo.IdPlan = Guid.Parse(drCase["IDPLAN"].ToString());
			}
			else if (drCase.Table.Columns.Contains("GUIDADHOCPROCESS") && drCase["GUIDADHOCPROCESS"] != DBNull.Value)
			{
				vo.IdAdhocProcess = Guid.Parse(drCase["GUIDADHOCPROCESS"].ToString());
			}
			else
			{
				if (drCase.Table.Columns.Contains("BAWORKFLOWPATH"))
				{
					vo.ProcessPath = drCase["BAWORKFLOWPATH"].ToString();
				}
				else
				{
					if (drCaseInfo == null)
					{
						drCaseInfo = wfBiz.GetCaseInfoView(idCase);
					}
					// Without BAWORKFLOWPATH, the path is built from the workflow class found
					// through the case info view's idWorkflow.
					int idwfclass = wfBiz.GetIdWFClass(Convert.ToInt32(drCaseInfo["idWorkflow"].ToString()));
					vo.ProcessPath = CApplicationUtils.GetElementPath(idwfclass, true);
				}
				// The catalog name also needs a guidWFClass column. Without WFCLSDISPLAYNAME, the
				// name is taken from the definition further down.
				if (drCase.Table.Columns.Contains("WFCLSDISPLAYNAME"))
					vo.Process = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
						GetStringMetadata(new Guid(drCase["guidWFClass"].ToString()), "DisplayName",
										  drCase["WFCLSDISPLAYNAME"].ToString());
			}
			// Same -1 default as elsewhere. The parent id comes from the row when it has the
			// column, and from the case info view otherwise.
			if (drCase.Table.Columns.Contains("IDPARENTCASE"))
			{
				if (drCase["IDPARENTCASE"] != null && drCase["IDPARENTCASE"].ToString().Length > 0)
					idParentCase = Convert.ToInt32(drCase["IDPARENTCASE"].ToString());
			}
			else
			{
				if (drCaseInfo == null)
				{
					drCaseInfo = wfBiz.GetCaseInfoView(idCase);
				}

				if (drCaseInfo["IDPARENTCASE"] != null && drCaseInfo["IDPARENTCASE"].ToString().Length > 0)
					idParentCase = Convert.ToInt32(drCaseInfo["IDPARENTCASE"].ToString());
			}
			// No task rows gives null, and a first task row with a null date gives
			// DateTime.MinValue.
			if (drTask != null)
			{
				if (drTask["WiEstimatedSolutionDate"] == null
					|| drTask["WiEstimatedSolutionDate"] is DBNull)
				{
					vo.EstimatedSolutionDate = DateTime.MinValue;
				}
				else
				{
					vo.EstimatedSolutionDate = Convert.ToDateTime(drTask["WiEstimatedSolutionDate"]);
				}
			}
			else
			{
				vo.EstimatedSolutionDate = null;
			}
            vo.IdCase = idCase;
            vo.CreatedBy = GetCreatedBy(oUser);
			vo.CaseDescription = "";
			vo.IsOpen = wfBiz.IsCaseOpen(idCase);
			vo.IdParentCase = idParentCase;
			vo.RadNumberParentCase = string.Empty;
			vo.ParentDisplayName = string.Empty;
			if (idParentCase > 0)
			{
				var parentProcessVO = CProcessManager.getProcessInstance(_credential, idParentCase);
				vo.ParentDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					GetStringMetadata(parentProcessVO.ProcessDefinition.GuidWfClass, "DisplayName",
										  parentProcessVO.ProcessDefinition.WorkflowClassVO.DisplayName);
				vo.RadNumberParentCase = parentProcessVO.RadicationNumber;
				vo.CanAccesToParentProcess = this.CanAccesToParentProcess(this._credential, parentProcessVO);
			}

			//Gets aborted process info
			vo.IsAborted = false;
			// The aborted state is read from IDCASESTATE only when the row has that column. The
			// reason comes from AbortReasonServiceFactory.
			if (drCase.Table.Columns.Contains("IDCASESTATE") &&
				drCase["IDCASESTATE"] != null &&
				Convert.ToInt32(drCase["IDCASESTATE"].ToString()) == (Int32)EProcessState.Aborted)
			{
				var abortReasonService = new AbortReasonServiceFactory();
				vo.AbortReason = abortReasonService.GetCaseAbortReason(idCase);
				vo.IsAborted = true;
			}

			// The help URL, summary form, delegation flag, the fallback name and each work item
			// below come from this process instance.
			CProcess pi = CProcessManager.getProcessInstance(_credential, idCase);
			vo.HelpUrl = pi.ProcessDefinition.HelpURL;
			vo.HasGlobalForm = pi.ProcessDefinition.HasSummaryForm;
			vo.IsDelegatedCase = this.IsDelegatedCase(pi);
			// Set only when the row gave no catalog name; this covers plan and ad hoc cases and
			// rows without WFCLSDISPLAYNAME.
			if (vo.Process == null)
			{
				vo.Process = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					GetStringMetadata(pi.ProcessDefinition.GuidWfClass, "DisplayName",
										  pi.ProcessDefinition.WorkflowClassVO.DisplayName);
			}

			//Add case name to path value
			if (vo.ProcessPath != null)
			{
				// The process name is appended when splitting on slashes gives exactly two parts.
				// "App/" splits into "App" and an empty part and gets the name appended, while
				// "App/Sub/" gives three parts and stays as it is.
				if (vo.ProcessPath.Split('/').Length == 2)
					vo.ProcessPath += vo.Process;
			}

			//Gets favorite info
			IsFavoriteInfo infofav = new IsFavoriteInfo();
			infofav = fac.IsFavorite(idCase.ToString(), FavoritesTypes.CASES, this._credential.UserId);
			vo.IsFavorite = infofav.IsFavorite;
			vo.GuidFavorite = infofav.GuidFavorite;

			//Gets current state

			if (drTaskList != null && drTaskList.Count > 0)
			{
				foreach (DataRow currentDrTask in drTaskList)
				{
					// Per-row due date, with DateTime.MinValue for a null cell as in the summary
					// date.
					DateTime estimatedDate = currentDrTask["WiEstimatedSolutionDate"] == null || currentDrTask["WiEstimatedSolutionDate"] is DBNull ?
						DateTime.MinValue : Convert.ToDateTime(currentDrTask["WiEstimatedSolutionDate"]);

					// The work item is found on the process by idWorkitem. The row supplies only
					// ids, the due date, the plan GUID and an optional CurrentTask title.
					var workItem = pi.getWorkItemById(Convert.ToInt64(currentDrTask["idWorkitem"].ToString()));

					int idTask = 0;
					string taskDescription = string.Empty;
					string taskURL = string.Empty;
					var task = workItem.Task;
					// Removes backslashes from the task's display name on the loaded object
					// itself, matching the stripping of CurrentTask in GetDataRow.
					task.DisplayName = task.DisplayName.Replace("\\", "");
					WorkItemInfo wii;
					var taskType = task.TaskType;
					var isEvent = taskType == ETaskType.Event || taskType == ETaskType.AttachedEvent;
					// Counts direct assignment or delegation; see the public
					// IsCurrentUserInWorkitem overloads.
					var iamInWorkitem = IsCurrentUserInWorkitem(workItem, _credential);

					var reassign = task.AllowsReassign && iamInWorkitem;

					// Manual tasks are plan activities. The activity named by guidActivityPlan
					// gives the title and the description, the state text is empty and the task id
					// is 0.
					if (taskType == ETaskType.ManualTask)
					{
						PrireNor.Web.Interfaces.Plans.Model.Activity plan =
							_planManager.GetActivity(Guid.Parse(currentDrTask["guidActivityPlan"].ToString()));
						var activity = new ActivitySummary
						{
							Name = plan.Name,
							Guid = plan.Id
						};

						taskDescription = plan.Name;

						wii = new WorkItemInfo(
							Convert.ToInt64(currentDrTask["idWorkitem"].ToString()),
							taskDescription,
							string.Empty,
							taskDescription,
							estimatedDate,
							0,
							isEvent,
							taskURL,
							reassign,
							iamInWorkitem,
							_credential,
							task.AllowReleaseActivity,
							task.AllowCancelCase)
						{
							Activity = activity
						};

					}
					else if (task.IdAdhocTask.HasValue)
					{
						// Ad hoc tasks take reassignment from the live task permission instead of
						// the task flag and the caller's presence, and a missing permission means
						// false. pi.IdAdhocProcess.Value throws InvalidOperationException if the
						// process has no ad hoc id.
						var permission = _liveProcessTaskService.GetTask(pi.IdAdhocProcess.Value, task.IdAdhocTask.Value);
						reassign = permission?.AllowReassign ?? false;

						wii = new WorkItemInfo(
							Convert.ToInt64(currentDrTask["idWorkitem"].ToString()),
							task.DisplayName,
							_caseUtil.GetAdhocCaseState(estimatedDate, pi.IdAdhocProcess.Value),
							task.Description,
							estimatedDate,
							0,
							isEvent,
							task.HelpURL,
							reassign,
							iamInWorkitem,
							_credential,
							task.AllowReleaseActivity,
							task.AllowCancelCase)
						{
							GuidAdhocTask = task.IdAdhocTask.Value
						};
					}
					else
					{
						// Regular tasks: when the row has a CurrentTask column, its text replaces
						// the task's display name as the title.
						idTask = Convert.ToInt32(currentDrTask["idTask"].ToString());
						taskDescription = GetTaskDescription(task);
						taskURL = GetTaskUrl(task);
						if (currentDrTask.Table.Columns.Contains("CurrentTask"))
						{
							wii = new WorkItemInfo(
								Convert.ToInt64(currentDrTask["idWorkitem"].ToString()),
								currentDrTask["CurrentTask"].ToString(),
								_caseUtil.GetState(estimatedDate, pi.ProcessDefinition.Id),
								taskDescription,
								estimatedDate,
								idTask,
								isEvent,
								taskURL,
								reassign,
								iamInWorkitem,
								_credential,
								task.AllowReleaseActivity,
								task.AllowCancelCase);
						}
						else
						{
							wii = new WorkItemInfo(
								Convert.ToInt64(currentDrTask["idWorkitem"].ToString()),
                                task.DisplayName,
								_caseUtil.GetState(estimatedDate, pi.ProcessDefinition.Id),
								taskDescription,
								estimatedDate,
								idTask,
								isEvent,
								taskURL,
								reassign,
								iamInWorkitem,
								_credential,
								task.AllowReleaseActivity,
								task.AllowCancelCase
								);
						}

					}

					// These fields are filled for every branch; the entry date goes through
					// GetUserTimeZoneDate.
					wii.GuidWorkItem = workItem.Guid;
					wii.EntryDateWorkItem = GetUserTimeZoneDate(workItem.EntryDate);
					wii.TaskType = task.TaskType;
					wii.MobileAccess = task.MobileAccess;
					// Sharing needs the share feature shown and enabled and the caller in the work
					// item. The GUID overload sets neither CanShareActivity nor IsShared.
					wii.CanShareActivity = ShareActivity.ShowIcon && ShareActivity.IsEnabled && iamInWorkitem;
					wii.IsShared = workItem.IsShared;
					vo.CurrentState.Add(wii);
				}
			}
			return vo;
		}

		/// <summary>
		/// GUID-keyed twin of the method above. It reads idCase from the row itself and looks up
		/// the creator and the case info view by GUID. It also differs in two ways: ad hoc tasks
		/// keep the task's own reassign rule, and the sharing fields are not set.
		/// </summary>
		private CaseSummary GetCaseValue(Guid guid, DataRow drCase, List<DataRow> drTaskList)
		{
			DataRow drTask = null;
			if (drTaskList != null && drTaskList.Count > 0)
			{
				drTask = drTaskList[0];
			}

			if (drCase == null)
			{
				throw new BaseHandlerException(500, "Imposible to Get Cases Data");
			}

			var wfBiz = new CItemWFBiz();
			var vo = new CaseSummary(_credential);
			PrireNor.BL.User.CUser oUser = wfBiz.GetUserByGuid(guid);
			DataRow drCaseInfo = null;

			int idParentCase = -1;

			vo.CaseNumber = drCase["RADNUMBER"].ToString();
			// The row must carry an idCase column, because the favorites check, the process load
			// and each later lookup use this id.
			int idCase = Convert.ToInt32(drCase["idCase"]);

			if (drCase.Table.Columns.Contains("CASCREATIONDATE"))
			{
				vo.CreationDate = Convert.ToDateTime(drCase["CASCREATIONDATE"]);
			}
			else
			{
				if (drCaseInfo == null)
				{
					// The fallback view is fetched by GUID here, with the same load-once rule as
					// in the int overload.
					drCaseInfo = wfBiz.GetCaseInfoView(guid);
				}
				vo.CreationDate = Convert.ToDateTime(drCaseInfo["CASCREATIONDATE"]);
			}
			if (drCase.Table.Columns.Contains("CASSOLUTIONDATE"))
			{
				vo.SolutionDate = Convert.ToDateTime(drCase["CASSOLUTIONDATE"]);
			}
			else
			{
				if (drCaseInfo == null)
				{
					drCaseInfo = wfBiz.GetCaseInfoView(guid);
				}
				vo.SolutionDate = Convert.ToDateTime(drCaseInfo["CASSOLUTIONDATE"]);
			}

			if (drCase.Table.Columns.Contains("IDPLAN") && drCase["IDPLAN"] != DBNull.Value)
			{
				vo.IdPlan = Guid.Parse(drCase["IDPLAN"].ToString());
			}
			else if (drCase.Table.Columns.Contains("GUIDADHOCPROCESS") && drCase["GUIDADHOCPROCESS"] != DBNull.Value)
			{
				vo.IdAdhocProcess = Guid.Parse(drCase["GUIDADHOCPROCESS"].ToString());
			}
			else
			{
				if (drCase.Table.Columns.Contains("BAWORKFLOWPATH"))
				{
					vo.ProcessPath = drCase["BAWORKFLOWPATH"].ToString();
				}
				else
				{
					if (drCaseInfo == null)
					{
						drCaseInfo = wfBiz.GetCaseInfoView(guid);
					}
					int idwfclass = wfBiz.GetIdWFClass(Convert.ToInt32(drCaseInfo["idWorkflow"].ToString()));
					vo.ProcessPath = CApplicationUtils.GetElementPath(idwfclass, true);
                }
				if (drCase.Table.Columns.Contains("WFCLSDISPLAYNAME"))
				{
                    vo.Process = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
						GetStringMetadata(new Guid(drCase["guidWFClass"].ToString()), "DisplayName",
										  drCase["WFCLSDISPLAYNAME"].ToString());
                }
			}
			if (drCase.Table.Columns.Contains("IDPARENTCASE"))
			{
				if (drCase["IDPARENTCASE"] != null && drCase["IDPARENTCASE"].ToString().Length > 0)
					idParentCase = Convert.ToInt32(drCase["IDPARENTCASE"].ToString());
			}
			else
			{
				if (drCaseInfo == null)
				{
					drCaseInfo = wfBiz.GetCaseInfoView(guid);
				}

				if (drCaseInfo["IDPARENTCASE"] != null && drCaseInfo["IDPARENTCASE"].ToString().Length > 0)
					idParentCase = Convert.ToInt32(drCaseInfo["IDPARENTCASE"].ToString());
			}
			if (drTask != null)
			{
				if (drTask["WiEstimatedSolutionDate"] == null
					|| drTask["WiEstimatedSolutionDate"] is DBNull)
				{
					vo.EstimatedSolutionDate = DateTime.MinValue;
				}
				else
				{
					vo.EstimatedSolutionDate = Convert.ToDateTime(drTask["WiEstimatedSolutionDate"]);
				}
			}
			else
			{
				vo.EstimatedSolutionDate = null;
			}
			vo.IdCase = idCase;
			vo.CreatedBy = GetCreatedBy(oUser);
			vo.CaseDescription = "";
			vo.IsOpen = wfBiz.IsCaseOpen(idCase);
			vo.IdParentCase = idParentCase;
			vo.RadNumberParentCase = string.Empty;
			vo.ParentDisplayName = string.Empty;
			if (idParentCase > 0)
			{
				var parentProcessVO = CProcessManager.getProcessInstance(_credential, idParentCase);
				vo.ParentDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					GetStringMetadata(parentProcessVO.ProcessDefinition.GuidWfClass, "DisplayName",
										  parentProcessVO.ProcessDefinition.WorkflowClassVO.DisplayName);
				vo.RadNumberParentCase = parentProcessVO.RadicationNumber;
				vo.CanAccesToParentProcess = this.CanAccesToParentProcess(this._credential, parentProcessVO);
			}

			//Gets aborted process info
			vo.IsAborted = false;
			if (drCase.Table.Columns.Contains("IDCASESTATE") &&
				drCase["IDCASESTATE"] != null &&
				Convert.ToInt32(drCase["IDCASESTATE"].ToString()) == (Int32)EProcessState.Aborted)
			{
				var abortReasonService = new AbortReasonServiceFactory();
				vo.AbortReason = abortReasonService.GetCaseAbortReason(idCase);
				vo.IsAborted = true;
			}

			// This instance supplies the definition data and each work item, exactly as in the int
			// overload.
			CProcess pi = CProcessManager.getProcessInstance(_credential, idCase);
			vo.HelpUrl = pi.ProcessDefinition.HelpURL;
			vo.HasGlobalForm = pi.ProcessDefinition.HasSummaryForm;
			vo.IsDelegatedCase = this.IsDelegatedCase(pi);
			if (vo.Process == null)
			{
				vo.Process = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.
					GetStringMetadata(pi.ProcessDefinition.GuidWfClass, "DisplayName",
										  pi.ProcessDefinition.WorkflowClassVO.DisplayName);
			}

			//Add case name to path value
			if (vo.ProcessPath != null)
			{
				if (vo.ProcessPath.Split('/').Length == 2)
					vo.ProcessPath += vo.Process;
			}

			//Gets favorite info
			IsFavoriteInfo infofav = new IsFavoriteInfo();
			infofav = fac.IsFavorite(idCase.ToString(), FavoritesTypes.CASES, this._credential.UserId);
			vo.IsFavorite = infofav.IsFavorite;
			vo.GuidFavorite = infofav.GuidFavorite;

			//Gets current state

			if (drTaskList != null && drTaskList.Count > 0)
			{
				foreach (DataRow currentDrTask in drTaskList)
				{
					DateTime estimatedDate = currentDrTask["WiEstimatedSolutionDate"] == null || currentDrTask["WiEstimatedSolutionDate"] is DBNull ?
						DateTime.MinValue : Convert.ToDateTime(currentDrTask["WiEstimatedSolutionDate"]);

					var workItem = pi.getWorkItemById(Convert.ToInt64(currentDrTask["idWorkitem"].ToString()));
					int idTask = 0;
					string taskDescription = string.Empty;
					string taskURL = string.Empty;
					var task = workItem.Task;
					task.DisplayName = task.DisplayName.Replace("\\", "");

					WorkItemInfo wii;
					var taskType = task.TaskType;
					var isEvent = taskType == ETaskType.Event || taskType == ETaskType.AttachedEvent;
					var iamInWorkitem = IsCurrentUserInWorkitem(workItem, _credential);

					var reassign = task.AllowsReassign && iamInWorkitem;

					if (taskType == ETaskType.ManualTask)
					{
						PrireNor.Web.Interfaces.Plans.Model.Activity plan =
							_planManager.GetActivity(Guid.Parse(currentDrTask["guidActivityPlan"].ToString()));
						var activity = new ActivitySummary
						{
							Name = plan.Name,
							Guid = plan.Id
						};

						taskDescription = plan.Name;

						wii = new WorkItemInfo(
							Convert.ToInt64(currentDrTask["idWorkitem"].ToString()),
							taskDescription,
							string.Empty,
							taskDescription,
							estimatedDate,
							0,
							isEvent,
							taskURL,
							reassign,
							iamInWorkitem,
							_credential,
							task.AllowReleaseActivity,
							task.AllowCancelCase)
						{
							Activity = activity
						};
					}
					else if (task.IdAdhocTask.HasValue)
					{
						// Reassignment stays the task flag combined with the caller's presence;
						// the live ad hoc permission is not consulted here.
						wii = new WorkItemInfo(
							Convert.ToInt64(currentDrTask["idWorkitem"].ToString()),
							task.DisplayName,
							_caseUtil.GetAdhocCaseState(estimatedDate, pi.IdAdhocProcess.Value),
							task.Description,
							estimatedDate,
							0,
							isEvent,
							task.HelpURL,
							reassign,
							iamInWorkitem,
							_credential,
							task.AllowReleaseActivity,
							task.AllowCancelCase)
						{
							GuidAdhocTask = task.IdAdhocTask.Value
						};
					}
					else
					{
						idTask = Convert.ToInt32(currentDrTask["idTask"].ToString());
						taskDescription = GetTaskDescription(task);
						taskURL = GetTaskUrl(task);
						if (currentDrTask.Table.Columns.Contains("CurrentTask"))
						{
							wii = new WorkItemInfo(
								Convert.ToInt64(currentDrTask["idWorkitem"].ToString()),
								currentDrTask["CurrentTask"].ToString(),
								_caseUtil.GetState(estimatedDate, pi.ProcessDefinition.Id),
								taskDescription,
								estimatedDate,
								idTask,
								isEvent,
								taskURL,
								reassign,
								iamInWorkitem,
								_credential,
								task.AllowReleaseActivity,
								task.AllowCancelCase);
						}
						else
						{
							wii = new WorkItemInfo(
								Convert.ToInt64(currentDrTask["idWorkitem"].ToString()),
								task.DisplayName,
								_caseUtil.GetState(estimatedDate, pi.ProcessDefinition.Id),
								taskDescription,
								estimatedDate,
								idTask,
								isEvent,
								taskURL,
								reassign,
								iamInWorkitem,
								_credential,
								task.AllowReleaseActivity,
								task.AllowCancelCase
								);
						}

					}

					wii.GuidWorkItem = workItem.Guid;
					wii.EntryDateWorkItem = GetUserTimeZoneDate(workItem.EntryDate);
					wii.TaskType = task.TaskType;
					wii.MobileAccess = task.MobileAccess;
					// CanShareActivity and IsShared keep whatever the WorkItemInfo constructor
					// gave them.
					vo.CurrentState.Add(wii);
				}
			}
			return vo;
		}

		/// <summary>
		/// Formats the date with the query helper and parses the text back. If parsing fails under
		/// the current culture, the original server date is returned.
		/// </summary>
		private DateTime GetUserTimeZoneDate(DateTime date)
		{
			var formattedDate = _util.FormatDate(date);
			DateTime userDate;
			if (!DateTime.TryParse(formattedDate, out userDate))
			{
				userDate = date;
			}
			return userDate;
		}
		/// <summary>
		/// Determines whether the user can access the parent process.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="parentProcessVO">The parent process VO.</param>
		/// <returns></returns>
		private Boolean CanAccesToParentProcess(CCredential credential, CProcess parentProcessVO)
		{
			// Starts from true and denies access only when all of the following hold. The caller
			// is not in the BAAdministrator role, and the parent exists with a positive id. The
			// caller is neither an assignee nor a delegate of one, the access type is not Public,
			// and IsAccessGranted refuses the caller for the parent's access id.
			Boolean canAccess = true;
			if (!credential.IsInRole("BAAdministrator") && null != parentProcessVO && parentProcessVO.Id > 0)
			{
				if (!isAssignee(credential.UserId, parentProcessVO) && !isDelegateOfCurrentAssignee(credential, parentProcessVO))
				{
					// The access manager is disposed on leaving the block, including when
					// IsAccessGranted throws.
					using (var caseAccess = new CaseAccessManager())
					{
						if (parentProcessVO.ProcessDefinition.CaseAccessType != ECaseAccessType.Public)
						{
							if (!caseAccess.IsAccessGranted(parentProcessVO.IdCaseAccess, credential.UserId))
								canAccess = false;
						}
					}
				}
			}
			return canAccess;
		}


		/// <summary>
		/// Gets the created by.
		/// </summary>
		/// <param name="oUser">The o user.</param>
		/// <returns></returns>
		private CreatedBy GetCreatedBy(PrireNor.BL.User.CUser oUser)
		{
			// Positional mapping of the user's sSAMAccountName, Username and idUser into
			// CreatedBy.
			return new CreatedBy(oUser.sSAMAccountName, oUser.Username, oUser.idUser);
		}

		/// <summary>
		/// Gets the data row.
		/// </summary>
		/// <param name="guid">The unique identifier.</param>
		/// <param name="dt">The dt.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns></returns>
		public List<System.Data.DataRow> GetDataRow(Guid guid, DataTable dt, string fieldName)
		{
			// Collects the rows whose fieldName cell matches guid as text, and returns null, not
			// an empty list, when none match.
			var dr = new List<System.Data.DataRow>();

			foreach (DataRow row in dt.Rows)
			{
				// Deleted rows are skipped because reading their values throws
				// DeletedRowInaccessibleException.
				if (row.RowState != DataRowState.Deleted)
				{
					if (row[fieldName].ToString() == guid.ToString())
					{
						if (row.Table.Columns.Contains("CurrentTask"))
						{
							// Strips backslashes from CurrentTask inside the caller's table, so
							// the change persists after the call and marks the row as modified.
							row["CurrentTask"] = row["CurrentTask"]?.ToString().Replace("\\", "");
						}
						dr.Add(row);
					}
				}
			}
			if (dr.Count == 0)
			{
				return null;
			}
			return dr;
		}
		/// <summary>
		/// Gets the data row.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="dt">The dt.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns></returns>
		public List<System.Data.DataRow> GetDataRow(int idCase, DataTable dt, string fieldName)
		{
			var dr = new List<System.Data.DataRow>();

			foreach (DataRow row in dt.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					// The cell is converted through its text, so a DBNull cell gives an empty
					// string and makes Convert.ToInt32 throw FormatException.
					int iCase = Convert.ToInt32(row[fieldName].ToString());
					if (idCase == iCase)
					{
						if (row.Table.Columns.Contains("CurrentTask"))
						{
							row["CurrentTask"] = row["CurrentTask"]?.ToString().Replace("\\", "");
						}
						dr.Add(row);
					}
				}
			}
			if (dr.Count == 0)
			{
				return null;
			}
			return dr;
		}

		/// <summary>
		/// Gathers, in list order, the display name, value and data type of each customized field
		/// for idCase into three parallel lists of equal length. The whole list is scanned once for
		/// each sub-process.
		/// </summary>
		private CustomizedSubProcessInfoVO GetMetadataObject(int idCase, List<CustomizedSubProcessInfo> custSubProInfo)
		{
			CustomizedSubProcessInfoVO meta = new CustomizedSubProcessInfoVO();
			List<string> custFields = new List<string>();
			List<object> custData = new List<object>();
			List<string> custDataTypes = new List<string>();
			foreach (CustomizedSubProcessInfo item in custSubProInfo)
			{
				if (idCase == item.IdCase)
				{
					custFields.Add(item.ColumnDisplayName);
					custData.Add(item.Value);
					custDataTypes.Add(item.ColumnDataType);
				}
			}
			meta.CustomizedFields = custFields;
			meta.CustomizedData = custData;
			meta.CustomizedDataTypes = custDataTypes;

			return meta;
		}

		/// <summary>
		/// Gets the task description.
		/// </summary>
		/// <param name="task">The task.</param>
		/// <returns></returns>
		private string GetTaskDescription(CTask task)
		{
			// The description is read from task metadata by GUID, not from the task object.
			var description = CTaskMetadataHelper.GetDescription(task.Guid);
			return description;
		}

		private string GetTaskUrl(CTask task)
		{
			return task.HelpURL;
		}

		/// <summary>
		/// Users the interaction task type.
		/// </summary>
		/// <param name="taskType">Type of the task.</param>
		/// <returns></returns>
		private bool UserInteractionTaskType(ETaskType taskType)
		{
			// Types kept by the folded activity log are attached events, sub-process attached
			// events, plain tasks, sub-processes, plan activities and modules. GetCaseActivityLog
			// passes over any other type.
			switch (taskType)
			{
				case ETaskType.AttachedEvent:
				case ETaskType.SubProcessAttachedEvent:
				case ETaskType.Plain:
				case ETaskType.SubProcess:
				case ETaskType.PlanActivity:
				case ETaskType.Module:
					return true;
				default: return false;
			}
		}

		private void SetGlobalization()
		{
			// Only a non-null credential yields a converter, using the credential's TimeZoneName.
			if (_credential != null)
				_globalization = new CBLGlobalization(_credential.TimeZoneName, "");
		}

		private DateTime GetGlobalizationDate(DateTime dtDate)
		{
			// Returns the date unchanged when no converter exists.
			if (_globalization != null)
				return _globalization.ServerDateToClientDate(dtDate);
			else
				return dtDate;
		}

		/// <summary>
		/// Direct assignment is checked first; the delegation manager is queried only when the
		/// caller is not an assignee.
		/// </summary>
		public bool IsCurrentUserInWorkitem(CWorkItem workitem, CCredential user)
		{
			bool isInWorkitem = IsCurrentUserInWorkitem(workitem, user.UserId);

			if (!isInWorkitem)
			{
				//check if is delegate of workitem assigned
				if (IsDelegateOfCurrentWorkItem(workitem, user))
					isInWorkitem = true;
			}

			return isInWorkitem;
		}

		/// <summary>
		/// Linear scan of the work item's assignees by user id.
		/// </summary>
		private bool IsCurrentUserInWorkitem(CWorkItem workitem, int idUser)
		{
			foreach (CUser assignee in workitem.Assignees)
			{
				if (assignee.Id == idUser)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same rule for flat work items, which carry their workflow class id directly.
		/// </summary>
		public bool IsCurrentUserInWorkitem(CWorkItemFlat workitem, CCredential user)
		{
			bool isInWorkitem = IsCurrentUserInWorkitem(workitem, user.UserId);

			if (!isInWorkitem)
			{
				//check if is delegate of workitem assigned
				if (IsDelegateOfCurrentWorkItem(workitem, user))
					isInWorkitem = true;
			}

			return isInWorkitem;
		}
		private bool IsCurrentUserInWorkitem(CWorkItemFlat workitem, int idUser)
		{
			foreach (CUser assignee in workitem.Assignees)
			{
				if (assignee.Id == idUser)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsDelegateOfCurrentWorkItem(CWorkItem workitem, CCredential credential)
		{
			// Asks who has delegated to the caller within this work item's workflow class. Returns
			// true when any of those users is assigned to the work item; an empty list gives
			// false.
			var delegatedUsers = _userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, workitem.Process.ProcessDefinition.WorkflowClassId);
			if (delegatedUsers.Any(delegatedUserId => IsCurrentUserInWorkitem(workitem, delegatedUserId)))
				return true;
			return false;
		}

		public bool IsDelegateOfCurrentWorkItem(CWorkItemFlat workitem, PrireNor.Authentication.CCredential credential)
		{
			var delegatedUsers = _userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, workitem.IdWFClass);
			if (delegatedUsers.Any(delegatedUserId => IsCurrentUserInWorkitem(workitem, delegatedUserId)))
				return true;
			return false;
		}
		/// <summary>
		/// Scans each current work item of the process. The method is virtual, so a subclass can
		/// change the rule that the access and delegation checks use.
		/// </summary>
		public virtual bool isAssignee(int idUser, CProcess m_pInfo)
		{
			foreach (CWorkItem workItem in m_pInfo.CurrentWorkItems)
			{
				foreach (CUser user in workItem.Assignees)
				{
					if (user.Id == idUser)
					{
						return true;
					}
				}
			}

			return false;
		}

		public virtual bool isDelegateOfCurrentAssignee(CCredential credential, CProcess m_pInfo)
		{
			// True when a user who delegated to the caller in this workflow class is assigned to
			// any current work item.
			var delegatedUsers = _userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, m_pInfo.ProcessDefinition.WorkflowClassId);
			if (delegatedUsers.Any(delegatedUserId => isAssignee(delegatedUserId, m_pInfo)))
				return true;
			return false;
		}

		/// <summary>
		/// A case counts as delegated only while it is running or not initiated, has at least one
		/// current work item, and the caller is not assigned directly. Someone who delegated to the
		/// caller must also be assigned. A direct assignee gets false even if also a delegate.
		/// </summary>
		private bool IsDelegatedCase(CProcess process)
		{
			if (process.ProcessState == EProcessState.Running || process.ProcessState == EProcessState.NotInitiated)
			{
				if (process.CurrentWorkItems.Count > 0 && !this.isAssignee(_credential.UserId, process))
				{
					return this.isDelegateOfCurrentAssignee(_credential, process);
				}
			}
			return false;
		}

		/// <summary>
		/// Maps by column name, with -1 or empty-string defaults for null cells. AwCurrentRetries
		/// and both dates must not be null.
		/// </summary>
		private AsynchronousActivity AsyncActivity(DataRow row)
		{
			return new AsynchronousActivity
			{
				AsynchWorkItem = Convert.ToInt64(row["idAsynchWorkitem"]),
				RadNumber = !UtilCommons.IsNull(row["radNumber"]) ? row["radNumber"].ToString() : "-1",
				Case = !UtilCommons.IsNull(row["idCase"]) ? Convert.ToInt32(row["idCase"]) : -1,
				WorkItem = !UtilCommons.IsNull(row["idWorkitem"]) ? Convert.ToInt64(row["idWorkitem"]) : -1,
				TskDisplayName = !UtilCommons.IsNull(row["tskDisplayName"]) ? row["tskDisplayName"].ToString() : string.Empty,
				WfClsDisplayName = !UtilCommons.IsNull(row["wfClsDisplayName"]) ? row["wfClsDisplayName"].ToString() : string.Empty,
				AwCurrentRetries = Convert.ToInt32(row["awCurrentRetries"]),
				CreationDate = Convert.ToDateTime(row["awCreationDate"]),
				LastProcessDate = Convert.ToDateTime(row["awLastProcessDate"]),
				WfClass = !UtilCommons.IsNull(row["idWfClass"]) ? Convert.ToInt32(row["idWfClass"]) : -1,
				Application = !UtilCommons.IsNull(row["idApplication"]) ? Convert.ToInt32(row["idApplication"]) : -1
			};
		}

		/// <summary>
		/// Positional twin used by GetAnalysisData: indexes 0 to 10 follow the query's column
		/// order, from idAsynchWorkitem to idApplication. CreationDate is cast directly and must
		/// not be null, while a null last process date becomes null.
		/// </summary>
		private static AsynchronousActivity AsyncActivity(object[] values)
		{
			return new AsynchronousActivity()
			{
				AsynchWorkItem = Convert.ToInt64(values[0]),
				RadNumber = (values[1] == DBNull.Value) ? "-1" : Convert.ToString(values[1]),
				Case = (values[2] == DBNull.Value) ? -1 : Convert.ToInt32(values[2]),
				WorkItem = (values[3] == DBNull.Value) ? -1 : Convert.ToInt64(values[3]),
				TskDisplayName = (values[4] == DBNull.Value) ? "" : Convert.ToString(values[4]),
				WfClsDisplayName = (values[5] == DBNull.Value) ? "" : Convert.ToString(values[5]),
				AwCurrentRetries = Convert.ToInt32(values[6]),
				CreationDate = (DateTime)values[7],
				LastProcessDate = (values[8] != DBNull.Value) ? (DateTime?)(DateTime)values[8] : null,
				WfClass = (values[9] == DBNull.Value) ? -1 : Convert.ToInt32(values[9]),
				Application = (values[10] == DBNull.Value) ? -1 : Convert.ToInt32(values[10])
			};
		}

		private void GetAnalysisData(DataTable dt, PaginationInfo pagInfo, List<AsynchronousActivity> objects)
		{
			// Pages through dt like the log builders, producing one AsynchronousActivity per row
			// on the page.
			for (int i = 0; pagInfo.hasRecords(i); i++)
			{
				var row = dt.Rows[pagInfo.currentIndex(i)];
				var activity = AsyncActivity(row.ItemArray);
				objects.Add(activity);
			}
		}

		/// <summary>
		/// Ignores pagInfo and maps every row.
		/// </summary>
		private static void GetAnalysisDataByTask(DataTable dt, PaginationInfo pagInfo, List<AsynchronousActivity> objects)
		{
			foreach (DataRow row in dt.Rows)
			{
				var activity = AsyncActivityBytask(row);
				objects.Add(activity);
			}
		}

		private static void GetAnalysisDataRpaJob(DataTable dt, PaginationInfo pagInfo, List<AsynchronousRpaJob> objects)
		{
			for (int i = 0; pagInfo.hasRecords(i); i++)
			{
				var row = dt.Rows[pagInfo.currentIndex(i)];
				var rpaJob = AsyncRpaJob(row);
				objects.Add(rpaJob);
			}
		}

		private static void GetAnalysisDataRpaJobByTask(DataTable dt, PaginationInfo pagInfo, List<AsynchronousRpaJob> objects)
		{
			foreach (DataRow row in dt.Rows)
			{
				var rpaJob = AsyncRPAJobByTask(row);
				objects.Add(rpaJob);
			}
		}

		private static AsynchronousRpaJob AsyncRpaJob(DataRow row)
		{
			var rpaJob = new AsynchronousRpaJob
			{
				Id = Convert.ToInt32(row["idJob"]),
				Name = Convert.ToString(row["jobName"]),
				Description = Convert.ToString(row["jobDescription"]),
				Type = Convert.ToInt32(row["jobType"]),
				CreationDate = (DateTime)row["jobCreationDate"],
				Enabled = Convert.ToBoolean(row["jobEnabled"])
			};

			rpaJob.IdCreatorUser = row["idCreatorUser"] != DBNull.Value ? Convert.ToInt32(row["idCreatorUser"]) : -1;
			// DBNull and any value in the DateTime.MaxValue year both become DateTime.MinValue. A
			// value in year 9999 therefore gives MinValue, and any earlier date is kept.
			rpaJob.NextRunTime = row["jobNextRunTime"] != DBNull.Value ? Convert.ToDateTime(row["jobNextRunTime"]).Year != DateTime.MaxValue.Year ? Convert.ToDateTime(row["jobNextRunTime"]) : DateTime.MinValue : DateTime.MinValue;
			rpaJob.Case = Convert.ToInt32(row["idCase"]);
			rpaJob.WorkItem = Convert.ToInt64(row["idWorkItem"]);
			rpaJob.Deleted = Convert.ToBoolean(row["DELETED"]);
			rpaJob.Processing = Convert.ToInt32(row["jobProcessing"]);
			rpaJob.RadNumber = Convert.ToString(row["radNumber"]);
			rpaJob.TaskName = Convert.ToString(row["tskDisplayName"]);
			rpaJob.ProcessName = Convert.ToString(row["wfClsDisplayName"]);

			// Same rule for the last execution date.
			rpaJob.LastProccessDate = row["jobExecutionDate"] != DBNull.Value ? Convert.ToDateTime(row["jobExecutionDate"]).Year != DateTime.MaxValue.Year ? Convert.ToDateTime(row["jobExecutionDate"]) : DateTime.MinValue : DateTime.MinValue;

			return rpaJob;
		}

		/// <summary>
		/// Grouped row with the process and task names, their ids and the per-task count.
		/// </summary>
		private static AsynchronousActivity AsyncActivityBytask(DataRow row)
		{
			return new AsynchronousActivity
			{
				WfClsDisplayName = Convert.ToString(row["wfClsDisplayName"]),
				TskDisplayName = Convert.ToString(row["tskDisplayName"]),
				WfClass = Convert.ToInt32(row["idWFClass"]),
				Task = Convert.ToInt32(row["idTask"]),
				Count = Convert.ToInt32(row["count"])
			};
		}

		private static AsynchronousRpaJob AsyncRPAJobByTask(DataRow row)
		{
			return new AsynchronousRpaJob
			{
				ProcessName = Convert.ToString(row["wfClsDisplayName"]),
				TaskName = Convert.ToString(row["tskDisplayName"]),
				IdWfClass = Convert.ToInt32(row["idWFClass"]),
				IdTask = Convert.ToInt32(row["idTask"]),
				Count = Convert.ToInt32(row["count"])
			};
		}

		/// <summary>
		/// Nine columns, each with a localized label, a type hint and a key.
		/// </summary>
		public List<ColumnsData> getAsyncActivitiesColumnHeaders()
		{
			var columns = new List<ColumnsData>();

			columns.Add(new ColumnsData(CResourceManager.RM.GetString("AsynchDisabledWorkitems_Enable"), "bool", "Enable"));
			columns.Add(new ColumnsData(CResourceManager.RM.GetString("AsynchDisabledWorkitems_ShowLog"), "Button", "ShowLog"));
			columns.Add(new ColumnsData(CResourceManager.RM.GetString("AsynchronousWorkItemRetryLabel"), "Button", "RetryLabel"));
			columns.Add(new ColumnsData(CResourceManager.RM.GetString("AsynchDisabledWorkitems_RadicationNumber"), "long", "idWorkItem"));
			columns.Add(new ColumnsData(CResourceManager.RM.GetString("AsynchDisabledWorkitems_Process"), "string", "tskDisplayName"));
			columns.Add(new ColumnsData(CResourceManager.RM.GetString("AsynchDisabledWorkitems_Activity"), "string", "wfClsDisplayName"));
			columns.Add(new ColumnsData(CResourceManager.RM.GetString("AsynchDisabledWorkitems_CurrentRetries"), "int", "awCurrentRetries"));
			columns.Add(new ColumnsData(CResourceManager.RM.GetString("AsynchDisabledWorkitems_CreationDate"), "date", "CreationDate"));
			columns.Add(new ColumnsData(CResourceManager.RM.GetString("AsynchDisabledWorkitems_LastProcessDate"), "date", "lastProcessDate"));

			return columns;
		}

		public List<AsynchWiretry> getAsynchExecutionLog(DataSet ds, PaginationInfo pagInfo)
		{
			var @object = new List<AsynchWiretry>();

			for (int i = 0; pagInfo.hasRecords(i); i++)
			{
				// Rows come from the ASYNCHWIRETRY table of ds; this method does not set
				// TotalRecords.
				var row = ds.Tables["ASYNCHWIRETRY"].Rows[pagInfo.currentIndex(i)];
				var asynchWirety = SetAsynchWiretry(row);
				@object.Add(asynchWirety);
			}

			return @object;
		}

		private static AsynchWiretry SetAsynchWiretry(DataRow item)
		{
			return new AsynchWiretry()
			{
				IdAsynchWIRetry = Convert.ToInt64(item["IdAsynchWIRetry"]),
				IdAsynchWorkitem = Convert.ToInt64(item["IdAsynchWorkitem"]),
				AwrMessage = item["AwrMessage"].ToString(),
				AwrRetryDate = Convert.ToDateTime(item["AwrRetryDate"])
			};
		}

		/// <summary>
		/// Rewrites the listed date columns of every row in place with the caller's time-zone date.
		/// A null table or column list does nothing, and without a converter the values stay the
		/// same.
		/// </summary>
		private void TransformDateToTimeZoneUser(DataTable data, params string[] columns)
		{
			if (data != null && columns != null)
			{
				var dStr = string.Empty;
				for (int i = 0; i < data.Rows.Count; i++)
				{
					for (int j = 0; j < columns.Length; j++)
					{
						// Each value goes through its string form and back. A null cell is left
						// as null.
						if (data.Rows[i][columns[j]] == DBNull.Value) continue;
						dStr = data.Rows[i][columns[j]].ToString();
						// Convert.ToDateTime reads the text with the current culture, the same
						// culture that ToString used above.
						data.Rows[i][columns[j]] = GetGlobalizationDate(Convert.ToDateTime(dStr));
					}
				}
			}
		}

		#endregion
	}
}
