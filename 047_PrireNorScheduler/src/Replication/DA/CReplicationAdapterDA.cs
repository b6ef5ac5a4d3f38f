/*
 * Reads and writes replication data in the ENTITY, BAREPCONFIGURATION and BAREPDATA tables, and
 * builds a BAREPLOG table from the job log service. Each method gets its own data provider from
 * UtilServer.CreateDataProvider and adds parameters in the order of the positional ? placeholders.
 * Provider errors are wrapped in CSchedulerException, and each operation uses its own error
 * number. UpdateNextRunTime does an upsert: it updates first and inserts only when no row was
 * changed.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection;
using Prirenor.Interfaces.JobLog;
using PrireNor.Defs;
using PrireNor.Log.Loggers.Jobs;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Replication.DA
{
    public class CReplicationAdapterDA : IDisposable
    {
        /// <summary>
        /// Dispose only records that it was called. Each method creates its own data provider, and
        /// the object holds no provider itself.
        /// </summary>
        private bool m_bDisposed;

        public CReplicationAdapterDA()
        {
        }

        public void Dispose()
        {
            if (!m_bDisposed)
            {
                m_bDisposed = true;
            }
        }

        public DataTable GetRepEntities(Guid idReplication)
        {
            try
            {
                // The single ? placeholder is filled by the one Guid parameter added below.
                String strSQL = @"SELECT idEnt, entName, entDisplayName, entExtSrc " +
                              " FROM ENTITY "
                              + " WHERE guidReplication = ? ";

                IDataProvider oDA = UtilServer.CreateDataProvider();
                oDA.AddParameter("@guidReplication", EDataType.Guid, 0, idReplication);
                // The first table of the result, named REPENTS, is returned with idEnt, entName,
                // entDisplayName and entExtSrc.
                return oDA.RunQuery(strSQL, "REPENTS").Tables[0];
            }
            catch (ProviderException Ex)
            {
                // The ProviderException is kept as the inner exception, and its message is reused
                // as the message of the new exception.
                throw new CSchedulerException(BaseApplicationException.ENumberError.eMetadataSQLError, Ex.Message, Ex);
            }
        }

        public Boolean UpdateReplication(Guid idReplication, bool bRepEnabled, DateTime dtNextRunTime)
        {
            // One provider runs both updates. Each statement's parameters are added just before it
            // runs, value first and id second, to match the placeholders.
            IDataProvider providerDA = UtilServer.CreateDataProvider();
            String strSQL = String.Empty;

            try
            {
                //-- UPDATE BAREPCONFIGURATION TABLE
                strSQL = "UPDATE BAREPCONFIGURATION SET " +
                               " repEnable = ? " +
                               " WHERE guidReplication = ?";

                // The bool is stored as an int: true becomes 1 and false becomes 0.
                providerDA.AddParameter("@repEnable", EDataType.Int, 0, bRepEnabled ? 1 : 0);
                providerDA.AddParameter("@idReplication", EDataType.Guid, 0, idReplication);
                providerDA.RunQuery(strSQL);

                //-- UPDATE BAREPDATA TABLE
                strSQL = "UPDATE BAREPDATA SET" +
                                " repNextRunTime = ?" +
                                " WHERE guidReplication = ?";

                // The fifth argument is true exactly when the date is DateTime.MinValue.
                providerDA.AddParameter("@repNextRunTime", EDataType.DateTime, 0, dtNextRunTime == DateTime.MinValue, dtNextRunTime);
                providerDA.AddParameter("@idReplication", EDataType.Guid, 0, idReplication);
                providerDA.ExecuteQuery(strSQL);

                // Success returns true. Any provider failure throws instead of returning false.
                return true;
            }
            catch (ProviderException Ex)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.eReplicationProcessSQLProblem, Ex.Message, Ex);
            }
        }

        public Boolean UpdateNextRunTime(Guid idReplication, DateTime dNextRunTime)
        {
            try
            {
                IDataProvider providerDA = UtilServer.CreateDataProvider();
                String strSQL = "UPDATE BAREPDATA SET " +
                               " repNextRunTime = ? " +
                               " WHERE guidReplication = ?" + " ";

                // The fifth argument is true exactly when dNextRunTime equals DateTime.MinValue,
                // in the same way as in UpdateReplication.
                providerDA.AddParameter("@repNextRunTime", EDataType.DateTime, 4, dNextRunTime == DateTime.MinValue, dNextRunTime);
                providerDA.AddParameter("@idReplication", EDataType.Guid, 0, idReplication);
                // if return param is 0, there's no row with that ID, so proceed to insert it
                if (providerDA.ExecuteQuery(strSQL) <= 0)
                {
                    strSQL = "INSERT INTO BAREPDATA ( guidReplication, repNextRunTime )" +
                                    " VALUES ( ?, ? )";
                    // The INSERT lists guidReplication before repNextRunTime, so the parameters
                    // are added in the reverse order from the UPDATE.
                    providerDA.AddParameter("@idReplication", EDataType.Guid, 0, idReplication);
                    providerDA.AddParameter("@repNextRunTime", EDataType.DateTime, 0, dNextRunTime == DateTime.MinValue, dNextRunTime);

                    if (providerDA.ExecuteQuery(strSQL) <= 0)
                    {
                        // An insert that also reports no rows raises eSchedulerExecutionFailed.
                        // The message comes from the CRepDA_NoDataInserted resource, with the
                        // given English text as fallback.
                        throw new CSchedulerException(BaseApplicationException.ENumberError.eSchedulerExecutionFailed, CResources.GetResourceString("CRepDA_NoDataInserted", "CReplicationDA - Replication Row Inserted, but data did not."));
                    }
                }

                return true;
            }
            catch (ProviderException Ex)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.eSchedulerConfigSQLProblem, Ex.Message, Ex);
            }
        }

        public DataTable getExecutionLog(Guid idReplication)
        {
            // The log entries come from JobLogService and are returned in the same table layout as
            // the BAREPLOG table.
            return BARepLogInfoToDataTable(ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.getExecutionLog(idReplication));
        }

        /// <summary>
        /// An empty list gives a table with the five columns and no rows. A null list makes ForEach
        /// throw a NullReferenceException.
        /// </summary>
        private DataTable BARepLogInfoToDataTable(System.Collections.Generic.List<BARepLogInfo> adminLogInfo)
        {
            DataTable dt = new DataTable("BAREPLOG");
            dt.Columns.Add("idRepLog", typeof(int));
            dt.Columns.Add("repExecutionDate", typeof(DateTime));
            dt.Columns.Add("repExecutionMessage", typeof(string));
            dt.Columns.Add("repExecutionResult", typeof(bool));
            dt.Columns.Add("guidReplication", typeof(Guid));

            adminLogInfo.ForEach(info =>
            {
                // The values must stay in the same order as the columns added above, because rows
                // are filled by position.
                dt.Rows.Add(new object[] { info.IdRepLog,
                                           info.RepExecutionDate,
                                           info.RepExecutionMessage,
                                           info.RepExecutionResult,
                                           info.GuidReplication });
            });

            return dt;
        }
    }
}
