/*
 * Runs two batch maintenance steps for work items: moving closed ones and closing those whose case
 * is already closed, each capped by a caller-supplied count. CloseWorkitemsFactoryDA.GetInstance
 * picks one of three ICloseWorkitemsDA implementations from a stored version parameter, a setting
 * and the default provider type. CloseWorkitemsOnSPDA hands each batch to a stored procedure.
 * CloseWorkitemsOnQueriesDA selects ids and closes them one by one through
 * spBA_WFE_close_workitem. CloseWorkitemsForHangfire moves rows with one inline statement for SQL
 * Server or Oracle and reuses the stored-procedure class for closed cases. The stored-procedure
 * and query classes rethrow provider errors as CSchedulerException.
 */
using System;
using System.Configuration.Provider;
using System.Data;
using System.Linq;
using Prirenor.Injection;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata;
using Prirenor.Metadata.Configuration;
using Prirenor.Settings;
using PrireNor.Interop;
using PrireNor.Log;
using PrireNor.Scheduler;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Hangfire;
using static PrireNor.Defs.BaseApplicationException;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.DA
{
    /// <summary>
    /// Holds no state; each GetInstance call reads the version parameter and the setting again and
    /// returns a new instance.
    /// </summary>
    internal class CloseWorkitemsFactoryDA
    {
        #region Methods

        /// <summary>
        /// The version parameter wins: "2" returns the Hangfire class whatever the settings say.
        /// Otherwise, Scheduler_CloseWorkitemsOnQueries equal to 1 forces the query class. Failing
        /// that, a SQL Server default configuration gets the stored-procedure class and any other
        /// provider type falls back to the query class. Example: version "1", setting blank, SQL
        /// Server gives CloseWorkitemsOnSPDA.
        /// </summary>
        public static ICloseWorkitemsDA GetInstance()
        {
            var schedulerVersion = SchedulerVersion;

            switch (schedulerVersion)
            {
                case ESchedulerType.Hangfire:
                    return new CloseWorkitemsForHangfire();

                default:
                    if (ForceClosingWorkitemsOnQueries())
                    {
                        return new CloseWorkitemsOnQueriesDA();
                    }

                    if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.SqlServer)
                    {
                        return new CloseWorkitemsOnSPDA();
                    }

                    return new CloseWorkitemsOnQueriesDA();
            }
        }

        ///<summary>
        /// Is used to force the closing of workitems task on run on queries using WORKITEM and WORKITEMCL table.
        /// you can avoid this by disable the setting.
        ///</summary>
        ///<returns>Boolean value indicating if is required to close worktiems using queries over WORKITEM tables or not</returns>
        private static bool ForceClosingWorkitemsOnQueries()
        {
            // Stays 0 when parsing fails; only a parsed value of exactly 1 returns true, so "1",
            // "01" or " 1 " enable it while "true", "2", blank or a missing key do not.
            var iValue = 0;

            var configurationValue = CSettingsFactory.Settings["Scheduler_CloseWorkitemsOnQueries"];

            if (!string.IsNullOrWhiteSpace(configurationValue))
            {
                if (int.TryParse(configurationValue, out iValue))
                {
                    if (iValue == 1) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Exactly "2" maps to Hangfire; null, blank or any other text, including " 2", maps to
        /// OldVersion.
        /// </summary>
        private static ESchedulerType SchedulerVersion
        {
            get
            {
                var parameterManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service;
                string sParameter = parameterManager.GetValue(PrirenorInfoKeys.ANALYTICS_MANAGER_VERSION);

                if (!string.IsNullOrWhiteSpace(sParameter))
                {
                    if (sParameter == "2")
                    {
                        return ESchedulerType.Hangfire;
                    }
                }

                return ESchedulerType.OldVersion;
            }
        }
        #endregion

    }

    #region CloseWorkitemsOnSPDA Class
    /// <summary>
    /// Each method passes the batch size as numRecords to one stored procedure, on a provider
    /// created and disposed per call, and returns the first cell of the first result table.
    /// </summary>
    internal class CloseWorkitemsOnSPDA : ICloseWorkitemsDA
    {
        #region ICloseWorkitemsDA members

        public long MoveClosedWorkitems(int maxRecords)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    provider.AddParameter("numRecords", EDataType.Int, 0, maxRecords);

                    DataSet ds = provider.RunProc("spBA_WFE_MoveClosedWorkitems", "table", "out_data");

                    // A null DataSet or an empty first table counts as nothing moved and returns
                    // 0.
                    if (ds == null || ds.Tables[0].Rows.Count == 0)
                    {
                        return 0;
                    }

                    return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }
                catch (ProviderException ex)
                {
                    // Only ProviderException is translated, with the same error code in both
                    // methods.
                    throw new CSchedulerException(ENumberError.Wf_ExceptionFinishingWorkflow, ex.Message, ex);
                }
            }
        }

        public long CloseAndMoveActiveWorkitemsFromClosedCases(int maxRecords)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    provider.AddParameter("numRecords", EDataType.Int, 0, maxRecords);

                    DataSet ds = provider.RunProc("spBA_WFE_MoveWIFromClosedCases", "table", "out_data");

                    if (ds == null || ds.Tables[0].Rows.Count == 0)
                    {
                        return 0;
                    }

                    return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }
                catch (ProviderException ex)
                {
                    throw new CSchedulerException(ENumberError.Wf_ExceptionFinishingWorkflow, ex.Message, ex);
                }
            }
        }

        #endregion
    }
    #endregion
    #region CloseWorkitemsOnQueriesDA Class
    /// <summary>
    /// Selects a batch of ids itself and closes each one through spBA_WFE_close_workitem, with one
    /// procedure call and one provider per id.
    /// </summary>
    internal class CloseWorkitemsOnQueriesDA : ICloseWorkitemsDA
    {
        #region ICloseWorkitemsDA members

        /// <summary>
        /// Moves closed work items from the WORKITEM table to the WORKITEMCL.
        /// This method does not call the cleanup stored procedures due to performance issues.
        /// The spBAClearCaseData is in charge of cleaning the tables on the delete case process.
        /// </summary>
        /// <param name="iMaxRecords">[Optional] Max amount of records to move</param>
        /// <returns>The amount of deleted / moved work items</returns>
        public long MoveClosedWorkitems(int iMaxRecords)
        {
            // Declared outside the try so the catch can report the id in progress; it is still -1
            // when the failure happens before the first row.
            long workItemId = -1;
            string query;
            // This provider only runs the id query and is disposed in finally; deleteWorkItem
            // opens its own for every item.
            var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            try
            {
                // The batch size is formatted into the SQL text, with rownum on Oracle and TOP
                // elsewhere; e.g. 500 gives "SELECT TOP (500) idWorkitem FROM WORKITEM WHERE
                // WICLOSED=1 AND WIEXTDURATION<>-1".
                if (provider.ProviderType == EProviderType.Oracle)
                {
                    query = String.Format(" SELECT idWorkitem FROM WORKITEM WHERE WICLOSED=1 AND WIEXTDURATION<>-1 AND rownum <= {0} ", iMaxRecords);
                }
                else
                {
                    query = String.Format(" SELECT TOP ({0}) idWorkitem FROM WORKITEM WHERE WICLOSED=1 AND WIEXTDURATION<>-1 ", iMaxRecords);
                }

                DataTable wiTable = provider.RunQuery(query, "WORKITEM").Tables["WORKITEM"];

                if (wiTable.Rows.Count == 0)
                {
                    return 0;
                }

                // Items are closed one after another; the first failure ends the loop, and ids
                // after it are not processed in this call.
                foreach (DataRow row in wiTable.Rows)
                {
                    if (row["idWorkItem"] != null)
                    {
                        workItemId = Convert.ToInt64(row["idWorkItem"]);
                        deleteWorkItem(workItemId);
                    }
                }

                // The number of ids selected, which matches the number closed when no exception
                // was raised.
                return wiTable.Rows.Count;
            }
            catch (Exception ex)
            {
                // Every exception, including a CSchedulerException from deleteWorkItem, is wrapped
                // again with the id appended, e.g. "... - idWorkItem: 1234".
                throw new CSchedulerException(ENumberError.Wf_ExceptionFinishingWorkflow, ex.Message + " - idWorkItem: " + workItemId, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Close and moves pending workitems from orphan (closed cases) and are not logged on BALOG
        /// </summary>
        /// <param name="iMaxRecords">Workitems counted per bath</param>
        /// <returns></returns>
        public long CloseAndMoveActiveWorkitemsFromClosedCases(int iMaxRecords)
        {
            long workItemId = -1;
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    string query;

                    // Selects items of any state whose case has CASECLOSED=1, limited the same way
                    // as MoveClosedWorkitems.
                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        query = String.Format(" SELECT idWorkitem FROM WORKITEM INNER JOIN WFCASE ON WORKITEM.idCase = WFCASE.idCase WHERE CASECLOSED=1 AND rownum <= {0} ", iMaxRecords);
                    }
                    else
                    {
                        query = String.Format(" SELECT TOP ({0}) idWorkitem FROM WORKITEM INNER JOIN WFCASE ON WORKITEM.idCase = WFCASE.idCase WHERE CASECLOSED=1 ", iMaxRecords);
                    }

                    DataTable wiTable = provider.RunQuery(query, "WORKITEM").Tables["WORKITEM"];

                    if (wiTable.Rows.Count == 0)
                    {
                        return 0;
                    }

                    //Iterates through the elements to close eacch of them
                    foreach (DataRow row in wiTable.Rows)
                    {
                        if (row["idWorkItem"] != null)
                        {
                            workItemId = Convert.ToInt64(row["idWorkItem"]);

                            // Trace output per item is written only when the Logging setting is
                            // exactly "1".
                            if (CSettingsFactory.Settings["Logging"] != null && CSettingsFactory.Settings["Logging"] == "1")
                            {
                                CJobRunner.Log("Orphan WorkItem is being closed: " + workItemId);
                            }

                            //Removes all related data to the workitem in question
                            deleteWorkItem(workItemId);

                            //Logs the transition
                            var logger = (CWorkItemStateLog)LogFactory.getLogger(LogType.WORKITEM_STATE_LOG);
                            // The entry written after the close records the item as Completed by
                            // user id 1, with zero duration and the local current time; commit
                            // stores it.
                            logger.idWorkItem = workItemId;
                            logger.workItemState = EWorkItemState.Completed;
                            logger.idUser = 1; //System user
                            logger.entryDate = DateTime.Now;
                            logger.duration = 0;
                            logger.commit();
                        }
                    }

                    // Any non-empty batch returns 1, not the number of items closed; an empty
                    // batch returns 0.
                    return 1;
                }
                catch (Exception ex)
                {
                    throw new CSchedulerException(ENumberError.Wf_ExceptionFinishingWorkflow, ex.Message + " - idWorkItem: " + workItemId, ex);
                }
            }
        }

        #endregion ICloseWorkitemsDA members

        #region Members

        /// <summary>
        /// Closes one item, passing its id with delCurrentAssignee set to true, on a provider that
        /// lives only for this call.
        /// </summary>
        private void deleteWorkItem(long iWorkItemId)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    provider.AddParameter("idWorkItem", EDataType.BigInt, 0, iWorkItemId);
                    provider.AddParameter("delCurrentAssignee", EDataType.Boolean, 1, true); // delete from current assignee
                    provider.RunProc("spBA_WFE_close_workitem");

                    return;
                }
                catch (ProviderException ex)
                {
                    // Uses Escalation_ExceptionWhileMovingCase; both callers wrap this exception
                    // again in their own catch.
                    throw new CSchedulerException(ENumberError.Escalation_ExceptionWhileMovingCase, ex.Message, ex);
                }
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Selected when the version parameter is "2": closed items move through one inline statement
    /// per database dialect, while items of closed cases are handed to a shared
    /// CloseWorkitemsOnSPDA.
    /// </summary>
    internal class CloseWorkitemsForHangfire : ICloseWorkitemsDA
    {
        private static readonly ICloseWorkitemsDA _innerService = new CloseWorkitemsOnSPDA();

        long ICloseWorkitemsDA.MoveClosedWorkitems(int maxRecords)
        {
            // This provider comes from CDatabaseFactory with no configuration argument; SQL Server
            // gets the T-SQL batch and every other provider type gets the PL/SQL block.
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                if (provider.ProviderType == EProviderType.SqlServer)
                {
                    return MoveClosedWorkitemsForSqlServer(provider, maxRecords);
                }
                else
                {
                    return MoveClosedWorkitemsForOracle(provider, maxRecords);
                }
            }
        }

        private static long MoveClosedWorkitemsForSqlServer(IDataProvider provider, int maxRecords)
        {
            // One statement deletes up to @numRecords closed rows, excluding idTask 4, and feeds
            // them through OUTPUT DELETED.* into WORKITEMCL, with GETDATE() where wiSolutionDate
            // is null; as a single statement, the delete and insert succeed or fail together.
            // @@ROWCOUNT then gives the rows inserted, e.g. 300 when only 300 rows match and
            // @numRecords is 500.
            var query = @"
            DECLARE @workitemsAffected INT

            INSERT INTO WORKITEMCL 
		            (idWorkItem, idCase, idTask, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, wiSolutionDate, wiSubProcMICurrCount, wiSubProcMICountToWaitFor, idDeferredByWorkItem, wiExtDuration, wiExtEstimatedSolutionDate, wiMultiInstanceEnded, wiParentMIId, guidWorkitem, isShared, guidActivity, guidAdhocTask, TransitionCounted, idWorkItemScope, wiPriority)
            SELECT idWorkItem, idCase, idTask, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, CASE WHEN wiSolutionDate is null Then GETDATE() ELSE wiSolutionDate END AS wiSolutionDate, wiSubProcMICurrCount, wiSubProcMICountToWaitFor, idDeferredByWorkItem, wiExtDuration, wiExtEstimatedSolutionDate, wiMultiInstanceEnded, wiParentMIId, guidWorkitem, isShared, guidActivity, guidAdhocTask, TransitionCounted, idWorkItemScope, wiPriority
            FROM    (
		        DELETE TOP(@numRecords) FROM WORKITEM
		        OUTPUT DELETED.*
		        WHERE WICLOSED=1 AND WIEXTDURATION<>-1 AND idTask NOT IN (4)
            ) AS RowsToMove
            SELECT @@ROWCOUNT";

            provider.AddParameter("numRecords", EDataType.Int, 0, maxRecords);

            // The value of the final SELECT @@ROWCOUNT; null or DBNull returns 0.
            object result = provider.RunQueryScalar(query);

            if (result == null || result == DBNull.Value)
            {
                return 0;
            }

            return Convert.ToInt32(result);
        }

        private static long MoveClosedWorkitemsForOracle(IDataProvider provider, int maxRecords)
        {
            // Collects up to :numRecords matching ids into a BALISTTABLE collection, copies those
            // rows to WORKITEMCL with SYSDATE for a null wiSolutionDate, then deletes the same
            // ids, so both statements work on one fixed id set. SQL%ROWCOUNT after the DELETE is
            // returned through the :RowsAffected output bind, which is read from ldOutParams
            // below.
            string q = @"  DECLARE
        tmpWorkitemList BALISTTABLE;
        BEGIN
               SELECT BANUMBERTYPE(idWorkItem) BULK COLLECT INTO tmpWorkitemList
            FROM WORKITEM
            WHERE wiclosed = 1 AND wiextduration<>-1 AND idTask NOT IN (4) AND rownum <= :numRecords;

            INSERT INTO WORKITEMCL
                    (idWorkItem, idCase, idTask, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, wiSolutionDate, wiSubProcMICurrCount, wiSubProcMICountToWaitFor, idDeferredByWorkItem, wiExtDuration, wiExtEstimatedSolutionDate, wiMultiInstanceEnded, wiParentMIId, guidWorkitem, isShared, guidActivity, guidAdhocTask, TransitionCounted, idWorkItemScope, wiPriority)
            SELECT idWorkItem, idCase, idTask, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, CASE WHEN wiSolutionDate IS NULL THEN SYSDATE ELSE wiSolutionDate END wiSolutionDate, wiSubProcMICurrCount, wiSubProcMICountToWaitFor, idDeferredByWorkItem, wiExtDuration, wiExtEstimatedSolutionDate, wiMultiInstanceEnded, wiParentMIId, guidWorkitem, isShared, guidActivity, guidAdhocTask, TransitionCounted, idWorkItemScope, wiPriority
            FROM WORKITEM w
            INNER JOIN TABLE(tmpWorkitemList) wl ON w.idWorkItem = wl.balistnumber;

            DELETE FROM WORKITEM
            WHERE idWorkItem IN(SELECT balistnumber FROM TABLE(tmpWorkitemList));

            :RowsAffected := SQL%ROWCOUNT;

        END;";

            provider.AddParameter("numRecords", EDataType.Int, 0, maxRecords);
            provider.AddParameter("RowsAffected", EDataType.Int, 0, 0, EParamDirection.Output);

            provider.ExecuteQueryWithOutputParameters(q);

            var result = provider.ldOutParams["RowsAffected"];

            if (result == null || result == DBNull.Value)
            {
                return 0;
            }

            return Convert.ToInt32(result);
        }

        /// <summary>
        /// Forwarded unchanged, so this step runs spBA_WFE_MoveWIFromClosedCases regardless of the
        /// provider type.
        /// </summary>
        long ICloseWorkitemsDA.CloseAndMoveActiveWorkitemsFromClosedCases(int maxRecords)
        {
            return _innerService.CloseAndMoveActiveWorkitemsFromClosedCases(maxRecords);
        }
    }
}
