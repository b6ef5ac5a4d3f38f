/*
 * Holds one workflow case as its stored row gives it and moves it through its tasks. Related
 * objects such as the definition, creator, organisation, scope, application entity, properties and
 * current work items are loaded on first read and then kept. The many doWorkItem overloads first
 * place the incoming data in the Creation properties or in Properties. They then pass to
 * doTransitions, which exits the work item and calls goToTask to create and enter one work item
 * per target task. Every step that moves the case sets currentWorkItems to null, so the next read
 * of CurrentWorkItems queries again. Each data-access call creates its own CProcessDA and disposes
 * of it in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Xml;

using Prirenor.UtilCommon;
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.EntityManager;
using PrireNor.Organization;
using PrireNor.PAL;
using PrireNor.WFES.DA;
using Prirenor.Metadata.Process.AdHoc;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using EAsynchWorkitemState = Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState;

namespace PrireNor.WFES
{
    /// <summary>
    /// Process instance (the case) into WFE: its state as the case tables hold it (WFCASE, read by
    /// CProcessManagerDA) and the engine operations that move its work items.
    /// </summary>
    public class CProcess : CObservable, IProcess, IDisposable
    {
        #region Fields

        /// <summary>
        /// The scope manager is static and shared by every case; the service locator resolves it on
        /// first use.
        /// </summary>
        private static readonly IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        private int iId;
        private DateTime dtCreationDate;
        private DateTime dtSolutionDate;
        private DateTime dtExtendedSolutionDate;
        private EPriority priority;
        private ESeverity severity;
        private int iProcDefId;
        private int iCreatorUserId;
        private int iProcessManagerId;
        private EProcessState processState;
        private int iParentProcessId;
        private int iParentTaskId;
        private long idParentWorkItem;
        private string sRadicationNumber;
        private ESubProcessType subProcessType;
        private CCredential workingCredential;
        /// <summary>
        /// iCasePath is the path id stored with the case, and sPath is the text last assigned
        /// through Path. The getter prefers the text and otherwise falls back to the id.
        /// </summary>
        private int iCasePath;
        private string sPath;
        private string sAncestorPath;
        private decimal dAmount;
        private int iOrganizationId;
        private int? idCaseAccess;
        private string sGuid;
        /// <summary>
        /// Guid.Empty means the case belongs to no plan; any other value makes ProcessDefinition
        /// load a plan definition.
        /// </summary>
        private Guid idPlan;
        private IScopeable scope;

        private CProcessDefinition processDefinition;
        private CUser creator;
        private COrganization organization;
        private CEntity applicationEntity;
        private CApplicationProperties properties;
        /// <summary>
        /// A null here means the list must be read again; every operation that creates, exits or
        /// closes work items resets it.
        /// </summary>
        private ArrayList currentWorkItems;
        /// <summary>
        /// The list only grows through AddReachedTokenCollector; nothing in this class clears it.
        /// </summary>
        private readonly List<CWorkItem> tokenCollectorsReached = new List<CWorkItem>();

        /// <summary>
        /// Set by the process manager when the case is read from the closed case table.
        /// </summary>
        public bool bClosed;

        #endregion

        #region Constructors

        /// <summary>
        /// Empty process, used to reach the asynchronous executions by their own id.
        /// </summary>
        public CProcess()
        {
        }

        /// <summary>
        /// Process instance from the case row.
        /// </summary>
        public CProcess(int iId, DateTime dtCreationDate, DateTime dtSolutionDate, EPriority priority, ESeverity severity,
                        int iProcDefId, int iCreatorUserId, int iProcessManagerId, EProcessState processState,
                        int iParentProcessId, int iParentTaskId, long idParentWorkItem, string sRadicationNumber,
                        ESubProcessType subProcessType, CCredential credential, DateTime dtExtendedSolutionDate,
                        bool bClosed, int iCasePath, string sAncestorPath, decimal dAmount, bool bIsUserOfProcess,
                        int iOrganizationId, int? idCaseAccess, string sGuid, IScopeable scope = null,
                        Guid idPlan = default(Guid), Guid? idAdhocProcess = null)
        {
            this.iId = iId;
            this.dtCreationDate = dtCreationDate;
            this.dtSolutionDate = dtSolutionDate;
            this.priority = priority;
            this.severity = severity;
            this.iProcDefId = iProcDefId;
            this.iCreatorUserId = iCreatorUserId;
            this.iProcessManagerId = iProcessManagerId;
            this.processState = processState;
            this.iParentProcessId = iParentProcessId;
            this.iParentTaskId = iParentTaskId;
            this.idParentWorkItem = idParentWorkItem;
            this.sRadicationNumber = sRadicationNumber;
            this.subProcessType = subProcessType;
            this.workingCredential = credential;
            this.dtExtendedSolutionDate = dtExtendedSolutionDate;
            this.bClosed = bClosed;
            this.iCasePath = iCasePath;
            this.sAncestorPath = sAncestorPath;
            this.dAmount = dAmount;
            this.IsUserOfProcess = bIsUserOfProcess;
            this.iOrganizationId = iOrganizationId;
            this.idCaseAccess = idCaseAccess;
            this.sGuid = sGuid;
            this.scope = scope;
            this.idPlan = idPlan;
            this.IdAdhocProcess = idAdhocProcess;
        }

        #endregion

        #region Properties

        public int Id { get { return iId; } }

        public string GUID { get { return sGuid; } }

        public string RadicationNumber
        {
            get
            {
                // The number is given by the database after creation; read it once it exists.
                if (string.IsNullOrEmpty(sRadicationNumber) && iId > 0)
                {
                    CProcessDA processDA = new CProcessDA();
                    try
                    {
                        sRadicationNumber = processDA.getRadicationNumber(iId);
                    }
                    finally
                    {
                        processDA.Dispose();
                    }
                }
                return sRadicationNumber;
            }
        }

        public DateTime CreationDate { get { return dtCreationDate; } set { dtCreationDate = value; } }

        public DateTime SolutionDate { get { return dtSolutionDate; } set { dtSolutionDate = value; } }

        public DateTime ExtendedSolutionDate { get { return dtExtendedSolutionDate; } set { dtExtendedSolutionDate = value; } }

        public EPriority Priority { get { return priority; } set { priority = value; } }

        public ESeverity Severity { get { return severity; } set { severity = value; } }

        public EProcessState ProcessState { get { return processState; } set { processState = value; } }

        public int ParentProcessId { get { return iParentProcessId; } }

        public int ParentTaskId { get { return iParentTaskId; } }

        public long ParentWorkItemId { get { return idParentWorkItem; } }

        public ESubProcessType SubProcessType { get { return subProcessType; } }

        public CCredential WorkingCredential { get { return workingCredential; } }

        public int? IdCaseAccess { get { return idCaseAccess; } }

        public Guid IdPlan { get { return idPlan; } }

        public Guid? IdAdhocProcess { get; set; }

        public bool IsAdhocProcess { get { return IdAdhocProcess.HasValue; } }

        public bool IsClosed { get { return bClosed; } }

        public string AncestorPath { get { return sAncestorPath; } }

        public string Path
        {
            // With no text assigned, a path id of 12 reads as "12" and an id of 0 reads as an
            // empty string.
            get { return sPath ?? (iCasePath > 0 ? iCasePath.ToString() : string.Empty); }
            set
            {
                sPath = value;
                CProcessDA processDA = new CProcessDA();
                try
                {
                    // Every assignment queries the database for the matching path id, so sPath and
                    // iCasePath change together.
                    iCasePath = processDA.getIdCasePath(value);
                }
                finally
                {
                    processDA.Dispose();
                }
            }
        }

        public decimal Amount { get { return dAmount; } set { dAmount = value; } }

        public bool IsUserOfProcess { get; set; }

        public bool AssignationsSkipped { get; set; }

        public bool ProcessingAsynchExecutions { get; set; }

        public string AbortReason
        {
            get
            {
                CProcessDA processDA = new CProcessDA();
                try
                {
                    // The reason is not cached, so each read is a separate query.
                    return processDA.getAbortReason(iId);
                }
                finally
                {
                    processDA.Dispose();
                }
            }
        }

        public Hashtable CreationHtProperties { get; set; }

        public CEntity CreationAppEntity { get; set; }

        public XmlNode CreationXmlEntities { get; set; }

        /// <summary>
        /// Cases of a subprocess that share the parent's number show the work items of every case of that number.
        /// </summary>
        public bool SkipSubprocessGlobalForm
        {
            // The parent test comes first, so a root case never loads its definition here.
            get { return iParentProcessId > 0 && ProcessDefinition.UseParentRadicationNumber; }
        }

        public bool AllowsBack
        {
            // Reading this loads the current work items when they are not cached, and it is false
            // when the case has none.
            get { return CurrentWorkItems.Cast<CWorkItem>().Any(w => w.AllowsBack); }
        }

        public CProcessDefinition ProcessDefinition
        {
            get
            {
                if (processDefinition == null)
                {
                    // A plan id takes precedence over an ad hoc process id, and only when neither
                    // is set is the exact definition loaded by iProcDefId. The result is kept for
                    // the object's lifetime, and reloadProcess does not reset it.
                    if (idPlan != Guid.Empty)
                        processDefinition = CProcessDefinitionManager.GetPlanDefinition(idPlan, iProcDefId);
                    else if (IdAdhocProcess.HasValue)
                        processDefinition = CProcessDefinitionManager.GetAdhocProcessDefinition(IdAdhocProcess.Value);
                    else
                        processDefinition = CProcessDefinitionManager.GetExactProcessDefinition(iProcDefId);
                }
                return processDefinition;
            }
        }

        public CUser Creator
        {
            // The creator is loaded from iCreatorUserId on first read, so a creator set to null is
            // reloaded for id 0 on the next read.
            get { return creator ?? (creator = getUser(iCreatorUserId)); }
            // The setter keeps the stored id in step with the object, so persistProcess writes the
            // new creator id, or 0 for null.
            set { creator = value; iCreatorUserId = value != null ? value.Id : 0; }
        }

        public COrganization Organization
        {
            get { return organization ?? (organization = new COrganizationManager().getOrganization(iOrganizationId)); }
        }

        public IScopeable caseScope
        {
            // A scope passed to the constructor or made by createCaseScope is used as is; only
            // when none exists is it loaded by case id.
            get { return scope ?? (scope = _scopeManager.getCaseScope(iId)); }
        }

        public CEntity ApplicationEntity
        {
            get
            {
                if (applicationEntity == null)
                {
                    int idEntity = ProcessDefinition.GetProcessEntityId();
                    // When the definition has no entity id, the field stays null and the lookup
                    // runs again on every read.
                    if (idEntity > 0)
                        applicationEntity = CEntityManager.GetEntity(idEntity);
                }
                return applicationEntity;
            }
        }

        public CApplicationProperties Properties
        {
            get
            {
                if (properties == null)
                {
                    // The property set is created even without an entity, so after the first read
                    // Properties is never null. Values are loaded only when an entity exists.
                    properties = new CApplicationProperties(ApplicationEntity);
                    if (ApplicationEntity != null)
                    {
                        CProcessDA processDA = new CProcessDA();
                        try
                        {
                            DataTable dtProperties = processDA.getProperties(iId, ApplicationEntity.Source);
                            // Only the first row is used, and each column name becomes a property
                            // key; with no row the set keeps whatever CApplicationProperties
                            // starts with.
                            if (dtProperties.Rows.Count > 0)
                            {
                                foreach (DataColumn column in dtProperties.Columns)
                                    properties[column.ColumnName] = dtProperties.Rows[0][column];
                            }
                        }
                        finally
                        {
                            processDA.Dispose();
                        }
                    }
                }
                return properties;
            }
        }

        /// <summary>
        /// The case's current work items; the same list until the case moves or is reloaded.
        /// </summary>
        public ArrayList CurrentWorkItems
        {
            // The list is copied into an ArrayList. It uses SkipSubprocessGlobalForm, so a
            // subprocess case that shares its parent's number also lists the work items of the
            // other cases with that number.
            get { return currentWorkItems ?? (currentWorkItems = new ArrayList(getCurrentWorkItems(SkipSubprocessGlobalForm))); }
        }

        public List<CWorkItem> TokenCollectorsReached { get { return tokenCollectorsReached; } }

        public CProcessVO ProcessVO
        {
            // A new VO is built on every read, which can trigger the number query and the
            // definition load.
            get { return new CProcessVO(iId, RadicationNumber, dtCreationDate, dtSolutionDate, ProcessDefinition.WorkflowClassVO, sGuid); }
        }

        public CProcessStateVO ProcessStateVO
        {
            get
            {
                CProcessStateVO stateVO = new CProcessStateVO(ProcessVO);
                foreach (CWorkItem workItem in CurrentWorkItems)
                    stateVO.CurrentWorkItems.add(workItem.WorkItemVO);
                return stateVO;
            }
        }

        #endregion

        #region Case relations

        public CUser getUser(int iUserId)
        {
            return new CUserManager().getUser(iUserId);
        }

        public CProcess getParentProcess()
        {
            // A case with no parent id returns null without a query; the parent is read with this
            // case's working credential.
            return iParentProcessId > 0 ? CProcessManager.getProcessInstance(workingCredential, iParentProcessId) : null;
        }

        public ArrayList getChildProcesses()
        {
            return CProcessManager.getChildProcesses(workingCredential, iId);
        }

        public ArrayList getAllChildProcesses()
        {
            return CProcessManager.getAllChildProcesses(workingCredential, iId);
        }

        public void AddReachedTokenCollector(CWorkItem workItem)
        {
            tokenCollectorsReached.Add(workItem);
        }

        #endregion

        #region Work items

        public List<CWorkItem> getCurrentWorkItems(bool bSkipSubprocessGlobalForm)
        {
            return CWorkItemManager.getProcWorkItems(this, bSkipSubprocessGlobalForm);
        }

        public List<CWorkItemFlat> getCurrentWorkItemsWithoutLoadingInstances(bool bSkipSubprocessGlobalForm)
        {
            return CWorkItemManager.getProcWorkItemsWithoutLoadingInstance(this, bSkipSubprocessGlobalForm);
        }

        public CWorkItem getWorkItem(int iTaskId)
        {
            return CWorkItemManager.getWorkItem(this, iTaskId);
        }

        public CWorkItem getWorkItem(string sTaskName)
        {
            return CWorkItemManager.getWorkItem(this, sTaskName);
        }

        public CWorkItem getWorkItemById(long idWorkitem)
        {
            return CWorkItemManager.getWorkItemById(this, idWorkitem);
        }

        public CWorkItem getWorkItemById(long idWorkitem, bool addToCache)
        {
            return CWorkItemManager.getWorkItemById(this, idWorkitem, addToCache);
        }

        /// <summary>Whether the work item may go back (049's Return button).</summary>
        public bool isRollBackEnabled(long idWorkitem)
        {
            CWorkItem workItem = getWorkItemById(idWorkitem);
            return workItem != null && workItem.AllowsBack;
        }

        /// <summary>
        /// The current work item with that id, read without loading its task instance; null when the
        /// case has no such current work item.
        /// </summary>
        public CWorkItemFlat getWorkItemFlatById(long idWorkitem)
        {
            // This always passes false for the skip flag, so unlike CurrentWorkItems it lists only
            // this case's own work items.
            return getCurrentWorkItemsWithoutLoadingInstances(false).Find(workItemFlat => workItemFlat.Id == idWorkitem);
        }

        /// <summary>
        /// The API work item of the case itself (no work item, no task).
        /// </summary>
        public CAPIWorkItem GetAPIWorkitem()
        {
            return new CAPIWorkItem(this);
        }

        /// <summary>
        /// Creates a work item of the task in this case.
        /// </summary>
        public CWorkItem createWorkItem(CTask task, DateTime dtEntryDate, long idParentWorkItem, CWorkItem callerWorkItem, long idDeferredByWorkItem)
        {
            // The cache is cleared before the work item is created, so the next read of
            // CurrentWorkItems includes it. The new item starts Active, with minimum solution
            // dates and the task's estimated durations.
            currentWorkItems = null;
            return CWorkItemManager.createWorkItem(this, task, EWorkItemState.Active, dtEntryDate,
                DateTime.MinValue, task.EstimatedDuration, idParentWorkItem, idDeferredByWorkItem, callerWorkItem,
                task.ExtendedEstimatedDuration, DateTime.MinValue, false);
        }

        public CWorkItem activateWorkItem(int iTaskId)
        {
            return activate(getWorkItem(iTaskId));
        }

        public CWorkItem activateWorkItemById(long idWorkitem)
        {
            return activate(getWorkItemById(idWorkitem));
        }

        private static CWorkItem activate(CWorkItem workItem)
        {
            // A task or id with no work item gives null and nothing is activated.
            if (workItem != null)
                workItem.activateWorkItem();
            return workItem;
        }

        public CWorkItem assignWorkItem(int iTaskId, int iNewUserId, bool bReplace)
        {
            return assign(getWorkItem(iTaskId), iNewUserId, bReplace, true);
        }

        public CWorkItem assignWorkItem(string sTaskName, int iNewUserId, bool bReplace)
        {
            return assign(getWorkItem(sTaskName), iNewUserId, bReplace, true);
        }

        public CWorkItemVO assignWorkItemById(long idWorkitem, int iNewUserId, bool bReplace, bool validateRequesterUser, CCredential requester, bool logAssignation)
        {
            // validateRequesterUser/requester: the requester's reassign rights (checked against views)
            // are not applied here; no such check exists in this assembly.
            CWorkItem assigned = assign(getWorkItemById(idWorkitem), iNewUserId, bReplace, logAssignation);
            // The id is resolved against this case; when no work item matches, null is returned
            // and no assignment happens.
            return assigned != null ? assigned.WorkItemVO : null;
        }

        private static CWorkItem assign(CWorkItem workItem, int iNewUserId, bool bReplace, bool logAssignation)
        {
            // The public assign overloads keyed by task id or task name always log the assignment;
            // only the id-based overload lets the caller choose.
            if (workItem != null)
                workItem.setAssignee(iNewUserId, bReplace, logAssignation);
            return workItem;
        }

        public void saveWorkItem(long idWorkitem, CEntity appEntity)
        {
            // The entity is stored on the case before processSave runs. The id must belong to a
            // work item, since a null lookup makes processSave throw NullReferenceException.
            CreationAppEntity = appEntity;
            getWorkItemById(idWorkitem).processSave();
        }

        public void saveWorkItem(long idWorkitem, XmlNode xmlEntities)
        {
            CreationXmlEntities = xmlEntities;
            getWorkItemById(idWorkitem).processSave();
        }

        public void saveWorkItem(long idWorkitem, Hashtable htProperties)
        {
            // An empty or null table leaves Properties and CreationHtProperties unchanged before
            // the save.
            setProperties(htProperties);
            getWorkItemById(idWorkitem).processSave();
        }

        public void doWorkItemTimer(long idWorkitem)
        {
            getWorkItemById(idWorkitem).processTimer();
        }

        /// <summary>
        /// Records an engine event of the case (task enter, exit, save, timeout) in the case log.
        /// </summary>
        public void notify(object[] eventData)
        {
            // The event array is read by position: 0 event type, 1 source work item id, 2 target
            // work item id, 3 transition id, 4 target task type, 5 transition.
            ETaskEventType eventType = (ETaskEventType)eventData[0];
            // Only normal and back entries into a task are written; every other event type is
            // ignored.
            if (eventType == ETaskEventType.OnEnter || eventType == ETaskEventType.OnBackEnter)
            {
                long idWorkitemFrom = Convert.ToInt64(eventData[1]);
                long idWorkitemTo = Convert.ToInt64(eventData[2]);
                int iTransitionId = Convert.ToInt32(eventData[3]);
                // The log records user 0 when the case has no working credential.
                int iUserId = workingCredential != null ? workingCredential.UserId : 0;
                CLogger.addToTransitionLog(iId, iTransitionId, (CTransition)eventData[5], idWorkitemFrom, idWorkitemTo, iUserId, DateTime.Now);
                CLogger.addToWorkItemStack(iId, idWorkitemTo, DateTime.Now, (ETaskType)eventData[4]);
            }
        }

        #endregion

        #region Moving the case

        public void doWorkItem(CWorkItem workItem, CEntity appEntity)
        {
            // The null is cast so the call binds to the overload taking transition ids, which then
            // uses all of the task's transitions.
            doWorkItem(workItem, appEntity, (List<int>)null);
        }

        public void doWorkItem(int iTaskId, CEntity appEntity)
        {
            doWorkItem(iTaskId, appEntity, (List<int>)null);
        }

        /// <summary>
        /// Completes the work item along the given transitions (the event transitions of its task).
        /// </summary>
        public void doWorkItem(CWorkItem workItem, CEntity appEntity, List<CTransition> transitions)
        {
            // A null entity leaves any entity stored earlier on the case in place.
            if (appEntity != null)
                CreationAppEntity = appEntity;
            doTransitions(workItem, transitions);
        }

        public void doWorkItem(CWorkItem workItem, XmlNode xmlEntities, List<CTransition> transitions)
        {
            CreationXmlEntities = xmlEntities;
            doTransitions(workItem, transitions);
        }

        public void doWorkItem(CWorkItem workItem, Hashtable htProperties, List<CTransition> transitions)
        {
            setProperties(htProperties);
            doTransitions(workItem, transitions);
        }

        public void doWorkItem(CWorkItem workItem, CEntity appEntity, List<int> alTransitionIds)
        {
            if (appEntity != null)
                CreationAppEntity = appEntity;
            // A null or empty id list follows every transition of the task. For example, ids [3,
            // 7] follow only those two.
            List<CTransition> transitions = alTransitionIds != null && alTransitionIds.Count > 0
                ? workItem.Task.getTransitionsBasedOnIds(alTransitionIds)
                : workItem.Task.Transitions;
            doTransitions(workItem, transitions);
        }

        public void doWorkItem(int iTaskId, CEntity appEntity, List<int> alTransitionIds)
        {
            doWorkItem(getWorkItem(iTaskId), appEntity, alTransitionIds);
        }

        public void doWorkItem(int iTaskId, CEntity appEntity, List<int> alTransitionIds, long idWorkitem)
        {
            // A positive work item id takes precedence over the task id, which matters when
            // several work items of the same task exist.
            doWorkItem(idWorkitem > 0 ? getWorkItemById(idWorkitem) : getWorkItem(iTaskId), appEntity, alTransitionIds);
        }

        public void doWorkItem(int iTaskId, XmlNode xmlEntities, List<int> alTransitionIds, long idWorkitem)
        {
            CreationXmlEntities = xmlEntities;
            // The XML is stored first and a null entity is passed, so the work item reads the XML
            // rather than an entity.
            doWorkItem(iTaskId, (CEntity)null, alTransitionIds, idWorkitem);
        }

        public void doWorkItem(int iTaskId, Hashtable htProperties, List<int> alTransitionIds, long idWorkitem)
        {
            setProperties(htProperties);
            // The properties are applied first and a null entity is passed, so the completion
            // works from the updated Properties.
            doWorkItem(iTaskId, (CEntity)null, alTransitionIds, idWorkitem);
        }

        public void doWorkItemById(long idWorkitem, CEntity appEntity, List<int> alTransitionIds)
        {
            doWorkItem(getWorkItemById(idWorkitem), appEntity, alTransitionIds);
        }

        public void doWorkItemById(long idWorkitem, XmlNode xmlEntities, List<int> alTransitionIds)
        {
            CreationXmlEntities = xmlEntities;
            doWorkItemById(idWorkitem, (CEntity)null, alTransitionIds);
        }

        public void doWorkItemById(long idWorkitem, Hashtable htProperties, List<int> alTransitionIds)
        {
            setProperties(htProperties);
            doWorkItemById(idWorkitem, (CEntity)null, alTransitionIds);
        }

        public void doWorkItemById(long idWorkitem)
        {
            doWorkItemById(idWorkitem, (CEntity)null, null);
        }

        public void doWorkItemById(CWorkItem workItem)
        {
            doWorkItem(workItem, (CEntity)null, (List<int>)null);
        }

        public void doWorkItemById(long idWorkitem, bool bEvaluate)
        {
            // The bEvaluate argument takes no part in the call; every transition of the task is
            // followed.
            doWorkItemById(idWorkitem, (CEntity)null, null);
        }

        internal void doAsynchWorkItemById(long idWorkitem, ExecutionContext context)
        {
            // The execution context argument takes no part in the call; the work item is completed
            // with all of its task's transitions.
            doWorkItemById(idWorkitem, (CEntity)null, null);
        }

        public void DoAdhocWorkItemById(long idWorkitem)
        {
            CWorkItem workItem = getWorkItemById(idWorkitem);
            // Both the case's ad hoc process id and the task's ad hoc task id must have values,
            // because reading Value on an empty nullable throws InvalidOperationException.
            AdhocTask adhocTask = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService>.Service
                .GetTask(IdAdhocProcess.Value, workItem.Task.IdAdhocTask.Value);
            DoAdhocTransitions(workItem, adhocTask.Successors);
        }

        public void DoWorkItemPlan(long idWorkitem, Guid idPlan)
        {
            CWorkItem workItem = getWorkItemById(idWorkitem);
            // The work item exits and the cache is cleared, but no new work item is created here.
            workItem.processExit(false);
            currentWorkItems = null;
        }

        /// <summary>
        /// Moves the work item out of its task along the given transitions.
        /// </summary>
        public void doTransitions(CWorkItem workItem, List<CTransition> transitions)
        {
            doTransitions(workItem, transitions, true);
        }

        public void doTransitions(CWorkItem workItem, List<CTransition> transitions, bool bExitWorkItem)
        {
            // The defaults are not a backward move, with events processed and no recursion.
            doTransitions(workItem, transitions, bExitWorkItem, false, true, false);
        }

        public void doTransitions(CWorkItem workItem, List<CTransition> transitions, bool bExitWorkItem, bool bIsBack, bool bProcessEvents, bool bRecursive)
        {
            // Exiting runs the task's exit processing and events, while closing only ends the work
            // item; both happen before any target is entered.
            if (bExitWorkItem)
                workItem.processExit(bIsBack, false, true, bProcessEvents);
            else
                workItem.closeWorkItem(bIsBack, false);

            // A null transition list exits the work item without creating any successor, and each
            // transition creates its own work item for its target task.
            foreach (CTransition transition in transitions ?? new List<CTransition>())
            {
                goToTask(workItem.Task.Id, new ArrayList { transition.TaskIdTo }, transition.Id, workItem, bIsBack, false, false);
            }
            currentWorkItems = null;
        }

        public void DoAdhocTransitions(CWorkItem workItem, List<Successor> successors)
        {
            // The work item exits before its successors are created, so they are entered after it
            // has left.
            workItem.processExit(false);
            foreach (Successor successor in successors ?? new List<Successor>())
            {
                CTask task = ProcessDefinition.GetAdhocTask(successor.Task);
                // Successors take the exiting item's parent as their parent, making them its
                // siblings, and they are never deferred.
                CWorkItem next = createWorkItem(task, DateTime.Now, workItem.ParentWorkItemId, workItem, 0);
                next.ProcessEnterAdhocTask(Guid.Empty, workItem.Id);
            }
            currentWorkItems = null;
        }

        public void goToTask(int iTaskIdFrom, IList alTaskIdsTo, int iTransitionId, long idWorkItemFrom, bool bIsBack, bool bDeferred)
        {
            goToTask(iTaskIdFrom, alTaskIdsTo, iTransitionId, idWorkItemFrom, bIsBack, bDeferred, false);
        }

        public void goToTask(int iTaskIdFrom, IList alTaskIdsTo, int iTransitionId, long idWorkItemFrom, bool bIsBack, bool bDeferred, bool bIsOffline)
        {
            // An id of 0 or less means there is no source work item, so the new work items have no
            // parent and no transition object.
            CWorkItem workItemFrom = idWorkItemFrom > 0 ? getWorkItemById(idWorkItemFrom) : null;
            goToTask(iTaskIdFrom, alTaskIdsTo, iTransitionId, workItemFrom, bIsBack, bDeferred, bIsOffline);
        }

        public void goToTask(int iTaskIdFrom, IList alTaskIdsTo, int iTransitionId, CWorkItem workItemFrom, bool bIsBack, bool bDeferred)
        {
            goToTask(iTaskIdFrom, alTaskIdsTo, iTransitionId, workItemFrom, bIsBack, bDeferred, false);
        }

        /// <summary>
        /// Creates and enters a work item for each target task.
        /// </summary>
        public void goToTask(int iTaskIdFrom, IList alTaskIdsTo, int iTransitionId, CWorkItem workItemFrom, bool bIsBack, bool bDeferred, bool bIsOffline)
        {
            long idWorkItemFrom = workItemFrom != null ? workItemFrom.Id : 0;
            // When the source work item belongs to this same case object, the new items share its
            // parent. Otherwise, as from another case, the source itself becomes their parent. For
            // example, source 40 with parent 10 gives parent 10 in this case, and parent 40 from
            // elsewhere. The check compares references.
            long idParent = workItemFrom != null && workItemFrom.Process == this ? workItemFrom.ParentWorkItemId : (workItemFrom != null ? workItemFrom.Id : 0);
            // The transition is looked up only when its id is positive and there is a source work
            // item; otherwise processEnter gets null.
            CTransition transition = iTransitionId > 0 && workItemFrom != null ? workItemFrom.Task.findTransition(iTransitionId) : null;

            foreach (object taskId in alTaskIdsTo)
            {
                // Target ids may be boxed ints or numeric strings, since each goes through
                // Convert.ToInt32.
                CTask task = ProcessDefinition.getTask(Convert.ToInt32(taskId));
                // A deferred move records the source work item's id as the one deferring the new
                // item; otherwise 0 is stored.
                CWorkItem workItem = createWorkItem(task, DateTime.Now, idParent, workItemFrom, bDeferred ? idWorkItemFrom : 0);
                workItem.processEnter(bIsBack, iTaskIdFrom, iTransitionId, idWorkItemFrom, transition);
            }
            // The cache is cleared once all targets have been entered, not after each one.
            currentWorkItems = null;
        }

        public void forceGoToTask(int iTaskIdFrom, int iTaskIdTo, long idParentWorkItem, bool bIsBack, CWorkItem workItemFrom, bool bExitWorkItem)
        {
            // The jump uses transition id 0, so no transition object reaches processEnter; the
            // source exits only when bExitWorkItem is true.
            if (bExitWorkItem)
                workItemFrom.processExit(bIsBack);
            goToTask(iTaskIdFrom, new ArrayList { iTaskIdTo }, 0, workItemFrom, bIsBack, false, false);
        }

        public void forceDoWorkItem(int iTaskId, int iTaskIdTo, CEntity appEntity)
        {
            if (appEntity != null)
                CreationAppEntity = appEntity;
            CWorkItem workItem = getWorkItem(iTaskId);
            // The work item is found by task id and always exits before the jump, and the move is
            // never treated as a backward one.
            forceGoToTask(iTaskId, iTaskIdTo, workItem.ParentWorkItemId, false, workItem, true);
        }

        /// <summary>
        /// Takes the case back to the task it came from, as the task stack of the case records it.
        /// </summary>
        public void backWorkItem(int iTaskId)
        {
            CWorkItem workItem = getWorkItem(iTaskId);
            int iTaskIdBack;
            CProcessDA processDA = new CProcessDA();
            try
            {
                // The previous task is read from the stack before the work item exits, so the
                // stack still holds this task's entry.
                iTaskIdBack = processDA.getTaskIdFromTaskStack(iId, iTaskId);
            }
            finally
            {
                processDA.Dispose();
            }
            // The back flag is passed to both the exit and the entry, so both are handled as a
            // backward move.
            workItem.processExit(true);
            goToTask(iTaskId, new ArrayList { iTaskIdBack }, 0, workItem, true, false, false);
        }

        public void GoToFirstActivity(Guid idActivityTransaction, Guid idActivity, int iTaskIdFrom, long idWorkItemFrom, bool bIsBack, bool bDeferred, int iParentTaskId, Guid idPlan, Guid parentWorkItemPlan)
        {
            CTask task = CWorkItemManager.GetActivityLikeCtask(idActivity, iParentTaskId);
            DateTime dtEntryDate = DateTime.Now;
            // The solution date is computed from the activity and the same entry date, so both
            // dates refer to one instant.
            CWorkItem workItem = CWorkItemManager.CreateWorkItemPlan(this, task, EWorkItemState.Active, dtEntryDate,
                CWorkItemManager.CalculateSolutionDateActivityPlan(idActivity, dtEntryDate), idWorkItemFrom,
                parentWorkItemPlan, 0, null, DateTime.MinValue);
            workItem.ProcessEnterActivity(idActivityTransaction, idWorkItemFrom);
            currentWorkItems = null;
        }

        public void GoToFirstAdhocTask(AdhocTask adhocTask)
        {
            CTask task = ProcessDefinition.GetAdhocTask((Guid)adhocTask.Id);
            // The first ad hoc work item has no parent, no source and no deferral.
            CWorkItem workItem = createWorkItem(task, DateTime.Now, 0, null, 0);
            workItem.ProcessEnterAdhocTask(Guid.Empty, 0);
            currentWorkItems = null;
        }

        /// <summary>
        /// Leaves the work items of the module (subprocess) that the given work item called.
        /// </summary>
        public void exitFromModuleWorkitems(CWorkItem parentWorkitem)
        {
            // Only the work items whose parent is the given work item exit, and the cache is
            // cleared afterwards.
            foreach (CWorkItem workItem in CWorkItemManager.getWorkItemsByParentId(this, parentWorkitem.Id, false))
                workItem.processExit(false, false, false, false, true);
            currentWorkItems = null;
        }

        #endregion

        #region Case state

        /// <summary>
        /// The new case's scope (a new scope id; the case's workflow gives its definition).
        /// </summary>
        public void createCaseScope()
        {
            // An ad hoc case gets an ad hoc scope built from its process id; any other case gets a
            // scope for its definition id.
            scope = IdAdhocProcess.HasValue
                ? _scopeManager.CreateAdhocCaseScope(iId, IdAdhocProcess.Value, 0)
                : _scopeManager.createCaseScope(0, iId, ProcessDefinition.Id);
        }

        public void createCaseScope(IScopeable startScope)
        {
            if (startScope == null)
                createCaseScope();
            else
                scope = startScope;
        }

        public void setProperties(Hashtable htProperties)
        {
            if (htProperties == null || htProperties.Count == 0)
                return;
            // Each entry goes through Properties, so the stored values are loaded first and the
            // given keys overwrite them.
            foreach (DictionaryEntry entry in htProperties)
                Properties[entry.Key] = entry.Value;
            // The table is kept only when it has entries, so an empty call leaves an earlier table
            // in place.
            CreationHtProperties = htProperties;
        }

        public void persistProperties(long idWorkitem)
        {
            // Nothing is written when Properties was never read or the definition has no entity,
            // so only loaded values are ever saved.
            if (properties == null || ApplicationEntity == null)
                return;
            CProcessDA processDA = new CProcessDA();
            try
            {
                processDA.setProperties(iId, properties, ApplicationEntity.Source);
            }
            finally
            {
                processDA.Dispose();
            }
        }

        public void persistProcess()
        {
            CProcessDA processDA = new CProcessDA();
            try
            {
                // Every in-memory field is written back together with the definition's estimated
                // duration, so state set earlier in memory is saved here.
                processDA.persistProcess(iId, dtCreationDate, dtSolutionDate, priority, severity, iProcDefId,
                    iCreatorUserId, iProcessManagerId, processState, subProcessType, dtExtendedSolutionDate,
                    iCasePath, dAmount, ProcessDefinition.EstimatedDuration, idPlan, IdAdhocProcess);
            }
            finally
            {
                processDA.Dispose();
            }
        }

        /// <summary>
        /// Reads the case row again and drops what was loaded from the old state.
        /// </summary>
        public void reloadProcess()
        {
            CProcessManagerDA processManagerDA = new CProcessManagerDA();
            DataTable process = processManagerDA.getProcess(iId);
            processManagerDA.Dispose();

            // When the row is missing the fields keep their values, but the caches below are still
            // dropped.
            if (process.Rows.Count > 0)
            {
                DataRow row = process.Rows[0];
                processState = (EProcessState)Convert.ToInt32(row["idCaseState"]);
                // Nullable columns go through the NullTo helpers; the number and the path id fall
                // back to an empty string and 0.
                dtSolutionDate = UtilCommons.NullToDateTime(row["casSolutionDate"]);
                priority = (EPriority)Convert.ToInt32(row["priority"]);
                severity = (ESeverity)Convert.ToInt32(row["severity"]);
                sRadicationNumber = UtilCommons.NullToString(row["radNumber"], "");
                dAmount = Convert.ToDecimal(row["amount"]);
                iCasePath = UtilCommons.NullToInt(row["idCasePath"], 0);
            }
            // Only the properties and the work item list are dropped; the definition, creator,
            // organisation, scope and entity stay cached.
            properties = null;
            currentWorkItems = null;
        }

        public void registerAlarms()
        {
            new CAlarmManager(new CProcessAlarmBehavior(this)).registerAlarms();
        }

        public void updateRollbackPoint(long idWorkitem)
        {
            CProcessDA processDA = new CProcessDA();
            try
            {
                processDA.updateRollbackPoint(iId, idWorkitem, workingCredential != null ? workingCredential.UserId : 0);
            }
            finally
            {
                processDA.Dispose();
            }
        }

        public void disableRollback()
        {
            CProcessDA processDA = new CProcessDA();
            try
            {
                processDA.disableRollback(iId);
            }
            finally
            {
                processDA.Dispose();
            }
        }

        /// <summary>
        /// Rolls the case back to its last rollback point; false when there is none.
        /// </summary>
        public bool rollbackProcess()
        {
            long idWorkitem;
            CProcessDA processDA = new CProcessDA();
            try
            {
                idWorkitem = processDA.getLastRollbackPoint(iId);
            }
            finally
            {
                processDA.Dispose();
            }
            // A point id of 0 or less means there is nothing to roll back, so the current work
            // items are left alone.
            if (idWorkitem <= 0)
                return false;

            // Current work items are rolled back before the target is entered, so the old items
            // are gone first.
            foreach (CWorkItem workItem in CurrentWorkItems)
                workItem.rollbackWorkItem();

            CWorkItem rollbackPoint = CWorkItemManager.GetWorkItemById(idWorkitem);
            // The entry has no source task, transition or work item and is flagged as backward;
            // the rollback point's task is entered anew.
            goToTask(0, new ArrayList { rollbackPoint.Task.Id }, 0, 0L, true, false, false);
            // Rollback is disabled for the case after the move.
            disableRollback();
            return true;
        }

        /// <summary>
        /// Closes the case: closes its work items, its properties and the case row.
        /// </summary>
        public void closeProcess(bool bIsAbort, string sAbortReason)
        {
            // State and solution date are set in memory first, because persistProcessToClose
            // writes these same values.
            processState = bIsAbort ? EProcessState.Aborted : EProcessState.Completed;
            dtSolutionDate = DateTime.Now;

            // All work items of the case are closed before the case row is written.
            CWorkItemManager.CloseAllWorkItemsForProcess(iId);
            CProcessDA processDA = new CProcessDA();
            try
            {
                processDA.persistProcessToClose(iId, dtSolutionDate, processState, ProcessDefinition.EstimatedDuration);
                if (ApplicationEntity != null)
                    processDA.closeProperties(iId, ApplicationEntity.Source);
            }
            finally
            {
                processDA.Dispose();
            }
            CProcessManagerDA processManagerDA = new CProcessManagerDA();
            try
            {
                // An abort reason row is added only for an abort with a non-empty reason, while
                // the case is marked closed in every case.
                if (bIsAbort && !string.IsNullOrEmpty(sAbortReason))
                    processManagerDA.InsertIntoWFCaseAbortReason(iId, sAbortReason);
                processManagerDA.markProcessAsClosed(iProcDefId, iId, sAbortReason);
            }
            finally
            {
                processManagerDA.Dispose();
            }
            // Cached work items of the case are removed and the local flag and list are reset, so
            // this object reports the case as closed.
            CWorkItemManager.RemoveAllWorkItemsForProcessFromCache(iId);
            bClosed = true;
            currentWorkItems = null;
        }

        public void abortProcess(EProcessAbortOptions eAbortOptions, string sReasonText)
        {
            foreach (CWorkItem workItem in CurrentWorkItems)
                workItem.abortWorkItem();

            // Children are aborted with OnlyProcess, so they do not abort their own children. For
            // example, aborting case A with a child B and grandchild C aborts A and B, and C stays
            // open.
            if (eAbortOptions != EProcessAbortOptions.OnlyProcess)
            {
                foreach (CProcess child in getChildProcesses())
                    child.abortProcess(EProcessAbortOptions.OnlyProcess, sReasonText);
            }
            closeProcess(true, sReasonText);
        }

        public void abortProcessToEspecificPlan(EProcessAbortOptions eAbortOptions, string sReasonText)
        {
            // Current work items are deleted instead of aborted, and child cases are left
            // untouched.
            foreach (CWorkItem workItem in CurrentWorkItems)
                CWorkItemManager.deleteWorkItem(workItem.Id, workItem.Task.TaskType);
            closeProcess(true, sReasonText);
        }

        public void suspendProcess(EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId, string sRootEntityName, object oSurrogateKey)
        {
            // Only the state changes and is written with persistProcess; the work items stay as
            // they are.
            processState = EProcessState.Suspended;
            persistProcess();
        }

        public void resumeProcess(EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId, string sRootEntityName, object oSurrogateKey)
        {
            // Resuming sets Running whatever the previous state was.
            processState = EProcessState.Running;
            persistProcess();
        }

        #endregion

        #region Asynchronous executions

        public long createAsynchWorkitem(CWorkItem workItem, EAsynchWorkitemState eState, bool bUnique)
        {
            CProcessDA processDA = new CProcessDA();
            try
            {
                // bUnique chooses the data-access call for a unique execution; both variants
                // return the new execution's id.
                return bUnique
                    ? processDA.createUniqueAsynchWorkitem(workItem.Id, workItem.Task.Id, iId, eState)
                    : processDA.createAsynchWorkitem(workItem.Id, workItem.Task.Id, iId, eState);
            }
            finally
            {
                processDA.Dispose();
            }
        }

        public long createAsynchSubProcess(CWorkItem workItem, byte[] subProcessContext, EAsynchWorkitemState eState)
        {
            CProcessDA processDA = new CProcessDA();
            try
            {
                return processDA.createAsynchSubProcess(workItem.Id, workItem.Task.Id, iId, subProcessContext, eState);
            }
            finally
            {
                processDA.Dispose();
            }
        }

        public long createAsynchWorkitemOffLine(int idWFClass, byte[] awCaseCreationContext, int idWorkflow)
        {
            CProcessDA processDA = new CProcessDA();
            try
            {
                return processDA.createAsynchWorkitemOffLine(idWFClass, awCaseCreationContext, idWorkflow);
            }
            finally
            {
                processDA.Dispose();
            }
        }

        /// <summary>
        /// Creates the subprocess that the work item asked for, from its saved context.
        /// </summary>
        public void doAsynchSubProcess(long idWorkitem, byte[] context)
        {
            // The bytes are deserialised into a subprocess context before the subprocess is
            // created.
            doAsynchSubProcess(idWorkitem, (CSubProcessContext)UtilCommons.ByteArray2Object(context));
        }

        public void doAsynchSubProcess(long idWorkitem, CSubProcessContext context)
        {
            CWorkItem workItem = getWorkItemById(idWorkitem);
            // A null context becomes a default one. The work item's task must be a
            // CSubProcessTask, since the cast throws InvalidCastException otherwise.
            CSubProcessContext subProcessContext = context ?? new CSubProcessContext();
            ((CSubProcessTask)workItem.Task).createSubProcess(workItem, subProcessContext.TargetAttributeName, subProcessContext.TargetAttributeValue,
                subProcessContext.GroupByAttributeName, subProcessContext.GroubByAttributeValue, subProcessContext.IsMultiInstance);
        }

        public CAsynchExecution getAsynchExecution(long idAsynchWorkitem)
        {
            return getAsynchExecution(idAsynchWorkitem, this);
        }

        public CAsynchExecution getAsynchExecution(long idAsynchWorkitem, CProcess process)
        {
            CProcessDA processDA = new CProcessDA();
            try
            {
                DataRow row = processDA.getAsynchExecution(idAsynchWorkitem);
                // A missing row gives null; the execution is tied to the process that was passed
                // in, which may be a different case object.
                return row != null ? new CAsynchExecution(row, process) : null;
            }
            finally
            {
                processDA.Dispose();
            }
        }

        /// <summary>
        /// Deletes every asynchronous execution of the case.
        /// </summary>
        public void deleteAsynchExecutions()
        {
            CProcessDA processDA = new CProcessDA();
            try
            {
                processDA.deleteAsynchExecutionsByCase(iId);
            }
            finally
            {
                processDA.Dispose();
            }
        }

        public CAsynchExecution getAsynchExecutionByWorkitem(long idWorkitem)
        {
            CProcessDA processDA = new CProcessDA();
            try
            {
                DataRow row = processDA.getAsynchExecutionByWorkitem(idWorkitem);
                return row != null ? new CAsynchExecution(row, this) : null;
            }
            finally
            {
                processDA.Dispose();
            }
        }

        /// <summary>
        /// The first pending asynchronous execution of the case.
        /// </summary>
        public CAsynchExecutionDTO getCurrentAsynchExecution()
        {
            CProcessDA processDA = new CProcessDA();
            try
            {
                DataTable executions = processDA.getProcessAsynchExecutions(iId);
                // Only the first row of the case's executions is turned into a DTO, and with none
                // the result is null.
                return executions.Rows.Count > 0 ? AsynchBuilder.BuildDTO(executions.Rows[0], this) : null;
            }
            finally
            {
                processDA.Dispose();
            }
        }

        public CAsynchExecutionDTO getCurrentAsynchExecution(long idAsynchWorkitem)
        {
            // An instance with no case id, such as one built by the empty constructor, passes null
            // as the process, so the execution is not tied to this object.
            CAsynchExecution execution = getAsynchExecution(idAsynchWorkitem, iId > 0 ? this : null);
            return execution != null ? AsynchBuilder.BuildDTO(execution) : null;
        }

        #endregion

        public void Dispose()
        {
            // Only the property set is disposed; the work item list is dropped, and the other
            // cached objects are kept.
            if (properties != null)
                properties.Dispose();
            properties = null;
            currentWorkItems = null;
        }
    }
}
