/*
 * Models one running task instance inside a case: it holds the item's state, dates, durations,
 * multi-instance counters and assignees. It keeps a shared work-item cache and the database in
 * step with each change. The constructors load assignees from the operation cache entry "CAS" or
 * from the database, and attach the pre- and post-assignment listeners. SetAssignees and
 * setAssignee choose and persist users, grant case access and refresh that cache entry.
 * processEnter and processExit run the task's event handlers around the process notifications, and
 * processExit ends in closeWorkItem, which completes, persists and deletes the item. The
 * compensation and cancellation methods walk sibling work items that share ParentWorkItemId,
 * rolling back scopes and following exception or compensation transitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

using Prirenor.Injection;

using PrireNor.ContextManager;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Globalization.TimeZone;
using PrireNor.Log.Extended;
using PrireNor.Organization;
using PrireNor.Organization.Calendars;
using PrireNor.Organization.UserDelegate;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using PrireNor.Web.Interfaces.Integration.Messaging;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.WFES.Alerts;
using PrireNor.WFES.DA;
using PrireNor.WFES.ExceptionManagement;
using PrireNor.WFES.Messaging;
using PrireNor.WFES.ProcessEngine.Assignations;
using PrireNor.WFES.ProcessEngine.Data;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using PrireNor.WFES.Timers;
using PrireNor.WFES.TP;
using static PrireNor.WFES.TP.CTPEventListener;
using PrireNor.WFES.WFE.WaitTaskEstimaedSolutionDate;

using LanguageExt;

using Prirenor.UtilCommon;
using PrireNor.Configuration;
using Prirenor.Settings;
using Prirenor.Metadata.ProcessEngine.Assignations;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using EAssignationLogType = Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType;

namespace PrireNor.WFES
{
    /// <summary>
    /// Adds engine behaviour to the value object. Most setters call updateWorkItemCache only when
    /// the value really changes, so the static cache service sees the new values. Database writes
    /// are separate and happen only through persistWorkItem, persistWorkItemAndClose and the direct
    /// data-access calls.
    /// </summary>
    public class CWorkItem : CWorkItemVO
    {
        /// <summary>
        /// Task definition for this item; its TaskType decides which branch the date and duration
        /// setters take: Wait tasks use clock time from now, and other types use calendars from the
        /// entry date.
        /// </summary>
        protected readonly CTask task;
        private readonly CProcess process;
        /// <summary>
        /// Each instance creates its own data-access object, and every database write made by this
        /// class goes through it.
        /// </summary>
        private readonly PrireNor.WFES.DA.CWorkItemDA cWorkItemDA = new CWorkItemDA();
        /// <summary>
        /// Starts true for every new instance; the internal ProcessTransitions setter refreshes the
        /// cache when the value changes.
        /// </summary>
        private bool bProcessTransitions = true;

        /// <summary>
        /// Holds CUser objects and is cast to CUser wherever it is read. New items start with an
        /// empty list; existing ones are loaded by loadCurrentAssignees. Dispose disposes each user
        /// and sets the field to null.
        /// </summary>
        private ArrayList allAssignees;

        /// <summary>
        /// Zero means the item has no parent; closeWorkItem, processExit, isCompensation and the
        /// sibling lookups test for zero before fetching a parent.
        /// </summary>
        private readonly long _idParentWorkitem;
        private readonly long _idParentMultiInstanceWorkItem;

        /// <summary>
        /// In-memory multi-instance counters. Their setters only refresh the cache, and
        /// persistWorkItem writes them. The increase and decrease methods below act on the database
        /// counter directly and leave these fields untouched.
        /// </summary>
        private int iMultiInstanceCurrentCount;
        private int iMultiInstanceEnded;
        private int iMultiInstanceCountToWaitFor;
        /// <summary>
        /// Id of the work item that deferred this one; it is set from the constructors or the
        /// DeferredByWorkItemId setter.
        /// </summary>
        private long _idDeferredByWorkItem;

        /// <summary>
        /// Created on first read of APIWorkItem and reused afterwards.
        /// </summary>
        private CAPIWorkItem apiWorkItem;
        private CWorkItem callerWorkItem;

        /// <summary>
        /// Extension in minutes beyond iDuration. A value of zero or less means no extension, and
        /// SetDuration recomputes the extended date only when the value is positive.
        /// </summary>
        private int iExtendedEstimatedDuration;
        private DateTime dtExtendedEstimatedSolutionDate;

        /// <summary>
        /// Either passed to the two-argument constructor or resolved through the service locator by
        /// the other constructors. sendNotification and SuscribeUsersForNotification use them.
        /// </summary>
        private readonly IUserDelegationManager _userDelegationManager;
        private readonly ISystemMessagesService _systemMessagesService;

        /// <summary>
        /// Raised by SetAssignees before and after assignment. registerEvents attaches the TP
        /// listeners to both events in the two full constructors, so those instances always have
        /// handlers.
        /// </summary>
        public event PreAssignateWorkItem preAssignateWorkItem;
        public event PostAssignateWorkItem postAssignateWorkItem;

        /// <summary>
        ///     Work item continuation is complicated in the scenario where a subprocess issues a cancellation error. In this
        ///     case, the
        ///     work item is modified by the subprocess, but never actually updated... which means we have hit a disconnect between
        ///     the work items within the
        ///     cache, and modified ones outside of it. So, this work item is bound to the process that initally spawns it. Each
        ///     cached work item - when then needed from a
        ///     process - is obtained by the matching process lazyloaded by the parent process.
        /// </summary>
        // each work item changes with different scopes.

        private long _idScope;
        /// <summary>
        /// Cached scope object. The getter fills it lazily from _idScope, and the setter keeps
        /// _idScope in step with it.
        /// </summary>
        private IScopeable m_scope;

        /// <summary>
        /// Reading the property loads the scope on first access through the scope manager. The load
        /// happens only when the id is non-zero and the process definition supports scopes;
        /// otherwise the cached value, which may be null, is returned as it is.
        /// </summary>
        public IScopeable Scope
        {
            get
            {
                // After a successful load m_scope is non-null, so later reads skip the lookup; a
                // failed lookup that is not recovered leaves m_scope null.
                if (m_scope == null && _idScope != 0 && Process.ProcessDefinition.SupportsScopes)
                {
                    try
                    {
                        m_scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.getScope(_idScope)
;

                        // Asynchronous tasks that are not multi-instance switch the scope to an
                        // in-memory history log. This happens only while the static setting is on,
                        // and that setting defaults to true.
                        if (Task.IsAsynchTask && !(Task is MultiInstanceTask) && USE_IN_MEMORY_HISTORY_LOG_FOR_ASYNCH_WORKITEMS)
                        {
                            if (m_scope is IScopeable scopeWFES)
                            {
                                scopeWFES.useInMemoryHistoryLog();
                            }
                        }
                    }
                    catch (ScopeDAException e)
                    {
                        // A ScopeNotFoundException may arrive as the direct inner exception, as
                        // the cause, as the base exception or deeper in the chain. All four are
                        // checked so that each form leads to the case-scope fallback below.
                        if ((e.InnerException is ScopeNotFoundException) ||
                                (e.getCause() is ScopeNotFoundException) ||
                                (e.GetBaseException() is ScopeNotFoundException) ||
                                ExceptionHelper.innerExceptionContainsType<ScopeNotFoundException>(e))
                        {
                            // Recover from a scope error when workflows have been migrated from
                            // 10.8- to 10.8+: In 10.8 workflow scope was the parent of current 
                            // workflow scope, and for each workflow this scope must live as long
                            // as the workflow instance if it has asychronous tasks, but in the 
                            // new approach of 10.8+ scopes the scope of a workflow is the parent
                            // of workflow scopes, i.e, one parent of all workflow instance scopes,
                            // so when a synchronous workflow scope is deleted, instances of 10.8- 
                            // workflows which are not finished instances yet with asynchronous tasks 
                            // their scopes are destroyed when instances were created, to recover 
                            // these instances for continuation we use an artificial scope created in
                            // damigration process in which these instances are associated to it, in 
                            // other words these wil be the children of the artificial scope rather
                            // than children of the original scope which is unexisting, by this way
                            // 10.8- instances scopes can be recovered to be used by asychronous tasks
                            // continuation.
                            m_scope = process.caseScope;
                        }
                        else
                        {
                            // Any other scope access failure propagates to the caller, and m_scope
                            // stays null.
                            throw e;
                        }
                    }
                }

                // Returns null when _idScope is zero or the definition does not support scopes, so
                // callers such as processExit and removeWorkItemScope test for null first.
                return m_scope;
            }

            set
            {
                m_scope = value;
                if (value != null)
                {
                    // Setting a scope stores its id, so a later instance built from that id by the
                    // scope-id constructor can resolve the same scope lazily.
                    _idScope = m_scope.Id;
                }
                else
                {
                    _idScope = 0;
                }
            }
        }

        /// <summary>
        /// New relations
        /// </summary>
        private List<CWorkItem> m_relatedWorkItems;

        /// <summary>
        /// Siblings that share this item's ParentWorkItemId, loaded once and then reused.
        /// compenseRelatedWorkitems removes entries from this same list, so later reads see the
        /// shortened list until the setter replaces it.
        /// </summary>
        public List<CWorkItem> RelatedWorkItems
        {
            get
            {
                if (m_relatedWorkItems == null)
                {
                    // The lookup is keyed by the parent work item id, not by this item's own id,
                    // so this item can appear among its own related items.
                    m_relatedWorkItems = CWorkItemManager.getWorkItemsByParentId(Process, ParentWorkItemId, true);
                }

                return m_relatedWorkItems;
            }

            set
            {
                m_relatedWorkItems = value;
            }
        }

        /// <summary>
        /// If taks define a timer this value will be replaced
        /// </summary>
        private int iTimerEventDuration;

        /// <summary>
        /// CurrentCulture for culture usage
        /// </summary>
        private CultureInfo actualUICulture;

        /// <summary>
        /// For store the culture info according to the assignee user
        /// </summary>
        private CultureInfo assigneeCulture;

        /// <summary>
        /// Created on first use of oUserManager through the user manager factory.
        /// </summary>
        private IUserManager m_oUserManager;
        /// <summary>
        /// Set only by the constructors; no member of this class changes it afterwards.
        /// </summary>
        private bool isShared;

        /// <summary>
        /// The setter logs each (id, state) pair once for the lifetime of the operation cache, even
        /// when the state is not changing. It refreshes the work-item cache only when the state
        /// actually differs.
        /// </summary>
        public override EWorkItemState WorkItemState
        {
            get
            {
                return workItemState;
            }

            set
            {
                //Validate executed List
                //Verify if the current transaction contains the process and the item to mark as executed in the process
                var cacheKey = "WKIPST";
                // The key joins the id and the state name. For example, item 42 set to Active
                // gives "42-Active", so a second Active assignment on item 42 writes no second log
                // entry.
                var keyValue = string.Concat(iId, "-", value);
                var cacheData = PrireNor.Cache.CCacheManager.OperationCache.GetData(cacheKey, keyValue);
                if (cacheData == null)
                {
                    // The log entry records the process's working-credential user and the local
                    // server time.
                    CLogger.addToWorkItemStateLog(iId, value, process.WorkingCredential.UserId, DateTime.Now);
                    PrireNor.Cache.CCacheManager.OperationCache.Add(cacheKey, keyValue, 0);
                }

                if (workItemState != value)
                {
                    workItemState = value;

                    updateWorkItemCache();
                }
            }
        }

        /// <summary>
        /// Changing the entry date refreshes the cache only. The duration and the estimated
        /// solution date are not recomputed here, so set Duration afterwards if they must follow.
        /// </summary>
        public override DateTime EntryDate
        {
            get
            {
                return dtEntryDate;
            }

            set
            {
                if (dtEntryDate != value)
                {
                    dtEntryDate = value;

                    updateWorkItemCache();
                }
            }
        }

        /// <summary>
        /// The setter delegates to SetDuration without forcing, so assigning the current value does
        /// nothing.
        /// </summary>
        public override int Duration
        {
            get
            {
                return iDuration;
            }

            set
            {
                SetDuration(value);
            }
        }

        /// <summary>
        /// Sets the duration to calculate with user's calendar.
        /// </summary>
        /// <param name="newValue">Duration</param>
        /// <param name="forceSet">true: always attempts to assign the selected parameter without validating if it is not assigned yet. </param>
        private void SetDuration(int newValue, bool forceSet = false)
        {
            // Recomputes the estimated solution date, and the extended date if there is an
            // extension, from the new duration. With forceSet it does so even when the duration is
            // unchanged; SetAssignees uses this after the assignees change so the dates follow the
            // new calendars. It then persists the item and refreshes the cache.
            if (iDuration != newValue || forceSet)
            {
                // diff is the change in duration. For example, going from 60 to 90 minutes gives a
                // diff of 30; it is added to a positive extension after the extended date has been
                // computed.
                int diff = newValue - iDuration;
                iDuration = newValue;

                // Wait tasks get their solution date from the wait-task calculator, measured from
                // now and not from the entry date. Their extension is not touched here.
                if (task.TaskType == ETaskType.Wait)
                {
                    IWaitTaskEstimatedSolutionDate wteSolutionDate = WaitTaskEstimatedSolutionDateFactory.Create();

                    dtEstimatedSolutionDate = wteSolutionDate.Calculate(DateTime.Now, newValue, process);
                }
                else
                {
                    var calendarFacade = new CalendarFacade();

                    if (Assignees != null && Assignees.Count > 0)
                    {
                        // assigneesTimeZone returns a zone name only when every assignee with
                        // preferences shares one zone; otherwise it returns an empty string and
                        // server dates are used.
                        string cultureName = assigneesTimeZone(Assignees);

                        if (cultureName.Length > 0)
                        {
                            // The entry date is converted to the shared client zone, working
                            // minutes are counted on the assignees' calendars there, and the
                            // result is converted back to server time, so working hours follow the
                            // assignees' local clock.
                            CTimeZoneManager timeZoneManager = new CTimeZoneManager(cultureName, string.Empty);
                            DateTime clientEntryDate = timeZoneManager.ServerDateToClientDate(dtEntryDate);
                            DateTime clientEstimatedSolution = calendarFacade.SolutionDate(clientEntryDate, iDuration, Assignees, process.Organization);

                            dtEstimatedSolutionDate = timeZoneManager.ClientDateToServerDate(clientEstimatedSolution);

                            if (iExtendedEstimatedDuration > 0)
                            {
                                // The extended date is computed from the new duration plus the old
                                // extension, and only then is the extension shifted by diff. For
                                // example, with duration 60 to 90 and extension 20, the extended
                                // date is entry plus 110 working minutes, and the extension
                                // becomes 50.
                                DateTime clientExtendedEstimatedSolution = calendarFacade.SolutionDate(clientEntryDate, iDuration + iExtendedEstimatedDuration, Assignees, process.Organization);
                                dtExtendedEstimatedSolutionDate = timeZoneManager.ClientDateToServerDate(clientExtendedEstimatedSolution);
                                iExtendedEstimatedDuration += diff;
                            }
                        }
                        else
                        {
                            // The assignees are in differing or unknown zones, so their calendars
                            // are applied directly to the server-time entry date.
                            dtEstimatedSolutionDate = calendarFacade.SolutionDate(dtEntryDate, iDuration, Assignees, process.Organization);
                            if (iExtendedEstimatedDuration > 0)
                            {
                                dtExtendedEstimatedSolutionDate = calendarFacade.SolutionDate(dtEntryDate, iDuration + iExtendedEstimatedDuration, Assignees, process.Organization);
                                iExtendedEstimatedDuration += diff;
                            }
                        }

                    }
                    else
                    {
                        // With no assignees only the organization calendar is used, and no user
                        // preferences are passed.
                        dtEstimatedSolutionDate = calendarFacade.SolutionDate(dtEntryDate, iDuration, process.Organization, null);
                        if (iExtendedEstimatedDuration > 0)
                        {
                            dtExtendedEstimatedSolutionDate = calendarFacade.SolutionDate(dtEntryDate, iDuration + iExtendedEstimatedDuration, process.Organization, null);
                            iExtendedEstimatedDuration += diff;
                        }
                    }
                }

                // persist for sub-process scenarios
                persistWorkItem();

                // The cache is refreshed after the database write, so the cached copy and the
                // stored row carry the same dates.
                updateWorkItemCache();
            }
        }

        /// <summary>
        /// The setter works in reverse of SetDuration: it stores the new date, then derives
        /// iDuration from it in working minutes, and shifts any extension by the change. It runs
        /// only when the date really changes.
        /// </summary>
        public override DateTime EstimatedSolutionDate
        {
            get
            {
                return dtEstimatedSolutionDate;
            }

            set
            {
                if (dtEstimatedSolutionDate != value)
                {
                    dtEstimatedSolutionDate = value;

                    var calendarFacade = new CalendarFacade();

                    // For Wait tasks the duration is counted from now on the organization
                    // calendar, because a wait runs from the present moment.
                    if (task.TaskType == ETaskType.Wait)
                    {
                        // If new estimated solution date is lower than now, set the date as 1 minute after now
                        if (dtEstimatedSolutionDate < DateTime.Now)
                        {
                            // A past date is clamped to one minute from now. For example, setting
                            // 09:00 at 10:00 stores 10:01.
                            dtEstimatedSolutionDate = DateTime.Now.AddMinutes(1);
                        }

                        try
                        {
                            // The duration is measured from now to the clamped date, so a past
                            // value still yields a duration consistent with the stored date.
                            iDuration = (int)calendarFacade.EfectiveDuration(DateTime.Now, dtEstimatedSolutionDate, process.Organization, null);
                            // When the target falls outside working time, one extra minute is
                            // added to the counted duration.
                            if(!calendarFacade.IsWorkingMinute(dtEstimatedSolutionDate,process.Organization))
                            {
                                iDuration++;
                            }
                        }
                        catch
                        {
                            // Any calendar failure leaves int.MaxValue as the duration, marking it
                            // as not computable.
                            iDuration = int.MaxValue;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Keeps the old duration so the extension below can be shifted by
                            // exactly the amount the duration changed.
                            int tmpDuration = iDuration;
                            if (Assignees != null && Assignees.Count > 0)
                            {
                                var cultureName = assigneesTimeZone(Assignees);
                                if (cultureName.Length > 0)
                                {
                                    var timeZoneManager = new CTimeZoneManager(cultureName, string.Empty);
                                    var clientEntryDate = timeZoneManager.ServerDateToClientDate(dtEntryDate);
                                    // Both ends are converted into the assignees' shared zone
                                    // before counting, so working hours are judged in their local
                                    // time.
                                    var clientSolutionDate = timeZoneManager.ServerDateToClientDate(value);
                                    iDuration = (int)calendarFacade.EfectiveDuration(clientEntryDate, clientSolutionDate, Assignees, process.Organization);
                                }
                                else
                                {
                                    iDuration = (int)calendarFacade.EfectiveDuration(dtEntryDate, value, Assignees, process.Organization);
                                }
                            }
                            else
                            {
                                iDuration = (int)calendarFacade.EfectiveDuration(EntryDate, value, process.Organization, null);
                            }

                            if (iExtendedEstimatedDuration > 0)
                            {
                                // Going through the property also recomputes the extended date.
                                // For example, a duration from 60 to 80 with an extension of 30
                                // sets the extension to 50.
                                ExtendedEstimatedDuration = (iDuration - tmpDuration) + ExtendedEstimatedDuration;
                            }
                        }
                        catch
                        {
                            // Same sentinel as the Wait branch: a failed calculation leaves
                            // iDuration at int.MaxValue.
                            iDuration = int.MaxValue;
                        }
                    }
                    // The cache is updated before the database write, the opposite order to
                    // SetDuration.
                    updateWorkItemCache();

                    persistWorkItem();
                }
            }
        }

        public CTask Task
        {
            get
            {
                return task;
            }
        }

        public CProcess Process
        {
            get
            {
                return process;
            }
        }

        /// <summary>
        /// Returns the live list itself, not a copy, so callers that add or remove entries change
        /// this item's assignees directly.
        /// </summary>
        public ArrayList Assignees
        {
            get
            {
                return allAssignees;
            }
        }

        /// <summary>
        /// Gets the value of the flag that defines if the workitem is shared by different users
        /// </summary>
        public bool IsShared
        {
            get
            {
                return isShared;
            }
        }

        /// <summary>
        /// True only when the task's phase is Complete and the case's stack log holds more than two
        /// entries; with exactly two entries going back is refused.
        /// </summary>
        public bool AllowsBack
        {
            get
            {
                bool bAvailable = true;
                bool bStackHasElements = true;

                if (task.Phase.PhaseType != EPhaseType.Complete)
                {
                    bAvailable = false;
                }

                // Simple Push
                // Find if works item stack text has more than a comma (in other case it has only one
                // task)
                if (CLogger.getStackEntriesCount(Process.Id) <= 2)
                {
                    bStackHasElements = false;
                }

                return bAvailable && bStackHasElements;
            }
        }

        public long ParentWorkItemId
        {
            get
            {
                return _idParentWorkitem;
            }
        }

        public long ParentMultiInstanceWorkItemId
        {
            get
            {
                return _idParentMultiInstanceWorkItem;
            }
        }

        /// <summary>
        /// The three multi-instance setters touch only memory and the cache; persistWorkItem sends
        /// their current values to the database.
        /// </summary>
        public int MultiInstanceCurrentCount
        {
            get
            {
                return iMultiInstanceCurrentCount;
            }

            set
            {
                if (iMultiInstanceCurrentCount != value)
                {
                    iMultiInstanceCurrentCount = value;

                    updateWorkItemCache();
                }
            }
        }

        public int MultiInstanceEnded
        {
            get
            {
                return iMultiInstanceEnded;
            }

            set
            {
                if (iMultiInstanceEnded != value)
                {
                    iMultiInstanceEnded = value;

                    updateWorkItemCache();
                }
            }
        }

        public int MultiInstanceCountToWaitFor
        {
            get
            {
                return iMultiInstanceCountToWaitFor;
            }

            set
            {
                if (iMultiInstanceCountToWaitFor != value)
                {
                    iMultiInstanceCountToWaitFor = value;

                    updateWorkItemCache();
                }
            }
        }

        public long DeferredByWorkItemId
        {
            get
            {
                return _idDeferredByWorkItem;
            }

            set
            {
                if (_idDeferredByWorkItem != value)
                {
                    _idDeferredByWorkItem = value;

                    updateWorkItemCache();
                }
            }
        }

        /// <summary>
        /// Wraps this instance in an API object on first use; the object is then reused for every
        /// later read.
        /// </summary>
        public virtual CAPIWorkItem APIWorkItem
        {
            get
            {
                if (apiWorkItem == null)
                {
                    apiWorkItem = new CAPIWorkItem(this);
                }
                return apiWorkItem;
            }
        }

        /// <summary>
        /// Internal flag that refreshes the cache only when the value changes.
        /// </summary>
        internal bool ProcessTransitions
        {
            get
            {
                return bProcessTransitions;
            }

            set
            {
                if (bProcessTransitions != value)
                {
                    bProcessTransitions = value;

                    updateWorkItemCache();
                }
            }
        }

        public CWorkItem CallerWorkItem
        {
            get
            {
                return callerWorkItem;
            }
        }

        /// <summary>
        /// The setter stores the extension and recomputes the extended solution date from it. Wait
        /// tasks use plain clock minutes from now. Other types use the assignees' or the
        /// organization's calendar from the entry date.
        /// </summary>
        public int ExtendedEstimatedDuration
        {
            get
            {
                return iExtendedEstimatedDuration;
            }

            set
            {
                if (iExtendedEstimatedDuration != value)
                {
                    iExtendedEstimatedDuration = value;

                    if (task.TaskType == ETaskType.Wait)
                    {
                        // For example, with a duration of 30 and an extension of 15 the extended
                        // date becomes now plus 45 clock minutes.
                        dtExtendedEstimatedSolutionDate = DateTime.Now.AddMinutes(Convert.ToDouble(value + iDuration));
                    }
                    else
                    {
                        var calendarFacade = new CalendarFacade();

                        // Setting the extension to zero on a non-Wait task leaves the previous
                        // extended date as it is.
                        if (iExtendedEstimatedDuration != 0)
                        {
                            if (Assignees != null && Assignees.Count > 0)
                            {
                                dtExtendedEstimatedSolutionDate = calendarFacade.SolutionDate(dtEntryDate, iExtendedEstimatedDuration + iDuration, Assignees, process.Organization);
                            }
                            else
                            {
                                dtExtendedEstimatedSolutionDate = calendarFacade.SolutionDate(dtEntryDate, iExtendedEstimatedDuration + iDuration, process.Organization, null);
                            }
                        }
                    }
                    updateWorkItemCache();
                }
            }
        }

        /// <summary>
        /// Derives the extension from a given extended date; this is the inverse of the
        /// ExtendedEstimatedDuration setter.
        /// </summary>
        public DateTime ExtendedEstimatedSolutionDate
        {
            get
            {
                return dtExtendedEstimatedSolutionDate;
            }

            set
            {
                if (dtExtendedEstimatedSolutionDate != value)
                {
                    dtExtendedEstimatedSolutionDate = value;

                    if (task.TaskType == ETaskType.Wait)
                    {
                        // Convert.ToInt32 rounds the total minutes to the nearest integer. For
                        // example, a date 100.4 minutes ahead with a duration of 60 gives an
                        // extension of 40.
                        TimeSpan span = value.Subtract(DateTime.Now);
                        try
                        {
                            // An overflowing minute count throws inside Convert.ToInt32 and is
                            // caught below, which stores int.MaxValue.
                            iExtendedEstimatedDuration = Convert.ToInt32(span.TotalMinutes) - iDuration;
                        }
                        catch
                        {
                            iExtendedEstimatedDuration = int.MaxValue;
                        }
                    }
                    else
                    {
                        var calendarFacade = new CalendarFacade();
                        try
                        {
                            if (Assignees != null && Assignees.Count > 0)
                            {
                                // Working minutes are counted from the estimated solution date,
                                // not from the entry date, so the result is the extension on its
                                // own.
                                iExtendedEstimatedDuration = (int)calendarFacade.EfectiveDuration(dtEstimatedSolutionDate, value, Assignees, process.Organization);
                            }
                            else
                            {
                                iExtendedEstimatedDuration = (int)calendarFacade.EfectiveDuration(dtEstimatedSolutionDate, value, process.Organization, null);
                            }
                        }
                        catch
                        {
                            iDuration = int.MaxValue;
                        }
                    }
                    updateWorkItemCache();
                }
            }
        }

        /// <summary>
        ///     Work Item value object.
        /// </summary>
        public CWorkItemVO WorkItemVO
        {
            get
            {
                // Builds a new snapshot object on each read, so changes made to it do not flow
                // back into this item.
                return new CWorkItemVO(iId, workItemState, dtEntryDate, iDuration, dtEstimatedSolutionDate, Task.TaskVO, workItemGuid);
            }
        }

        /// <summary>
        /// Id of the scope that owns this WorkItem
        /// </summary>
        public long IdScope
        {
            get
            {
                return _idScope;
            }
        }

        /// <summary>
        /// This method updates the date of the workitem (needed in conditional tasks)
        /// </summary>
        /// <param name="entryDate"></param>
        /// <param name="estimatedSolutionDate"></param>
        public void UpdateConditionalTaskEntryDate(DateTime entryDate, DateTime estimatedSolutionDate)
        {
            // Writes both dates straight to the database. The in-memory fields and the cache keep
            // their old values.
            cWorkItemDA.UpdateConditionalTaskEntrydate(Id, entryDate, estimatedSolutionDate);
        }

        /// <summary>
        /// Gets or sets a Timer duration
        /// </summary>
        public virtual int TimerEventDuration
        {
            get
            {
                return iTimerEventDuration;
            }

            set
            {
                // Starts from the task's timer duration in the full constructors; code that reads
                // it later sees any override.
                iTimerEventDuration = value;
            }
        }

        public IUserManager oUserManager
        {
            get
            {
                if (m_oUserManager == null)
                {
                    // The factory is resolved through the service locator and called once per
                    // instance.
                    m_oUserManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserManagerFactory>.Service.CreateUserManager();
                }

                return m_oUserManager;
            }
        }

        #region Constructors

        /// <summary>
        /// Only resolves the two services. The task and process stay null, so members that read
        /// them cannot be used on this instance.
        /// </summary>
        public CWorkItem()
        {
            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            _systemMessagesService = ServiceLocator.GlobalLazyComponentForLegacyCode<ISystemMessagesService>.Service;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="CWorkItem"/> class.
        /// </summary>
        /// <param name="userDelegationManager"></param>
        /// <param name="systemMessagesService"></param>
        public CWorkItem(IUserDelegationManager userDelegationManager, ISystemMessagesService systemMessagesService)
        {
            // Uses the supplied services in place of the locator; every other field keeps its
            // default value.
            _userDelegationManager = userDelegationManager;
            _systemMessagesService = systemMessagesService;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="CWorkItem"/> class.
        /// </summary>
        /// <param name="iId">Work Item identifier.</param>
        /// <param name="guidWorkitem">Work item unique identifier.</param>
        /// <param name="dtEntryDate">Work item entry date.</param>
        /// <param name="iDuration">Work item duration.</param>
        /// <param name="dtEstimatedSolutionDate">Estimated finish date.</param>
        /// <param name="workItemState">Work item state.</param>
        /// <param name="idParentWorkitem">Parent work item identifier.</param>
        /// <param name="task">Task for work item.</param>
        /// <param name="process">Process for work item.</param>
        /// <param name="bNewWorkitem">Indicates if the work item is new.</param>
        /// <param name="iMultiInstanceCurrentCount">Multi instance current count.</param>
        /// <param name="isShared">Indicates if the work item is shared between users.</param>
        /// <param name="idParentMultiInstanceWorkItem">Parent multi instance work item identifier.</param>
        public CWorkItem(long iId,
                         Guid guidWorkitem,
                         DateTime dtEntryDate,
                         int iDuration,
                         DateTime dtEstimatedSolutionDate,
                         EWorkItemState workItemState,
                         long idParentWorkitem,
                         CTask task,
                         CProcess process,
                         int iMultiInstanceCurrentCount,
                         int iMultiInstanceCountToWaitFor,
                         int iMultiInstanceEnded,
                         long idDeferredByWorkItem,
                         CWorkItem callerWorkItem,
                         int iExtendedEstimatedDuration,
                         DateTime dtExtendedEstimatedSolutionDate,
                         Boolean bNewWorkitem,
                         IScopeable parentScope,
                         bool isShared,
                         long idParentMultiInstanceWorkItem,
                         ArrayList assignees = null)
        {
            // Full constructor taking a scope object: state, dates, counters and the scope are
            // copied in, and then the assignees, timer duration, services and events are set up.
            this.iId = iId;
            this.workItemGuid = guidWorkitem;
            this.dtEntryDate = dtEntryDate;
            this.dtEstimatedSolutionDate = dtEstimatedSolutionDate;
            this.iDuration = iDuration;
            this.workItemState = workItemState;

            _idParentWorkitem = idParentWorkitem;

            this.task = task;
            this.process = process;

            this.iMultiInstanceCurrentCount = iMultiInstanceCurrentCount;
            this.iMultiInstanceCountToWaitFor = iMultiInstanceCountToWaitFor;
            this.iMultiInstanceEnded = iMultiInstanceEnded;

            _idDeferredByWorkItem = idDeferredByWorkItem;

            // Set Scope
            Scope = parentScope;

            if (Scope != null)
            {
                _idScope = Scope.Id;
            }

            this.callerWorkItem = callerWorkItem;

            this.iExtendedEstimatedDuration = iExtendedEstimatedDuration;
            this.dtExtendedEstimatedSolutionDate = dtExtendedEstimatedSolutionDate;

            _idParentMultiInstanceWorkItem = idParentMultiInstanceWorkItem;

            // New items start with no assignees; existing ones are read from the cache or the
            // database. A non-null assignees argument replaces either result.
            allAssignees = bNewWorkitem ? new ArrayList() : loadCurrentAssignees();
            allAssignees = assignees ?? allAssignees;
            if (task != null)
            {
                // With no task, iTimerEventDuration stays zero.
                iTimerEventDuration = task.TimerEventDuration;
            }

            this.isShared = isShared;

            // The services are always taken from the locator here, not passed in.
            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            _systemMessagesService = ServiceLocator.GlobalLazyComponentForLegacyCode<ISystemMessagesService>.Service;

            // Attaches the TP listeners, so SetAssignees raises events for items built by this
            // constructor.
            registerEvents();
        }

        /// <summary>
        /// Variant taking only a scope id: no scope lookup happens now, and the Scope getter
        /// resolves the id on first use. Unlike the other full constructor, it has no assignees
        /// argument.
        /// </summary>
        public CWorkItem(long iId,
                         Guid workItemGuid,
                         DateTime dtEntryDate,
                         int iDuration,
                         DateTime dtEstimatedSolutionDate,
                         EWorkItemState workItemState,
                         long idParentWorkItem,
                         CTask task,
                         CProcess process,
                         int iMultiInstanceCurrentCount,
                         int iMultiInstanceCountToWaitFor,
                         int iMultiInstanceEnded,
                         long idDeferredByWorkItem,
                         CWorkItem callerWorkItem,
                         int iExtendedEstimatedDuration,
                         DateTime dtExtendedEstimatedSolutionDate,
                         Boolean bNewWorkitem,
                         Boolean isShared,
                         long idParentScope,
                         long idParentMultiInstanceWorkItem)
        {
            this.iId = iId;
            this.dtEntryDate = dtEntryDate;
            this.dtEstimatedSolutionDate = dtEstimatedSolutionDate;
            this.iDuration = iDuration;
            this.workItemState = workItemState;

            _idParentWorkitem = idParentWorkItem;

            this.task = task;
            this.process = process;

            this.iMultiInstanceCurrentCount = iMultiInstanceCurrentCount;
            this.iMultiInstanceCountToWaitFor = iMultiInstanceCountToWaitFor;
            this.iMultiInstanceEnded = iMultiInstanceEnded;

            _idDeferredByWorkItem = idDeferredByWorkItem;

            allAssignees = bNewWorkitem ? new ArrayList() : loadCurrentAssignees();
            // Set Scope ID for new WorkItem
            _idScope = idParentScope;

            this.callerWorkItem = callerWorkItem;

            this.iExtendedEstimatedDuration = iExtendedEstimatedDuration;
            this.dtExtendedEstimatedSolutionDate = dtExtendedEstimatedSolutionDate;

            _idParentMultiInstanceWorkItem = idParentMultiInstanceWorkItem;

            this.workItemGuid = workItemGuid;

            if (task != null)
            {
                iTimerEventDuration = task.TimerEventDuration;
            }

            this.isShared = isShared;

            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            _systemMessagesService = ServiceLocator.GlobalLazyComponentForLegacyCode<ISystemMessagesService>.Service;

            registerEvents();
        }

        /// <summary>
        /// Each constructor call adds the handlers once to this instance's own events.
        /// </summary>
        private void registerEvents()
        {
            preAssignateWorkItem += TPEventListener.TPWorkItemEventListener.preAssignateWorkItemInternal;
            postAssignateWorkItem += TPEventListener.TPWorkItemEventListener.postAssignateWorkItemInternal;
        }

        #endregion Constructors

        #region workitem actions

        /// <summary>
        /// Moves the item to Active unless it is already Active, Completed or Assigned. For every
        /// task type except Form it keeps only the current user as assignee. On a real state change
        /// it persists the item and registers alarms. Finally it marks the current user as a user
        /// of the process.
        /// </summary>
        public void activateWorkItem(bool takeOwnership = false)
        {
            bool isActivity = false;
            switch (workItemState)
            {
                case EWorkItemState.Active:
                case EWorkItemState.Completed:
                case EWorkItemState.Assigned:
                    break;

                default:
                    WorkItemState = EWorkItemState.Active;
                    isActivity = true;
                    break;
            }

            if (Task.TaskType != ETaskType.Form)
            {
                // This runs even when the state did not change, so opening an already active task
                // still narrows a multi-user assignment to the opener.
                RemoveAllOtherAssignees();
            }

            if (isActivity)
            {
                // With takeOwnership the write also adds a TakeOwnership entry to the assignation
                // log.
                persistWorkItem(takeOwnership);

                // At this point only has sense register activity reminders
                if (Process.ProcessDefinition.Id > 0 && !this.hasAlreadyJobAlarms())
                {
                    // Alarms are registered only for saved definitions, where the definition id is
                    // positive, and only when no job alarm exists for this item, so activating the
                    // item again does not duplicate them.
                    registerAlarms();
                }
            }

            // Save the user ID in the session for tasks do not requiered an assignment
            if (!Process.IsUserOfProcess)
            {
                Process.IsUserOfProcess = true;
            }
        }

        private bool hasAlreadyJobAlarms()
        {
            // Counts the job alarms already stored for this work item using the standard task
            // alarm behaviour.
            var alarmManager = new CAlarmManager(new CTaskAlarmBehavior(this));
            return alarmManager.countJobAlarmByWorkitem() > 0;
        }

        /// <summary>
        /// Overload with no transition object; it forwards null.
        /// </summary>
        public void processEnter(bool bIsBack, int iTaskIdFrom, int iTransitionId, long idWorkItemFrom)
        {
            processEnter(bIsBack, iTaskIdFrom, iTransitionId, idWorkItemFrom, null);
        }

        /// <summary>
        /// Runs on entering the task: it starts the trace, notifies the process, runs the task's
        /// OnEnter or OnBackEnter handler, and for eligible assigned user tasks runs the email
        /// integration. The extended log event is always closed in the finally block, even on
        /// failure.
        /// </summary>
        public void processEnter(bool bIsBack, int iTaskIdFrom, int iTransitionId, long idWorkitemFrom, CTransition transition)
        {
            try
            {
                XPathLog.startWorkItem(Id);

                // The log name falls back from DisplayName to Name to the task type's name when
                // the others are blank.
                string taskName = Task.DisplayName.Trim() == "" ? Task.Name : Task.DisplayName;

                if (taskName.Trim() == "")
                {
                    taskName = Task.TaskType.ToString();
                }

                ExtendedLog.StartEvent(
                    "processEnter",
                    "workitemId=\"" + Id + "\" idcase = \"" + Process.Id + "\" name=\"" + taskName + "\"",
                    "",
                    Id);

                // The notification array carries the event type, the source work item id, this id,
                // the transition id, the task type and the transition, in that order.
                process.notify(new object[]
                {
                    bIsBack ? ETaskEventType.OnBackEnter : ETaskEventType.OnEnter,
                    idWorkitemFrom, iId, iTransitionId,
                    task.TaskType, transition
                });

                // The task's own handler receives this item, so the handler's logic runs with
                // access to this item's scope and assignees.
                task.doTask(bIsBack ? ETaskEventType.OnBackEnter : ETaskEventType.OnEnter, this);

                // The email integration runs only when the first assignee is a CUser, the task is
                // not a plan activity (IdActivity is empty), the task is not ad hoc and this item
                // has a non-empty guid.
                if (Assignees != null && Assignees.Count > 0 && Assignees[0] is CUser assignee)
                {
                    if (task.IdActivity == Guid.Empty)
                    {
                        if (!task.IdAdhocTask.HasValue && this.Guid != Guid.Empty)
                        {
                            var emailIntegrationProcessorService = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEmailIntegrationProcessorFacade>.Service;
                            emailIntegrationProcessorService.TaskEmailExecution(task.Guid,
                                Scope,
                                assignee.UserName,
                                assignee.Domain,
                                assignee.Email,
                                APIWorkItem.IdCase,
                                this.Guid,
                                this,
                                assignee.getUserCulture(),
                                Assignees.Count,
                                Process,
                                APIWorkItem);
                        }
                    }
                }
            }
            catch (CCompensationException e)
            {
                // Re-wrapping attaches this work item to the exception, so the handlers above it
                // know which item failed.
                throw new CCompensationException(this, e);
            }
            catch (CSubProcessException e)
            {
                throw new CSubProcessException(this, e);
            }
            finally
            {
                ExtendedLog.EndEvent("processEnter", Id);
            }
        }

        /// <summary>
        /// Entry path for plan activities: the same logging, notification and OnEnter handler as
        /// processEnter, with transition id 0, no back handling and no email integration.
        /// </summary>
        public void ProcessEnterActivity(Guid idActivityTransaction, long idWorkitemFrom)
        {
            try
            {
                XPathLog.startWorkItem(Id);

                string taskName = Task.DisplayName.Trim() == "" ? Task.Name : Task.DisplayName;

                if (taskName.Trim() == "")
                {
                    taskName = Task.TaskType.ToString();
                }

                ExtendedLog.StartEvent(
                    "processEnter",
                    "workitemId=\"" + Id + "\" idcase = \"" + Process.Id + "\" name=\"" + taskName + "\"",
                    "",
                    Id);

                process.notify(new object[]
                {
                    ETaskEventType.OnEnter, idWorkitemFrom, iId, 0,
                    task.TaskType, null
                });

                task.doTask(ETaskEventType.OnEnter, this);
            }
            catch (CCompensationException e)
            {
                throw new CCompensationException(this, e);
            }
            catch (CSubProcessException e)
            {
                throw new CSubProcessException(this, e);
            }
            finally
            {
                ExtendedLog.EndEvent("processEnter", Id);
            }
        }

        /// <summary>
        /// Entry path for ad hoc tasks, with the same steps as ProcessEnterActivity.
        /// </summary>
        public void ProcessEnterAdhocTask(Guid idActivityTransaction, long idWorkitemFrom)
        {
            try
            {
                XPathLog.startWorkItem(Id);

                string taskName = Task.DisplayName.Trim() == "" ? Task.Name : Task.DisplayName;

                if (taskName.Trim() == "")
                {
                    taskName = Task.TaskType.ToString();
                }

                ExtendedLog.StartEvent(
                    "processEnter",
                    "workitemId=\"" + Id + "\" idcase = \"" + Process.Id + "\" name=\"" + taskName + "\"",
                    "",
                    Id);

                process.notify(new object[]
                {
                    ETaskEventType.OnEnter, idWorkitemFrom, iId, 0,
                    task.TaskType, null
                });

                task.doTask(ETaskEventType.OnEnter, this);
            }
            catch (CCompensationException e)
            {
                throw new CCompensationException(this, e);
            }
            catch (CSubProcessException e)
            {
                throw new CSubProcessException(this, e);
            }
            finally
            {
                ExtendedLog.EndEvent("processEnter", Id);
            }
        }

        /// <summary>
        /// The overload chain defaults to: not back, not stay, log on, events on, normal exit
        /// events, and close equal to the events flag.
        /// </summary>
        public void processExit()
        {
            processExit(false);
        }

        public void processExit(bool bIsBack)
        {
            processExit(bIsBack, false, true, true);
        }

        public void processExit(bool bIsBack, bool bStay, bool bDoLog, bool bProcessEvents)
        {
            processExit(bIsBack, bStay, bDoLog, bProcessEvents, false);
        }

        public void processExit(bool bIsBack, bool bStay, bool bDoLog, bool bProcessEvents, bool bNoExitTaskEvents)
        {
            // Closing follows bProcessEvents, so a caller that skips the exit events also skips
            // closeWorkItem.
            bool bCloseWorkitem = bProcessEvents;

            processExit(bIsBack, bStay, bDoLog, bProcessEvents, bNoExitTaskEvents, bCloseWorkitem);
        }

        /// <summary>
        /// Main exit path: optionally notifies, runs the exit handlers or the cancellation checks,
        /// then commits or releases temporary scopes. The finally block closes the item only if
        /// nothing failed and closing was requested.
        /// </summary>
        public void processExit(bool bIsBack, bool bStay, bool bDoLog, bool bProcessEvents, bool bNoExitTaskEvents, bool bCloseWorkitem)
        {
            try
            {
                // Token collector tasks get a handler that records this item as reached in the
                // process. The handler itself skips items already recorded, so repeated
                // subscriptions add no duplicates.
                if (Task.TaskType == ETaskType.TokenCollector)
                {
                    ((CTokenCollectorTask)Task).TokenCollectorReached += new CTokenCollectorTask.TokenCollectorExitReachedHandler(TokenCollectorTask_TokenCollectorReached);
                }

                string taskName = Task.DisplayName.Trim() == "" ? Task.Name : Task.DisplayName;

                if (taskName.Trim() == "")
                {
                    taskName = Task.TaskType.ToString();
                }

                ExtendedLog.StartEvent(
                    "processExit",
                    "workitemId=\"" + Id + "\" idcase = \"" + Process.Id + "\" name=\"" + taskName + "\"",
                    "",
                    Id);

                // bDoLog controls only the process notification; the exit handlers still run.
                if (bDoLog)
                {
                    process.notify(new object[]
                    {
                        ETaskEventType.OnExit, iId
                    });
                }

                if (bProcessEvents)
                {
                    // Scopes are checkpointed before the exit handler runs, except for the main
                    // scope type, which is recognised by its full type name.
                    if ((Process.ProcessDefinition.SupportsScopes) && Scope != null && (!Scope.GetType().ToString().Equals("PrireNor.ContextManager.Scope")))
                    { // MainScope, shouldn't be checkpointed by entities now.
                        Scope.checkPoint();
                    }

                    // With bNoExitTaskEvents the task receives Rejected instead of OnExit or
                    // OnBackExit.
                    if (bNoExitTaskEvents)
                    {
                        task.doTask(ETaskEventType.Rejected, this);
                    }
                    else
                    {
                        task.doTask(bIsBack ? ETaskEventType.OnBackExit : ETaskEventType.OnExit, this);
                    }
                }
                else
                {
                    // se realiza este proceso para las tareas que deben exculirse pero que no tienen que lanzar sus
                    // eventos
                    // básicamente para realizar el checking de los eventos cancelados sobre ellas.
                    if (task is CAutomaticAsynchTask ||
                        task.TaskType == ETaskType.PlanActivity ||
                        task.TaskType == ETaskType.AdhocTask ||
                        task.TaskType == ETaskType.SendTask ||
                        task.TaskType == ETaskType.Wait ||
                        task.TaskType == ETaskType.ScriptTask || task.TaskType == ETaskType.UserInteraction)
                    {
                        // With events skipped, these task kinds still run their cancellation
                        // checks, so cancel events registered on them are handled.
                        task.checkForCancellations(this);
                    }
                }

                // Automatic scopes, ad hoc automatic scopes and scopes of transactional
                // subprocesses are committed. They are added to the operation-cache removal list,
                // and the item is moved to the parent scope both in the database and in memory.
                if (Scope != null && Process.ProcessDefinition.SupportsScopes)
                {
                    // Mark these scopes to be removed later
                    if (Scope.GetType().ToString().Equals("PrireNor.ContextManager.AutomaticScope") ||
                        Scope.GetType().ToString().Equals("PrireNor.EntityManager.ContextManager.AdhocAutomaticScope") ||
                        ((task.TaskType == ETaskType.SubProcess) && task.Transactional))
                    {
                        // The removal list is shared through the operation cache. It is created
                        // when absent and stored back after each addition, so several exits can
                        // add to the same list.
                        ArrayList arrScopesMarked = (ArrayList)PrireNor.Cache.CCacheManager.OperationCache.GetData("SPERMV", "TOREMOVE");

                        if (arrScopesMarked == null)
                        {
                            arrScopesMarked = new ArrayList();
                        }

                        // From 11 scopes shouldn't be checkpointed by entities because are not database consitent. In that moment they should be removed when the process
                        // are finished (when all the execution is done).
                        Scope.commit();
                        arrScopesMarked.Add(Scope);
                        PrireNor.Cache.CCacheManager.OperationCache.Add("SPERMV", "TOREMOVE", arrScopesMarked);

                        if (Scope != null)
                        {
                            // The database row is pointed at the parent scope before the in-memory
                            // Scope changes, so both agree once this step completes.
                            CWorkItemManager.updateNewScopeFromWorkitems(Id, Scope.ParentScope.Id);
                            Scope = Scope.ParentScope;
                        }
                    }
                }
            }
            catch (CCompensationException e)
            {
                // Each failure path clears bCloseWorkitem, so the finally block leaves the work
                // item open and undeleted.
                bCloseWorkitem = false;
                throw new CCompensationException(this, e);
            }
            catch (CSubProcessException e)
            {
                bCloseWorkitem = false;
                // A subprocess exception that already carries transition ids is rethrown
                // unchanged, so those ids reach the handler; without them it is wrapped with this
                // item.
                if (e.TransitionIds.Count > 0)
                {
                    throw;
                }
                throw new CSubProcessException(this, e);
            }
            catch (CInterfaceException)
            {
                bCloseWorkitem = false;
                throw;
            }
            catch (Exception e)
            {
                bCloseWorkitem = false;

                // A general failure becomes a CSubProcessException only when the parent is a
                // transactional subprocess with exception transitions, which lets the parent
                // follow them; otherwise it is rethrown with its stack intact.
                if (ParentWorkItemId != 0)
                {
                    CWorkItem parentWorkItem = CWorkItemManager.getParentWorkItem(process, ParentWorkItemId);

                    if (parentWorkItem != null && parentWorkItem.Task.TaskType == ETaskType.SubProcess && parentWorkItem.Task.Transactional && parentWorkItem.Task.getTransitionEvent(ETransitionType.Exception).Any())
                    {
                        throw new CSubProcessException(this, e);
                    }
                }
                throw;
            }
            finally
            {
                if (bCloseWorkitem)
                {
                    // Runs after a successful exit, or after a skipped events path, whenever
                    // bCloseWorkitem is still true.
                    closeWorkItem(bIsBack, bStay);
                }

                ExtendedLog.EndEvent("processExit", Id);
            }
        }

        /// <summary>
        /// Adds the work item to the parent process's reached token collectors unless it is already
        /// in the list.
        /// </summary>
        private void TokenCollectorTask_TokenCollectorReached(CWorkItem parentWorkItem, CWorkItem workItem)
        {
            if (!parentWorkItem.Process.TokenCollectorsReached.Contains(workItem))
            {
                // Add reached token collector
                parentWorkItem.Process.AddReachedTokenCollector(workItem);
            }
        }

        /// <summary>
        /// Removes current Workitem's Scope
        /// </summary>
        public void removeWorkItemScope()
        {
            // Drops the scope only for automatic scopes, or for transactional Module tasks. The &&
            // binds tighter than ||, so the transactional flag applies only to the Module case.
            if (Process.ProcessDefinition.SupportsScopes)
            {
                if (Scope != null)
                {
                    if (Scope.GetType().ToString().Equals("PrireNor.ContextManager.AutomaticScope") ||
                        (task.TaskType == ETaskType.Module) && task.Transactional)
                    {
                        // Remove Entities from Scope
                        Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.dropScope(Scope);
                    }
                }
            }
        }

        /// <summary>
        /// Completes, persists and deletes the item unless it is going back or staying. An
        /// operation-cache entry "CSOP" holding false for this process turns the whole method into
        /// a no-op; when the entry is absent or true, the method runs.
        /// </summary>
        public virtual void closeWorkItem(bool bIsBack, bool bStay)
        {
            // Revisar si es necesario actualizar la DB
            var cachedValue = PrireNor.Cache.CCacheManager.OperationCache.GetData("CSOP", process.Id.ToString());
            if (cachedValue != null && !(bool)cachedValue)
            {
                return;
            }

            // Computed before the state changes to Completed: it is true only when the case has a
            // scope and this item was not aborted or aborted by compensation. deleteWorkItem
            // receives it.
            bool scopeWasPersisted = process.caseScope != null;
            scopeWasPersisted = scopeWasPersisted && workItemState != EWorkItemState.Aborted && workItemState != EWorkItemState.AbortedByCompensation;

            // Back or stay exits leave the item open; nothing is persisted or deleted here.
            if (!bIsBack && !bStay)
            {
                // Compensation states are kept; any other state becomes Completed with its
                // duration recounted in working minutes from the entry date to now.
                if (WorkItemState != EWorkItemState.AbortedByCompensation && WorkItemState != EWorkItemState.Compensed)
                {
                    WorkItemState = EWorkItemState.Completed;

                    CalendarFacade calendarFacade = new CalendarFacade();

                    if (Assignees != null && Assignees.Count > 0)
                    {
                        iDuration = Convert.ToInt32(calendarFacade.EfectiveDuration(EntryDate, DateTime.Now, Assignees, process.Organization));
                    }
                    else
                    {
                        CUserPreference userPreferences = null;
                        COrganization organization = null;
                        // Without assignees, null organization and null preferences are passed to
                        // the calendar.
                        iDuration = Convert.ToInt32(calendarFacade.EfectiveDuration(EntryDate, DateTime.Now, organization, userPreferences));
                    }
                }

                // The final write happens after the duration recount, so the stored row holds the
                // measured duration.
                persistWorkItemAndClose();

                // test to see if this wi is the last one - so we can clean the transactional
                if (ParentWorkItemId != 0)
                {
                    CWorkItem parentWorkItem = CWorkItemManager.getParentWorkItem(process, ParentWorkItemId);

                    if (parentWorkItem != null && parentWorkItem.Task.TaskType == ETaskType.SubProcess && parentWorkItem.Task.Transactional)
                    {
                        // workitems count by task-workitemfrom when scope has exception
                        CWorkItemManagerDA oCDA = new CWorkItemManagerDA();
                        // Under a transactional subprocess parent, a transactional info row links
                        // this item to its parent.
                        oCDA.createTransactionalInfo(Id, ParentWorkItemId);
                    }
                }

                //After close the workitem, the assignees must be elimiated from local cache,
                //because if this workitem was the one preasigned from a group by rule, its assignees
                //are kept in the cache and the next workitem will be asigned to the users that were
                //in the cache for the last workitem
                LocallyClearCurrentAssignees();
                // Deletion runs after the local assignees were cleared, so the next item does not
                // inherit them from the cache.
                CWorkItemManager.deleteWorkItem(iId, Task.TaskType, scopeWasPersisted);
            }
        }

        /// <summary>
        /// This function clears the workitem assignee state, No DB update
        /// </summary>
        public void LocallyClearCurrentAssignees()
        {
            // Clears only the in-memory list and the "CAS" cache entry; the database assignees
            // remain. clearCurrentAssignees also clears the database.
            if (allAssignees != null)
            {
                allAssignees.Clear();
            }
            PrireNor.Cache.CCacheManager.OperationCache.Remove("CAS",
                                                           Id.ToString());
        }

        /// <summary>
        /// Looks the parent up in this process, or in the parent process when one exists; it
        /// returns null when ParentWorkItemId is zero.
        /// </summary>
        private CWorkItem getParentWorkItem()
        {
            if (ParentWorkItemId != 0)
            {
                // Get parent workitem
                if (Process.ParentProcessId == 0)
                {
                    return CWorkItemManager.getWorkItemById(Process, ParentWorkItemId);
                }
                else
                {
                    return CWorkItemManager.getWorkItemById(CProcessManager.getProcessInstance(null, Process.ParentProcessId), ParentWorkItemId);
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the save event: it notifies the process, commits the scope when its runtime type
        /// name matches, and then runs the task's OnSave handler. The same exception wrapping and
        /// log closing are used as on entry.
        /// </summary>
        public void processSave()
        {
            try
            {
                string taskName = Task.DisplayName.Trim() == "" ? Task.Name : Task.DisplayName;

                ExtendedLog.StartEvent(
                    "processSave",
                    "workitemId=\"" + Id + "\" idcase = \"" + Process.Id + "\" name=\"" + taskName + "\"",
                    "",
                    Id);

                process.notify(new object[] { ETaskEventType.OnSave, iId });

                // Backup Scope before continue
                if (Process.ProcessDefinition.SupportsScopes)
                {
                    // Compares the runtime type's full name with a fixed string, so only a scope
                    // whose concrete type has exactly that name is committed.
                    if (Scope.GetType().ToString().Equals("PrireNor.ContextManager.IScopeable"))
                    {
                        Scope.commit();
                    }
                }

                task.doTask(ETaskEventType.OnSave, this);
            }
            catch (CCompensationException e)
            {
                throw new CCompensationException(this, e);
            }
            catch (CSubProcessException e)
            {
                throw new CSubProcessException(this, e);
            }
            finally
            {
                ExtendedLog.EndEvent("processSave", Id);
            }
        }

        /// <summary>
        /// Timer event path: notifies the process with OnTimer and runs the task's timer handler,
        /// with the same wrapping and log closing as the other events.
        /// </summary>
        public void processTimer()
        {
            try
            {
                string taskName = Task.DisplayName.Trim() == "" ? Task.Name : Task.DisplayName;

                ExtendedLog.StartEvent(
                    "processTimer",
                    "workitemId=\"" + Id + "\" idcase = \"" + Process.Id + "\" name=\"" + taskName + "\"",
                    "",
                    Id);

                process.notify(new object[] { ETaskEventType.OnTimer, iId });

                task.doTask(ETaskEventType.OnTimer, this);
            }
            catch (CCompensationException e)
            {
                throw new CCompensationException(this, e);
            }
            catch (CSubProcessException e)
            {
                throw new CSubProcessException(this, e);
            }
            finally
            {
                ExtendedLog.EndEvent("processTimer", Id);
            }
        }

        /// <summary>
        /// Creates an alarm manager for this item, registers its alarms and disposes the manager.
        /// </summary>
        protected internal void registerAlarms()
        {

            var alarmManager = GetCAlarmManagerInstance();
            alarmManager.registerAlarms();
            alarmManager.Dispose();
        }

        protected internal void unregisterAlarms()
        {
            var alarmManager = GetCAlarmManagerInstance();
            alarmManager.unregisterAlarms();
            alarmManager.Dispose();
        }

        /// <summary>
        /// Ad hoc tasks, which have an IdAdhocTask value, get the ad hoc alarm behaviour; every
        /// other task gets the standard task behaviour.
        /// </summary>
        private CAlarmManager GetCAlarmManagerInstance()
        {
            return new CAlarmManager(
                    Prelude.Optional(task.IdAdhocTask).Match(
                        (Func<Guid, CTaskAlarmBehavior>)(v => new Alarms.AdhocTaskAlarmBehavior(this)),
                        () => (CTaskAlarmBehavior)new CTaskAlarmBehavior(this)));
        }

        protected internal void reassignAlarms()
        {
            // Reassignment always uses the standard behaviour, even for ad hoc tasks.
            var alarmManager = new CAlarmManager(new CTaskAlarmBehavior(this));
            alarmManager.reassignAlarms();
			alarmManager.Dispose();
        }

        protected internal void registerTimers()
        {
            // Timer registration and removal each use a fresh manager bound to this item, which is
            // disposed afterwards.
            var timerManager = new CTimerManager(this);
            timerManager.registerTimers();
            timerManager.Dispose();
        }

        protected internal void unregisterTimers()
        {
            var timerManager = new CTimerManager(this);
            timerManager.unregisterTimers();
            timerManager.Dispose();
        }

        /// <summary>
        /// Emails each assignee about the task when the task has notifications on. Plan items first
        /// replace the assignees with the activity's user. Each contact email is mailed at most
        /// once per call, and the UI culture is switched to each recipient's culture for the text.
        /// </summary>
        protected internal void sendNotification()
        {
            if (task.SendNotification)
            {
                string body, subject;
                bool bIsCultureChanged = false;

                // For plan work items this overwrites allAssignees, so the notification goes to
                // the activity's assigned user.
                CalculateAssigneePlan();
                //Creates a list of the users already notified
                List<string> notifiedUsers = new List<string>();
                foreach (object oUser in allAssignees)
                {
                    string fullNames = string.Empty;

                    var user = (CUser)oUser;

                    if (user != null)
                    {
                        // Users sharing a contact email receive a single message; only the first
                        // such assignee in list order gets it.
                        if (!notifiedUsers.Contains(user.UserPreferences.ContactEmail))
                        {
                            notifiedUsers.Add(user.UserPreferences.ContactEmail);

                            //Verifies if there are usedrs delegated for the current usser
                            //If this is the case, add them to the recipients list of the email also
                            List<int> delegatedUsers = _userDelegationManager.GetUsersDelegatedByUser(user.Id, process.ProcessDefinition.WorkflowClassId);

                            //Change the culture according to the user preferences
                            bIsCultureChanged = ChangeCultureInfoByUser(user);

                            _systemMessagesService.GetTaskNotificationText(this, out body, out subject);

                            // An enabled user with an enabled delegate gets the message with the
                            // delegate in copy, and both names fill the placeholder, for example
                            // "A;B". With a disabled delegate only the user is mailed.
                            if (user.Enabled && delegatedUsers.Count > 0)
                            {
                                fullNames = UtilCommons.NullToString(user.FullName, "");

                                var delegatedUser = oUserManager.getUser(delegatedUsers[0]);

                                if (delegatedUser != null && delegatedUser.Enabled)
                                {
                                    fullNames += fullNames.Length > 0 ? ";" : "";
                                    fullNames += UtilCommons.NullToString(delegatedUser.FullName, "");

                                    body = body.Replace("<RecipientFullName>", fullNames);

                                    ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.Mail.IMailService>.Service.SendMessageMultipleRecipientsAndCopy(
                                        new object[] { user.Id }, new object[] { delegatedUsers[0] }, null, body, subject);
                                }
                                else
                                {
                                    body = body.Replace("<RecipientFullName>", fullNames);
                                    ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.Mail.IMailService>.Service.SendMessageMultipleRecipients(new object[] { user.Id }, body, subject);
                                }

                            }
                            else if (!user.Enabled && delegatedUsers.Count > 0)
                            {
                                // A disabled user with an enabled delegate: only the delegate is
                                // mailed. If the delegate is also disabled or missing, nobody is.
                                var delegatedUser = oUserManager.getUser(delegatedUsers[0]);

                                if (delegatedUser != null && delegatedUser.Enabled)
                                {
                                    fullNames = UtilCommons.NullToString(delegatedUser.FullName, "");
                                    body = body.Replace("<RecipientFullName>", fullNames);
                                    ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.Mail.IMailService>.Service.SendMessageMultipleRecipients(new object[] { delegatedUsers[0] }, body, subject);
                                }

                            }
                            else if (user.Enabled)
                            {
                                // An enabled user without delegates is mailed directly; a disabled
                                // user without delegates receives nothing.
                                fullNames = UtilCommons.NullToString(user.FullName, "");
                                body = body.Replace("<RecipientFullName>", fullNames);
                                ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.Mail.IMailService>.Service.SendMessageMultipleRecipients(new object[] { user.Id }, body, subject);
                            }

                            if (bIsCultureChanged)
                            {
                                //Restore the culture for the next email
                                Thread.CurrentThread.CurrentUICulture = actualUICulture;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// For plan work items, replaces the assignees with the activity's single assigned user.
        /// The list stays empty when the activity is missing or has no positive user id.
        /// </summary>
        private void CalculateAssigneePlan()
        {
            if (APIWorkItem.IsPlan)
            {
                var dataActivity = CWorkItemManager.GetActivityByGuid(Task.IdActivity);
                allAssignees = new ArrayList();

                if (dataActivity != null)
                {
                    if (dataActivity.UserAssigned > 0)
                    {
                        using (var manager = new CUserManager())
                        {
                            allAssignees.Add(manager.getUser(dataActivity.UserAssigned));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds this item's assignees, or their delegates, to the per-user notification buckets,
        /// unless the DisableAbortNotifications setting is on. The same enabled and delegate rules
        /// as sendNotification decide who is added.
        /// </summary>
        protected internal void SuscribeUsersForNotification(CWorkItem workItem, List<UserToNotify> usersToNotify)
        {
            if (!CSettingsFactory.Settings.GetBoolean("DisableAbortNotifications", false))
            {
                //Get all the users already suscribed by the task and cancel all alarms
                foreach (CUser user in allAssignees)
                {
                    if (user != null)
                    {
                        List<int> delegatedUsers = _userDelegationManager.GetUsersDelegatedByUser(user.Id, process.ProcessDefinition.WorkflowClassId);

                        //Change the culture according to the user preferences
                        bool bIsCultureChanged = ChangeCultureInfoByUser(user);

                        // An enabled user with a delegate is added with the delegate attached; a
                        // disabled one is replaced by the delegate; otherwise the user is added
                        // alone.
                        if (user.Enabled && delegatedUsers.Count > 0)
                        {
                            SuscribeUser(workItem, usersToNotify, user.Id, delegatedUsers[0]);
                        }
                        else if (!user.Enabled && delegatedUsers.Count > 0)
                        {
                            SuscribeUser(workItem, usersToNotify, delegatedUsers[0], null);
                        }
                        else
                        {
                            SuscribeUser(workItem, usersToNotify, user.Id, null);
                        }

                        //Restore the culture for the next email
                        if (bIsCultureChanged)
                        {
                            Thread.CurrentThread.CurrentUICulture = actualUICulture;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the user's bucket by id, or creates one. A new bucket is skipped when the user has
        /// no preferences, or when another bucket already holds the same contact email. The work
        /// item is then filed into the bucket that was found or created.
        /// </summary>
        private void SuscribeUser(CWorkItem workItem, List<UserToNotify> usersToNotify, int userId, int? delegatedUserId)
        {
            UserToNotify alreadyAssignedUser = usersToNotify.FirstOrDefault(u => u.idUser == userId);
            if (alreadyAssignedUser == null)
            {
                var manager = new CUserManager();
                var user = manager.getUser(userId);
                if (user?.UserPreferences != null)
                {
                    // The email check keeps two user ids that share an address from producing two
                    // buckets.
                    if (usersToNotify.FirstOrDefault(u => u.contactEmail == user.UserPreferences.ContactEmail) == null)
                    {
                        // Add the user to the list
                        alreadyAssignedUser = new UserToNotify()
                        {
                            idUser = userId,
                            delegatedUser = delegatedUserId,
                            contactEmail = user.UserPreferences.ContactEmail,
                            tasks = new Dictionary<int, List<CWorkItem>>()
                        };
                        usersToNotify.Add(alreadyAssignedUser);
                    }
                }
            }
            // When the user was skipped, nothing is filed and the work item is not notified for
            // that user.
            if (alreadyAssignedUser != null)
            {
                Dictionary<int, List<CWorkItem>> assignedTasks = alreadyAssignedUser.tasks;
                AssociateTask(workItem, assignedTasks);
            }
        }

        /// <summary>
        /// Groups work items by process id inside a user's bucket without duplicates. For example,
        /// two items of case 10 give a key 10 holding both, and adding the first again changes
        /// nothing.
        /// </summary>
        private static void AssociateTask(CWorkItem workitem, Dictionary<int, List<CWorkItem>> assignedTasks)
        {
            var processid = workitem.Process.Id;
            if (!assignedTasks.ContainsKey(processid))
            {
                var newListOfTasks = new List<CWorkItem>();
                newListOfTasks.Add(workitem);
                assignedTasks.Add(processid, newListOfTasks);
            }
            else
            {
                List<CWorkItem> oldListOfTasks = assignedTasks[processid];
                if (!oldListOfTasks.Contains(workitem))
                {
                    oldListOfTasks.Add(workitem);
                }
            }
        }

        /// <summary>
        /// Function to change the culture info according to the user preferences
        /// </summary>
        /// <param name="assignee"></param>
        /// <returns></returns>
        private bool ChangeCultureInfoByUser(CUser assignee)
        {
            // Saves the current UI culture in actualUICulture so that the caller can restore it.
            // It switches only when the assignee's culture has a name that differs from the
            // current one, and returns whether it switched.
            bool bIsChanged = false;

            actualUICulture = Thread.CurrentThread.CurrentUICulture;
            assigneeCulture = assignee.getUserCulture();

            if (!string.IsNullOrEmpty(assigneeCulture.Name) && assigneeCulture.Name != actualUICulture.Name)
            {
                bIsChanged = true;
                Thread.CurrentThread.CurrentUICulture = assigneeCulture;
            }

            return bIsChanged;
        }

        /// <summary>
        /// Passes -1 as the user to skip and false for release.
        /// </summary>
        public void setAssignees(bool isBack)
        {
            SetAssignees(isBack, -1, false);
        }

        /// <summary>
        /// Assigns a workitem to the users returned by the related assignation method
        /// </summary>
        /// <param name="isBack">Indicates whether the task is being "backtracked"</param>
        /// <param name="idSkipUser">User ID to be skipped in the user subfilter.</param>
        public void SetAssignees(bool isBack, int idSkipUser, bool isRelease)
        {
            // Raise event
            if (preAssignateWorkItem != null)
            {
                preAssignateWorkItem(this, new CAssignateWorkItemEventArgs(this));
            }

            // The cached assignee record is reused when present and emptied first, so users from
            // an earlier assignment do not remain.
            var oCAS = (CCurrentAssignee)PrireNor.Cache.CCacheManager.OperationCache.GetData("CAS",
                                                                            Id.ToString());

            if (oCAS == null)
            {
                oCAS = new CCurrentAssignee(Id);
            }

            oCAS.clearAssignees();

            //Delete the previously assigned users
            cWorkItemDA.deleteAsigneesByWorkitem(Id);

            // The previous database rows are deleted before this call, so the new result is
            // written onto a clean slate.
            allAssignees = GetAssignees(isBack, idSkipUser);

            // The single-user path is taken for exactly one assignee, or for any plan activity.
            // For plan activities the activity's assigned user replaces whatever the rules
            // returned.
            if (allAssignees.Count == 1 || (task.IdActivity != Guid.Empty))
            {
                var assignee = allAssignees.Count > 0 ? (CUser)allAssignees[0] : null;

                if (Task.IdActivity != Guid.Empty)
                {
                    var userManager = new CUserManager();
                    var pdadaman = new PlanManagerDA();
                    var act = pdadaman.GetActivity(Task.IdActivity);
                    assignee = userManager.getUser(act.UserAssigned);
                }

                // bReplace is false here, so no activator or assignation log entry is written for
                // this assignment.
                persistAssignation(assignee.Id, false);
                oCAS.addAssignee(assignee.Id);

                //No esta marcado el control de acceso basado en rol para la definicion del proceso actual, asigne por defecto al usuario asignado
                if (process.ProcessDefinition.CaseAccessType != ECaseAccessType.RoleBasedAccess)
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseAccessServices>.Service.GrantCaseAccessByIdCase(process.Id, assignee.Id);
                }
            }
            else if (allAssignees.Count > 1)
            {
                // Multiple assignees: the current assignees are cleared through the data facade,
                // then all users are written in one comma-separated call.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IDataFacade>.Service.ClearCurrentAssignees(Id);

                persistAssignation_multiUser(allAssignees, false);

                //No esta marcado el control de acceso basado en rol para la definicion del proceso actual, asigne por defecto al usuario de la lista de asignados
                if (process.ProcessDefinition.CaseAccessType != ECaseAccessType.RoleBasedAccess)
                {
                    var idAssignees = new List<int>();

                    foreach (CUser user in allAssignees)
                    {
                        oCAS.addAssignee(user.Id);
                        idAssignees.Add(user.Id);
                    }

                    ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseAccessServices>.Service.GrantCaseAccessByIdCase(process.Id, idAssignees);
                }
                else
                {
                    // With role-based access only the cache record is filled; no case access is
                    // granted.
                    foreach (CUser user in allAssignees)
                    {
                        oCAS.addAssignee(user.Id);
                    }
                }
            }

            // The record is stored even when no users were found, leaving an empty "CAS" entry for
            // this item.
            PrireNor.Cache.CCacheManager.OperationCache.Add("CAS", Id.ToString(), oCAS);

            // Raise the post assignate task event
            if (postAssignateWorkItem != null)
            {
                postAssignateWorkItem(this, new CAssignateWorkItemEventArgs(this));
            }

            // Workaround for charging action duration calculation one time
            if ((Task.TaskType != ETaskType.UserInteraction) && (Task.TaskType != ETaskType.Notification))
            {
                // For task types other than UserInteraction and Notification that are not ad hoc,
                // the dates are forced to recompute because the assignees' calendars may differ.
                if (!Task.IdAdhocTask.HasValue)
                {
                    // On a release with DisableSetDurationCalculationOnReleaseActivity set, the
                    // force flag becomes false. The duration is unchanged, so SetDuration then
                    // does nothing.
                    bool disableSetDurationCalculation = isRelease ? CSettingsFactory.GetBoolean("DisableSetDurationCalculationOnReleaseActivity", false) : false;
                    SetDuration(iDuration, !disableSetDurationCalculation);
                }
            }

            //update duration, estimated solution date, extended estimated duration and estimated extended solution date

            persistWorkItem();
        }

        /// <summary>
        /// Obtains the list of users to who should be assigned the workitem, taking into account
        /// user delegations and not-working users.
        /// </summary>
        /// <param name="isBack">Indicates whether the task is being "backtracked"</param>
        /// <returns>List of assigned users</returns>
        private ArrayList GetAssignees(bool isBack, int idSkipUser)
        {
            // The assignation manager applies delegations and skips the given user; its result is
            // copied into a new ArrayList.
            return new ArrayList(ServiceLocator.GlobalLazyComponentForLegacyCode<IAssignationManager>.Service.GetActiveAssignees(this, isBack, idSkipUser));

        }

        /// <summary>
        /// Adds one user as assignee, or with bReplace replaces the current ones. It logs
        /// reassignment, refreshes the cache, reassigns alarms, notifies the users and grants case
        /// access.
        /// </summary>
        public void setAssignee(int iUserId, bool bReplace, bool logAssignation = true)
        {
            var uMan = new CUserManager();

            // Don't set a disabled user or user withdisable assigned property as assigned,
            // instead, unassign it, and set any user with the same puser as assigned.
            var user = uMan.getUser(iUserId);

            if (user.UserGuid == Guid.Empty || !user.Enabled || !user.EnabledForAssignation)
            {
                var assignationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IAssignationManager>.Service;
                // The current assignee ids are handed to the assignation manager, which returns
                // the default user ids for the workflow class.
                var userCollection = allAssignees.Cast<CUser>().ToList().Select(u => u.Id).ToList();
                userCollection = assignationManager.GetUserIdsByDefault(process.ProcessDefinition.WorkflowClassId, process.ProcessDefinition.WorkflowClassId, userCollection);
                // Duplicate ids are dropped, each user is reloaded, and only enabled and
                // assignable users are kept. The method then returns without any database, cache
                // or access change.
                var enabledOnlyUsers = userCollection.Distinct().Select(a => uMan.getUser(a)).Where(assignee => assignee.Enabled && assignee.EnabledForAssignation);
                allAssignees = new ArrayList(enabledOnlyUsers.ToList());
                return;
            }

            // Each previous assignee gets a reassignment log entry naming the new user; active
            // items also record the new user as a process user.
            if (bReplace && !isAlreadyAssignee(iUserId))
            {
                foreach (CUser assignee in Assignees)
                {
                    CLogger.addToReassignLog(iId, assignee.Id, iUserId, DateTime.Now,
                                            Process.WorkingCredential.UserId, process.ProcessDefinition.Id,
                                            process.Id, task.Id);
                }

                if (WorkItemState == EWorkItemState.Active)
                {
                    CProcessManagerDA pDA = new CProcessManagerDA();
                    pDA.addProcessUser(Process.Id, iUserId);
                }
            }

            // Replacing clears the database rows, the list and the "CAS" entry before the new user
            // is added.
            if (bReplace)
            {
                //Delete the previously assigned users
                clearCurrentAssignees();
            }

            if (!isAlreadyAssignee(iUserId))
            {
                // A user already in the list is not written again to the database.
                persistAssignation(iUserId, bReplace, logAssignation);
            }

            allAssignees.Add(user);
            uMan.Dispose();

            // The cache record is fetched or created, and the user is added to it, so the next
            // loadCurrentAssignees sees this user.
            CCurrentAssignee oCAS =
            (CCurrentAssignee)
            PrireNor.Cache.CCacheManager.OperationCache.GetData("CAS",
                                                            Id.ToString());

            if (oCAS == null)
            {
                oCAS = new CCurrentAssignee(Id);
            }

            oCAS.addAssignee(iUserId);
            PrireNor.Cache.CCacheManager.OperationCache.Add("CAS", Id.ToString(), oCAS);

            // Alarms and notifications are handled only on replacement, and never when a user is
            // simply added.
            if (bReplace)
            {
                //Si la tarea tiene alarmas activas se comienzan a descontar el tiempo
                //asignado al usuario
                if (Task.SendAlarms)
                {
                    // Alarm time is reassigned only for plan activities, ad hoc tasks, user
                    // interactions and script tasks.
                    if(Task.TaskType.Equals(ETaskType.PlanActivity) ||
                        Task.TaskType.Equals(ETaskType.AdhocTask) ||
                        Task.TaskType.Equals(ETaskType.UserInteraction) ||
                        Task.TaskType.Equals(ETaskType.ScriptTask))
                    {
                        reassignAlarms();
                    }
                }

                //Check if process is actually a workflow, because email notifications should be
                //applied to forms and activities
                if (!Process.ProcessDefinition.Deleted && Process.ProcessDefinition.Active)
                {
                    // Notify users about task assignment
                    sendNotification();
                }
            }

            // no reemplaza el acceso al caso por rol asignado en el proceso y tipo de control de acceso basado en el rol
            if (process.ProcessDefinition.CaseAccessType != ECaseAccessType.RoleBasedAccess)
            {
                // Unless access is role based, the user gets access to the case through a manager
                // that is disposed after use.
                using (var caseAccessManager = new CaseAccessManager())
                {
                    caseAccessManager.GrantCaseAccessByIdCase(process.Id, iUserId);
                }
            }
        }

        /// <summary>
        /// Writes one assignee row. With bReplace it also logs the activator, and the assignation
        /// too when logAssignee is true.
        /// </summary>
        public void persistAssignation(int iUserId, bool bReplace, bool logAssignee = true)
        {
            cWorkItemDA.setAssignee(iId, iUserId, (int)task.TaskType, bReplace);

            if (bReplace)
            {
                CLogger.AddActivatorToLog(iUserId, Process.Id, process.ProcessDefinition.Id, task.Id, Id);
                if (logAssignee)
                {
                    CLogger.addToAssignationLog(this.Process.ProcessDefinition.Id, this.Process.Id, this.Task.Id, this.iId, iUserId, DateTime.Now);
                }
            }
        }

        /// <summary>
        /// Writes several users in one call as a comma-separated id list. Duplicates are removed
        /// with ArrayList.Contains, so the order of first appearance is kept. With bReplace the
        /// activator log receives -1 and the assignation log receives the whole list.
        /// </summary>
        public void persistAssignation_multiUser(ArrayList alAssignees, bool bReplace)
        {
            var strUser2Assign = new StringBuilder();
            var alUsers2Assign = new ArrayList();        //Lista solo con los usuarios que estan habilitados para ser asignados
            var configuration = ServiceLocator.GlobalLazyComponentForLegacyCode<IConfigurationManager>.Service;
            bool enableReadOnlyModeForAssignationEveryone =
                        configuration.GetBusinessParams().EnableReadOnlyModeForAssignationTypeEveryone;

            foreach (CUser user in alAssignees)
            {
                if (!alUsers2Assign.Contains(user))
                {
                    alUsers2Assign.Add(user);
                }
            }

            foreach (CUser user in alUsers2Assign)
            {
                // For example, users 3, 5 and 3 build "3,5,"; the trailing comma is removed below
                // to give "3,5".
                strUser2Assign.Append(user.Id + ",");
            }

            strUser2Assign.Remove(strUser2Assign.Length - 1, 1);

            string strIdUsersAssigned = strUser2Assign.ToString();

            // The replace flag passed to the data layer is always false here, whatever bReplace
            // is.
            cWorkItemDA.setAssignee_multiUser(iId, strIdUsersAssigned, (int)task.TaskType, false);

            if (bReplace)
            {
                CLogger.AddActivatorToLog(-1, Process.Id, process.ProcessDefinition.Id, task.Id, Id);

                CLogger.addToAssignationLog_multiUser(this.Process.ProcessDefinition.Id, this.Process.Id, this.Task.Id, this.iId, strIdUsersAssigned, DateTime.Now);
            }
        }

        /// <summary>
        /// Linear scan comparing user ids, so two different CUser objects with the same id count as
        /// the same assignee.
        /// </summary>
        public bool isAlreadyAssignee(int iUserId)
        {
            IEnumerator isalreadyAssignee = allAssignees.GetEnumerator();

            while (isalreadyAssignee.MoveNext())
            {
                if (((CUser)isalreadyAssignee.Current).Id == iUserId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the assignees in all three places: the database rows, the in-memory list and the
        /// "CAS" cache entry.
        /// </summary>
        public void clearCurrentAssignees()
        {
            cWorkItemDA.clearCurrentAssignees(iId);

            if (allAssignees != null)
            {
                allAssignees.Clear();
            }

            PrireNor.Cache.CCacheManager.OperationCache.Remove("CAS",
                                                           Id.ToString());
        }

        /// <summary>
        /// This function removes all the users that aren't the current one (from the session context) from the
        /// allAssignees collection and database.
        /// </summary>
        private void RemoveAllOtherAssignees()
        {
            // Only runs when there are at least two assignees. The first assignee who is the
            // current user, or who is delegated to the current user, becomes the sole assignee in
            // the database, the cache and the list. For example, with users 3, 5 and 8 and the
            // current user 5, only 5 remains.
            if (allAssignees != null && allAssignees.Count > 1)
            {
                List<int> arrUsersToExclude = new List<int>();

                var assigneeFound = false;

                foreach (CUser user in allAssignees)
                {
                    if (CurrentUserIsAssignee(user.Id) || CurrentUserIsDelegate(user.Id))
                    {
                        arrUsersToExclude.Add(user.Id);
                        // bReplace is true, so this assignment is logged as an activation and as
                        // an assignation.
                        persistAssignation(user.Id, true);
                        assigneeFound = true;
                        break;
                    }
                }

                // When no assignee matches the current user, nothing changes and every user stays
                // assigned.
                if (assigneeFound)
                {
                    cWorkItemDA.clearCurrentAssigneesExceptCurrent(iId, arrUsersToExclude);
                    PrireNor.Cache.CCacheManager.OperationCache.Remove("CAS", Id.ToString());
                    RefreshAllAssigness(arrUsersToExclude);
                }
            }
        }

        /// <summary>
        /// Delegators in the working credential is keyed by the id of the user who delegated to the
        /// current user.
        /// </summary>
        private bool CurrentUserIsDelegate(int idUser)
        {
            //Return true if exist a delegator for the specified user, in the working credential
            return Process.WorkingCredential.Delegators.ContainsKey(idUser);
        }

        private bool CurrentUserIsAssignee(int idUser)
        {
            //Return true if the Id User is equals to working credential userId, in other words if the user is the assignee
            return Process.WorkingCredential.UserId == idUser;
        }

        /// <summary>
        /// Iterates over a clone, because removing entries from the list it enumerates would break
        /// the loop.
        /// </summary>
        private void RefreshAllAssigness(List<int> arrUsersToExclude)
        {
            ArrayList clonedAssignee = new ArrayList();

            clonedAssignee = (ArrayList)allAssignees.Clone();

            for (int i = 0; i < clonedAssignee.Count; i++)
            {
                if (!arrUsersToExclude.Contains(((CUser)clonedAssignee[i]).Id))
                {
                    allAssignees.Remove(clonedAssignee[i]);
                }
            }
        }

        /// <summary>
        /// Reads the assignee ids from the "CAS" cache entry, or from the database when the entry
        /// is missing, and caches the database result only when it has rows. It returns the loaded
        /// users, or an empty list.
        /// </summary>
        private ArrayList loadCurrentAssignees()
        {
            var users = new ArrayList();
            var userIds = new ArrayList();

            var currentAssignee = (CCurrentAssignee)PrireNor.Cache.CCacheManager.OperationCache.GetData("CAS", Id.ToString());

            if (currentAssignee == null)
            {
                var resultSet = cWorkItemDA.loadAssignees(iId);

                if (resultSet.Rows.Count > 0)
                {
                    foreach (DataRow row in resultSet.Rows)
                    {
                        userIds.Add(Convert.ToInt32(row["idUser"]));
                    }

                    currentAssignee = new CCurrentAssignee(Id, userIds);

                    PrireNor.Cache.CCacheManager.OperationCache.Add("CAS", Id.ToString(), currentAssignee);
                }
            }

            if (currentAssignee != null)
            {
                userIds = currentAssignee.CurrentAssignees;
            }

            if (userIds.Count > 0)
            {
                var uMan = new CUserManager();
                users = uMan.getUsers(userIds);
                uMan.Dispose();
            }

            return users;
        }

        public virtual void AddActivatorToLog()
        {
            // Writes one activator log entry for each precondition that selects an individual user
            // from the form. For example, two such preconditions give two entries.
            Prirenor.Metadata.ProcessEngine.Assignations.Assignations assignationRules = getAssignationRules();
            if (assignationRules != null && assignationRules.Preconditions != null)
            {
                foreach (Precondition precondition in assignationRules.Preconditions)
                {
                    if (precondition.Method == AssignationMethod.SelectIndividualUserFromForm)
                    {
                        CLogger.AddActivatorToLog(Process.WorkingCredential.UserId, Process.Id, Process.ProcessDefinition.Id, Task.Id, iId);
                    }
                }
            }
        }

        public virtual Prirenor.Metadata.ProcessEngine.Assignations.Assignations getAssignationRules()
        {
            // The rules are looked up by the task's guid through the assignation manager.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAssignationManager>.Service.GetAssignationRules(task.Guid);
        }

        /// <summary>
        /// Both checks return false when no task is set, and otherwise return the task's own flag.
        /// </summary>
        internal bool CanRelease()
        {
            if (Task == null)
            {
                return false;
            }
            else
            {
                return Task.AllowReleaseActivity;
            }
        }

        internal bool CanCancelCase()
        {
            if (Task == null)
            {
                return false;
            }
            else
            {
                return Task.AllowCancelCase;
            }
        }

        #endregion workitem actions

        #region workitem cancel/abort/compensation

        /// <summary>
        ///     Aborts a work item from the process.
        /// </summary>
        public void abortWorkItem()
        {
            // Aborts without clearing the assignees, unlike the compensation and cancellation
            // paths. The item is persisted and closed, then deleted with the scope flag set to
            // false.
            WorkItemState = EWorkItemState.Aborted;

            persistWorkItemAndClose();

            CWorkItemManager.deleteWorkItem(iId, Task.TaskType, false);
        }

        /// <summary>
        /// Searches a process and, recursively, its module and subprocess children for a plan
        /// activity or ad hoc task in the given state whose compensation flag matches. The work
        /// item that spawned the process is skipped.
        /// </summary>
        private bool hasUserInteractionEvents(CProcess proc, EWorkItemState state, bool compensationTask)
        {
            foreach (CWorkItem workItem in proc.CurrentWorkItems)
            {
                // must not consider this, technical one
                if (workItem.Id == proc.ParentWorkItemId)
                {
                    continue;
                }

                // For sub-processes
                if (workItem.Task.TaskType == ETaskType.Module ||
                    workItem.Task.TaskType == ETaskType.SubProcess)
                {
                    // Each subprocess started by this work item is searched in turn, and the first
                    // match ends the search with true.
                    var lCProcess = CProcessManager.getSubProcessByParentWorkItem(workItem.Id);

                    foreach (CProcess subProcess in lCProcess)
                    {
                        if (hasUserInteractionEvents(subProcess, state, compensationTask))
                        {
                            return true;
                        }
                    }
                }

                if (workItem.Task.TaskType == ETaskType.PlanActivity ||
                    workItem.Task.TaskType == ETaskType.AdhocTask)
                {
                    if (workItem.WorkItemState == state && workItem.isCompensation() == compensationTask)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     Compenses all work items created on the same process and set by the atomic task.
        /// </summary>
        public void compenseRelatedWorkitems()
        {
            var _relWorkItems = RelatedWorkItems;
            // Siblings are fetched again from the parent process when there is one, so their
            // current states are checked.
            var parentProcess = Process.getParentProcess();

            if (parentProcess == null)
            {
                parentProcess = Process;
            }

            // Compensate related work items to this one
            while (_relWorkItems.Count > 0)
            {
                // Get current work item state within the process
                var workItem = _relWorkItems.ElementAt(0);
                // Removing from this list also removes from RelatedWorkItems, because the getter
                // returns the same list object.
                _relWorkItems.Remove(workItem);

                // Compensate if required
                if (workItem.Id != Id)
                {
                    // Get the related workitem in original context with current state
                    workItem = CWorkItemManager.getWorkItemById(parentProcess, workItem.Id);

                    if (!workItem.Task.Compensation
                        && workItem.WorkItemState != EWorkItemState.AbortedByCompensation
                        && workItem.WorkItemState != EWorkItemState.CancelledByEventBasedException
                        && workItem.WorkItemState != EWorkItemState.Compensed)
                    {
                        workItem.compenseWorkItem(EWorkItemState.AbortedByCompensation);

                        if (hasUserInteractionEvents(workItem.Process, EWorkItemState.Active, true))
                        {
                            // An active compensating plan or ad hoc task in that process needs a
                            // user, so the method returns here without rollback, transitions or
                            // Dispose.
                            return;
                        }
                    }
                }
            }

            // If all complete, and there are parents, do transitions
            if (RelatedWorkItems.Count == 0)
            {
                // Reached with an empty list whenever the loop above finished, because the loop
                // drained the same list object.
                var parentWorkItemId = ParentWorkItemId;

                //Rollback current workitem scope (sub-process)
                Scope.RollBackAll();

                // Get parent's related workitems
                var parentWorkItem = CWorkItemManager.getWorkItemById(parentProcess, parentWorkItemId);

                // If the parent workitem actually spawned a subprocess, then we do the transitions
                if (parentWorkItem.WorkItemState != EWorkItemState.Completed)
                {
                    //Rollback parent workitem scope (parent process)
                    parentWorkItem.Scope.RollBackAll();

                    // Only a parent that has not completed is rolled back and sent along its
                    // exception transitions; a completed parent is left as it is.
                    parentWorkItem.Process.doTransitions(
                        parentWorkItem, parentWorkItem.Task.getTransitionEvent(ETransitionType.Exception), false);
                }
            }

            // Disposes this item's assignees once the compensation pass has completed.
            Dispose();
        }

        /// <summary>
        ///     Aborts related work items marked to be aborted explicitly.
        /// </summary>
        public void abortRelatedWorkitems()
        {
            //obtain a list with all of the related workitems
            var relatedworkitems = CWorkItemManager.getWorkItemsByParentId(Process, ParentWorkItemId, false);

            // Siblings are fetched fresh. Each one not already compensated, aborted by
            // compensation, cancelled by an exception or in the Exception state is aborted by
            // compensation, including user and system tasks.
            foreach (CWorkItem relatedworkitem in relatedworkitems)
            {
                if (relatedworkitem.WorkItemState != EWorkItemState.Compensed &&
                    relatedworkitem.WorkItemState != EWorkItemState.AbortedByCompensation &&
                    relatedworkitem.WorkItemState != EWorkItemState.CancelledByEventBasedException &&
                    relatedworkitem.WorkItemState != EWorkItemState.Exception)
                {
                    // also abort user and system tasks.
                    relatedworkitem.abortByCompensationWorkItem();
                }
            }
        }

        /// <summary>
        ///     Is work item a compensation item?
        /// </summary>
        /// <returns> True or false depending on if the work item is a compensation work item. </returns>
        public bool isCompensation()
        {
            // True when this task or any ancestor work item is a compensation task; the check
            // walks up through the parent processes recursively.
            if (Task.Compensation)
            {
                return true;
            }
            if (ParentWorkItemId != 0)
            {
                CWorkItem workItem = CWorkItemManager.getWorkItemById(Process.getParentProcess(), ParentWorkItemId);
                if (workItem != null)
                {
                    return workItem.isCompensation();
                }
            }

            return false;
        }

        /// <summary>
        ///     Cancels related work items by an exception.
        /// </summary>
        private void cancelByExceptionRelatedWorkitems()
        {
            //obtain a list with all of the related workitems
            var relatedworkitems = CWorkItemManager.getWorkItemsByParentId(Process, ParentWorkItemId, false);

            // Cancels every sibling without filtering by state.
            foreach (CWorkItem relatedworkitem in relatedworkitems)
            {
                relatedworkitem.cancelByExceptionWorkItem();
            }
        }

        /// <summary>
        ///     Updates work item state.
        /// </summary>
        /// <param name="state"> Work item state to be updated. </param>
        private void compenseWorkItem(EWorkItemState state)
        {
            // Accepts only AbortedByCompensation or Compensed; any other state throws at once,
            // before anything changes.
            if (state != EWorkItemState.AbortedByCompensation && state != EWorkItemState.Compensed)
            {
                throw new ApplicationException("Invalid Workitem State " + state + ". Developer Error");
            }

            WorkItemState = state;

            // Aborting by compensation follows the task's compensation transitions when it has
            // any, and then the item is persisted.
            if (state == EWorkItemState.AbortedByCompensation &&
                task.getTransitionEvent(ETransitionType.Compensation).Count > 0)
            {
                Process.doTransitions(this, task.getTransitionEvent(ETransitionType.Compensation), false);
            }

            persistWorkItem();
        }

        /// <summary>
        ///     Cancels the work item by an exception.
        /// </summary>
        private void cancelByExceptionWorkItem()
        {
            // Sets the state, clears the assignees, then persists and closes the item before
            // deleting it.
            WorkItemState = EWorkItemState.CancelledByEventBasedException;

            //Let's clear the assignees ocurrencies in the BD otherwise if a workitem will be created from this one (same workitemId), bug when we query the workitem assignees
            //will show the old assignees
            clearCurrentAssignees();

            persistWorkItemAndClose();

            CWorkItemManager.deleteWorkItem(Id, Task.TaskType);
        }

        /// <summary>
        ///     Performs a work item compensation.
        /// </summary>
        public void doCompensation()
        {
            // Actualmente utilizado por tareas tipo evento de compensación
            abortRelatedWorkitems();
            // Siblings are aborted first, then this item is marked compensated. Active
            // compensating user tasks stop the process here; otherwise the related-items pass
            // runs.
            compenseWorkItem(EWorkItemState.Compensed);

            if (hasUserInteractionEvents(Process, EWorkItemState.Active, true))
            {
                return;
            }

            compenseRelatedWorkitems();
        }

        /// <summary>
        ///     Does a work item Cancellation
        /// </summary>
        public void doCancellation()
        {
            //Rollback parent scope and current scope
            Scope.RollBackAll();
            // Both this scope and the parent work item's scope are rolled back before the siblings
            // are cancelled, so the parent must be loadable.
            CWorkItemManager.getParentWorkItem(Process, ParentWorkItemId).Scope.RollBackAll();

            cancelByExceptionRelatedWorkitems();
        }

        /// <summary>
        ///     Aborts a running work item by compensation.
        /// </summary>
        public void abortByCompensationWorkItem()
        {
            // State change, assignee clearing, persist-and-close, then deletion; this order keeps
            // the aborted state stored before the item leaves the cache.
            WorkItemState = EWorkItemState.AbortedByCompensation;

            // It's needed to clean the assignees when the Errors or Exceptions are raised, because
            // pending work items assignees remains saved as assignees in the database.
            // For example, when there's a user task that was assigned and raise an error, the work item is aborted
            // but the assignees remains as current assignees, later when the user re-opens the case the opened
            // work items are assigned again to these assignees.
            clearCurrentAssignees();

            persistWorkItemAndClose();

            CWorkItemManager.deleteWorkItem(Id, Task.TaskType);
        }

        /// <summary>
        ///     Cancels a running work item.
        /// </summary>
        public void exceptionByCompensationWorkItem()
        {
            // Same sequence as abortByCompensationWorkItem, with the Exception state.
            WorkItemState = EWorkItemState.Exception;
            clearCurrentAssignees();
            persistWorkItemAndClose();

            CWorkItemManager.deleteWorkItem(Id, Task.TaskType);
        }

        /// <summary>
        ///     Marks this item as rolled back
        /// </summary>
        public void rollbackWorkItem()
        {
            // Unlike the abort paths, rolling back does not clear the assignees.
            WorkItemState = EWorkItemState.Rollbacked;
            persistWorkItemAndClose();

            CWorkItemManager.deleteWorkItem(iId, Task.TaskType);
        }



        /// <summary>
        /// Writes the state, the duration, the solution dates, the extension and the multi-instance
        /// fields. The entry date is not among them. With takeOwnership it logs a TakeOwnership
        /// assignation for the API's current user.
        /// </summary>
        public void persistWorkItem(bool takeOwnership = false)
        {
            cWorkItemDA.persistWorkItem(process.Id, task.Id, iId, workItemState, iDuration, dtEstimatedSolutionDate,
                                       MultiInstanceCurrentCount, MultiInstanceCountToWaitFor, ExtendedEstimatedDuration,
                                       ExtendedEstimatedSolutionDate, iMultiInstanceEnded, _idParentMultiInstanceWorkItem);

            if (takeOwnership)
            {
                CLogger.addToAssignationLog(process.ProcessDefinition.Id, process.Id, this.Task.Id, Id,
                                            APIWorkItem.CurrentUser, DateTime.Now,
                                            EAssignationLogType.TakeOwnership);
            }
        }

        /// <summary>
        /// Same fields as persistWorkItem, sent through the data layer's closing write.
        /// </summary>
        public void persistWorkItemAndClose(bool takeOwnership = false)
        {
            cWorkItemDA.persistWorkItemAndClose(process.Id, task.Id, iId, workItemState, iDuration, dtEstimatedSolutionDate,
                                               MultiInstanceCurrentCount, MultiInstanceCountToWaitFor, ExtendedEstimatedDuration,
                                               ExtendedEstimatedSolutionDate, iMultiInstanceEnded, _idParentMultiInstanceWorkItem);

            if (takeOwnership)
            {
                CLogger.addToAssignationLog(process.ProcessDefinition.Id, process.Id, Task.Id, Id,
                                            APIWorkItem.CurrentUser, DateTime.Now,
                                            EAssignationLogType.TakeOwnership);
            }
        }

        /// <summary>
        /// Decreases the dbase MultiInstance current count for this work item
        /// </summary>
        /// <returns></returns>
        public int decreaseMultiInstanceCurrentCount()
        {
            // These counter methods work on the database value and return it; the in-memory
            // MultiInstanceCurrentCount and the cache are not updated.
            return cWorkItemDA.decreaseMultiInstanceCurrentCount(iId);
        }

        /// <summary>
        /// Decreases the dbase MultiInstance current count for current work item using stored procedure.
        /// </summary>
        /// <returns></returns>
        public int decreaseMultiInstanceCurrentCountUsingSP(int numberOfTokens)
        {
            return cWorkItemDA.decreaseMultiInstanceCurrentCountUsingSP(iId, numberOfTokens);
        }

        /// <summary>
        /// Increases the dbase MultiInstance current count for this work item
        /// </summary>
        /// <returns></returns>
        public int increaseMultiInstanceCurrentCount()
        {
            return cWorkItemDA.increaseMultiInstanceCurrentCount(iId);
        }

        /// <summary>
        /// Restrieves the dbase MultiInstance current count for this work item
        /// </summary>
        /// <returns></returns>
        public int getMultiInstanceCurrentCount()
        {
            return cWorkItemDA.getMultiInstanceCurrentCount(iId);
        }

        /// <summary>
        /// Obtains the list of acitivities by the plan id.
        /// </summary>
        /// <param name="idPlan">Plan id</param>
        /// <returns>List of activities</returns>
        public List<WorkItemPlanInfo> GetPlanWorkItems(Guid idPlan)
        {
            // Plan and ad hoc queries read straight from the data layer and do not depend on this
            // item's state.
            return cWorkItemDA.GetPlanWorkItems(idPlan);
        }

        /// <summary>
        /// Obtains the information of an activity by the activity guid.
        /// </summary>
        /// <param name="idActivity">Activity guid</param>
        /// <returns>Activity information</returns>
        public WorkItemPlanInfo GetWorkItemPlan(Guid idActivity)
        {
            return cWorkItemDA.GetWorkItemPlan(idActivity);
        }

        /// <summary>
        /// Gets the work item information for a specified adhoc task
        /// </summary>
        /// <param name="adhocTaskId">Unique identifier of the adhoc task</param>
        /// <returns></returns>
        public List<AdhocWorkitem> GetAdhocTaskWorkItems(Guid adhocTaskId)
        {
            return cWorkItemDA.GetAdhocTaskWorkItems(adhocTaskId);
        }

        /// <summary>
        /// Updates the new date in the cache and the database for an activity
        /// </summary>
        /// <param name="idWorkitem"></param>
        /// <param name="newSolutionDate"></param>
        public void UpdateEstimatedSolutionDateWorkItem(long idWorkitem, DateTime newSolutionDate)
        {
            // Writes only to the database for the given id; this instance's fields and the cache
            // keep their values.
            cWorkItemDA.UpdateEstimatedSolutionDate(idWorkitem, newSolutionDate);
        }

        /// <summary>
        /// Updates the assigned user in the cache and the database for an actitivy
        /// </summary>
        /// <param name="idWorkitem"></param>
        /// <param name="user"></param>
        public void UpdateAssignedWorkItem(long idWorkitem, int user)
        {
            // Clears the existing rows for that id, then writes the single user as a plan activity
            // assignee without replacement.
            cWorkItemDA.clearCurrentAssignees(idWorkitem);
            cWorkItemDA.setAssignee(idWorkitem, user, (int)ETaskType.PlanActivity, false);
        }

        /// <summary>
        /// Updates the list of assigned users in the cache and the database for an actitivy
        /// </summary>
        /// <param name="idWorkitem"></param>
        /// <param name="users"></param>
        public void UpdateAssignedWorkItem(long idWorkitem, ArrayList users)
        {
            cWorkItemDA.clearCurrentAssignees(idWorkitem);

            // More than one user goes through the multi-user write against idWorkitem. An empty
            // list throws on users[0].
            if (users.Count > 1)
            {
                // Distinct ids are joined with commas. For example, users 7, 9 and 7 give "7,9".
                // The current task's type is sent with them, while the single-user path always
                // sends PlanActivity.
                string strIdUsersAssigned = string.Join(",", users.Cast<CUser>().Select(u => u.Id).Distinct());
                cWorkItemDA.setAssignee_multiUser(idWorkitem, strIdUsersAssigned, (int)task.TaskType, false);
            }
            else
            {
                cWorkItemDA.setAssignee(idWorkitem, ((CUser)users[0]).Id, (int)ETaskType.PlanActivity, false);
            }
        }

        private void updateWorkItemCache()
        {
            // Pushes this instance into the static cache service shared by every work item.
            _workItemCache.UpdateWorkItem(this);
        }

        #endregion workitem cancel/abort/compensation

        #region "TimeZones"

        /// <summary>
        /// Returns the time-zone name shared by all assignees that have preferences, or an empty
        /// string when they differ or none have preferences. For example, two users in Zone1 and
        /// one without preferences give "Zone1", while Zone1 and Zone2 give "".
        /// </summary>
        private string assigneesTimeZone(ArrayList assignees)
        {
            Dictionary<string, string> userZones = new Dictionary<string, string>();

            bool isSameTimeZone = true;

            foreach (var oAssignee in assignees)
            {
                var assignee = (CUser)oAssignee;
                var preferences = assignee.UserPreferences;
                if (preferences != null)
                {
                    var timeZone = preferences.TimeZoneName;
                    if (!userZones.ContainsKey(timeZone))
                    {
                        userZones[timeZone] = timeZone;
                        // The loop stops at the second distinct zone, because one mismatch already
                        // rules out a common zone.
                        if (userZones.Count > 1)
                        {
                            isSameTimeZone = false;
                            break;
                        }
                    }
                }
            }

            if (!isSameTimeZone || !userZones.Any())
            {
                return string.Empty;
            }
            else
            {
                return userZones.First().Value;
            }
        }

        #endregion

        public override void Dispose()
        {
            // Disposes each assignee and drops the list once; the disposed flag makes later calls
            // do nothing.
            if (!disposed)
            {
                // Close all assignees
                if (allAssignees != null)
                {
                    foreach (object oAssignee in allAssignees)
                    {
                        var assignee = (CUser)oAssignee;
                        assignee.Dispose();
                    }

                    allAssignees = null;
                }
                disposed = true;
            }
        }

        public void SetAttribute(string path, object value)
        {
            // This goes through Scope, so a scope that is not loaded yet is resolved here.
            Scope.setXPath(path, value);
        }

        public object GetAttribute(string path)
        {
            // Reads through the Scope property, so a scope that is not loaded yet is resolved here
            // as well.
            return Scope.getXPath(path);
        }

        #region Cache Service

        /// <summary>
        /// One cache service instance is created when the type is first used, and all work items
        /// share it.
        /// </summary>
        private static readonly IWorkItemCacheService _workItemCache = WorkItemCacheFactory.GetInstance();
        /// <summary>
        /// Read once when the type initializes and defaulting to true; it controls the in-memory
        /// history log for asynchronous items in the Scope getter.
        /// </summary>
        private static bool USE_IN_MEMORY_HISTORY_LOG_FOR_ASYNCH_WORKITEMS = CSettingsFactory.Settings.GetBoolean("UseInMemoryHistoryLogForAsynchWorkitems", true);
        #endregion
    }
}
