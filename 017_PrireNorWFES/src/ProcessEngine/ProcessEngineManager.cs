using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PrireNor.PAL;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using Prirenor.DataServices.Processes;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.WFES.ProcessEngine.EntityActions;
using PrireNor.Authentication;
using PrireNor.ContextManager;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Forms;
using PrireNor.Web.Interfaces.Plans;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.Web.Interfaces.Rest.EntityConstructors;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.ProcessEngine.Events;
using PrireNor.WFES.ProcessEngine.Settings;
using PrireNor.WFES.ProcessEngine.Trace;
using PrireNor.WFES.WFE;
using Entities = PrireNor.WFES.ProcessEngine.Entities;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.MD.Services.Metadata;

namespace PrireNor.WFES.ProcessEngine
{
    /// <summary>
    /// Allows to create instances of workflows according to the metadata defined in the workflows repository
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ProcessEngineManager : IProcessEngineManager
    {
        private IMetadataRelationalFacade _metadataRelationalFacade;
        private IWorkFlowManagerProxy _workFlowManagerProxy;
        private ICProcessProxy _processProxy;
        private ICacheManager _cacheManager;
        private ITraceManager _tracemanager;
        private ILogger _logger;
        private IEntityActionsFactory _entityActionsFactory;
        private IConstructorsManager _constructorsManager;
        private ISpecificFormService _specificFormService;
        private ProcessesDataFacade _processDataFacade;

        private readonly IEventsManagerFactory _eventsManagerFactory;
        private readonly IDictionary<TypeEventExecute, IEvent> _events = new Dictionary<TypeEventExecute, IEvent>();
        private readonly object _lockObjectWfClass = new object();
        private readonly object _lockObjectFormInfo = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessEngineManager"/> class.
        /// </summary>
        /// <param name="workFlowManagerProxy">Workflow manager proxy</param>
        /// <param name="metadataFacade">Metadata repository instance</param>
        /// <param name="processProxy">Process Manager Object</param>
        /// <param name="cacheManager">The Cache Manager</param>
        /// <param name="tracemanager">The Trace Manager</param>
        /// <param name="logger">The Logger Object</param>
        /// <param name="constructorsManager">The EntityConstructor Manager</param>
        /// <param name="eventsManagerFactory">The EventsManagerFactory</param>
        /// <param name="specificFormService">The SpecificForm Service</param>
        public ProcessEngineManager(
            IWorkFlowManagerProxy workFlowManagerProxy,
            IMetadataRelationalFacade metadataFacade,
            ICProcessProxy processProxy,
            ICacheManager cacheManager,
            ITraceManager tracemanager,
            ILogger logger,
            IConstructorsManager constructorsManager,
            IEventsManagerFactory eventsManagerFactory,
            ISpecificFormService specificFormService)
        {
            // Events are registered first so the CreateCase subscriber exists before any case can
            // be created through this instance.
            this._eventsManagerFactory = eventsManagerFactory;
            this.InitializeDefaultEvents();

            this._workFlowManagerProxy = workFlowManagerProxy;
            this._metadataRelationalFacade = metadataFacade;
            this._processProxy = processProxy;
            this._cacheManager = cacheManager;
            this._tracemanager = tracemanager;
            this._logger = logger;
            this._constructorsManager = constructorsManager;
            // The process data facade comes from the ambient custom data context, not from
            // injection, so it is bound to whatever context is current when this scoped instance
            // is built.
            this._processDataFacade = DataContext.GetCustomDataContext().Processes;
            this._specificFormService = specificFormService;
        }

        #region Public Methods

        /// <summary>
        /// Gets the id task by guid
        /// </summary>
        /// <param name="guidTask">Guid Task</param>
        /// <returns>Task id</returns>
        public int GetIdTask(Guid guidTask)
        {
            object taskId = 0;
            // This lookup uses the global cache directly and takes no lock, so two threads may
            // both miss and both query; the value they store is the same.
            taskId = PrireNor.Cache.CCacheManager.GlobalCache.GetData(
                "PE_IdTask",
                guidTask.ToString());
            int idTask;
            if (taskId == null)
            {
                idTask = Prirenor.MD.Services.Util.GetObjectCompatibilityID(
                    Vision.DA.CConfiguration.DefaultConfiguration,
                    Constants.TablesMD.TASK,
                    Constants.ColumnsMD.Task.idTask,
                    Constants.ColumnsMD.Task.guidTask,
                    guidTask);

                PrireNor.Cache.CCacheManager.GlobalCache.Add(
                    "PE_IdTask",
                    guidTask.ToString(),
                    idTask);
            }
            else
            {
                idTask = Convert.ToInt32(taskId);
            }

            return idTask;
        }

        /// <summary>
        /// Gets the Process Entity Id <see cref="PrireNor.Defs.ProcessDefinition"/>
        /// </summary>
        /// <param name="wfClass">WfClass guid</param>
        /// <returns>Wfclass Identifier</returns>
        public int GetIdWfClass(Guid wfClass)
        {
            int result;
            var cachedValue = this._cacheManager.GetData<object>(
                "GuidWFClass",
                wfClass.ToString());
            
            // Double-checked lookup: the cache is read once without the lock and again inside it,
            // so concurrent callers for the same class run the database query only once.
            if (cachedValue == null)
            {
                lock (this._lockObjectWfClass)
                {
                    // The second read is required because another thread may have filled the cache
                    // while this one waited on the lock.
                    cachedValue = this._cacheManager.GetData<object>(
                    "GuidWFClass",
                    wfClass.ToString());
                    // A class guid with no row is cached too, so later calls return the same
                    // result without touching the database.
                    if (cachedValue == null)
                    {                        
                            result = Prirenor.MD.Services.Util.GetObjectCompatibilityID(
                                    Vision.DA.CConfiguration.DefaultConfiguration,
                                    Constants.TablesMD.WFCLASS,
                                    Constants.ColumnsMD.WfClass.idWfClass,
                                    Constants.ColumnsMD.WfClass.guidWFClass,
                                    wfClass);
                                
                            this._cacheManager.Add("GuidWFClass", wfClass.ToString(), result);
                    }
                    else
                    {
                            result = Convert.ToInt32(cachedValue);
                    }
                }
            }
            else
            {
                result = Convert.ToInt32(cachedValue);
            }

            return result;
        }
        
        /// <summary>
        /// Gets the Process WF access Type <see cref="PrireNor.Defs.EProcessType"/>
        /// </summary>
        /// <param name="wfClass">WfClass guid</param>
        /// <returns>Wfclass AccessType Enum</returns>
        public EProcessType GetWfAccessType(Guid wfClass)
        {
            int result;
            object cachedValue = this._cacheManager.GetData<object>(
                "GuidWFAccessType",
                wfClass.ToString());

            if (cachedValue == null)
            {
                // This shares the lock with GetIdWfClass, so an id lookup and an access-type
                // lookup for different classes also wait on each other.
                lock (this._lockObjectWfClass)
                {
                    cachedValue = this._cacheManager.GetData<object>(
                    "GuidWFAccessType",
                    wfClass.ToString());
                    if (cachedValue == null)
                    {
                        // The access type is read as an integer from the idWfAccessType column and
                        // cast to EProcessType, so a column value with no matching enum member
                        // still comes back as that raw number.
                        result = Prirenor.MD.Services.Util.GetObjectCompatibilityID(
                                Vision.DA.CConfiguration.DefaultConfiguration,
                                Constants.TablesMD.WFCLASS,
                                "idWfAccessType",
                                Constants.ColumnsMD.WfClass.guidWFClass,
                                wfClass);

                        this._cacheManager.Add("GuidWFAccessType", wfClass.ToString(), result);
                    }
                    else
                    {
                        result = Convert.ToInt32(cachedValue);
                    }
                }
            }
            else
            {
                result = Convert.ToInt32(cachedValue);
            }

            return (EProcessType)result;
        }

        /// <summary>
        /// Gets the id of a wfclass [the idWfClass from database] using a case identifier
        /// </summary>
        /// <param name="idCase">Case Id</param>
        /// <returns>wfclass guid from the database</returns>
        public Guid GetGuidWfClass(int idCase)
        {
            // The LEFT JOINs go from the class outward, so for a case id with no matching workflow
            // the lookup finds no row.
            return Prirenor.MD.Services.Util.GetObjectID(
                Vision.DA.CConfiguration.DefaultConfiguration,
                "WFCLASS wfclass LEFT JOIN  WORKFLOW workflow ON wfclass.idWfClass = workflow.idWFClass\t" +
                "LEFT JOIN  WFCASE wfcase ON  workflow.idWorkflow = wfcase.idWorkflow",
                "wfcase.idCase",
                "wfclass.guidWFClass",
                idCase);
        }

        /// <summary>
        /// Gets a work flow identifier by its WorkItem
        /// </summary>
        /// <param name="idWorkItem">Work item id</param>
        /// <returns>workflow id</returns>
        public int GetIdWorkFlow(Guid idWorkItem)
        {
            // Three lookups are chained: work-item guid to numeric id, id to case guid through a
            // join with WFCASE, then case guid to idWorkflow.
            var resultWorkId = Prirenor.MD.Services.Util.GetObjectCompatibilityIDLong(
                Vision.DA.CConfiguration.DefaultConfiguration,
                Constants.TablesMD.WORKITEM,
                Constants.ColumnsMD.WorkItem.idWorkItem,
                "guidWorkitem",
                idWorkItem);

            var guidCase = Prirenor.MD.Services.Util.GetObjectID(
                Vision.DA.CConfiguration.DefaultConfiguration,
                Constants.TablesMD.WORKITEM + " WI LEFT JOIN " + Constants.TablesMD.WFCASE + " WC ON " + "WI.idCase = WC.idCase",
                " WI.idWorkItem",
                "WC.CaseGUID",
                resultWorkId);

            return Prirenor.MD.Services.Util.GetObjectCompatibilityID(
                Vision.DA.CConfiguration.DefaultConfiguration,
                Constants.TablesMD.WFCASE,
                Constants.ColumnsMD.WfCase.idWorkflow,
                "CaseGUID",
                guidCase);
        }

        /// <summary>
        /// Creates a workflow instance and links it with a pre-defined scope
        /// </summary>
        /// <param name="id">Workflow id</param>
        public Prirenor.BusinessEntities.Processes.Workflow GetWorkflow(int id)
        {
            // Zero and negative ids are rejected before the cache is touched, so no entry is ever
            // created for them.
            if (id <= 0)
            {
                throw new ArgumentException(string.Format("Invalid id:{0} when attempting Workflow retrieval", id));
            }

            // The workflow is loaded from the data facade only on a cache miss under the PROCSS
            // region; after that the cached instance is returned.
            return _cacheManager.Get<Prirenor.BusinessEntities.Processes.Workflow>(
                "PROCSS",
                id.ToString(),
                () => _processDataFacade.GetWorkflow(id));
        }

        /// <summary>
        /// Gets the initial scope api for a case <see cref="ICredential"/>
        /// </summary>
        /// <param name="credential">Security parameter <see cref="ICredential"/></param>
        /// <param name="scope">scope to apply</param>
        /// <returns>scope api</returns>
        public object GetInitialScopeApi(ICredential credential, IScopeable scope)
        {
            return new InitialScopeAPI(credential, scope);
        }

        /// <summary>
        /// Gets the process entity id from a WFClass
        /// </summary>
        /// <param name="idWfClass">Wfclass Id</param>
        /// <param name="credential">security parameter</param>
        /// <returns>process entity identifier</returns>
        public int GetProcessEntityId(int idWfClass, ICredential credential)
        {
            CProcessDefinition process = _workFlowManagerProxy.GetProcessDefinition(idWfClass, credential);
            return process.GetProcessEntityId();
        }

        /// <summary>
        /// Gets the process entity id from a WFClass
        /// </summary>
        /// <param name="idWfClass">Wfclass Id</param>
        /// <param name="credential">security parameter</param>
        /// <returns>process entity identifier</returns>
        public int GetProcessEntityId(Guid idWfClass, ICredential credential)
        {
            int wfclass = GetIdWfClass(idWfClass);
            CProcessDefinition process = _workFlowManagerProxy.GetProcessDefinition(wfclass, credential);
            return process.GetProcessEntityId();
        }

        /// <summary>
        /// Returns true if process has a start form associated
        /// </summary>
        /// <param name="idWfClass">Wfclass id</param>
        /// <returns>true when is defined</returns>
        public Entities.TypeForm HasStartForm(int idWfClass)
        {
            Dictionary<int, ProcessesDataFacade.StartFormInfo> dictProcessform = this.GetAllProcessesFormInfo();
            ProcessesDataFacade.StartFormInfo processFormStartInfo = null;

            if (dictProcessform != null)
            {
                // A class that is missing from the dictionary and a class whose start-form guid is
                // null both give NoShow.
                if (!dictProcessform.TryGetValue(idWfClass, out processFormStartInfo) || !processFormStartInfo.GuidStartForm.HasValue)
                {
                    return Entities.TypeForm.NoneStartFom;
                }
                else
                {
                    return Entities.TypeForm.StartForm;
                }
            }
            else
            {
                return Entities.TypeForm.NoneStartFom;
            }
        }

        /// <summary>
        /// Returns true if process has a start form associated
        /// </summary>
        /// <param name="idWfClass">Wfclass id</param>
        /// <returns>true when is defined</returns>
        public Entities.TypeForm HasStartForm(Guid idWfClass)
        {
            int idWf = GetIdWfClass(idWfClass);
            return HasStartForm(idWf);
        }

        /// <summary>
        /// Returns the guid associated with the process
        /// </summary>
        /// <param name="idWfClass">Wfclass id</param>
        /// <returns>Form guid associated</returns>
        public Guid GetStartFormId(int idWfClass)
        {
            Dictionary<int, ProcessesDataFacade.StartFormInfo> dictProcessform = this.GetAllProcessesFormInfo();

            // An unknown class or a null start-form guid both return Guid.Empty; callers cannot
            // tell the two cases apart.
            if (dictProcessform != null && dictProcessform.ContainsKey(idWfClass))
            {
                if (!dictProcessform[idWfClass].GuidStartForm.HasValue)
                {
                    return Guid.Empty;
                }
                else
                {
                    return dictProcessform[idWfClass].GuidStartForm.Value;
                }
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Returns the guid associated with the process
        /// </summary>
        /// <param name="idWfClass">Wfclass id</param>
        /// <returns>Form guid associated</returns>
        public Guid GetStartFormId(Guid idWfClass)
        {
            int wfclass = GetIdWfClass(idWfClass);
            return this.GetStartFormId(wfclass);
        }

        /// <summary>
        /// Returns true if start form of process has offline form associated
        /// </summary>
        /// <param name="idWfClass">Wfclass id</param>
        /// <returns>true when has form offline</returns>
        public bool HasOfflineForm(int idWfClass)
        {
            // When the class has no start form, Guid.Empty is still passed on to the offline-form
            // check.
            Guid guidForm = GetStartFormId(idWfClass);
            return _specificFormService.HasOfflineForm(guidForm, true);
        }

        /// <summary>
        /// Gets all process forminfo
        /// </summary>
        /// <returns>Dictionary with process info</returns>
        private Dictionary<int, ProcessesDataFacade.StartFormInfo> GetAllProcessesFormInfo()
        {
            var processFormInfo = this._cacheManager.GetData<Dictionary<int, ProcessesDataFacade.StartFormInfo>>("STARTFORM", "STARTFORM_DICT_BYID");

            if (processFormInfo != null)
            {
                return processFormInfo;
            }

            // The whole start-form table is loaded as one dictionary keyed by idWfClass and cached
            // under a single key, so every HasStartForm and GetStartFormId call after the first is
            // a dictionary lookup.
            lock (this._lockObjectFormInfo)
            {
                processFormInfo = this._cacheManager.GetData<Dictionary<int, ProcessesDataFacade.StartFormInfo>>("STARTFORM", "STARTFORM_DICT_BYID");

                if (processFormInfo == null)
                {
                    // ToDictionary throws if two rows share an IdWfClass, so the source must
                    // return at most one start form per class.
                    processFormInfo = this._processDataFacade.GetStartFormsVsWorkflowClass().ToDictionary(elem => elem.IdWfClass, elem => elem);
                    this._cacheManager.Add("STARTFORM", "STARTFORM_DICT_BYID", processFormInfo);
                }
            }

            return processFormInfo;
        }

        /// <summary>
        /// Adds a new event to be binded when the events are reported
        /// </summary>
        /// <param name="typeEventExecute">event type</param>
        public void AddEventSuscribe(TypeEventExecute typeEventExecute)
        {
            // Adding a type that is already present is ignored, so each event type is executed at
            // most once per ReportEvents call.
            if (!_events.ContainsKey(typeEventExecute))
            {
                _events.Add(typeEventExecute, _eventsManagerFactory.GetInstance(typeEventExecute));
            }
        }

        /// <summary>
        /// Create a new case using the workflow id.
        /// </summary>
        /// <param name="idWfClass">workflow class id.</param>
        /// <param name="accumulatedContext">accumulated XPDLcontext.</param>
        /// <param name="credential">security parameter.</param>
        /// <returns>Instance of Entities.Case <see cref="Entities.Case"/>.</returns>
        public Entities.Case CreateCase(
            int idWfClass,
            ICredential credential,
            Hashtable accumulatedContext)
        {
            Entities.Case caseCreated = _workFlowManagerProxy.CreateCase(idWfClass, credential, accumulatedContext);
            // A null case from the proxy skips the recent-process update and the CreateCase event
            // and is returned as null.
            if (caseCreated != null)
            {
                SaveRecentProcess(credential, idWfClass);
                ReportEvents(credential.UserId, caseCreated.Id, TypeEventExecute.CreateCase);
            }

            return caseCreated;
        }

        /// <summary>
        /// Create a new case using the workflow id.
        /// </summary>
        /// <param name="idWfClass">workflow class id.</param>
        /// <param name="accumulatedContext">accumulated XPDLcontext.</param>
        /// <param name="credential">security parameter.</param>
        /// <param name="idParentcase">case parent of the new case</param>
        /// <returns>Instance of Entities.Case <see cref="Entities.Case"/>.</returns>
        public Entities.Case CreateCase(
            int idWfClass,
            ICredential credential,
            Hashtable accumulatedContext,
            int idParentcase)
        {
            Entities.Case caseCreated = _workFlowManagerProxy.CreateCase(idWfClass, credential, accumulatedContext, idParentcase);
            if (caseCreated != null)
            {
                SaveRecentProcess(credential, idWfClass);
                ReportEvents(credential.UserId, caseCreated.Id, TypeEventExecute.CreateCase);
            }

            return caseCreated;
        }

        /// <summary>
        /// Create a New case from an entity information
        /// </summary>
        /// <param name="idWfClass">the work flow class guid</param>
        /// <param name="credential">security parameter.</param>
        /// <param name="xmlEntities">the xml node to start the process.</param>
        /// <returns>Instance of Entities.Case <see cref="Entities.Case"/>.</returns>
        public Entities.Case CreateCase(Guid idWfClass, ICredential credential, XmlNode xmlEntities)
        {
            int wfclass = GetIdWfClass(idWfClass);
            Entities.Case caseCreated = _workFlowManagerProxy.CreateCase(wfclass, credential, xmlEntities);
            if (caseCreated != null)
            {
                SaveRecentProcess(credential, wfclass);
                ReportEvents(credential.UserId, caseCreated.Id, TypeEventExecute.CreateCase);
            }

            return caseCreated;
        }

        /// <summary>
        /// Create a New case from an entity information
        /// </summary>
        /// <param name="idWfClass">the work flow class guid</param>
        /// <param name="credential">security parameter.</param>
        /// <param name="xmlEntities">the xml node to start the process.</param>
        /// <param name="organizationIdNewCase">calculated new case organization id.</param>
        /// <returns>Instance of Entities.Case <see cref="Entities.Case"/>.</returns>
        public Entities.Case CreateCase(Guid idWfClass, ICredential credential, XmlNode xmlEntities, int organizationIdNewCase)
        {
            int wfclass = GetIdWfClass(idWfClass);
            Entities.Case caseCreated = _workFlowManagerProxy.CreateCase(wfclass, credential, xmlEntities, organizationIdNewCase);
            if (caseCreated != null)
            {
                SaveRecentProcess(credential, wfclass);
                ReportEvents(credential.UserId, caseCreated.Id, TypeEventExecute.CreateCase);
            }

            return caseCreated;
        }

        /// <summary>
        /// Create a new case using the workflow id.
        /// </summary>
        /// <param name="idWfClass">workflow class id.</param>
        /// <param name="accumulatedContext">accumulated XPDLcontext.</param>
        /// <param name="credential">security parameter.</param>
        /// <param name="idParentcase">case parent of the new case</param>
        /// <returns>Instance of Entities.Case <see cref="Entities.Case"/>.</returns>
        public Entities.Case CreateCase(Guid idWfClass, ICredential credential, Hashtable accumulatedContext, int idParentcase)
        {
            return CreateCase(GetIdWfClass(idWfClass), credential, accumulatedContext, idParentcase);
        }

        /// <summary>
        /// Create a new case using the workflow id.
        /// </summary>
        /// <param name="idWfClass">workflow class id.</param>
        /// <param name="credential">security parameter.</param>
        /// <param name="startScope">scope for this process.</param>
        /// <returns>Instance of Entities.Case <see cref="Entities.Case"/>.</returns>
        /// <exception cref="WorkflowException">An error ocurred during process instance creation.</exception>
        public Entities.Case CreateCase(int idWfClass, ICredential credential, IScopeable startScope)
        {
            // A parent case id of 0 means the new case has no parent.
            return CreateCase(idWfClass, credential, startScope, 0);
        }

        /// <summary>
        /// Create a new case using the workflow id.
        /// </summary>
        /// <param name="idWfClass">workflow class id.</param>
        /// <param name="credential">security parameter.</param>
        /// <param name="caseScope">scope for this process.</param>
        /// <param name="idParentCase">Parent case identifier.</param>
        /// <param name="idParentWorkitem">Parent case workitem identifier.</param>
        /// <returns>Instance of Entities.Case <see cref="Entities.Case"/>.</returns>
        /// <exception cref="WorkflowException">An error ocurred during process instance creation.</exception>
        public Entities.Case CreateCaseWithParent(int idWfClass, ICredential credential, IScopeable caseScope, int idParentCase, long idParentWorkitem)
        {
            return CreateCase(idWfClass, credential, caseScope, idParentCase, idParentWorkitem);
        }

        /// <summary>
        /// Notifies process transition.
        /// </summary>
        /// <param name="credential">Security parameter.</param>
        /// <param name="processId">process Id.</param>
        /// <param name="workItemId">workItem Id.</param>
        /// <param name="scope">Scope to use <see cref="IScopeable"/></param>
        /// <param name="transitionsIds">List Of Id's transition.</param> 
        /// <param name="actions">list of actions</param>
        /// <param name="constructors">list of constructors</param>
        public void DoNext(
            ICredential credential,
            int processId,
            long workItemId,
            IScopeable scope,
            List<int> transitionsIds,
            List<ActionTO> actions,
            List<ConstructorTO> constructors)
        {
            // Null means the transaction was never begun, so the catch block rolls back only when
            // BeginTransaction has returned.
            bool? transactionCreated = null;

            try
            {
                //Init Cache Operation
                PrireNor.Cache.CCacheManager.RegisterOperationCache();

                transactionCreated = this._workFlowManagerProxy.BeginTransaction();
                // Actions run before constructors, and both run before the transition, inside the
                // same transaction, so a failure in any of them rolls back the move as well.
                this.ProcessLaunchedActions(credential, scope, actions);
                this.ProcessLaunchedConstructors(credential, scope, constructors);

                _workFlowManagerProxy.DoNext(credential, processId, workItemId, transitionsIds);

                // The scope is committed together with the transaction by passing true for
                // commitScope.
                this.CommitTransaction(transactionCreated, scope, credential, true);
            }
            catch (Exception)
            {
                // Database error
                if (transactionCreated.HasValue)
                {
                    _workFlowManagerProxy.RollBackTransaction(transactionCreated.Value);
                }

                // The original exception is rethrown unchanged after rollback, which keeps its
                // stack trace.
                throw;
            }
            finally
            {
                //Destroy Cache Operation
                this._cacheManager.DestroyCache();
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Notifies process transition and assigns data context.
        /// </summary>
        /// <param name="credential">Security parameter.</param>
        /// <param name="processId">process Id.</param>
        /// <param name="taskId">task Id.</param>
        /// <param name="entitiesXml">Entities context data</param>
        /// <returns>value of the current process</returns>
        public CProcessStateVO DoNext(ICredential credential, int processId, int taskId, XmlNode entitiesXml)
        {
            return _workFlowManagerProxy.DoNext(credential, processId, taskId, entitiesXml);
        }

        /// <summary>
        /// Notifies process transition and assigns data context.
        /// </summary>
        /// <param name="credential">Security parameter.</param>
        /// <param name="processId">process Id.</param>
        /// <param name="workItemId">work item Id.</param>
        /// <param name="entitiesXml">Entities context data</param>
        /// <returns>value of the current process</returns>
        public CProcessStateVO SaveActivity(ICredential credential, int processId, long workItemId, XmlNode entitiesXml)
        {
            return _workFlowManagerProxy.SaveActivity(credential, processId, workItemId, entitiesXml);
        }

        /// <summary>
        /// Notifies process transition.
        /// </summary>
        /// <param name="credential">Security parameter.</param>
        /// <param name="processId">process Id.</param>
        /// <param name="workItemId">workItem Id.</param>
        public void DoNext(ICredential credential, int processId, long workItemId)
        {
            // With null transitions, actions and constructors, only the transition step does work,
            // because both launch helpers skip null lists.
            DoNext(credential, processId, workItemId, null, null, null, null);
        }


        /// <summary>
        /// Create a new case with parent using the workflow id.
        /// </summary>
        /// <param name="idWfClass">workflow class id.</param>
        /// <param name="credential">security parameter.</param>
        /// <param name="caseScope">scope for this process.</param>
        /// <param name="idParentCase">Parent case identifier.</param>
        /// <returns>Instance of Entities.Case <see cref="Entities.Case"/>.</returns>
        /// <exception cref="WorkflowException">An error ocurred during process instance creation.</exception>
        public Entities.Case CreateCaseWithParent(int idWfClass, ICredential credential, IScopeable caseScope, int idParentCase)
        {
            return CreateCase(idWfClass, credential, caseScope, idParentCase);
        }

        /// <summary>
        /// Returns the id of the active Process
        /// </summary>
        /// <param name="credential">security parameter</param>
        /// <param name="idWfClass">the work flow class guid</param>
        /// <returns>id of the active Process</returns>
        public int GetIdActiveProcess(ICredential credential, int idWfClass)
        {
            return this._workFlowManagerProxy.GetIdActiveProcess(credential, idWfClass);
        }

        /// <summary>
        /// Gets a the info for activitymap rendering
        /// </summary>
        /// <param name="radicationNumber">radication number</param>
        /// <returns>Fetch the ProcessMap</returns>
        public List<ActivityMap> GetDataActivityMap(string radicationNumber)
        {
            return Prirenor.DataServices.DataContext.Processes.GetDataActivityMap(radicationNumber);
        }

        /// <summary>
        /// Gets a the info for activitymap rendering
        /// </summary>
        /// <param name="guidWorkItem">case radication number</param>
        /// <returns>Retrieves radication number</returns>
        public ActivitySummary GetDataActivitySummary(Guid guidWorkItem)
        {
            return Prirenor.DataServices.DataContext.Processes.GetDataActivitySummary(guidWorkItem);
        }

        /// <summary>
        /// Gets a the info for processmap rendering
        /// </summary>
        /// <param name="radicationNumber">The radication number</param>
        /// <returns>List of the process info</returns>
        public List<ProcessMap> GetDataProcesMap(string radicationNumber)
        {
            return Prirenor.DataServices.DataContext.Processes.GetDataProcessMap(radicationNumber);
        }

        /// <summary>
        /// Updates the task in case the task is conditional
        /// </summary>
        /// <param name="credential">Security parameter <see cref="ICredential"/></param>
        /// <param name="idCase">Case id</param>
        /// <param name="idTask">Task id</param>
        /// <param name="state">state to be set</param>
        public void UpdateConditionalTask(ICredential credential, int idCase, int idTask, EWorkItemState state)
        {
            _workFlowManagerProxy.UpdateConditionalTask(credential, idCase, idTask, state);
        }

        /// <summary>
        /// Updates the activity for a plan when use master activity panel
        /// </summary>
        /// <param name="credential">Security parameter <see cref="ICredential"/></param>
        /// <param name="idCase">case id</param>
        public void ClosePlanCase(ICredential credential, int idCase)
        {
            _workFlowManagerProxy.ClosePlanCase(credential, idCase);
        }

        /// <summary>
        /// Abort the Plan Case
        /// </summary>
        /// <param name="credential">Security parameter</param>
        /// <param name="idCase">Case id</param>
        public void AbortPlanCase(ICredential credential, int idCase)
        {
            _workFlowManagerProxy.AbortPlanCase(credential, idCase);
        }

        /// <summary>
        /// Gets plan activities
        /// </summary>
        /// <param name="idPlan">Plan Id</param>
        /// <returns>List with activity info</returns>
        public List<WorkItemPlanInfo> GetPlanWorkItems(Guid idPlan)
        {
            return _workFlowManagerProxy.GetPlanWorkItems(idPlan);
        }

        /// <summary>
        /// Updates activity info
        /// </summary>
        /// <param name="activity">Activity instance</param>
        public void UpdateWorkItemActivity(Activity activity)
        {
            _workFlowManagerProxy.UpdateWorkItemActivity(activity);
        }

        /// <summary>
        /// Updates the whole ad hoc tasks setup for a process again
        /// </summary>
        /// <param name="activity">the activity to update</param>
        /// <param name="credential">the user credentials</param>
        public void UpdateAdhocTaskWorkItem(ICredential credential, AdhocTask activity)
        {
            _workFlowManagerProxy.UpdateAdhocTaskWorkItem(credential, activity);
        }

        /// <summary>
        /// BeginTransaction for save dada in a case
        /// </summary>
        /// <returns>true if transaction is new transaction.</returns>
        public bool? BeginTransaction()
        {
            return this._workFlowManagerProxy.BeginTransaction();
        }

        /// <summary>
        /// Commit transaction for save dada in a case
        /// </summary>
        /// <param name="transactionCreated">true if transaction is new transaction.</param>
        /// <param name="idCase">case id.</param>
        /// <param name="credential">Security parameter <see cref="ICredential"/></param>
        public void CommitTransaction(bool? transactionCreated, int idCase, ICredential credential)
        {
            // This throws InvalidOperationException if transactionCreated is null; callers must
            // pass the value BeginTransaction returned.
            this._workFlowManagerProxy.CommitTransaction(transactionCreated.Value, false, credential, idCase);
        }

        /// <summary>
        /// Rollback transaction for cancel dada in a case
        /// </summary>
        /// <param name="transactionCreated">true if transaction is new transaction.</param>
        /// <param name="idCase">case id.</param>
        public void RollBackTransaction(int idCase, bool? transactionCreated)
        {
            // A null flag means no transaction was begun, so nothing is rolled back.
            if (transactionCreated.HasValue)
            {
                this._workFlowManagerProxy.RollBackTransaction(transactionCreated.Value);
            }
        }

        /// <summary>
        /// Creates a case from plan id
        /// </summary>
        /// <param name="idPlan">Plan identifier</param>
        /// <param name="credential">The Credential <see cref="ICredential"/></param>
        /// <param name="idParentWorkFlow">The parent workflow </param>
        /// <param name="parentWorkItem">The parent workitem</param>
        /// <returns>The id of the process created for this plan</returns>
        public PrireNor.WFES.ProcessEngine.Entities.Case CreatePlanCase(Guid idPlan, ICredential credential, int idParentWorkFlow, Guid parentWorkItem)
        {
            return this._workFlowManagerProxy.CreatePlanCase(idPlan, credential, idParentWorkFlow, parentWorkItem);
        }

        /// <summary>
        /// Create an ad hoc process
        /// </summary>
        /// <param name="idAdhocProcess">The adhoc process id</param>
        /// <param name="credential">The credential <see cref="ICredential"/></param>
        /// <returns>The created case</returns>
        public PrireNor.WFES.ProcessEngine.Entities.Case CreateAdhocProcessCase(Guid idAdhocProcess, ICredential credential)
        {
            return this._workFlowManagerProxy.CreateAdhocProcessCase(idAdhocProcess, credential);
        }

        /// <summary>
        /// Checks if a workitem is open or no
        /// </summary>
        /// <param name="idCase">the case id</param>
        /// <param name="idWorkitem">The workitem id</param>
        /// <param name="itemStates">The item state</param>
        /// <returns>True is the workitem is open</returns>
        public bool IsOpenWorkitem(int idCase, long idWorkitem, Dictionary<int, EWorkItemState> itemStates)
        {
            bool isOpen = false;
            // The process instance is looked up with a null first argument; the check only tests
            // whether the work item's state is one of the values in itemStates, and the dictionary
            // keys are ignored.
            var workItem = PrireNor.WFES.CProcessManager.getProcessInstance(null, idCase).getWorkItemById(idWorkitem);

            if (workItem != null && itemStates.Values.Contains(workItem.WorkItemState))
            {
                isOpen = true;
            }

            return isOpen;
        }

        /// <summary>
        /// Returns state of workitem
        /// </summary>
        /// <param name="idCase">id case</param>
        /// <param name="idWorkitem">workitem id</param>
        /// <returns>State of workitem</returns>
        public EWorkItemState GetWorkitemState(int idCase, long idWorkitem)
        {
            // No null check is made here, so an unknown work-item id fails with
            // NullReferenceException instead of returning a state.
            return PrireNor.WFES.CProcessManager.getProcessInstance(null, idCase).getWorkItemById(idWorkitem).WorkItemState;
        }

        /// <summary>
        /// Gets the case id associated with an instance
        /// </summary>
        /// <param name="guidEntity">The entity datamodel identifier <see cref="IEntity"/></param>
        /// <param name="surrogateKeyValue">The surrogate key of the instance</param>
        /// <returns>The case identifier for such instance</returns>
        public long? GetIdCaseFromInstance(Guid guidEntity, long surrogateKeyValue)
        {
            return this._processDataFacade.GetIdCaseFromInstance(guidEntity, surrogateKeyValue);
        }

        /// <summary>
        /// Gets the list of case ids associated with an instance
        /// </summary>
        /// <param name="guidEntity">The entity datamodel identifier <see cref="IEntity"/></param>
        /// <param name="surrogateKeyValue">The surrogate key of the instance</param>
        /// <returns>The list of case identifier for such instance</returns>
        public List<long> GetListIdCaseFromInstance(Guid guidEntity, long surrogateKeyValue)
        {
            return this._processDataFacade.GetListIdCaseFromInstance(guidEntity, surrogateKeyValue);
        }

        /// <summary>
        /// Creates an additional workitem for a plan
        /// </summary>
        /// <param name="credential">The user credential</param>
        /// <param name="idCase">the case identifier to add new activity</param>
        /// <param name="newActivity">New activity guid</param>
        public void CreateAditionalActivityForPlan(ICredential credential, int idCase, Guid newActivity)
        {
            _workFlowManagerProxy.CreateAdditionalWorkitemForPlan(credential, idCase, newActivity);
        }

        /// <summary>
        /// Gets CaseId based on Workitem Id
        /// </summary>
        /// <param name="idWorkItemint">Workitem id</param>
        /// <returns>the Case Id</returns>
        public int GetIdCaseByIdWorkItem(long idWorkItemint)
        {
            int idCase = 0;
            idCase = Prirenor.MD.Services.Util.GetObjectID(
                Vision.DA.CConfiguration.DefaultConfiguration,
                idWorkItemint,
                Constants.TablesMD.WORKITEM,
                Constants.ColumnsMD.WorkItem.idWorkItem,
                Constants.ColumnsMD.WorkItem.idCase);
            // A result of 0 means no match in WORKITEM, so the WORKITEMCL table is tried next with
            // the same columns.
            if (idCase == 0)
            {
                idCase = Prirenor.MD.Services.Util.GetObjectID(
                    Vision.DA.CConfiguration.DefaultConfiguration,
                    idWorkItemint,
                    Constants.TablesMD.WORKITEMCL,
                    Constants.ColumnsMD.WorkItem.idWorkItem,
                    Constants.ColumnsMD.WorkItem.idCase);
            }

            // A work item found in neither table causes a throw, so this method never returns 0.
            if (idCase == 0)
            {
                throw new Exception("Can't found IdParent");
            }

            return idCase;
        }
        #endregion

        #region Private Methods
        
        /// <summary>
        /// Creates a workflow instance and links it with a pre-defined scope (uses the parent workflow in the highest scopePath).
        /// This method is used only for Workflow and SubProcesses, Requests uses the other CreateCase method.
        /// </summary>
        /// <param name="idWfClass">Workflow id.</param>
        /// <param name="credential">security parameter</param>
        /// <param name="caseScope">scope for this process.</param>
        /// <param name="idParentCase">Parent Case Id</param>
        /// <returns>Instance of Entities.Case <see cref="Entities.Case"/>.</returns>
        /// <exception cref="WorkflowException">An error ocurred during process instance creation.</exception>
        private Entities.Case CreateCase(int idWfClass, ICredential credential, IScopeable caseScope, int idParentCase)
        {
            // The placeholder case and process allow the catch blocks to read caseCreated.Id and
            // process.DisplayName even when creation fails early; in that case the id is that of
            // an empty case.
            Entities.Case caseCreated = new Entities.Case();
            Entities.Process process = new Entities.Process();

            // Get the timer task from Cache.
            object timerTask = _cacheManager.GetTimerTask();
            // Null until InitTransaction returns, so a failure in StartCache or BeginTransaction
            // leads to no rollback call.
            bool? transactionCreated = null;
            try
            {
                // Init the condition of cache.
                _cacheManager.StartCache();
                
                transactionCreated = InitTransaction();

                // Get the process definition from Process Manager
                process = _processProxy.GetProcess(idWfClass, credential);
                caseCreated = _workFlowManagerProxy.CreateProcess(
                    process,
                    EPriority.Normal,
                    ESeverity.Low,
                    idParentCase,
                    0,
                    0L,
                    ESubProcessType.StandAlone,
                    credential,
                    caseScope,
                    timerTask);

                // This overload records the recent process before navigating to the first task;
                // the overload that takes a parent work item does not record it at all.
                SaveRecentProcess(credential, idWfClass);

                LogCreateProcess(caseCreated.Id);

                // GoToTask runs inside the open transaction, so a failure when entering the first
                // task rolls back the whole case.
                GoToTask(process, credential, caseCreated, timerTask);

                // EndTransaction commits and then raises the CreateCase event, so subscribers run
                // only after a successful commit.
                EndTransaction(transactionCreated, caseCreated, credential);
                return caseCreated;
            }
            catch (CValidationException bizEx)
            {
                RollBackCreateProces(caseCreated.Id, transactionCreated);
                _tracemanager.TraceError(System.Diagnostics.TraceLevel.Error, bizEx.Message);
                throw;
            }
            catch (System.Exception ex)
            {
                RollBackCreateProces(caseCreated.Id, transactionCreated);
                _tracemanager.TraceError(System.Diagnostics.TraceLevel.Error, ex.Message);
                throw new WorkflowException(
                    PrireNor.Defs.BaseApplicationException.ENumberError.WFProcessStartError,
                    ex.Message, 
                    ex,
                    process.DisplayName);
            }
            finally
            {
                // The cache started by StartCache is destroyed and the trace ended on every path,
                // including success.
                _cacheManager.DestroyCache();
                _tracemanager.TraceEnd();
            }
        }

        /// <summary>
        /// Save the recent workflows list.
        /// </summary>
        /// <param name="credential">security parameter</param>
        /// <param name="idWFClass">The workflow class id</param>
        /// <param name="defaultWeight">The default value for weight</param>
        private void SaveRecentProcess(ICredential credential, int idWFClass, int defaultWeight = 10)
        {
            // Ids of 0 or below are not recorded, which covers the lookups that return 0 for an
            // unknown class.
            if (idWFClass > 0)
            {
                RecentProcessDataFacade recentProcessFacade = DataContext.GetCustomDataContext().RecentProcesses;
                var listWfClass = new ArrayList();
                listWfClass.Add(idWFClass);
                // The class list holds only this one id; entries are created or updated for the
                // current user with a weight of 10 unless another weight is passed.
                recentProcessFacade.CreateOrUpdate(credential.UserId, idWFClass, listWfClass, defaultWeight);
            }
        }

        /// <summary>
        /// Creates a workflow instance and links it with a pre-defined scope
        /// </summary>
        /// <param name="idWfClass">Workflow id.</param>
        /// <param name="credential">security parameter</param>
        /// <param name="caseScope">scope for this process.</param>
        /// <param name="idParentCase">Parent Case Id</param>
        /// <param name="idParentWorkIttem">Parent workitem Id</param>
        /// <returns>Instance of Entities.Case <see cref="Entities.Case"/>.</returns>
        /// <exception cref="WorkflowException">An error ocurred during process instance creation.</exception>
        private Entities.Case CreateCase(int idWfClass, ICredential credential, IScopeable caseScope, int idParentCase, long idParentWorkIttem)
        {
            // This matches the four-argument overload except that the parent work item is passed
            // on and the recent process is not saved; all exceptions are wrapped, including
            // validation errors.
            Entities.Case caseCreated = new Entities.Case();
            Entities.Process process = new Entities.Process();

            // Get the timer task from Cache.
            object timerTask = _cacheManager.GetTimerTask();
            bool? transactionCreated = null;
            try
            {
                // Init the condition of cache.
                _cacheManager.StartCache();
                transactionCreated = InitTransaction();

                // Get the process definition from Process Manager
                process = _processProxy.GetProcess(idWfClass, credential);
                caseCreated = _workFlowManagerProxy.CreateProcess(
                    process,
                    EPriority.Normal,
                    ESeverity.Low,
                    idParentCase,
                    0,
                    idParentWorkIttem,
                    ESubProcessType.StandAlone,
                    credential,
                    caseScope,
                    timerTask);

                LogCreateProcess(caseCreated.Id);

                GoToTask(process, credential, caseCreated, timerTask);

                EndTransaction(transactionCreated, caseCreated, credential);
                return caseCreated;
            }
            catch (Exception ex)
            {
                RollBackCreateProces(caseCreated.Id, transactionCreated);
                _tracemanager.TraceError(System.Diagnostics.TraceLevel.Error, ex.Message);
                throw new WorkflowException(
                    PrireNor.Defs.BaseApplicationException.ENumberError.WFProcessStartError,
                    ex.Message,
                    ex,
                    process.DisplayName);
            }
            finally
            {
                _cacheManager.DestroyCache();
                _tracemanager.TraceEnd();
            }
        }

        /// <summary>
        /// Report all events
        /// </summary>
        /// <param name="idUser">User Id</param>
        /// <param name="idCase">Case Id</param>
        /// <param name="typeEvent">Event type</param>
        private void ReportEvents(int idUser, int idCase, TypeEventExecute typeEvent)
        {
            // Events run one after another in dictionary order; an exception from one stops the
            // rest and reaches the caller.
            foreach (Events.IEvent ev in _events.Values)
            {
                ev.Execute(idUser, idCase, typeEvent);
            }
        }
        
        /// <summary>
        /// Logs the create process.
        /// </summary>
        /// <param name="idCase">The case id.</param>
        private void LogCreateProcess(int idCase)
        {
            _tracemanager.TraceInformation(System.Diagnostics.TraceLevel.Info, "Create Process: " + idCase);
            _logger.LoggerSOA(idCase);
            _logger.LogStart("createProcessInstance processId=\"" + idCase + "\"");
        }

        /// <summary>
        /// Goes to task.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="caseCreated">The case created.</param>
        /// <param name="timerTask">The timer task.</param>
        private void GoToTask(PrireNor.WFES.ProcessEngine.Entities.Process process, ICredential credential, PrireNor.WFES.ProcessEngine.Entities.Case caseCreated, object timerTask)
        {
            // When scopes are supported, the scope is checkpointed before the task move and its
            // data committed after it; the null check only guards the move itself, while both
            // scope steps read caseCreated.CaseScope without checking for null.
            if (process.SupportsScopes)
            {
                _workFlowManagerProxy.CheckPointScope(caseCreated.CaseScope);
                _tracemanager.TraceInformation(System.Diagnostics.TraceLevel.Info, "Set case scope checkPoint");
            }

            if (caseCreated != null)
            {
                _workFlowManagerProxy.GoToTask(timerTask, credential, caseCreated);
            }

            if (process.SupportsScopes)
            {
                _workFlowManagerProxy.CommitDataScope(caseCreated.CaseScope);
                _tracemanager.TraceInformation(System.Diagnostics.TraceLevel.Info, "Commit data");
            }
        }

        /// <summary>
        /// Rolls the back create proces.
        /// </summary>
        /// <param name="idCase">The case id.</param>
        /// <param name="transactionCreated">if set to  if the transaction is created.</param>
        private void RollBackCreateProces(int idCase, bool? transactionCreated)
        {
            // The logging calls run before rollback, so the create-process log entry is closed
            // even if the rollback throws.
            _logger.LogEnd("createProcessInstance", idCase);
            _logger.LoggerSOAException();
            if (transactionCreated.HasValue)
            {
                _workFlowManagerProxy.RollBackTransaction(transactionCreated.Value);
            }
        }

        /// <summary>
        /// Inits the transaction.
        /// </summary>
        /// <returns>A value indicating whether the transaction was created or not.</returns>
        private bool? InitTransaction()
        {
            _tracemanager.BeginTrace("Create Process Instance");

            bool transactionCreated = _workFlowManagerProxy.BeginTransaction();
            _tracemanager.TraceInformation(System.Diagnostics.TraceLevel.Info, "Begin transaction");

            _tracemanager.TraceInformation(System.Diagnostics.TraceLevel.Info, "Get Process Definition");
            return transactionCreated;
        }

        /// <summary>
        /// Ends the transaction.
        /// </summary>
        /// <param name="transactionCreated">if set to  if the transaction is created.</param>
        /// <param name="caseCreated">The case created.</param>
        /// <param name="credential">The credential.</param>
        private void EndTransaction(bool? transactionCreated, Entities.Case caseCreated, ICredential credential)
        {
            // This throws if transactionCreated is null, but InitTransaction always returns a
            // value before this point. The null check below comes only after caseCreated.Id has
            // already been read.
            _workFlowManagerProxy.CommitTransaction(transactionCreated.Value, false, credential, caseCreated.Id);
            _tracemanager.TraceInformation(System.Diagnostics.TraceLevel.Info, "Commit transaction");

            _logger.LogEnd("createProcessInstance", caseCreated.Id);

            if (null != caseCreated)
            {
                ReportEvents(
                    credential == null ? 0 : credential.UserId,
                    caseCreated.Id,
                    TypeEventExecute.CreateCase);
            }
        }

        /// <summary>
        /// Processes the launched actions.
        /// </summary>
        /// <param name="credential">Security parameter <see cref="ICredential"/></param>
        /// <param name="scope">The scope to process actions and constructors</param>
        /// <param name="actionsInfo">The list of actions</param>
        private void ProcessLaunchedActions(
            ICredential credential,
            IScopeable scope,
            IEnumerable<ActionTO> actionsInfo)
        {
            if (actionsInfo != null)
            {
                // Admin scopes are committed only when there is at least one action and a scope
                // whose runtime type is not exactly PrireNor.ContextManager.Scope; the check
                // compares the type name, so subclasses also count as a mismatch.
                if (actionsInfo.Count() > 0 && scope != null)
                {
                    if (!scope.GetType().ToString().Equals("PrireNor.ContextManager.Scope"))
                    {
                        this.CommitParentAndChildsAdminScopes(scope);
                    }
                }

                foreach (var actionInfo in actionsInfo)
                {

                    // The action manager is resolved from the global service locator on every
                    // iteration, not injected.
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IActionManager>
                        .Service.Execute(actionInfo.Id, actionInfo.Params, credential, scope);
                }
            }
        }

        /// <summary>
        /// Processes the launched constructors.
        /// </summary>
        /// <param name="credential">Security parameter <see cref="ICredential"/></param>
        /// <param name="scope">The scope to process actions and constructors</param>
        /// <param name="constructorInfo">invocation constructors parameters</param>
        private void ProcessLaunchedConstructors(
            ICredential credential,
            IScopeable scope,
            IEnumerable<ConstructorTO> constructorInfo)
        {
            if (constructorInfo != null)
            {
                foreach (var constructor in constructorInfo)
                {
                    this._constructorsManager.Execute(constructor.Id, constructor.Params, credential, scope);                    
                }
            }
        }

        /// <summary>
        /// Commit transaction for save dada in a case
        /// </summary>
        /// <param name="transactionCreated">true if transaction is new transaction.</param>
        /// <param name="scope">The scope of the case.</param>
        /// <param name="credential">Security parameter <see cref="ICredential"/></param>
        /// <param name="commitScope">The scope to be commited</param>
        private void CommitTransaction(bool? transactionCreated, IScopeable scope, ICredential credential, bool commitScope)
        {
            // A null flag is treated as false, so the proxy is told no new transaction was created
            // here.
            this._workFlowManagerProxy.CommitTransaction(transactionCreated.HasValue && transactionCreated.Value, commitScope, credential, scope);
        }
        
        /// <summary>
        /// Obtains the default engine events to manage
        /// </summary>
        private void InitializeDefaultEvents()
        {
            this.AddEventSuscribe(TypeEventExecute.CreateCase);
        }

        /// <summary>
        /// Erases all Admin scopes for a parent scope and his childs
        /// </summary>
        /// <param name="scope">The Scope to erase</param>
        private void CommitParentAndChildsAdminScopes(IScopeable scope)
        {
            var localScope = Prirenor.Injection.ServiceLocator
                .GlobalLazyComponentForLegacyCode<IScopeManager>
                .Service.GetChildsScopesByParentId(scope.Id);

            // Only child scopes that are AdminScope instances are committed, and the parent scope
            // is committed after them.
            foreach (var scopeVar in localScope)
            {
                if (scopeVar is AdminScope)
                {
                    scopeVar.commit();
                }
            }

            this._workFlowManagerProxy.CommitScope(scope);
        }
        #endregion

        /// <inheritdoc />
        public bool GetForceOffline(bool isOffline)
        {
            return _specificFormService.GetForceOffline(isOffline);
        }
    }
}
