/*
 * Represents one workflow process definition: it extends the workflow-class value object with
 * version, duration, plan and live (adhoc) process data, and loads related metadata on demand.
 * Task lookups go through a shared data-access object, and the returned row is turned into a CTask
 * by the task factory. Multi-instance settings and the cancel-case flag are then attached, and
 * id-based lookups keep the result in the global cache under the "TSK" region. Category and
 * configuration load lazily on first property access and are cached globally under "CAT" and
 * "PCN". The entity-process map is built once under a static lock and shared by every instance
 * through the "EPD" region, while live process tasks come from injected services instead of the
 * database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using Prirenor.BusinessEntities.Processes;
using Prirenor.Injection;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.EntityManager;
using PrireNor.UI.Util;
using PrireNor.Web.Interfaces.AdhocProcesses;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.WFE;
using PrireNor.WFES.DA;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.ProcessEngine.AdhocProcesses;

namespace PrireNor.WFES
{
    /// <summary>
    /// Contains all definition about the worflow
    /// </summary>
    public class CProcessDefinition : CWorkflowClassVO
    {
#pragma warning disable CS0169, CS0649
        /// <summary>
        /// Plan identifier; it is set only by the plan-based constructor and stays Guid.Empty
        /// otherwise.
        /// </summary>
        private Guid idPlan;
        /// <summary>
        /// Id of the parent plan workflow; a value above zero makes GetCategory look up the
        /// category by this id instead of iId.
        /// </summary>
        private int idWorkFlowParentPlan;
        /// <summary>
        /// Database id of the process definition; it scopes name-based task queries, initial-task
        /// queries and the "PCN" cache key.
        /// </summary>
        private int iId;
        private string sVersion;
        private bool bActive;
        private int iEstimatedDuration;
        /// <summary>
        /// Backing field for the lazily loaded Category; it stays null until the first read of
        /// Category.
        /// </summary>
        private CCategory category;
        /// <summary>
        /// Backing field for the lazily loaded configuration; it stays null until
        /// ProcessDefinitionConfiguration is first read.
        /// </summary>
        private CProcessDefinitionConfiguration processDefinitionConfiguration;
        private ProcessDefinitionServices processDefinitionServices;
        private int iExtendedEstimatedDuration;
        private Guid iIdGlobalForm;
        private EFormsRenderVersion _formsRenderVersion;
        /// <summary>
        /// Static, so one data-access object serves every instance, including the static lookups
        /// getTaskDefinition and buildMultiInstanceProperty.
        /// </summary>
        private static readonly CProcessDefinitionDA _processDefinitionDA = new CProcessDefinitionDA();
        private Guid _guidWFClass;
        /// <summary>
        /// Filled from the nullable constructor argument; the plan-based constructor leaves it
        /// false.
        /// </summary>
        private bool bDeleted;
#pragma warning restore CS0169, CS0649

        public Guid IdPlan { get { return idPlan; } }

        public int IdWorkFlowParentPlan { get { return idWorkFlowParentPlan; } }

        /// <summary>
        /// Non-null only for live (adhoc) processes; GetAdhocTask reads .Value, so it must only be
        /// called when this has a value.
        /// </summary>
        public Guid? IdAdhocProcess { get; private set; }

        public bool IsAdhocProcess { get { return IdAdhocProcess.HasValue; } }

        public int Id { get { return iId; } }

        /// <summary>
        /// The length limit applies to validation through data annotations only; the property
        /// itself has no setter to enforce it.
        /// </summary>
        [StringLength(200)]
        public string Version { get { return sVersion; } }

        public bool Active { get { return bActive; } }

        public int EstimatedDuration { get { return iEstimatedDuration; } }

        /// <summary>
        /// Loaded once per instance and then reused; the first read can throw WorkflowException
        /// when no category row exists.
        /// </summary>
        public CCategory Category { get { return category ?? (category = GetCategory()); } }

        public CProcessDefinitionConfiguration ProcessDefinitionConfiguration
        {
            get
            {
                // Null means not loaded yet; getConfiguration either returns a configuration or
                // throws, so after a successful read the field is never null again.
                if (processDefinitionConfiguration == null)
                {
                    processDefinitionConfiguration = getConfiguration();
                }

                return processDefinitionConfiguration;
            }
        }

        public int ExtendedEstimatedDuration
        {
            get
            {
                return iExtendedEstimatedDuration;
            }
        }

        public Guid GlobalForm
        {
            // Returns the inherited iGlobalFormId field that the base constructor receives, not
            // the iIdGlobalForm field set in this class.
            get
            {
                return iGlobalFormId;
            }
        }

        /// <summary>
        /// Exposes the inherited workflow-class id; the entity-process lookups and the
        /// configuration query use it as their key.
        /// </summary>
        public virtual int ProcDefClassId
        {
            get { return iWorkflowClassId; }
            set { iWorkflowClassId = value; }
        }

        public CWorkflowClassVO WorkflowClassVO
        {
            get
            {
                // Builds a fresh base value object on every read from the inherited fields plus
                // _guidWFClass, so changes made to the returned object do not affect this
                // definition.
                return new CWorkflowClassVO(iWorkflowClassId, _guidWFClass, sName, sDisplayName, sDescription, sHelpText, iDisplayOrder, dtCreationDate, iGlobalFormId, allocationPrinciple, processType, bDisplay, bUseParentRadicationNumber, bSupportsScopes, sHelpURL, caseAccessType);
            }
        }

        public Guid SummaryForm { get; private set; }

        /// <summary>
        /// Live processes always report a summary form; for the others, an empty SummaryForm guid
        /// means there is none.
        /// </summary>
        public bool HasSummaryForm { get { return IsAdhocProcess || SummaryForm != Guid.Empty; } }

        public EFormsRenderVersion FormsRenderVersion { get { return _formsRenderVersion; } }

        public Guid GuidWfClass { get { return _guidWFClass; } set { _guidWFClass = value; } }

        public bool Deleted { get { return bDeleted; } }

        public Guid GuidCategory { get; set; }

        public Guid Guid { get; private set; }

        /// <summary>
        /// Created once per instance and held by the readonly reference.
        /// </summary>
        private readonly ArrayList caseManagerRules = new ArrayList();

        public CProcessDefinition()
            : base()
        {
            // Each constructor creates its own ProcessDefinitionServices instance, so no
            // constructor path leaves the field null.
            this.processDefinitionServices = new ProcessDefinitionServices();
        }

        public CProcessDefinition(
            int iId,
            Guid guid,
            int iWorkflowClassId,
            string sName,
            string sDisplayName,
            string sDescription,
            string sHelpText,
            int iDisplayOrder,
            DateTime dtCreationDate,
            EAllocationPrinciple allocationPrinciple,
            string sVersion,
            bool bActive,
            int iEstimatedDuration,
            EProcessType processType,
            bool bDisplay,
            int iExtendedEstimatedDuration,
            Guid iGlobalFormId,
            Guid iIdSummaryForm,
            EFormsRenderVersion formsRenderVersion,
            bool bUseParentRadicationNumber,
            bool bSupportsScopes,
            string sHelpURL,
            ECaseAccessType caseAccessType,
            Guid guidWFClass,
            Guid? guidAdhocProcess = null,
            bool? bDeleted = false)
            : base(iWorkflowClassId, guidWFClass, sName, sDisplayName, sDescription, sHelpText, iDisplayOrder, dtCreationDate, iGlobalFormId, allocationPrinciple, processType, bDisplay, bUseParentRadicationNumber, bSupportsScopes, sHelpURL, caseAccessType)
        {
            // The base constructor has already stored the workflow-class fields; the lines below
            // set the definition-level values and reassign a few inherited ones.
            this.iId = iId;
            Guid = guid;
            this.sVersion = sVersion;
            this.bActive = bActive;
            this.iEstimatedDuration = iEstimatedDuration;
            this.iExtendedEstimatedDuration = iExtendedEstimatedDuration;
            iIdGlobalForm = iGlobalFormId;
            SummaryForm = iIdSummaryForm;
            _formsRenderVersion = formsRenderVersion;
            this.bUseParentRadicationNumber = bUseParentRadicationNumber;
            this.caseAccessType = caseAccessType;
            GuidWfClass = guidWFClass;
            // A non-null value turns this definition into a live process, which changes
            // HasSummaryForm, IsAdhocProcess and how GetCategory resolves its category.
            this.IdAdhocProcess = guidAdhocProcess;
            // Reading .Value on a null argument throws InvalidOperationException, so callers must
            // pass true or false; the default is false.
            this.bDeleted = bDeleted.Value;

            this.processDefinitionServices = new ProcessDefinitionServices();
        }

        public CProcessDefinition(
            int iId,
            Guid guid,
            int iWorkflowClassId,
            string sName,
            string sDisplayName,
            string sDescription,
            string sHelpText,
            int iDisplayOrder,
            DateTime dtCreationDate,
            EAllocationPrinciple allocationPrinciple,
            string sVersion,
            bool bActive,
            int iEstimatedDuration,
            EProcessType processType,
            bool bDisplay,
            int iExtendedEstimatedDuration,
            Guid iGlobalFormId,
            Guid iIdSummaryForm,
            EFormsRenderVersion formsRenderVersion,
            bool bUseParentRadicationNumber,
            bool bSupportsScopes,
            string sHelpURL,
            ECaseAccessType caseAccessType,
            Guid guidWFClass,
            Guid idPlan,
            int idWorkFlowParentPlan)
            : base(iWorkflowClassId, guidWFClass, sName, sDisplayName, sDescription, sHelpText, iDisplayOrder, dtCreationDate, iGlobalFormId, allocationPrinciple, processType, bDisplay, bUseParentRadicationNumber, bSupportsScopes, sHelpURL, caseAccessType)
        {
            // This plan-based constructor leaves IdAdhocProcess null.
            this.iId = iId;
            Guid = guid;
            this.sVersion = sVersion;
            this.bActive = bActive;
            this.iEstimatedDuration = iEstimatedDuration;
            this.iExtendedEstimatedDuration = iExtendedEstimatedDuration;
            iIdGlobalForm = iGlobalFormId;
            SummaryForm = iIdSummaryForm;
            _formsRenderVersion = formsRenderVersion;
            this.bUseParentRadicationNumber = bUseParentRadicationNumber;
            this.caseAccessType = caseAccessType;
            GuidWfClass = guidWFClass;
            this.idPlan = idPlan;
            // Overrides the bSupportsScopes value given to the base constructor, so plan-based
            // definitions never support scopes.
            SupportsScopes = false;
            // A positive parent plan id makes GetCategory use the parent's category instead of
            // this definition's.
            this.idWorkFlowParentPlan = idWorkFlowParentPlan;

            this.processDefinitionServices = new ProcessDefinitionServices();
        }

        /// <summary>
        /// Obtains a task instance based on its unique id from WFTask Table
        /// </summary>
        /// <param name="iTaskId">Task unique identifier</param>
        /// <returns>CTask instance</returns>
        public CTask getTask(int iTaskId)
        {
            // The cache key is the task id as text in the "TSK" region, shared with
            // getTaskFromForTransition, getTaskDefinition and GetAdhocTask.
            CTask task = (CTask)CCacheManager.GlobalCache.GetData("TSK", iTaskId.ToString());
            // An id of 0 skips the database, so the method returns null for 0 unless something was
            // cached under key "0".
            if (task == null && iTaskId != 0)
            {
                DataTable dt = _processDefinitionDA.getTask(iTaskId);
                // Only the first row is used; an empty result means the id is unknown and raises
                // WF_NOT_EXISTS_TASKID.
                if (dt.Rows.Count > 0)
                {
                    task = buildInstance(dt.Rows[0]);
                    // The task is cached only after buildInstance succeeds, so a row whose
                    // multi-instance data is missing is never stored.
                    CCacheManager.GlobalCache.Add("TSK", iTaskId.ToString(), task);
                }
                else
                {
                    throw new WorkflowException(BaseApplicationException.ENumberError.WF_NOT_EXISTS_TASKID, string.Format(CResources.GetResourceString("CProcessDefinition_NotExists", "Task (id:{0}) does not exist"), iTaskId));
                }
            }

            return task;
        }

        /// <summary>
        /// Obtains a task instance based on its unique id from WFTransition Table
        /// </summary>
        /// <param name="iTransitionId">Transition unique identifier</param>
        /// <returns>CTask instance</returns>
        public CTask getTaskFromForTransition(int iTransitionId)
        {
            // Resolves the task id from the transition first; the rest follows the same
            // cache-then-database path as getTask(int), without the zero-id shortcut.
            int iTaskId = _processDefinitionDA.getTaskIdFromForTransition(iTransitionId);
            CTask task = (CTask)CCacheManager.GlobalCache.GetData("TSK", iTaskId.ToString());
            if (task == null)
            {
                DataTable dt = _processDefinitionDA.getTask(iTaskId);
                if (dt.Rows.Count > 0)
                {
                    task = buildInstance(dt.Rows[0]);
                    CCacheManager.GlobalCache.Add("TSK", iTaskId.ToString(), task);
                }
                else
                {
                    throw new WorkflowException(BaseApplicationException.ENumberError.WF_NOT_EXISTS_TASKID, string.Format(CResources.GetResourceString("CProcessDefinition_NotExists", "Task (id:{0}) does not exist"), iTaskId));
                }
            }

            return task;
        }

        /// <summary>
        /// Obtains a task instance based on a task name
        /// </summary>
        /// <param name="sTaskName">Task name</param>
        /// <returns>CTask instance</returns>
        public CTask getTask(string sTaskName)
        {
            CTask task;
            // This lookup is not cached, so each call queries the database, limited to tasks of
            // this definition (iId).
            DataTable dt = _processDefinitionDA.getTask(sTaskName, iId);
            if (dt.Rows.Count > 0)
            {
                task = buildInstance(dt.Rows[0]);
            }
            else
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.WF_NOT_EXISTS_TASKID, string.Format(CResources.GetResourceString("CProcessDefinition_NotExistsName", "Task (name:{0}) does not exist"), sTaskName));
            }
            return task;
        }

        /// <summary>
        /// Obtains a task instance based on a task name and type
        /// </summary>
        /// <param name="sTaskName">Task name</param>
        /// <param name="taskType">Task type</param>
        /// <returns>CTask instance</returns>
        public CTask getTask(string sTaskName, ETaskType taskType)
        {
            CTask task;
            // Same as the name lookup, with the task type narrowing the match; the type is
            // included in the error text.
            DataTable dt = _processDefinitionDA.getTask(sTaskName, iId, taskType);
            if (dt.Rows.Count > 0)
            {
                task = buildInstance(dt.Rows[0]);
            }
            else
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.WF_NOT_EXISTS_TASKID, string.Format(CResources.GetResourceString("CProcessDefinition_NotExistsNameType", "Task (name:{0} - type:{1}) does not exist"), sTaskName, taskType.ToString()));
            }
            return task;
        }

        /// <summary>
        /// Returns a task instance by its link name and link display name relationship
        /// </summary>
        /// <returns></returns>
        public CTask getPairLink(string sLinkName, string sLinkDisplayName)
        {
            CTask task;
            // The match uses the link name, its display name and this definition's id; the error
            // message shows only the link name.
            DataTable dt = _processDefinitionDA.getPairLink(sLinkName, sLinkDisplayName, iId);
            if (dt.Rows.Count > 0)
            {
                task = buildInstance(dt.Rows[0]);
            }
            else
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.WF_NOT_EXISTS_TASKID, string.Format(CResources.GetResourceString("CProcessDefinition_NotExistPairLink", "Task (name:{0}) does not exist"), sLinkName));
            }
            return task;
        }

        public CTask getPairLink(CWorkItem workitem)
        {
            CTask task;
            // The data-access layer derives the matching pair from the work item; on failure the
            // message uses the work item's task name.
            DataTable dt = _processDefinitionDA.getPairLink(workitem);
            if (dt.Rows.Count > 0)
            {
                task = buildInstance(dt.Rows[0]);
            }
            else
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.WF_NOT_EXISTS_TASKID, string.Format(CResources.GetResourceString("CProcessDefinition_NotExistPairLink", "Task (name:{0}) does not exist"), workitem.Task.Name));
            }
            return task;
        }

        /// <summary>
        /// Static variant that needs no instance: it reads the same "TSK" cache key as getTask(int)
        /// but builds the task through buildInstanceStatic, which sets no owning process
        /// definition.
        /// </summary>
        public static CTask getTaskDefinition(int iIdTask)
        {
            CTask task = (CTask)CCacheManager.GlobalCache.GetData("TSK", iIdTask.ToString());
            if (task == null)
            {
                DataTable dt = _processDefinitionDA.getTask(iIdTask);
                if (dt.Rows.Count > 0)
                {
                    // A task built here is returned without being added to the cache.
                    task = buildInstanceStatic(dt.Rows[0]);
                }
                else
                {
                    throw new WorkflowException(BaseApplicationException.ENumberError.WF_NOT_EXISTS_TASKID, string.Format("Task (id:{0}) does not exist", iIdTask));
                }
            }

            return task;
        }

        /// <summary>
        /// Obtains the task id given its task name
        /// </summary>
        /// <param name="sTaskName">Task name</param>
        /// <returns>Task unique identifier</returns>
        public int getTaskId(string sTaskName)
        {
            // Returns 0 instead of throwing when no task has that name, so callers must check for
            // 0.
            int iIdTask = 0;

            DataTable dt = _processDefinitionDA.getTask(sTaskName, iId);
            if (dt.Rows.Count > 0)
            {
                iIdTask = Convert.ToInt32(dt.Rows[0]["idTask"]);
            }

            return iIdTask;
        }

        /// <summary>
        /// Obtains the task id of Initial Task
        /// </summary>
        /// <returns>Task unique identifier</returns>
        internal List<int> getInitialTaskId()
        {
            // The cache key joins a fixed prefix and the definition id, so definition 7 uses
            // "InitialTask_WF_7"; the lambda supplies the list of ids for the cache call.
            var iIdTasks = CCacheManager.GlobalCache.AddOrGetData(
                "TSK",
                string.Concat("InitialTask_WF_", iId),
                () =>
                {
                    var output = new List<int>();
                    DataTable dt = _processDefinitionDA.getInitialTask(iId);
                    if (dt.Rows.Count > 0)
                    {
                        // A definition can have several start tasks, so every returned row adds
                        // one id.
                        foreach (DataRow row in dt.Rows)
                        {
                            output.Add(Convert.ToInt32(row["idTask"]));
                        }
                    }

                    return output;
                });

            // The count is checked after the cache call, so an empty list raises WF_NO_START_TASK
            // on every call.
            if (iIdTasks.Count == 0)
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.WF_NO_START_TASK, string.Format(CResources.GetResourceString("CProcessDefinition_NoStartTask", "No Start Task defined for process definition (id:{0}) "), iId));
            }

            return iIdTasks;
        }

        /// <summary>
        /// Overlaod to obtain the initial task based on the channel
        /// </summary>
        /// <param name="channel">Initial task channel</param>
        /// <returns>Task identifier</returns>
        public ArrayList getInitialTaskId(EChannel channel)
        {
            // This channel-specific lookup is not cached and returns boxed ints in an ArrayList,
            // unlike the parameterless overload.
            var output = new ArrayList();

            DataTable dt = _processDefinitionDA.getInitialTask(iId, channel);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    output.Add(Convert.ToInt32(row["idTask"]));
                }
            }
            else
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.WF_NO_START_TASK, string.Format(CResources.GetResourceString("CProcessDefinition_NoStartTask", "No Start Task defined for process definition (id:{0}) "), iId));
            }

            return output;
        }

        /// <summary>
        /// This function obtains the Workflow Class's Entity ID
        /// </summary>
        /// <returns></returns>
        public int GetProcessEntityId()
        {
            EntityProcessInfo foundProcessInfo;
            // Looks up the shared entity-process map by workflow class id; the first call may
            // build that map.
            var filedProcessInfo = GetEntityProcessDictionaryFromCache().TryGetValue(ProcDefClassId, out foundProcessInfo);

            // -1 signals that no entity is registered for this workflow class.
            return filedProcessInfo ? foundProcessInfo.IdEntity : -1;
        }

        public int? GetProcessEntity_ApplicationRelatedAttribute()
        {
            EntityProcessInfo foundProcessInfo;
            var filedProcessInfo = GetEntityProcessDictionaryFromCache().TryGetValue(ProcDefClassId, out foundProcessInfo);

            // Null when the class is not in the map or when no related attribute was found while
            // the map was built.
            return filedProcessInfo ? foundProcessInfo.IdAttribute : null;
        }

        public int? GetProcessPV()
        {
            var entities = GetEntityProcessDictionaryFromCache();
            EntityProcessInfo value;
            entities.TryGetValue(ProcDefClassId, out value);

            EntityProcessInfo foundProcessInfo;
            var filedProcessInfo = entities.TryGetValue(ProcDefClassId, out foundProcessInfo);

            // Wraps the PV entity id in a nullable so that a missing class can be reported as
            // null.
            return filedProcessInfo
                ? new int?(foundProcessInfo.IdEntityPV)
                : null;
        }

        /// <summary>
        ///  Gets the pv name
        /// </summary>
        ///  <returns></returns>
        internal string GetPVName()
        {
            // TryGetValue leaves value null when the class is missing, which the next line relies
            // on.
            EntityProcessInfo value;
            GetEntityProcessDictionaryFromCache().TryGetValue(ProcDefClassId, out value);

            // Without a map entry the name falls back to "PV" plus the category's application
            // name, e.g. "PV" + "Sales" gives "PVSales"; this fallback reads Category and can
            // throw if no category exists.
            return value != null ? CEntityManager.GetEntityForMetadata(value.IdEntityPV).Name : "PV" + this.Category.Application.Name;
        }
        #region Live Process

        /// <summary>
        /// Static lock shared by all instances, so only one thread at a time builds the
        /// entity-process map.
        /// </summary>
        static object _lockEntityProcesses = new object();

        public CTask GetAdhocTask(Guid taskId)
        {
            // Live process tasks share the "TSK" region but are keyed by their Guid as text, so
            // they do not clash with the integer ids of database tasks.
            var task = CCacheManager.GlobalCache.GetData("TSK", taskId.ToString()) as CTask;
            if (task == null)
            {
                var service = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessTaskService>.Service;
                // IdAdhocProcess.Value throws InvalidOperationException for a non-live definition,
                // so callers must check IsAdhocProcess first.
                var apiTask = service.GetTask(IdAdhocProcess.Value, taskId);
                if (apiTask == null)
                {
                    throw new WorkflowException(BaseApplicationException.ENumberError.WF_NOT_EXISTS_TASKID, string.Format(CResources.GetResourceString("CProcessDefinition_NotExists", "AdhocTask (id:{0}) does not exist"), taskId));
                }

                // The process itself is loaded only after the task is found, because its
                // EnableAlarms flag is needed to work out the alarm setting.
                var adhocProcessService = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessService>.Service;
                var adhocProcess = adhocProcessService.GetProcess(IdAdhocProcess.Value);

                // With no task alarms, the process-level EnableAlarms flag decides; with task
                // alarms, only an enabled alarm turns them on. For example, a task with two
                // disabled alarms gives false even if the process enables alarms.
                var showAlarms = ((apiTask.Alarms == null || apiTask.Alarms.Count() == 0) && adhocProcess.EnableAlarms)
                    || (apiTask.Alarms != null && apiTask.Alarms.Any(a => a.Enabled));

                task = CTaskFactory.CreateTask(apiTask, showAlarms);
                // Cached under the id returned by the service, which is expected to match the
                // requested taskId so later reads hit the cache.
                CCacheManager.GlobalCache.Add("TSK", apiTask.Id.ToString(), task);
            }
            return task;
        }

        #endregion

        /// <summary>
        /// Returns the dictionary from cache
        /// </summary>
        /// <returns></returns>
        private static Dictionary<int, EntityProcessInfo> GetEntityProcessDictionaryFromCache()
        {
            // First check without locking, so the common case where the map is already cached
            // takes no lock.
            var entityProcessDictionary = (Dictionary<int, EntityProcessInfo>)CCacheManager.GlobalCache.GetData("EPD", "ByIdWfClass");
            if (entityProcessDictionary != null)
                return entityProcessDictionary;

            lock(_lockEntityProcesses)
            {
                // Checked again inside the lock because another thread may have built and cached
                // the map while this one waited.
                entityProcessDictionary = (Dictionary<int, EntityProcessInfo>)CCacheManager.GlobalCache.GetData("EPD", "ByIdWfClass");
                if (entityProcessDictionary == null)
                {
                    // Uses a local data-access object rather than the static one, and loads every
                    // entity-process row in a single call.
                    var processDefinitionDA = new CProcessDefinitionDA();
                    var entityProcesses = processDefinitionDA.GetAllEntityProcessData();
                    // Sized to the row count; IdWfClass must be unique, because Dictionary.Add
                    // throws ArgumentException on a duplicate key and the map is then not cached.
                    entityProcessDictionary = new Dictionary<int, EntityProcessInfo>(entityProcesses.Count);
                    foreach (var processInfo in entityProcesses)
                    {
                        // Get application relationship over backend metadata
                        processInfo.IdAttribute = GetPVToProcessRelatedAttribute(processInfo);
                        // The related attribute is worked out before insertion, so readers of the
                        // cached map never need to resolve it themselves.
                        entityProcessDictionary.Add(processInfo.IdWfClass, processInfo);
                    }

                    // Added inside the lock, so the second null check in waiting threads sees the
                    // finished map.
                    CCacheManager.GlobalCache.Add("EPD", "ByIdWfClass", entityProcessDictionary);
                }
            }

            return entityProcessDictionary;
        }

        private static int? GetPVToProcessRelatedAttribute(EntityProcessInfo entityProcessInfo)
        {
            // Fetches the PV entity first; its attributes are searched when the backend metadata
            // gives no attribute.
            var pvEntity = CEntityManager.GetEntity(entityProcessInfo.IdEntityPV);
            CEntity processEntity = null;

            // Obtain relationship from the Backend metadata
            if (entityProcessInfo.IdAttribute.HasValue && entityProcessInfo.IdAttribute.Value > 0)
            {
                return entityProcessInfo.IdAttribute.Value;
            }

            // Manually identify by relationships
            processEntity = CEntityManager.GetEntity(entityProcessInfo.IdEntity);
            // Takes the first PV attribute whose related entity is the process entity; if several
            // match, the one that comes first in Attributes.Values is used.
            var attribute = pvEntity
                .Attributes
                .Values
                .Cast<CAttribute>()
                .FirstOrDefault(attr => attr.IdRelatedEntity == processEntity.Id);

            if (attribute != null)
            {
                return attribute.Id;
            }

            return null;
        }

        /// <summary>
        /// This functions returns the Process Entity's Attribute Name which is related to the PVEntity
        /// </summary>
        /// <returns></returns>
        public string GetPVToProcessRelatedAttributeName()
        {
            var entityProcessDictionary = GetEntityProcessDictionaryFromCache();

            // Keyed by WorkflowClassId here; an unknown class gives an empty string instead of an
            // exception.
            if (!entityProcessDictionary.ContainsKey(WorkflowClassId))
            {
                return string.Empty;
            }

            var processInfo = entityProcessDictionary[WorkflowClassId];
            var pvEntity = CEntityManager.GetEntity(processInfo.IdEntityPV);

            var processEntity = CEntityManager.GetEntity(processInfo.IdEntity);
            // Repeats the relationship search from GetPVToProcessRelatedAttribute but returns the
            // attribute name, and ignores any attribute id stored in the backend metadata.
            var attribute = pvEntity
                .Attributes
                .Values
                .Cast<CAttribute>()
                .FirstOrDefault(attr => attr.IdRelatedEntity == processEntity.Id);

            return attribute != null ? attribute.Name : string.Empty;
        }

        /// <summary>
        /// Retrieves the category of the process
        /// </summary>
        /// <returns>CCategory class with process category data</returns>
        private CCategory GetCategory()
        {
            // A live process with no category guid gets a built-in default category without
            // touching cache or database.
            if (IsAdhocProcess && GuidCategory == Guid.Empty)
            {
                return GetDefaultAdhocCategory();
            }

            // Plan children share their parent's category: with idWorkFlowParentPlan 12 and iId 40
            // the key is "12"; with 0 it falls back to "40".
            var processId = idWorkFlowParentPlan > 0 ? idWorkFlowParentPlan : iId;
            // The "CAT" cache is keyed by process id even when the row is loaded by GuidCategory,
            // so the first category stored under a key is reused for that process id.
            var category = CCacheManager.GlobalCache.GetData("CAT", processId.ToString()) as CCategory;

            if (category != null)
            {
                return category;
            }

            // An empty GuidCategory selects the lookup by process id; otherwise the category guid
            // is used directly.
            DataTable dt = GuidCategory.Equals(Guid.Empty) ? _processDefinitionDA.GetCategoryInfo(processId) : _processDefinitionDA.GetCategoryInfo(GuidCategory);
            if (dt.Rows.Count > 0)
            {
                // Optional columns default to 0 through NullToInt, while the name, date and id
                // columns are converted directly and fail on database nulls.
                category = new CCategory(Convert.ToInt32(dt.Rows[0]["idCategory"]), dt.Rows[0]["catName"].ToString(), dt.Rows[0]["catDisplayName"].ToString(), dt.Rows[0]["catDescription"].ToString(), dt.Rows[0]["catHelpText"].ToString(), UtilCommons.NullToInt(dt.Rows[0]["catDisplayOrder"], 0), Convert.ToDateTime(dt.Rows[0]["catCreationDate"]), UtilCommons.NullToInt(dt.Rows[0]["idParentCategory"], 0));
                // The guid column may come back as text or as a Guid depending on the provider, so
                // both forms are handled.
                category.GuidCategory = dt.Rows[0]["guidCategory"] is string ? Guid.Parse(dt.Rows[0]["guidCategory"].ToString()) : (Guid)dt.Rows[0]["guidCategory"];
                CCacheManager.GlobalCache.Add("CAT", processId.ToString(), category);
            }
            else
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.WF_NO_CATEGORY, string.Format(CResources.GetResourceString("CProcessDefinition_NoCategory", "Category does not exist for Process Definition (id:{0})"), iId));
            }
            return category;
        }

        private CCategory GetDefaultAdhocCategory()
        {
            // The same text serves as name, display name and description of the default category.
            var defaultName = "Default live process category";
            return new CCategory(
                -999,
                defaultName,
                defaultName,
                defaultName,
                null,
                0,
                DateTime.Now,
                0);
        }

        /// <summary>
        /// Obtains a CProcessDefinitionConfiguration instance based on the process definition
        /// id property
        /// </summary>
        /// <returns>A CProcessDefinitionConfiguration instance</returns>
        private CProcessDefinitionConfiguration getConfiguration()
        {
            // Cached under the definition id in the "PCN" region, while the database query below
            // is made by workflow class id.
            CProcessDefinitionConfiguration configuration = (CProcessDefinitionConfiguration)CCacheManager.GlobalCache.GetData("PCN", iId.ToString());
            if (configuration == null)
            {
                DataTable dt = _processDefinitionDA.getConfiguration(ProcDefClassId);
                if (dt.Rows.Count > 0)
                {
                    // Each enable flag that is a database null is treated as false before
                    // conversion, so missing settings turn the feature off.
                    configuration = new CProcessDefinitionConfiguration(Convert.ToInt32(dt.Rows[0]["idWFConfig"]), Convert.ToBoolean(dt.Rows[0]["enableTaskLogging"] == DBNull.Value ? false : dt.Rows[0]["enableTaskLogging"]), Convert.ToBoolean(dt.Rows[0]["enablePropertyLogging"] == DBNull.Value ? false : dt.Rows[0]["enablePropertyLogging"]), Convert.ToBoolean(dt.Rows[0]["enableAlarms"] == DBNull.Value ? false : dt.Rows[0]["enableAlarms"]), Convert.ToBoolean(dt.Rows[0]["enableNotifications"] == DBNull.Value ? false : dt.Rows[0]["enableNotifications"]));
                    CCacheManager.GlobalCache.Add("PCN", iId.ToString(), configuration);
                }
                else
                {
                    // A workflow class with no configuration row cannot run, so the lazy property
                    // getter surfaces this exception.
                    throw new WorkflowException(BaseApplicationException.ENumberError.WF_NO_CONFIGURATION, string.Format(CResources.GetResourceString("CProcessDefinition_NoConfiguration", "Configuration does not exist for Workflow Class (id:{0})"), iId));
                }
            }

            return configuration;
        }

        /// <summary>
        /// Method to build the instance
        /// </summary>
        /// <param name="drTask">Task information data row</param>
        /// <returns>A CTask instance</returns>
        private CTask buildInstance(DataRow drTask)
        {
            // Turns one task row into a CTask with this definition as its owner; the factory picks
            // the concrete task type from the task type value.
            CTask task = CTaskFactory.createTask(
                Convert.ToInt32(drTask["idTask"]),
                UtilCommons.NullToString(drTask["tskName"], ""),
                UtilCommons.NullToString(drTask["tskDisplayName"], ""),
                UtilCommons.NullToString(drTask["tskDescription"], ""),
                UtilCommons.NullToString(drTask["tskHelpText"], ""),
                UtilCommons.NullToInt(drTask["tskDuration"], 0),
                Convert.ToBoolean(drTask["allowReassign"]),
                (ETaskType)UtilCommons.NullToEnum(typeof(ETaskType), drTask["idTaskType"], null),
                this,
                UtilCommons.NullToInt(drTask["idSubWfClass"], 0),
                drTask.Table.Columns.Contains("idSubWorkflow") ? UtilCommons.NullToInt(drTask["idSubWorkflow"], 0) : 0,
                (ESubProcessType)UtilCommons.NullToEnum(typeof(ESubProcessType), drTask["idSubProcType"], ESubProcessType.None),
                (ESubProcessMappingType)UtilCommons.NullToEnum(typeof(ESubProcessType), drTask["idSubProcMappingTypeI"], ESubProcessMappingType.MapAll),
                (ESubProcessMappingType)UtilCommons.NullToEnum(typeof(ESubProcessType), drTask["idSubProcMappingTypeO"], ESubProcessMappingType.MapAll),
                Convert.ToBoolean(drTask["sendNotification"]),
                drTask.Table.Columns.Contains("sendAlarms") ? UtilCommons.NullToBool(drTask["sendAlarms"], false) : false,
                UtilCommons.NullToDouble(drTask["tskCost"], 0.0),
                (EPriority)UtilCommons.NullToEnum(typeof(EPriority), drTask["tskPriority"], EPriority.Normal),
                UtilCommons.NullToInt(drTask["tskWaitDelay"], 0),
                UtilCommons.NullToInt(drTask["idMultiInstanceFact"], 0),
                UtilCommons.NullToInt(drTask["idMultiInstanceGroupByAttrib"], 0),
                (EMutiInstanceExitMode)UtilCommons.NullToEnum(typeof(EMutiInstanceExitMode), drTask["idMultiInstanceExitMode"], EMutiInstanceExitMode.AllTokens),
                UtilCommons.NullToGuid(drTask["guidMultiInstanceExitRule"]),
                UtilCommons.NullToInt(drTask["idTaskToSync"], 0),
                // WARNING: _this._task_.isRollbackPoint property means the transition has the rollback option (not the corresponding activity)
                CSettingsFactory.Settings["EnableRollback"] != null && CSettingsFactory.Settings["EnableRollback"] == "1" ?
                UtilCommons.NullToBool(drTask["isRollbackPoint"], false) : false,
                CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToInt(drTask["tskExtDuration"], 0) : 0,
                UtilCommons.NullToGuid(drTask["idForm"]),
                UtilCommons.NullToBool(drTask["tskIsAsynchTask"], false),
                UtilCommons.NullToInt(drTask["tskNumberOfRetries"], 0),
                UtilCommons.NullToInt(drTask["tskRetryInterval"], 0),
                UtilCommons.NullToBool(drTask["tskShowFeedBack"], false),
                UtilCommons.NullToInt(drTask["tskAsynchTimeout"], 0),
                UtilCommons.NullToBool(drTask["tskTransactional"], false),
                UtilCommons.NullToBool(drTask["tskCompensation"], false),
                UtilCommons.NullToBool(drTask["tskEmbedded"], false),
                UtilCommons.NullToBool(drTask["tskScopeEnabled"], false),
                UtilCommons.NullToString(drTask["tskURLHelp"], ""),
                UtilCommons.NullToInt(drTask["tskTimerEventDuration"], 0),
                UtilCommons.NullToString(drTask["MultiInstanceXPath"], ""),
                UtilCommons.NullToBool(drTask["isThrow"], false),
                UtilCommons.NullToInt(drTask["idTaskMessage"], 0),
                UtilCommons.NullToInt(drTask["idTransitionMessage"], 0),
                UtilCommons.NullToString(drTask["idCaseXPath"], ""),
                UtilCommons.NullToInt(drTask["idMultiInstanceProperty"], 0),
                UtilCommons.NullToString(drTask["guidTask"], ""),
                UtilCommons.NullToBool(drTask["tskMobileAccess"], false),
                UtilCommons.NullToString(drTask["tskMessageAfterProcess"], ""),
                 drTask.Table.Columns.Contains("tskAllowReleaseActivity") ? UtilCommons.NullToBool(drTask["tskAllowReleaseActivity"], false) : false,
                 false,
                 UtilCommons.NullToBool(drTask["deleted"], false));

            // Multi-instance tasks need their loop and grouping settings from separate tables
            // before use, and that step throws if the metadata is missing.
            if (task is IMultiInstance)
            {
                buildMultiInstanceProperty((IMultiInstance)task);
            }
            // Runs for every task, so AllowCancelCase always reflects the task metadata at build
            // time.
            task = AddPropertiesValuesFromTask(task);

            return task;
        }

        /// <summary>
        /// Method to add advanced properties values from the task
        /// </summary>
        /// <param name="task">Task object to add the properties</param>
        /// <returns>Task object with properties</returns>
        private static CTask AddPropertiesValuesFromTask(CTask task)
        {
            // Reads the boolean "allowCancelCase" property from the task's metadata by the task
            // guid.
            task.AllowCancelCase = CTaskMetadataHelper.GetBooleanPropertyValueFromTask(task.Guid, "allowCancelCase");
            return task;
        }

        /// <summary>
        /// Obtains the multi-instance property from data base
        /// </summary>
        /// <param name="miTask">Multiple Tasks</param>
        private static void buildMultiInstanceProperty(IMultiInstance miTask)
        {
            // Two cached tables per property, keyed by id plus a suffix; for property 15 they are
            // "15MP" for the main settings and "15GM" for the group-by paths.
            DataTable dtMultiInstance = (DataTable)CCacheManager.GlobalCache.GetData("MIK", miTask.IdMultiInstanceProperty.ToString() + "MP");
            DataTable dtMultiInstanceGroup = (DataTable)CCacheManager.GlobalCache.GetData("MIK", miTask.IdMultiInstanceProperty.ToString() + "GM");

            // Only the main table is tested; both tables are loaded and cached together, so the
            // group table is expected whenever the main one is present.
            if (dtMultiInstance == null)
            {
                dtMultiInstance = _processDefinitionDA.getMultiInstanceProperty(miTask.IdMultiInstanceProperty);
                dtMultiInstanceGroup = _processDefinitionDA.getMultiInstanceGroup(miTask.IdMultiInstanceProperty);
                CCacheManager.GlobalCache.Add("MIK", miTask.IdMultiInstanceProperty.ToString() + "MP", dtMultiInstance);
                CCacheManager.GlobalCache.Add("MIK", miTask.IdMultiInstanceProperty.ToString() + "GM", dtMultiInstanceGroup);
            }

            // A multi-instance task without a property row is a metadata error and is reported
            // with WF_NOT_EXISTS_TASKID.
            if (dtMultiInstance.Rows.Count == 0)
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.WF_NOT_EXISTS_TASKID, String.Format(CResources.GetResourceString("CProcessDefinition_NotExists", "MultiInstanceProperty (id:{0}) does not exist"), miTask.IdMultiInstanceProperty));
            }

            DataRow multiInstanceRow = dtMultiInstance.Rows[0];
            // The id is written back from the row, replacing the value the task was built with.
            miTask.IdMultiInstanceProperty = Convert.ToInt32(multiInstanceRow["idMultiInstanceProperty"]);
            miTask.IsSequential = Convert.ToBoolean(multiInstanceRow["sequential"]);
            miTask.LoopCardinalityXPath = UtilCommons.NullToString(multiInstanceRow["loopCardinalityXPath"], "");
            // A null loopCardinalityInt stays null instead of becoming 0, so a missing fixed count
            // can be told apart from a count of zero.
            miTask.LoopCardinalityInteger = !UtilCommons.IsNull(multiInstanceRow["loopCardinalityInt"]) ? UtilCommons.NullToInt(multiInstanceRow["loopCardinalityInt"], 0) : (int?)null;
            miTask.LoopCardinalityType = (MultInstanceCardinalityType)UtilCommons.NullToEnum(typeof(MultInstanceCardinalityType), multiInstanceRow["loopCardinalityType"], null);
            miTask.OrderByAttrib = UtilCommons.NullToInt(multiInstanceRow["orderByAttrib"], 0);
            miTask.OrderDirection = UtilCommons.NullToInt(multiInstanceRow["orderDirection"], 0);
            miTask.CanClearPrevious = UtilCommons.NullToBool(multiInstanceRow["canClearPrevious"], false);
            miTask.TargetXPath = UtilCommons.NullToString(multiInstanceRow["targetXPath"], "");

            // Group-by rows are optional; when there are none, GroupBy is left untouched.
            if (dtMultiInstanceGroup.Rows.Count > 0)
            {
                // Only MultiInstanceTask can hold group-by paths; any other IMultiInstance
                // implementation with group rows raises an error.
                if (miTask is MultiInstanceTask)
                {
                    MultiInstanceTask miitask = (MultiInstanceTask)miTask;
                    IEnumerator enumarator = dtMultiInstanceGroup.Rows.GetEnumerator();
                    List<string> multiInstanceGroup = new List<string>();
                    // Collects the xpath column of every group row in table order into the task's
                    // GroupBy list.
                    while (enumarator.MoveNext())
                    {
                        DataRow multiInstanceGroupDR = (DataRow)enumarator.Current;
                        multiInstanceGroup.Add(Convert.ToString(multiInstanceGroupDR["xpath"]));
                    }
                    miitask.GroupBy = multiInstanceGroup;
                }
                else
                    throw new WorkflowException(BaseApplicationException.ENumberError.WF_NOT_EXISTS_TASKID, String.Format(CResources.GetResourceString("CProcessDefinition_NotExists", "MultiInstanceGroup for MultiInstanceProperty (id:{0}) can only be used by MultiInstanceTask, Metadata Error"), miTask.IdMultiInstanceProperty));

            }
        }


        /// <summary>
        /// Method to build the instance
        /// </summary>
        /// <param name="drTask">Task information data row</param>
        /// <returns>A CTask instance</returns>
        private static CTask buildInstanceStatic(DataRow drTask)
        {
            // Static counterpart of buildInstance: it passes null as the owning definition and
            // casts several enum columns straight from integers.
            CTask task = CTaskFactory.createTask(
                Convert.ToInt32(drTask["idTask"]),
                UtilCommons.NullToString(drTask["tskName"], ""),
                UtilCommons.NullToString(drTask["tskDisplayName"], ""),
                UtilCommons.NullToString(drTask["tskDescription"], ""),
                UtilCommons.NullToString(drTask["tskHelpText"], ""),
                UtilCommons.NullToInt(drTask["tskDuration"], 0),
                Convert.ToBoolean(drTask["allowReassign"]),
                (ETaskType)Convert.ToInt32(drTask["idTaskType"]),
                null,
                UtilCommons.NullToInt(drTask["idSubWfClass"], 0),
                drTask.Table.Columns.Contains("idSubWorkflow") ? UtilCommons.NullToInt(drTask["idSubWorkflow"], 0) : 0,
                (ESubProcessType)(UtilCommons.IsNull(drTask["idSubProcType"]) ? ESubProcessType.None : (ESubProcessType)Convert.ToInt32(drTask["idSubProcType"])),
                (ESubProcessMappingType)(UtilCommons.IsNull(drTask["idSubProcMappingTypeI"]) ? ESubProcessMappingType.MapAll : (ESubProcessMappingType)Convert.ToInt32(drTask["idSubProcMappingTypeI"])),
                (ESubProcessMappingType)(UtilCommons.IsNull(drTask["idSubProcMappingTypeO"]) ? ESubProcessMappingType.MapAll : (ESubProcessMappingType)Convert.ToInt32(drTask["idSubProcMappingTypeO"])),
                Convert.ToBoolean(drTask["sendNotification"]),
                drTask.Table.Columns.Contains("sendAlarms") ? UtilCommons.NullToBool(drTask["sendAlarms"], false) : false,
                UtilCommons.NullToDouble(drTask["tskCost"], 0.0),
                (EPriority)Convert.ToInt32(drTask["tskPriority"]),
                UtilCommons.NullToInt(drTask["tskWaitDelay"], 0),
                UtilCommons.NullToInt(drTask["idMultiInstanceFact"], 0),
                UtilCommons.NullToInt(drTask["idMultiInstanceGroupByAttrib"], 0),
                (EMutiInstanceExitMode)UtilCommons.NullToInt(drTask["idMultiInstanceExitMode"], 0),
                UtilCommons.NullToGuid(drTask["guidMultiInstanceExitRule"]),
                UtilCommons.NullToInt(drTask["idTaskToSync"], 0),
                // WARNING: _this._task_.isRollbackPoint property means the transition has the rollback option (not the corresponding activity)
                CSettingsFactory.Settings["EnableRollback"] != null && CSettingsFactory.Settings["EnableRollback"] == "1" ?
                UtilCommons.NullToBool(drTask["isRollbackPoint"], false) : false,
                CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToInt(drTask["tskExtDuration"], 0) : 0,
                UtilCommons.NullToGuid(drTask["idForm"]),
                UtilCommons.NullToBool(drTask["tskIsAsynchTask"], false),
                UtilCommons.NullToInt(drTask["tskNumberOfRetries"], 0),
                UtilCommons.NullToInt(drTask["tskRetryInterval"], 0),
                UtilCommons.NullToBool(drTask["tskShowFeedBack"], false),
                UtilCommons.NullToInt(drTask["tskAsynchTimeout"], 0),
                UtilCommons.NullToBool(drTask["tskTransactional"], false),
                UtilCommons.NullToBool(drTask["tskCompensation"], false),
                UtilCommons.NullToBool(drTask["tskEmbedded"], false),
                UtilCommons.NullToBool(drTask["tskScopeEnabled"], false),
                UtilCommons.NullToString(drTask["tskURLHelp"], ""),
                UtilCommons.NullToInt(drTask["tskTimerEventDuration"], 0),
                UtilCommons.NullToString(drTask["MultiInstanceXPath"], ""),
                UtilCommons.NullToBool(drTask["isThrow"], false),
                UtilCommons.NullToInt(drTask["idTaskMessage"], 0),
                UtilCommons.NullToInt(drTask["idTransitionMessage"], 0),
                UtilCommons.NullToString(drTask["idCaseXPath"], ""),
                UtilCommons.NullToInt(drTask["idMultiInstanceProperty"], 0),
                UtilCommons.NullToString(drTask["guidTask"], ""),
                UtilCommons.NullToBool(drTask["tskMobileAccess"], false),
                UtilCommons.NullToString(drTask["tskMessageAfterProcess"], ""),
                drTask.Table.Columns.Contains("tskAllowReleaseActivity") ? UtilCommons.NullToBool(drTask["tskAllowReleaseActivity"], false) : false,
                false,
                UtilCommons.NullToBool(drTask["deleted"], false));

            // The same multi-instance and metadata steps as the instance version follow, so both
            // builders return tasks prepared the same way apart from the owner.
            if (task is IMultiInstance)
            {
                buildMultiInstanceProperty((IMultiInstance)task);
            }

            task = AddPropertiesValuesFromTask(task);

            return task;
        }
    }
}
