/*
 * Reports two counts of asynchronous work items for the engine health check: how many rows in
 * ASYNCHWORKITEM are due and waiting to run, and how many rows ASYNCHWORKITEMRUNNING holds. The
 * test method calls two counting helpers. Each helper passes a SQL Server and an Oracle query to
 * RunQuery, which opens a data provider, picks the query by provider type, and hands either the
 * table or the caught exception to a callback. The callbacks write into a local count that starts
 * at -1, so a failure shows up as -1 in the result rather than as a thrown error.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs.HealthCheck.Elements;
using PrireNor.Defs.HealthCheck.Interfaces;
using System;
using System.Data;
using PrireNor.Defs.HealthCheck.Definitions;

namespace PrireNor.WFES.HealthCheck
{
    public class HealthCheckAsynchDetailsModule : IHealthCheckBaseModule
    {
        private bool _prepared;

        /// <summary>
        /// Due means enabled, state 2, not already being processed, and a next process date that
        /// has passed or is unset. The Oracle text below is the same filter with SYSDATE in place
        /// of GETDATE().
        /// </summary>
        private const string queryPendingAsyncSqlServer = @"SELECT COUNT(idAsynchWorkitem)
                                                            FROM ASYNCHWORKITEM
                                                            WHERE awEnabled = 1 AND  awState = 2
                                                            AND awProcessing = 0
                                                            AND (awNextProcessDate < GETDATE() OR awNextProcessDate IS NULL)";

        /// <summary>
        /// This is plain SQL that both providers accept, so it is passed as both the SQL Server and
        /// the Oracle query.
        /// </summary>
        private const string queryAsynchWorkItemRunningCount = "select COUNT(*) from ASYNCHWORKITEMRUNNING";

        private const string queryPendingAsyncOracle = "SELECT COUNT(idAsynchWorkitem) FROM ASYNCHWORKITEM WHERE awEnabled = 1 AND  awState = 2 AND awProcessing = 0 AND (awNextProcessDate < SYSDATE OR awNextProcessDate IS NULL)";

        public string Id => "AsynchDetails";
        public string Name => "AsynchDetails";
        public string Description => "";

        public bool Prepared { get => _prepared; set => _prepared = value; }

        public void PrepareModule()
        {
            _prepared = true;
        }

        public void RegisterParameters(HealthCheckParamsDescriptorCollector paramsDescriptorCollector)
        {
        }

        [HealthCheckTestMethod("a0f5c22d-4681-433c-bfd8-43ff201f8df3",
    "CountAsynchWorkitemsSummary",
    Description = "",
    Architecture = HealthCheckArchitecture.OnPremisesCloud,
    Scope = HealthCheckScope.Engine)]
        public HealthCheckResult CountAsynchWorkitemsSummary(HealthCheckParams hcParams)
        {
            // Dictionary mode lets each count be added under its own key. A failed count is stored
            // as -1 rather than left out.
            HealthCheckResult result = new HealthCheckResult(HealthCheckResultMode.Dictionary);

            result.AddData("AsychWorkItemsPendingCount", PendingCountAsychWorkitems());

            result.AddData("AsychWorkItemsRunningCount", CountAsychWorkitemsRunning());

            return result;
        }

        /// <summary>
        /// Returns the number of asynchworkitems pending to execute
        /// </summary>
        /// <returns></returns>
        private int PendingCountAsychWorkitems()
        {
            // The -1 survives any exception RunQuery reports, including one thrown by this
            // callback itself. For example, an empty table makes Rows[0] throw, RunQuery's catch
            // calls the callback again with a null table and the exception, and the callback then
            // does nothing.
            int count = -1;
            RunQuery(queryPendingAsyncSqlServer,
                queryPendingAsyncOracle, (table, exception) =>
            {
                if (exception == null)
                {
                    DataRow row = table.Rows[0];
                    count = Convert.ToInt32(row[0]);
                }
            });
            return count;
        }

        /// <summary>
        /// Returns the number of asynchworkitems running right now
        /// </summary>
        /// <returns></returns>
        private int CountAsychWorkitemsRunning()
        {
            int count = -1;
            RunQuery(queryAsynchWorkItemRunningCount,
                queryAsynchWorkItemRunningCount, (table, exception) =>
    {
        if (exception == null)
        {
            DataRow row = table.Rows[0];
            count = Convert.ToInt32(row[0]);
        }
    });
            return count;
        }

        private void RunQuery(string mSqlQuery, string oraQuery, Action<DataTable, System.Exception> fetchResults)
        {
            IDataProvider dataProvider = null;
            try
            {
                // The provider is created inside the try, so a failure in the factory also reaches
                // the callback as an exception.
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                // Any provider type other than SqlServer gets the Oracle text.
                string query = dataProvider.ProviderType == EProviderType.SqlServer ? mSqlQuery : oraQuery;
                // The same name, QUERY_RESULTS, labels the result table and then picks it back out
                // of the returned DataSet.
                DataTable table = dataProvider.RunQuery(query, "QUERY_RESULTS").Tables["QUERY_RESULTS"];
                fetchResults(table, null);
            }
            catch (Exception exception)
            {
                fetchResults(null, exception);
            }
            finally
            {
                // The null check covers the case where creating the provider threw before the
                // variable was assigned.
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }
    }
}
