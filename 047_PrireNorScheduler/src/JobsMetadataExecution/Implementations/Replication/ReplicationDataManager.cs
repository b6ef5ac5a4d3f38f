/*
 * Reads replication run-time rows from the BAREPDATA table and turns them into ReplicationJob
 * objects that hold only an id and a next run time. Each public query opens its own data provider
 * from the injected configuration and runs one SELECT into a result table named DATARESULT. It
 * then converts the rows through a shared helper and disposes the provider before returning. When
 * the provider raises a ProviderException, a helper disposes the provider and builds a replacement
 * exception that the caller throws.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection.Attributes;
using System.Data;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.Replication;
using PrireNor.Scheduler.JobsMetadataExecution.Replication;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.Replication
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ReplicationDataManager : IReplicationDataManager
    {
        private readonly CConfiguration _configuration;

        public ReplicationDataManager([Assisted] CConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Returns every stored row regardless of its run time; an empty table gives an empty list,
        /// never null.
        /// </summary>
        public List<ReplicationJob> GetReplicationJobData()
        {
            var replicationJobResponse = new List<ReplicationJob>();

            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration);
                var sbQuery = @"SELECT bd.repNextRunTime, bd.guidReplication AS guid FROM BAREPDATA bd";
                var queryResult = dataProvider.RunQuery(sbQuery, "DATARESULT");

                if (queryResult.Tables["DATARESULT"].Rows.Count > 0)
                    replicationJobResponse = ConvertDataSetToReplicationJobList(queryResult);

                dataProvider.Dispose();
                return replicationJobResponse;
            }
            catch (ProviderException e)
            {
                // On this failure path the provider is disposed before a new exception
                // carrying the original message is thrown.
                throw ProviderException(e.Message, dataProvider);
            }
        }

        public List<ReplicationJob> GetReplicationJobsForExecution(DateTime fromDate)
        {
            var replicationJobResponse = new List<ReplicationJob>();

            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration);
                // Binds the cutoff so the WHERE clause keeps rows due at or before fromDate; a row
                // whose repNextRunTime is NULL fails that comparison in SQL and is never returned.
                dataProvider.AddParameter("@repNextRunTime", EDataType.DateTime, 0, fromDate);
                var sbQuery = @"SELECT bd.repNextRunTime, bd.guidReplication AS guid FROM BAREPDATA bd WHERE bd.repNextRunTime <= @repNextRunTime";
                var queryResult = dataProvider.RunQuery(sbQuery, "DATARESULT");

                if (queryResult.Tables["DATARESULT"].Rows.Count > 0)
                    replicationJobResponse = ConvertDataSetToReplicationJobList(queryResult);

                dataProvider.Dispose();
                return replicationJobResponse;
            }
            catch (ProviderException e)
            {
                throw ProviderException(e.Message, dataProvider);
            }
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so callers write throw
        /// ProviderException(...). The null check covers a failure inside createDataProvider, when
        /// there is no provider yet to dispose.
        /// </summary>
        private ProviderException ProviderException(string exceptionMessage, IDataProvider dataProvider)
        {
            if (dataProvider != null)
                dataProvider.Dispose();

            return new ProviderException(exceptionMessage);
        }

        private List<ReplicationJob> ConvertDataSetToReplicationJobList(DataSet queryResult)
        {
            var replicationJobResponse = new List<ReplicationJob>();
            foreach (DataRow row in queryResult.Tables["DATARESULT"].Rows)
            {
                // Guid.Parse throws FormatException if the guid column holds text that is not a
                // GUID. A NULL run time becomes DateTime.MinValue, which equals default(DateTime),
                // so callers can detect a missing time by comparing against default.
                var replicationJob = new ReplicationJob
                {
                    IdJob = Guid.Parse(row["guid"].ToString()),
                    NextRunTime = (row["repNextRunTime"] == DBNull.Value ? DateTime.MinValue : (DateTime)row["repNextRunTime"]),
                };
                replicationJobResponse.Add(replicationJob);
            }

            return replicationJobResponse;
        }
    }
}
