/*
 * Loads process definitions, applications, categories and workflow classes from the
 * process-definition data-access layer and turns each DataRow into a value object. When a required
 * lookup finds nothing, it throws WorkflowException with a localized message. Single-definition
 * lookups check the global cache first and only query the database on a miss. Region PCL holds
 * class-level, plan and adhoc definitions, and region PDF holds exact definitions. Plan and adhoc
 * definitions are built in memory and expire after a configurable number of minutes. Work items
 * are resolved to definitions by plan, then adhoc process, then case workflow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.WFES.DA;
using PrireNor.WFES.ExceptionManagement.WFE;
using Prirenor.DA;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using PrireNor.Log;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using PrireNor.Web.Interfaces.AdhocProcesses;
using PrireNor.Defs.AppDomains.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.ProcessEngine.AdhocProcesses;

namespace PrireNor.WFES
{
    /// <summary>
    /// Summary description for ProcessDefinitionServices.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class ProcessDefinitionServices : IProcessDefinitionServices
    {
        /// <summary>
        /// Cached expiration in minutes for plan and adhoc cache entries. It stays null until
        /// GetAdhocProcessExpirationTimeInMinutes first reads the setting, and that value is then
        /// reused for the life of this instance.
        /// </summary>
        private int? _adhocProcessExpirationTime;

        public ProcessDefinitionServices()
        {
        }

        #region Methods

        /// <summary>
        /// Returns the list of process definitions
        /// </summary>
        /// <param name="status">If only active process or all them</param>
        /// <returns>Collection of process definitions</returns>
        public ArrayList getAllProcessDefinitionList(EStatus status)
        {
            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            var pds = new ArrayList();

            // The data-access object is disposed right after the query, but the DataTable it
            // returned is still read afterwards. An empty table yields an empty list.
            DataTable dt = processDefinitionManagerDa.getAllProcessDefinitionList(status);
            processDefinitionManagerDa.Dispose();

            foreach (DataRow dr in dt.Rows)
            {
                CProcessDefinition pd = buildInstance(dr);
                pds.Add(pd);
                // Each row is also cached in PCL under its GuidWfClass string, which lets
                // getProcessDefinitionByWfClassGuid skip the database later. An existing entry is
                // left in place, so the list can hold a different instance than the cache does for
                // the same class guid.
                if ((CProcessDefinition)CCacheManager.GlobalCache.GetData("PCL", pd.GuidWfClass.ToString()) is null)
                {
                    CCacheManager.GlobalCache.Add("PCL", pd.GuidWfClass.ToString(), pd);
                }
            }

            if (dt != null)
            {
                dt.Dispose();
            }

            return pds;
        }

        public CProcessDefinition getProcessDefinitionByWfClassGuid(Guid wfClassGuid)
        {
            // Reads the PCL region keyed by the guid string, the same key
            // getAllProcessDefinitionList fills. On a miss with no matching row, pd stays null, so
            // null is returned rather than an exception.
            CProcessDefinition pd = (CProcessDefinition)CCacheManager.GlobalCache.GetData("PCL", wfClassGuid.ToString());

            if (pd is null)
            {
                var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
                DataTable dt = processDefinitionManagerDa.getProcessDefinitionByGuid(wfClassGuid);
                processDefinitionManagerDa.Dispose();

                if (dt.Rows.Count > 0)
                {
                    pd = buildInstance(dt.Rows[0]);
                    CCacheManager.GlobalCache.Add("PCL", wfClassGuid.ToString(), pd);

                    if (dt != null)
                    {
                        dt.Dispose();
                    }
                }
            }

            return pd;
        }

        /// <summary>
        /// Returns the list of process definitions associated to a specific application
        /// </summary>
        /// <param name="iAppId">Application id</param>
        /// <param name="status">If only active process or all them</param>
        /// <returns>Collection of process definitions</returns>
        public ArrayList getAppProcessDefinitionList(int iAppId, EStatus status)
        {
            // Unlike getAllProcessDefinitionList, the definitions built here are not added to the
            // cache, so every call runs the query.
            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            var pds = new ArrayList();

            DataTable dt = processDefinitionManagerDa.getAppProcessDefinitionList(iAppId, status);
            processDefinitionManagerDa.Dispose();

            foreach (DataRow dr in dt.Rows)
            {
                CProcessDefinition pd = buildInstance(dr);
                pds.Add(pd);
            }

            if (dt != null)
            {
                dt.Dispose();
            }

            return pds;
        }

        /// <summary>
        /// Returns the list of process definitions associated to a specific application
        /// </summary>
        /// <param name="iProcDefClassId">Process definitions Classes id.</param>
        /// <param name="status">If only active process or all them</param>
        /// <returns>Collection of process definitions</returns>
        public ArrayList getProcessDefinitionList(int iProcDefClassId, EStatus status)
        {
            // Returns the definitions of one process definition class, filtered by status and not
            // cached. An id with no rows gives an empty list rather than an exception.
            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            var pds = new ArrayList();

            DataTable dt = processDefinitionManagerDa.getProcessDefinitionList(iProcDefClassId, status);
            processDefinitionManagerDa.Dispose();

            foreach (DataRow dr in dt.Rows)
            {
                CProcessDefinition pd = buildInstance(dr);
                pds.Add(pd);
            }

            if (dt != null)
            {
                dt.Dispose();
            }

            return pds;
        }

        /// <summary>
        /// Returns the lists of process definitions
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="iProcDefClassId">Process Definition Class id</param>
        /// <returns>list of process definitions</returns>
        public CProcessDefinition getProcessDefinition(CCredential credential, int iProcDefClassId)
        {
            // Fixes the status to Active. The three-argument overload it calls returns null
            // instead of throwing when nothing is found.
            return getProcessDefinition(credential, iProcDefClassId, EStatus.Active);
        }

        /// <summary>
        /// Returns the list of process definitions
        /// </summary>
        /// <param name="iProcDefClassId">Process definition Class id</param>
        /// <returns>list of process definitions</returns>
        public CProcessDefinition getProcessDefinition(int iProcDefClassId)
        {
            // Fixes the status to Active. The two-argument overload it calls throws
            // WorkflowException when the class has no definition.
            return getProcessDefinition(iProcDefClassId, EStatus.Active);
        }

        /// <summary>
        /// Returns the list of process definitions
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="iProcDefClassId">Process definition Class id</param>
        /// <param name="status">If only active process or all them</param>
        /// <returns>list of process definitions</returns>
        public CProcessDefinition getProcessDefinition(CCredential credential, int iProcDefClassId, EStatus status)
        {
            // The integer class id, as a string, is the key in the same PCL region that also holds
            // guid-keyed entries. Once an entry is cached it is returned for any status asked,
            // because status only filters the database query on a miss.
            CProcessDefinition pd = (CProcessDefinition)CCacheManager.GlobalCache.GetData("PCL", iProcDefClassId.ToString());

            if (pd is null)
            {
                var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
                DataTable dt = processDefinitionManagerDa.getProcessDefinitionList(iProcDefClassId, status);
                processDefinitionManagerDa.Dispose();

                // Only the first row is used when the query returns several. With no rows, null is
                // returned and nothing is cached.
                if (dt.Rows.Count > 0)
                {
                    pd = buildInstance(dt.Rows[0]);
                    CCacheManager.GlobalCache.Add("PCL", iProcDefClassId.ToString(), pd);

                    if (dt != null)
                    {
                        dt.Dispose();
                    }
                }
            }

            return pd;
        }

        /// <summary>
        /// Returns the list of process definitions
        /// </summary>
        /// <param name="iProcDefClassId">Process definition Class id</param>
        /// <param name="status">If only active process or all them</param>
        /// <returns>list of process definitions</returns>
        public CProcessDefinition getProcessDefinition(int iProcDefClassId, EStatus status)
        {
            // Uses the same cache key as the credential overload, so an entry stored by either
            // overload is returned by the other.
            CProcessDefinition pd = (CProcessDefinition)CCacheManager.GlobalCache.GetData("PCL", iProcDefClassId.ToString());

            if (pd is null)
            {
                var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
                DataTable dt = processDefinitionManagerDa.getProcessDefinitionList(iProcDefClassId, status);
                processDefinitionManagerDa.Dispose();

                if (dt.Rows.Count > 0)
                {
                    pd = buildInstance(dt.Rows[0]);
                    CCacheManager.GlobalCache.Add("PCL", iProcDefClassId.ToString(), pd);
                    if (dt is IDisposable)
                    {
                        dt.Dispose();
                    }
                }
                else
                {
                    // Here a missing class is an error, unlike in the credential overload. The
                    // message comes from resource CProcessDefMgr_NotExistsClass with the id filled
                    // in, and the English text given is passed as the fallback.
                    string msg = string.Format(CResources.GetResourceString("CProcessDefMgr_NotExistsClass", "Process Definition Class (id:{0}) does not exist"), iProcDefClassId);
                    throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass, msg);
                }
            }

            return pd;
        }

        /// <summary>
        /// Returns the process definition of a plan
        /// </summary>
        /// <param name="idPlan">The id of the plan.</param>
        /// <param name="idWorkFlowParentPlan">The id of the workflow that parent plan.</param>
        /// <returns>A Process definition of a plan</returns>
        public CProcessDefinition GetPlanDefinition(Guid idPlan, int idWorkFlowParentPlan)
        {
            //search in the cache
            CProcessDefinition pd = (CProcessDefinition)CCacheManager.GlobalCache.GetData("PCL", idPlan.ToString());

            // On a miss the plan definition is built in memory rather than loaded, so this method
            // never returns null. idWorkFlowParentPlan only matters when the entry is built: a
            // cached entry keeps the parent id from the call that created it.
            if (pd is null)
            {
                pd = this.BuildInstancePlan(idPlan, idWorkFlowParentPlan);
                // The entry's lifetime comes from GetAdhocProcessExpirationTimeInMinutes. For
                // example, AdhocProcessExpirationTime = 30 gives new TimeSpan(0, 30, 0), and a
                // missing setting gives 10 minutes.
                CCacheManager.GlobalCache.Add("PCL", idPlan.ToString(), pd, new TimeSpan(0, this.GetAdhocProcessExpirationTimeInMinutes(), 0), CacheItemPriority.Normal);
            }

            return pd;
        }

        public CProcessDefinition GetAdhocProcessDefinition(Guid idAdhocProcess)
        {
            // Adhoc definitions share the PCL region, keyed by the process guid string.
            string key = idAdhocProcess.ToString();
            CProcessDefinition process = CCacheManager.GlobalCache.GetData("PCL", key) as CProcessDefinition;

            if (process != null)
            {
                return process;
            }

            // On a cache miss, the live process service obtained through the service locator is
            // asked for the process.
            AdhocProcess onlineProcess = ServiceLocator
                .GlobalLazyComponentForLegacyCode<ILiveProcessService>
                .Service
                .GetProcess(idAdhocProcess);

            if (onlineProcess != null)
            {
                // The adhoc process is converted in memory by the BuildInstance overload that
                // takes an AdhocProcess. It is cached with the same expiry as plan definitions.
                process = BuildInstance(onlineProcess);
                CCacheManager.GlobalCache.Add("PCL", key, process, new TimeSpan(0, this.GetAdhocProcessExpirationTimeInMinutes(), 0), CacheItemPriority.Normal);
            }
            else
            {
                // A null answer from the service is treated as a missing definition and ends in
                // WorkflowException with error number CProcessDefMgr_NotExistsClass.
                string msg = string.Format(
                    CResources.GetResourceString("CProcessDefMgr_NotExistsClass", "Adhoc Process Definition (id:{0}) does not exist"),
                    idAdhocProcess);
                WorkflowException exception = new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass, msg);
                throw exception;
            }

            return process;
        }

        private int GetAdhocProcessExpirationTimeInMinutes()
        {
            // The setting is read only once: the first call parses AdhocProcessExpirationTime and
            // stores it in the field, and later calls return the stored value without reading
            // settings again.
            if (!this._adhocProcessExpirationTime.HasValue)
            {
                int result = 0;
                string expTimeMinutes = CSettingsFactory.Settings["AdhocProcessExpirationTime"];
                // A missing or non-numeric setting falls back to 10 minutes, so "abc" gives 10 and
                // "25" gives 25. A parsed 0 or negative value is kept as it is.
                if (expTimeMinutes == null || !int.TryParse(expTimeMinutes, out result))
                {
                    result = 10;
                }
                this._adhocProcessExpirationTime = result;
            }

            return this._adhocProcessExpirationTime.Value;
        }

        /// <summary>
        /// Returns the process definition.
        /// </summary>
        /// <param name="credential">Credentials.</param>
        /// <param name="iProcDefId">Process definition id.</param>
        /// <returns>The process definition.</returns>
        /// <exception cref="WorkflowException">Thrown whenever the process definition does not exist.</exception>
        public CProcessDefinition GetExactProcessDefinition(CCredential credential, int iProcDefId)
        {
            // Exact definitions live in a separate PDF region keyed by the definition id, not the
            // class id. They therefore never share keys with PCL entries.
            CProcessDefinition pd = (CProcessDefinition)CCacheManager.GlobalCache.GetData("PDF", iProcDefId.ToString());

            if (pd is null)
            {
                var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
                DataTable dt = processDefinitionManagerDa.getProcessDefinition(iProcDefId);
                processDefinitionManagerDa.Dispose();

                if (dt.Rows.Count > 0)
                {
                    // Passes true for bIncludeDeleted, so the row's deleted column is read and a
                    // deleted definition is still returned with that flag set. The three-argument
                    // overload passes the default false.
                    pd = buildInstance(dt.Rows[0],true);
                    CCacheManager.GlobalCache.Add("PDF", iProcDefId.ToString(), pd);

                    if (dt is IDisposable)
                    {
                        dt.Dispose();
                    }

                }
                else
                {
                    // An unknown id throws. The message uses resource CProcessDefMgr_NotExists,
                    // while the error number is CProcessDefMgr_NotExistsClass.
                    string msg = string.Format(
                        CResources.GetResourceString("CProcessDefMgr_NotExists", "Process Definition (id:{0}) does not exist"),
                        iProcDefId);
                    throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass, msg);
                }
            }

            return pd;
        }

        /// <summary>
        /// Returns the process definition.
        /// </summary>
        /// <param name="iProcDefId">Process definition id.</param>
        /// <returns>The process definition.</returns>
        /// <exception cref="WorkflowException">Thrown whenever the process definition does not exist.</exception>
        public CProcessDefinition GetExactProcessDefinition(int iProcDefId)
        {
            // Passes a null credential and otherwise follows the same cached PDF path.
            return GetExactProcessDefinition(null, iProcDefId);
        }

        /// <summary>
        /// Returns the process definition
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="iProcDefId">Process definition id</param>
        /// <param name="idWFClass">Id workflow class</param>
        /// <returns>The process definition</returns>
        public CProcessDefinition getExactProcessDefinition(CCredential credential, int iProcDefId, int idWFClass)
        {
            // The cache key is only iProcDefId. idWFClass narrows the database query on a miss,
            // but a cached entry, including one stored by GetExactProcessDefinition, is returned
            // for any class id given.
            CProcessDefinition pd = (CProcessDefinition)CCacheManager.GlobalCache.GetData("PDF", iProcDefId.ToString());

            if (pd is null)
            {
                var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
                DataTable dt = processDefinitionManagerDa.getProcessDefinition(iProcDefId, idWFClass);
                processDefinitionManagerDa.Dispose();

                if (dt.Rows.Count > 0)
                {
                    // Built without the deleted flag, unlike in GetExactProcessDefinition.
                    pd = buildInstance(dt.Rows[0]);
                    CCacheManager.GlobalCache.Add("PDF", iProcDefId.ToString(), pd);

                    if (dt is IDisposable)
                    {
                        dt.Dispose();
                    }
                }
                else
                {
                    string msg = string.Format(
                        CResources.GetResourceString("CProcessDefMgr_NotExists", "Process Definition (id:{0}) does not exist"),
                        iProcDefId);
                    throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass, msg);
                }
            }

            return pd;
        }

        /// <summary>
        /// Return the Process Definition from Id Task
        /// </summary>
        /// <param name="iTaskId">Id Task</param>
        /// <returns>Process definition</returns>
        public CProcessDefinition getProcessDefinitionFromTask(int iTaskId)
        {
            CProcessDefinition pd = null;

            // Not cached: each call queries the definition reached from the task id and builds a
            // new instance. No rows means WorkflowException.
            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            DataTable dt = processDefinitionManagerDa.getProcessDefinitionFromTask(iTaskId);
            processDefinitionManagerDa.Dispose();

            if (dt.Rows.Count > 0)
            {
                pd = buildInstance(dt.Rows[0]);
                if (dt is IDisposable)
                {
                    dt.Dispose();
                }
            }
            else
            {
                string msg = string.Format(
                    CResources.GetResourceString("CProcessDefMgr_NotExistsTask", "Process Definition for task (id:{0}) does not exist"),
                    iTaskId);
                throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass, msg);
            }

            return pd;
        }

        /// <summary>
        /// Gets a process definition from a different workitems-flat
        /// </summary>
        /// <param name="wiflat">Workitems flat</param>
        /// <returns>Process definition</returns>
        public CProcessDefinition getProcessDefinitionFromWorkitemFlat(CWorkItemFlat wiflat)
        {
            CProcessDefinition pd = null;
            // The order matters. A work item with a plan id is resolved as a plan even if it also
            // has an adhoc id, and only items with neither fall back to the case's workflow.
            if (wiflat.IdPlan.HasValue)
            {
                Guid idPlan = wiflat.IdPlan.Value;
                // A missing parent case becomes 0 through GetValueOrDefault.
                pd = this.GetPlanDefinition(idPlan, wiflat.IdParentCase.GetValueOrDefault());
            }
            else if(wiflat.IdAdHocProcess.HasValue)
            {
                Guid idProcess = wiflat.IdAdHocProcess.Value;
                pd = this.GetAdhocProcessDefinition(idProcess);
            }
            else
            {
                // The case path costs up to two queries in GetCaseWorkflow, then a cached exact
                // lookup in the PDF region.
                int idWorkflow = this.GetCaseWorkflow(wiflat.IdCase);
                pd = this.GetExactProcessDefinition(idWorkflow);
            }
            
            return pd;
        }

        /// <summary>
        /// Executes a query to get the worflow for a given case
        /// first steps for WFCASE table 
        /// If the case is not in the table, it follows for witht the second steps
        /// Queries the WFCASECL
        /// </summary>
        /// <param name="idCase">Id of the case</param>
        /// <returns>Id of the workflow for the case</returns>
        private int GetCaseWorkflow(int idCase)
        {
            // WFCASE is queried first, and WFCASECL is tried only when WFCASE has no workflow for
            // the case. A case found in both tables therefore resolves to the WFCASE value.
            IDataProvider dataProvider = UtilServer.CreateDataProvider();
            dataProvider.AddParameter("@idCase", Prirenor.DA.Defs.EDataType.Int, 0, idCase);
            object raw = dataProvider.RunQueryScalar($"SELECT idWorkflow FROM {CProcessDefinitionManagerDA.WFCASE} WHERE idCase = @idCase");

            if (UtilCommons.IsNull(raw))
            {
                dataProvider.AddParameter("@idCase", Prirenor.DA.Defs.EDataType.Int, 0, idCase);
                raw = dataProvider.RunQueryScalar($"SELECT idWorkflow FROM {CProcessDefinitionManagerDA.WFCASECL} WHERE idCase = @idCase");

                if (UtilCommons.IsNull(raw))
                {
                    // A case absent from both tables throws CProcessDefMgr_ProcessNotDef. The
                    // message carries the case id and is not taken from resources.
                    throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_ProcessNotDef, "Workflow not found for Case=" + idCase);
                }
            }

            // The scalar goes through Convert.ToInt32, so any numeric column type that converts to
            // int is accepted.
            return Convert.ToInt32(raw);
        }

        /// <summary>
        /// Gets a dictionary of workitem id and his process definition for each given case
        /// </summary>
        /// <param name="witsFlat">List of workitems-flat</param>
        /// <returns>Dictionary of WorkitemFlat id and process definition</returns>
        public IReadOnlyDictionary<long, CProcessDefinition> GetProcessDefinitionFromWorkitemsFlat(List<CWorkItemFlat> witsFlat)
        {
            // singleCases holds the work items that still need a case lookup, keyed by work item
            // id. ids is the set of their case ids, so several work items of one case cause only
            // one lookup.
            var singleCases = new Dictionary<long, CWorkItemFlat>();
            var ids = new HashSet<int>();
            var results = new Dictionary<long, CProcessDefinition>();

            foreach (var witFlat in witsFlat)
            {
                CProcessDefinition result = null;
                // Plan and adhoc items are resolved one by one through their cached lookups.
                // GetPlanDefinition never returns null and GetAdhocProcessDefinition throws for an
                // unknown process, so result stays null only for items with neither id.
                if (witFlat.IdPlan.HasValue)
                {
                    result = this.GetPlanDefinition(witFlat.IdPlan.Value, witFlat.IdParentCase.GetValueOrDefault());
                }
                else if (witFlat.IdAdHocProcess.HasValue)
                {
                    result = this.GetAdhocProcessDefinition(witFlat.IdAdHocProcess.Value);
                }
                
                if (result is not null)
                {
                    // Dictionary.Add throws ArgumentException if two work items in the list share
                    // an Id, both here and in the case loop below.
                    results.Add(witFlat.Id, result);
                } 
                else
                {
                    singleCases.Add(witFlat.Id, witFlat);
                    ids.Add(witFlat.IdCase);
                }
            }

            // The batch size comes from setting ProcessDefinitionWorkItemsBatchSize, with 200
            // passed alongside the key. It bounds how many case ids go into one IN list.
            var batchSize = CSettingsFactory.GetValue("ProcessDefinitionWorkItemsBatchSize", 200);

            // Example: 450 distinct case ids with batch size 200 give chunks of 200, 200 and 50,
            // so GetWorkflowIdCases runs three times. An empty id set gives no chunks and no
            // queries.
            foreach (var chunk in this.ChunkBy(ids, batchSize))
            {
                var processDefIds = this.GetWorkflowIdCases(chunk);

                // All pending work items are scanned for every chunk, but processDefIds only holds
                // the current chunk's case ids. Each work item is therefore matched in exactly one
                // chunk and added once.
                foreach (var witFlat in singleCases.Values)
                {
                    if (processDefIds.ContainsKey(witFlat.IdCase))
                    {
                        // Cases found in neither table keep a null workflow and are left out of
                        // the result. The dictionary can then be smaller than the input list,
                        // whereas the single-item path throws.
                        if (processDefIds[witFlat.IdCase].HasValue)
                        {
                            results.Add(witFlat.Id, this.GetExactProcessDefinition(processDefIds[witFlat.IdCase].Value));
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Executes a query to get a dictionary to each given case with his workflow id
        /// first steps for WFCASE table 
        /// If the case is not in the table, it follows for witht the second steps
        /// Queries the WFCASECL 
        /// </summary>
        /// <param name="cases">Collection of cases we need the workflow id</param>
        /// <returns>A dictionary with case id and workflow id</returns>
        private Dictionary<int, int?> GetWorkflowIdCases(List<int> cases)
        {
            // Every requested case starts with a null workflow, so a case with no row in either
            // table comes back as null instead of being absent.
            var idCasesWorkflow = new Dictionary<int, int?>();
            foreach (var item in cases)
            {
                idCasesWorkflow.Add(item, null);
            }

            IDataProvider dataProvider = UtilServer.CreateDataProvider();
            // Case ids are joined into the IN list, so [5, 7, 9] becomes "5,7,9". An empty list
            // would give an empty IN clause, which the batching caller never passes because
            // ChunkBy yields no empty chunks.
            string casesConcat = String.Join(",", cases.ToArray());

            var sqlTemplate = "SELECT idCase, idWorkflow FROM {0} WHERE idCase in ("+ casesConcat+ ")"; 
            string wfcaseQuery = String.Format(sqlTemplate, CProcessDefinitionManagerDA.WFCASE);
            // WFCASE rows are applied first.
            var dsWfcase = dataProvider.RunQuery(wfcaseQuery, "WFC_WORKFLOW");

            foreach (DataRow dr in dsWfcase.Tables["WFC_WORKFLOW"].Rows)
            {
                // Columns are read by position, idCase then idWorkflow, matching the SELECT list,
                // and parsed from their string form.
                int idCase = int.Parse(dr[0].ToString());
                int idWorkflow = int.Parse(dr[1].ToString());
                idCasesWorkflow[idCase] = idWorkflow;
            }


            // WFCASECL rows are applied second and overwrite, so the WFCASECL workflow wins when a
            // case has rows in both tables, unlike in GetCaseWorkflow. Example: WFCASE 5→3 and
            // WFCASECL 5→4 give 5→4.
            string wfcaseclQuery = String.Format(sqlTemplate, CProcessDefinitionManagerDA.WFCASECL);
            var ds = dataProvider.RunQuery(wfcaseclQuery, "WFCL_WORKFLOW");
            foreach (DataRow dr in ds.Tables["WFCL_WORKFLOW"].Rows)
            {
                int idCase = int.Parse(dr[0].ToString());
                int idWorkflowCl = int.Parse(dr[1].ToString());
                idCasesWorkflow[idCase] = idWorkflowCl;
            }
            return idCasesWorkflow;
        }

        /// <summary>
        /// Splits a collection of items into n chunks of collections
        /// </summary>
        /// <param name="source">Source colection</param>
        /// <param name="chunkSize">Size of the chunks</param>
        /// <typeparam name="T">Type of the items</typeparam>
        /// <returns>Chunks of collections</returns>
        public List<List<T>> ChunkBy<T>(IEnumerable<T> source, int chunkSize)
        {
            // Each item is paired with its position and grouped by integer division. Five items
            // with chunkSize 2 get group keys 0, 0, 1, 1, 2 and become [[a,b],[c,d],[e]], in
            // source order. ToList forces evaluation, so a chunkSize of 0 throws
            // DivideByZeroException here.
            return source
                .Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / chunkSize)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }

        /// <summary>
        /// gets the process definition from a transition
        /// </summary>
        /// <param name="iTransitionId">Id transition</param>
        /// <returns>Process definition</returns>
        public CProcessDefinition getProcessDefinitionFromTransition(int iTransitionId)
        {
            CProcessDefinition pd = null;

            // Not cached: every call queries the definition reached from the transition and builds
            // a new instance. No rows means WorkflowException.
            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            DataTable dt = processDefinitionManagerDa.getProcessDefinitionFromTransition(iTransitionId);
            processDefinitionManagerDa.Dispose();

            if (dt.Rows.Count > 0)
            {
                pd = buildInstance(dt.Rows[0]);
                if (dt is IDisposable)
                {
                    dt.Dispose();
                }
            }
            else
            {
                string msg = string.Format(
                    CResources.GetResourceString("CProcessDefMgr_NotExistsTransition", "Process Definition for transition (id:{0}) does not exist"),
                    iTransitionId);
                throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass, msg);
            }

            return pd;
        }

        /// <summary>
        /// Return all applications
        /// </summary>
        /// <returns>Collection of Applications</returns>
        public CApplicationCollection getApplications()
        {
            var applications = new CApplicationCollection();

            //Service Locator localization
            var resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;

            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            DataTable dt = processDefinitionManagerDa.getApplications();
            processDefinitionManagerDa.Dispose();

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The catalog lookup is keyed by the application guid, and appDisplayName is
                    // passed as its default argument.
                    string localizedName = resourceCatalog.GetStringMetadata(new Guid(dr["guidApplication"].ToString()), ResourceCatalogConstants.DisplayName, dr["appDisplayName"].ToString());

                    applications.add(new CApplicationVO(Convert.ToInt32(dr["idApplication"]),
                                                        dr["appName"].ToString(),
                                                        localizedName,
                                                        Convert.ToDateTime(dr["appCreationDate"]),
                                                        Convert.ToInt32(dr["idOrg"]),
                                                        (EAllocationPrinciple)Convert.ToInt32(dr["idAllocPrinciple"]),
                                                        new Guid(dr["guidApplication"].ToString())));
                }

                if (dt is IDisposable)
                {
                    dt.Dispose();
                }
            }
            else
            {
                // An empty application table is an error, not an empty collection.
                throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass2, CResources.GetResourceString("CProcessDefMgr_NoApplications", "No applications found"));
            }

            return applications;
        }

        public CApplicationCollection GetApplicationByProcessEntity(int idEnt)
        {
            var applications = new CApplicationCollection();

            //Service Locator localization
            var resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;

            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            DataTable dt = processDefinitionManagerDa.GetApplicationByProcessEntity(idEnt);
            processDefinitionManagerDa.Dispose();

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string localizedName = resourceCatalog.GetStringMetadata(new Guid(dr["guidApplication"].ToString()), ResourceCatalogConstants.DisplayName, dr["appDisplayName"].ToString());

                    var application = new CApplicationVO();
                    application.DisplayName = localizedName;
                    // Only DisplayName and Guid are filled. Guid comes from column guidEnt, while
                    // the localized name is looked up by guidApplication.
                    application.Guid = new Guid(dr["guidEnt"].ToString());

                    applications.add(application);
                }

                if (dt is IDisposable)
                {
                    dt.Dispose();
                }
            }
            else
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass2,
                    CResources.GetResourceString("CProcessDefMgr_NoApplications", "No applications found"));
            }

            return applications;
        }

        /// <summary>
        /// Return all applications
        /// </summary>
        /// <param name="Localize">True, if wanna application list localized</param>
        /// <returns>Collection of Applications</returns>
        public CApplicationCollection getApplications(bool Localize)
        {
            var applications = new CApplicationCollection();

            //Service Locator localization
            IResourceCatalog resourceCatalog = Localize ? ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service : null;

            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            DataTable dt = processDefinitionManagerDa.getApplications();
            processDefinitionManagerDa.Dispose();

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string localizedName = string.Empty;
                    if (Localize)
                    {
                        localizedName = resourceCatalog.GetStringMetadata(new Guid(dr["guidApplication"].ToString()), ResourceCatalogConstants.DisplayName, dr["appDisplayName"].ToString());
                    }

                    // appDisplayName is used both when localization is off and when the catalog
                    // returns an empty string.
                    applications.add(new CApplicationVO(Convert.ToInt32(dr["idApplication"]),
                                                   dr["appName"].ToString(),
                                                   string.IsNullOrEmpty(localizedName) ? dr["appDisplayName"].ToString() : localizedName,
                                                   Convert.ToDateTime(dr["appCreationDate"]),
                                                   Convert.ToInt32(dr["idOrg"]),
                                                   (EAllocationPrinciple)Convert.ToInt32(dr["idAllocPrinciple"]),
                                                   new Guid(dr["guidApplication"].ToString())));
                }

                if (dt is IDisposable)
                {
                    dt.Dispose();
                }
            }
            else
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass2, CResources.GetResourceString("CProcessDefMgr_NoApplications", "No applications found"));
            }

            return applications;
        }

        /// <summary>
        /// Get application by id
        /// </summary>
        /// <param name="idApplication">Application id</param>
        /// <returns>Application</returns>
        public CApplicationVO getApplicationById(int idApplication)
        {
            CApplicationVO app = null;

            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            DataTable dt = processDefinitionManagerDa.getApplicationById(idApplication);
            processDefinitionManagerDa.Dispose();

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                // No localization here: the raw appDisplayName is used.
                app = new CApplicationVO(Convert.ToInt32(dr["idApplication"]),
                                         dr["appName"].ToString(),
                                         dr["appDisplayName"].ToString(),
                                         Convert.ToDateTime(dr["appCreationDate"]),
                                         Convert.ToInt32(dr["idOrg"]),
                                         (EAllocationPrinciple)Convert.ToInt32(dr["idAllocPrinciple"]),
                                         new Guid(dr["guidApplication"].ToString()));

                if (dt is IDisposable)
                {
                    dt.Dispose();
                }
            }
            else
            {
                // This message is fixed text and is not taken from resources.
                throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass2, "No application found");
            }

            return app;
        }

        /// <summary>
        /// Return the categories that belong to an application
        /// </summary>
        /// <param name="sApplicationName">Application name</param>
        /// <returns>Collection of categories</returns>
        public CCategoryCollection getCategories(string sApplicationName)
        {
            // An empty culture name means no CultureInfo is created and null is passed to the
            // catalog.
            return getCategories(sApplicationName, string.Empty);
        }

        /// <summary>
        /// Return the categories that belong to an application localized
        /// </summary>
        /// <param name="sApplicationName">Application name</param>        
        /// <returns>Collection of categories</returns>
        public CCategoryCollection getCategories(string sApplicationName, string cultureName)
        {
            var categories = new CCategoryCollection();

            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            DataTable dt = processDefinitionManagerDa.getCategories(sApplicationName);

            CultureInfo culture = null;

            // A null cultureName throws NullReferenceException on Length. A name the runtime does
            // not know makes the CultureInfo constructor throw CultureNotFoundException.
            if (cultureName.Length > 0)
            {
                culture = new CultureInfo(cultureName);
            }

            processDefinitionManagerDa.Dispose();

            if (dt.Rows.Count > 0)
            {

                foreach (DataRow dr in dt.Rows)
                {
                    // Nullable text columns become empty strings, and these database values are
                    // the defaults for the three catalog lookups that follow.
                    string name = UtilCommons.NullToString(dr["catDisplayName"], "");
                    string description = UtilCommons.NullToString(dr["catDescription"], "");
                    string helpText = UtilCommons.NullToString(dr["catHelpText"], "");
                    var guidCategory = new Guid(dr["guidCategory"].ToString());

                    //Service Locator localization
                    name = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(guidCategory, ResourceCatalogConstants.DisplayName, culture, name);
                    // Each category needs three separate lookups, for display name, description
                    // and help text. Each is keyed by the category guid and the chosen culture.
                    description = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(guidCategory, ResourceCatalogConstants.Description, culture, description);
                    helpText = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(guidCategory, ResourceCatalogConstants.HelpText, culture, helpText);

                    // A missing display order or parent category becomes 0, so a category without
                    // a parent gets parent id 0.
                    categories.add(new CCategoryVO(Convert.ToInt32(dr["idCategory"]),
                                                  UtilCommons.NullToString(dr["catName"], ""),
                                                  name,
                                                  description,
                                                  helpText,
                                                  UtilCommons.NullToInt(dr["catDisplayOrder"], 0),
                                                  UtilCommons.NullToDateTime(dr["catCreationDate"]),
                                                  UtilCommons.NullToInt(dr["idParentCategory"], 0)));
                }

                if (dt is IDisposable)
                {
                    dt.Dispose();
                }
            }
            else
            {
                string msg = string.Format(
                    CResources.GetResourceString("CProcessDefMgr_NoCategories", "No categories found for application {0}"),
                    sApplicationName);
                throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NoCategories, msg);
            }

            return categories;
        }

        /// <summary>
        /// Gets the workflow classes of a category
        /// </summary>
        /// <param name="sCategoryName">Category name</param>
        /// <returns>Collection of workflow classes</returns>
        public CWorkflowClassesCollection getWorkflowClasses(string sCategoryName)
        {
            var classes = new CWorkflowClassesCollection();

            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            DataTable dt = processDefinitionManagerDa.getWorkflowClasses(sCategoryName);
            processDefinitionManagerDa.Dispose();

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Nullable columns fall back to defaults: strings to empty, display order to
                    // 0, the two boolean flags to false via bool.FalseString, and case access to
                    // Public. idWfClass and wfClsCreationDate are converted directly, so DBNull
                    // there makes Convert throw InvalidCastException.
                    classes.add(new CWorkflowClassVO(
                                       Convert.ToInt32(dr["idWfClass"]),
                                       UtilCommons.NullToGuid(dr["guidWfClass"]),
                                       UtilCommons.NullToString(dr["wfClsName"], ""),
                                       UtilCommons.NullToString(dr["wfClsDisplayName"], ""),
                                       UtilCommons.NullToString(dr["wfClsDescription"], ""),
                                       UtilCommons.NullToString(dr["wfClsHelpText"], ""),
                                       UtilCommons.NullToInt(dr["wfClsDisplayOrder"], 0),
                                       Convert.ToDateTime(dr["wfClsCreationDate"]),
                                       UtilCommons.NullToGuid(dr["idGlobalForm"]),
                                       (EAllocationPrinciple)UtilCommons.NullToEnum(typeof(EAllocationPrinciple), dr["idAllocPrinciple"]),
                                       (EProcessType)UtilCommons.NullToEnum(typeof(EProcessType), dr["idwfAccessType"]),
                                       UtilCommons.NullToBool(dr["display"]),
                                       Convert.ToBoolean(dr["wfClsUseParentRadNumber"] == DBNull.Value ? bool.FalseString : dr["wfClsUseParentRadNumber"]),
                                       Convert.ToBoolean(dr["wfSupportsScopes"] == DBNull.Value ? bool.FalseString : dr["wfSupportsScopes"]),
                                       UtilCommons.NullToString(dr["wfClsHelpURL"], ""),
                                       (ECaseAccessType)UtilCommons.NullToInt(dr["wfCaseAccessType"], (int)ECaseAccessType.Public)));
                }

                if (dt != null)
                {
                    dt.Dispose();
                }
            }
            else
            {
                throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NoWorkflowClasses, string.Format(CResources.GetResourceString("CProcessDefMgr_NoWorkflowClasses", "No workflow classes found for category {0}"), sCategoryName));
            }

            return classes;
        }

        /// <summary>
        /// gets the id of the process definition using its name
        /// </summary>
        /// <param name="sProcDefName">Name of process definition</param>
        /// <returns>Id of process definition</returns>
        public int getProcessDefinitionId(string sProcDefName)
        {
            int id = 0;

            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            object objId = processDefinitionManagerDa.getProcessDefinitionId(sProcDefName);

            // UtilCommons.IsNull decides whether the scalar counts as missing. A missing id throws
            // rather than returning the initial 0.
            if (!UtilCommons.IsNull(objId))
            {
                id = Convert.ToInt32(objId);
            }
            else
            {
                string msg = string.Format(CResources.GetResourceString("CProcessDefMgr_NotExistsClass2", "Process Definition Class (name:{0}) does not exist"), sProcDefName);
                throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass, msg);
            }

            return id;
        }

        /// <summary>
        /// Gets the process definition-class id based on its name
        /// </summary>
        /// <param name="sProcDefName">Process definition-class name wanted</param>
        /// <returns>id of process definition-class name</returns>
        public Guid getProcessDefinitionGuid(string sProcDefName)
        {
            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            // The data layer returns a nullable guid, and no value means the name is unknown.
            Guid? id = processDefinitionManagerDa.getProcessDefinitionGuid(sProcDefName);

            if (!id.HasValue)
            {
                string msg = string.Format(
                    CResources.GetResourceString("CProcessDefMgr_NotExistsClass2", "Process Definition Class (name:{0}) does not exist"),
                    sProcDefName);
                throw new WorkflowException(BaseApplicationException.ENumberError.CProcessDefMgr_NotExistsClass, msg);
            }

            return id.Value;
        }

        /// <summary>
        /// Gets all user tasks of a workflow definition class
        /// </summary>
        /// <param name="wfClassGuid">Guid of the workflow class</param>
        /// <returns>List of tasks for specified plan</returns>
        public DataTable GetUserTasksByProcess(Guid wfClassGuid)
        {
            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            // The DataTable goes back to the caller as it is, so disposing it is up to the caller.
            return processDefinitionManagerDa.GetTasksByProcess(wfClassGuid);
        }

        /// <summary>
        /// Gets all user tasks of a process plan
        /// </summary>
        /// <param name="wfClassId">Id of workflow class</param>
        /// <returns>List of tasks for specified plan</returns>
        public DataTable GetUserTasksByProcess(int wfClassId)
        {
            var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
            // Same as the guid overload, but selects the tasks by the numeric workflow class id.
            return processDefinitionManagerDa.GetTasksByProcess(wfClassId);
        }

        public Guid? RuleOnAbort(Func<Guid, ProcessOverridablePropertiesCatalog> propertiesSupplierFunc, Guid workflow)
        {
            // Properties come through GetProcessProperties, which caches them per workflow guid. A
            // null result means no abort rule and returns null.
            ProcessOverridablePropertiesCatalog properties = GetProcessProperties(propertiesSupplierFunc, workflow);
            if (properties != null)
            {
                var metadata = new JSONObject(properties.Content);

                // The rule is expected at runtime.ruleOnAbortRef.baref.ref. Only the runtime and
                // ruleOnAbortRef levels are checked with has before the chain of getJSONObject
                // calls.
                if (metadata.has("runtime") && metadata.getJSONObject("runtime").has("ruleOnAbortRef"))
                {
                    // A ref string that is not a valid Guid gives null rather than an exception,
                    // so "abc" returns null.
                    return Guid.TryParse(metadata.getJSONObject("runtime").getJSONObject("ruleOnAbortRef").getJSONObject("baref").getString("ref"), out Guid guid)
                        ? (Guid?)guid
                        : null;
                }
            }

            return null;
        }

        #endregion

        #region Auxiliar methods

        /// <summary>
        /// Builds instance
        /// </summary>
        /// <param name="drPD">Row</param>
        /// <param name="bIncludeDeleted">Flag that indicates if the instance represented by the
        /// row has been deleted.</param>
        /// <returns>Instance of WorkflowDefinitonClass</returns>
        private CProcessDefinition buildInstance(DataRow drPD, bool? bIncludeDeleted = false)
        {
            // The class guid is read first and passed near the end of the constructor argument
            // list. A null bIncludeDeleted makes .Value throw InvalidOperationException when the
            // last argument is evaluated.
            Guid guidProcessDefinitionClass = UtilCommons.NullToGuid(drPD["guidWFClass"]);

            // Ids and wfCreationDate go through Convert and need non-null values, while the other
            // columns have defaults through UtilCommons helpers, and DBNull booleans become false.
            // wfExtEstimatedDuration is read only when ExtendedDurationSupported is true,
            // otherwise 0. deleted is read only when bIncludeDeleted is true, because && stops at
            // the first false operand, so rows for such callers need no deleted column.
            return new CProcessDefinition(
                Convert.ToInt32(drPD["idWorkflow"]),
                UtilCommons.NullToGuid(drPD["guidworkflow"]),
                Convert.ToInt32(drPD["idWfClass"]),
                UtilCommons.NullToString(drPD["wfClsName"], ""),
                UtilCommons.NullToString(drPD["wfClsDisplayName"], ""),
                UtilCommons.NullToString(drPD["wfClsDescription"], ""),
                UtilCommons.NullToString(drPD["wfClsHelpText"], ""),
                UtilCommons.NullToInt(drPD["wfClsDisplayOrder"], 0),
                Convert.ToDateTime(drPD["wfCreationDate"]),
                UtilCommons.NullToEnum<EAllocationPrinciple>(drPD["idAllocPrinciple"], default(EAllocationPrinciple)),
                UtilCommons.NullToString(drPD["wfVersion"], ""),
                Convert.ToBoolean(drPD["wfActive"] == DBNull.Value ? bool.FalseString : drPD["wfActive"]),
                UtilCommons.NullToInt(drPD["wfEstimatedDuration"], 0),
                UtilCommons.NullToEnum<EProcessType>(drPD["idwfAccessType"], default(EProcessType)),
                UtilCommons.NullToBool(drPD["display"]),
                CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToInt(drPD["wfExtEstimatedDuration"], 0) : 0,
                UtilCommons.NullToGuid(drPD["idGlobalForm"]),
                UtilCommons.NullToGuid(drPD["idSummaryForm"]),
                UtilCommons.NullToEnum<EFormsRenderVersion>(drPD["formsVersion"], default(EFormsRenderVersion)),
                Convert.ToBoolean(drPD["wfClsUseParentRadNumber"] == DBNull.Value ? bool.FalseString : drPD["wfClsUseParentRadNumber"]),
                Convert.ToBoolean(drPD["wfSupportsScopes"] == DBNull.Value ? bool.FalseString : drPD["wfSupportsScopes"]),
                UtilCommons.NullToString(drPD["wfClsHelpURL"], ""),
                UtilCommons.NullToEnum<ECaseAccessType>(drPD["wfCaseAccessType"], ECaseAccessType.Public),
                guidProcessDefinitionClass,
                null,
                bIncludeDeleted.Value && drPD["deleted"] != DBNull.Value && Convert.ToBoolean(drPD["deleted"]));
        }

        private CProcessDefinition BuildInstance(AdhocProcess process)
        {
            // Maps an adhoc process to a definition with fixed defaults: workflow and class ids 0,
            // version 1.0, FIFO allocation, active, displayed, public access and FullXHTML forms.
            // The names and description come from the process's DisplayName and Description.
            DateTime creationDate = process.CreationDate;
            int idWorkflow = 0;
            Guid idProcessDefinitionClass = Guid.Empty;
            int iWfClassId = 0;
            string sWfClsName = process.DisplayName;
            string wfClsDisplayName = process.DisplayName;
            string wfClsDescription = process.Description;
            string wfClsHelpText = string.Empty;
            int displayOrder = 1;
            DateTime wfclsCreationDate = creationDate;
            EAllocationPrinciple iIdAllocPrinciple = EAllocationPrinciple.FIFO;
            string wfVersion = "1.0";
            bool active = true;
            int estimatedDuration = 0;
            EProcessType iIdWfAccessType = EProcessType.Process;
            bool display = true;
            int wfExtEstimatedDuration = 0;
            Guid idGlobalForm = Guid.Empty;
            Guid? summaryForm = process.SummaryForm; 
            // A process without a summary form gets Guid.Empty.
            Guid idSummaryForm = summaryForm ?? Guid.Empty;
            EFormsRenderVersion formVersion = EFormsRenderVersion.FullXHTML;
            bool useParentRadNumber = true;
            bool versioningEnabled = true;
            string urlHelp = string.Empty;
            ECaseAccessType accessType = ECaseAccessType.Public;
            Guid idCategory = Guid.Empty;
            // A process without an Id yields Guid.Empty here.
            Guid guidWorkflow = process.Id.GetValueOrDefault();
            // GuidCategory is set in the object initializer after construction, and it is
            // Guid.Empty when the process has no category.
            return new CProcessDefinition(
                idWorkflow,
                idProcessDefinitionClass,
                iWfClassId,
                sWfClsName,
                wfClsDisplayName,
                wfClsDescription,
                wfClsHelpText,
                displayOrder,
                wfclsCreationDate,
                iIdAllocPrinciple,
                wfVersion,
                active,
                estimatedDuration,
                iIdWfAccessType,
                display,
                wfExtEstimatedDuration,
                idGlobalForm,
                idSummaryForm,
                formVersion,
                useParentRadNumber,
                versioningEnabled,
                urlHelp,
                accessType,
                idCategory,
                guidWorkflow,
                false) { GuidCategory = process.Category ?? Guid.Empty };
        }

        private CProcessDefinition BuildInstancePlan(Guid idPlan, int idWorkFlowParentPlan)
        {
            // Plans get a definition with empty names, ids 0 and Guid.Empty values, not read from
            // any table. DateTime.Now is taken when it is built, so a cached plan keeps the time
            // of its first lookup until its entry expires.
            int idWorkflow = 0;
            Guid idProcessDefinitionClass = Guid.Empty;
            int iWfClassId = 0;
            return new CProcessDefinition(
                idWorkflow,
                idProcessDefinitionClass,
                iWfClassId,
                "",
                "",
                "",
                "",
                1,
                DateTime.Now,
                EAllocationPrinciple.FIFO,
                "1.0",
                true,
                0,
                EProcessType.Process,
                false,
                0,
                Guid.Empty,
                Guid.Empty,
                EFormsRenderVersion.FullXHTML,
                true,
                false,
                "",
                ECaseAccessType.Public,
                Guid.Empty,
                idPlan,
                idWorkFlowParentPlan);
        }

        /// <summary>
        /// Indicates if the case is a test proccess
        /// </summary>
        /// <param name="idCase">Id of the case</param>
        /// <returns>A boolean value indicating if the case is a test proccess</returns>
        private bool IsTestProc(int idCase)
        {
            // Any exception from the query counts as not a test case. The finally block disposes
            // the table when one was returned, and dt stays null if the query itself threw.
            DataTable dt = null;
            try
            {
                var processDefinitionManagerDa = new CProcessDefinitionManagerDA();
                dt = processDefinitionManagerDa.getIdTestCases(idCase);

                // If the case exists in the result of the query,  it is a test process
                return dt.Rows.Count > 0;
            }
            catch
            {
                return false;
            }
            finally
            {
                if(dt != null)
                {
                    dt.Dispose();
                }
            }
        }

        private static ProcessOverridablePropertiesCatalog GetProcessProperties(Func<Guid, ProcessOverridablePropertiesCatalog> propertiesSupplierFunc, Guid guidWorkFlow)
        {
            // Cached in region PROCOVERRPROP, keyed by the workflow guid string.
            string key = "PROCOVERRPROP";
            string subKey = guidWorkFlow.ToString();

            // The local function captures the guid, so the cache can call it with no arguments
            // when it has to create the entry.
            ProcessOverridablePropertiesCatalog Function() => propertiesSupplierFunc.Invoke(guidWorkFlow);

            // The explicit cast passes the local function to AddOrGetData as a
            // Func<ProcessOverridablePropertiesCatalog> delegate, and its result is returned
            // unchanged.
            ProcessOverridablePropertiesCatalog response = CCacheManager.GlobalCache.AddOrGetData(key, subKey, (Func<ProcessOverridablePropertiesCatalog>)Function);
            return response;
        }
        #endregion
    }
}
