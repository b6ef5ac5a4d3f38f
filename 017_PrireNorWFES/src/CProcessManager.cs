/*
 * Turns case rows read through CProcessManagerDA into CProcess objects, creates new cases, and
 * answers lookups for ids, children, siblings, open state and signal events. Loaded and newly
 * created cases are kept in the operation cache region CCS, keyed by the case id or guid string,
 * so later getProcessInstance calls in the same cache scope get the same object back without a
 * query. Creating a case follows a fixed order: compute due dates through the organization
 * calendar and time zone, reserve a new id from the key generator, pick the case access id, insert
 * the row, grant access, then build the instance and seed the cache. closeProcess marks the row
 * closed first and then updates the cached instance and may queue a cleanup job. Most methods open
 * one data-access object per call and dispose it once the query has returned.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Xml;

using PrireNor.EntityManager;
using PrireNor.WFES.DA;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.Organization;
using PrireNor.Cache;
using PrireNor.Log;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.Organization.Calendars;
using PrireNor.Defs.WFES;
using Prirenor.Diagnostics.Collector;
using Prirenor.UtilCommon;
using PrireNor.Defs.BAEnvironment;
using PrireNor.WFES.ProcessEngine.Assignations;
using PrireNor.WFES.ProcessEngine.Settings;
using PrireNor.WFES.WFE;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.WorkflowEngine;
using Prirenor.Interfaces.Jobs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
    /// <summary>
    /// Process manager
    /// </summary>
    public class CProcessManager
    {
        /// <summary>
        /// Role name passed to IsInRole. Holders of this role, and callers with no credential, get
        /// unfiltered descendant lists in GetAllChildProcessesByIdCase and
        /// getAllChildProcesses(int). Any other user gets only the cases the data layer filters by
        /// their user id.
        /// </summary>
        private const string BAADMINISTRATORROLE = "BAAdministrator";

        /// <summary>
        /// Resolved through the legacy service locator's lazy component and shared by every call.
        /// The create methods read its current environment type to decide whether to register an
        /// assignation skip flag for a new case.
        /// </summary>
        private static readonly IBusinessEnvironmentService BusinessEnvironmentService = ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service;

        /// <summary>
        /// Gets an instance of process
        /// </summary>
        /// <param name="credential">Credential user</param>
        /// <param name="iProcId">Process id</param>
        /// <returns>CProcess object</returns>
        public static CProcess getProcessInstance(CCredential credential, int iProcId)
        {
            // Wraps the throwing loader in SynchronizationHelper's retry policy with 3 attempts,
            // an interval of 4000 and the given warning text. The throwWhen predicate is true for
            // every exception except a ProcessException whose code is ErrProcessNotExist, so a
            // missing case is the one error the policy treats apart from all other failures.
            return SynchronizationHelper.ExecuteRetryPolicy(
                () => getProcessInstance(credential, iProcId, true),
                retryCount: 3,
                warningMsg: "It is not possible to load the requested activity at the moment. Try again later, please.",
                retryInterval: 4000,
                throwWhen: e => !NotExistProcessError786()(e));
        }

        /// <summary>
        /// Gets an instance of process
        /// </summary>
        /// <param name="credential">User credential</param>
        /// <param name="guid">Process guid</param>
        /// <returns>CProcess object</returns>
        public static CProcess getProcessInstance(CCredential credential, Guid guid)
        {
            // Same retry wrapping as the id overload, but keyed by case guid. The inner loader
            // caches under the guid string, which is a different CCS key from the numeric id even
            // for the same case, so both forms can hold separate instances.
            return SynchronizationHelper.ExecuteRetryPolicy(
                () => getProcessInstance(credential, guid, true) ,
                retryCount: 3,
                warningMsg: "It is not possible to load the requested activity at the moment. Try again later, please.",
                retryInterval: 4000,
                throwWhen: e => !NotExistProcessError786()(e));
        }

        /// <summary>
        /// Builds a new predicate on each call. It matches only ProcessException instances whose
        /// codError equals the integer value of ErrProcessNotExist, such as the one thrown by the
        /// loaders below when no row comes back. Any other exception type, or a ProcessException
        /// with another code, gives false.
        /// </summary>
        public static Predicate<Exception> NotExistProcessError786()
        {
            return e => e is ProcessException && ((ProcessException)e).codError.Equals(Convert.ToInt32(BaseApplicationException.ENumberError.ErrProcessNotExist));
        }

        /// <summary>
        /// Guid-keyed loader that checks the cache first. A cached instance is reused only while it
        /// still has a WorkingCredential; otherwise the row is read again, a new CProcess is built
        /// and stored under the guid string, and the stale entry is replaced. The credential
        /// argument matters only when the instance is rebuilt. When no row exists, the method
        /// throws ErrProcessNotExist if bThrowException is set; otherwise it returns what the cache
        /// held, which may be null or the instance without a credential.
        /// </summary>
        public static CProcess getProcessInstance(CCredential credential, Guid guid, bool bThrowException)
        {
            PrireNor.Cache.CCacheManagerBase sessionCache = CCacheManager.OperationCache;
            // The cast assumes that anything stored under CCS is a CProcess. A null lookup result
            // casts to null without error and sends the method into the reload branch.
            CProcess oProcess = (CProcess)sessionCache.GetData("CCS", guid.ToString());

            if (oProcess == null || oProcess.WorkingCredential == null)
            {
                CProcessManagerDA proManagerDA = new CProcessManagerDA();
                DataTable process = proManagerDA.getProcess(guid);
                proManagerDA.Dispose();

                // An empty table means no case has this guid. When several rows come back, only
                // the first one is read.
                if (process.Rows.Count > 0)
                {
                    bool bSupervisor = false;
                    // The supervisor flag stays false for a null credential or a user id of zero
                    // or less, so calls with no user never run the membership query.
                    if (credential != null && credential.UserId > 0)
                    {
                        bSupervisor = proManagerDA.isUserOfProcess(guid, credential.UserId);
                    }

                    // DBNull maps to null rather than 0, so the CProcess can tell a case with no
                    // access record from one whose access id is set. For example, a stored 57
                    // gives 57 and a NULL gives null.
                    int? idCaseAccess = process.Rows[0]["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(process.Rows[0]["idCaseAccess"], 0) : (int?)null;

                    // Column rules: a NULL idWorkflow becomes 0; NULL parent case, task and work
                    // item become 0; NULL radNumber and caseGUID become empty strings. The
                    // extended estimated solution date is read only when ExtendedDurationSupported
                    // is on and is DateTime.MinValue otherwise, and guidAdhocProcess is parsed
                    // from its string form or left null. Columns passed through Convert (creation
                    // date, priority, severity, creator, manager, state, subprocess type, amount)
                    // must be non-null, because Convert throws on DBNull. The scope argument is
                    // null.
                    oProcess = new CProcess(Convert.ToInt32(process.Rows[0]["idCase"]),
                                            Convert.ToDateTime(process.Rows[0]["casCreationDate"]),
                                            UtilCommons.NullToDateTime(process.Rows[0]["casSolutionDate"]),
                                            (EPriority)Convert.ToInt32(process.Rows[0]["priority"]),
                                            (ESeverity)Convert.ToInt32(process.Rows[0]["severity"]),
                                            UtilCommons.IsNull(process.Rows[0]["idWorkflow"]) ? 0 : Convert.ToInt32(process.Rows[0]["idWorkflow"]),
                                            Convert.ToInt32(process.Rows[0]["idCreatorUser"]),
                                            Convert.ToInt32(process.Rows[0]["idCaseManager"]),
                                            (EProcessState)Convert.ToInt32(process.Rows[0]["idCaseState"]),
                                            UtilCommons.NullToInt(process.Rows[0]["idParentCase"], 0),
                                            UtilCommons.NullToInt(process.Rows[0]["idParentTask"], 0),
                                            UtilCommons.NullToLong(process.Rows[0]["idParentWorkItem"], 0),
                                            UtilCommons.NullToString(process.Rows[0]["radNumber"], ""),
                                            (ESubProcessType)Convert.ToInt32(process.Rows[0]["idSubProcType"]),
                                            credential,
                                            CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(process.Rows[0]["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                                            UtilCommons.NullToBool(process.Rows[0]["CaseClosed"], false),
                                            UtilCommons.NullToInt(process.Rows[0]["idCasePath"], 0),
                                            process.Rows[0]["ancestorPath"].ToString(),
                                            Convert.ToDecimal(process.Rows[0]["amount"]),
                                            bSupervisor,
                                            UtilCommons.NullToInt(process.Rows[0]["idOrg"], 0),
                                            idCaseAccess,
                                            UtilCommons.NullToString(process.Rows[0]["caseGUID"], ""),
                                            null,
                                            UtilCommons.NullToGuid(process.Rows[0]["GuidPlan"]),
                                            process.Rows[0]["guidAdhocProcess"] == DBNull.Value ? (Guid?)null : Guid.Parse(process.Rows[0]["guidAdhocProcess"].ToString()));

                    // The table is disposed once every field has been copied out of row 0.
                    process.Dispose();

                    // Storing the instance under the guid string lets the next guid lookup in the
                    // same operation cache skip the database. The numeric-id key is not filled
                    // here.
                    sessionCache.Add("CCS", guid.ToString(), oProcess);
                }
                else if (bThrowException)
                {
                    // The message comes from the CProcessMgr_NotExists resource, or from the
                    // fallback text, with the guid put in place of {0}. Its error code is the one
                    // NotExistProcessError786 matches.
                    throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotExist, string.Format(CResources.GetResourceString("CProcessMgr_NotExists", "Process (guid:{0}) does not exist"), guid));
                }
            }

            return oProcess;
        }

        /// <summary>
        /// Numeric-id loader used by the public retry wrapper and by internal callers. It follows
        /// the same cache rule as the guid overload and hands row reading and construction to
        /// createProcessInstance. Only a non-null result is cached, so a missing case with
        /// bThrowException false leaves the cache untouched and returns the earlier cached value or
        /// null.
        /// </summary>
        internal static CProcess getProcessInstance(CCredential credential, int iProcId, bool bThrowException)
        {
            PrireNor.Cache.CCacheManagerBase sessionCache = CCacheManager.OperationCache;
            CProcess oProcess = (CProcess)sessionCache.GetData("CCS", iProcId.ToString());

            if (oProcess == null || oProcess.WorkingCredential == null)
            {
                // When the case is missing and bThrowException is true, createProcessInstance
                // throws before returning, so the cache write below is skipped on that path.
                CProcess myProcess = createProcessInstance(iProcId, credential, bThrowException);


                if (myProcess != null)
                {
                    sessionCache.Add("CCS", iProcId.ToString(), myProcess);
                    oProcess = myProcess;
                }
            }

            return oProcess;
        }

		/// <summary>
		/// Reads one case row by id and builds the CProcess with the same column rules as the guid
		/// loader, without touching the cache; callers decide where to store the result. It returns
		/// null for a missing case when bThrowException is false. The credential may be null, as
		/// getProcessInstanceWithoutAutorization passes it, and in that case the supervisor flag
		/// stays false.
		/// </summary>
		private static CProcess createProcessInstance(int iProcId, CCredential credential, bool bThrowException)
        {
            CProcess oProcess = null;
            CProcessManagerDA proManagerDA = new CProcessManagerDA();
            DataTable process = proManagerDA.getProcess(iProcId);
            proManagerDA.Dispose();

            if (process.Rows.Count > 0)
            {
                // The membership query runs only for a real user id; otherwise the case is built
                // without supervisor rights.
                bool bSupervisor = false;
                if (credential != null && credential.UserId > 0)
                {
                    bSupervisor = proManagerDA.isUserOfProcess(iProcId, credential.UserId);
                }

                // A NULL access id stays null and any stored value passes through unchanged, e.g.
                // 1204 stays 1204.
                int? idCaseAccess = process.Rows[0]["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(process.Rows[0]["idCaseAccess"], 0) : (int?)null;

                oProcess = new CProcess(Convert.ToInt32(process.Rows[0]["idCase"]),
                                        Convert.ToDateTime(process.Rows[0]["casCreationDate"]),
                                        UtilCommons.NullToDateTime(process.Rows[0]["casSolutionDate"]),
                                        (EPriority)Convert.ToInt32(process.Rows[0]["priority"]),
                                        (ESeverity)Convert.ToInt32(process.Rows[0]["severity"]),
                                        UtilCommons.IsNull(process.Rows[0]["idWorkflow"]) ? 0 : Convert.ToInt32(process.Rows[0]["idWorkflow"]),
                                        Convert.ToInt32(process.Rows[0]["idCreatorUser"]),
                                        Convert.ToInt32(process.Rows[0]["idCaseManager"]),
                                        (EProcessState)Convert.ToInt32(process.Rows[0]["idCaseState"]),
                                        UtilCommons.NullToInt(process.Rows[0]["idParentCase"], 0),
                                        UtilCommons.NullToInt(process.Rows[0]["idParentTask"], 0),
                                        UtilCommons.NullToLong(process.Rows[0]["idParentWorkItem"], 0),
                                        UtilCommons.NullToString(process.Rows[0]["radNumber"], ""),
                                        (ESubProcessType)Convert.ToInt32(process.Rows[0]["idSubProcType"]),
                                        credential,
                                        CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(process.Rows[0]["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                                        UtilCommons.NullToBool(process.Rows[0]["CaseClosed"], false),
                                        UtilCommons.NullToInt(process.Rows[0]["idCasePath"], 0),
                                        process.Rows[0]["ancestorPath"].ToString(),
                                        Convert.ToDecimal(process.Rows[0]["amount"]),
                                        bSupervisor,
                                        UtilCommons.NullToInt(process.Rows[0]["idOrg"], 0),
                                        idCaseAccess,
                                        UtilCommons.NullToString(process.Rows[0]["caseGUID"], ""),
                                        null,
                                        UtilCommons.NullToGuid(process.Rows[0]["GuidPlan"]),
                                        process.Rows[0]["guidAdhocProcess"] == DBNull.Value ? (Guid?)null : Guid.Parse(process.Rows[0]["guidAdhocProcess"].ToString()));
                // The instance is returned from inside the branch, so the code below runs only
                // when no row was found.
                return oProcess;
            }

            // Missing-case path: throw ErrProcessNotExist with the id in the message, or fall
            // through and return null.
            if (bThrowException)
            {
                throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotExist, string.Format(CResources.GetResourceString("CProcessMgr_NotExists", "Process (id:{0}) does not exist"), iProcId));
            }

            return oProcess;
        }

		/// <summary>
		/// Gets the process instance.
		/// </summary>
		/// <param name="iProcId">The proc id.</param>
		/// <param name="bThrowException">if set to <c>true</c> [b throw exception].</param>
		/// <returns></returns>
		internal static CProcess getProcessInstanceWithoutAutorization(int iProcId, bool bThrowException)
        {
            // Instances built without a credential live under a key with the NOAUTH_ prefix, e.g.
            // NOAUTH_42 for case 42. This keeps them from replacing the instance with a credential
            // cached under plain 42, and this path never hands one of those over. New instances
            // here get a null credential, so their supervisor flag is always false.
            CProcess oProcess = (CProcess)CCacheManager.OperationCache.GetData("CCS", "NOAUTH_" + iProcId);

            if (oProcess == null || oProcess.WorkingCredential == null)
            {
                // A case that is not found and not thrown for comes back as null and is not
                // cached.
                CProcess myProcess = createProcessInstance(iProcId, null, bThrowException);

                if (myProcess != null)
                {
                    CCacheManager.OperationCache.Add("CCS", "NOAUTH_" + iProcId, myProcess);
                    oProcess = myProcess;
                }
            }

            return oProcess;
        }

        /// <summary>
        /// Gets the parent process 
        /// </summary>
        /// <param name="guid">Guid Case Id</param>
        /// <returns>the idCase of the element</returns>
        public static int getIdCaseByGuid(Guid guid)
        {
            // Direct database lookup of the numeric id for a case guid; the cache is not involved.
            CProcessManagerDA procManager = new CProcessManagerDA();
            return procManager.getIdCaseByGuid(guid);
        }

        /// <summary>
        /// Gets the case information of the parent process that is a plan
        /// </summary>
        /// <param name="credential">Parent Credential</param>
        /// <param name="caseNumber">Case Number</param>
        /// <returns></returns>
        public static System.Collections.Generic.List<CProcess> GetCasesWithPlan(CCredential credential, string caseNumber)
        {
            // Reads every case linked to plans under the case number, then passes the table to
            // GetCases to turn the rows into CProcess objects.
            CProcessManagerDA procManagerDA = new CProcessManagerDA();

            var cases = procManagerDA.GetCasesOfPlans(caseNumber);

            return GetCases(credential, caseNumber, cases);
        }

        /// <summary>
        /// Gets the plan of a case
        /// </summary>
        /// <param name="credential">credential of Plan</param>
        /// <param name="caseNumber">case number of plan</param>
        /// <param name="idCase">id case of plan</param>
        /// <returns></returns>
        public static System.Collections.Generic.List<CProcess> GetPlanOfCase(CCredential credential, string caseNumber, int idCase)
        {
            // Same flow as GetCasesWithPlan, but the data layer narrows the rows to the plans
            // linked to the given idCase.
            CProcessManagerDA procManagerDA = new CProcessManagerDA();

            var cases = procManagerDA.GetCasesOfPlansBySpecificCase(caseNumber, idCase);

            return GetCases(credential, caseNumber, cases);
        }

        /// <summary>
        /// Gets the case information of parents with plan
        /// </summary>
        /// <param name="credential">Parent Credential</param>
        /// <param name="caseNumber">Case Number</param>
        /// <param name="idPlan">id Plan</param>
        /// <returns></returns>
        public static System.Collections.Generic.List<CProcess> GetCasesWithPlan(CCredential credential, string caseNumber, Guid idPlan)
        {
            // Variant filtered by a single plan guid; the row mapping is shared through GetCases.
            CProcessManagerDA procManagerDA = new CProcessManagerDA();

            var cases = procManagerDA.GetCasesOfPlan(caseNumber, idPlan);

            return GetCases(credential, caseNumber, cases);
        }

        /// <summary>
        /// Gets the case information of a a datatable
        /// </summary>
        /// <param name="credential">Parent Credential</param>
        /// <param name="caseNumber">Case Number</param>
        /// <param name="cases">Existing already cases</param>
        /// <returns></returns>
        public static System.Collections.Generic.List<CProcess> GetCases(CCredential credential, string caseNumber, DataTable cases)
        {
            // Maps every row of the given table to a CProcess, in row order; an empty table gives
            // an empty list. Unlike the single-case loaders, nothing is cached and the supervisor
            // flag is fixed at false, so no membership query runs per row. A NULL idWorkflow
            // becomes 0, the adhoc guid is not read, and the credential passed in is attached to
            // every instance.
            CProcess oProcess;
            var resutl = new System.Collections.Generic.List<CProcess>();
            foreach (DataRow proc in cases.Rows)
            {
                // A NULL access id gives null; any stored value is kept.
                int? idCaseAccess = proc["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(proc["idCaseAccess"], 0) : (int?)null;

                oProcess = new CProcess(
                        Convert.ToInt32(proc["idCase"]),
                        Convert.ToDateTime(proc["casCreationDate"]),
                        UtilCommons.NullToDateTime(proc["casSolutionDate"]),
                        (EPriority)Convert.ToInt32(proc["priority"]),
                        (ESeverity)Convert.ToInt32(proc["severity"]),
                        UtilCommons.NullToInt(proc["idWorkflow"], 0),
                        Convert.ToInt32(proc["idCreatorUser"]),
                        Convert.ToInt32(proc["idCaseManager"]),
                        (EProcessState)Convert.ToInt32(proc["idCaseState"]),
                        UtilCommons.NullToInt(proc["idParentCase"], 0),
                        UtilCommons.NullToInt(proc["idParentTask"], 0),
                        UtilCommons.NullToInt(proc["idParentWorkItem"], 0),
                        UtilCommons.NullToString(proc["radNumber"], ""),
                        (ESubProcessType)Convert.ToInt32(proc["idSubProcType"]),
                        credential,
                        CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(proc["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                        UtilCommons.NullToBool(proc["CaseClosed"], false),
                        UtilCommons.NullToInt(proc["idCasePath"], 0),
                        proc["ancestorPath"].ToString(),
                        Convert.ToDecimal(proc["amount"]),
                        false,
                        UtilCommons.NullToInt(proc["idOrg"], 0),
                        idCaseAccess,
                        UtilCommons.NullToString(proc["caseGUID"], ""),
                        null,
                        UtilCommons.NullToGuid(proc["GuidPlan"]));
                resutl.Add(oProcess);
            }
            return resutl;
        }

        /// <summary>
        /// Cache-first loader keyed by the plain idCase string under CCS. This is the same key used
        /// by getProcessInstance(int) and createProcess, so whichever runs first supplies the
        /// instance to the others. Compared with createProcessInstance, idWorkflow and
        /// idParentWorkItem go through NullToInt and guidAdhocProcess is not read. It throws
        /// ErrProcessNotExist only when throwException is true; otherwise it returns the cached
        /// value or null.
        /// </summary>
        public static CProcess GetCasePlanInstance(CCredential credential, int idCase, bool throwException)
        {
            CProcess oProcess = (CProcess)CCacheManager.OperationCache.GetData("CCS", idCase.ToString());

            if (oProcess == null || oProcess.WorkingCredential == null)
            {
                CProcessManagerDA proManagerDA = new CProcessManagerDA();
                DataTable process = proManagerDA.getProcess(idCase);
                proManagerDA.Dispose();

                if (process.Rows.Count > 0)
                {
                    bool bSupervisor = false;
                    // The supervisor check needs a positive user id; otherwise the flag stays
                    // false.
                    if (credential != null && credential.UserId > 0)
                    {
                        bSupervisor = proManagerDA.isUserOfProcess(idCase, credential.UserId);
                    }

                    int? idCaseAccess = process.Rows[0]["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(process.Rows[0]["idCaseAccess"], 0) : (int?)null;

                    oProcess = new CProcess(Convert.ToInt32(process.Rows[0]["idCase"]),
                                            Convert.ToDateTime(process.Rows[0]["casCreationDate"]),
                                            UtilCommons.NullToDateTime(process.Rows[0]["casSolutionDate"]),
                                            (EPriority)Convert.ToInt32(process.Rows[0]["priority"]),
                                            (ESeverity)Convert.ToInt32(process.Rows[0]["severity"]),
                                            UtilCommons.NullToInt(process.Rows[0]["idWorkflow"], 0),
                                            Convert.ToInt32(process.Rows[0]["idCreatorUser"]),
                                            Convert.ToInt32(process.Rows[0]["idCaseManager"]),
                                            (EProcessState)Convert.ToInt32(process.Rows[0]["idCaseState"]),
                                            UtilCommons.NullToInt(process.Rows[0]["idParentCase"], 0),
                                            UtilCommons.NullToInt(process.Rows[0]["idParentTask"], 0),
                                            UtilCommons.NullToInt(process.Rows[0]["idParentWorkItem"], 0),
                                            UtilCommons.NullToString(process.Rows[0]["radNumber"], ""),
                                            (ESubProcessType)Convert.ToInt32(process.Rows[0]["idSubProcType"]),
                                            credential,
                                            CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(process.Rows[0]["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                                            UtilCommons.NullToBool(process.Rows[0]["CaseClosed"], false),
                                            UtilCommons.NullToInt(process.Rows[0]["idCasePath"], 0),
                                            process.Rows[0]["ancestorPath"].ToString(),
                                            Convert.ToDecimal(process.Rows[0]["amount"]),
                                            bSupervisor,
                                            UtilCommons.NullToInt(process.Rows[0]["idOrg"], 0),
                                            idCaseAccess,
                                            UtilCommons.NullToString(process.Rows[0]["caseGUID"], ""),
                                            null,
                                            UtilCommons.NullToGuid(process.Rows[0]["GuidPlan"]));
                    process.Dispose();

                    // Caching under the idCase string means later id lookups in this operation
                    // reuse this instance instead of reading the row again.
                    CCacheManager.OperationCache.Add("CCS", idCase.ToString(), oProcess);
                }
                else if (throwException)
                {
                    throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotExist, string.Format(CResources.GetResourceString("CProcessMgr_NotExists", "Process (id:{0}) does not exist"), idCase));
                }
            }

            return oProcess;
        }

        /// <summary>
        /// Returns the raw case row table without building a CProcess and without reading or
        /// filling the cache. The caller owns the returned table.
        /// </summary>
        public static DataTable getProcessInstance(int iProcId)
        {
            CProcessManagerDA proManagerDA = new CProcessManagerDA();
            DataTable oProcess = proManagerDA.getProcess(iProcId);
            proManagerDA.Dispose();

            return oProcess;
        }

        /// <summary>
        /// Guid form of the raw-table lookup, which also bypasses the CCS cache.
        /// </summary>
        public static DataTable getProcessInstance(Guid guid)
        {
            CProcessManagerDA proManagerDA = new CProcessManagerDA();
            DataTable oProcess = proManagerDA.getProcess(guid);
            proManagerDA.Dispose();

            return oProcess;
        }

        /// <summary>
        /// Gets a list of ProcessIds / Cases Ids containing the signal as
        /// 1) intermediate catch event (no matter if there are end events with the same signal)
        /// 2) which are not in progress AND not completed yet
        /// </summary>
        /// <param name="signalName">Signal name.</param>
        /// <param name="signalDisplayName">Signal Display name.</param>
        /// <returns></returns>
        public static List<int> GetProcessIdsHavingSignalAsIntEvent(String signalName, String signalDisplayName)
        {
            // Collects the idCase column of each returned row, keeping the order and any repeats
            // the query gives. An empty table yields an empty list.
            List<int> lstProcessIds = new List<int>();
            CProcessManagerDA procManagerDA = new CProcessManagerDA();

            DataTable dtProcessIds = procManagerDA.GetProcessIdsHavingSignalAsIntEvent(signalName, signalDisplayName);

            procManagerDA.Dispose();

            foreach (DataRow row in dtProcessIds.Rows)
            {
                lstProcessIds.Add(Convert.ToInt32(row["idCase"]));
            }

            return lstProcessIds;
        }

        /// <summary>
        /// Gets a list of Task Ids for a given processId containing the signal as
        /// 1) intermediate catch event (no matter if there are end events with the same signal)
        /// 2) which are not in progress AND not completed yet
        /// </summary>
        /// <param name="signalName">Signal name.</param>
        /// <param name="signalDisplayName">Signal Display name.</param>
        /// <param name="processId">The process id.</param>
        /// <returns></returns>
        public static List<int> GetSignalIntEventTaskIdsForProcess(String signalName, String signalDisplayName, int processId)
        {
            // Task ids come from the idTask column, in the order the data layer returns them; no
            // rows give an empty list.
            List<int> lstTaskIds = new List<int>();
            CProcessManagerDA procManagerDA = new CProcessManagerDA();

            DataTable dtTaskIds = procManagerDA.GetSignalIntEventTaskIdsForProcess(signalName, signalDisplayName, processId);

            procManagerDA.Dispose();

            foreach (DataRow row in dtTaskIds.Rows)
            {
                lstTaskIds.Add(Convert.ToInt32(row["idTask"]));
            }

            return lstTaskIds;
        }

        /// <summary>
        /// Gets a list of ProcessIds / Cases Ids containing the signal as
        /// 1) Attached intermediate event (no matter if there are end events with the same signal) 
        /// 2) which are not in progress AND not completed yet
        /// </summary>
        /// <param name="signalName">Signal name.</param>
        /// <param name="signalDisplayName">Signal Display name.</param>
        /// <returns></returns>
        public static List<int> GetProcessIdsHavingSignalAsAttachedIntEvent(String signalName, String signalDisplayName)
        {
            // Same collection pattern as GetProcessIdsHavingSignalAsIntEvent, but for signals
            // attached as intermediate events.
            List<int> lstProcessIds = new List<int>();
            CProcessManagerDA procManagerDA = new CProcessManagerDA();

            DataTable dtProcessIds = procManagerDA.GetProcessIdsHavingSignalAsAttachedIntEvent(signalName, signalDisplayName);

            procManagerDA.Dispose();

            foreach (DataRow row in dtProcessIds.Rows)
            {
                lstProcessIds.Add(Convert.ToInt32(row["idCase"]));
            }

            return lstProcessIds;
        }

        /// <summary>
        /// Gets a list of Task Ids for a given processId containing the signal a )Attached intermediate event 
        /// (no matter if there are end events with the same signal) for a process 
        /// </summary>
        /// <param name="signalName">Signal name.</param>
        /// <param name="signalDisplayName">Signal Display name.</param>
        /// <param name="processId">The process id.</param>
        /// <returns></returns>
        public static List<int> GetSignalAttachedIntEventTransitionIdsForProcess(String signalName, String signalDisplayName, int processId)
        {
            // Returns transition ids from the idTransition column. Each one can be passed to
            // GetSignalAttachedIntEventTaskIdsForTransition to find its task.
            List<int> lstTransitionsIds = new List<int>();
            CProcessManagerDA procManagerDA = new CProcessManagerDA();

            DataTable dtTaskIds = procManagerDA.GetSignalAttachedIntEventTransitionIdsForProcess(signalName, signalDisplayName, processId);

            procManagerDA.Dispose();

            foreach (DataRow row in dtTaskIds.Rows)
            {
                lstTransitionsIds.Add(Convert.ToInt32(row["idTransition"]));
            }

            return lstTransitionsIds;
        }

        /// <summary>
        /// Gets the signal attached int event task id for a given transitionId
        /// </summary>
        /// <param name="transitionId">The transition id.</param>
        /// <returns></returns>
        public static Int32 GetSignalAttachedIntEventTaskIdsForTransition(int transitionId)
        {
            // Only the first row is read. The method returns 0 when the transition has no matching
            // row, so callers must treat 0 as not found.
            int taskId = 0;
            CProcessManagerDA procManagerDA = new CProcessManagerDA();

            DataTable dtTaskIds = procManagerDA.GetSignalAttachedIntEventTaskIdsForTransition(transitionId);

            procManagerDA.Dispose();

            if (dtTaskIds.Rows.Count > 0)
            {
                taskId = Convert.ToInt32(dtTaskIds.Rows[0]["idTask"]);
            }

            return taskId;
        }

        /// <summary>
        /// Gets a list of Process definition Ids Containing the given Signal as start event
        /// Also the signal should be in publised status
        /// </summary>
        /// <param name="signalName">Signal name.</param>
        /// <param name="signalDisplayName">Signal Display name.</param>
        /// <returns></returns>
        public static List<int> GetProcDefIdsHavingSignalAsStartEvent(String signalName, String signalDisplayName)
        {
            // Process definition ids are read from the idWorkflow column; these ids name
            // definitions, not running cases.
            List<int> lstProcDefIds = new List<int>();
            CProcessManagerDA procManagerDA = new CProcessManagerDA();

            DataTable dtProcDefIds = procManagerDA.GetProcDefIdsHavingSignalAsStartEvent(signalName, signalDisplayName);

            procManagerDA.Dispose();

            foreach (DataRow row in dtProcDefIds.Rows)
            {
                lstProcDefIds.Add(Convert.ToInt32(row["idWorkflow"]));
            }

            return lstProcDefIds;
        }

        /// <summary>
        /// Gets a list of Task Ids for the process definition Containing the given Signal as start event
        /// </summary>
        /// <param name="signalName">Signal name.</param>
        /// <param name="signalDisplayName">Signal Display name.</param>
        /// <param name="procDefId">The process definition id.</param>
        /// <returns></returns>
        public static List<int> GetSignalStartEventTaskIdsForProcDef(String signalName, String signalDisplayName, int procDefId)
        {
            // Start event task ids for one definition, taken from the idTask column.
            List<int> lstTaskIds = new List<int>();
            CProcessManagerDA procManagerDA = new CProcessManagerDA();

            DataTable dtTaskIds = procManagerDA.GetSignalStartEventTaskIdsForProcDef(signalName, signalDisplayName, procDefId);

            procManagerDA.Dispose();

            foreach (DataRow row in dtTaskIds.Rows)
            {
                lstTaskIds.Add(Convert.ToInt32(row["idTask"]));
            }

            return lstTaskIds;
        }

        /// <summary>
        /// Gets a list of all child processes of a process instance
        /// </summary>
        /// <param name="credential">Credential user</param>
        /// <param name="iProcId">Process id</param>
        /// <returns>List of CProcess object</returns>
        public static ArrayList getChildProcesses(CCredential credential, int iProcId)
        {
            // Builds each direct child of a case as a CProcess. The supervisor flag is computed
            // once for the parent case and the same value is given to every child. Enum columns go
            // through NullToEnum, CaseClosed is always passed as false, and nothing is cached.
            // With no children the method returns an empty ArrayList.
            ArrayList lstChilds = new ArrayList();
            CProcessManagerDA proManagerDA = new CProcessManagerDA();
            DataTable dtChilds = proManagerDA.getChildProcesses(iProcId);
            
            //Dispose resources
            proManagerDA.Dispose();

            // The membership query runs only when at least one child exists.
            if (dtChilds.Rows.Count > 0)
            {
                bool bSupervisor = false;
                if (credential != null && credential.UserId > 0)
                {
                    bSupervisor = proManagerDA.isUserOfProcess(iProcId, credential.UserId);
                }

                foreach (DataRow proc in dtChilds.Rows)
                {
                    int? idCaseAccess = proc["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(proc["idCaseAccess"], 0) : (int?)null;

                    // The enum values use NullToEnum with a null default, while creator, manager,
                    // workflow and amount still go through Convert and need values.
                    CProcess oProcess = new CProcess(
                        Convert.ToInt32(proc["idCase"]),
                        Convert.ToDateTime(proc["casCreationDate"]),
                        UtilCommons.NullToDateTime(proc["casSolutionDate"]),
                        (EPriority)UtilCommons.NullToEnum(typeof(EPriority), proc["priority"], null),
                        (ESeverity)UtilCommons.NullToEnum(typeof(ESeverity), proc["severity"], null),
                        Convert.ToInt32(proc["idWorkflow"]),
                        Convert.ToInt32(proc["idCreatorUser"]),
                        Convert.ToInt32(proc["idCaseManager"]),
                        (EProcessState)UtilCommons.NullToEnum(typeof(EProcessState), proc["idCaseState"], null),
                        UtilCommons.NullToInt(proc["idParentCase"], 0),
                        UtilCommons.NullToInt(proc["idParentTask"], 0),
                        UtilCommons.NullToLong(proc["idParentWorkItem"], 0),
                        UtilCommons.NullToString(proc["radNumber"], ""),
                        (ESubProcessType)UtilCommons.NullToEnum(typeof(ESubProcessType), proc["idSubProcType"], null),
                        credential,
                        CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(proc["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                        false,
                        UtilCommons.NullToInt(proc["idCasePath"], 0),
                        proc["ancestorPath"].ToString(),
                        Convert.ToDecimal(proc["amount"]),
                        bSupervisor,
                        UtilCommons.NullToInt(proc["idOrg"], 0),
                        idCaseAccess,
                        UtilCommons.NullToString(proc["caseGUID"], ""));
                    lstChilds.Add(oProcess);
                }

                dtChilds.Dispose();
            }

            return lstChilds;
        }

        /// <summary>
        /// Get information about all the childs and all the childs generated by child processes
        /// until they reach a leaf
        /// </summary>
        /// <param name="credential">User credential</param>
        /// <param name="processId">Process' identifier.</param>
        /// <returns>ArrayList of SubProcessInfo.</returns>
        public static ArrayList GetAllChildProcessesByIdCase(CCredential credential, int processId)
        {
            // Builds lightweight SubProcessInfo entries for every descendant the data layer
            // returns for the case. HasChildProcesses runs first, so a case with no children
            // returns an empty list without running the larger query. A null credential or a
            // BAAdministrator gets all descendants; any other user gets only the cases filtered by
            // their user id.
            ArrayList allChildrenList = new ArrayList();
            CProcessManagerDA procManager = new CProcessManagerDA();
            DataTable childrenTable = null;


            if (!procManager.HasChildProcesses(processId))
                return allChildrenList;

            if (credential != null && !credential.IsInRole(BAADMINISTRATORROLE))
            {
                childrenTable = procManager.GetAllChildProcesses(processId, credential.UserId);
            }
            else
            {
                childrenTable = procManager.GetAllChildProcesses(processId);
            }

            procManager.Dispose();


            if (childrenTable.Rows.Count > 0)
            {
                // Sorting the default view on CaseClosed and copying it with ToTable gives a new
                // table in ascending order of that column, so rows holding false or 0 come before
                // closed ones. The new table replaces the original.
                childrenTable.DefaultView.Sort = "CaseClosed";
                childrenTable = childrenTable.DefaultView.ToTable();

                bool isSupervisor;
                if (credential != null && credential.UserId > 0)
                {
                    isSupervisor = procManager.isUserOfProcess(processId, credential.UserId);
                }
                else
                {
                    isSupervisor = false;
                }

                foreach (DataRow child in childrenTable.Rows)
                {
                    // A NULL idParentCase becomes 0 and a NULL radNumber becomes an empty string.
                    // CaseClosed, idWorkflow and idCaseState are converted directly and must have
                    // values.
                    SubProcessInfo childInfo = new SubProcessInfo(Convert.ToInt32(child["idCase"]),
                                                                  UtilCommons.NullToString(child["radNumber"], ""),
                                                                  Convert.ToBoolean(child["CaseClosed"]),
                                                                  Convert.ToInt32(child["idWorkflow"]),
                                                                  (EProcessState)Convert.ToInt32(child["idCaseState"]),
                                                                  UtilCommons.NullToInt(child["idParentCase"], 0),
                                                                  credential);

                    allChildrenList.Add(childInfo);
                }

                childrenTable.Dispose();
            }

            return allChildrenList;
        }

        /// <summary>
        /// Gets all the child cases of a given case
        /// </summary>
        /// <param name="credential">User credential</param>
        /// <param name="iProcId">Case id</param>
        /// <returns></returns>
        public static ArrayList getAllChildProcesses(CCredential credential, int iProcId)
        {
            // Flat list of all descendants as full CProcess objects. Role filtering matches
            // GetAllChildProcessesByIdCase, but there is no HasChildProcesses shortcut. CaseClosed
            // is read from each row, and the supervisor flag computed for the root case is shared
            // by every entry.
            ArrayList lstChilds = new ArrayList();
            CProcessManagerDA proManagerDA = new CProcessManagerDA();
            DataTable dtChilds = null;
            //Gets only the cases the current user is collaborating in
            if(credential != null &&  !credential.IsInRole(BAADMINISTRATORROLE))
                dtChilds = proManagerDA.GetAllChildProcesses(iProcId,credential.UserId);
            //Gets all the childs of the case if the current user is administrator
            else
                dtChilds = proManagerDA.GetAllChildProcesses(iProcId);

            //Dispose resources
            proManagerDA.Dispose();

            if (dtChilds.Rows.Count > 0)
            {
                bool bSupervisor = false;
                if (credential != null && credential.UserId > 0)
                {
                    bSupervisor = proManagerDA.isUserOfProcess(iProcId, credential.UserId);
                }

                foreach (DataRow proc in dtChilds.Rows)
                {
                    int? idCaseAccess = proc["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(proc["idCaseAccess"], 0) : (int?)null;

                    CProcess oProcess = new CProcess(
                        Convert.ToInt32(proc["idCase"]),
                        Convert.ToDateTime(proc["casCreationDate"]),
                        UtilCommons.NullToDateTime(proc["casSolutionDate"]),
                        (EPriority)Convert.ToInt32(proc["priority"]),
                        (ESeverity)Convert.ToInt32(proc["severity"]),
                        Convert.ToInt32(proc["idWorkflow"]),
                        Convert.ToInt32(proc["idCreatorUser"]),
                        Convert.ToInt32(proc["idCaseManager"]),
                        (EProcessState)Convert.ToInt32(proc["idCaseState"]),
                        UtilCommons.NullToInt(proc["idParentCase"], 0),
                        UtilCommons.NullToInt(proc["idParentTask"], 0),
                        UtilCommons.NullToLong(proc["idParentWorkItem"], 0),
                        UtilCommons.NullToString(proc["radNumber"], ""),
                        (ESubProcessType)Convert.ToInt32(proc["idSubProcType"]),
                        credential,
                        CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(proc["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                        Convert.ToBoolean(proc["CaseClosed"]),
                        UtilCommons.NullToInt(proc["idCasePath"], 0),
                        proc["ancestorPath"].ToString(),
                        Convert.ToDecimal(proc["amount"]),
                        bSupervisor,
                        UtilCommons.NullToInt(proc["idOrg"], 0),
                        idCaseAccess,
                        UtilCommons.NullToString(proc["caseGUID"], ""));
                    lstChilds.Add(oProcess);
                }

                dtChilds.Dispose();
            }

            return lstChilds;
        }

		/// <summary>
		/// Gets the number of child cases of a given case
		/// </summary>
		/// <param name="credential">User credential</param>
		/// <param name="iProcId">Case id</param>
		/// <returns></returns>
		public static Int32 getAllChildProcessesCount(CCredential credential, int iProcId)
        {
            // Count form of the descendant query. Here any non-null credential, administrator or
            // not, gets the count filtered by its user id, while a null credential counts all
            // descendants.
            CProcessManagerDA proManagerDA = new CProcessManagerDA();
            Int32 numberOfChilds = 0;
            //Gets only the cases the current user is collaborating in
            if (credential != null )
                numberOfChilds = proManagerDA.getAllChildProcessesCount(iProcId, credential.UserId);
            else
                numberOfChilds = proManagerDA.getAllChildProcessesCount(iProcId);

            //Dispose resources
            proManagerDA.Dispose();

            return numberOfChilds;
        }

        /// <summary>
        /// Guid-keyed descendant list. As in the count method, filtering depends only on whether a
        /// credential is given, not on its role. The row mapping and the shared supervisor flag
        /// match the id overload.
        /// </summary>
        public static ArrayList getAllChildProcesses(CCredential credential, Guid guid)
        {
            ArrayList lstChilds = new ArrayList();
            CProcessManagerDA proManagerDA = new CProcessManagerDA();
            DataTable dtChilds = null;

            if (credential != null )
                dtChilds = proManagerDA.getAllChildProcesses(guid, credential.UserId);

            else
                dtChilds = proManagerDA.getAllChildProcesses(guid);
            //Dispose resources
            proManagerDA.Dispose();

            if (dtChilds.Rows.Count > 0)
            {
                bool bSupervisor = false;
                if (credential != null && credential.UserId > 0)
                {
                    bSupervisor = proManagerDA.isUserOfProcess(guid, credential.UserId);
                }

                foreach (DataRow proc in dtChilds.Rows)
                {
                    int? idCaseAccess = proc["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(proc["idCaseAccess"], 0) : (int?)null;

                    CProcess oProcess = new CProcess(
                        Convert.ToInt32(proc["idCase"]),
                        Convert.ToDateTime(proc["casCreationDate"]),
                        UtilCommons.NullToDateTime(proc["casSolutionDate"]),
                        (EPriority)Convert.ToInt32(proc["priority"]),
                        (ESeverity)Convert.ToInt32(proc["severity"]),
                        Convert.ToInt32(proc["idWorkflow"]),
                        Convert.ToInt32(proc["idCreatorUser"]),
                        Convert.ToInt32(proc["idCaseManager"]),
                        (EProcessState)Convert.ToInt32(proc["idCaseState"]),
                        UtilCommons.NullToInt(proc["idParentCase"], 0),
                        UtilCommons.NullToInt(proc["idParentTask"], 0),
                        UtilCommons.NullToLong(proc["idParentWorkItem"], 0),
                        UtilCommons.NullToString(proc["radNumber"], ""),
                        (ESubProcessType)Convert.ToInt32(proc["idSubProcType"]),
                        credential,
                        CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(proc["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                        Convert.ToBoolean(proc["CaseClosed"]),
                        UtilCommons.NullToInt(proc["idCasePath"], 0),
                        proc["ancestorPath"].ToString(),
                        Convert.ToDecimal(proc["amount"]),
                        bSupervisor,
                        UtilCommons.NullToInt(proc["idOrg"], 0),
                        idCaseAccess,
                        UtilCommons.NullToString(proc["caseGUID"], ""));
                    lstChilds.Add(oProcess);
                }

                dtChilds.Dispose();
            }

            return lstChilds;
        }

        /// <summary>
        /// Gets a list of all child processes of a process instance
        /// </summary>
        /// <param name="credential">Credential user</param>
        /// <param name="iProcId">Process id</param>
        /// <returns>List of CProcess object</returns>
        public static ArrayList getChildProcessesId(CCredential credential, int iProcId, string sWfClassName, int iWfClassId)
        {
            // Returns the idCase values of the children as boxed ints. The workflow class name and
            // id are passed to the data layer as the filter.
            ArrayList lstChilds = new ArrayList();
            CProcessManagerDA proManagerDA = new CProcessManagerDA();
            DataTable dtChilds = proManagerDA.getChildProcessesId(iProcId, sWfClassName, iWfClassId);

            //Dispose resources
            proManagerDA.Dispose();

            if (dtChilds.Rows.Count > 0)
            {
                foreach (DataRow proc in dtChilds.Rows)
                {
                    lstChilds.Add(Convert.ToInt32(proc["idCase"]));
                }

                dtChilds.Dispose();
            }

            return lstChilds;
        }

        /// <summary>
        /// Gets all the cases that are sub-processes of the same parent
        /// </summary>
        /// <param name="iProcId">Case id</param>
        /// <param name="iParentProcId">Parent case id</param>
        /// <param name="iWfClassId"></param>
        /// <returns></returns>
        public static ArrayList getSiblingProcessesId(int iProcId, int iParentProcId, int iWfClassId)
        {
            // Shorter form that leaves inactive siblings out by passing false.
            return getSiblingProcessesId(iProcId, iParentProcId, iWfClassId, false);
        }

        /// <summary>
        /// Gets the siblings processes of the process also allowing the inactive processes to be 
        /// included or not.
        /// </summary>
        /// <param name="iProcId">Case id</param>
        /// <param name="iParentProcId">Parent case id</param>
        /// <param name="iWfClassId"></param>
        /// <param name="bIncludeInactives">Flag to specify if inactive processes should be included or not</param>
        /// <returns></returns>
        public static ArrayList getSiblingProcessesId(int iProcId, int iParentProcId, int iWfClassId, bool bIncludeInactives)
        {
            // Returns sibling ids for a case under its parent. For a cached case that belongs to a
            // plan, both ids are first replaced by those of the case that owns the plan, so
            // siblings are found one level up. For any other case both ids are used as given.
            ArrayList lstChilds = new ArrayList();
            CProcessManagerDA proManagerDA = new CProcessManagerDA();

            // Must run before the sibling query, because it rewrites iProcId and iParentProcId by
            // reference.
            GetRealIdsIfPlan(ref iProcId, ref iParentProcId, proManagerDA);

            DataTable dtChilds = proManagerDA.getSiblingProcessesId(iProcId, iParentProcId, iWfClassId, bIncludeInactives);

            //Dispose resources
            proManagerDA.Dispose();

            if (dtChilds.Rows.Count > 0)
            {
                foreach (DataRow proc in dtChilds.Rows)
                {
                    lstChilds.Add(Convert.ToInt32(proc["idCase"]));
                }

                dtChilds.Dispose();
            }

            return lstChilds;
        }

        /// <summary>
        /// Gets the real id casess if the case were plan
        /// </summary>
        /// <param name="iProcId"></param>
        /// <param name="iParentProcId"></param>
        /// <param name="processManagerDA"></param>
        private static void GetRealIdsIfPlan(ref int iProcId, ref int iParentProcId, CProcessManagerDA processManagerDA)
        {
            // Only the CCS cache is consulted, so a case that was never loaded in this operation
            // counts as a non-plan case and both ids stay unchanged.
            CCacheManagerBase sessionCache = CCacheManager.OperationCache;
            CProcess process = (CProcess)sessionCache.GetData("CCS", iProcId.ToString());
            if (process != null)
            {
                // Guid.Empty in IdPlan marks an ordinary case; any other value means the case was
                // created for a plan.
                if (!process.IdPlan.Equals(Guid.Empty))
                {
                    // The data layer returns the case that is the parent of the plan; that id
                    // replaces iProcId.
                    var processIdOfParentPlan = processManagerDA.GetIdCaseParentOfPlan(iProcId);
                    if (!processIdOfParentPlan.Equals(null))
                    {
                        // The value is turned into an int through its string form, e.g. a boxed
                        // 315 becomes "315" and then 315.
                        iProcId = int.Parse(processIdOfParentPlan.ToString());
                        // Reads the new case row to take its own parent. A NULL idParentCase
                        // becomes 0, and when no row is found iParentProcId keeps its earlier
                        // value.
                        var parent = processManagerDA.getProcess(iProcId);
                        if (parent.Rows.Count > 0)
                        {
                            iParentProcId = UtilCommons.NullToInt(parent.Rows[0]["idParentCase"], 0);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets all processes of a specified process definition.
        /// </summary>
        /// <param name="sRadNumber">Radication Number</param>
        /// <param name="iWfClassId">Process definition</param>
        /// <returns>List of open process identifiers</returns>
        public static ArrayList getOpenProcessesId(string sRadNumber, int iWfClassId)
        {
            // Open case ids for a radication number and definition, returned as boxed ints in
            // data-layer order.
            ArrayList lstProcesses = new ArrayList();
            CProcessManagerDA proManagerDA = new CProcessManagerDA();
            DataTable dtProcesses = proManagerDA.getOpenProcessesId(sRadNumber, iWfClassId);

            //Dispose resources
            proManagerDA.Dispose();

            //Populate collection
            if (dtProcesses.Rows.Count > 0)
            {
                foreach (DataRow proc in dtProcesses.Rows)
                {
                    lstProcesses.Add(Convert.ToInt32(proc["idCase"]));
                }

                dtProcesses.Dispose();
            }

            return lstProcesses;
        }

        /// <summary>
        /// Gets process id by RadNumber :: NOT TENANT AWARE
        /// </summary>
        /// <param name="sRadNumber">Radication number</param>
        /// <returns>id</returns>
        public static int getProcessId(CCredential credential, string sRadNumber)
        {
            // Looks up a case id by radication number with no tenant filtering, as the summary
            // warns. Both a null result and DBNull raise ErrProcessNotExWithRad, so callers never
            // get 0 for an unknown number.
            int idCase = 0;
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            object oId = procManagerDA.getProcessId(sRadNumber);
            procManagerDA.Dispose();

            if (oId == null || oId == DBNull.Value)
            {
                throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotExWithRad, string.Format(CResources.GetResourceString("CProcessMgr_NotExistsRad", "Process (RadNumber:{0}) does not exist"), sRadNumber));
            }

            idCase = Convert.ToInt32(oId);

            return idCase;
        }

        /// <summary>
        /// Gets IdCase parent parent by IdCase :: NOT TENANT AWARE
        /// </summary>
        /// <param name="idCase">IdCase</param>
        /// <returns>id CParent</returns>
        public static int FindIdParentCase(int idCase)
        {
            // Passes the call straight to the data layer, with no cache and no tenant filtering.
            var procManagerDA = new CProcessManagerDA();
            return procManagerDA.FindIdParentCase(idCase);
        }

        /// <summary>
        /// Gets idWorkflow by RadNumber
        /// </summary>
        /// <param name="sRadNumber">Radication Number</param>
        /// <returns>idWorkflow</returns>
        public static ArrayList getProcesses(CCredential credential, string sRadNumber)
        {

            // Returns the first column of each row as stored, boxed and unconverted. Only a null
            // table raises ErrProcessNotExWithRad; an empty table gives an empty list with no
            // error.
            ArrayList idWorkflows = new ArrayList();
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            DataTable oId = procManagerDA.getProcesses(sRadNumber);
            procManagerDA.Dispose();

            if (oId == null)
            {
                throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotExWithRad, string.Format(CResources.GetResourceString("CProcessMgr_NotExistsRad", "Process (RadNumber:{0}) does not exist"), sRadNumber));
            }
            else
            {
                foreach (DataRow row in oId.Rows)
                {
                    idWorkflows.Add(row[0]);
                }
            }

            return idWorkflows;
        }

		/// <summary>
		/// Gets the id process from guid.
		/// </summary>
		/// <param name="credential">The credential.</param>
		/// <param name="sCaseGuid">The s case guid.</param>
		/// <returns></returns>
		/// <exception cref="PrireNor.WFES.ExceptionManagement.WFE.ProcessException"></exception>
		public static int getProcessIdFromGuid(CCredential credential, string sCaseGuid)
        {
            // Resolves a case id from a guid string. A null or DBNull result throws
            // ErrProcessNotExWithRad, with the guid string placed in the message.
            int idCase = 0;
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            object oId = procManagerDA.getProcessIdFromGuid(sCaseGuid);
            procManagerDA.Dispose();

            if (oId == null || oId == DBNull.Value)
            {
                throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotExWithRad, string.Format(CResources.GetResourceString("CProcessMgr_NotExistsRad", "Process (RadNumber:{0}) does not exist"), sCaseGuid));
            }

            idCase = Convert.ToInt32(oId);

            return idCase;
        }

        /// <summary>
        /// Gets a list of process instances
        /// </summary>
        /// <param name="credential">User credentials</param>
        /// <param name="iAppId">Application id</param>
        /// <param name="sFilters">Filters</param>
        /// <returns>CProcess List</returns>
        public static ArrayList getProcessInstanceList(CCredential credential, int iAppId, string sFilters)
        {
            // Builds a CProcess for each row returned for the application and filter text. When a
            // positive user id is present, each row costs one extra isUserOfProcess query, so a
            // large result runs one membership query per case. Nothing is cached and CaseClosed is
            // passed as false.
            ArrayList lstProcesses = new ArrayList();
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            DataTable dtProcesses = procManagerDA.getProcessInstanceList(iAppId, sFilters);
            procManagerDA.Dispose();

            foreach (DataRow proc in dtProcesses.Rows)
            {
                int idProcess = Convert.ToInt32(proc["idCase"]);
                bool bSupervisor = false;
                if (credential != null && credential.UserId > 0)
                {
                    bSupervisor = procManagerDA.isUserOfProcess(idProcess, credential.UserId);
                }

                // A NULL access id stays null, so public cases in the list stay apart from cases
                // that have an access record.
                int? idCaseAccess = proc["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(proc["idCaseAccess"], 0) : (int?)null;

                CProcess process = new CProcess(
                        idProcess,
                        Convert.ToDateTime(proc["casCreationDate"]),
                        UtilCommons.NullToDateTime(proc["casSolutionDate"]),
                        (EPriority)UtilCommons.NullToEnum(typeof(EPriority), proc["priority"], null),
                        (ESeverity)UtilCommons.NullToEnum(typeof(ESeverity), proc["severity"], null),
                        Convert.ToInt32(proc["idWorkflow"]),
                        Convert.ToInt32(proc["idCreatorUser"]),
                        Convert.ToInt32(proc["idCaseManager"]),
                        (EProcessState)UtilCommons.NullToEnum(typeof(EProcessState), proc["idCaseState"], null),
                        UtilCommons.NullToInt(proc["idParentCase"], 0),
                        UtilCommons.NullToInt(proc["idParentTask"], 0),
                        UtilCommons.NullToLong(proc["idParentWorkItem"], 0),
                        UtilCommons.NullToString(proc["radNumber"], ""),
                        (ESubProcessType)UtilCommons.NullToEnum(typeof(ESubProcessType), proc["idSubProcType"], null),
                        credential,
                        CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(proc["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                        false,
                        UtilCommons.NullToInt(proc["idCasePath"], 0),
                        proc["ancestorPath"].ToString(),
                        Convert.ToDecimal(proc["amount"]),
                        bSupervisor,
                        UtilCommons.NullToInt(proc["idOrg"], 0),
                        idCaseAccess,
                        UtilCommons.NullToString(proc["caseGUID"], ""),
                        null);
                lstProcesses.Add(process);
            }

            if (dtProcesses != null)
            {
                dtProcesses.Dispose();
            }

            return lstProcesses;
        }

        /// <summary>
        /// Gets the process instance list.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="iAppId">The i app id.</param>
        /// <param name="filters">The filters.</param>
        /// <returns></returns>
        public static ArrayList getProcessInstanceList(CCredential credential, int iAppId, object[,] filters)
        {
            // parseFilters turns the two-dimensional filter array into a condition string before
            // the string overload runs.
            return getProcessInstanceList(credential, iAppId, parseFilters(filters));
        }

        /// <summary>
        /// Gets the process instance list.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="iAppId">The i app id.</param>
        /// <param name="filters">The filters.</param>
        /// <returns></returns>
        public static ArrayList getProcessInstanceList(CCredential credential, int iAppId, Hashtable filters)
        {
            // parseFilters joins the Hashtable entries into AND equality conditions; see that
            // method for the exact text.
            return getProcessInstanceList(credential, iAppId, parseFilters(filters));
        }

        /// <summary>
        /// Determines whether [is case open] [the specified process id].
        /// </summary>
        /// <param name="iProcId">The process id.</param>
        /// <returns>
        ///   <c>true</c> if [is case open] [the specified process id]; otherwise, <c>false</c>.
        /// </returns>
        public static bool isCaseOpen(int iProcId)
        {
            // Answers are cached in the CSOP region under the id string. The first call in an
            // operation reads the database and later calls reuse the boolean, a cached false
            // included, because a boxed bool is never null. Nothing in this class writes to CSOP
            // after the first answer.
            bool result;
            object oData = CCacheManager.OperationCache.GetData("CSOP", iProcId.ToString());

            if (oData == null)
            {
                CProcessManagerDA procManagerDA = new CProcessManagerDA();
                result = procManagerDA.isCaseOpen(iProcId);
                CCacheManager.OperationCache.Add("CSOP", iProcId.ToString(), result);
            }
            else
            {
                // The cached value goes back through Convert.ToBoolean because the cache hands
                // back an object.
                result = Convert.ToBoolean(oData);
            }

            return result;
        }

        /// <summary>
        /// Determines whether [is case open] [the specified process guid].
        /// </summary>
        /// <param name="guid">The process guid.</param>
        /// <returns>
        ///   <c>true</c> if [is case open] [the specified process guid]; otherwise, <c>false</c>.
        /// </returns>
        public static bool isCaseOpen(Guid guid)
        {
            // Guid counterpart. The guid string is a separate CSOP key, so asking by id and by
            // guid for the same case reads the database once for each.
            bool result;
            object oData = CCacheManager.OperationCache.GetData("CSOP", guid.ToString());

            if (oData == null)
            {
                CProcessManagerDA procManagerDA = new CProcessManagerDA();
                result = procManagerDA.isCaseOpen(guid);
                CCacheManager.OperationCache.Add("CSOP", guid.ToString(), result);
            }
            else
            {
                result = Convert.ToBoolean(oData);
            }

            return result;
        }

        public static IReadOnlyDictionary<Int32, Boolean> AreCasesOpen(IEnumerable<Int32> caseIds)
        {
            // Bulk check passed straight to the data layer; unlike isCaseOpen it neither reads nor
            // fills the CSOP cache.
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            return procManagerDA.AreCasesOpen(caseIds);
        }

        /// <summary>
        /// Adds a user to a process
        /// </summary>
        /// <param name="idCase">id case</param>
        /// <param name="idUser">id User</param>
        /// <returns>result</returns>
        public static bool addProcessUsers(int idCase, int idUser)
        {
            // Returns the data layer's success flag unchanged.
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            bool result = procManagerDA.addProcessUser(idCase, idUser);
            procManagerDA.Dispose();

            return result;
        }

        /// <summary>
        /// Gets the list of process given some filters
        /// </summary>
        /// <param name="filters">Filters</param>
        /// <returns>ArrayList</returns>
        public static ArrayList getProcesses(CProcessFilters filters)
        {
            // Maps filtered case rows to CProcess objects with no credential, no supervisor check
            // and CaseClosed false. The result is not cached.
            ArrayList lstProcesses = new ArrayList();
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            DataTable dtProcesses = procManagerDA.getProcesses(filters);


            foreach (DataRow proc in dtProcesses.Rows)
            {
                int idProcess = Convert.ToInt32(proc["idCase"]);
                bool bSupervisor = false;

                int? idCaseAccess = proc["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(proc["idCaseAccess"], 0) : (int?)null;

                CProcess process = new CProcess(
                        idProcess,
                        Convert.ToDateTime(proc["casCreationDate"]),
                        UtilCommons.NullToDateTime(proc["casSolutionDate"]),
                        (EPriority)UtilCommons.NullToEnum(typeof(EPriority), proc["priority"], null),
                        (ESeverity)UtilCommons.NullToEnum(typeof(ESeverity), proc["severity"], null),
                        Convert.ToInt32(proc["idWorkflow"]),
                        Convert.ToInt32(proc["idCreatorUser"]),
                        Convert.ToInt32(proc["idCaseManager"]),
                        (EProcessState)UtilCommons.NullToEnum(typeof(EProcessState), proc["idCaseState"], null),
                        UtilCommons.NullToInt(proc["idParentCase"], 0),
                        UtilCommons.NullToInt(proc["idParentTask"], 0),
                        UtilCommons.NullToLong(proc["idParentWorkItem"], 0),
                        UtilCommons.NullToString(proc["radNumber"], ""),
                        (ESubProcessType)UtilCommons.NullToEnum(typeof(ESubProcessType), proc["idSubProcType"], null),
                        null,
                        CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(proc["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                        false,
                        UtilCommons.NullToInt(proc["idCasePath"], 0),
                        proc["ancestorPath"].ToString(),
                        Convert.ToDecimal(proc["amount"]),
                        bSupervisor,
                        UtilCommons.NullToInt(proc["idOrg"], 0),
                        idCaseAccess,
                        UtilCommons.NullToString(proc["caseGUID"], ""));
                lstProcesses.Add(process);
            }

            return lstProcesses;
        }

        public static ArrayList getAdhocProcesses(CProcessFilters filters)
        {
            // Same mapping as getProcesses, for adhoc cases, except that a NULL idWorkflow is
            // allowed and becomes 0.
            ArrayList lstProcesses = new ArrayList();
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            DataTable dtProcesses = procManagerDA.getAdhocProcesses(filters);


            foreach (DataRow proc in dtProcesses.Rows)
            {
                int idProcess = Convert.ToInt32(proc["idCase"]);
                bool bSupervisor = false;

                int? idCaseAccess = proc["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(proc["idCaseAccess"], 0) : (int?)null;

                CProcess process = new CProcess(
                    idProcess,
                    Convert.ToDateTime(proc["casCreationDate"]),
                    UtilCommons.NullToDateTime(proc["casSolutionDate"]),
                    (EPriority)UtilCommons.NullToEnum(typeof(EPriority), proc["priority"], null),
                    (ESeverity)UtilCommons.NullToEnum(typeof(ESeverity), proc["severity"], null),
                    UtilCommons.NullToInt(proc["idWorkflow"], 0),
                    Convert.ToInt32(proc["idCreatorUser"]),
                    Convert.ToInt32(proc["idCaseManager"]),
                    (EProcessState)UtilCommons.NullToEnum(typeof(EProcessState), proc["idCaseState"], null),
                    UtilCommons.NullToInt(proc["idParentCase"], 0),
                    UtilCommons.NullToInt(proc["idParentTask"], 0),
                    UtilCommons.NullToLong(proc["idParentWorkItem"], 0),
                    UtilCommons.NullToString(proc["radNumber"], ""),
                    (ESubProcessType)UtilCommons.NullToEnum(typeof(ESubProcessType), proc["idSubProcType"], null),
                    null,
                    CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(proc["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                    false,
                    UtilCommons.NullToInt(proc["idCasePath"], 0),
                    proc["ancestorPath"].ToString(),
                    Convert.ToDecimal(proc["amount"]),
                    bSupervisor,
                    UtilCommons.NullToInt(proc["idOrg"], 0),
                    idCaseAccess,
                    UtilCommons.NullToString(proc["caseGUID"], ""));
                // Every instance is stamped with the AdhocProcessId from the filter, because that
                // value is not read from the row.
                process.IdAdhocProcess = filters.AdhocProcessId;
                lstProcesses.Add(process);
            }

            return lstProcesses;
        }

		/// <summary>
		/// Gets the sub process by parent work item.
		/// </summary>
		/// <param name="idParentWorkitem">The id parent workitem.</param>
		/// <returns></returns>
		public static ArrayList getSubProcessByParentWorkItem(long idParentWorkitem)
        {
            // Subprocesses started from one parent work item, built without a credential and not
            // cached.
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            DataTable dtProcesses = procManagerDA.getSubProcessByParentWorkItem(idParentWorkitem);
            ArrayList lstProcesses = new ArrayList();
            foreach (DataRow proc in dtProcesses.Rows)
            {
                int idProcess = Convert.ToInt32(proc["idCase"]);
                bool bSupervisor = false;

                int? idCaseAccess = proc["idCaseAccess"] != DBNull.Value ? UtilCommons.NullToInt(proc["idCaseAccess"], 0) : (int?)null;

                CProcess process = new CProcess(
                        idProcess,
                        Convert.ToDateTime(proc["casCreationDate"]),
                        UtilCommons.NullToDateTime(proc["casSolutionDate"]),
                        (EPriority)UtilCommons.NullToEnum(typeof(EPriority), proc["priority"], null),
                        (ESeverity)UtilCommons.NullToEnum(typeof(ESeverity), proc["severity"], null),
                        Convert.ToInt32(proc["idWorkflow"]),
                        Convert.ToInt32(proc["idCreatorUser"]),
                        Convert.ToInt32(proc["idCaseManager"]),
                        (EProcessState)UtilCommons.NullToEnum(typeof(EProcessState), proc["idCaseState"], null),
                        UtilCommons.NullToInt(proc["idParentCase"], 0),
                        UtilCommons.NullToInt(proc["idParentTask"], 0),
                        UtilCommons.NullToLong(proc["idParentWorkItem"], 0),
                        UtilCommons.NullToString(proc["radNumber"], ""),
                        (ESubProcessType)UtilCommons.NullToEnum(typeof(ESubProcessType), proc["idSubProcType"], null),
                        null,
                        CWorkflowManager.WfManager.ExtendedDurationSupported ? UtilCommons.NullToDateTime(proc["casExtEstimatedSolutionDate"]) : DateTime.MinValue,
                        false,
                        UtilCommons.NullToInt(proc["idCasePath"], 0),
                        proc["ancestorPath"].ToString(),
                        Convert.ToDecimal(proc["amount"]),
                        bSupervisor,
                        UtilCommons.NullToInt(proc["idOrg"], 0),
                        idCaseAccess,
                        UtilCommons.NullToString(proc["caseGUID"], ""));
                lstProcesses.Add(process);
            }

            return lstProcesses;
        }

		/// <summary>
		/// Gets the default assignation user to all process.
		/// </summary>
		/// <returns></returns>
		public static DataTable getDefaultAssignationUserToAllProcess()
        {
            // Returns the data layer table as it is; the caller owns it.
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            return procManagerDA.getDefaultAssignationUserToAllProcess();
        }

		/// <summary>
		/// Gets the default assignation user to process.
		/// </summary>
		/// <param name="idWfClass">The id wf class.</param>
		/// <param name="idOrganization">The id organization.</param>
		/// <returns></returns>
		public static int getDefaultAssignationUserToProcess(int idWfClass, int idOrganization)
        {
            // Returns the user id stored as the default for the definition within the
            // organization.
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            return procManagerDA.getDefaultAssignationUserToProcess(idWfClass, idOrganization);
        }

        /// <summary>
        /// Shortest creation form: a root case with no parent, task or work item,
        /// OneInstanceNotBlocking, an empty ancestor path, no properties, XML or scope, and no
        /// plan. The organization comes from the credential's idOrganizationForNewCase. credential
        /// must not be null, since it is read while the call is built.
        /// </summary>
        internal static CProcess createProcess(CProcessDefinition procDef,
                                       EPriority priority,
                                       ESeverity severity,
                                       CEntity appEntity, CCredential credential)
        {
            return createProcess(procDef, priority,
                    severity, 0, 0, 0,
                    ESubProcessType.OneInstanceNotBlocking, credential, string.Empty,
                    null, appEntity, null, null, credential.idOrganizationForNewCase, Guid.Empty);
        }

        internal static CProcess createProcess(CProcessDefinition procDef,
                                                EPriority priority,
                                                ESeverity severity,
                                                Int32 iParentProcessId,
                                                Int32 iParentTaskId,
                                                Int64 idParentWorkItem,
                                                ESubProcessType subProcessType, CEntity appEntity, CCredential credential, string sAncestorPath)
        {
            // Forwards with a null scope and the credential's organization for new cases; the
            // twelve-argument overload below fills in the rest.
            return createProcess(procDef, priority,
                    severity, iParentProcessId, iParentTaskId, idParentWorkItem,
                    subProcessType, appEntity, credential, sAncestorPath,
                    null, credential.idOrganizationForNewCase);
        }

		/// <summary>
		/// Creates the process.
		/// </summary>
		/// <param name="procDef">The proc def.</param>
		/// <param name="priority">The priority.</param>
		/// <param name="severity">The severity.</param>
		/// <param name="iParentProcessId">The i parent process id.</param>
		/// <param name="iParentTaskId">The i parent task id.</param>
		/// <param name="idParentWorkItem">The id parent work item.</param>
		/// <param name="subProcessType">Type of the sub process.</param>
		/// <param name="appEntity">The application entity.</param>
		/// <param name="credential">The credential.</param>
		/// <param name="sAncestorPath">The s ancestor path.</param>
		/// <param name="scope">The scope.</param>
		/// <param name="idOrganization">The id organization.</param>
		/// <returns></returns>
		internal static CProcess createProcess(CProcessDefinition procDef,
                                        EPriority priority,
                                        ESeverity severity,
                                        Int32 iParentProcessId,
                                        Int32 iParentTaskId,
                                        Int64 idParentWorkItem,
                                        ESubProcessType subProcessType,
                                        CEntity appEntity, CCredential credential, string sAncestorPath, IScopeable scope,
                                        int idOrganization)
        {
            // Fills the remaining arguments with null properties and XML and Guid.Empty as the
            // plan. With no adhoc id either, this selects the regular creation path.
            return createProcess(procDef, priority,
                    severity, iParentProcessId, iParentTaskId, idParentWorkItem,
                    subProcessType, credential, sAncestorPath,
                    null, appEntity, null, scope, idOrganization, Guid.Empty);
        }

        /// <summary>
        /// Creates the process.
        /// </summary>
        /// <param name="procDef">The proc def.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="iParentProcessId">The i parent process id.</param>
        /// <param name="iParentTaskId">The i parent task id.</param>
        /// <param name="idParentWorkItem">The id parent work item.</param>
        /// <param name="subProcessType">Type of the sub process.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="sAncestorPath">The s ancestor path.</param>
        /// <param name="htProperties">The ht properties.</param>
        /// <param name="appEntity">The application entity.</param>
        /// <param name="xmlEntities">The XML entities.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="idOrganization">The id organization.</param>
        /// <returns></returns>
        /// <exception cref="PrireNor.WFES.ExceptionManagement.WFE.ProcessException">
        /// </exception>
        internal static CProcess createProcess(CProcessDefinition procDef,
                                        EPriority priority,
                                        ESeverity severity,
                                        Int32 iParentProcessId,
                                        Int32 iParentTaskId,
                                        Int64 idParentWorkItem,
                                        ESubProcessType subProcessType,
                                        CCredential credential,
                                        string sAncestorPath, Hashtable htProperties,
                                        CEntity appEntity, XmlNode xmlEntities, IScopeable scope, int idOrganization, Guid idPlan, Guid? idAdhocProcess = null)
        {
            // Main creation path, timed in a diagnostic event. It computes due dates in the
            // organization's calendar, reserves a new case id and chooses case access. It then
            // inserts the case through one of three data-layer calls (plan, adhoc or regular) and
            // grants access for non-public cases. Finally it builds the CProcess, attaches the
            // creation data and stores it in the cache. procDef?.DisplayName lets the event be
            // created even for a null definition, so the check below can still raise its own
            // ProcessException inside the timed block.
            using (DiagnosticEvent t = new BATime("PrirenorOperation").Define("Operation", "CreateProcess").Define("ProcessName", procDef?.DisplayName))
            {
                CProcess oProcess = null;
                // The creator and the executor are the same user. credential must be non-null here
                // because UserId is read at once.
                int idExecutorUser = credential.UserId;

                // A null definition ends creation before any id is reserved or any row is written.
                if (procDef == null)
                {
                    throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotExistsDef, CResources.GetResourceString("CProcessMgr_NotExistsDef", "Process definition does not exist"));
                }

                //Creates a new process

                //Calculates the process due date					
                COrganization org = COrganizationManager.GetInstance().getOrganizationEx(idOrganization);
                // Creation time is taken as server local time; CalculateSolutionDate converts it
                // to the organization's time zone and back.
                DateTime dtCreationDate = System.DateTime.Now;
                // DateTime.MinValue stands for "no extended date" when the definition has no
                // extended duration.
                DateTime extDateSolution = DateTime.MinValue;

                CalendarFacade calendarFacade = new CalendarFacade();
                // The due date for EstimatedDuration comes from the organization's calendar
                // through CalendarFacade, not from adding clock time directly.
                DateTime dtSolutionDate = CalculateSolutionDate(dtCreationDate, procDef.EstimatedDuration, org, calendarFacade);

                // Both durations are counted from the same start, e.g. EstimatedDuration 8 and
                // ExtendedEstimatedDuration 4 ask the calendar for 12 from creation. A value of 0
                // or less leaves the extended date at DateTime.MinValue.
                if (procDef.ExtendedEstimatedDuration > 0)
                {
                    extDateSolution = CalculateSolutionDate(dtCreationDate, procDef.EstimatedDuration + procDef.ExtendedEstimatedDuration, org, calendarFacade);
                }

                // The case id comes from BAKeyGenerator under the WFCASE key before any insert, so
                // it can serve as the case access id and be passed to the data layer.
                int iIdProcess = Convert.ToInt32(BAKeyGenerator.getKey("WFCASE"));

                //Checks if the process has a Case Access type
                int? iCaseAccessId = null;
                // Access mapping, e.g. for a new id 1001: Public gives null and CaseAccess gives
                // 1001. SharedWithParent gives 1001 for a root case and the parent's access id for
                // a subprocess, so parent and child share one access record. Any other enum value
                // leaves null.
                switch (procDef.CaseAccessType)
                {
                    case ECaseAccessType.Public:
                        iCaseAccessId = null;
                        break;
                    case ECaseAccessType.CaseAccess:
                        iCaseAccessId = iIdProcess;
                        break;
                    case ECaseAccessType.SharedWithParent:
                        if (iParentProcessId == 0)
                        {
                            iCaseAccessId = iIdProcess;
                        }
                        else
                        {
                            using (CaseAccessManager caseAccessMgr = new CaseAccessManager())
                            {
                                iCaseAccessId = caseAccessMgr.GetIdCaseAccess(iParentProcessId);
                            }
                        }
                        break;
                    default:
                        break;
                }

				// A single data-access object serves the insert and the membership query that
				// follows.
				var procManagerDA = new CProcessManagerDA();
                DataTable result = null;

                // A non-empty idPlan selects CreatePlanCase even when idAdhocProcess is also set,
                // so plans take priority over adhoc cases. Neither the plan branch nor the adhoc
                // branch computes an ancestor path.
                if (idPlan != Guid.Empty)
                {
                    result = procManagerDA.CreatePlanCase(
                        iIdProcess,
                        iCaseAccessId,
                        dtCreationDate,
                        procDef.EstimatedDuration,
                        dtSolutionDate,
                        priority,
                        severity,
                        iParentProcessId,
                        credential.UserId,
                        idExecutorUser,
                        EProcessState.Running,
                        0,
                        iParentTaskId,
                        idParentWorkItem,
                        subProcessType,
                        extDateSolution,
                        idOrganization,
                        idPlan);
                }
                else if (idAdhocProcess.HasValue)
                {
                    // Adhoc cases pass the definition id and the adhoc guid; idAdhocProcess.Value
                    // is read only after HasValue has been checked.
                    result = procManagerDA.CreateAdhocProcess(
                        iIdProcess,
                        iCaseAccessId,
                        dtCreationDate,
                        procDef.EstimatedDuration,
                        dtSolutionDate,
                        priority,
                        severity,
                        procDef.Id,
                        credential.UserId,
                        idExecutorUser,
                        EProcessState.Running,
                        iParentProcessId,
                        iParentTaskId,
                        idParentWorkItem,
                        subProcessType,
                        extDateSolution,
                        idOrganization,
                        idAdhocProcess.Value);
                }
                else
                {
                    // A subprocess given no path takes its parent's stored ancestor path from the
                    // data layer.
                    if (iParentProcessId > 0 && String.IsNullOrEmpty(sAncestorPath))
                        sAncestorPath = procManagerDA.GetAncestorPath(iParentProcessId);

                    // Each case adds its definition class id to the parent's path with a dot, e.g.
                    // parent path "12.34" and ProcDefClassId 56 give "12.34.56". A root case gets
                    // just "56".
                    string sCurAncestorPath = String.IsNullOrEmpty(sAncestorPath) ? procDef.ProcDefClassId.ToString() : sAncestorPath + "." + procDef.ProcDefClassId;
                    result = procManagerDA.createProcess(
                        iIdProcess, iCaseAccessId,
                        dtCreationDate,
                        procDef.EstimatedDuration,
                        dtSolutionDate,
                        priority,
                        severity,
                        procDef.Id,
                        credential.UserId,
                        idExecutorUser,
                        EProcessState.Running, iParentProcessId, sCurAncestorPath,
                        iParentTaskId, idParentWorkItem,
                        subProcessType, extDateSolution, idOrganization);
                }

                procManagerDA.Dispose();

                //Create a Case Access for the process
                if (procDef.CaseAccessType != ECaseAccessType.Public)
                {
                    // For CaseAccess and SharedWithParent definitions, the creating user is
                    // granted access to the new case right after the insert, before the returned
                    // rows are checked.
                    using (CaseAccessManager caseAccessMgr = new CaseAccessManager())
                    { caseAccessMgr.GrantCaseAccessByIdCase(iIdProcess, credential.UserId); }
                }

                // An empty result means the insert returned no row, and creation ends in
                // ErrProcessNotCreated.
                if (result.Rows.Count > 0)
                {
                    bool bSupervisor = false;
                    if (credential != null && credential.UserId > 0)
                    {
                        bSupervisor = procManagerDA.isUserOfProcess(iIdProcess, credential.UserId);
                    }

                    // Most fields come from the arguments rather than the row: priority, severity,
                    // definition id, creator and executor, parent links, subprocess type and the
                    // computed extended date. The row supplies the dates, radication number,
                    // ancestor path, amount, organization and case guid. The case starts Running
                    // and not closed, with path id 0, and carries the given scope, plan and adhoc
                    // ids.
                    oProcess = new CProcess(
                                    iIdProcess,
                                    Convert.ToDateTime(result.Rows[0]["casCreationDate"]),
                                    UtilCommons.NullToDateTime(result.Rows[0]["casSolutionDate"]),
                                    priority,
                                    severity,
                                    procDef.Id,
                                    credential.UserId,
                                    idExecutorUser,
                                    EProcessState.Running,
                                    iParentProcessId,
                                    iParentTaskId,
                                    idParentWorkItem,
                                    UtilCommons.NullToString(result.Rows[0]["radNumber"], ""),
                                    subProcessType,
                                    credential,
                                    extDateSolution,
                                   false,
                                    0,
                                    result.Rows[0]["ancestorPath"].ToString(),
                                    Convert.ToDecimal(result.Rows[0]["amount"]),
                                    bSupervisor,
                                    UtilCommons.NullToInt(result.Rows[0]["idOrg"], 0),
                                    iCaseAccessId,
                                    UtilCommons.NullToString(result.Rows[0]["caseGUID"], ""),
                                    scope,
                                    idPlan,
                                    idAdhocProcess);

                    // section - Check for undefined scope in case it is a new process
                    if (scope == null && idPlan == Guid.Empty) { oProcess.createCaseScope(); }
                    // The case number is added to the timing event only when the data layer
                    // returned one; the numeric id is always added.
                    if (!string.IsNullOrEmpty(oProcess.RadicationNumber)) { t.Define("CaseNumber", oProcess.RadicationNumber); }
                    t.Define("@IdCase", iIdProcess);

                    // section - Set process status cache property to active/new
                    oProcess.ProcessState = EProcessState.Running;

                    // section - Setting process initial properties
                    oProcess.CreationHtProperties = htProperties;
                    // The creation inputs are stored on the instance unchanged, nulls included.
                    oProcess.CreationAppEntity = appEntity;
                    oProcess.CreationXmlEntities = xmlEntities;

                    // we should check assignation if we act as a Plugin and no a portal.
                    if (credential != null && credential.UserId > 0 && BusinessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.Plugin)
                    {
                        // Runs only in a Plugin environment with a real user. The assignation
                        // manager records whether assignations are skipped for this case, using
                        // the user, case, definition and parent ids, and its answer sets
                        // AssignationsSkipped. Elsewhere the flag keeps its default.
                        bool hasToSkipAssignations = ServiceLocator.GlobalLazyComponentForLegacyCode<IAssignationManager>.Service.RegisterFlagIfAssignationsSkipped(credential.UserId, iIdProcess, procDef.Id, iParentProcessId);
                        oProcess.AssignationsSkipped = hasToSkipAssignations;
                    }

                    // PSTNEW holds the id of a case created in this operation, and CCS holds the
                    // instance under its id string. getProcessInstance(credential, id) later in
                    // the same cache scope therefore returns this exact object without reading the
                    // database.
                    CCacheManager.OperationCache.Add("PSTNEW", oProcess.Id.ToString(), oProcess.Id);
                    CCacheManager.OperationCache.Add("CCS", oProcess.Id.ToString(), oProcess);
                    // The insert result is disposed only on the success path, once every needed
                    // column has been copied.
                    result.Dispose();
                }
                else
                {
                    // Reached when the insert returned no row; any access grant made above has
                    // already run by this point.
                    throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotCreated, CResources.GetResourceString("CProcessMgr_NotCreate", "Could Not Create Process"));
                }

                return oProcess;
            }
        }

		/// <summary>
		/// Creates the process.
		/// </summary>
		/// <param name="procDef">The proc def.</param>
		/// <param name="priority">The priority.</param>
		/// <param name="severity">The severity.</param>
		/// <param name="iParentProcessId">The i parent process id.</param>
		/// <param name="iParentTaskId">The i parent task id.</param>
		/// <param name="idParentWorkItem">The id parent work item.</param>
		/// <param name="subProcessType">Type of the sub process.</param>
		/// <param name="credential">The credential.</param>
		/// <param name="sAncestorPath">The s ancestor path.</param>
		/// <param name="htProperties">The ht properties.</param>
		/// <param name="appEntity">The application entity.</param>
		/// <param name="xmlEntities">The XML entities.</param>
		/// <param name="scope">The scope.</param>
		/// <param name="idOrganization">The id organization.</param>
		/// <param name="startScope">The start scope.</param>
		/// <returns></returns>
		/// <exception cref="PrireNor.WFES.ExceptionManagement.WFE.ProcessException">
		/// </exception>
		internal static CProcess CreateProcess(CProcessDefinition procDef,
                                        EPriority priority,
                                        ESeverity severity,
                                        Int32 iParentProcessId,
                                        Int32 iParentTaskId,
                                        Int64 idParentWorkItem,
                                        ESubProcessType subProcessType,
                                        CCredential credential,
                                        string sAncestorPath, Hashtable htProperties,
                                        CEntity appEntity, XmlNode xmlEntities, IScopeable scope, int idOrganization, IScopeable startScope)
        {
            // Regular creation used when a start event may supply its own scope. It repeats the
            // due date, id, case access, ancestor path, insert and grant steps of createProcess,
            // but has no plan or adhoc branch and no diagnostic timing. The instance is built
            // without a scope and always receives a case scope afterwards.
            CProcess oProcess = null;
            // credential must be non-null, because UserId is read before any other check.
            int idExecutorUser = credential.UserId;

            if (procDef == null)
            {
                throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotExistsDef, CResources.GetResourceString("CProcessMgr_NotExistsDef", "Process definition does not exist"));
            }

            //Creates a new process

            //Calculates the process due date					
            COrganization org = COrganizationManager.GetInstance().getOrganizationEx(idOrganization);
            DateTime dtCreationDate = System.DateTime.Now;
            DateTime extDateSolution = DateTime.MinValue;

            CalendarFacade calendarFacade = new CalendarFacade();
            // Same conversion to and from the organization's time zone as in createProcess.
            DateTime dtSolutionDate = CalculateSolutionDate(dtCreationDate, procDef.EstimatedDuration, org, calendarFacade);

            if (procDef.ExtendedEstimatedDuration > 0)
            {
                // With ExtendedEstimatedDuration 4 on top of 8, the calendar is asked for 12 from
                // creation; otherwise the extended date stays DateTime.MinValue.
                extDateSolution = CalculateSolutionDate(dtCreationDate, procDef.EstimatedDuration + procDef.ExtendedEstimatedDuration, org, calendarFacade);
            }

            // The id is reserved before the insert so that the access id and the row can use it.
            int iIdProcess = Convert.ToInt32(BAKeyGenerator.getKey("WFCASE"));

            //Checks if the process has a Case Access type
            int? iCaseAccessId = null;
            // SharedWithParent subprocesses reuse the parent's access id, a root case uses its own
            // new id, and Public leaves null.
            switch (procDef.CaseAccessType)
            {
                case ECaseAccessType.Public:
                    iCaseAccessId = null;
                    break;
                case ECaseAccessType.CaseAccess:
                    iCaseAccessId = iIdProcess;
                    break;
                case ECaseAccessType.SharedWithParent:
                    if (iParentProcessId == 0)
                    {
                        iCaseAccessId = iIdProcess;
                    }
                    else
                    {
                        using (CaseAccessManager caseAccessMgr = new CaseAccessManager())
                        {
                            iCaseAccessId = caseAccessMgr.GetIdCaseAccess(iParentProcessId);
                        }
                    }
                    break;
                default:
                    break;
            }

			var procManagerDA = new CProcessManagerDA();
			if (iParentProcessId > 0 && String.IsNullOrEmpty(sAncestorPath))
                sAncestorPath = procManagerDA.GetAncestorPath(iParentProcessId);

			// For example, an empty path with class id 9 gives "9", and a path "3" gives "3.9".
			string sCurAncestorPath = String.IsNullOrEmpty(sAncestorPath) ? procDef.ProcDefClassId.ToString() : sAncestorPath + "." + procDef.ProcDefClassId;
			var result = procManagerDA.createProcess(
                        iIdProcess, iCaseAccessId,
                        dtCreationDate,
                        procDef.EstimatedDuration,
                        dtSolutionDate,
                        priority,
                        severity,
                        procDef.Id,
                        credential.UserId,
                        idExecutorUser,
                        EProcessState.Running, iParentProcessId, sCurAncestorPath,
                        iParentTaskId, idParentWorkItem,
                        subProcessType, extDateSolution, idOrganization);
            procManagerDA.Dispose();

            //Create a Case Access for the process
            if (procDef.CaseAccessType != ECaseAccessType.Public)
            {
                // Non-public cases grant the creating user access right after the insert.
                using (CaseAccessManager caseAccessMgr = new CaseAccessManager())
                { caseAccessMgr.GrantCaseAccessByIdCase(iIdProcess, credential.UserId); }
            }

            // With no returned row, creation ends in ErrProcessNotCreated.
            if (result.Rows.Count > 0)
            {
                bool bSupervisor = false;
                if (credential != null && credential.UserId > 0)
                {
                    bSupervisor = procManagerDA.isUserOfProcess(iIdProcess, credential.UserId);
                }

                oProcess = new CProcess(
                            iIdProcess,
                            Convert.ToDateTime(result.Rows[0]["casCreationDate"]),
                            UtilCommons.NullToDateTime(result.Rows[0]["casSolutionDate"]),
                            priority,
                            severity,
                            procDef.Id,
                            credential.UserId,
                            idExecutorUser,
                            EProcessState.Running,
                            iParentProcessId,
                            iParentTaskId,
                            idParentWorkItem,
                            UtilCommons.NullToString(result.Rows[0]["radNumber"], ""),
                            subProcessType,
                            credential,
                            extDateSolution,
                            false,
                            0,
                            result.Rows[0]["ancestorPath"].ToString(),
                            Convert.ToDecimal(result.Rows[0]["amount"]),
                            bSupervisor,
                            UtilCommons.NullToInt(result.Rows[0]["idOrg"], 0),
                            iCaseAccessId,
                            UtilCommons.NullToString(result.Rows[0]["caseGUID"], ""),
                            null);


                // The scope is decided here, not in the constructor: a given startScope becomes
                // the case scope, otherwise a new one is created.
                if (startScope != null)
                    oProcess.createCaseScope(startScope); // use startEvent Scope or new scope
                else
                    oProcess.createCaseScope();

                // section - Set process status cache property to active/new
                oProcess.ProcessState = EProcessState.Running;

                //Setting process initial properties
                oProcess.CreationHtProperties = htProperties;
                oProcess.CreationAppEntity = appEntity;
                oProcess.CreationXmlEntities = xmlEntities;

                // we should check assignation if we act as a Plugin and no a portal.
                if (credential != null && credential.UserId > 0 && BusinessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.Plugin)
                {
                    // Same Plugin-only assignation skip registration as in createProcess.
                    bool hasToSkipAssignations = ServiceLocator.GlobalLazyComponentForLegacyCode<IAssignationManager>.Service.RegisterFlagIfAssignationsSkipped(credential.UserId, iIdProcess, procDef.Id, iParentProcessId);
                    oProcess.AssignationsSkipped = hasToSkipAssignations;
                }

                // Seeding PSTNEW and CCS lets later id lookups in this operation return this
                // instance.
                CCacheManager.OperationCache.Add("PSTNEW", oProcess.Id.ToString(), oProcess.Id);
                CCacheManager.OperationCache.Add("CCS", oProcess.Id.ToString(), oProcess);
                result.Dispose();
            }
            else
            {
                throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotCreated, CResources.GetResourceString("CProcessMgr_NotCreate", "Could Not Create Process"));
            }

            return oProcess;
        }

		/// <summary>
		/// Creates the process.
		/// </summary>
		/// <param name="procDef">The proc def.</param>
		/// <param name="priority">The priority.</param>
		/// <param name="severity">The severity.</param>
		/// <param name="iParentProcessId">The i parent process id.</param>
		/// <param name="iParentTaskId">The i parent task id.</param>
		/// <param name="idParentWorkItem">The id parent work item.</param>
		/// <param name="subProcessType">Type of the sub process.</param>
		/// <param name="credential">The credential.</param>
		/// <param name="sAncestorPath">The s ancestor path.</param>
		/// <param name="htProperties">The ht properties.</param>
		/// <param name="appEntity">The application entity.</param>
		/// <param name="xmlEntities">The XML entities.</param>
		/// <param name="scope">The scope.</param>
		/// <param name="idOrganization">The id organization.</param>
		/// <param name="keyOffline">if set to <c>true</c> [key offline].</param>
		/// <returns></returns>
		/// <exception cref="PrireNor.WFES.ExceptionManagement.WFE.ProcessException">
		/// </exception>
		internal static CProcess createProcess(CProcessDefinition procDef,
                                       EPriority priority,
                                       ESeverity severity,
                                       Int32 iParentProcessId,
                                       Int32 iParentTaskId,
                                       Int64 idParentWorkItem,
                                       ESubProcessType subProcessType,
                                       CCredential credential,
                                       string sAncestorPath, Hashtable htProperties,
                                       CEntity appEntity, XmlNode xmlEntities, IScopeable scope, int idOrganization, bool keyOffline)
        {
            // Regular creation that keeps the caller's scope. The given scope goes into the
            // constructor, and a new case scope is created only when it is null. The due date, id,
            // access, ancestor path, insert, grant, Plugin assignation check and cache seeding
            // follow createProcess, with no plan or adhoc branch and no timing event.
            CProcess oProcess = null;
            // credential is read at once, so it must not be null.
            int idExecutorUser = credential.UserId;

            if (procDef == null)
            {
                throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotExistsDef, CResources.GetResourceString("CProcessMgr_NotExistsDef", "Process definition does not exist"));
            }

            //Creates a new process

            //Calculates the process due date					
            COrganization org = COrganizationManager.GetInstance().getOrganizationEx(idOrganization);
            DateTime dtCreationDate = System.DateTime.Now;
            DateTime extDateSolution = DateTime.MinValue;

            CalendarFacade calendarFacade = new CalendarFacade();
            // The due date goes through the organization's calendar and time zone via
            // CalculateSolutionDate.
            DateTime dtSolutionDate = CalculateSolutionDate(dtCreationDate, procDef.EstimatedDuration, org, calendarFacade);

            if (procDef.ExtendedEstimatedDuration > 0)
            {
                extDateSolution = CalculateSolutionDate(dtCreationDate, procDef.EstimatedDuration + procDef.ExtendedEstimatedDuration, org, calendarFacade);
            }

            // Key reserved before the insert, as in the other creation paths.
            int iIdProcess = Convert.ToInt32(BAKeyGenerator.getKey("WFCASE"));

            //Checks if the process has a Case Access type
            int? iCaseAccessId = null;
            // Same access mapping: null for Public, the new id for CaseAccess or a root
            // SharedWithParent case, and the parent's access id otherwise.
            switch (procDef.CaseAccessType)
            {
                case ECaseAccessType.Public:
                    iCaseAccessId = null;
                    break;
                case ECaseAccessType.CaseAccess:
                    iCaseAccessId = iIdProcess;
                    break;
                case ECaseAccessType.SharedWithParent:
                    if (iParentProcessId == 0)
                    {
                        iCaseAccessId = iIdProcess;
                    }
                    else
                    {
                        using (CaseAccessManager caseAccessMgr = new CaseAccessManager())
                        {
                            iCaseAccessId = caseAccessMgr.GetIdCaseAccess(iParentProcessId);
                        }
                    }
                    break;
                default:
                    break;
            }

			var procManagerDA = new CProcessManagerDA();
			if (iParentProcessId > 0 && String.IsNullOrEmpty(sAncestorPath))
                sAncestorPath = procManagerDA.GetAncestorPath(iParentProcessId);

			// The path adds the definition class id to the inherited path, e.g. "5" and 7 give
			// "5.7".
			string sCurAncestorPath = String.IsNullOrEmpty(sAncestorPath) ? procDef.ProcDefClassId.ToString() : sAncestorPath + "." + procDef.ProcDefClassId;
			var result = procManagerDA.createProcess(
                        iIdProcess, iCaseAccessId,
                        dtCreationDate,
                        procDef.EstimatedDuration,
                        dtSolutionDate,
                        priority,
                        severity,
                        procDef.Id,
                        credential.UserId,
                        idExecutorUser,
                        EProcessState.Running, iParentProcessId, sCurAncestorPath,
                        iParentTaskId, idParentWorkItem,
                        subProcessType, extDateSolution, idOrganization);
            procManagerDA.Dispose();

            //Create a Case Access for the process
            if (procDef.CaseAccessType != ECaseAccessType.Public)
            {
                // The grant happens before the returned rows are checked.
                using (CaseAccessManager caseAccessMgr = new CaseAccessManager())
                { caseAccessMgr.GrantCaseAccessByIdCase(iIdProcess, credential.UserId); }
            }

            if (result.Rows.Count > 0)
            {
                bool bSupervisor = false;
                if (credential != null && credential.UserId > 0)
                {
                    bSupervisor = procManagerDA.isUserOfProcess(iIdProcess, credential.UserId);
                }

                oProcess = new CProcess(
                            iIdProcess,
                            Convert.ToDateTime(result.Rows[0]["casCreationDate"]),
                            UtilCommons.NullToDateTime(result.Rows[0]["casSolutionDate"]),
                            priority,
                            severity,
                            procDef.Id,
                            credential.UserId,
                            idExecutorUser,
                            EProcessState.Running,
                            iParentProcessId,
                            iParentTaskId,
                            idParentWorkItem,
                            UtilCommons.NullToString(result.Rows[0]["radNumber"], ""),
                            subProcessType,
                            credential,
                            extDateSolution,
                            false,
                            0,
                            result.Rows[0]["ancestorPath"].ToString(),
                            Convert.ToDecimal(result.Rows[0]["amount"]),
                            bSupervisor,
                            UtilCommons.NullToInt(result.Rows[0]["idOrg"], 0),
                            iCaseAccessId,
                            UtilCommons.NullToString(result.Rows[0]["caseGUID"], ""),
                            scope);

                // A scope supplied by the caller is kept; only a null scope leads to a fresh case
                // scope.
                if (scope == null) { oProcess.createCaseScope(); }

                // section - Set process status cache property to active/new
                oProcess.ProcessState = EProcessState.Running;

                //Setting process initial properties
                oProcess.CreationHtProperties = htProperties;
                oProcess.CreationAppEntity = appEntity;
                oProcess.CreationXmlEntities = xmlEntities;

                // we should check assignation if we act as a Plugin and no a portal.
                if (credential != null && credential.UserId > 0 && BusinessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.Plugin)
                {
                    bool hasToSkipAssignations = ServiceLocator.GlobalLazyComponentForLegacyCode<IAssignationManager>.Service.RegisterFlagIfAssignationsSkipped(credential.UserId, iIdProcess, procDef.Id, iParentProcessId);
                    oProcess.AssignationsSkipped = hasToSkipAssignations;
                }

                // Cache seeding matches createProcess, so later id lookups return this instance.
                CCacheManager.OperationCache.Add("PSTNEW", oProcess.Id.ToString(), oProcess.Id);
                CCacheManager.OperationCache.Add("CCS", oProcess.Id.ToString(), oProcess);
                result.Dispose();
            }
            else
            {
                throw new ProcessException(BaseApplicationException.ENumberError.ErrProcessNotCreated, CResources.GetResourceString("CProcessMgr_NotCreate", "Could Not Create Process"));
            }

            return oProcess;
        }

        /// <summary>
        /// Closes the process.
        /// </summary>
        /// <param name="iProcDefId">The process definition id.</param>
        /// <param name="appName">Application name</param>
        /// <param name="iProcId">The proc id.</param>
        /// <param name="sReasonText">The s reason text.</param>
        internal static void closeProcess(Int32 iProcDefId, string appName, int iProcId, string sReasonText)
        {
            // Closing runs inside a timed diagnostic event. The database row is marked closed
            // first, with the definition id and reason text; only then is the cached instance
            // updated and the optional cleanup job queued. A failure in the database call
            // therefore leaves the cache unchanged.
            using (DiagnosticEvent t = new BATime("PrirenorOperation").Define("Operation", "Close").Define("ProcessID", iProcId))
            {
                CProcessManagerDA proManagerDA = new CProcessManagerDA();
                proManagerDA.markProcessAsClosed(iProcDefId, iProcId, sReasonText);
                proManagerDA.Dispose();

                closeProcessOnCache(appName, iProcId);
            }
        }

        /// <summary>
        /// Sets a closed property in cache for a specific process
        /// </summary>
        /// <param name="appName">Application name</param>
        /// <param name="iProcId">Process id</param>
        internal static void closeProcessOnCache(string appName, int iProcId)
        {
            // Only the numeric-id CCS entry is updated here; entries under the guid string or the
            // NOAUTH_ key are not touched.
            CCacheManagerBase sessionCache = CCacheManager.OperationCache;

            CProcess oProcess = (CProcess)sessionCache.GetData("CCS", iProcId.ToString());
            if (oProcess != null)
            {
                // Setting bClosed and storing the instance again under the same key means later
                // cached reads in this operation see the case as closed without a reload. A case
                // that is not in the cache is skipped.
                oProcess.bClosed = true;
                sessionCache.Add("CCS", iProcId.ToString(), oProcess);
            }

            // The cleanup job applies only when the scheduler is Hangfire; with any other
            // scheduler, closing ends after the cache update.
            if (CWorkflowManager.SchedulerVersion == ESchedulerType.Hangfire)
            {
                // Get the Hangfire config mode (use DTC or Normal)
                var hangfireExecutionMode = ServiceLocator.GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service.GetCleanCasesMode();

                // Execute outsite of the current transaction
                if (hangfireExecutionMode == 2)
                {
                    // Mode 2 wraps the enqueue in an action and hands it to the delayed-actions
                    // service instead of enqueuing now. Other mode values enqueue nothing here.
                    Action actionCloseCaseDelayed = () =>
                    {
                        // The job payload carries only the case id and the application name; the
                        // processor works from these.
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service.EnqueueJob<IAsynchCloseProcessProcessor>(processor => processor.CloseProcess(new CloseProcessParam()
                        {
                            IdCase = iProcId,
                            AppName = appName
                        }));
                    };

                    // The action runs when the delayed-actions service runs it, not at this point.
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWFEDelayedActions>.Service.AddAction(actionCloseCaseDelayed);
                }
            }
        }

        /// <summary>
        /// Sets the default assignation user to a process definition
        /// </summary>
        /// <param name="idWfClass">Process definition id</param>
        /// <param name="idUser">User id</param>
        /// <param name="idOrganization">Orgaization id</param>
        public static void setDefaultAssignationUserToProcess(int idWfClass, int idUser, int idOrganization)
        {
            // Stores the default user for the definition and organization;
            // getDefaultAssignationUserToProcess reads it back.
            CProcessManagerDA procManagerDA = new CProcessManagerDA();
            procManagerDA.setDefaultAssignationUserToProcess(idWfClass, idUser, idOrganization);
        }

        public static CUser GetUserInfoById(Guid? guidUser , Int64 idUser = -1)
        {
            // The user can be identified by numeric id or by guid; idUser defaults to -1 when only
            // the guid is given. The first row of the returned table becomes the CUser.
            var procManagerDA = new CProcessManagerDA();
            DataTable dtUserInfo =	procManagerDA.GetUserbyIdOrGuid(idUser, guidUser);
            return SetCUserInfo(dtUserInfo);

        }

        /// <summary>
        /// Expects at least one row, since reading Rows[0] of an empty table throws
        /// IndexOutOfRangeException. NULL ids (user, area, location, boss) become -1 and NULL text
        /// columns become empty strings. The three flags are true only when the column has a value
        /// that ConvertToBool accepts, e.g. a NULL enabled gives false.
        /// </summary>
        private static CUser SetCUserInfo(DataTable dtUserInfo)
        {
            return new CUser(
                        IsDBNull(dtUserInfo.Rows[0]["idUser"]) ? -1 : Int32.Parse(dtUserInfo.Rows[0]["idUser"].ToString()),
                        IsDBNull(dtUserInfo.Rows[0]["fullName"]) ?
                        String.Empty :
                        dtUserInfo.Rows[0]["fullName"].ToString(),
                        IsDBNull(dtUserInfo.Rows[0]["userName"]) ?
                        String.Empty :
                        dtUserInfo.Rows[0]["userName"].ToString(),
                        IsDBNull(dtUserInfo.Rows[0]["domain"]) ?
                        String.Empty :
                        dtUserInfo.Rows[0]["domain"].ToString(),
                        IsDBNull(dtUserInfo.Rows[0]["contactEmail"]) ?
                        String.Empty :
                        dtUserInfo.Rows[0]["contactEmail"].ToString(),
                        IsDBNull(dtUserInfo.Rows[0]["idArea"]) ?
                        -1 :
                        int.Parse(dtUserInfo.Rows[0]["idArea"].ToString()),
                        IsDBNull(dtUserInfo.Rows[0]["idLocation"]) ?
                        -1 :
                        int.Parse(dtUserInfo.Rows[0]["idLocation"].ToString()),
                        !IsDBNull(dtUserInfo.Rows[0]["enabled"]) && ConvertToBool(dtUserInfo.Rows[0]["enabled"].ToString()),
                        IsDBNull(dtUserInfo.Rows[0]["idBossUser"]) ?
                        -1 :
                        int.Parse(dtUserInfo.Rows[0]["idBossUser"].ToString()),
                        !IsDBNull(dtUserInfo.Rows[0]["enabledForAssignation"])
                        && ConvertToBool(dtUserInfo.Rows[0]["enabledForAssignation"].ToString()),
                        !IsDBNull(dtUserInfo.Rows[0]["createdCasesSkipAssigRules"])
                        && ConvertToBool(dtUserInfo.Rows[0]["createdCasesSkipAssigRules"].ToString())
                        );
        }

        private static Boolean ConvertToBool(string value)
        {
            // Case-insensitive match on the text form of a boolean or bit column: "True" or "1"
            // give true, "False" or "0" give false, and anything else, such as "yes", also gives
            // false. ToLower uses the current culture.
            String stringBoolean = value.ToLower();
            if (stringBoolean == "false" || stringBoolean == "0") 
            {
                return false;
            }
            if (stringBoolean == "true" || stringBoolean == "1")
            {
                return true;
            }
            return false;
        }

        public static bool IsDBNull(object oVal)
        {
            // Compares the reference against the DBNull singleton, so a C# null returns false.
            return oVal == DBNull.Value;
        }

        /// <summary>
        /// Parses the filters.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <returns></returns>
        private static string parseFilters(Hashtable filters)
        {
            // Builds a condition suffix with AND before each entry, e.g. {idCaseState: 1} gives "
            // AND idCaseState = " followed by UtilCommons.GetValue(1). Keys are inserted as
            // written, and entries come in Hashtable enumeration order, which is not insertion
            // order. An empty table gives an empty string.
            string sCond = "";

            IDictionaryEnumerator fEnum = filters.GetEnumerator();
            while (fEnum.MoveNext())
            {
                sCond += " AND " + fEnum.Key + " = " + UtilCommons.GetValue(fEnum.Value);
            }

            return sCond;
        }

        /// <summary>
        /// Parses the filters.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <returns></returns>
        private static string parseFilters(object[,] filters)
        {
            // Each row of the array holds four parts joined by spaces: connector, column, operator
            // and value. For example, {"AND", "idWorkflow", "=", 5} gives " AND idWorkflow = "
            // plus GetValue(5). Only the value passes through GetValue; the first three parts are
            // inserted as given, and zero rows give an empty string.
            string sCond = "";

            for (int i = 0; i < filters.GetLength(0); i++)
            {
                sCond += " " + filters[i, 0] + " " + filters[i, 1] + " " + filters[i, 2] + " " + UtilCommons.GetValue(filters[i, 3]);
            }

            return sCond;
        }

        /// <summary>
        /// Calculates the solution date of a case
        /// </summary>
        /// <param name="creationDate">Creation date in server time zone</param>
        /// <param name="estimatedDuration">Estimated duration</param>
        /// <param name="organization">Organization</param>
        /// <param name="calendarFacade">Calendar facade</param>
        /// <returns></returns>
        private static DateTime CalculateSolutionDate(DateTime creationDate, int estimatedDuration, COrganization organization, CalendarFacade calendarFacade)
        {
            // The calendar works in the organization's time zone while creation times are in
            // server time. The date is therefore shifted into the organization's zone, the
            // calendar adds estimatedDuration there, and the result is shifted back to server time
            // before it is stored.
            ITimeZoneManager timeZoneManager = ServiceLocator.GlobalLazyComponentForLegacyCode<ITimeZoneManager>.Service;

            // Convert the current server date to organization time zone
            DateTime creationDateInOrgTimeZone = timeZoneManager.ConvertFromServerToOrganizationTimeZone(organization, creationDate);

            // Returns the solution date in organization time zone
            DateTime solutionDateInOrgTimeZone = calendarFacade.SolutionDate(creationDateInOrgTimeZone, estimatedDuration, organization, null);

            // Convert the  solution date to server time zone
            return timeZoneManager.ConvertFromOrganizationToServerTimeZone(organization, solutionDateInOrgTimeZone);
        }
    }
}
