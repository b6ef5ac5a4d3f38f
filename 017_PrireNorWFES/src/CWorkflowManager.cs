/*
 * Creates, advances, suspends, resumes, aborts and rolls back workflow cases, and queues and runs
 * their asynchronous executions. Most mutating methods share one frame: initCache registers an
 * operation cache, beginTransaction opens or joins a database transaction, a CProcess loaded
 * through CProcessManager does the work, commitTransaction saves scopes up the parent chain and
 * commits the database and external resources, and destroyCache tears the cache down in finally.
 * The operation cache is the shared state between these steps. Entries written while a case runs
 * (pending multi-instance decrements, token collectors, work items to close, queued asynchronous
 * executions) are read back during commit, and are discarded when rollBackTransaction flushes the
 * cache. Asynchronous work runs on a background task, on a dedicated thread with a timeout, or as
 * Hangfire jobs, depending on the configured scheduler version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Prirenor.DA;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Settings;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Util;
using PrireNor.Log.Extended;
using PrireNor.Organization;
using PrireNor.Organization.Calendars;
using PrireNor.PAL;
using PrireNor.PAL.historylog;
using PrireNor.Rules;
using PrireNor.Web.Interfaces.WorkflowEngine;
using PrireNor.WFES.Connectors.DataServices;
using PrireNor.WFES.DA;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using PrireNor.WFES.TP;
using static PrireNor.WFES.TP.CTPEventListener;
using PrireNor.WFES.Util;
using PrireNor.WFES.WFE.AsynchExecution;
using PrireNor.WFES.WFE.CaseSemaphore;
using Hangfire.Server;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using EAsynchWorkitemState = Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState;

namespace PrireNor.WFES
{
	/// <summary>
	/// Class that provides public methods for internal access to workflow manager
	/// </summary>
	public sealed class CWorkflowManager: IObserver, IWFManager
	{
		#region Private Properties

	    /// <summary>
	    /// Scope manager resolved once from the service locator. commitScope uses it to remove the
	    /// scopes queued for removal, and then to persist the scopes still in use after the case
	    /// scope has committed.
	    /// </summary>
	    private readonly IScopeManager _scopeManager;

	    /// <summary>
	    /// Work item data access kept for the singleton's lifetime. During commit it marks cached
	    /// work item ids as closed with a direct UPDATE statement, and it updates the transition
	    /// counts of work items that wait on complex gateways.
	    /// </summary>
	    private readonly CWorkItemManagerDA _workItemManagerDA;

	    /// <summary>
	    /// Asynchronous execution data access. Of the methods here, only
	    /// getAsynchExecutionLog(Int64) reads through this field; the failure paths of the
	    /// asynchronous runners create their own CAsynchExecutionDA instances.
	    /// </summary>
	    private readonly  CAsynchExecutionDA _asynchExecutionDA;

	    /// <summary>
	    /// Work item cache. internal_setEvent adds or refreshes the waiting work item in it before
	    /// the event is queued or completed.
	    /// </summary>
	    private readonly IWorkItemCacheService _workItemCache;

	    /// <summary>
	    /// Scheduler wrapper that enqueues background jobs calling DoAsynchExecutionsJob. It is
	    /// used when queued work items are published after a commit, and when a failed execution is
	    /// re-queued under Hangfire.
	    /// </summary>
	    private readonly IWrapperSchedulerExecution _schedulerExecution;

	    /// <summary>
	    /// Factory that returns the asynchronous-execution helper for a given scheduler type. The
	    /// enableAsynchExecution methods pass the current SchedulerVersion to it and delegate to
	    /// the helper it returns.
	    /// </summary>
	    private readonly IAsynchExecutionHelperFactory _AsynchExecutionFactoryHelper;

	    /// <summary>
	    /// Backing field of WfManager. The constructor is private, so instances come only from that
	    /// property, which fills this field on first use.
	    /// </summary>
	    private static CWorkflowManager _wfManager;

	    #endregion

	    #region Public Properties

	    /// <summary>
	    /// Getter for WorkFlow Manager
	    /// </summary>
	    public static CWorkflowManager WfManager 
	    {
	        // The first read runs the private constructor: services are resolved, version data is
	        // loaded from the database, and the creation event handlers are attached. Later reads
	        // return the stored instance.
	        get
	        {
	            if (_wfManager == null)
	            {
	                _wfManager = new CWorkflowManager();
	            }
	            return (_wfManager);
	        }
	    }

	    /// <summary>
	    /// Returns the tracer instance.
	    /// </summary>
	    public Tracer Tracer
	    {
	        // Looks up the workflow trace on every read rather than keeping it in a field, so each
	        // Begin and End pair below goes through TraceManager.
	        get
	        {
	            return TraceManager.GetTrace(PrireNorTraces.Workflow);
	        }
	    }

	    /// <summary>
	    /// Read once when the type is initialized; only the exact value "1" enables it. When
	    /// enabled, RequiresImmediateProcessing runs every cached asynchronous execution right
	    /// after commit whenever the operation is not running on the scheduler, whatever the
	    /// execution's own state is.
	    /// </summary>
	    private static readonly bool SHOW_FEEDBACK_ALWAYS_FOR_ASYNC_SUBPROCESS = CSettingsFactory.Settings["ShowFeedbackForAllAsyncWorkitems"] == "1";

        #endregion

        #region Public Events

        /// <summary>
	    /// Event that happend before created process during workflow execution
	    /// </summary>
	    public event PreCreateProcess preCreateProcess;

	    /// <summary>
	    /// Event that happend after created process during workflow execution
	    /// </summary>
	    public event PostCreateProcess postCreateProcess;

	    #endregion

        #region PrirenorVersion

	    /// <summary>
	    /// These values are filled by getPrireNorVersion during construction and stay fixed
	    /// afterwards. ExtendedDurationSupported compares them to decide which duration value
	    /// IIfExtendedDurationSupported returns.
	    /// </summary>
	    public string PrireNorVersion { get { return this.prireNorVersion; } }
	    public int PrireNorBuild { get { return this.prireNorBuild; } }
	    public int PrireNorSP { get { return this.prireNorSP; } }
        #endregion

        /// <summary>
        /// Deferred until SchedulerVersion is first read, then kept for the lifetime of the
        /// process. A blank or whitespace value yields OldVersion. Any other value is converted
        /// with Convert.ToInt32 and cast to the enum, so a non-numeric value makes that first read
        /// throw a FormatException.
        /// </summary>
        private static Lazy<ESchedulerType> _schedulerVersion = new Lazy<ESchedulerType>(() => {
            var sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerVersion);

            return string.IsNullOrWhiteSpace(sValue) ? ESchedulerType.OldVersion : (ESchedulerType)(Convert.ToInt32(sValue));
        });

        /// <summary>
        /// Gets workflow scheduler type
        /// </summary>
        public static ESchedulerType SchedulerVersion { get { return _schedulerVersion.Value; } }
        
        #region Contructors

        /// <summary>
		/// Constructor of PrireNor.Workflow Manager class
		/// </summary>
		/// <returns></returns>
		private  CWorkflowManager()
		{
            // All dependencies are resolved here, once, and kept by the singleton for as long as
            // it lives.
            _scopeManager = ServiceLocator
                .GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

            // The two data-access objects are created directly rather than resolved, and are
            // reused by every operation that goes through this instance.
            _workItemManagerDA = new CWorkItemManagerDA();
            _asynchExecutionDA = new CAsynchExecutionDA();
            _workItemCache = WorkItemCacheFactory.GetInstance();
            _schedulerExecution = ServiceLocator
                .GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service;
            _AsynchExecutionFactoryHelper = ServiceLocator
                .GlobalLazyComponentForLegacyCode<IAsynchExecutionHelperFactory>.Service;

            // Loads the version, database build and service pack before the events are registered,
            // so ExtendedDurationSupported has values to compare as soon as the instance is
            // available.
            getPrireNorVersion();

            // Attaches the TP listener handlers so that every case created through createProcess
            // or CreateProcess raises them before and after CProcessManager creates the case.
            registerEvents();
        }

		/// <summary>
		/// Runs once, from the constructor, so each event gets exactly one listener handler from
		/// this class; other subscribers may add more through the public events.
		/// </summary>
		private void registerEvents()
		{
			preCreateProcess += new TP.PreCreateProcess(TPEventListener.TPProcessEventListener.preCreateProcessInternal);
			postCreateProcess += new TP.PostCreateProcess(TPEventListener.TPProcessEventListener.postCreateProcessInternal);
		}

	    #region Private Property IVS-Tp designer
		/// <summary>
		/// -1 in prireNorBuild is the marker getPrireNorVersion tests to tell that the values are
		/// not loaded yet; the version stays an empty string until then.
		/// </summary>
		private  string prireNorVersion = string.Empty;
        private int prireNorBuild = -1;
        private int prireNorSP = -1;
		void getPrireNorVersion()
        {
            // Double-checked on prireNorBuild. -1 means the version has not been loaded yet.
            if (prireNorBuild == -1)
            {
                // The lock is taken on the manager instance. The inner test stops a second thread
                // that waited on the lock from reading the database again once the first thread
                // has stored the values.
                lock (this)
                {
                    if (prireNorBuild == -1)
                    {
                        // Reads the version, database build and service pack through
                        // PrirenorInfoUtil, in that order.
                        prireNorVersion = PrirenorInfoUtil.GetVersion();
                        prireNorBuild = PrirenorInfoUtil.GetDataBaseBuild();
                        prireNorSP = PrirenorInfoUtil.GetDataBaseServicePack();
                    }
                }
            }
		}
		#endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Registers the per-operation cache that the following steps share. Each method here that
        /// calls it also calls destroyCache in a finally block, so the cache is unregistered even
        /// when the operation throws.
        /// </summary>
        private void initCache()
        {
            CCacheManager.RegisterOperationCache();
        }

        /// <summary>
        /// Removes the assignation entry first, then unregisters the whole operation cache.
        /// </summary>
        private void destroyCache()
        {
            destroyAssignationCache();
            CCacheManager.UnregisterOperationCache();
        }

        /// <summary>
        /// Calls Remove on the operation cache with region "UACH" and key "ALL". The activation and
        /// assignment methods call only this in their finally blocks, because they do not register
        /// an operation cache themselves.
        /// </summary>
        private void destroyAssignationCache()
        {
            CCacheManager.OperationCache.Remove("UACH", "ALL");
        }

        #endregion

        /// <summary>
        /// True only when EnableExtendedDuration is present and exactly "1"; any other value,
        /// including "true", reads as false. This is a setting check, separate from the
        /// database-version check made by ExtendedDurationSupported.
        /// </summary>
        public static bool ExtendedDurationEnabled
        {
            get
            {
                return (CSettingsFactory.Settings["EnableExtendedDuration"] != null &&
                        (CSettingsFactory.Settings["EnableExtendedDuration"] == "1"));
            }
        }

        /// <summary>
        /// Checks if extended duration is enabled, and returns the corresponding value
        /// </summary>
        /// <param name="oTrueValue">Returned if extended duration is enabled</param>
        /// <param name="oFalseValue">Returned if extended lims is NOT enabled</param>
        /// <returns>One of the tow parameters</returns>
        public object IIfExtendedDurationSupported(Object oTrueValue, Object oFalseValue)
        {
            // Chooses by ExtendedDurationSupported, which depends on the database version, and not
            // by the EnableExtendedDuration setting.
            if (ExtendedDurationSupported == false)
            {
                return oFalseValue;
            }
            else
            {
                return oTrueValue;
            }
        }

        public bool ExtendedDurationSupported
        {
            get
            {
                // Any version other than "2.0" is supported. On "2.0" the build must be above 48,
                // or exactly 48 with service pack 2 or later. Example: "2.0" build 48 SP 1 gives
                // false, "2.0" build 48 SP 2 gives true, and "2.0" build 49 with any service pack
                // gives true. The values are read through the singleton, not through this
                // instance.
                return ((CWorkflowManager.WfManager.PrireNorVersion == "2.0" && CWorkflowManager.WfManager.PrireNorBuild > 48)
                        || (CWorkflowManager.WfManager.PrireNorVersion == "2.0" && CWorkflowManager.WfManager.PrireNorBuild == 48 && CWorkflowManager.WfManager.PrireNorSP >= 2)
                        || (CWorkflowManager.WfManager.PrireNorVersion != "2.0"));
            }
        }

        /// <summary>
        /// Creates processes based on current credentials, for a process type specified with a XML list
        /// </summary>
        /// <param name="credential">User credentials</param>
        /// <param name="caseList">XML list containing ProcessType and specific entity values</param>
        /// <returns>A list of process state</returns>
        public CProcessStateCollection createProcesses(CCredential credential, XmlNodeList caseList)
        {
            // One result is added per element node, in input order. A creation that throws adds a
            // CProcessStateVO carrying error code "1" and the exception message instead, so a
            // failed case never stops the rest of the batch. Non-element nodes such as comments or
            // whitespace are skipped.
            CProcessStateCollection processStateCollection = new CProcessStateCollection();
            foreach (XmlNode caseNode in caseList)
            {
                if (caseNode.NodeType == XmlNodeType.Element)
                {
                    // Get case data
                    string sProcessType = UtilCommons.GetParamFromXml(caseNode, "Process", false, String.Empty);

                    // Extract the linked entities XML node
                    XmlNode oEntities = caseNode.SelectSingleNode("Entities");

                    // Create the new process with the xml entities
                    CProcessStateVO processState = null;
                    try
                    {
                        // Goes through the name-based overload, which resolves the definition id
                        // from the process name and opens its own transaction. Each case therefore
                        // commits or rolls back on its own.
                        processState = WfManager.createProcessInstance(credential, sProcessType, oEntities);
                    }
                    catch (Exception ex)
                    {
                        processState = new CProcessStateVO();
                        processState.Error = new CErrorVO("1", ex.Message);
                    }
                    finally
                    {
                        // Add the process created
                        processStateCollection.add(processState);
                    }
                }
            }
            return processStateCollection;
        }
        /// <summary>
        /// The short overloads below all fill in defaults and call one of the full creation
        /// overloads: Normal priority and High severity unless given, no parent process, task or
        /// work item, ESubProcessType.None, and a transaction, except the NoTran variants, which
        /// pass bTran false.
        /// </summary>
        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, EPriority priority, ESeverity severity, int iParentProcessId, int iParentTaskId, long idParentWorkItem, ESubProcessType subProcessType, Hashtable htProperties)
        {
            return createProcessInstance(credential, iProcDefClassId, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, true, htProperties, null, null);
        }
        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, EPriority priority, ESeverity severity, Hashtable htProperties)
        {
            return createProcessInstance(credential, iProcDefClassId, priority, severity, 0, 0, 0, ESubProcessType.None, true, htProperties, null, null);
        }

        /// <summary>
        /// The only short overload that carries idWorkflow. It reaches the version that loads the
        /// exact definition for that workflow and passes isOffline on to the first goToTask.
        /// </summary>
        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, Hashtable htProperties, int idWorkflow, bool isOffline = false)
        {
            return createProcessInstance(credential, iProcDefClassId, EPriority.Normal, ESeverity.High, 0, 0, 0, ESubProcessType.None, true, htProperties, null, null, idWorkflow, isOffline);
        }

        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, Hashtable htProperties)
        {
            return createProcessInstance(credential, iProcDefClassId, EPriority.Normal, ESeverity.High, 0, 0, 0, ESubProcessType.None, true, htProperties, null, null);
        }

        /// <summary>
        /// Returns only the id of the newly created case.
        /// </summary>
        public int createProcessInstanceInt(CCredential credential, int iProcDefClassId, Hashtable htProperties)
        {
            return createProcessInstance(credential, iProcDefClassId, htProperties).Id;
        }

        public CProcessStateVO createProcessInstance(CCredential credential, string sProcessName, XmlNode xmlEntities)
        {
            // Resolves the definition id from the process name, passes the XML entities as the
            // only case data, and returns the state VO instead of the process.
            int iProcDefClassId = CProcessDefinitionManager.getProcessDefinitionId(sProcessName);
            return createProcessInstance(credential, iProcDefClassId, EPriority.Normal, ESeverity.High, 0, 0, 0, ESubProcessType.None, true, null, null, xmlEntities).ProcessStateVO;
        }
        /// <summary>
        /// bTran false means no transaction is opened here. On success only commitScope runs, and
        /// the surrounding transaction, if any, is left to the caller to commit or roll back.
        /// </summary>
        public CProcess createProcessInstanceNoTran(CCredential credential, int iProcDefClassId, EPriority priority, ESeverity severity, int iParentProcessId, int iParentTaskId, long idParentWorkItem, ESubProcessType subProcessType, Hashtable htProperties)
        {
            return createProcessInstance(credential, iProcDefClassId, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, false, htProperties, null, null);
        }
        /// <summary>
        /// Entity variant returning only the id. It opens its own transaction through the CEntity
        /// overload it calls.
        /// </summary>
        public int createProcessInstanceInt(CCredential credential, int iProcDefClassId, CEntity appEntity)
        {
            return createProcessInstance(credential, iProcDefClassId, appEntity).Id;
        }
        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, EPriority priority, ESeverity severity, CEntity appEntity)
        {
            return createProcessInstance(credential, iProcDefClassId, priority, severity, 0, 0, 0, ESubProcessType.None, true, null, appEntity, null);
        }
        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, EPriority priority, ESeverity severity, int iParentProcessId, int iParentTaskId, long idParentWorkItem, ESubProcessType subProcessType, CEntity appEntity)
        {
            return createProcessInstance(credential, iProcDefClassId, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, true, null, appEntity, null);
        }
        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, CEntity appEntity)
        {
            return createProcessInstance(credential, iProcDefClassId, EPriority.Normal, ESeverity.High, 0, 0, 0, ESubProcessType.None, true, null, appEntity, null);
        }
        public CProcess createProcessInstanceNoTran(CCredential credential, int iProcDefClassId, EPriority priority, ESeverity severity, Hashtable htProperties)
        {
            return createProcessInstance(credential, iProcDefClassId, priority, severity, 0, 0, 0, ESubProcessType.None, false, htProperties, null, null);
        }
        public CProcess createProcessInstanceNoTran(CCredential credential, int iProcDefClassId, Hashtable htProperties)
        {
            return createProcessInstance(credential, iProcDefClassId, EPriority.Normal, ESeverity.High, 0, 0, 0, ESubProcessType.None, false, htProperties, null, null);
        }
        public int createProcessInstanceIntnoTran(CCredential credential, int iProcDefClassId, Hashtable htProperties)
        {
            return createProcessInstanceNoTran(credential, iProcDefClassId, htProperties).Id;
        }
        /// <summary>
        /// Same defaults as the plain Hashtable overload, including bTran true. When a rule calls
        /// it inside an operation that already holds a transaction, beginTransaction joins that
        /// transaction and returns false, so the database is not committed here.
        /// </summary>
        public CProcess createProcessInstanceFromRule(CCredential credential, int iProcDefClassId, Hashtable htProperties)
        {

            return createProcessInstance(credential, iProcDefClassId, EPriority.Normal, ESeverity.High, 0, 0, 0, ESubProcessType.None, true, htProperties, null, null);
        }
        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, EPriority priority, ESeverity severity, int iParentProcessId, int iParentTaskId, long idParentWorkItem, ESubProcessType subProcessType, bool bTran, Hashtable htProperties, CEntity appEntity, XmlNode xmlEntities)
        {
            // Only the presence of the cached "STARTTIMER" entry is tested, not its value: any
            // non-null entry selects the SOA channel, otherwise the WebSite channel is used.
            object data = CCacheManager.OperationCache.GetData("STARTTIMER", "STARTTIMER");

            return createProcessInstance(credential, iProcDefClassId, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, bTran, htProperties, appEntity, xmlEntities, data != null ? EChannel.SOA : EChannel.WebSite);
        }

        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, EPriority priority, ESeverity severity, int iParentProcessId, int iParentTaskId, long idParentWorkItem, ESubProcessType subProcessType, bool bTran, Hashtable htProperties, CEntity appEntity, XmlNode xmlEntities, int idWorkflow, bool isOffline = false)
        {
            // Same channel choice as the overload without idWorkflow, carried into the version
            // that loads the exact definition.
            object data = CCacheManager.OperationCache.GetData("STARTTIMER", "STARTTIMER");

            return createProcessInstance(credential, iProcDefClassId, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, bTran, htProperties, appEntity, xmlEntities, data != null ? EChannel.SOA : EChannel.WebSite, idWorkflow, isOffline);
        }

        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, EPriority priority, ESeverity severity, int iParentProcessId, int iParentTaskId, long idParentWorkItem, ESubProcessType subProcessType, bool bTran, Hashtable htProperties, CEntity appEntity, XmlNode xmlEntities, EChannel channel)
        {
            // null means beginTransaction was never reached, so neither commit nor rollback may
            // run. false means a transaction was already open, and its owner must commit it.
            bool? wasTransactionCreated = null;
            CProcess process = null;
            try
            {
                // The cache is registered before tracing and loading, so every step below,
                // including the "SII" check inside beginTransaction, works on the same operation
                // cache.
                initCache();
                Tracer.Begin("Create Process Instance");
                // preOperationLoad and postOperationSave have empty bodies. The calls only mark
                // the load and save points of the sequence.
                preOperationLoad();

                if (bTran)
                {
                    wasTransactionCreated = beginTransaction();

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Begin transaction");
                }

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Get Process Definition");
                // Get the process definition according with the WorkflowClassId
                CProcessDefinition procDef = CProcessDefinitionManager.getProcessDefinition(credential, iProcDefClassId);

                // createProcess raises the pre- and post-creation events and records the new case
                // id under "CCID" in the operation cache. Guid.Empty means the case belongs to no
                // plan.
                process = createProcess(procDef, priority, severity, iParentProcessId, null, iParentTaskId, idParentWorkItem,
                                                subProcessType, credential, htProperties, appEntity, xmlEntities, Guid.Empty);

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Create Process: " + process.Id);

                //20150603 To save the Master Token Id when the case is created by the Operation Executor
                if (CSOALogger.getSOALogger().TesterFlag == 1)
                    CCacheManager.GlobalCache.Add("TST", process.Id.ToString(), process.Id.ToString());

                // Opens an extended-log span. The success path closes it with the case id; the
                // catch block closes it with the case id, or with 0 when no process exists yet.
                ExtendedLog.Start("createProcessInstance processId=\"" + process.Id + "\"");

                // Validate to support scopes
                if (process.ProcessDefinition.SupportsScopes)
                {
                    // Runs only for definitions that support scopes, and together with commitData
                    // below it brackets the move to the initial task.
                    process.caseScope.checkPoint();

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Set case scope checkPoint");
                }

                // Move and process to set the activity phases
                if (process != null)
                {
                    // The channel picks the initial task. The overload at 359 passes SOA (whose query
                    // reads the cached start timer) when a "STARTTIMER" entry is cached, and WebSite otherwise.
                    process.goToTask(0, process.ProcessDefinition.getInitialTaskId(channel), 0, 0, false, false);
                }

                if (process.ProcessDefinition.SupportsScopes)
                {
                    process.caseScope.commitData();

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit data");
                }

                // postOperationSave has an empty body; the call only marks the save point, and the
                // real saving happens in the commit that follows.
                postOperationSave();

                if (bTran)
                {
                    // With bCommitScope true, the case scope is saved, and so is the scope of
                    // every ancestor case when a parent exists. The database itself is committed
                    // only if this call opened the transaction.
                    if (wasTransactionCreated != null)
                        commitTransaction(wasTransactionCreated.Value, process, true);

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit transaction");
                }
                else
                {
                    // Without a transaction only the scopes are saved here. No database commit
                    // happens, no cached follow-up work is drained and no asynchronous execution
                    // is started; the caller's later commit handles those.
                    commitScope(process, true);

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit scope");
                }

                ExtendedLog.End("createProcessInstance", process.Id);

                // Define the case number for the diagnostic report
                if (DiagnosticEvent.Current != null)
                    DiagnosticEvent.Current.Define("CaseNumber", process.RadicationNumber);

                return process;
            }
            catch (Exception ex)
            {
                // On failure the extended-log span is closed, a transaction is rolled back only if
                // this call opened it, and the error is rethrown as a WorkflowException that names
                // the process, or "(unknown)" when creation failed before a process existed.
                int caseId = 0;
                if (process != null)
                    caseId = process.Id;
                ExtendedLog.End("createProcessInstance", caseId);

                // Records whether FlagSOA was 1 before rollBackTransaction runs its cleanup and
                // flushes the cache, and sets it back to 1 afterwards. The flag is only ever
                // restored here, never cleared.
                bool flag = false;
                #region 20141204 Block Mantainer
                if (CSOALogger.getSOALogger().FlagSOA == 1)
                {
                    flag = true;
                }
                #endregion
                if (bTran)
                {
                    if (wasTransactionCreated != null)
                        rollBackTransaction(wasTransactionCreated.Value);
                }
                #region 20141204 Block Mantainer
                if (flag == true)
                {
                    CSOALogger.getSOALogger().FlagSOA = 1;
                }
                #endregion
                if (Tracer.IsLevelEnabled(TraceLevel.Error))
                    Tracer.TraceError(ex.Message);

                string procName = "(unknown)";
                if (process != null)
                    procName = process.ProcessVO.WorkflowClass.DisplayName;

                // CaseNumberTooLongException passes through with its own type, so callers can
                // catch it. Every other exception is wrapped, and the original stays available as
                // the inner exception.
                if (ex is CaseNumberTooLongException)
                    throw;
                else
                    throw new WorkflowException(BaseApplicationException.ENumberError.UnknownError, ex.Message, ex, procName);
            }
            finally
            {
                // Runs on both paths and removes the assignation entry and the operation cache
                // whether creation succeeded or not.
                destroyCache();

                Tracer.End();
            }
        }

        public CProcess CreatePlanInstance(CCredential credential, Guid idPlan, EPriority priority, ESeverity severity, int iParentProcessId, int iParentTaskId, Guid parentWorkItem, ESubProcessType subProcessType, bool bTran, Hashtable htProperties, CEntity appEntity, XmlNode xmlEntities, EChannel channel, int idParentWorkFlow)
        {
            // Same frame as case creation, but the definition is built from the plan. The case
            // then receives one token per start activity instead of a single initial task.
            bool? wasTransactionCreated = null;
            CProcess process = null;
            try
            {
                initCache();
                Tracer.Begin("Create Plan Instance");
                preOperationLoad();

                if (bTran)
                {
                    wasTransactionCreated = beginTransaction();

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Begin transaction");
                }

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Get Plan Definition");
                // Get the plan definition
                CProcessDefinition procDef = CProcessDefinitionManager.GetPlanDefinition(idPlan, idParentWorkFlow);
                // The parent workflow id doubles as the parent process id, the parent work item id
                // is 0, and idPlan ties the new case to its plan.
                process = createProcess(procDef, priority, severity, idParentWorkFlow, null, iParentTaskId, 0, subProcessType, credential,
                    htProperties, appEntity, xmlEntities,  idPlan);

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Create Plan: " + process.Id);

                //20150603 To save the Master Token Id when the case is created by the Operation Executor
                if (CSOALogger.getSOALogger().TesterFlag == 1)
                    CCacheManager.GlobalCache.Add("TST", process.Id.ToString(), process.Id.ToString());

                ExtendedLog.Start("createProcessInstance processId=\"" + process.Id + "\"");

                if (process != null)
                {

                    // Registers the creating user on the plan case before any activity token is
                    // placed.
                    var uDA = new CProcessManagerDA();
                    uDA.addProcessUser(process.Id, credential.UserId);

                    // Places one token per start activity from GetActivitiesPlan, that is,
                    // activities with no incoming transition, or every plan activity when the plan
                    // has no transitions. Each call passes the parent task id, the plan id and the
                    // caller's parentWorkItem.
                    foreach (var activity in GetActivitiesPlan(idPlan))
                    {
                        process.GoToFirstActivity(Guid.Empty, activity, 0, 0, false, false, iParentTaskId, idPlan, parentWorkItem);
                    }
                }

                // No case-scope checkPoint and commitData pair runs around plan activity
                // placement, unlike ordinary case creation.
                postOperationSave();

                if (bTran)
                {
                    if (wasTransactionCreated != null)
                        commitTransaction(wasTransactionCreated.Value, process, true);

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit transaction");
                }
                else
                {
                    commitScope(process, true);

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit scope");
                }

                ExtendedLog.End("createProcessInstance", process.Id);

                return process;
            }
            catch (Exception ex)
            {
                int caseId = 0;
                if (process != null)
                    caseId = process.Id;

                ExtendedLog.End("createProcessInstance", caseId);

                bool flag = false;
                #region 20141204 Block Mantainer
                if (CSOALogger.getSOALogger().FlagSOA == 1)
                {
                    flag = true;
                }
                #endregion
                if (bTran)
                {
                    if (wasTransactionCreated != null)
                        rollBackTransaction(wasTransactionCreated.Value);
                }
                #region 20141204 Block Mantainer
                if (flag == true)
                {
                    CSOALogger.getSOALogger().FlagSOA = 1;
                }
                #endregion
                if (Tracer.IsLevelEnabled(TraceLevel.Error))
                    Tracer.TraceError(ex.Message);

                // Same error handling as case creation, except that every exception is wrapped; no
                // exception type passes through unchanged.
                throw new WorkflowException(BaseApplicationException.ENumberError.UnknownError, ex.Message, ex, process != null ? process.ProcessVO.WorkflowClass.DisplayName : "(unknown)");
            }
            finally
            {
                destroyCache();

                Tracer.End();
            }
        }

        public CProcess CreateAdhocProcessInstance(CCredential credential, Guid idAdhocProcess, EPriority priority, ESeverity severity, int iParentProcessId, int iParentTaskId, ESubProcessType subProcessType, bool bTran, Hashtable htProperties, CEntity appEntity, XmlNode xmlEntities, EChannel channel)
        {
            bool? wasTransactionCreated = null;
            CProcess process = null;
            try
            {
                initCache();
                Tracer.Begin("Create Adhoc Process Instance");
                preOperationLoad();

                if (bTran)
                {
                    wasTransactionCreated = beginTransaction();

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Begin transaction");
                }

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Get Adhoc Process Definition");
                // Get the adhoc process definition
                CProcessDefinition procDef = CProcessDefinitionManager.GetAdhocProcessDefinition(idAdhocProcess);
                // Guid.Empty is passed as the plan id and the adhoc process id follows it, with 0
                // as the parent work item.
                process = createProcess(procDef, priority, severity, iParentProcessId, null, iParentTaskId, 0, subProcessType, credential,
                    htProperties, appEntity, xmlEntities, Guid.Empty, idAdhocProcess);

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Create Adhoc Process: " + process.Id);

                //20150603 To save the Master Token Id when the case is created by the Operation Executor
                if (CSOALogger.getSOALogger().TesterFlag == 1)
                    CCacheManager.GlobalCache.Add("TST", process.Id.ToString(), process.Id.ToString());

                ExtendedLog.Start("createProcessInstance processId=\"" + process.Id + "\"");

                // Looks for the start-message task of the adhoc design among tasks that are not
                // deleted. Find returns the first match in the order the service lists the tasks.
                var adhocTask = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService>.Service
                           .GetTasksByProcess(idAdhocProcess)
                           .ToList().Find(obj => obj.TaskType == AdhocTaskType.StartMessage && obj.Deleted == false);

                // Without a start message the case cannot begin. The exception reaches the catch
                // block, which rolls back and wraps it in a WorkflowException.
                if (adhocTask == null)
                    throw new CustomMessageException("The process design has errors. Check your diagram or contact your adminsitrator.");

                // Move and process to set the adhoc task phases
                process.GoToFirstAdhocTask(adhocTask);

                postOperationSave();

                if (bTran)
                {
                    // bTran true means beginTransaction already ran at the top of the try block,
                    // so wasTransactionCreated is set by the time this line is reached.
                    commitTransaction(wasTransactionCreated.Value, process, true);

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit transaction");
                }
                else
                {
                    commitScope(process, true);

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit scope");
                }

                ExtendedLog.End("createProcessInstance", process.Id);

                return process;
            }
            catch (Exception ex)
            {
                int caseId = 0;
                if (process != null)
                    caseId = process.Id;

                ExtendedLog.End("createProcessInstance", caseId);

                bool flag = false;
                #region 20141204 Block Mantainer
                if (CSOALogger.getSOALogger().FlagSOA == 1)
                {
                    flag = true;
                }
                #endregion
                if (bTran)
                {
                    if (wasTransactionCreated != null)
                        rollBackTransaction(wasTransactionCreated.Value);
                }
                #region 20141204 Block Mantainer
                if (flag == true)
                {
                    CSOALogger.getSOALogger().FlagSOA = 1;
                }
                #endregion
                if (Tracer.IsLevelEnabled(TraceLevel.Error))
                    Tracer.TraceError(ex.Message);

                throw new WorkflowException(BaseApplicationException.ENumberError.UnknownError, ex.Message, ex, process != null ? process.ProcessVO.WorkflowClass.DisplayName : "(unknown)");
            }
            finally
            {
                destroyCache();

                Tracer.End();
            }
        }

        /// <summary>
        /// Adds one more work item to an existing plan case for a newly added activity. It runs
        /// inside its own cache and transaction frame and always commits with scope saving.
        /// </summary>
        public CProcess CreateAdditionalWorkitemForPlan(CCredential credential, int idCase, Guid newActivity)
        {
            bool? wasTransactionCreated = null;
            try
            {
                initCache();
                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                // Loads the case through the plan-aware loader instead of getProcessInstance.
                var process = CProcessManager.GetCasePlanInstance(credential, idCase, true);

                // Move and process to set the activity phases
                var activity = CWorkItemManager.GetActivityLikeCtask(newActivity, 0);

                // Creates the work item for the new activity with the current time as its date,
                // then enters it at once, passing its own id as the last argument.
                CWorkItem workItem = process.createWorkItem(activity, DateTime.Now, 0, null, 0);
                workItem.processEnter(false, 0, 0, workItem.Id);

                // Records the case id under "CCID" before commit, as the creation and execution
                // paths do.
                CCacheManager.OperationCache.Add("CCID", "0", process.Id);

                commitTransaction(wasTransactionCreated.Value, process, true);

                return process;
            }
            catch (Exception)
            {
                // Rolls back only a transaction this call opened, then rethrows the original
                // exception without wrapping it.
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }
                
        public CProcess createProcessInstance(CCredential credential, int iProcDefClassId, EPriority priority, ESeverity severity, int iParentProcessId, int iParentTaskId, long idParentWorkItem, ESubProcessType subProcessType, bool bTran, Hashtable htProperties, CEntity appEntity, XmlNode xmlEntities, EChannel channel, int idWorkflow, bool isOffline = false)
        {
            // Same steps as the channel overload, except that the definition comes from
            // getExactProcessDefinition for idWorkflow, and goToTask receives true as its sixth
            // argument plus isOffline.
            bool? wasTransactionCreated = null;
            CProcess process = null;
            try
            {
                initCache();
                Tracer.Begin("Create Process Instance");
                preOperationLoad();

                if (bTran)
                {
                    wasTransactionCreated = beginTransaction();

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Begin transaction");
                }

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Get Process Definition");
                // Get the process definition according with the WorkflowClassId
                CProcessDefinition procDef = CProcessDefinitionManager.getExactProcessDefinition(credential, idWorkflow, iProcDefClassId);

                // Creates the case through createProcess with Guid.Empty as plan id, so the pre-
                // and post-creation events fire and "CCID" is recorded.
                process = createProcess(procDef, priority, severity, iParentProcessId, null, iParentTaskId, idParentWorkItem,
                                                subProcessType, credential, htProperties, appEntity, xmlEntities, Guid.Empty);
                
                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Create Process: " + process.Id);

                //20150603 To save the Master Token Id when the case is created  by the Operation Executor
                if (CSOALogger.getSOALogger().TesterFlag == 1)
                    CCacheManager.GlobalCache.Add("TST", process.Id.ToString(), process.Id.ToString());

                if (process != null)
                {
                    ExtendedLog.Start("createProcessInstance processId=\"" + process.Id + "\"");
                }

                // Validate to support scopes
                if (process.ProcessDefinition.SupportsScopes)
                {
                    process.caseScope.checkPoint();

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Set case scope checkPoint");
                }

                // Move and process to set the activity phases
                if (process != null)
                {
                    // Besides the channel's initial task, this call passes true as its sixth
                    // argument and isOffline, where the overload without idWorkflow passes false
                    // and no offline flag.
                    process.goToTask(0, process.ProcessDefinition.getInitialTaskId(channel), 0, 0, false, true, isOffline);
                }

                if (process.ProcessDefinition.SupportsScopes)
                {
                    process.caseScope.commitData();

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit data");
                }

                postOperationSave();

                if (bTran)
                {
                    if (wasTransactionCreated != null)
                        commitTransaction(wasTransactionCreated.Value, process, true);

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit transaction");
                }
                else
                {
                    commitScope(process, true);

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit scope");
                }

                if (process != null)
                {
                    ExtendedLog.End("createProcessInstance", process.Id);
                }

                return process;
            }
            catch (Exception ex)
            {
                int caseId = 0;
                if (process != null)
                    caseId = process.Id;
                ExtendedLog.End("createProcessInstance", caseId);

                bool flag = false;
                #region 20141204 Block Mantainer
                if (CSOALogger.getSOALogger().FlagSOA == 1)
                {
                    flag = true;
                }
                #endregion
                if (bTran)
                {
                    if (wasTransactionCreated != null)
                        rollBackTransaction(wasTransactionCreated.Value);
                }
                #region 20141204 Block Mantainer
                if (flag == true)
                {
                    CSOALogger.getSOALogger().FlagSOA = 1;
                }
                #endregion
                if (Tracer.IsLevelEnabled(TraceLevel.Error))
                    Tracer.TraceError(ex.Message);

                throw new WorkflowException(BaseApplicationException.ENumberError.UnknownError, ex.Message, ex, process != null ? process.ProcessVO.WorkflowClass.DisplayName : "(unknown)");
            }
            finally
            {
                destroyCache();

                Tracer.End();
            }
        }

        public CProcess createProcessInstance(CCredential credential, EPriority priority, ESeverity severity, int iParentProcessId, int iParentTaskId, long idParentWorkItem, ESubProcessType subProcessType, EChannel channel, IScopeable startScope, CProcessDefinition procDef)
        {
            // Takes an already loaded definition and a start scope. It always opens or joins a
            // transaction, and neither registers nor destroys an operation cache, so it works with
            // whatever cache is registered when it is called.
            bool? wasTransactionCreated = null;
            CProcess process = null;
            try
            {
                Tracer.Begin("Create Process Instance");

				wasTransactionCreated = beginTransaction();

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Begin transaction");

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Get Process Definition");

                // Goes through the public CreateProcess, which hands startScope to
                // CProcessManager.CreateProcess and takes no plan or adhoc id.
                process = CreateProcess(procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem,
					subProcessType, credential, null, null, null, startScope);

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Create Process: " + process.Id);

                //20150603 To save the Master Token Id when the case is created by the Operation Executor
                if (CSOALogger.getSOALogger().TesterFlag == 1)
                    CCacheManager.GlobalCache.Add("TST", process.Id.ToString(), process.Id.ToString());

                ExtendedLog.Start("createProcessInstance processId=\"" + process.Id + "\"");

                // Validate to support scopes
                if (process.ProcessDefinition.SupportsScopes)
                {
                    process.caseScope.checkPoint();

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Set case scope checkPoint");
                }

                // Move and process to set the activity phases
                if (process != null)
                {
                    process.goToTask(0, process.ProcessDefinition.getInitialTaskId(channel), 0, 0, false, false);
                }

                if (process.ProcessDefinition.SupportsScopes)
                {
                    process.caseScope.commitData();

                    if (Tracer.IsLevelEnabled(TraceLevel.Info))
                        Tracer.TraceInformation("Commit data");
                }

                // The transaction is committed with scope saving, so the case scope and any
                // ancestor scopes are saved before the database commit.
                if (wasTransactionCreated != null)
                    commitTransaction(wasTransactionCreated.Value, process, true);

                if (Tracer.IsLevelEnabled(TraceLevel.Info))
                    Tracer.TraceInformation("Commit transaction");

                ExtendedLog.End("createProcessInstance", process.Id);

                return process;
            }
            catch (Exception ex)
            {
                int caseId = 0;
                if (process != null)
                    caseId = process.Id;
                ExtendedLog.End("createProcessInstance", caseId);

                bool flag = false;
                #region 20141204 Block Mantainer
                if (CSOALogger.getSOALogger().FlagSOA == 1)
                {
                    flag = true;
                }
                #endregion
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                #region 20141204 Block Mantainer
                if (flag == true)
                {
                    CSOALogger.getSOALogger().FlagSOA = 1;
                }
                #endregion
                if (Tracer.IsLevelEnabled(TraceLevel.Error))
                    Tracer.TraceError(ex.Message);

                throw new WorkflowException(BaseApplicationException.ENumberError.UnknownError, ex.Message, ex, process != null ? process.ProcessVO.WorkflowClass.DisplayName : "(unknown)");
            }
            finally
            {
                Tracer.End();
            }
        }

        public int getProcessId(CCredential credential, string sRadNumber)
        {
            return CProcessManager.getProcessId(credential, sRadNumber);
        }
        #region getProcesses

        public ArrayList getProcesses(CCredential credential, string sRadNumber)
        {
            return CProcessManager.getProcesses(credential, sRadNumber);

        }

        /// <summary>
        /// Two lookups: the radication number is turned into a case id, and the case is then loaded
        /// with the caller's credential.
        /// </summary>
        public CProcess getProcessInstance(CCredential credential, string sRadNumber)
        {
            int processId = CProcessManager.getProcessId(credential, sRadNumber);
            return CProcessManager.getProcessInstance(credential, processId);
        }
        public CProcess getProcessInstance(CCredential credential, int iProcId)
        {
            return CProcessManager.getProcessInstance(credential, iProcId);
        }

        public CProcess getProcessInstanceFromGuid(CCredential credential, Guid guid)
        {
            return CProcessManager.getProcessInstance(credential, guid);
        }
        /// <summary>
        /// Get process instance without authorization
        /// </summary>
        /// <param name="iProcId">Process id</param>
        /// <returns>CProcess object</returns>
        public CProcess getProcessInstanceWithoutAuthorization(int iProcId)
        {
            return CProcessManager.getProcessInstanceWithoutAutorization(iProcId,true);
        }

        public void ClosePlanCase(CCredential credential, int idCase)
        {
                // Closes the case without a cache or transaction of its own. evalPlanStatus calls
                // it during a work item operation, before that operation opens its transaction.
                CProcess process = CProcessManager.getProcessInstance(credential, idCase);
                process.closeProcess(false, string.Empty);
        }

        #endregion
        #region "Suspend Process"

        public CProcessCollection suspendProcesses(CCredential credential, XmlNodeList caseList)
        {
            // The inner XML of each element must be the numeric case id. A non-numeric value makes
            // Convert.ToInt32 throw outside the per-case try block, so the batch stops and no
            // collection is returned.
            CProcessCollection processCollection = new CProcessCollection();
            foreach (XmlNode caseNode in caseList)
            {
                if (caseNode.NodeType == XmlNodeType.Element)
                {
                    int iProcId = Convert.ToInt32(caseNode.InnerXml);

                    CProcessVO process = null;
                    try
                    {
                        // Each case is suspended in its own transaction. A failure adds a
                        // CProcessVO with error "1" and the exception message, so there is still
                        // one entry per element.
                        process = suspendProcessInstance(credential, iProcId, EProcessSuspendResumeOptions.OnlyProcess);
                    }
                    catch (Exception ex)
                    {
                        process = new CProcessVO();
                        process.Error = new CErrorVO("1", ex.Message);
                    }

                    finally
                    {
                        processCollection.add(process);
                    }
                }
            }
            return (processCollection);
        }

        public CProcessVO suspendProcessInstance(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions)
        {
            return suspendProcessInstance(credential, iProcId, eSuspendResumeOptions, 0, null, null);
        }
        public CProcessVO suspendProcessInstance(CCredential credential, string sRadNumber, EProcessSuspendResumeOptions eSuspendResumeOptions)
        {
            int iProcId = getProcessId(credential, sRadNumber);
            return suspendProcessInstance(credential, iProcId, eSuspendResumeOptions);
        }
        public CProcessVO suspendProcessInstance(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId)
        {
            return suspendProcessInstance(credential, iProcId, eSuspendResumeOptions, iTemplateId, null, null);
        }
        public CProcessVO suspendProcessInstance(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId, string sRootEntityName, object oSurrogateKey)
        {
            // Standard frame: operation cache, transaction, load, suspend, commit with scope
            // saving, and on error a rollback and an unwrapped rethrow. sRootEntityName and
            // oSurrogateKey are passed straight to CProcess.suspendProcess.
            bool? wasTransactionCreated = null;
            try
            {
                initCache();
                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
                process.suspendProcess(eSuspendResumeOptions, iTemplateId, sRootEntityName, oSurrogateKey);

                postOperationSave();
                if (wasTransactionCreated != null)
                    commitTransaction(wasTransactionCreated.Value, process, true);

                return process.ProcessVO;
            }

            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }

        public void suspendProcessInstanceFromRule(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions)
        {
            // The FromRule variants register no cache, open no transaction and do not commit. They
            // act on the case inside whatever operation is running the rule and leave the saving
            // to that operation.
            suspendProcessInstanceFromRule(credential, iProcId, eSuspendResumeOptions, 0, null, null);
        }
        public void suspendProcessInstanceFromRule(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId)
        {
            suspendProcessInstanceFromRule(credential, iProcId, eSuspendResumeOptions, iTemplateId, null, null);
        }
        public void suspendProcessInstanceFromRule(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId, string sRootEntityName, object oSurrogateKey)
        {
            CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
            process.suspendProcess(eSuspendResumeOptions, iTemplateId, sRootEntityName, oSurrogateKey);
        }

        public CProcessCollection resumeProcesses(CCredential credential, XmlNodeList caseList)
        {
            // Same per-element batching as suspendProcesses: a numeric case id in each element,
            // one result per element, and errors turned into a CProcessVO with error "1".
            CProcessCollection processCollection = new CProcessCollection();
            foreach (XmlNode caseNode in caseList)
            {
                if (caseNode.NodeType == XmlNodeType.Element)
                {
                    int iProcId = Convert.ToInt32(caseNode.InnerXml);

                    CProcessVO process = null;
                    try
                    {
                        process = resumeProcessInstance(credential, iProcId, EProcessSuspendResumeOptions.OnlyProcess);
                    }
                    catch (Exception ex)
                    {
                        process = new CProcessVO();
                        process.Error = new CErrorVO("1", ex.Message);
                    }

                    finally
                    {
                        processCollection.add(process);
                    }
                }
            }
            return (processCollection);
        }
        public CProcessVO resumeProcessInstance(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions)
        {
            return resumeProcessInstance(credential, iProcId, eSuspendResumeOptions, 0, null, null);
        }
        public CProcessVO resumeProcessInstance(CCredential credential, string sRadNumber, EProcessSuspendResumeOptions eSuspendResumeOptions)
        {
            int iProcId = getProcessId(credential, sRadNumber);
            return resumeProcessInstance(credential, iProcId, eSuspendResumeOptions);
        }
        public CProcessVO resumeProcessInstance(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId)
        {
            return resumeProcessInstance(credential, iProcId, eSuspendResumeOptions, iTemplateId, null, null);
        }
        public CProcessVO resumeProcessInstance(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId, string sRootEntityName, object oSurrogateKey)
        {
            bool? wasTransactionCreated = null;
            try
            {
                initCache();
                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
                process.resumeProcess(eSuspendResumeOptions, iTemplateId, sRootEntityName, oSurrogateKey);

                postOperationSave();
                // Committed with bCommitScope false, so unlike suspend no scope is saved and no
                // parent chain is walked. The database is still committed if this call opened the
                // transaction.
                if (wasTransactionCreated != null)
                    commitTransaction(wasTransactionCreated.Value, process, false);

                return process.ProcessVO;
            }

            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }
        public void resumeProcessInstanceFromRule(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions)
        {
            resumeProcessInstanceFromRule(credential, iProcId, eSuspendResumeOptions, 0, null, null);
        }
        public void resumeProcessInstanceFromRule(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId)
        {
            resumeProcessInstanceFromRule(credential, iProcId, eSuspendResumeOptions, iTemplateId, null, null);
        }
        public void resumeProcessInstanceFromRule(CCredential credential, int iProcId, EProcessSuspendResumeOptions eSuspendResumeOptions, int iTemplateId, string sRootEntityName, object oSurrogateKey)
        {
            CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
            process.resumeProcess(eSuspendResumeOptions, iTemplateId, sRootEntityName, oSurrogateKey);
        }

        #endregion
        #region "Abort Process"
        public CProcessCollection abortProcesses(CCredential credential, XmlNodeList caseList)
        {
            CProcessCollection processCollection = new CProcessCollection();
            foreach (XmlNode caseNode in caseList)
            {
                if (caseNode.NodeType == XmlNodeType.Element)
                {
                    // The radication number
                    string sRadNumber = UtilCommons.GetParamFromXml(caseNode, "radNumber", false, String.Empty);
                    // Reads the radication number and the abort reason from each element; both
                    // default to an empty string when the element lacks them.
                    string sDebugText = UtilCommons.GetParamFromXml(caseNode, "abortReason", false, String.Empty);
                    CProcessVO process = null;
                    try
                    {
                        // Aborts by radication number, which first climbs to the topmost ancestor
                        // that shares the same number.
                        process = abortProcessInstance(credential, sRadNumber, EProcessAbortOptions.OnlyProcess, sDebugText);
                    }
                    catch (Exception ex)
                    {
                        process = new CProcessVO();
                        process.Error = new CErrorVO("1", ex.Message);
                    }

                    finally
                    {
                        processCollection.add(process);
                    }
                }
            }
            return (processCollection);
        }
        public CProcessVO abortProcessInstance(CCredential credential, int iProcId)
        {
            return abortProcessInstance(credential, iProcId, EProcessAbortOptions.OnlyProcess);
        }
        public CProcessVO abortProcessInstance(CCredential credential, int iProcId, String sReasonText)
        {
            return abortProcessInstance(credential, iProcId, EProcessAbortOptions.OnlyProcess, sReasonText);
        }
        public CProcessVO abortProcessInstance(CCredential credential, int iProcId, EProcessAbortOptions eAbortOptions)
        {
            return abortProcessInstance(credential, iProcId, eAbortOptions, null);
        }
        /// <summary>
        /// Gets the process and aborts it, checks wheter it is a parent or child process
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="sRadNumber"></param>
        /// <param name="eAbortOptions"></param>
        /// <param name="sReasonText"></param>
        /// <returns></returns>
        public CProcessVO abortProcessInstance(CCredential credential, string sRadNumber, EProcessAbortOptions eAbortOptions, string sReasonText)
        {
            int idCase = CProcessManager.getProcessId(credential, sRadNumber);
            // Replaces the case found for the number with its topmost ancestor that has the same
            // radication number, so aborting a subprocess number aborts the whole chain from that
            // ancestor.
            int idCaseToAbort = GetParentParentCase(credential, idCase, sRadNumber);
            return abortProcessInstance(credential, idCaseToAbort, eAbortOptions, sReasonText);
        }

        /// <summary>
        /// This method will iterate upwards in the parent process chain until it gets the top parent process of the given <paramref name="idCase"/>
        /// </summary>
        /// <param name="credential"> user credential </param>
        /// <param name="idCase"> process identifier </param>
        /// <returns> The parent process of the case given </returns>
        internal int GetParentParentCase(CCredential credential, int idCase, string radNumber)
        {
            // Walks up the parent chain while each parent has the given radication number.
            // Example: case 30 whose parent 20 shares the number and whose grandparent 10 does not
            // returns 20; if 10 also shared it, 10 would be returned, since its parent id is 0. A
            // case with no parent, or whose parent has a different number, returns idCase itself.
            int idParentCase = CProcessManager.FindIdParentCase(idCase);
            CProcess parentProcess = null;
            if (idParentCase != 0)
            {
                parentProcess = CProcessManager.getProcessInstance(credential, idParentCase);
            }
            int idCaseToGo = idCase;
            //check if there is a parentCase
            while (idParentCase != 0 && parentProcess.RadicationNumber == radNumber)
            {
                idCaseToGo = idParentCase;
                //if there is a parentCase then get the idCase of the parent
                idParentCase = CProcessManager.FindIdParentCase(idParentCase);
                if (idParentCase != 0)
                {
                    parentProcess = CProcessManager.getProcessInstance(credential, idParentCase);
                }
            }
            return idCaseToGo;
        }

        public CProcessVO abortProcessInstance(CCredential credential, int iProcId, EProcessAbortOptions eAbortOptions, String sReasonText)
        {

            bool? wasTransactionCreated = null;
            try
            {
                initCache();
                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
                // Plan cases, marked by a non-empty IdPlan, abort through
                // abortProcessToEspecificPlan and also set the plan record to Aborted. All other
                // cases use abortProcess.
                if (process.IdPlan != Guid.Empty)
                {
                    process.abortProcessToEspecificPlan(eAbortOptions, sReasonText);

                    var planManager = new PlanManagerDA();
                    var plan = planManager.GetPlan(process.IdPlan);
                    if (plan != null)
                    {
                        plan.CurrentState = PrireNor.Web.Interfaces.Plans.Model.PlanState.Aborted;
                        planManager.UpdatePlan(plan);
                    }
                }
                else
                {
                    process.abortProcess(eAbortOptions, sReasonText);
                }

                // Disables every trigger registration recorded for iProcId, for plan and non-plan
                // cases alike, before the commit.
                Prirenor.DataServices.DataContext.ProcessTriggerDataFacade.DisableAllRegistersByCase(iProcId);

                postOperationSave();
                // Committed with bCommitScope false, as resume is.
                if (wasTransactionCreated != null)
                    commitTransaction(wasTransactionCreated.Value, process, false);

                return process.ProcessVO;
            }

            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }

        public void abortProcessInstanceFromRule(CCredential credential, int iProcId, EProcessAbortOptions eAbortOptions, string sReasonText)
        {
            // Unlike abortProcessInstance, the rule variant treats plan cases like any other case
            // and leaves trigger registrations as they are.
            CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
            process.abortProcess(eAbortOptions, sReasonText);
        }

		public bool rollbackProcess(CCredential credential, int iProcId)
		{
			bool? wasTransactonCreated = null;
			try
			{
				initCache();
				preOperationLoad();
				wasTransactonCreated = beginTransaction();

				CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
				// Returns what CProcess.rollbackProcess reports. The transaction is committed even
				// when that is false; only an exception leads to rollBackTransaction.
				bool isRolledBack = process.rollbackProcess();

				postOperationSave();
				if (wasTransactonCreated != null)
					commitTransaction(wasTransactonCreated.Value, process, false);

				return isRolledBack;
			}

			catch (Exception)
			{
				if (wasTransactonCreated != null)
					rollBackTransaction(wasTransactonCreated.Value);
				throw;
			}
			finally
			{
				destroyCache();
			}
		}

        #endregion

		#region Get ProcessInstance List (Filters)

        /// <summary>
        /// Gets the process instance list filtering by any attribute defined at filter
        /// </summary>
        /// <param name="credential">Credential of user</param>
        /// <param name="iAppId">Application Id</param>
        /// <param name="sFilters">filters to filters</param>
        /// <returns>ArrayList containing a list of processes</returns>
        public ArrayList getProcessInstanceList(CCredential credential, int iAppId, string sFilters)
        {            
            // Read-only pass-through to CProcessManager; no operation cache or transaction is
            // involved.
            return CProcessManager.getProcessInstanceList(credential, iAppId, sFilters);
        }

        /// <summary>
        /// Gets the process instance list filtering by any attribute defined at <paramref name="filters"/>
        /// </summary>
        /// <param name="credential">Credential of user</param>
        /// <param name="iAppId">Application Id</param>
        /// <param name="filters">Collection of attribute and values pairs to filter by</param>
        /// <returns>ArrayList containing a list of processes</returns>
        public ArrayList getProcessInstanceList(CCredential credential, int iAppId, object[,] filters)
        {
            return CProcessManager.getProcessInstanceList(credential, iAppId, filters);
        }

        /// <summary>
        /// Gets the process instance list filtering by any attribute defined at <paramref name="filters"/>
        /// </summary>
        /// <param name="credential">Credential of user</param>
        /// <param name="iAppId">Application Id</param>
        /// <param name="filters">Collection of attribute and values pairs to filter by</param>
        /// <returns>ArrayList containing a list of processes</returns>
        public ArrayList getProcessInstanceList(CCredential credential, int iAppId, System.Collections.Hashtable filters)
        {
            return CProcessManager.getProcessInstanceList(credential, iAppId, filters);
        }

		#endregion

        #region Process Definition

        /// <summary>
        /// Gets the reference process
        /// </summary>
        /// <param name="name">name of the process too find</param>
        /// <returns>Id of the process</returns>
        public int GetIdWFClassByName(string name)
        {
            // Resolves the workflow class id by name through a new CWorkflowManagerDA instance.
            CWorkflowManagerDA wfDA = new CWorkflowManagerDA();
        	
            return wfDA.GetIdWFClassByName(name);
        }

        public ArrayList getAllProcessDefinitionList(CCredential credential, EStatus status)
        {
            // Definition queries are passed straight to CProcessDefinitionManager without a cache
            // or transaction of their own.
            return CProcessDefinitionManager.getAllProcessDefinitionList(credential, status);
        }

        public ArrayList getAppProcessDefinitionList(CCredential credential, int iAppId, EStatus status)
        {
            return CProcessDefinitionManager.getAppProcessDefinitionList(credential, iAppId, status);
        }

        public ArrayList getProcessDefinitionList(CCredential credential, int iProcDefClassId, EStatus status)
        {
            return CProcessDefinitionManager.getProcessDefinitionList(credential, iProcDefClassId, status);
        }

        public CProcessDefinition getProcessDefinition(CCredential credential, int iProcDefClassId)
        {
            return CProcessDefinitionManager.getProcessDefinition(credential, iProcDefClassId);
        }

        public CProcessDefinition getProcessDefinition(int iProcDefClassId)
        {
            return CProcessDefinitionManager.getProcessDefinition(iProcDefClassId);
        }

        public CProcessDefinition getProcessDefinition(CCredential credential, int iProcDefClassId, EStatus status)
        {
            return CProcessDefinitionManager.getProcessDefinition(credential, iProcDefClassId, status);
        }
        public CProcessDefinition getExactProcessDefinition(CCredential credential, int iProcDefId)
        {
            return CProcessDefinitionManager.GetExactProcessDefinition(credential, iProcDefId);
        }
        #endregion

        #region WorkItem

        public void activateWorkItem(CCredential credential, int iProcId, int iTaskId)
        {
            // No operation cache is registered for activation; the finally block removes only the
            // assignation entry. checkForProcessActivation moves an Initiated case to Running
            // before the work item is activated.
            bool? wasTransactionCreated = null;
            CWorkItem workItem = null;
            try
            {
                CProcess process = null;

                preOperationLoad();
                wasTransactionCreated = beginTransaction();
                process = CProcessManager.getProcessInstance(credential, iProcId);
                checkForProcessActivation(process);
                workItem = process.activateWorkItem(iTaskId);
                // Persists the process after activation. The commit that follows does not save
                // scopes.
                process.persistProcess();

                postOperationSave();
                commitTransaction(wasTransactionCreated.Value, process, false);
                return;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyAssignationCache();
            }
        }

        public void activateWorkItemById(CCredential credential, int iProcId, long idWorkitem)
        {
            bool? wasTransactionCreated = null;
            CWorkItem workItem = null;
            try
            {
                CProcess process = null;

                preOperationLoad();
                wasTransactionCreated = beginTransaction();
                process = CProcessManager.getProcessInstance(credential, iProcId);
                checkForProcessActivation(process);
                // Same steps as activateWorkItem, but the work item is addressed by id instead of
                // by task.
                workItem = process.activateWorkItemById(idWorkitem);
                process.persistProcess();

                postOperationSave();
                commitTransaction(wasTransactionCreated.Value, process, false);
                return;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyAssignationCache();
            }
        }

        public CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId)
        {
            // The overloads fill the unused inputs with null. In the full overload, appEntity
            // takes precedence over xmlEntities and xmlEntities over htProperties, so only the
            // first non-null one reaches the process.
            return doWorkItem(credential, iProcId, iTaskId, null, null, null, null);
        }
        public CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId, Hashtable htProperties)
        {
            return doWorkItem(credential, iProcId, iTaskId, null, htProperties, null, null);
        }

        public CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId, Hashtable htProperties, List<int> alTransitionIds)
        {
            return doWorkItem(credential, iProcId, iTaskId, null, htProperties, null, alTransitionIds);
        }
        public CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId, List<int> alTransitionIds)
        {
            return doWorkItem(credential, iProcId, iTaskId, null, null, null, alTransitionIds);
        }
        public CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId, CEntity appEntity)
        {
            return doWorkItem(credential, iProcId, iTaskId, appEntity, null, null, null);
        }

        public CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId, CEntity appEntity, List<int> alTransitionIds)
        {
            return doWorkItem(credential, iProcId, iTaskId, appEntity, null, null, alTransitionIds);
        }

        public CProcessStateVO doWorkItem(CCredential credential, string sRadNumber, string sTaskName, XmlNode xmlEntities)
        {
            // Passes the task by name. The full overload turns it into a task id, including tasks
            // of embedded subprocesses.
            int iProcId = getProcessId(credential, sRadNumber);
            CProcess process = doWorkItem(credential, iProcId, 0, sTaskName, null, null, xmlEntities, null);
            return (process != null ? process.ProcessStateVO : null);
        }
        public CProcessStateVO doWorkItem(CCredential credential, string sRadNumber, int sTaskId, XmlNode xmlEntities)
        {
            int iProcId = getProcessId(credential, sRadNumber);
            CProcess process = doWorkItem(credential, iProcId, sTaskId, null, null, null, xmlEntities, null);
            return (process != null ? process.ProcessStateVO : null);
        }

        public CProcessStateVO doWorkItem(CCredential credential, int iProcId, int iTaskId, XmlNode xmlEntities, List<int> alTransitionIds)
        {
            CProcess process = doWorkItem(credential, iProcId, iTaskId, null, null, xmlEntities, alTransitionIds);
            return (process != null ? process.ProcessStateVO : null);
        }

        private CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId, CEntity appEntity, Hashtable htProperties, XmlNode xmlEntities, List<int> alTransitionIds)
        {
            return doWorkItem(credential, iProcId, iTaskId, null, appEntity, htProperties, xmlEntities, alTransitionIds);
        }

        public CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId, string sTaskName, CEntity appEntity, Hashtable htProperties, XmlNode xmlEntities, List<int> alTransitionIds)
        {
            // Every doWorkItem overload except the one that takes idWorkitem explicitly passes 0
            // here.
            return doWorkItem(credential, iProcId, iTaskId, sTaskName, appEntity, htProperties, xmlEntities, alTransitionIds, 0);
        }

		public CProcess doWorkItem(CCredential credential, int iProcId, int iTaskId, string sTaskName, CEntity appEntity, Hashtable htProperties, XmlNode xmlEntities, List<int> alTransitionIds, long idWorkitem)
        {

            // WFESTracer gathers step markers for this operation; the catch block appends the
            // exception type, message, stack trace and inner exception to it.
            WFESTracer.getCurrentTracer().Add("Begin:CWorkflowManager.doWorkItem");

            bool? wasTransactionCreated = null;
            CProcess process = null;
            try
            {
				// First step: Getting process instance
                Tracer.Begin(String.Format("CWorkflowManager.doWorkItem :: WorkItemId={0} - ProcId={1} - User={2}-{3}", idWorkitem, iProcId, credential.username, credential.UserId));

				initCache();

                // The case is loaded before the transaction opens, so the task name can be
                // resolved and the waiting work item checked first.
                process = CProcessManager.getProcessInstance(credential, iProcId);

				//Validate the task name, that can be an event name or an Action Tasl name
				if (sTaskName != null)
				{
					// The name is tried in turn against the definition's task ids, against the
					// current work items and through getTask. If all three give 0, a
					// WorkflowException for the missing task name is thrown. A name that matches a
					// current work item yields that work item's task id.
					Tracer.TraceInformation("CWorkflowManager.doWorkItem - taskName=" + sTaskName);

					//Get the TaskId by the Name
					iTaskId = process.ProcessDefinition.getTaskId(sTaskName);

					//The diagram cloud be from embead subprocesses
					if (iTaskId == 0)
					{
						Tracer.TraceInformation("CWorkflowManager.doWorkItem - Embedded Sub-Process");

						//From the current work items
						foreach (CWorkItem workitem in process.CurrentWorkItems)
						{
							// The first current work item with the same name wins; the comparison
							// is ordinal and case-sensitive.
							if (workitem.Task.Name == sTaskName)
							{
								iTaskId = workitem.Task.Id;
								break;
							}
						}

						//If it is not waiting for a workitem, get direct from the tasks
						if (iTaskId == 0)
						{
							CTask task = null;
							task = process.ProcessDefinition.getTask(sTaskName);
							iTaskId = task != null ? task.Id : 0;
						}

						Tracer.TraceInformation("CWorkflowManager.doWorkItem - Embedded Sub-Process TaskId=" + iTaskId.ToString());

						if (iTaskId == 0)
							throw new WorkflowException(BaseApplicationException.ENumberError.invalidParameter, String.Format(CResources.GetResourceString("CProcessDefinition_NotExistsName", "Task (name:{0}) does not exist"), sTaskName));
					}
				}

                //if the process is not in wait for workitem do nothing
                if (process.getWorkItem(iTaskId) != null)
				{
					// Everything from here runs only when the case is waiting on this task.
					// Otherwise no transaction is opened, nothing is written, and the loaded
					// process is returned; in SOA mode an error message is recorded on the logger.
					ExtendedLog.Start("doWorkItem processId=\"" + iProcId + "\"");

					WFESTracer.getCurrentTracer().Add("Begin:CWorkflowManager.preOperationLoad");
					Tracer.TraceInformation("CWorkflowManager.doWorkItem - preOperationLoad");
					preOperationLoad();

					WFESTracer.getCurrentTracer().Add("Begin:CWorkflowManager.beginTransaction");
					Tracer.TraceInformation("CWorkflowManager.doWorkItem - beginTransaction");
					// The transaction begins after the case was loaded and checked, so that load
					// happens outside it.
					wasTransactionCreated = beginTransaction();

					WFESTracer.getCurrentTracer().Add("Begin:CWorkflowManager.getProcessInstance");
					Tracer.TraceInformation("CWorkflowManager.doWorkItem - CProcessManager.getProcessInstance");

					// Second Step: Doing execution of work item.
					Tracer.TraceInformation("CWorkflowManager.doWorkItem - TaskId=" + iTaskId.ToString());

					WFESTracer.getCurrentTracer().Add("Begin:CWorkflowManager.checkForProcessActivation");
					Tracer.TraceInformation("CWorkflowManager.doWorkItem - checkForProcessActivation");
					checkForProcessActivation(process);

					WFESTracer.getCurrentTracer().Add("Begin:CWorkflowManager.persistProcess");
					Tracer.TraceInformation("CWorkflowManager.doWorkItem - process.persistProcess");
					// The process is persisted after checkForProcessActivation may have changed
					// its state, and before the work item runs.
					process.persistProcess();

					if (appEntity != null)
					{
						Tracer.TraceInformation("CWorkflowManager.doWorkItem -  process.doWorkItem(iTaskId, appEntity, alTransitionIds, idWorkItem)");
						// Entity data wins over XML and XML over the hashtable. The transition ids
						// and idWorkitem go to the process unchanged, and idWorkitem is 0 unless
						// the caller passed one.
						process.doWorkItem(iTaskId, appEntity, alTransitionIds, idWorkitem);
					}
					else if (xmlEntities != null)
					{
						WFESTracer.getCurrentTracer().Add("Begin:CWorkflowManager.xmlEntities");
						Tracer.TraceInformation("CWorkflowManager.doWorkItem - process.doWorkItem(iTaskId, xmlEntities, alTransitionIds, idWorkItem)");
						process.doWorkItem(iTaskId, xmlEntities, alTransitionIds, idWorkitem);
					}
					else
					{
						Tracer.TraceInformation("CWorkflowManager.doWorkItem - process.doWorkItem(iTaskId, htProperties, alTransitionIds, idWorkItem)");
						process.doWorkItem(iTaskId, htProperties, alTransitionIds, idWorkitem);
					}

					// Third Step: 
					WFESTracer.getCurrentTracer().Add("Begin:CWorkflowManager.postOperationSave");
					Tracer.TraceInformation("CWorkflowManager.doWorkItem - postOperationSave");
					postOperationSave();

					WFESTracer.getCurrentTracer().Add("Begin:CWorkflowManager.commitTransaction");
					Tracer.TraceInformation("CWorkflowManager.doWorkItem - commitTransaction");
					// Committed with scope saving, so cached follow-up work and asynchronous
					// executions are handled after the database commit.
					commitTransaction(wasTransactionCreated.Value, process, true);

					ExtendedLog.End("doWorkItem", process.Id);
				}
				else
				{
					#region 20141204 Block Mantainer
					// When FlagSOA is set, a task that is not waiting produces an error message on
					// the SOA logger instead of an exception; without the flag the call returns
					// silently.
					if (CSOALogger.getSOALogger().FlagSOA == 1)
					{
					    var mEx =  string.Format(CResources.GetResourceString("CProcess_TaskNotFound", "Task TaskID: {0} not available for process ID: {1}"), iTaskId, process.Id);

						CSOALogger.getSOALogger().ErrorMessage = mEx;
					}
					#endregion
				}
                return process;

            }
            catch (Exception ex)
            {
                WFESTracer.getCurrentTracer().Add("Error Exception Type:" + ex.GetType().FullName);
                WFESTracer.getCurrentTracer().Add("Error Message:" + ex.Message);
                WFESTracer.getCurrentTracer().Add("Error Stack Trace:" + ex.StackTrace);
                WFESTracer.getCurrentTracer().Add("Error Inner Exception:" + ex.InnerException);

                ExtendedLog.End("doWorkItem", iProcId);

                // A rollback runs only if beginTransaction was reached. Failures while loading the
                // case or resolving the task name happen before any transaction exists.
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);

                if (Tracer.IsLevelEnabled(TraceLevel.Error))
                    Tracer.TraceError(ex.Message);

                throw;
            }
            finally
            {
				destroyCache();

                // Closes the tracer span opened at the top, on both the success and the error
                // path.
                Tracer.End();
            }
        }

        public CProcess ReleaseActivity(CCredential credential, int idCase, long idWorkitem)
        {
            bool? wasTransactionCreated = null;
            try
            {
                initCache();
                CProcess process = CProcessManager.getProcessInstance(credential, idCase);
                CWorkItem wItem = process.getWorkItemById(idWorkitem);
                // The assignation log entry is written before beginTransaction is called.
                CLogger.addToAssignationLog(process.ProcessDefinition.Id, idCase, wItem.Task.Id, wItem.Id, credential.UserId, DateTime.Now, Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType.Relased);

                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                // Records the case id under "CCID" before the case is activated and persisted.
                CCacheManager.OperationCache.Add("CCID", "0", process.Id);
                checkForProcessActivation(process);
                process.persistProcess();

                // Clears the assignees, marks the work item NotAssigned and persists it.
                // persistWorkItem comes last so it saves the state set just before it.
                wItem.SetAssignees(false, 0, true);
                wItem.WorkItemState = EWorkItemState.NotAssigned;
                wItem.persistWorkItem(false);

                postOperationSave();
                commitTransaction(wasTransactionCreated.Value, process, true);

                return process;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }

        public CProcess doWorkItemById(CCredential credential, int iProcId, long idWorkitem, Hashtable htProperties)
        {
            return doWorkItemById(credential, iProcId, idWorkitem, null, htProperties);
        }

        public CProcess doWorkItemById(CCredential credential, int iProcId, long idWorkitem)
        {
            return doWorkItemById(credential, iProcId, idWorkitem, null, null);
        }

        public CProcess doWorkItemById(CCredential credential, int iProcId, long idWorkitem, List<int> alTransitionIds)
        {
            return doWorkItemById(credential, iProcId, idWorkitem, null, null, alTransitionIds);
        }

        public List<PrireNor.Web.Interfaces.Plans.Model.WorkItemPlanInfo> GetPlanWorkItems(Guid idPlan)
        {
            // Plan work items are read through a new CWorkItemManager with no transaction.
            var wd = new CWorkItemManager();
            return wd.GetPlanWorkItems(idPlan);
        }

        public void UpdateWorkItemActivity(PrireNor.Web.Interfaces.Plans.Model.Activity activity)
        {
            bool? wasTransactionCreated = null;
            try
            {
                // Opens or joins a transaction without an operation cache. commitTransaction
                // receives a null process, so no scope or complex-gateway step runs, while its
                // other steps still do.
                wasTransactionCreated = beginTransaction();

                CWorkItemManager workitemManager = new CWorkItemManager();
                workitemManager.UpdateWorkItemActivity(activity);

                commitTransaction(wasTransactionCreated.Value, null, false);
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
        }

        public void UpdateAdhocTaskWorkItem(ICredential credential, AdhocTask activity)
        {
            bool? wasTransactionCreated = null;
            try
            {
                // Same frame as UpdateWorkItemActivity, applied to an adhoc task work item with
                // the caller's credential.
                wasTransactionCreated = beginTransaction();

                CWorkItemManager workitemManager = new CWorkItemManager();
                workitemManager.UpdateAdhocTaskWorkItem(credential, activity);

                commitTransaction(wasTransactionCreated.Value, null, false);
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
        }

        private CProcess DoActivityPlanById(CCredential credential, int idCase, long idWorkitem)
        {
            bool? wasTransactionCreated = null;
            try
            {
                initCache();
                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                // Plan cases are loaded through the plan-aware loader, and "CCID" is recorded
                // before activation.
                CProcess process = CProcessManager.GetCasePlanInstance(credential, idCase, true);

                CCacheManager.OperationCache.Add("CCID", "0", process.Id);
                checkForProcessActivation(process);
                process.persistProcess();

                EProcessState curProcState = process.ProcessState;
                
               // Only Initiated, Running or Completed cases can take the step. Any other state
               // throws, which rolls back the transaction opened above.
               if (curProcState == EProcessState.Initiated ||
						curProcState == EProcessState.Completed ||
						curProcState == EProcessState.Running)
                {
                    // DoWorkItemPlan receives the case's own plan id together with the work item
                    // id.
                    process.DoWorkItemPlan(idWorkitem, process.IdPlan);
                }
                else
                {
                    throw new ApplicationException(" It is already closed.");
                }
                 postOperationSave();
                commitTransaction(wasTransactionCreated.Value, process, true);

                return process;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }
        private CProcess doWorkItemById(CCredential credential, int iProcId, long idWorkitem, CEntity appEntity, Hashtable htProperties)
        {
            return doWorkItemById(credential, iProcId, idWorkitem, appEntity, htProperties, null);
        }
        private CProcess doWorkItemById(CCredential credential, int iProcId, long idWorkitem, CEntity appEntity, Hashtable htProperties, List<int> alTransitionIds)
        {
            try
            {
                return DoNextById(credential, iProcId, idWorkitem, appEntity, htProperties, alTransitionIds);
            }
            catch(Exception ex)
            {
                // When the message contains ORA-00001, Oracle's unique-constraint error, and the
                // inner exception is an OracleException, the call is retried once through
                // internal_doWorkItemById directly, skipping the plan and adhoc routing of
                // DoNextById.
                if(ex.Message.IndexOf("ORA-00001")>=0 && ex.InnerException.GetType().FullName.Contains("OracleException"))
                {
                    return internal_doWorkItemById(credential, iProcId, idWorkitem, appEntity, htProperties, alTransitionIds);
                }
                else if(CAutomaticTask.IsThreadAbortException(ex) && CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Scheduler)
                {
                        System.Threading.Thread.ResetAbort();
                        throw new Exception(ex.Message,ex);
                }
                else
                {
                    throw;
                }
            }
        }

        private CProcess DoNextById(CCredential credential, int iProcId, long idWorkitem, CEntity appEntity, Hashtable htProperties, List<int> alTransitionIds)
        {
            // Get the plan manager data
            var pldao = new PlanManagerDA();

            // GetPlan is called with the case id. A plan that is found and not Aborted makes this
            // a plan case: the plan that owns the work item is checked first, and the work item is
            // then completed as a plan activity.
            var planEntity = pldao.GetPlan(iProcId);
            if (planEntity != null && planEntity.CurrentState != PrireNor.Web.Interfaces.Plans.Model.PlanState.Aborted)
            {
                var plan = pldao.GetActivePlan(idWorkitem);
                if (plan != null)
                {
                    evalPlanStatus(credential, pldao, plan);
                }

                return DoActivityPlanById(credential, iProcId, idWorkitem);
            }

            // For other cases the plan that owns the work item, if any, is still checked.
            // evalPlanStatus may throw or close that plan before the work item runs.
            var activePlan = pldao.GetActivePlan(idWorkitem);
            if (activePlan != null)
            {
                evalPlanStatus(credential, pldao, activePlan);
            }
           
            var processEntity = CProcessManager.getProcessInstance(credential, iProcId);
            // Adhoc cases take their own path using the process loaded here; the standard path
            // loads the case again inside its own transaction.
            if (processEntity.IsAdhocProcess)
            {
                return doAdhocWorkitemById(processEntity, idWorkitem);
            }

            return internal_doWorkItemById(credential, iProcId, idWorkitem, appEntity, htProperties, alTransitionIds);
        }

	    private void evalPlanStatus(CCredential credential, PlanManagerDA planManagerDa, PrireNor.Web.Interfaces.Plans.Model.Plan plan)
	    {
	        // Avoided plans reject every work item. A plan that waits for completion and is still
	        // EXECUTING throws WaitForCompletionPlanException while any of its activities is not
	        // Completed; once all are, its case is closed, the plan is set to CLOSED and its
	        // global "PLAN" entry removed. Plans that do not wait pass through unchanged.
	        if (plan.CurrentState == PrireNor.Web.Interfaces.Plans.Model.PlanState.Avoided)
	        {
				throw new InvalidPlanStateException();
	        }

            if (plan.WaitForCompletion)
            {
                if (plan.CurrentState == PrireNor.Web.Interfaces.Plans.Model.PlanState.EXECUTING)
                {
                    if (planManagerDa.GetActivitiesPlan(plan.Id).Any(x => x.WorkItemState != EWorkItemState.Completed))
                        throw new WaitForCompletionPlanException();
                    
                    ClosePlanCase(credential, planManagerDa.GetIdCasePlan(plan.Id));
                    planManagerDa.ChangePlanState(new List<Guid> { plan.Id }, PrireNor.Web.Interfaces.Plans.Model.PlanState.CLOSED);
                    CCacheManager.GlobalCache.Remove("PLAN", plan.Id.ToString());
                }
            }
	    }

	    private CProcess internal_doWorkItemById(CCredential credential, int iProcId, long idWorkitem, CEntity appEntity, Hashtable htProperties, List<int> alTransitionIds)
        {
            bool? wasTransactionCreated = null;
            try
            {
                WFESTracer.getCurrentTracer(String.Format("WorkItemId={0} ProcId={1}", idWorkitem, iProcId)).Add("Begin:CWorkflowManager.internal_doWorkItemById");
                Tracer.Begin(String.Format("ThreadId={4}-CWorkflowManager.internal_doWorkItemById :: WorkItemId={0} - ProcId={1} - User={2}-{3}", idWorkitem, iProcId, credential.username, credential.UserId, Thread.CurrentThread.ManagedThreadId));

				initCache();

                WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - preOperationLoad");
                Tracer.TraceInformation("internal_doWorkItemById :: preOperationLoad");
                preOperationLoad();

                WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - beginTransaction");
                Tracer.TraceInformation("internal_doWorkItemById :: beginTransaction");
                wasTransactionCreated = beginTransaction();

                WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - CProcessManager.getProcessInstance");
                Tracer.TraceInformation("internal_doWorkItemById :: CProcessManager.getProcessInstance");
                CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
                // Records the case id under "CCID" before the state check, as the other execution
                // paths do.
                CCacheManager.OperationCache.Add("CCID", "0", process.Id);

                WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - checkForProcessActivation");
                Tracer.TraceInformation("internal_doWorkItemById :: checkForProcessActivation");
                checkForProcessActivation(process);

                WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - process.ProcessState=" + process.ProcessState.ToString());
                Tracer.TraceInformation("internal_doWorkItemById :: process.ProcessState=" + process.ProcessState.ToString());


                //because of a race condition in case of a asynchronous subprocesses, sometimes it enters in this thread before the parent thread set the state to closed.
                //therefore we have to ignore the closed state to avoid errors.
                bool mustRollBackWholeTransaction = false;
                // Any state other than Initiated, Running or Completed does no work: the
                // transaction is rolled back and the loaded process is returned without an error.
                switch (process.ProcessState)
                {
                    case EProcessState.Initiated:
                    case EProcessState.Running:
                    case EProcessState.Completed: 
                        {
                            WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - process.persistProcess");
                            Tracer.TraceInformation("internal_doWorkItemById :: process.persistProcess");
                            process.persistProcess();

                            // htProperties null selects the entity overload, even when appEntity
                            // is null too.
                            if (htProperties == null)
                            {
                                WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - process.doWorkItemById(idWorkitem, appEntity, alTransitionIds)");
                                Tracer.TraceInformation("internal_doWorkItemById :: process.doWorkItemById(idWorkitem, appEntity, alTransitionIds)");
                                process.doWorkItemById(idWorkitem, appEntity, alTransitionIds);
                            }
                            else
                            {
                                WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - process.doWorkItemById(idWorkitem, htProperties, alTransitionIds)");
                                Tracer.TraceInformation("internal_doWorkItemById :: process.doWorkItemById(idWorkitem, htProperties, alTransitionIds)");
                                process.doWorkItemById(idWorkitem, htProperties, alTransitionIds);
                            }
                            break;
                        }
                    default:
                        {

                            WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - throw: It is already closed");
                            Tracer.TraceInformation("internal_doWorkItemById :: throw: It is already closed");
                            mustRollBackWholeTransaction = true;
                            break;
                        }

                }

                if (mustRollBackWholeTransaction)
                {
                    // A closed case skips postOperationSave, the commit and the plan-activity
                    // update.
                    if (wasTransactionCreated != null)
                        rollBackTransaction(wasTransactionCreated.Value);
                }
                else
                {
                    WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - postOperationSave");
                    Tracer.TraceInformation("internal_doWorkItemById :: postOperationSave");
                    postOperationSave();

                    WFESTracer.getCurrentTracer().Add("internal_doWorkItemById - commitTransaction");
                    Tracer.TraceInformation("internal_doWorkItemById :: commitTransaction");
                    commitTransaction(wasTransactionCreated.Value, process, true);

                    WFESTracer.getCurrentTracer().Add("End CWorkflowManager.internal_doWorkItemById - return process");
                    // Runs after commitTransaction has returned, for the plan that owns this work
                    // item.
                    UpdatePlanActivitiesAssociated(idWorkitem);
                }

                return process;
            }
            catch (Exception ex)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);

                WFESTracer.getCurrentTracer().Add("Error Exception Type:" + ex.GetType().FullName);
                WFESTracer.getCurrentTracer().Add("Error Message:" + ex.Message);
                WFESTracer.getCurrentTracer().Add("Error Stack Trace:" + ex.StackTrace);
                WFESTracer.getCurrentTracer().Add("Error Inner Exception:" + ex.InnerException);
                // The collected tracer output is written only on this error path.
                WFESTracer.getCurrentTracer().WriteToTrace();

                throw;
            }
            finally
            {
				destroyCache();
                Tracer.End();
            }
        }

        private void UpdatePlanActivitiesAssociated(long idWorkitem)
        {
            var planManagerDa = new PlanManagerDA();
            var plan = planManagerDa.GetWorkItemPlan(idWorkitem);
            // Acts only for plans that do not wait for completion and are EXECUTING. Once one of
            // their work items completes, every activity of the plan loses AllowEdition, in the
            // database and in the global "ACTP" cache.
            if (plan != null && !plan.WaitForCompletion && plan.CurrentState == PrireNor.Web.Interfaces.Plans.Model.PlanState.EXECUTING)
            {
                // Update the allowed edition for start the plan
                var activities = planManagerDa.GetActivitiesPlan(plan.Id);
                foreach (var activity in activities)
                {
                    activity.AllowEdition = false;
                    planManagerDa.UpdateAllowEditionActivity(activity.Id, false);
                    // An activity already in the cache is replaced with the updated object;
                    // activities that were not cached stay uncached.
                    if (CCacheManager.GlobalCache.GetData("ACTP", activity.Id.ToString()) != null)
                    {
                        CCacheManager.GlobalCache.Remove("ACTP", activity.Id.ToString());
                        CCacheManager.GlobalCache.Add("ACTP", activity.Id.ToString(), activity);
                    }

                    // The "ACTP" entry keyed by the plan id is removed rather than refreshed, so
                    // the next read loads it again.
                    if (CCacheManager.GlobalCache.GetData("ACTP", activity.IdPlan.ToString()) != null)
                    {
                       CCacheManager.GlobalCache.Remove("ACTP", activity.IdPlan.ToString());
                    }
                }
            }
        }

        private CProcess doAdhocWorkitemById(CProcess process, long idWorkitem)
        {
            bool? wasTransactionCreated = null;
            try
            {
                initCache();
                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                // The process comes from the caller and was loaded before this transaction opened;
                // "CCID" is recorded from it.
                CCacheManager.OperationCache.Add("CCID", "0", process.Id);
                checkForProcessActivation(process);
                process.persistProcess();

                EProcessState curProcState = process.ProcessState;

                // Same state rule as plan activities: only Initiated, Completed or Running cases
                // take the adhoc step, and any other state throws and rolls back.
                if (curProcState == EProcessState.Initiated ||
                        curProcState == EProcessState.Completed ||
                        curProcState == EProcessState.Running)
                {
                    process.DoAdhocWorkItemById(idWorkitem);
                }
                else
                {
                    throw new ApplicationException(" It is already closed.");
                }
                postOperationSave();
                commitTransaction(wasTransactionCreated.Value, process, true);

                return process;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }

        public CProcess forceDoWorkItem(CCredential credential, int iProcId, int iTaskId, int iTaskIdTo)
        {
            return forceDoWorkItem(credential, iProcId, iTaskId, iTaskIdTo, null);
        }
        public CProcess forceDoWorkItem(CCredential credential, int iProcId, int iTaskId, int iTaskIdTo, CEntity appEntity)
        {
            bool? wasTransactionCreated = null;
            try
            {
                initCache();
                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                CProcess process = CProcessManager.getProcessInstance(credential, iProcId);

                checkForProcessActivation(process);
                process.persistProcess();
                // persistProcess runs after checkForProcessActivation and before the forced move,
                // the same order doWorkItem uses.
                process.forceDoWorkItem(iTaskId, iTaskIdTo, appEntity);
                postOperationSave();
                commitTransaction(wasTransactionCreated.Value, process, true);

                return process;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }
        public CProcess forceDoWorkItemFromRule(CCredential credential, int iProcId, int iTaskId, int iTaskIdTo, CEntity appEntity)
        {
            // No cache or transaction of its own. Unlike the other rule variants, it still
            // activates and persists the case before the forced move.
            CProcess process = CProcessManager.getProcessInstance(credential, iProcId);

            checkForProcessActivation(process);
            process.persistProcess();
            process.forceDoWorkItem(iTaskId, iTaskIdTo, appEntity);

            return process;
        }
        public CProcess backWorkItem(CCredential credential, int iProcId, int iTaskId)
        {
            bool? wasTransactionCreated = null;
            try
            {
                initCache();
                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
                // backWorkItem runs without a checkForProcessActivation or persistProcess call
                // before it, unlike the forward paths, and commits with scope saving.
                process.backWorkItem(iTaskId);
                postOperationSave();
                commitTransaction(wasTransactionCreated.Value, process, true);

                return process;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }

        public void assignWorkItem(CCredential credential, int iProcId, int iTaskId, int iNewUserId, bool bReplace)
        {
            bool? wasTransactionCreated = null;
            CWorkItem workItem = null;
            try
            {
                // Assignment uses no operation cache and commits without scope saving; only the
                // assignation entry is removed at the end.
                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
                workItem = process.assignWorkItem(iTaskId, iNewUserId, bReplace);
                postOperationSave();
                commitTransaction(wasTransactionCreated.Value, process, false);
                return;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyAssignationCache();
            }
        }

        public CWorkItemVO assignWorkItemById(CCredential credential, int iProcId, long idWorkitem, int iNewUserId, bool bReplace, bool validateRequesterUser, bool logAssignation = true)
        {
            bool? wasTransactionCreated = null;
            CWorkItemVO workItemVO = null;
            try
            {
                preOperationLoad();
                wasTransactionCreated = beginTransaction();

                CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
                // The credential, validateRequesterUser and logAssignation are handed to the
                // process, which returns the work item VO given back to the caller; logAssignation
                // defaults to true.
                workItemVO = process.assignWorkItemById(idWorkitem, iNewUserId, bReplace, validateRequesterUser, credential, logAssignation);
                postOperationSave();
                commitTransaction(wasTransactionCreated.Value, process, false);
                return workItemVO;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyAssignationCache();
            }
        }

        public CProcess saveWorkItem(CCredential credential, int iProcId, long idWorkitem, Hashtable htProperties)
        {
            return saveWorkItem(credential, iProcId, idWorkitem, null, null, htProperties, null);
        }
        public CProcess saveWorkItem(CCredential credential, int iProcId, long idWorkitem, CEntity appEntity)
        {
            return saveWorkItem(credential, iProcId, idWorkitem, null, appEntity, null, null);
        }

        public CProcessStateVO saveWorkItem(CCredential credential, int iProcId, long idWorkitem, XmlNode xmlEntities)
        {
            // XML variant that returns the state VO of the saved case.
            return saveWorkItem(credential, iProcId, idWorkitem, null, null, null, xmlEntities).ProcessStateVO;
        }
        public CProcessStateVO saveWorkItem(CCredential credential, string sRadNumber, string sTaskName, XmlNode xmlEntities)
        {
            int iProcId = getProcessId(credential, sRadNumber);
            // idWorkitem 0 makes the private overload look the work item up by task name among the
            // current work items.
            return saveWorkItem(credential, iProcId, 0, sTaskName, null, null, xmlEntities).ProcessStateVO;
        }

        /// <summary>
        /// This method persists the entered information on a WorkItem, without doing the WorkItem. 
        /// </summary>
        /// <param name="credential">Login information</param>
        /// <param name="iProcId">Process id</param>
        /// <param name="idWorkitem">WorkItem Id</param>
        /// <param name="sTaskName">WorkItem name</param>
        /// <param name="appEntity">Entity model</param>
        /// <param name="htProperties">Key/Value hashtable</param>
        /// <param name="xmlEntities">Entities xml</param>
        /// <returns>CProcess instance</returns>
        private CProcess saveWorkItem(CCredential credential, int iProcId, long idWorkitem, string sTaskName, CEntity appEntity, Hashtable htProperties, XmlNode xmlEntities)
        {
            bool? wasTransactionCreated = null;
            CProcess process = null;
            try
            {
                initCache();
                // The extended-log span opens before the transaction and is closed on both paths,
                // with the case id, or with 0 when loading failed.
                ExtendedLog.Start("saveWorkItem processId=\"" + iProcId + "\" workitemId=\"" + idWorkitem + "\"");
                preOperationLoad();
                wasTransactionCreated = beginTransaction();
                process = CProcessManager.getProcessInstance(credential, iProcId);

                // Get the workitem by the task name
                if (sTaskName != null && sTaskName != string.Empty)
                {
                    // From the current work items
                    foreach (CWorkItem workitem in process.CurrentWorkItems)
                    {
                        // A name that matches no current work item throws only if idWorkitem is
                        // still 0. If the caller passed a non-zero id together with a name, a
                        // matching name replaces the id, and otherwise the id is kept.
                        if (workitem.Task.Name == sTaskName)
                        {
                            idWorkitem = workitem.Id;
                            break;
                        }
                    }

                    if (idWorkitem == 0)
						throw new ApplicationException(string.Format("Task name:'{0}' not found.", sTaskName));
                }


                checkForProcessActivation(process);
                process.persistProcess();

                // Same data precedence as doWorkItem: entity, then XML, then hashtable.
                if (appEntity != null)
                    process.saveWorkItem(idWorkitem, appEntity);
                else if (xmlEntities != null)
                    process.saveWorkItem(idWorkitem, xmlEntities);
                else
                    process.saveWorkItem(idWorkitem, htProperties);

                postOperationSave();
                if (wasTransactionCreated != null)
                    commitTransaction(wasTransactionCreated.Value, process, true);

                ExtendedLog.End("saveWorkItem", process.Id);

                return process;
            }
            catch (Exception)
            {
                int caseId = 0;
                if (process != null)
                    caseId = process.Id;
                ExtendedLog.End("saveWorkItem", caseId);
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }
        public CWorkItem getWorkItem(CCredential credential, int iProcId, int iTaskId)
        {
            // Loads the case with the caller's credential and returns its work item for the task,
            // with no cache or transaction.
            return getProcessInstance(credential, iProcId).getWorkItem(iTaskId);
        }

        public CProcess doWorkItemTimer(CCredential credential, int iProcId, long idWorkitem)
        {
            bool? wasTransactionCreated = null;
            try
            {
                initCache();

                // Timer completion uses the same commit as doWorkItem, but has no extended log or
                // tracer span and no pre/post hooks.
                wasTransactionCreated = beginTransaction();

                CProcess process = CProcessManager.getProcessInstance(credential, iProcId);

                checkForProcessActivation(process);
                process.persistProcess();
                process.doWorkItemTimer(idWorkitem);
                
                commitTransaction(wasTransactionCreated.Value, process, true);

                return process;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                destroyCache();
            }
        }

		public bool ShareWorkItem(long idWorkItem, bool isShared = true)
		{
			// A single update through CWorkItemManager, outside any transaction frame of this
			// class; returns what UpdateShareState reports.
			return CWorkItemManager.UpdateShareState(idWorkItem, isShared);
		}

        #endregion
        #region Events

        /// <summary>
        /// set an event begin on task
        /// </summary>
        /// <param name="credential"> processes credentials</param>
        /// <param name="iProcId">id process</param>
        /// <param name="iTaskId">id task. if it is 0 the funtion uses the task name to find it. if the event name is null
        ///  the funtion throws a exception</param>        
        /// <param name="htProperties">Entities</param>
        /// <returns>Process object processed</returns> 
        public CProcess setEvent(CCredential credential, int iProcId, int iTaskId, Hashtable htProperties)
        {  return setEvent(credential, iProcId, iTaskId, null, true, false, htProperties, null, null, null, false); }
        /// <summary>
        /// set an event begin on task
        /// </summary>
        /// <param name="credential"> processes credentials</param>
        /// <param name="iProcId">id process</param>
        /// <param name="sEventName">event name. if the event name is null
        ///  the funtion throws a exception</param>        
        /// <param name="htProperties">Entities</param>
        /// <returns>Process object processed</returns>
        public CProcess setEvent(CCredential credential, int iProcId, string sEventName, Hashtable htProperties)
        { return setEvent(credential, iProcId, 0, sEventName, true, false, htProperties, null, null, null, false); }
        /// <summary>
        /// set an event begin on task
        /// </summary>
        /// <param name="credential"> processes credentials</param>
        /// <param name="iProcId">id process</param>
        /// <param name="sEventName">event name. if the event name is null
        ///  the funtion throws a exception</param>         
        /// <param name="appEntity">entity model</param>
        /// <returns>Process object processed</returns>
        public CProcess setEvent(CCredential credential, int iProcId, string sEventName, CEntity appEntity)
        { return setEvent(credential, iProcId, 0, sEventName, true, false, null, appEntity, null, null, false); }

        /// <summary>
        /// set an event begin on task
        /// </summary>
        /// <param name="credential"> processes credentials</param>
        /// <param name="iProcId">id process</param>
        /// <param name="iTaskId">id task</param>
        /// <param name="appEntity">entity model</param>         
        /// <returns>Process object processed</returns>
        public CProcess setEvent(CCredential credential, int iProcId, int iTaskId, CEntity appEntity)
        { return setEvent(credential, iProcId, iTaskId, null, true, false, null, appEntity, null, null, false); }

        /// <summary>
        /// The rule variants pass bTran false and bFromRule true, so no cache is registered, no
        /// transaction is opened, and the running operation owns the commit. The CEntity variants
        /// always pass bAsync true.
        /// </summary>
        public CProcess setEventFromRule(CCredential credential, int iProcId, string sEventName, Hashtable htProperties, bool bAsync)
        { return setEvent(credential, iProcId, 0, sEventName, false, true, htProperties, null, null, null, bAsync); }
        /// <summary>
        /// Takes the credential from the case of the calling work item Me, and passes Me through.
        /// </summary>
        public CProcess setEventFromRule(ICAPIWorkItem Me, int iProcId, string sEventName, Hashtable htProperties, bool bAsync)
        { return setEvent(Me.Case.WorkingCredential, iProcId, 0, sEventName, false, true, htProperties, null, null, Me, bAsync); }
        public CProcess setEventFromRule(CCredential credential, int iProcId, int iEventTaskId, Hashtable htProperties, bool bAsync)
        { return setEvent(credential, iProcId, iEventTaskId, null, false, true, htProperties, null, null, null, bAsync); }
        public CProcess setEventFromRule(ICAPIWorkItem Me, int iProcId, int iEventTaskId, Hashtable htProperties, bool bAsync)
        { return setEvent(Me.Case.WorkingCredential, iProcId, iEventTaskId, null, false, true, htProperties, null, null, Me, bAsync); }
        public CProcess setEventFromRule(CCredential credential, int iProcId, string sEventName, CEntity appEntity)
        { return setEvent(credential, iProcId, 0, sEventName, false, true, null, appEntity, null, null, true); }
        public CProcess setEventFromRule(CCredential credential, int iProcId, int iTaskId, CEntity appEntity)
        { return setEvent(credential, iProcId, iTaskId, null, false, true, null, appEntity, null, null, true); }

        public CProcessStateVO setEvent(CCredential credential, string sRadNumber, string sEventName, XmlNode xmlEntities)
        {
            // Resolves the case by radication number and returns its state VO, or null if no
            // process came back.
            int iProcId = getProcessId(credential, sRadNumber);
            CProcess process = setEvent(credential, iProcId, 0, sEventName, true, false, null, null, xmlEntities, null, false);
            return (process != null ? process.ProcessStateVO : null);
        }
        /// <summary>
        /// set an event begin on task
        /// </summary>
        /// <param name="credential"> processes credentials</param>
        /// <param name="iProcId">id process</param>
        /// <param name="iTaskId">id task. if it is 0 the funtion uses the task name to find it. if the event name is null
        ///  the funtion throws a exception</param>
        /// <param name="sEventName">event name. if the event name is null
        ///  the funtion throws a exception</param>
        /// <param name="bTran"> the funtion begin and commit the transaction</param>
        /// <param name="bFromRule"> call this method from a rule or not</param>
        /// <param name="htProperties">Entities</param>
        /// <param name="appEntity">entity model. if the event name is null
        ///  the funtion throws a exception</param>
        /// <param name="xmlEntities">xml entities. if the event name is null
        ///  the funtion throws a exception</param>
        /// <returns>Process object processed</returns>  
        public CProcess setEvent(CCredential credential, int iProcId, int iTaskId, string sEventName, bool bTran, bool bFromRule, Hashtable htProperties, CEntity appEntity, XmlNode xmlEntities, ICAPIWorkItem Me, bool bAsync)
        {
            try
            {
                // Retried once with the same arguments when the message contains ORA-00001 and the
                // inner exception is an OracleException.
                return internal_setEvent(credential, iProcId, iTaskId, sEventName, bTran, bFromRule, htProperties, appEntity, xmlEntities, Me, bAsync);
            }
            catch(Exception ex)
            {
                if(ex.Message.IndexOf("ORA-00001")>=0 && ex.InnerException.GetType().FullName.Contains("OracleException"))
                {
                    return internal_setEvent(credential, iProcId, iTaskId, sEventName, bTran, bFromRule, htProperties, appEntity, xmlEntities, Me, bAsync);
                }
                else
                {
                    throw;
                }
            }
        }


        private CProcess internal_setEvent(CCredential credential, int iProcId, int iTaskId, string sEventName, bool bTran, bool bFromRule, Hashtable htProperties, CEntity appEntity, XmlNode xmlEntities, ICAPIWorkItem Me, bool bAsync)
        {
            bool? bTransaction = null;
            AppLockObject lockObject = null;
            try
            {
                // Rule calls reuse the operation cache of the operation already running. Only
                // external calls register the cache here and destroy it in finally.
                if (!bFromRule)
                {
                    //Initialize operation cache
                    initCache();
                }

                preOperationLoad();

                if (bTran)
                {
                    bTransaction = beginTransaction();
                }

                CProcess process = CProcessManager.getProcessInstance(credential, iProcId);
                // Records the case id under "CCID" before the task is resolved.
                CCacheManager.OperationCache.Add("CCID", "0", process.Id);

                //Get the tast identifier
                CTask task = null;
                // An explicit iTaskId wins. Otherwise a current work item with the event name is
                // tried, then a definition task with that name. With iTaskId 0 and no name, task
                // stays null and reading task.Id below fails.
                if (iTaskId != 0)
                {
                    //From task identifier
                    task = process.ProcessDefinition.getTask(iTaskId);
                }
                else if (sEventName != null && sEventName != String.Empty)
                {
                    //From workitems
                    foreach (CWorkItem workitem in process.CurrentWorkItems)
                    {
                        if (workitem.Task.Name == sEventName)
                        {
                            iTaskId = workitem.Task.Id;
                            break;
                        }
                    }
                    //From tasks
                    if (iTaskId != 0)
                    {
                        task = process.ProcessDefinition.getTask(iTaskId);
                    }
                    else
                    {
                        task = process.ProcessDefinition.getTask(sEventName);
                    }
                }
                // An application lock keyed by case and task, for example "TL_120_45" for case 120
                // and task 45, keeps two events for the same task from running together; 15000 is
                // passed as its second argument, and the finally block disposes the lock.
                string key = string.Format("TL_{0}_{1}", iProcId, task.Id);
                lockObject = Prirenor.DA.AppLockManager.GetAppLockManager(Prirenor.DA.CConfiguration.DefaultConfiguration.ProviderType).GetLock(key, 15000);
                //Get the workitem by task identifier
                CWorkItem wItem = process.getWorkItem(task.Id);

                // In SOA mode a missing work item is read again up to SetEventRetries times
                // (default 3), sleeping one second after each miss. With the default, a work item
                // that shows up on the second read costs one second of waiting.
                if(wItem == null && CSOALogger.getSOALogger().FlagSOA==1)
                {
                    int numRetries = CAppSettingsExtensions.GetValue(CSettingsFactory.Settings, "SetEventRetries", 3);
                    for (var i=1;i<=numRetries;i++)
                    {
                        wItem = process.getWorkItem(task.Id);
                        if (wItem != null)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                }
                
                if (wItem != null) // The process is waiting for this task
                {

                    // The waiting work item is stored in the work item cache before it is queued
                    // or completed.
                    this._workItemCache.AddOrUpdateWorkItem(wItem);

                    //Create the asynch execution
					if (bAsync)
					{
						// Asynchronous events only queue the work item: in batch state on the
						// scheduler, for immediate processing elsewhere. The method returns at
						// once, skipping postOperationSave and the commit block, while finally
						// still disposes the lock and, for external calls, the cache.
						if (WFEExecutionContext.IsProcessingOnScheduler)
							process.createAsynchWorkitem(wItem, EAsynchWorkitemState.BatchProcessing, false);
						else
							process.createAsynchWorkitem(wItem, EAsynchWorkitemState.ImmediateProcessing, true);

						return process;
					}
                    else
                    {
                        // A synchronous event completes the work item only when the task is a
                        // Terminate task or has event transitions; otherwise it is left waiting.
                        List<CTransition> transitions = task.getTransitionEvent(ETransitionType.Event);

						if (task.TaskType == ETaskType.Terminate || transitions.Count > 0)
						{
							checkForProcessActivation(process);

							if (appEntity != null)
								process.doWorkItem(wItem, appEntity, transitions);
							else if (xmlEntities != null)
								process.doWorkItem(wItem, xmlEntities, transitions);
							else
								process.doWorkItem(wItem, htProperties, transitions);
						}
                    }
                }
                else
                {
                    #region 20141204 Block Mantainer
                    // With no waiting work item, SOA mode records an error message. Otherwise only
                    // non-transactional calls, which are the rule calls, throw; transactional
                    // calls go on to commit without having changed anything.
                    if (CSOALogger.getSOALogger().FlagSOA == 1)
                    {
                        string mEx = string.Format(CResources.GetResourceString("CProcess_TaskNotFound", "Task TaskID: {0} not available for process ID: {1}"), task.Id, iProcId);

                        CSOALogger.getSOALogger().ErrorMessage = mEx;
                    }
                    #endregion
                    else if (!bTran)
                        throw new WorkflowException(BaseApplicationException.ENumberError.invalidParameter, string.Format(CResources.GetResourceString("CProcess_TaskNotFound", "Task TaskID: {0} not available for process ID: {1}"), task.Id, iProcId));
                }

                postOperationSave();
                if (bTran)
                {
                    if (bTransaction != null)
                        commitTransaction(bTransaction.Value, process, true);
                }
                else
                {
                    //Commit the changes in the scopes
                    if (CCacheManager.OperationCache.GetData("SII", "SII") != null)
                    {
                        // A call without its own transaction saves scopes and writes pending
                        // closed work items only while the "SII" entry is present, which is
                        // exactly when beginTransaction and commitTransaction do nothing.
                        commitScope(process, true);
                        DeletePendingObjectsInCache();
                    }
                }

                return process;
            }
            catch (Exception)
            {
                #region 20141204 Block Mantainer
                // Same FlagSOA restore as case creation. The original exception is rethrown
                // unwrapped.
                bool flag = false;
                if (CSOALogger.getSOALogger().FlagSOA == 1)
                {
                    flag = true;
                }
                #endregion
                if (bTran)
                {
                    if (bTransaction != null)
                        rollBackTransaction(bTransaction.Value);
                }
                #region 20141204 Block Mantainer
                if (flag == true)
                {
                    CSOALogger.getSOALogger().FlagSOA = 1;
                }
                #endregion
                throw;
            }
            finally
            {
                if (!bFromRule)
                {
                    destroyCache();
                }

                if (lockObject != null)
                    lockObject.Dispose();
            }
        }


        /// <summary>
        /// Get events from DB
        /// </summary>
        /// <param name="credential">Credentail of user</param>
        /// <returns>Datatable containing all events for a user</returns>
        public DataTable getEvents(CCredential credential)
        {
            // Both event queries use getProcEvents; the case variant narrows it to iProcId.
            return CWorkItemManager.getProcEvents(credential);
        }

        /// <summary>
        /// Get events from DB for an especific process
        /// </summary>
        /// <param name="credential">Credentail of user</param>
        /// <param name="iProcId">Process id for events</param>
        /// <returns>Datatable containing all events for a user</returns>
        public DataTable getProcessEvents(CCredential credential, int iProcId)
        {
            return CWorkItemManager.getProcEvents(credential, iProcId);
        }

        /// <summary>
        /// Gets all events for all process instances by a name
        /// </summary>
        /// <param name="credential">Credential of state</param>
        /// <param name="sEventName">Event's name</param>
        /// <returns>DataTable containing events</returns>
        public DataTable getEvents(CCredential credential, string sEventName)
        {
            return CWorkItemManager.getNamedEvents(credential, sEventName);
        }

        /// <summary>
        /// Gets all events for all process instances by task
        /// </summary>
        /// <param name="credential">Credential of state</param>
        /// <param name="iTaskId">Task's id</param>
        /// <returns>DataTable containing events</returns>
        public DataTable getEvents(CCredential credential, int iTaskId)
        {
            return CWorkItemManager.getNamedEvents(credential, iTaskId);
        }

        #endregion

        #region Work Item List (Filters)
        /// <summary>
		/// Gets all work item list for an user according to user credential
		/// </summary>
		/// <param name="credential">Credential of user</param>
		/// <returns>A list of Workitems</returns>
		public ArrayList getMyAllWorkItemList(CCredential credential)
		{
			// Work item lists come straight from CWorkItemManager with the caller's credential.
			return CWorkItemManager.getAllWorkItems(credential);
		}
        /// <summary>
        /// Gets work item list for a user application based on process id
        /// </summary>
        /// <param name="credential">Credential of user</param>
        /// <param name="iAppId">Application Id</param>
        /// <returns>A list of Workitems</returns>
        public ArrayList getMyAppWorkItemList(CCredential credential, int iAppId)
        {
            return CWorkItemManager.getAppWorkItems(credential, iAppId);
        }

        /// <summary>
        /// Gets work item list based on process id
        /// </summary>
        /// <param name="credential">Credential of user</param>
        /// <param name="process">Process object</param>
        /// <returns>A list of Workitems</returns>
        public ArrayList getMyProcWorkItemList(CCredential credential, CProcess process)
        {
            return CWorkItemManager.getProcWorkItems(credential, process);
        }
        /// <summary>
        /// Gets work item list based on process definition id
        /// </summary>
        /// <param name="credential">Credential of user</param>
        /// <param name="iProcDefId">Process definition id</param>
        /// <returns>A list of Workitems</returns>
        public ArrayList getMyWFWorkItemList(CCredential credential, int iProcDefId)
        {
            return CWorkItemManager.getWFWorkItems(credential, iProcDefId);

		}
		#endregion

        #region Browse

        /// <summary>
        /// Gets the process applications
        /// </summary>
        /// <returns>CApplicationCollection object containing application data</returns>
        public CApplicationCollection getApplications() {
            // Browse queries go straight to CProcessDefinitionManager with no credential check of
            // their own.
            return CProcessDefinitionManager.getApplications();
        }
        /// <summary>
        /// Gets process application
        /// </summary>
        /// <param name="idApp">Applicaction Id</param>
        /// <returns>CApplicationVO objects containing application data</returns>
        public CApplicationVO getApplicationById(int idApp)
        {
            return CProcessDefinitionManager.getApplicationById(idApp);
        }

        public CApplicationCollection GetApplicationByProcessEntity(int idEnt)
        {
            return CProcessDefinitionManager.GetApplicationByProcessEntity(idEnt);
        }

        /// <summary>
        /// Gets the categories
        /// </summary>
        /// <param name="sApplicationName">Name of applications</param>
        /// <param name="cultureName"></param>
        /// <returns>A object containing data of categories</returns>
        public CCategoryCollection getCategories(string sApplicationName, string cultureName)
        {
            return CProcessDefinitionManager.getCategories(sApplicationName, cultureName);
        }

        /// <summary>
        /// Gets the process classes
        /// </summary>
        /// <param name="sCategoryName">Name of category</param>
        /// <returns>A object containing data of process classes</returns>
        public CWorkflowClassesCollection getWorkflowClasses(string sCategoryName)
        {
            return CProcessDefinitionManager.getWorkflowClasses(sCategoryName);
        }

        #endregion

        #region Collections

        public CWorkItemCollection getWorkItems(CWorkItemFilters filters)
        {
            return CWorkItemManager.getWorkItems(filters);
        }

        public CProcessStateCollection getProcesses(CProcessFilters filters)
        {
            // Each loaded process is turned into its state VO, in list order; the foreach casts
            // every ArrayList element to CProcess.
            ArrayList processList = CProcessManager.getProcesses(filters);
            CProcessStateCollection processVOList = new CProcessStateCollection();

            foreach (CProcess process in processList)
            {
                processVOList.add(process.ProcessStateVO);
            }

            return processVOList;
        }

        public CWorkItemCollection getEvents(CWorkItemFilters filters)
        {
            return CWorkItemManager.getEvents(filters);
        }

        public CWorkItemCollection getClosedWorkItems(int iProcessId)
        {
            return CWorkItemManager.getClosedWorkItems(iProcessId);
        }

        public CWorkItemCollection getClosedWorkItems(CWorkItemFilters filters)
        {
            return CWorkItemManager.getClosedWorkItems(filters);
        }
        #endregion

        #region rule
        public bool evalRule(CCredential credential, int iCaseId, int iTaskId, long idWorkitem, string sCode)
        {
            bool bReturn = false;
            try
            {
                initCache();
                // Evaluates sCode as an ad hoc CRule against the work item's API object and the
                // case properties, and converts the result with Convert.ToBoolean. The work item
                // is found by iTaskId, and no transaction is opened.
                CWorkItem workItem = getWorkItem(credential, iCaseId, iTaskId);
                bReturn =
                    Convert.ToBoolean(
                        CRuleEngine.processRule(
                            new CRule(99999, "EntityAssertion", "Entity Assertion", "Entity Assertion", "", sCode),
                            new object[] { 
                                        workItem.APIWorkItem, 
                                        workItem.Process.Properties
                                    }, null));

                return bReturn;
            }
            finally
            {
                destroyCache();
            }
        }

        #endregion

        #region Testing

        public bool cleanTestData(CCredential credential, int iCaseId)
        {
            // Static delegation to the data layer.
            return CWorkflowManagerDA.cleanTestData(iCaseId);
        }

        #endregion

        #region WFE Transactions

        internal bool beginTransaction(bool forceTransaction = false)
        {
            // While "SII" is in the operation cache, no transaction is started and false is
            // returned, so the caller neither commits nor rolls back the database.
            if (CCacheManager.OperationCache.GetData("SII", "SII") != null)
                return false;
            bool wasTransactionCreated = false;

            // If there's no transaction started, start the transaction
            IDataProvider dataProvider = UtilServer.CreateDataProvider();
            // forceTransaction starts a transaction even when the provider already has one open.
            // Otherwise an open transaction is joined, and false tells the caller it does not own
            // it.
            if (forceTransaction || !dataProvider.InTransaction)
            {
                //Flags bFlag `s Workflow Engine Global transaction
                CCacheManager.OperationCache.Add("CLSINT", "GlobalTransaction", "true");
                //if it was created in this method we take the flag
                CCacheManager.OperationCache.Remove("PRVDA", "PRVDA");
                // The global-transaction marker is set and the cached "PRVDA" entry removed before
                // the transaction begins; commit and rollback remove the marker again.
                dataProvider.BeginTransaction();
                wasTransactionCreated = true;
            }

            return wasTransactionCreated;
        }

        public T IntegrateIntoWFETransaction<T>(CProcess process, Func<T> inTransactionFunc) where T : class
        {
            bool? wasTransactionCreated = null;

            try
            {
                // Runs the delegate inside a new or joined transaction without an operation cache
                // of its own. The process scopes are saved, and the result is returned only after
                // the commit succeeds.
                wasTransactionCreated = beginTransaction();

                var returnValue = inTransactionFunc.Invoke();

                commitTransaction(wasTransactionCreated.Value, process, true);

                return returnValue;
            }
            catch (Exception)
            {
                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
        }

        internal void commitTransaction(bool wasTransactionCreated, CProcess process, bool bCommitScope)
        {
            // Order matters: scopes first, for the case and, with bCommitScope, every ancestor
            // case; then pending closed work items; then the database commit, only when this call
            // owns the transaction; then external and connector commits and cache cleanup; and
            // last the cached follow-up work and asynchronous executions, all after the database
            // commit.
            bool bSynchronizing = CCacheManager.OperationCache.GetData("SII", "SII") != null;
            if (bSynchronizing)
            {
                return;
            }

            if (process != null)
            {
                commitScope(process, bCommitScope);

                // Walks the parent chain. Case 30 with parent 20 and root 10 saves the scopes of
                // 30, then 20, then 10, loading each ancestor with its child's working credential.
                if (bCommitScope && process.ParentProcessId > 0)
                {
                    CProcess rootProcessInstance = CProcessManager.getProcessInstance(process.WorkingCredential, process.ParentProcessId);
                    while (rootProcessInstance != null)
                    {
                        commitScope(rootProcessInstance, bCommitScope);
                        if (rootProcessInstance.ParentProcessId > 0)
                        {
                            rootProcessInstance = CProcessManager.getProcessInstance(rootProcessInstance.WorkingCredential, rootProcessInstance.ParentProcessId);
                        }
                        else
                        {
                            rootProcessInstance = null;
                        }
                    }
                }
            }

            // Runs before the database commit and whether or not this call owns the transaction;
            // it acts only on the scheduler.
            DeletePendingObjectsInCache();

            // if it was created in this method we commit it
            if (wasTransactionCreated && !bSynchronizing)
            {
                // Work items counted for a complex gateway are closed just before the database
                // commit.
                if (process != null)
				    CloseWorkitemsWithTransitionCounted(process);

                using(IDataProvider dataProvider = UtilServer.CreateDataProvider())
                {
                    dataProvider.Commit();
                }

                // The raw setting value is compared with "2" here rather than the cached
                // SchedulerVersion enum. The transition counts are updated after the commit.
                if (process != null && ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerVersion) == "2")
                    UpdateTransitionCountedtoClosedWorkitems(process);

                // Case semaphore locks gathered during the operation are committed only after the
                // database commit has succeeded.
                var semaphoreLocks = CCacheManager.OperationCache.GetData("TOKCOLLOCK", "TOKCOLLOCK") as System.Collections.IList;
                if (semaphoreLocks != null)
                {
                    foreach (var semaphoreLock in semaphoreLocks)
                    {
                        ((ICaseSemaphoreLock)semaphoreLock).Commit();
                    }
                }
            }
            // On the scheduler, the multi-instance application lock kept in the cache is released
            // on commit, whether or not this call owned the transaction.
            if(WFEExecutionContext.IsProcessingOnScheduler == true)
            {
                var appLock = (Prirenor.DA.AppLockObject)CCacheManager.OperationCache.GetData("MULTIINSTANCE_APPLOCK", "WKI");

                if (appLock != null)
                {
                    appLock.Dispose();
                    CCacheManager.OperationCache.Remove("MULTIINSTANCE_APPLOCK", "WKI");
                }
            }
            

            // External transactions and the connector manager are committed even when this call
            // does not own the database transaction.
            CEntityManager.CommitExternalTransactions();

            //Commit data if exists some modification in data
            ServiceLocator.GlobalLazyComponentForLegacyCode<ISapConnectorManager>.Service.Commit();

            //End the global transaction flag:
            CCacheManager.OperationCache.Remove("CLSINT", "GlobalTransaction");

            // PLAN CACHE - Remove all keys
            CCacheManager.OperationCache.Remove("PLAN", "*");
            // Removes every cached "PLAN" and "BAR" entry, so later reads load them again.
            CCacheManager.OperationCache.Remove("BAR", "*");

            // Decrease instances for multi-instance activity that uses the decrease instances API
            var pendingDecreaseMICount = (List<CMultiInstanceDecrement>)CCacheManager.OperationCache.GetData("DMIC", "DMIC");
            // Multi-instance decrements requested during the operation are applied only now, after
            // the database commit.
            if (pendingDecreaseMICount != null)
                decreaseMultiInstanceCount(pendingDecreaseMICount);

            // Cached single-token multi-instance work items are checked here to see whether they
            // can advance.
            var miOneTokenList = (List<CWorkItem>)CCacheManager.OperationCache.GetData("MIVST", "MIVST");
            if (miOneTokenList != null)
                advanceMultiInstanceSingleTokenIfPossible(miOneTokenList);

            // Queued token collectors are turned into batch asynchronous executions.
            var pendingTokenCollectors = (Queue<CWorkItem>)CCacheManager.OperationCache.GetData("CTCCP", "CTCCP");
            if (pendingTokenCollectors != null)
                checkIfTokenCollectorMustCloseTheCase(pendingTokenCollectors);

            // If the transaction was created in this method, process the asynchronous executions
            if (wasTransactionCreated && !bSynchronizing)
                processAsynchExecutions(process);

            if (SchedulerVersion == ESchedulerType.Hangfire && bSynchronizing)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IWFEDelayedActions>.Service.Execute();
            }
        }

        private void checkIfTokenCollectorMustCloseTheCase(Queue<CWorkItem> pendingTokenCollectors)
        {
            // Only queued work items whose task is a CTokenCollectorTask get a batch asynchronous
            // execution; any other work item in the queue is ignored.
            foreach (var tokenCollector in pendingTokenCollectors)
            {
                if (tokenCollector.Task is CTokenCollectorTask)
                {
                    tokenCollector.Process.createAsynchWorkitem(tokenCollector, EAsynchWorkitemState.BatchProcessing, false);
                }
            }
        }

        #region MultiInstance stuff

        private void decreaseMultiInstanceCount(List<CMultiInstanceDecrement> pendingDecreaseMICount)
        {
            // Decrements the current instance count through a stored procedure. When the count
            // drops to 0 or below and the task exits on one instance, the work item is queued:
            // batch on the scheduler, immediate elsewhere. Example: a count of 3 decremented by 3
            // gives 0 and queues it; decremented by 2 it gives 1, and nothing happens.
            foreach (CMultiInstanceDecrement infoDecrement in pendingDecreaseMICount)
            {
                CWorkItem workItem = infoDecrement.Workitem;
                int numberOfTokensToDecrement = infoDecrement.NumberOfTokensToDecrement;

                if (workItem.decreaseMultiInstanceCurrentCountUsingSP(numberOfTokensToDecrement) <= 0
                    && ((MultiInstanceTask)workItem.Task).MultiInstanceExitMode == EMutiInstanceExitMode.One)
                {
                    if (WFEExecutionContext.IsProcessingOnScheduler)
                        workItem.Process.createAsynchWorkitem(workItem, EAsynchWorkitemState.BatchProcessing, false);
                    else
                        workItem.Process.createAsynchWorkitem(workItem, EAsynchWorkitemState.ImmediateProcessing, true);
                }
            }
        }

        private void advanceMultiInstanceSingleTokenIfPossible(List<CWorkItem> miOneTokenList)
        {
            // Queues each cached work item whose multi-instance end the data layer allows,
            // creating a new CWorkItemDA for every work item.
            foreach (CWorkItem workItem in miOneTokenList)
            {
	            CWorkItemDA dataAccess = new CWorkItemDA();
                if (dataAccess.CanSetMultiInstanceEnded(workItem.Id))
                {
                    if (WFEExecutionContext.IsProcessingOnScheduler)
                        workItem.Process.createAsynchWorkitem(workItem, EAsynchWorkitemState.BatchProcessing, false);
                    else
                        workItem.Process.createAsynchWorkitem(workItem, EAsynchWorkitemState.ImmediateProcessing, true);
                }

            }
        }

        #endregion

        /// <summary>
        /// Does nothing unless the definition supports scopes and bCommitScope is true. Scopes
        /// queued for removal are removed and the list cleared, then the case scope commits, the
        /// history log is serialized and the scopes in use are persisted.
        /// </summary>
        private void commitScope(CProcess process, bool bCommitScope)
        {
            // Save the scopes for atomic and case
            if (process.ProcessDefinition.SupportsScopes && bCommitScope)
            {
                #region 20141204 Block Mantainer
                ArrayList al = (ArrayList)CCacheManager.OperationCache.GetData("SPERMV", "TOREMOVE");
                if (al != null)
                {
                    IEnumerator enumerator = al.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        IScopeable scopeItem = (IScopeable)enumerator.Current;
                        _scopeManager.removeScope(scopeItem);

                    }
                    al.Clear();
                }
                #endregion

                process.caseScope.commit();

                HistoryLogManager.serialize();
                _scopeManager.persistScopesInUse();
            }
        }

        /// <summary>
        /// Calls rollback of Current Scopes
        /// </summary>
        private void rollbackCurrentScopes()
        {
            // Rolls back history-log scopes only when EnableHistoryLogCache is "1". It runs at the
            // start of every rollback, even when the transaction is not owned.
            if (CSettingsFactory.Settings["EnableHistoryLogCache"] == "1")
            {
                HistoryLogManager.rollbackCurrentScopes();
            }
        }

        internal void rollBackTransaction(bool wasTransactionCreated)
        {
            rollbackCurrentScopes();

            bool bSynchronizing = CCacheManager.OperationCache.GetData("SII", "SII") != null;
            // Only an owned transaction that is not synchronizing is undone: the database rolls
            // back with false, then come the external transactions, the connector sessions, the
            // global marker, the scheduler lock and the uploaded documents.
            if (wasTransactionCreated && !bSynchronizing)
            {
                using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
                {
                    // execute rollback on only the transaction created here
                    dataProvider.Rollback(false);
                }
                CEntityManager.RollbackExternalTransactions();

				// Failures while ending connector sessions are swallowed so that the rest of the
				// rollback still runs.
				try
				{
                    ServiceLocator.GlobalLazyComponentForLegacyCode<ISapConnectorManager>.Service.EndSAPSessionsIfExist();
				}
				catch
				{
				}

                CCacheManager.OperationCache.Remove("CLSINT", "GlobalTransaction");

                if (WFEExecutionContext.IsProcessingOnScheduler == true)
                {
                    var appLock = (Prirenor.DA.AppLockObject)CCacheManager.OperationCache.GetData("MULTIINSTANCE_APPLOCK", "WKI");
                    if (appLock != null)
                    {
                        appLock.Dispose();
                        CCacheManager.OperationCache.Remove("MULTIINSTANCE_APPLOCK", "WKI");
                    }
                }

                rollBackECMPersistedUploadRecords();
	
				// Keep tracer because when rolling back must be flushed before
				WFESTracer tracer = WFESTracer.getCurrentTracer();
				// The flush must come after rollBackECMPersistedUploadRecords, which reads its
				// upload list from the cache. It also discards every pending follow-up entry, such
				// as queued asynchronous executions, so none of them run for a rolled-back
				// operation.
				CCacheManager.OperationCache.Flush();
                if(tracer!=null)
				    // Replace 'the current tracer' because the flush method removed it
				    WFESTracer.replaceCurrentTracer(tracer);
            }
        }

        /// <summary>
        /// If an asynchronous workitem with an E_DOC attachment was persisted in the thread, 
        /// fails in the trasaction and because is asynchronous with a retry logic the thread continues with the retry.
        /// The file was uploaded but fails in the asynchronous process, then retry second time, but in this case the document must be edited.
        /// There exists two options:
        /// 1.- Edit the document as a file, and this will create a SharePoint /Documentum History version
        /// 2.- Delete the document and upload a new document as a file, needing two steps in the editor: delete the ECM uploaded previously and upload the original file.
        /// </summary>
        private void rollBackECMPersistedUploadRecords()
        {
            //Deletes all ECM documents uploaded in the aborted transaction
            try
            {
                // Each key and its value, Guid.Empty when the value is null, are passed to
                // DeleteFile. Any failure is written to the event log with Information level and
                // the rollback carries on.
                var ecmUploads = (Dictionary<string, Guid?>)CCacheManager.OperationCache.GetData("ECMUploade", "ECMUploade");
                if (ecmUploads != null && ecmUploads.Count > 0)
                {
                    foreach (var ecmUpload in ecmUploads)
                    {
                        ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.ContentManager.IContentManagerFacade>.Service.DeleteFile(ecmUpload.Key, ecmUpload.Value.GetValueOrDefault());
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog($"rollBackECMPersistedUploadRecords error: {ex.Message}", EventLogEntryType.Information);
            }
        }

        private void DeletePendingObjectsInCache()
        {
            // Acts only on the scheduler. Cached work item ids are closed with a direct UPDATE,
            // and those cancelled by an event-based exclusive gateway are also given
            // idWorkItemState 13; elsewhere both lists stay in the cache.
            if (CWorkItemManagerDA.IsProcessingOnScheduler())
            {
                List<long> workitemsToDelete = (List<long>)CCacheManager.OperationCache.GetData("WITD", "WORKITEMSTODELETE");

                if (workitemsToDelete != null && workitemsToDelete.Count > 0)
                {
                   _workItemManagerDA.UpdateWorkitemsMarkedAsClosed(workitemsToDelete, false, " UPDATE WORKITEM " +
                                                  " SET wiCLOSED = 1, wiSolutionDate =  @wiSolutionDate " +
                                                  " WHERE idWorkitem = @idWorkItem", "Closed Work Item, id: ");
                }

                List<long> workitemsToCancelEventBasedGateway = (List<long>)CCacheManager.OperationCache.GetData("WICBEBEG", "WORKITEMSCANCELLEDBYEVENTBASEDEXCLUSIVEGATEWAY");

                if (workitemsToCancelEventBasedGateway != null && workitemsToCancelEventBasedGateway.Count > 0)
                {
                    _workItemManagerDA.UpdateWorkitemsMarkedAsClosed(workitemsToCancelEventBasedGateway, false, " UPDATE WORKITEM " +
                                                    " SET idWorkItemState = 13, wiClosed = 1, wiSolutionDate =  @wiSolutionDate " +
                                                    " WHERE idWorkitem = @idWorkItem", "Cancel workItem by Event Based Exclusive Gateway. Id: ");          
                }
            }
        }

        private void preOperationLoad()
        {
        }

        private void postOperationSave()
        {
        }

        public void startWFE()
		{
		}

        private CProcess createProcess(CProcessDefinition procDef, EPriority priority, ESeverity severity, int iParentProcessId, string ancestorPath,
            int iParentTaskId, Int64 idParentWorkItem, ESubProcessType subProcessType, CCredential credential, Hashtable htProperties,
            CEntity appEntity, XmlNode xmlEntities, Guid idPlan, Guid? idAdhocProcess = null)
        {
			// process is still null when preCreateProcess fires, so handlers get a null process in
			// the event args. appEntity selects the entity form of the args, otherwise the
			// hashtable form is used.
			CProcess process = null;

			// Execute before create process event
            if (preCreateProcess != null)
            {
                if (appEntity != null)
                {
                    preCreateProcess(this,
                        new CCreateProcessEventArgs(process, procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, appEntity, credential));
                }
                else
                {
                    preCreateProcess(this,
                        new CCreateProcessEventArgs(process, procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, htProperties, credential));
                }
            }

			// Create process instance, process data and create initial work items
            process = CProcessManager.createProcess(procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem,
				subProcessType, credential, String.Empty, htProperties, appEntity, xmlEntities, null, credential.idOrganizationForNewCase, idPlan, idAdhocProcess);

            // The new case id is cached under "CCID" before postCreateProcess runs, so handlers
            // already find it there.
            CCacheManager.OperationCache.Add("CCID", "0", process.Id);

			// Execute after create process event
            if (postCreateProcess != null)
            {
                if (appEntity != null)
                {
                    postCreateProcess(this,
                        new CCreateProcessEventArgs(process, procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, appEntity, credential));
                }
                else
                {
                    postCreateProcess(this,
                        new CCreateProcessEventArgs(process, procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, htProperties, credential));
                }
            }
			return process;
        }

        public CProcess CreateProcess(CProcessDefinition procDef, EPriority priority, ESeverity severity,
            int iParentProcessId, int iParentTaskId, Int64 idParentWorkItem, ESubProcessType subProcessType,
            CCredential credential, Hashtable htProperties, CEntity appEntity, XmlNode xmlEntities, IScopeable startScope)
        {
            // Same event sequence as createProcess, but hands startScope to
            // CProcessManager.CreateProcess and takes no plan or adhoc id.
            CProcess process = null;

            // Execute before create process event
            if (preCreateProcess != null)
            {
                if (appEntity != null)
                {
                    preCreateProcess(this,
                        new CCreateProcessEventArgs(process, procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, appEntity, credential));
                }
                else
                {
                    preCreateProcess(this,
                        new CCreateProcessEventArgs(process, procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, htProperties, credential));
                }
            }

            // Create process instance, process data and create initial work items
            process = CProcessManager.CreateProcess(procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem,
				subProcessType, credential, String.Empty, htProperties, appEntity, xmlEntities, null, credential.idOrganizationForNewCase, startScope);

            CCacheManager.OperationCache.Add("CCID", "0", process.Id);

            // Execute after create process event
            if (postCreateProcess != null)
            {
                if (appEntity != null)
                {
                    postCreateProcess(this,
                        new CCreateProcessEventArgs(process, procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, appEntity, credential));
                }
                else
                {
                    postCreateProcess(this,
                        new CCreateProcessEventArgs(process, procDef, priority, severity, iParentProcessId, iParentTaskId, idParentWorkItem, subProcessType, htProperties, credential));
                }
            }
            
            return process;
        }

        private bool checkForProcessRadication(CProcess p)
        {
            // A case is radicated only when it has current work items and none of them sits in an
            // End phase once work items queued for closing on the scheduler are left out. It then
            // leaves the work item stack and becomes Initiated. No work items, or one in an End
            // phase, gives false and leaves the state unchanged; a null process gives true.
            bool bRadicate = true;
            if (p != null)
            {
                if (p.CurrentWorkItems.Count > 0)
                {
                    var currentWorkItems = FilterWorkItemsClosedScheduler(p.CurrentWorkItems);
                    foreach (CWorkItem workitem in currentWorkItems)
                    {
                        if (workitem.Task.Phase.PhaseType == EPhaseType.End)
                        {
                            bRadicate = false;
                            break;
                        }
                    }
                }
                else
                {
                    bRadicate = false;
                }
                if (bRadicate)
                {
                    CLogger.removeProcessFromWorkItemStack(p.Id);
                    p.ProcessState = EProcessState.Initiated;
                }
            }

            return bRadicate;
        }

        private static ArrayList FilterWorkItemsClosedScheduler(ArrayList currentWorkItems)
        {
            // On the scheduler, a new list without the work items whose ids are cached for closing
            // is returned. Otherwise, or when nothing is cached, the same list is returned.
            if (WFEExecutionContext.IsProcessingOnScheduler)
            {
                var workitemsToDelete = CCacheManager.OperationCache.AddOrGetData("WITD", "WORKITEMSTODELETE", () => new List<long>());
                if (workitemsToDelete != null && workitemsToDelete.Any())
                {
                    currentWorkItems =
                        new ArrayList(currentWorkItems.Cast<CWorkItem>()
                            .Where(wi => !workitemsToDelete.Contains(wi.Id)).ToList());
                }
            }
            return currentWorkItems;
        }

        /// <summary>
        /// Changes the state of a given process, from those states that are considered by
        /// this function in order to re-activate a process, to state "Active" ("Enabled").
        /// </summary>
        /// <param name="p"> the process that will be checked </param>
        public static void checkForProcessActivation(CProcess p)
        {
            // Test current process state before updating it to active
            // In case of a re-active of a process

            if (p != null && p.ProcessState == EProcessState.Initiated)
            {
                // Only Initiated moves to Running; every other state, and a null process, is left
                // unchanged.
                p.ProcessState = EProcessState.Running;
            }
        }

        private void publishException(Exception ex)
        {
            // Flattens the exception into text and writes it to the event log.
            string s = UtilServer.ExtractException(ex);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(s);
        }

        public bool VerifyDeleteTemoraryFilesFlag()
        {
            CWorkflowManagerDA wfDA = new CWorkflowManagerDA();
            // Opens a data-access object for a single read and disposes it afterwards.
            bool bReturn = wfDA.VerifyDeleteTemoraryFilesFlag();
            wfDA.Dispose();
            return bReturn;
        }

        public void DisableDeleteTemporaryFilesFlag()
        {
            CWorkflowManagerDA wfDA = new CWorkflowManagerDA();
            wfDA.DisableDeleteTemporaryFilesFlag();
            wfDA.Dispose();
        }

        #endregion

        #region IObserver Members

        public void update(CObservable o, object[] args)
        {
            if (o != null)
            {
                Int64 iRealExecutorId;
                Int64 iWorkitemId;
                int iTaskId;

                // The observable is cast to CProcess. args[0] holds the event type; args[1],
                // args[2] and args[5] hold the work item id, the real executor id and the
                // transition, and ActivityStart also reads args[3] and args[4].
                CProcess process = (CProcess)o;
                // The process is persisted before the event is handled and again after it.
                process.persistProcess();

                switch ((ETaskEventType)args[0])
                {
                    case ETaskEventType.ActivityStart:
                        iWorkitemId = Convert.ToInt64(args[1]);
                        iRealExecutorId = Convert.ToInt64(args[2]);
                        iTaskId = (int)args[3];
                        ETaskType taskType = (ETaskType)args[4];
                        var transitionStart = (CTransition)args[5];
                        // Task id 0 skips the transition log on start.
                        if (iTaskId != 0)
                        {
                            CLogger.addToTransitionLog(process.Id, iTaskId, transitionStart, iWorkitemId, iRealExecutorId, process.WorkingCredential.UserId, DateTime.Now);
                        }

                        // A Completed case that gets a new activity is reopened. Plan and adhoc
                        // cases become Initiated directly; others only when
                        // checkForProcessRadication agrees. A reopened case is persisted and
                        // reloaded, and a case still Completed afterwards gets a work item stack
                        // entry.
                        if (process.ProcessState == EProcessState.Completed)
                        {
                            // Orchestration plan and adhoc processes are radicated directly
                            bool radicate = true;
                            // && binds tighter than ||, so this reads as: a plan id is set, or the
                            // adhoc id is both present and non-empty.
                            if (process.IdPlan != Guid.Empty || process.IdAdhocProcess != null && process.IdAdhocProcess != Guid.Empty)
                            {
                                radicate = true;
                                process.ProcessState = EProcessState.Initiated;
                            }
                            else
                            {
                                radicate = checkForProcessRadication(process);

                            }

                            if (radicate)
                            {
                                process.persistProcess();
                                process.reloadProcess();
                            }

                        }

                        if (process.ProcessState == EProcessState.Completed)
                        {
                            CLogger.addToWorkItemStack(process.Id, iRealExecutorId, DateTime.Now, taskType);
                        }

                        break;

                    case ETaskEventType.ActivityWaiting:
                        iWorkitemId = Convert.ToInt64(args[1]);
                        iRealExecutorId = Convert.ToInt64(args[2]);
                        var transitionEnd = (CTransition)args[5];
                        // Logs the closing transition with task id 0 and removes the case from the
                        // work item stack.
                        CLogger.addToTransitionLog(process.Id, 0, transitionEnd, iWorkitemId, iRealExecutorId, process.WorkingCredential.UserId, DateTime.Now);
                        CLogger.removeFromWorkItemStack(process.Id);
                        break;

                    default:
                        break;
                }

                process.persistProcess();
            }
        }


        #endregion

        #region AsynchWorkitem
        public CAsynchExecutionDTO getAsynchExecution(int idCase, Int64 idWorkitem)
        {
            // These asynchronous lookups load the case with a null credential.
            return AsynchBuilder.BuildDTO(CProcessManager.getProcessInstance(null, idCase).getAsynchExecutionByWorkitem(idWorkitem));
        }
        
        public DataTable getAsynchExecutionLog(int idCase, Int64 idWorkitem)
        {
            return CProcessManager.getProcessInstance(null, idCase).getAsynchExecutionByWorkitem(idWorkitem).getRetriesLog();
        }

        public DataTable getAsynchExecutionLog(Int64 idAsynchWorkitem)
        {
            return _asynchExecutionDA.getAsynchExecutionRetriesLog(idAsynchWorkitem);
        }

        private CAsynchExecutionDTO getCurrentAsynchExecutionDTO(int idCase, Int64 idAsynchWorkitem, bool bFromWS)
        {
            CProcess process = getProcessInstance(null, idCase);
            // -1 asks the process for its current asynchronous execution without naming one; any
            // other value looks up that execution.
            if (idAsynchWorkitem == -1)
            {
                return process.getCurrentAsynchExecution();
            }
            else
            {
                return process.getCurrentAsynchExecution(idAsynchWorkitem);
            }

        }
        private CAsynchExecutionDTO getCurrentAsynchExecutionDTO(Int64 idAsynchWorkitem)
        {
            // Offline executions belong to no known case, so they are read through a new, empty
            // CProcess.
            CProcess process = new CProcess();
            return process.getCurrentAsynchExecution(idAsynchWorkitem);
        }
        public CAsynchExecutionDTO getCurrentAsynchExecution(int idCase, Int64 idAsynchWorkitem)
        {
            return getCurrentAsynchExecutionDTO(idCase, idAsynchWorkitem, false);

        }

        public CAsynchExecutionDTO getCurrentAsynchExecutionOffline(Int64 idAsynchWorkitem)
        {
            return getCurrentAsynchExecutionDTO(idAsynchWorkitem);
        }
        public CAsynchExecutionDTO getCurrentAsynchExecutionFromWS(int idCase)
        {
            // Get the first asynchronous workitem based on the operation executor logic
            return getCurrentAsynchExecutionDTO(idCase, -1, true);
        }

        public void enableAsynchExecution(int idCase, Int64 idWorkitem)
        {
            // Each call asks the factory for the helper that matches SchedulerVersion at that
            // moment.
            var factory = _AsynchExecutionFactoryHelper.GetInstance(SchedulerVersion);
            factory.EnableAsynchExecution(idCase, idWorkitem);
        }

        public void enableAsynchExecution(long idAsynchWorkitem)
        {
            var factory = _AsynchExecutionFactoryHelper.GetInstance(SchedulerVersion);
            factory.EnableAsynchExecution(idAsynchWorkitem);
     
        }

        public void enableAsynchExecutions(int idWfClass, int idTask)
        {
            var factory = _AsynchExecutionFactoryHelper.GetInstance(SchedulerVersion);
            factory.EnableAsynchExecutions(idWfClass, idTask);
        }

        public void processAsynchExecution(int idCase, Int64 idWorkitem, string sSAMAccount)
        {
            // Loads the case with the credential of sSAMAccount, marks the execution for immediate
            // processing and hands it to a background task; the method returns without waiting.
            CProcess process = CProcessManager.getProcessInstance(ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(sSAMAccount) as CCredential, idCase);
            CAsynchExecution asynchWorkitem = process.getAsynchExecutionByWorkitem(idWorkitem);
            asynchWorkitem.setAsynchExecutionState(EAsynchWorkitemState.ImmediateProcessing);
            doAsynchExecutionsThread(process, new CAsynchExecution[] { asynchWorkitem });
        }

        public void processAsynchExecutionById(int idCase, Int64 idAsynchWorkitem, string sSAMAccount)
        {
            try
            {
                // A case id of 0 or below means an execution with no case, read through an empty
                // CProcess and run with a null process. Errors are logged only when Logging is
                // "1", and the pending entry is updated in finally either way.
                if (idCase > 0)
                {
                    CProcess process = CProcessManager.getProcessInstance(ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(sSAMAccount) as CCredential, idCase);
                    CAsynchExecution asynchWorkitem = process.getAsynchExecution(idAsynchWorkitem, process);
                    asynchWorkitem.setAsynchExecutionState(EAsynchWorkitemState.ImmediateProcessing);
                    doAsynchExecutionsThread(process, new CAsynchExecution[] { asynchWorkitem });
                }
                else
                {
                    CProcess process = new CProcess();
                    CAsynchExecution asynchWorkitem = process.getAsynchExecution(idAsynchWorkitem, null);
                    asynchWorkitem.setAsynchExecutionState(EAsynchWorkitemState.ImmediateProcessing);
                    doAsynchExecutionsThread(null, new CAsynchExecution[] { asynchWorkitem });
                }
            }
            catch (Exception ex)
            {
                if (ConfigurationManager.AppSettings["Logging"] != null && ConfigurationManager.AppSettings["Logging"] == "1") publishException(ex);
            }
            finally
            {
                CWorkItemManager.updatePendingAsynchExecution(idAsynchWorkitem);
            }
        }

        
        public void deleteAsynchExecutions(int idCase)
        {
            CProcessManager.getProcessInstance(null, idCase).deleteAsynchExecutions();
        }

        /// <summary>
        /// Return an enum wiht the possible member of the pending async workitems based in operation executors
        /// </summary>
        public DataTable getPendingAsynchExecutions()
        {
            return CWorkItemManager.getPendingAsynchExecutions();
        }

        /// <summary>
        /// Return an enum wiht the possible member of the pending async workitems based in operation executors
        /// </summary>
        public DataTable getDisabledAsynchExecutions()
        {
            return CWorkItemManager.getDisabledAsynchExecutions();
        }

        public DataTable getDisabledAsynchExecutionsAll()
        {
            return CWorkItemManager.getDisabledAsynchExecutionsAll();
        }

        public DataTable getDisabledAsynchExecutionsByTask()
        {
            return CWorkItemManager.getDisabledAsynchExecutionsByTask();
        }

        public void FixLostAsynchExecutions()
        {
            CWorkItemManager.FixLostAsynchExecutions();
        }

        public void FixLostAsynchExecutionsBy(int schedulerId)
        {
            CWorkItemManager.FixLostAsynchExecutionsBy(schedulerId);
        }

        public int getProcessWfClassFromSubProcessCaseId(int idCase)
        {
            return CWorkItemManager.getProcessWfClassFromSubProcessCaseId(idCase);
        }

        public void doAsynchExecution(CCredential credential, int idCase, Int64 idWorkItem, bool throwException)
        {
            var process = getProcessInstance(credential, idCase);
            var asynchExecution = process.getAsynchExecution(idWorkItem);
            // Does nothing when the case has no asynchronous execution for that work item.
            if (asynchExecution != null)
            {
                doAsynchExecution(process, asynchExecution, throwException);
            }
        }

        public void doAsynchExecutionsJob(CCredential credential, Boolean keepProcessing = true)
        {
            // Polling loop for the older scheduler. Every pending row is processed; when a poll
            // finds nothing and keepProcessing is true, the thread sleeps for the configured
            // interval. Errors go to the event log and the loop continues; with keepProcessing
            // false it makes a single pass.
            do
            {
                try
                {
                    DataTable pendingAsynchExecutions = CWorkItemManager.getPendingAsynchExecutions();

                    if (pendingAsynchExecutions != null)
                    {
                        // Do every asynch execution
                        foreach (DataRow row in pendingAsynchExecutions.Rows)
                        {
                            doAsynchSimpleExecutionJob(credential, row);
                        }
                    }
                    // Sleeps for a while if there is none asynch execution to do.
                    if ((pendingAsynchExecutions == null || pendingAsynchExecutions.Rows.Count == 0) && keepProcessing)
                        System.Threading.Thread.Sleep(GetAsynchWorkitemThreadWaitInterval());
                }
                catch (Exception exception)
                {
                    var message = UtilServer.ExtractException(exception);
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), message);
                }
            } while (keepProcessing);
        }

        public void DoAsynchExecutionsJob(PerformContext backgroundJobContext, AsynchWorkitemVO asynchWorkitemInfo)
        {
            CancellationTokenSource cancellationToken = new CancellationTokenSource();
            // The VO's Timeout is in seconds, or 600 when it is 0 or less. Timeout 30 gives a
            // 30000 ms cancellation, after which the worker thread is aborted if it is still
            // alive.
            int timeout = asynchWorkitemInfo.Timeout > 0 ? (int)asynchWorkitemInfo.Timeout : 600;
            cancellationToken.CancelAfter(timeout * 1000);
            Exception doAsynchException = null;

            // The work runs on its own background thread, which copies the caller's cultures, so
            // it can be aborted on timeout; any exception is captured and rethrown after Join.
            Thread processThread = new Thread(() =>
            {
                try
                {
                    // KeepCompatibilityWithScheduler1 selects the path that runs through
                    // doAsynchExecution. Otherwise RunAsynchExecution drives retries through the
                    // job's parameters.
                    if (CSettingsFactory.GetBoolean("KeepCompatibilityWithScheduler1", false))
                    {
                        DoAsynchExecutionPrirenorJob(asynchWorkitemInfo, GetSchedulerCredentials());
                    }
                    else
                    {
                        DoAsynchExecutionBackgroundJob(backgroundJobContext, asynchWorkitemInfo, GetSchedulerCredentials());
                    }
                }
                catch (Exception ex)
                {
                    doAsynchException = ex;
                }
            });
            processThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            processThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            processThread.IsBackground = true;
            processThread.Start();

            cancellationToken.Token.Register(() =>
            {
                if (processThread != null && processThread.IsAlive)
                {
                    processThread.Abort();
                }
            });

            // Join blocks until the worker ends, either finishing normally or being aborted by the
            // cancellation callback.
            processThread.Join();

            if (doAsynchException != null) {
                throw doAsynchException;
            }

        }

        /// <summary>
        /// Loads the credentials used to run the asynchronous jobs: the admin credential when no remote user is configured,
        /// otherwise the credential of the configured remote user.
        /// </summary>
        private static CCredential GetSchedulerCredentials()
        {
            var remoteUser = CSettingsFactory.Settings["REMOTE_USER"];

            CCredential credential;
            var services = ServiceLocator
                .GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;

            if (string.IsNullOrEmpty(remoteUser)) // Workflow agent mode
            {
                credential = services.LoadAdmonCredential() as CCredential;
            }
            else // IIS ASP .NET
            {
                // The authentication service splits REMOTE_USER into domain and user name.
                var domain = services.ExtractDomain(remoteUser);
                var username = services.ExtractUsername(remoteUser);
                credential = services.LoadCredential(domain, username) as CCredential;
            }

            return credential;
        }

        private void DoAsynchExecutionPrirenorJob(AsynchWorkitemVO asynchWorkitemInfo, CCredential credential)
        {
            try
            {
                CAsynchExecution asynchVO;
                CProcess process = null;
                // With a case id, the execution is read from the case; without one, it is built
                // from the VO with a null process. A missing execution, or a case that no longer
                // has the work item, ends the job quietly.
                if (asynchWorkitemInfo.IdCase != null)
                {
                    process = CProcessManager.getProcessInstance(credential, (int)asynchWorkitemInfo.IdCase);
                    asynchVO = process.getAsynchExecution(asynchWorkitemInfo.IdAsynchWorkItem);
                }
                else
                {
                    asynchVO = CAsynchExecutionFactory.createAsynchExecution(asynchWorkitemInfo, process);
                }

                if (asynchVO == null)
                {
                    return;
                }

                if (process != null && process.getWorkItemById(asynchVO.IdWorkitem) == null)
                {
                    return;
                }

                try
                {
                    if (process != null)
                    {
                        // Marks the case as processing asynchronous executions before the run.
                        process.ProcessingAsynchExecutions = true;
                    }
                    doAsynchExecution(process, (CAsynchExecution)asynchVO, true);
                }
                catch (Exception ex)
                {
                    if (ConfigurationManager.AppSettings["Logging"] != null && ConfigurationManager.AppSettings["Logging"] == "1") publishException(ex);
                    throw;
                }
            }
            catch (Exception exception)
            {
                var message = UtilServer.ExtractException(exception);
                Trace.TraceError("Error: " + message);
                throw;
            }
        }

        private void DoAsynchExecutionBackgroundJob(PerformContext backgroundJobContext, AsynchWorkitemVO asynchWorkitemInfo, CCredential credential)
        {
            try
            {
                CAsynchExecution asynchVO;
                CProcess process = null;
                // A case id is required on this path. A case whose work item is gone ends the job
                // quietly.
                if (asynchWorkitemInfo.IdCase != null)
                {
                    process = CProcessManager.getProcessInstance(credential, (int)asynchWorkitemInfo.IdCase);
                    if (process != null)
                    {
                        if (process.getWorkItemById((long)asynchWorkitemInfo.IdWorkItem) == null)
                        {
                            return;
                        }
                        process.ProcessingAsynchExecutions = true;
                    }
                }
                else
                {
                    throw new InvalidOperationException("Cannot process async task with id = " + asynchWorkitemInfo.IdTask + " because the asynch workitem info contains no idCase");
                }

                // IdAsynchWorkItem -1 means the VO has no execution row. A retried job finds the
                // row id that an earlier failure saved in its "idAsyncWorkitem" parameter, and a
                // first run builds the execution from the VO.
                if (asynchWorkitemInfo.IdAsynchWorkItem == -1)
                {
                    long? asynchWorkitemId = backgroundJobContext.GetJobParameter<long?>("idAsyncWorkitem");
                    if (asynchWorkitemId != null)
                    {
                        asynchVO = process.getAsynchExecution((long)asynchWorkitemId);
                    }
                    else
                    {
                        asynchVO = CAsynchExecutionFactory.createAsynchExecution(asynchWorkitemInfo, process);
                    }
                }
                else
                {
                    asynchVO = process.getAsynchExecution(asynchWorkitemInfo.IdAsynchWorkItem);
                }

                try
                {
                    RunAsynchExecution(backgroundJobContext, process, (CAsynchExecution)asynchVO, new ExecutionContext { ThrowException = true });
                }
                catch (Exception ex)
                {
                    if (ConfigurationManager.AppSettings["Logging"] != null && ConfigurationManager.AppSettings["Logging"] == "1") publishException(ex);
                    throw;
                }
            }
            catch (Exception exception)
            {
                var message = UtilServer.ExtractException(exception);
                Trace.TraceError("Error: " + message);
                throw;
            }
        }

        private void RunAsynchExecution(PerformContext backgroundJobContext, CProcess process, CAsynchExecution asynchExecution, ExecutionContext context)
        {
            IAsynchExecution asynchExecutor = CAsynchExecutionFactory.createAsynchExecutor(asynchExecution, process);
            CAsynchExecutionDA.AsynchExecutionStateVO asynchExecutionStateVO = new CAsynchExecutionDA.AsynchExecutionStateVO();
            DiagnosticEvent diagnosticEvent = new BATime("PrirenorOperation")
                .Define("Operation", "AsynchronousTask")
                .Define("AWI", asynchExecution.Id.ToString())
                .Define("AsynchType", asynchExecution.Type.ToString());
            try
            {
                // The retry interval is 2 when the execution has no asynchronous task.
                int retryInterval = asynchExecution.AsynchTask != null ? asynchExecution.AsynchTask.RetryInterval : 2;
                asynchExecutionStateVO.ProcessDate = new CAsynchExecutionDA.NextProcessDateInfo(System.DateTime.Now, retryInterval);
                try
                {
                    internal_doAsynchExecution(process, asynchExecution, asynchExecutor, context);
                }
                catch (Exception ex)
                {

                    // Retried once on an Oracle unique-constraint error wrapped around an
                    // OracleException; any other exception is rethrown.
                    if (ex.Message.IndexOf("ORA-00001") >= 0 && ex.InnerException.GetType().FullName.Contains("OracleException"))
                    {
                        internal_doAsynchExecution(process, asynchExecution, asynchExecutor, context);
                    }
                    else
                    {
                        throw;
                    }
                }
                // Only executions with a database row, Id greater than -1, record success: retries
                // are incremented and the state set to Proccessed.
                if (asynchExecution.Id > -1)
                {
                    asynchExecutionStateVO.CurrentRetries = (asynchExecution.CurrentRetries + 1);
                    asynchExecution.setAsynchExecutionState(asynchExecutionStateVO, EAsynchWorkitemState.Proccessed, true);
                    asynchExecution.addAsynchExecutionRetry(asynchExecution.SUCESSFUL_MESSAGE);
                }
                diagnosticEvent.Define("Status", "success");
            }
            catch (PrireNor.Web.Interfaces.Integration.Exception.ClosedWorkItemException)
            {
                // A ClosedWorkItemException ends the job without recording success or failure.
                return;
            }
            catch (Exception ex)
            {
                if (process != null)
                {
                    ExtendedLog.End("doWorkItem", process.Id);
                }
                string errorMessage;
                // Thread aborts and cancellations, such as those raised by the timeout in
                // DoAsynchExecutionsJob, get the timeout message. Other errors are written to the
                // event log with case and work item ids.
                if (CAutomaticTask.IsThreadAbortException(ex) || ex.Message.IndexOf("Thread was being aborted") != -1 || ex is OperationCanceledException || ex is ThreadAbortException)
                {
                    errorMessage = String.Format(CResources.GetResourceString("CAsynchWorkitem_Timeout", "The Asynch workitem has timed out, Workitem id {0}"), asynchExecution.IdWorkitem);
                }
                else
                {
                    errorMessage = ex.Message;
                    var errorAsynchLog = "----- ASYNC EXECUTION FAILED ----- " + Environment.NewLine +
                                             string.Format("Case ID: {0}" + Environment.NewLine, asynchExecution.Process.Id) +
                                             string.Format("Workitem: {0}" + Environment.NewLine, asynchExecution.IdWorkitem) +
                                             UtilServer.ExtractException(ex);
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorAsynchLog);
                }
                // Failures are recorded once the job's RetryCount parameter reaches
                // NumberOfRetries. With NumberOfRetries 2, failures seen at RetryCount 0 or 1 are
                // only rethrown, and from 2 on they are recorded and RetryCount is increased.
                int backgroundJobRetryCount = backgroundJobContext.GetJobParameter<int>("RetryCount");
                if (backgroundJobRetryCount >= asynchExecution.NumberOfRetries)
                {
                    CAsynchExecutionDA asynchExecutionDA = new CAsynchExecutionDA();
                    long idAsynchronousWorkitem = asynchExecution.Id;
                    var newState = asynchExecution.BackgroundJobId != null ? EAsynchWorkitemState.QueuedForInmediateProcessing : EAsynchWorkitemState.BatchProcessing;
                    // Without a row, one is created with the new state and its id saved on the
                    // job. With a row, the row is disabled and given the new state.
                    if (idAsynchronousWorkitem == -1)
                    {
                        idAsynchronousWorkitem = asynchExecutionDA.CreateAsynchWorkitemLog(
                            asynchExecution.IdWorkitem, asynchExecution.AsynchTask.Id, asynchExecution.Process.Id, newState,
                            asynchExecutionStateVO.ProcessDate.LastProcessDate, backgroundJobRetryCount + 1, backgroundJobContext.BackgroundJob.Id);

                        backgroundJobContext.SetJobParameter("idAsyncWorkitem", idAsynchronousWorkitem);
                    }
                    else
                    {
                        // When the job count and the row count agree, the row gets the job count
                        // plus one; otherwise its own count is incremented. Job 2 with row 2 gives
                        // 3; job 2 with row 5 gives 6.
                        asynchExecutionStateVO.CurrentRetries = backgroundJobRetryCount == asynchExecution.CurrentRetries ?
                            backgroundJobRetryCount + 1 : (asynchExecution.CurrentRetries + 1);
                        asynchExecutionStateVO.Enabled = false;
                        asynchExecution.setAsynchExecutionState(asynchExecutionStateVO, newState, true);
                    }
                    backgroundJobContext.SetJobParameter("RetryCount", backgroundJobRetryCount + 1);
                    asynchExecutionDA.addAsynchExecutionRetry(idAsynchronousWorkitem, errorMessage);
                }
                diagnosticEvent.Define("Status", "failed");
                diagnosticEvent.Define("Error", ex.ToString());
                // The failure is rethrown wrapped in an AsynchWorkitemException only when the
                // context asks for it.
                if (context.ThrowException)
                {
                    throw new AsynchWorkitemException(BaseApplicationException.ENumberError.asynchWorkitemError, errorMessage, ex);
                }
            }
            finally
            {
                if (diagnosticEvent != null)
                {
                    diagnosticEvent.Dispose();
                }
            }
        }

        /// <summary>
        /// Do asynch simple execution used by the scheduler
        /// </summary>
        /// <param name="credential">Prirenor credentials for operation executor</param>
        /// <param name="drPending">Data row retorned by DA layer asyn execution </param>
        public void doAsynchSimpleExecutionJob(CCredential credential, DataRow drPending)
        {
            // Execute asynch execution
            Int64 idAsynchWorkitem = Convert.ToInt64(drPending["idAsynchWorkitem"]);

            // A row with a case reads the execution from that case and skips it when it is gone. A
            // row with only a workflow class builds an execution without a case, and a row with
            // neither throws.
            CAsynchExecution asynchVO;
            CProcess process = null;
            if (drPending["idCase"] != DBNull.Value)
            {
                process = CProcessManager.getProcessInstance(credential, Convert.ToInt32(drPending["idCase"]));
                asynchVO = process.getAsynchExecution(idAsynchWorkitem);
                if (asynchVO == null)
                {
                    return;
                }
            }
            else if (drPending["idWFClass"] != DBNull.Value)
            {
                asynchVO = CAsynchExecutionFactory.createAsynchExecution(drPending, process);
            }
            else
            {
                throw new InvalidOperationException("Cannot process async execution with id = " + idAsynchWorkitem + " because the row contains no idCase");
            }

            performAsyncExecutionFromScheduler(asynchVO);
        }

        /// <summary>
        /// Do the execution for the asynch task in the current thread, i.e. in the scheduler
        /// thread.
        /// </summary>
        /// <param name="asynchExecution">Asynchronous execution</param>
        public void performAsyncExecutionFromScheduler(CAsynchExecution asynchExecution)
        {
            // Runs the controller on a new background thread and blocks on Join until it ends.
            // Errors are logged only when Logging is "1", and are otherwise swallowed.
            try
            {
                CProcess process = asynchExecution.Process;
                if (process != null)
                {
                    process.ProcessingAsynchExecutions = true;
                }

                CAsynchControllerThread asynchController = new CAsynchControllerThread(process, new CAsynchExecution[] { asynchExecution }, this);
                var currentCulture = Thread.CurrentThread.CurrentCulture;
                var currentUICulture = Thread.CurrentThread.CurrentUICulture;
                var thread = new Thread(new ThreadStart(asynchController.run));
                thread.IsBackground = true;
                thread.Start();
                thread.Join();
            }
            catch (Exception ex)
            {
                if (ConfigurationManager.AppSettings["Logging"] != null && ConfigurationManager.AppSettings["Logging"] == "1") publishException(ex);
            }
        }

        public void DeletePendingAsynchExecution(Int64 idAsynchExecution)
        {
            CWorkItemManager.updatePendingAsynchExecution(idAsynchExecution);
        }


        private static int GetAsynchWorkitemThreadWaitInterval()
        {
            // The cast is applied before the multiplication, so the setting is truncated to whole
            // seconds first: "2.7" gives 2 × 1000 = 2000 milliseconds.
            return (int) Convert.ToDouble(CSettingsFactory.Settings["PrireNorSchedulerInterval"])*1000;
        }

        private bool RequiresImmediateProcessing(CAsynchExecution asyncExecution)
        {
            // && binds tighter than ||. An execution runs right away if its state is
            // ImmediateProcessing, or if the feedback setting is on and the call is not on the
            // scheduler. A BatchProcessing execution outside the scheduler therefore runs
            // immediately only when that setting is "1".
            return WFEExecutionContext.IsProcessingOnScheduler == false && SHOW_FEEDBACK_ALWAYS_FOR_ASYNC_SUBPROCESS
                           || asyncExecution.State == EAsynchWorkitemState.ImmediateProcessing;
            
        }

        /// <summary>
        /// Do the asynch task execution based on a separated thread.
        /// </summary>
        /// <returns>Indicates wether there are some asynchronous transactions pending to process</returns>
        private bool processAsynchExecutions(CProcess process)
        {
            // Under Hangfire, delayed actions run and queued background work items are enqueued as
            // jobs first. Cached executions that are not yet processing and need immediate
            // handling then run together on a background task; the return value, also stored on
            // the process, says whether any were started.
            if (SchedulerVersion == ESchedulerType.Hangfire)
            {
                // Check if delayed actions exists to process them on commit
                ServiceLocator.GlobalLazyComponentForLegacyCode<IWFEDelayedActions>.Service.Execute();

                var asynchWIList = (List<AsynchWorkitemVO>)CCacheManager.OperationCache.GetData("AWI", "AWBackgroundList");

                if (asynchWIList != null)
                {
                    publishAsynchWIMessage(asynchWIList, process);
                }
            }

            List<CAsynchExecution> asynchList = (List<CAsynchExecution>)CCacheManager.OperationCache.GetData("AWI", "ArrayList");

            if (asynchList == null)
                return false;
            List<CAsynchExecution> asynchWorkitemsToProcess = new List<CAsynchExecution>();
            bool bReturn = false;

            foreach (CAsynchExecution asyncExecution in asynchList)
            {
                // Check whether the immediate processing is required.
                if (!asyncExecution.Processing && RequiresImmediateProcessing(asyncExecution))
                {
                    asynchWorkitemsToProcess.Add(asyncExecution);
                    bReturn = true;
                }
            }

            if (asynchWorkitemsToProcess.Count > 0)
            {
                // The log transaction is committed before the background task starts.
                PrireNor.Log.CLogManager.getInstance().commitLogTransaction();
                doAsynchExecutionsThread(process, asynchWorkitemsToProcess.ToArray());
            }

            if (process != null)
            {
                 process.ProcessingAsynchExecutions = bReturn;
            }

            return bReturn;
        }

		#region Complex Gateway Behavior

		#region Complex Gateway Task - Close

	    private void CloseWorkitemsWithTransitionCounted(CProcess process)
		{
            // Reads the join task ids cached under "TRACOUNCLO" for this case and closes their
            // transition-counted work items before the database commit.
            var taskToVerify = GetJoinTaskFromOperationalCache("TRACOUNCLO", process);

            if (taskToVerify != null)
            {
                var workitems = GetTaskWorkitemsUsingFunction(process, taskToVerify, idTask => CWorkItemManager.GetWorkItemsWithTransitionCounted(process, idTask, true));

                // The id text is built only for the diagnostic event; an empty list gives an empty
                // string.
                var workitemsString = workitems.Aggregate<CWorkItem, StringBuilder, String>
                    (null, (acc, val) => acc == null ? new StringBuilder("(") : acc.Append(val.Id).Append(","), acc => acc != null ? acc.Append(")").ToString() : String.Empty);

                using (
                    new BATime("Gate")
                        .Define("GateType", "ComplexGate")
                        .Define("Case", process.Id)
                        .Define("Event", "ClosingWorkitemsForComplexGate")
                        .Define("Workitems", workitemsString)
                        .Define("OnScheduler", WFEExecutionContext.IsProcessingOnScheduler)
                    )
                {
                    // The work item ids are closed with a direct UPDATE, and only when the list is
                    // not empty.
                    var workitemsToClose = UpdateWorkitemsToClose(workitems);
                    if (workitemsToClose.Count > 0)
                        _workItemManagerDA.UpdateWorkitemsMarkedAsClosed(
                            workitemsToClose, false,
                            " UPDATE WORKITEM " +
                            " SET wiCLOSED = 1, wiSolutionDate =  @wiSolutionDate " +
                            " WHERE idWorkitem = @idWorkItem", "Closed Work Item, id: ");
                }
            }
		}


        private void UpdateTransitionCountedtoClosedWorkitems(CProcess process)
		{
            // When this case has no "CLOWITOUPTRCOUNT" entry, its parent case is checked
            // recursively. A case that has entries updates the transition counts of its join
            // tasks' work items.
            var taskToVerify = GetJoinTaskFromOperationalCache("CLOWITOUPTRCOUNT", process);

            if (taskToVerify == null && process.ParentProcessId != 0)
            {
                UpdateTransitionCountedtoClosedWorkitems(process.getParentProcess());
            }

            if (taskToVerify != null)
            {
                var workitems = GetTaskWorkitemsUsingFunction(process, taskToVerify, idTask => CWorkItemManager.GetWorkItemsWithTransitionCounted(process, idTask, false));

                var workitemsToUpdate = SelectWorkitemsToUpdate(workitems);
                if (workitemsToUpdate.Count > 0)
                    _workItemManagerDA.UpdateTransitionCountedtoClosedWorkitems(workitemsToUpdate);

            }
		}


        private static List<int> GetJoinTaskFromOperationalCache(string prefix, CProcess process)
        {
            // The cache entry is keyed by prefix and case id; null means nothing is pending for
            // that case.
            return (List<int>)CCacheManager.OperationCache.GetData(prefix, process.Id.ToString());
        }

        private static List<CWorkItem> GetTaskWorkitemsUsingFunction(CProcess process, List<int> taskToVerify, Func<int, List<CWorkItem>> searchFunction)
        {
            // Collects the work items found for each task id, in task order.
            var workitemsA = new List<CWorkItem>();

            foreach (var idTask in taskToVerify)
            {
                var workitems = searchFunction(idTask);
                workitemsA.AddRange(workitems);
            }
            return workitemsA;
        }

        private List<long> UpdateWorkitemsToClose(List<CWorkItem> taskWorkitems)
        {
            // Work items that are neither Active nor Inactive are marked Completed, given a
            // calendar duration from entry date to now with no organization or user preference,
            // and persisted. Every work item, whatever its state, goes into the list closed by the
            // UPDATE.
            List<long> workitemsToClose = new List<long>();
            foreach (CWorkItem workItem in taskWorkitems)
            {
                if (workItem.WorkItemState != EWorkItemState.Active && workItem.WorkItemState != EWorkItemState.Inactive)
                {
                    workItem.WorkItemState = EWorkItemState.Completed;
                    CalendarFacade calendar = new CalendarFacade();
                    COrganization organization = null;
                    CUserPreference userPreference = null;

                    workItem.Duration = Convert.ToInt32(calendar.EfectiveDuration(workItem.EntryDate, DateTime.Now, organization, userPreference));
                    workItem.persistWorkItem(false);
                }

                workitemsToClose.Add(workItem.Id);
            }

            return workitemsToClose;
        }

        private List<long> SelectWorkitemsToUpdate(List<CWorkItem> taskWorkitems)
        {
            // Only collects the ids, without changing any work item.
            List<long> workitemsToUpdate = new List<long>();

            foreach (CWorkItem workItem in taskWorkitems)
            {
                workitemsToUpdate.Add(workItem.Id);
            }

            return workitemsToUpdate;
        }

		#endregion

		#endregion

        private void publishAsynchWIMessage(List<AsynchWorkitemVO> asynchWIList, CProcess process)
        {
            // In compatibility mode an execution object is built first, so a job id can be stored
            // on it, or a failure recorded and the execution disabled. Otherwise nothing is stored
            // on success, and a failure creates a Disabled execution row holding the error.
            foreach (var asynchWorkitem in asynchWIList)
            {
                CAsynchExecution asyncWI = null;
                
                if (CSettingsFactory.GetBoolean("KeepCompatibilityWithScheduler1", false))
                {
                    asyncWI = CAsynchExecutionFactory.createAsynchExecution(asynchWorkitem, process);

                    try
                    {
                        var jobId = _schedulerExecution.EnqueueJob<IWFBackgroundExecution>(srv => srv.DoAsynchExecutionsJob(null, asynchWorkitem));
                        // An empty job id means the scheduler did not register the job; this is
                        // recorded as a retry message, not as an error.
                        if (jobId != null && jobId.Length > 0)
                        {
                            asyncWI.setBackgroundJob(jobId);
                        }
                        else
                        {
                            asyncWI.addAsynchExecutionRetry("The background job was not registered on HangFire server.");
                        }
                    }
                    catch (Exception e)
                    {
                        asyncWI.disableAsynchExecution();
                        var errorMessage = e.Message;
                        var errorAsynchLog = "----- ASYNC EXECUTION FAILED ----- " + Environment.NewLine +
                                      string.Format("Case ID: {0}" + Environment.NewLine, asynchWorkitem.IdCase) +
                                      string.Format("Workitem: {0}" + Environment.NewLine, asynchWorkitem.IdWorkItem) +
                                      UtilServer.ExtractException(e);

                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorAsynchLog);

                        asyncWI.addAsynchExecutionRetry(errorMessage);
                        continue;
                    }
                }
                else
                {
                    try
                    {
                        var jobId = _schedulerExecution.EnqueueJob<IWFBackgroundExecution>(srv => srv.DoAsynchExecutionsJob(null, asynchWorkitem));
                        // An empty job id is turned into an exception so it follows the same
                        // failure path as an enqueue error.
                        if (jobId == null || jobId.Length == 0)
                        {
                            throw new Exception("The background job was not registered on HangFire server.");
                        }
                    } 
                    catch(Exception e)
                    {
                        var asyncExecutionDA = new CAsynchExecutionDA();
                        string errorMessage = e.Message;
                        var errorAsynchLog = "----- ASYNC EXECUTION FAILED ----- " + Environment.NewLine +
                                                 string.Format("Case ID: {0}" + Environment.NewLine, asynchWorkitem.IdCase) +
                                                 string.Format("Workitem: {0}" + Environment.NewLine, asynchWorkitem.IdWorkItem) +
                                                 UtilServer.ExtractException(e);

                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorAsynchLog);

                        var asyncID = asyncExecutionDA.CreateAsynchWorkitemLog((long)asynchWorkitem.IdWorkItem,
                             (int)asynchWorkitem.IdTask, (int)asynchWorkitem.IdCase,
                            EAsynchWorkitemState.Disabled, null, 0, null);

                        asyncExecutionDA.addAsynchExecutionRetry(asyncID, errorMessage);                       
                    }
                }
            }
        }
        #region DoAsynch
        internal void doAsynchExecutions(CProcess process, CAsynchExecution[] asynchWorkitems)
        {
            // Runs the executions one after another with bThrowException true, so the first
            // failure stops the rest.
            for (int i = 0; i < asynchWorkitems.Length; i++)
            {
                CAsynchExecution asynchVO = asynchWorkitems[i];
                doAsynchExecution(process, asynchVO, true);
            }
        }

        public void doAsynchExecution(CProcess process, CAsynchExecution asynchExecution, Boolean bThrowException)
        {
            doAsynchExecution(process, asynchExecution, new ExecutionContext { ThrowException = bThrowException });
        }
    
        internal void doAsynchExecution(CProcess process, CAsynchExecution asynchExecution, ExecutionContext context)
        {
            IAsynchExecution asynchExecutor = CAsynchExecutionFactory.createAsynchExecutor(asynchExecution, process);

            CAsynchExecutionDA.AsynchExecutionStateVO asynchExecutionStateVO = new CAsynchExecutionDA.AsynchExecutionStateVO();

            DiagnosticEvent diagnosticEvent = new BATime("PrirenorOperation")
                .Define("Operation", "AsynchronousTask")
                .Define("AWI", asynchExecution.Id.ToString())
                .Define("AsynchType", asynchExecution.Type.ToString());
            try
            {
                // Set processing state
                asynchExecutionStateVO = asynchExecution.setProcessingAndEnabledState(asynchExecutionStateVO, true, true);
                asynchExecution.SynchronizeDB(asynchExecutionStateVO, true);
                asynchExecutionStateVO = new CAsynchExecutionDA.AsynchExecutionStateVO();
                // Do the execution
                try
                {
                    try
                    {
                        internal_doAsynchExecution(process, asynchExecution, asynchExecutor, context);
                    }
                    catch (Exception ex)
                    {

                        if (ex.Message.IndexOf("ORA-00001") >= 0 && ex.InnerException.GetType().FullName.Contains("OracleException"))
                        {
                            internal_doAsynchExecution(process, asynchExecution, asynchExecutor, context);
                        }
                        else
                        {
                            throw;
                        }
                    }

                }
                catch (PrireNor.Web.Interfaces.Integration.Exception.ClosedWorkItemException)
                { }

                // Finished OK, set closed status and update retries
                asynchExecutionStateVO = asynchExecution.setAsynchExecutionState(asynchExecutionStateVO, EAsynchWorkitemState.Proccessed, false);
                // A ClosedWorkItemException is swallowed just above, so such a run is also
                // recorded as Proccessed with the success message.
                asynchExecution.addAsynchExecutionRetry(asynchExecution.SUCESSFUL_MESSAGE);
                diagnosticEvent.Define("Status", "success");
            }
            catch (Exception ex)
            {
                if (process != null)
                {
                    ExtendedLog.End("doWorkItem", process.Id);
                }

                // Set disabled status if maximum number of executions has been reached
                string exceptionMessage;
                if (CAutomaticTask.IsThreadAbortException(ex) || ex.Message.IndexOf("Thread was being aborted") != -1 || ex is OperationCanceledException || ex is ThreadAbortException)
                {
                    exceptionMessage = String.Format(CResources.GetResourceString("CAsynchWorkitem_Timeout", "The Asynch workitem has timed out, Workitem id {0}"), asynchExecution.IdWorkitem);
                }
                else
                {
                    exceptionMessage = ex.Message;
                    var errorAsynchLog = "----- ASYNC EXECUTION FAILED ----- " + Environment.NewLine + UtilServer.ExtractException(ex);

                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorAsynchLog);
                }

                // Retries are exhausted once CurrentRetries exceeds NumberOfRetries, and the
                // execution is then disabled; with NumberOfRetries 3 that happens at
                // CurrentRetries 4. Otherwise, under Hangfire, a new job is enqueued with the
                // task's retry settings, and the state becomes QueuedForInmediateProcessing when a
                // background job id is set, or BatchProcessing when not.
                if (asynchExecution.CurrentRetries > asynchExecution.NumberOfRetries)
                {
                    asynchExecutionStateVO = asynchExecution.disableAsynchExecution(asynchExecutionStateVO);
                }
                else
                {
                    #region SchedulerVersion

                    if (SchedulerVersion == Prirenor.Interfaces.Jobs.ESchedulerType.Hangfire)
                    {
                        var asyncWI = new AsynchWorkitemVO
                        {
                            IdAsynchWorkItem = asynchExecution.Id,
                            CreationDate = DateTime.Now,
                            IdCase = asynchExecution.Process.Id,
                            IdWorkItem = asynchExecution.IdWorkitem,
                            IdTask = asynchExecution.AsynchTask.Id,
                            NumberOfRetries = asynchExecution.AsynchTask.NumberOfRetries,
                            RetryInterval = asynchExecution.AsynchTask.RetryInterval,
                            State = (int)EAsynchWorkitemState.QueuedForInmediateProcessing,
                            Timeout = asynchExecution.AsynchTask.TimeoutSeconds,
                            TimeoutSeconds = asynchExecution.AsynchTask.TimeoutSeconds,
                            Priority = (int)asynchExecution.AsynchTask.Priority
                        };

                        _schedulerExecution.EnqueueJob<IWFBackgroundExecution>(srv => srv.DoAsynchExecutionsJob(null, asyncWI));
                    }

                    #endregion

                    EAsynchWorkitemState newState = asynchExecution.BackgroundJobId != null ? EAsynchWorkitemState.QueuedForInmediateProcessing : EAsynchWorkitemState.BatchProcessing;
                    asynchExecutionStateVO = asynchExecution.setAsynchExecutionState(asynchExecutionStateVO, newState, true);
                }

                // Every failure is added to the retries log with its message, whether or not
                // retries are exhausted.
                asynchExecution.addAsynchExecutionRetry(exceptionMessage);
                diagnosticEvent.Define("Status", "failed");
                diagnosticEvent.Define("Error", ex.ToString());
                if (context.ThrowException)
                {
                    throw new AsynchWorkitemException(BaseApplicationException.ENumberError.asynchWorkitemError, exceptionMessage, ex);
                }
               
            }
            finally
            {
                // Update processing state
                asynchExecutionStateVO = asynchExecution.setProcessingState(asynchExecutionStateVO, false);
                asynchExecution.SynchronizeDB(asynchExecutionStateVO, false);
                if (diagnosticEvent != null)
                {
                    diagnosticEvent.Dispose();
                }
            }

        }

        private void internal_doAsynchExecution(CProcess process, CAsynchExecution asynchVO, IAsynchExecution asynchExecution, ExecutionContext context)
        {
            bool? wasTransactionCreated = null;
            try
            {
                // Process execution is contained among other things, in the operation
                // cache, which is a global object for the server.
                initCache();

                if (process != null)
                {
                    ExtendedLog.Start("doWorkItem processId=\"" + process.Id + "\"");
                }

                if (process != null)
                {
                    CCacheManager.OperationCache.Add("CCID", "0", process.Id);
                }

                preOperationLoad();
                wasTransactionCreated = beginTransaction();
                // The "ISASYNCHRONOUS" marker stays in the cache for the rest of the operation,
                // including the commit, and is removed in finally before the cache is destroyed.
                CCacheManager.OperationCache.Add("ISASYNCHRONOUS", "ISASYNCHRONOUS", "1");

                // Doing execution of work item.
                asynchExecution.execute(asynchVO, process, context);

                postOperationSave();
                if (wasTransactionCreated != null)
                    commitTransaction(wasTransactionCreated.Value, process, true);
            }
            catch (Exception)
            {
                if (process != null)
                {
                    ExtendedLog.End("doWorkItem", process.Id);
                }

                if (wasTransactionCreated != null)
                    rollBackTransaction(wasTransactionCreated.Value);
                throw;
            }
            finally
            {
                CCacheManager.OperationCache.Remove("ISASYNCHRONOUS", "ISASYNCHRONOUS");
                destroyCache();
            }
        }
        private void doAsynchExecutionsThread(CProcess process, CAsynchExecution[] asynchExecutions)
        {
            // Starts the controller on a thread-pool task and returns without waiting. The
            // caller's cultures are copied onto the task's thread.
            CAsynchControllerThread asynchController = new CAsynchControllerThread(process, asynchExecutions, this);
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            var currentUICulture = Thread.CurrentThread.CurrentUICulture;
			// Using Task Parallel Library
			Task.Factory.StartNew(() =>
			{
			    // Assign culture from the parent to the background thread
			    // because culture is not inherited from parent thread as TPL is used
			    Thread.CurrentThread.CurrentCulture = currentCulture;
			    Thread.CurrentThread.CurrentUICulture = currentUICulture;

			    asynchController.run();
			}, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }
        #endregion
        #endregion
        /// <summary>
        /// This method gets the Task Ids for the activity we have in a Plan.
        /// </summary>
        /// <param name="idPlan"> The plan's GUID  </param>
        /// <returns> a list of Task Ids where we should place a token initially </returns>
        public List<Guid> GetActivitiesPlan(Guid idPlan)
        {
            // Start activities appear as a transition source but never as a target: transitions
            // A→B and B→C give [A]. With no transitions, every plan activity counts as a start
            // activity. Duplicates are dropped in both cases, since the filter is evaluated while
            // the list fills.
            var pldao = new PlanManagerDA();
            List<Guid> activitiesPlan = new List<Guid>();
            //Modified in order to get the source Activities of the plan
            List<PrireNor.Web.Interfaces.Plans.Model.ActivityTransition> allTransitionsOfCase = pldao.GetTransitionsPlan(idPlan);
            if (allTransitionsOfCase != null && allTransitionsOfCase.Count > 0)
            {
                // Scans through the outgoing transitions
                // Could be much simpler if a search on all incoming
                // transitions for an activity that is a source activity existed.
                foreach (var transitionSourcePlan in allTransitionsOfCase)
                {
                    List<PrireNor.Web.Interfaces.Plans.Model.ActivityTransition> result =
                        allTransitionsOfCase.FindAll(x => x.IdActivityTo == transitionSourcePlan.IdActivityFrom);
                    if (result.Count <= 0)
                    {
                        if (!activitiesPlan.Contains(transitionSourcePlan.IdActivityFrom))
                        {
                            activitiesPlan.Add(transitionSourcePlan.IdActivityFrom);
                        }
                    }
                }
            }
            else
            {
                //Gets the Activities to process. They are placed on every subprogram task.
                //are the starting tasks of the plan.
                var activities = pldao.GetActivitiesPlan(idPlan).Where(act => !activitiesPlan.Contains(act.Id));
                foreach (var activity in activities)
                {
                    activitiesPlan.Add(activity.Id);
                }
            }

            return activitiesPlan;
        }

    }
}
