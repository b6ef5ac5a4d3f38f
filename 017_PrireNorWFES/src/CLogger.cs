/*
 * Records and reads workflow history: transitions, work item and case state changes, entity
 * operations, assignations, reassignments and a per-case work item stack. Writes go through the
 * singleton CLogManager, which hands out a typed log object to fill before write persists it;
 * reads and deletes each open a short-lived CLoggerDA and dispose it after the call. An
 * operation-scoped cache holds per-user assignation counts and last-entry dates, which writers
 * increment or decrement and count readers fill lazily from the database. Completions and
 * reassignments are audited only when an HTTP credential exists, while assignations always emit a
 * ProcessTrackingEvent, falling back to the System names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Text;
using Newtonsoft.Json;

using PrireNor.Defs;
using PrireNor.Log.DA;
using PrireNor.Organization;
using PrireNor.Organization.Calendars;
using PrireNor.Log;
using PrireNor.Cache;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using Prirenor.Interfaces.AssignationLog;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using Prirenor.Injection;
using PrireNor.Authentication.Service;
using System.Web;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using EAssignationLogType = Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.WFES
{
	/// <summary>
	/// Keeps no state except the lazily created user manager; every other member is static and
	/// works through CLogManager, CLoggerDA and the operation cache.
	/// </summary>
	public class CLogger
	{
		/// <summary>
		/// Fallback user name and domain for assignation audit events when HttpContext.Current is
		/// null or the authentication service returns no credential.
		/// </summary>
		public const string SYSTEM_USERNAME = "System";
		public const string SYSTEM_DOMAIN = "System";

		protected PrireNor.Organization.IUserManager userManager;
		/// <summary>
		/// Built on first access from the service locator's user manager factory and reused
		/// afterwards; subclasses may override it.
		/// </summary>
		public virtual PrireNor.Organization.IUserManager UserManager
		{
			get
			{
				if (userManager == null)
				{
					userManager = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Organization.IUserManagerFactory>.Service.CreateUserManager();
				}
				return userManager;
			}
		}

		/// <summary>
		/// Each data-access helper follows one pattern: a new CLoggerDA per call, disposed right
		/// after its single operation.
		/// </summary>
		public static void deleteFromTransitionLog(long idTransitionLog)
		{
			CLoggerDA log = new CLoggerDA();
			log.deleteFromTransitionLog(idTransitionLog);
			log.Dispose();
		}

		/// <summary>
		/// Points an existing transition entry at the work item it led to.
		/// </summary>
		public static void uptadeTransitionLog(long idTransitionLog, long idWorkItemTo)
		{
			CLoggerDA log = new CLoggerDA();
			log.updateTransitionLog(idTransitionLog, idWorkItemTo);
			log.Dispose();
		}

		/// <summary>
		/// A non-null CTransition overrides the separate id: its Id and TransitionType are logged
		/// and iTransitionId is ignored; with a null transition, iTransitionId is used and the type
		/// defaults to Normal.
		/// </summary>
		public static void addToTransitionLog(int iProcId, int iTransitionId, CTransition transition, long idWorkitemFrom, long idWorkitemTo, int iUserId, DateTime dtEntryDate)
		{
			addToTransitionLog(iProcId, (transition != null)?transition.Id:iTransitionId, (transition != null)?transition.TransitionType:ETransitionType.Normal, idWorkitemFrom, idWorkitemTo, iUserId, dtEntryDate);
		}

		public static void addToTransitionLog(int iProcId, int iTransitionId, PrireNor.Defs.ETransitionType transitionType, long idWorkitemFrom, long idWorkitemTo, int iUserId, DateTime dtEntryDate)
		{
			CLogManager logM = CLogManager.getInstance();

			// getLogger returns a log object of the requested kind, cast here to the concrete
			// type; the fields are set and then write persists it.
			CTransitionLog log = (CTransitionLog) logM.getLogger(LogType.TRANSITION_LOG);
			log.idCase = iProcId;
			log.entryDate = dtEntryDate;
			log.idTransition = iTransitionId;
			log.idUser = iUserId;
			log.idWorkitemFrom = idWorkitemFrom;
			log.idWorkitemTo = idWorkitemTo;
			log.transitionType = transitionType;
			logM.write(log);
		}

		/// <summary>
		/// Returns the rows the data layer logs after idWorkitem within case iProcId; the caller
		/// owns the returned DataTable.
		/// </summary>
		public static System.Data.DataTable getWorkItemsFromLogAfter(long idWorkitem, int iProcId)
		{
			CLoggerDA log = new CLoggerDA();
			System.Data.DataTable dtWorkItems = log.getWorkItemsFromLogAfter(idWorkitem, iProcId);
			log.Dispose();
			return dtWorkItems;
		}

		public static System.Data.DataTable getTransitionLog(int idCase)
		{
			CLoggerDA log = new CLoggerDA();
			System.Data.DataTable dtworkItems = log.getTransitionLog(idCase);
			log.Dispose();
			return dtworkItems;
		}

		/// <summary>
		/// Stores dtEntryDate in the operation cache under WIS_DURATION keyed by the work item id,
		/// then writes the state entry.
		/// </summary>
		public static void addToWorkItemStateLog(long idWorkitem, EWorkItemState wiState, int iUserId, DateTime dtEntryDate)
		{
			CLogManager logM = CLogManager.getInstance();

			string key = idWorkitem.ToString();
			CCacheManager.OperationCache.GetData(Cache.CCacheManagerBase.DataInvalidationType.WIS_DURATION, key);
			CCacheManager.OperationCache.Add(Cache.CCacheManagerBase.DataInvalidationType.WIS_DURATION, key, dtEntryDate);

			CWorkItemStateLog log = (CWorkItemStateLog) logM.getLogger(LogType.WORKITEM_STATE_LOG);
			log.idWorkItem = idWorkitem;
			log.workItemState = wiState;
			log.idUser = iUserId;
			log.entryDate = dtEntryDate;
			// Work item state entries carry no duration; only case state entries in
			// addToProcessStateLog compute one.
			log.duration = 0;
			logM.write(log);

			// Searches if exists the credential and its a task finish, for log audit
			if (wiState == EWorkItemState.Completed)
			{
				// With no HTTP context or no credential, the state entry is still written but no
				// completion audit event is sent.
				ICredential credential = TryGetCurrentCredential();

				if (credential != null)
				{
					// The payload is the state log object serialized to JSON, so the values set
					// above travel with the event.
					ProcessTrackingEvent processTrackingEvent = new ProcessTrackingEvent(
						EventSubType.ProcessTracking.TaskFinished,
						JsonConvert.SerializeObject(log),
						credential.UserName,
						credential.Domain);

					ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(processTrackingEvent);
				}
			}
		}

		public static EWorkItemState getLastWorkItemEntryState(long idWorkitem)
		{
			CLoggerDA log = new CLoggerDA();
			EWorkItemState wis = log.getLastWorkItemEntryState(idWorkitem);
			log.Dispose();
			return wis;
		}

		/// <summary>
		/// Each row's user id column goes through Convert.ToInt32, so a DBNull or non-numeric value
		/// throws; duplicates are kept as the query returns them.
		/// </summary>
		public static System.Collections.ArrayList getCaseUsers(string sRadNumber)
		{
			CLoggerDA log = new CLoggerDA();
			System.Collections.ArrayList idUsers = new System.Collections.ArrayList();
			System.Data.DataTable dtUsers = log.getCaseUsers(sRadNumber);

			log.Dispose();

			foreach(DataRow dr in dtUsers.Rows)
			{
				idUsers.Add(Convert.ToInt32(dr[LogConstants.COLIDUSER]));
			}
			if (dtUsers != null)
				dtUsers.Dispose();

			return idUsers;
		}

		/// <summary>
		/// Pushes a work item onto the case's stack with a counter one above the last entry.
		/// ASSIGNED_USER, PALII_DRIVEN and PERSON_DATA tasks push unconditionally, because
		/// stackCount stays at its initial 1; any other task type pushes only when the case already
		/// has at least one stack entry, so those tasks never start a stack.
		/// </summary>
		public static void addToWorkItemStack(int iProcId, long idWorkitem, DateTime dtEntryDate, ETaskType taskType)
		{
			int counter = 1;
			int stackCount = 1;

			switch (taskType)
			{
				case ETaskType.ASSIGNED_USER:
				case ETaskType.PALII_DRIVEN:
				case ETaskType.PERSON_DATA:
					break;

				default:
					stackCount = getStackEntriesCount(iProcId);
					break;
			}

			if(stackCount >= 1)
			{
				CLoggerDA log = new CLoggerDA();
				System.Data.DataTable dtCounter = log.getLastEntryInWorkItemStack(iProcId);

				if(dtCounter.Rows.Count > 0)
				{
					// E.g. a last entry with counter 4 gives this entry 5; an empty stack leaves
					// counter at 1.
					counter = Convert.ToInt32(dtCounter.Rows[0][LogConstants.COLWISCOUNTER]);
					counter++;
				}
				dtCounter.Dispose();
				log.addToWorkItemStack(iProcId, idWorkitem, dtEntryDate, counter);
				log.Dispose();
			}
		}

		/// <summary>
		/// Pops only the top entry: the last entry's counter identifies the row to delete, and an
		/// empty stack is left unchanged.
		/// </summary>
		public static void removeFromWorkItemStack(int iProcId)
		{
			int counter=1;
			CLoggerDA log = new CLoggerDA();
			System.Data.DataTable dtCounter = log.getLastEntryInWorkItemStack(iProcId);

			if(dtCounter.Rows.Count > 0)
			{
				counter = Convert.ToInt32(dtCounter.Rows[0][LogConstants.COLWISCOUNTER]);
				log.removeFromWorkItemStack(iProcId, counter);
			}
			dtCounter.Dispose();

			log.Dispose();
		}

		/// <summary>
		/// Clears every stack entry of the case at once, unlike removeFromWorkItemStack.
		/// </summary>
		public static void removeProcessFromWorkItemStack(int iProcId)
		{
			CLoggerDA log = new CLoggerDA();
			log.removeProcessFromWorkItemStack(iProcId);
			log.Dispose();
		}

		public static int getStackEntriesCount(int iProcId)
		{
			CLoggerDA log = new CLoggerDA();
			int iCount = log.getStackEntriesCount(iProcId);
			log.Dispose();
			return iCount;
		}

		/// <summary>
		/// Logs a case state change with the effective duration that CalendarFacade computes for
		/// the organization between the previous case state entry and dtEntryDate.
		/// </summary>
		public static void addToProcessStateLog(int iProcId, EProcessState procState, int iUserId, DateTime dtEntryDate, COrganization organization)
		{
			CLoggerDA log = new CLoggerDA();
			CalendarFacade calendar = new CalendarFacade();

			// The previous entry date comes from the CASE_DURATION cache slot for this case when
			// present, saving a database read; otherwise from the last case state row.
			object oLastEntry = PrireNor.Cache.CCacheManager.OperationCache.GetData(Cache.CCacheManagerBase.DataInvalidationType.CASE_DURATION, iProcId.ToString());
			DateTime dtLastEntry;
			if(oLastEntry==null)
			{
				dtLastEntry = log.getLastProcessStateLogEntry(iProcId);
			}
			else
			{
				dtLastEntry = Convert.ToDateTime(oLastEntry);
			}

			//Just keep the reference of now time
			PrireNor.Cache.CCacheManager.OperationCache.Add(Cache.CCacheManagerBase.DataInvalidationType.CASE_DURATION, iProcId.ToString(), dtEntryDate);

			// The cache now holds this call's date, so a second state change in the same operation
			// measures from it. DateTime.MinValue marks a case with no earlier entry and gives
			// duration 0, e.g. the first state change of a new case.
			int iDuration = (dtLastEntry == DateTime.MinValue)? 0: Convert.ToInt32(calendar.EfectiveDuration(dtLastEntry, dtEntryDate, organization, null));

			CLogManager logM = CLogManager.getInstance();
			CCaseStateLog procLog = (CCaseStateLog) logM.getLogger(LogType.CASE_STATE_LOG);
			procLog.entryDate = dtEntryDate;
			procLog.idCase = iProcId;
			procLog.processState = procState;
			procLog.idUser = iUserId;
			procLog.duration = iDuration;
			logM.write(procLog);

			log.Dispose();
		}

		public static EProcessState getLastProcessEntryState(int iProcId)
		{
			CLoggerDA log = new CLoggerDA();
			EProcessState ps = log.getLastProcessEntryState(iProcId);
			log.Dispose();
			return ps;
		}

		/// <summary>
		/// idEntLogOpType is cast straight to EntityLogType, so an integer that matches no enum
		/// member is stored as is.
		/// </summary>
		public static void addToEntityLog(int iEntId, int iUserId, long idWorkitem, DateTime dtEntryDate, int idEntLogOpType)
		{
			CLogManager logM = CLogManager.getInstance();
			CEntityLog log = (CEntityLog) logM.getLogger(LogType.ENTITY_LOG);
			log.idEnt = iEntId;
			log.idUser = iUserId;
			log.idWorkItem = idWorkitem;
			log.entryDate = dtEntryDate;
			log.eEntLogOpType = (EntityLogType)idEntLogOpType;
			logM.write(log);
		}

		public static void addToAssignationLog(int iProcDefId, int iProcId, int iTaskId, long idWorkitem, int iUserId, DateTime dtEntryDate)
		{
			// The call below also writes the tracking event.
			addToAssignationLog(iProcDefId, iProcId, iTaskId, idWorkitem, iUserId, dtEntryDate, EAssignationLogType.ASSIGNEES);
		}

		/// <summary>
		/// Order is entry, audit event, then cache: the user's cached workflow and case counts are
		/// incremented only if the user already has a cache object; without one nothing is cached
		/// here and the count readers fill it from the database later.
		/// </summary>
		public static void addToAssignationLog(int iProcDefId, int iProcId, int iTaskId, long idWorkitem, int iUserId, DateTime dtEntryDate, EAssignationLogType assignationLogType)
		{
			internalAddToAssignationLog(iProcDefId, iProcId, iTaskId, idWorkitem, iUserId, dtEntryDate, assignationLogType);

			LogProcessTrackingEvent(iProcDefId, iProcId, iTaskId, idWorkitem, iUserId, dtEntryDate, assignationLogType);

			CAssignationLog uCache = (CAssignationLog)CCacheManager.OperationCache.GetData(PrireNor.Cache.CCacheManager.DataInvalidationType.ASSIGNATION_LOG, iUserId.ToString());
			if(uCache != null){
				uCache.increaseAllCounts(iProcDefId, iProcId);
			}
		}

		/// <summary>
		/// Writes the assignation entry only; callers handle the audit event and the cached counts.
		/// </summary>
		private static void internalAddToAssignationLog(int iProcDefId, int iProcId, int iTaskId, long idWorkitem, int iUserId, DateTime dtEntryDate, EAssignationLogType assignationLogType)
		{
			CLogManager logM = CLogManager.getInstance();
			PrireNor.Log.CAssignationLog log = (PrireNor.Log.CAssignationLog) logM.getLogger(LogType.ASSIGNATION_LOG);
			log.entryDate = dtEntryDate;
			log.idCase = iProcId;
			log.idTask = iTaskId;
			log.idUser = iUserId;
			log.idWorkflow = iProcDefId;
			log.idWorkitem = idWorkitem;
			log.assignationLogType = assignationLogType;

			logM.write(log);
		}

		/// <summary>
		/// sUsersClause is a comma-separated list of user ids, e.g. "12,40,7" writes three entries
		/// of the default ASSIGNEES type.
		/// </summary>
		public static void addToAssignationLog_multiUser(int iProcDefId, int iProcId, int iTaskId, long idWorkitem, string sUsersClause, DateTime dtEntryDate)
		{
			addToAssignationLog_multiUser(iProcDefId, iProcId, iTaskId, idWorkitem, sUsersClause, dtEntryDate, EAssignationLogType.ASSIGNEES);
		}

		public static void addToAssignationLog_multiUser(int iProcDefId, int iProcId, int iTaskId, long idWorkitem, string sUsersClause, DateTime dtEntryDate, EAssignationLogType assignationLogType)
		{
			// Split keeps empty pieces, so an empty string or a trailing comma yields an empty id
			// and Convert.ToInt32 throws FormatException.
			string[] users = sUsersClause.Split(',');
			CAssignationLog uCache;

			// Per user the order differs from the single-user overload: entry, cached count, then
			// audit event. Entries written for earlier ids stay written if a later id fails to
			// convert.
			for(int i=0;i<users.Length;i++)
			{
				internalAddToAssignationLog(iProcDefId, iProcId, iTaskId, idWorkitem, Convert.ToInt32(users[i]), dtEntryDate, assignationLogType);

				uCache = (CAssignationLog)CCacheManager.OperationCache.GetData(PrireNor.Cache.CCacheManager.DataInvalidationType.ASSIGNATION_LOG, users[i]);
				if(uCache != null){
					uCache.increaseAllCounts(iProcDefId, iProcId);
				}

				LogProcessTrackingEvent(iProcDefId, iProcId, iTaskId, idWorkitem, Convert.ToInt32(users[i]), dtEntryDate, assignationLogType);
			}
		}

		/// <summary>
		/// The entry date is stored as oldAssignDate; the entry is written before any audit
		/// attempt.
		/// </summary>
		public static void addToReassignLog(long idWorkitem, int iOldUserId, int iNewUserId, DateTime dtEntryDate, int iAdmonUserId, int iWorkflowId, int iCaseId, int iTaskId)
		{
			CLogManager logM = CLogManager.getInstance();
			CReassignLog log = (CReassignLog)logM.getLogger(LogType.REASSIGN_LOG);
			log.idAdmonUser = iAdmonUserId;
			log.idOldUser = iOldUserId;
			log.idNewUser = iNewUserId;
			log.idWorkitem = idWorkitem;
			log.oldAssignDate = dtEntryDate;
			log.idWorkflow = iWorkflowId;
			log.idCase = iCaseId;
			log.idTask = iTaskId;
			logM.write(log);

			// Searches if exists the credential, for log audit
			ICredential credential = TryGetCurrentCredential();

			// Reassignment is audited only when an HTTP credential exists; the payload is the
			// serialized reassign log object.
			if (credential != null)
			{
				ProcessTrackingEvent processTrackingEvent = new ProcessTrackingEvent(
					EventSubType.ProcessTracking.Reassign,
					JsonConvert.SerializeObject(log),
					credential.UserName,
					credential.Domain);

				ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(processTrackingEvent);
			}
		}

		/// <summary>
		/// Copies only IdUser from each AssignationLogInfo into an ArrayList of boxed ints.
		/// </summary>
		public static System.Collections.ArrayList getAssigneesIdsFromLog(int iProcId, int iTaskId)
		{
			CLoggerDA log = new CLoggerDA();
			System.Collections.ArrayList idUsers = new System.Collections.ArrayList();

			System.Collections.Generic.List<AssignationLogInfo> userAssignationLog = log.getAssigneeIdsFromLog(iProcId, iTaskId);

			log.Dispose();

			foreach (AssignationLogInfo userAssignation in userAssignationLog)
			{
				idUsers.Add(userAssignation.IdUser);
			}
			return idUsers;
		}

		/// <summary>
		/// Memoizes a user's assignation count per workflow definition in the operation cache keyed
		/// by user id. The database is queried only when the user has no cache object or its
		/// ProcDefAssigCount is null; the count is then stored for iProcDefId and the object added
		/// back to the cache.
		/// </summary>
		public static int getAssignationCount(int iUserId, int iProcDefId)
		{
			CAssignationLog auCache = (CAssignationLog)CCacheManager.OperationCache.GetData(PrireNor.Cache.CCacheManager.DataInvalidationType.ASSIGNATION_LOG, iUserId.ToString());
			if(auCache==null || auCache.ProcDefAssigCount==null)
			{
				CLoggerDA log = new CLoggerDA();
				int iAssignationCount = log.getAssignationCount(iUserId, iProcDefId);
				log.Dispose();
				if (auCache == null)
				{
					auCache = new CAssignationLog(iUserId);
				}
				// E.g. user 15 with no cache entry and 3 logged assignations in definition 8 gets
				// a new object holding 3 for 8, and later calls read it without the database.
				auCache.setProcDefAssignationCount(iProcDefId, iAssignationCount);
				CCacheManager.OperationCache.Add(PrireNor.Cache.CCacheManager.DataInvalidationType.ASSIGNATION_LOG, iUserId.ToString(), auCache);
			}
			return auCache.getProcDefAssignationCount(iProcDefId);
		}

		/// <summary>
		/// Same memoization for the count within one case. When the case, and its parent if it is a
		/// sub-case, was created in this operation, no database count is run and the count is
		/// seeded as 0.
		/// </summary>
		public static int getProcessAssignationCount(int iUserId, int iProcId){
			CAssignationLog auCache = (CAssignationLog)CCacheManager.OperationCache.GetData(PrireNor.Cache.CCacheManager.DataInvalidationType.ASSIGNATION_LOG, iUserId.ToString());
			if (auCache == null || auCache.ProcAssigCount==null)
			{
				CLoggerDA log = new CLoggerDA();
				//Solve the case is possible was created in the operation
				//and don't need this extra counting because
				//the whole cache was updated starting with zero
				if (isCreatedInOperation(iProcId)) {
					// Stores a new cache object for the user holding 0 for this case.
					startProcessAssignationCache(iUserId, iProcId);
					return 0;
				}

				int iAssignationCount = log.getProcessAssignationCount(iUserId, iProcId);
				log.Dispose();
				if (auCache == null)
				{
					auCache = new CAssignationLog(iUserId);
				}
				auCache.setProcAssignationCount(iProcId, iAssignationCount);
				CCacheManager.OperationCache.Add(PrireNor.Cache.CCacheManager.DataInvalidationType.ASSIGNATION_LOG, iUserId.ToString(), auCache);
			}
			return auCache.getProcAssignationCount(iProcId);
		}

		/// <summary>
		/// Records the activator through CLogManager and decrements the user's cached counts, the
		/// reverse of the increment done on assignation; users without a cache object are left for
		/// the database to count.
		/// </summary>
		public static void AddActivatorToLog(int iUserId, int iProcId, int iProcDefId, int iTaskId, long idWorkitem)
		{
			CLogManager.getInstance().AddActivatorToLog(iUserId, iProcId, iProcDefId, iTaskId, idWorkitem);
			CAssignationLog auCache = (CAssignationLog)CCacheManager.OperationCache.GetData(PrireNor.Cache.CCacheManager.DataInvalidationType.ASSIGNATION_LOG, iUserId.ToString());
			if(auCache != null){
				auCache.decreaseAllCounts(iProcDefId, iProcId);
			}
		}

		public static int getAssigneeFromLog(long idWorkitem)
		{
			CLoggerDA log = new CLoggerDA();
			int idUser = log.getAssigneeFromLog(idWorkitem);
			log.Dispose();
			return idUser;
		}

		/// <summary>
		/// Takes user ids from the first column of dtUsers and keeps those without cached case
		/// counts, for fillProcessAssignationCache to load in one batch.
		/// </summary>
		public static ArrayList getProcessAssignationNonCachedUsers(DataTable dtUsers)
		{
			ArrayList arUsersNonCached = new ArrayList();
			foreach (DataRow r in dtUsers.Rows)
			{
				int iUserId = Convert.ToInt32(r[0]);
				CAssignationLog auCache = (CAssignationLog)CCacheManager.OperationCache.GetData(PrireNor.Cache.CCacheManager.DataInvalidationType.ASSIGNATION_LOG, iUserId.ToString());
				if (auCache == null || auCache.ProcAssigCount == null)
				{
					arUsersNonCached.Add(iUserId);
				}
			}
			return arUsersNonCached;
		}

		/// <summary>
		/// Loads case counts for the given users with a single query instead of one per user; users
		/// the query returns no row for get no cache object.
		/// </summary>
		public static void fillProcessAssignationCache(ArrayList arUsersNonCached, int iProcId)
		{
			CLoggerDA log = new CLoggerDA();

			//Solve the case is possible was created in the operation
			//and don't need this extra counting because
			//the whole cache was updated starting with zero
			if (isCreatedInOperation(iProcId))
			{
				startProcessAssignationCache(arUsersNonCached, iProcId);
				return;
			}

			List<AssignationUserLogInfo> usersAssignation = log.getUsersProcessAssignationCount(arUsersNonCached, iProcId);
			foreach (AssignationUserLogInfo userAssignation in usersAssignation)
			{
				int iUserId = userAssignation.IdUser;
				int iAssignationCount = userAssignation.ICount;

				// Each user gets a new cache object holding only this case's count.
				CAssignationLog auCache = new CAssignationLog(iUserId);
				auCache.setProcAssignationCount(iProcId, iAssignationCount);
				CCacheManager.OperationCache.Add(PrireNor.Cache.CCacheManager.DataInvalidationType.ASSIGNATION_LOG, iUserId.ToString(), auCache);
			}
		}

		public static void startProcessAssignationCache(ArrayList arUsersNonCached, int iProcId)
		{
			IEnumerator en = arUsersNonCached.GetEnumerator();
			while (en.MoveNext())
			{
				// (int)en.Current unboxes, so the list must hold boxed int values, as
				// getProcessAssignationNonCachedUsers produces.
				startProcessAssignationCache((int)en.Current, iProcId);
			}
		}

		public static void startProcessAssignationCache(int iUserId, int iProcId)
		{
			CAssignationLog auCache = new CAssignationLog(iUserId);
			auCache.setProcAssignationCount(iProcId, 0);
			CCacheManager.OperationCache.Add(PrireNor.Cache.CCacheManager.DataInvalidationType.ASSIGNATION_LOG, iUserId.ToString(), auCache);
		}

		/// <summary>
		/// Check if the case is created in the operation
		/// </summary>
		/// <param name="iProcId"></param>
		/// <returns></returns>
		private static bool isCreatedInOperation(int iProcId)
		{
			// Per the comment below, column 0 of each row is a case id and column 1 its parent,
			// DBNull for a case that is not a sub-case.
			DataTable t = new CLoggerDA().getProcessFamilyIds(iProcId);

			foreach (DataRow dr in t.Rows)
			{
				//check current case
				if (CCacheManager.OperationCache.GetData(PrireNor.Cache.CCacheManager.DataInvalidationType.PROCESS_CREATED_IN_OPERATION, dr[0].ToString()) != null)
				{
					//also is possible are not a sub-case (dr[1] = null)
					if ((dr[1] == DBNull.Value) || (CCacheManager.OperationCache.GetData(PrireNor.Cache.CCacheManager.DataInvalidationType.PROCESS_CREATED_IN_OPERATION, dr[1].ToString()) != null))
					{
						// True as soon as a row's case is flagged PROCESS_CREATED_IN_OPERATION and
						// it has no parent or a flagged parent; a flagged sub-case whose parent is
						// not flagged does not count.
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Obtain the log about who (and how) assigned a work item
		/// </summary>
		/// <param name="iCaseId"></param>
		/// <param name="idWorkitem"></param>
		/// <returns></returns>
		public static System.Xml.XmlDocument getAssignationLog(int iCaseId, long idWorkitem, int iTaskId)
		{
			// Builds AssignationLog, then one workItem element per run of consecutive rows with
			// the same work item, holding assignees, candidates or bestCandidates groups of user
			// elements. Only adjacent rows are merged, so rows must arrive ordered by work item
			// and type, or the same work item appears in several elements.
			long currentWorkItem = 0;
			int currentAssignationLogType = (int)EAssignationLogType.ASSIGNEES;

			StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			DataTable dt = new CLoggerDA().getAssignationLog(iCaseId, idWorkitem, iTaskId);

			sb.Append("<AssignationLog>");

			for (int i = 0; i < dt.Rows.Count; i++)
			{
				currentWorkItem = Convert.ToInt64(dt.Rows[i]["idWorkItem"]);

				// Rows whose work item id is 0 or less produce no output.
				if (currentWorkItem > 0)
				{
					sb.AppendFormat("<workItem id=\"{0}\">", dt.Rows[i]["idWorkItem"]);

					// While there are records with the same work item
					while (true)
					{
						// A null type is read as ASSIGNEES.
						int actualAssignationLogType = UtilCommons.IsNull(dt.Rows[i]["idAssignationLogType"]) == true ? (int)EAssignationLogType.ASSIGNEES : Convert.ToInt32(dt.Rows[i]["idAssignationLogType"]);
						currentAssignationLogType = actualAssignationLogType;

						sb.Append(GetOpenTagAssignationLogType(actualAssignationLogType));

						// While there are records with the same work item and type of assignation log
						while (true)
						{
							// fullName is escaped with SecurityElement.Escape before insertion;
							// idUser uses its default string form.
							sb.AppendFormat("<user><idUser>{0}</idUser><fullName>{1}</fullName><entryDate>{2}</entryDate></user>", dt.Rows[i]["idUser"], System.Security.SecurityElement.Escape(Convert.ToString(dt.Rows[i]["fullName"])), dt.Rows[i]["alEntryDate"]);

							// A missing next row or a null next type counts as ASSIGNEES. A row
							// whose own type is null always closes its group: two null-typed rows
							// for work item 5 give two assignees elements, while two CANDIDATES
							// rows for it share one candidates element.
							int nextAssignationLogType = (i + 1 < dt.Rows.Count && UtilCommons.IsNull(dt.Rows[i + 1]["idAssignationLogType"]) == false) ? Convert.ToInt32(dt.Rows[i + 1]["idAssignationLogType"]) : (int)EAssignationLogType.ASSIGNEES;

							// Next element is the same work item and assignation log type
							if (i + 1 < dt.Rows.Count
								&& Convert.ToInt64(dt.Rows[i + 1]["idWorkItem"]) == currentWorkItem
								&& !(dt.Rows[i]["idAssignationLogType"] == DBNull.Value && currentAssignationLogType == (int)EAssignationLogType.ASSIGNEES)
								&& nextAssignationLogType == currentAssignationLogType)
							{
								i = i + 1;
							}
							else
							{
								break;
							}
						}

						sb.Append(GetCloseTagAssignationLogType(actualAssignationLogType));

						// The next element is the same work item
						if (i + 1 < dt.Rows.Count && Convert.ToInt64(dt.Rows[i + 1]["idWorkItem"]) == currentWorkItem)
						{
							// The next row has the same work item but another type, so a new group
							// opens inside the same workItem element; a different work item ends
							// the element and the outer loop's i++ moves on.
							i = i + 1;
						}
						else
						{
							break;
						}
					}

					sb.Append("</workItem>");
				}
			}

			sb.Append("</AssignationLog>");

			// LoadXml parses the built string and throws XmlException if it is not well-formed.
			XmlDocument xmlDocument = new XmlDocument();
			// The user names are escaped before insertion; the dates are inserted as they are.
			xmlDocument.LoadXml(sb.ToString());

			return xmlDocument;
		}

		/// <summary>
		/// Tries to get the current credential from HTTP context
		/// </summary>
		/// <returns>Returns the credential if exists, else null</returns>
		private static ICredential TryGetCurrentCredential()
		{
			// Outside an HTTP request there is no context, so no credential is sought.
			if (HttpContext.Current == null)
			{
				return null;
			}

			return ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(HttpContext.Current);
		}

		/// <summary>
		/// Logs a process tracking event
		/// </summary>
		/// <param name="iProcDefId">Procedure definition identifier</param>
		/// <param name="iProcId">Procedure identifier</param>
		/// <param name="iTaskId">Task identifier</param>
		/// <param name="idWorkitem">Workitem identifier</param>
		/// <param name="iUserId">User identifier</param>
		/// <param name="dtEntryDate">Entry date</param>
		/// <param name="eAssignationLogType">Event assignation type</param>
		private static void LogProcessTrackingEvent(int iProcDefId, int iProcId, int iTaskId, long idWorkitem, int iUserId, DateTime dtEntryDate, EAssignationLogType eAssignationLogType)
		{
			// Unlike completion and reassignment audits, this event is always logged, using the
			// System fallback names when no credential is found.
			ICredential credential = TryGetCurrentCredential();

			EventSubType.ProcessTracking newEventLogSubType = GetEventLogSubTypeHomologated(eAssignationLogType);

			// The payload is an anonymous object serialized to JSON, with the assignation type
			// written by its enum name.
			string newEventData = JsonConvert.SerializeObject(new
			{
				ProcedureDefinitionIdentifier = iProcDefId,
				ProcedureIdentifier = iProcId,
				TaskIdentifier = iTaskId,
				WorkitemIdentifier = idWorkitem,
				UserIdentifier = iUserId,
				EntryDate = dtEntryDate,
				EventAssignationType = eAssignationLogType.ToString()
			});

			ProcessTrackingEvent processTrackingEvent = new ProcessTrackingEvent(
				newEventLogSubType,
				newEventData,
				credential?.UserName ?? SYSTEM_USERNAME,
				credential?.Domain ?? SYSTEM_DOMAIN);

			ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(processTrackingEvent);
		}

		#region Constant definition

		/// <summary>
		/// It gives the close tag based on an assignation log type
		/// </summary>
		/// <param name="idAssignationLogType">Id of the assignation log type</param>
		/// <returns>The close type xml tag</returns>
		private static string GetCloseTagAssignationLogType(int idAssignationLogType)
		{
			// Only CANDIDATES and BESTCANDIDATES get their own tags; APPLICANTS, REDIRECTORS,
			// ESCALATORS and any undefined id close as assignees. Must stay in step with
			// GetOpenTagAssignationLogType so each group's tags match.
			switch (idAssignationLogType)
			{
				case (int)EAssignationLogType.CANDIDATES:
					return "</candidates>";

				case (int)EAssignationLogType.BESTCANDIDATES:
					return "</bestCandidates>";

				case (int)EAssignationLogType.ASSIGNEES:
				default:
					return "</assignees>";
			}
		}

		/// <summary>
		/// It gives the open tag based on an assignation log type
		/// </summary>
		/// <param name="idAssignationLogType">Id of the assignation log type</param>
		/// <returns>The open type xml tag</returns>
		private static string GetOpenTagAssignationLogType(int idAssignationLogType)
		{
			// Same mapping as GetCloseTagAssignationLogType, so unlisted types open an assignees
			// element.
			switch (idAssignationLogType)
			{
				case (int)EAssignationLogType.CANDIDATES:
					return "<candidates>";

				case (int)EAssignationLogType.BESTCANDIDATES:
					return "<bestCandidates>";

				case (int)EAssignationLogType.ASSIGNEES:
				default:
					return "<assignees>";
			}
		}

		/// <summary>
		/// Gets the event type to register in the audit log based on the assignation log type
		/// </summary>
		/// <param name="assignationLogType">Assignation log type</param>
		/// <returns>Assignation log type of the Audit log</returns>
		private static EventSubType.ProcessTracking GetEventLogSubTypeHomologated(EAssignationLogType assignationLogType)
		{
			// The initial value equals the default branch, so any type not listed, including
			// undefined values, is reported as TaskAssignmentEscalations.
			EventSubType.ProcessTracking eventSubType = EventSubType.ProcessTracking.TaskAssignmentEscalations;

			switch (assignationLogType)
			{
				case EAssignationLogType.ASSIGNEES:
					eventSubType = EventSubType.ProcessTracking.Assignee;
					break;

				case EAssignationLogType.CANDIDATES:
					eventSubType = EventSubType.ProcessTracking.Candidate;
					break;

				case EAssignationLogType.BESTCANDIDATES:
					eventSubType = EventSubType.ProcessTracking.BestCandidate;
					break;

				case EAssignationLogType.APPLICANTS:
					eventSubType = EventSubType.ProcessTracking.TaskAssignmentApplicants;
					break;

				case EAssignationLogType.REDIRECTORS:
					eventSubType = EventSubType.ProcessTracking.TaskAssignmentRedirectors;
					break;

				case EAssignationLogType.ESCALATORS:
				default:
					eventSubType = EventSubType.ProcessTracking.TaskAssignmentEscalations;
					break;
			}

			return eventSubType;
		}


		#endregion
	}
}
