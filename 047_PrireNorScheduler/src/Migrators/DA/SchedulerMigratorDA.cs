/*
	Database access used by PrireNor Internal migrator, This is used because Oracle engine cannot use DataAccess layer to perform these queries, also is a speed improvement.
*/

#region Imports

using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.Log.ExceptionManagement.DA;

#endregion

namespace PrireNor.Scheduler.Migrators.DA
{
    /// <summary>
    /// Static helper that runs raw SQL through the provider layer instead of entity access, so
    /// every query text here must be valid on both SQL Server and Oracle.
    /// </summary>
    public static class SchedulerMigratorDA
    {
    	#region Fields
		/// <summary>
		/// Pending means enabled, state 2 and not processing; the count, the full read and the
		/// batched read all bind these same three values, so change them together.
		/// </summary>
		private const string GetAsyncWorkitemsQuery = @"
            SELECT A.*, B.tskAsynchTimeout, B.tskNumberOfRetries, B.tskRetryInterval, B.tskPriority 
            FROM ASYNCHWORKITEM A INNER JOIN TASK B ON A.idTask = B.IdTask 
            WHERE A.awEnabled = @enabled AND A.awState = @state AND A.awProcessing = @processing";

		/// <summary>
		/// Rows that already carry a backgroundJobId are skipped, which keeps a job from being
		/// queued twice until CleanBackgroundJobId clears the column.
		/// </summary>
		private const string GetJobsQuery = @"
            SELECT * 
            FROM JOB 
            WHERE jobEnabled = @enabled AND deleted = @deleted AND backgroundJobId IS NULL 
                AND jobNextRuntime < @jobNextRuntime";

		private const string GetJobStepsQuery = "SELECT * FROM JOBSTEP WHERE idJob = @idJob";

		private const string GetPendingDataTriggersQuery = "SELECT * FROM BADATATRIGGERJOB WHERE status = @status AND backgroundJobId IS NULL";

        //Top and Rownum templates for every provider
        private const string SQLServerTopTemplate = "SELECT TOP {0} * FROM ({1}) A";
        /// <summary>
        /// Only SQL Server gets the TOP form; every other provider type falls through to this
        /// ROWNUM form, and ROWNUM is applied outside the inner query so the limit counts filtered
        /// rows.
        /// </summary>
        private const string OracleTopTemplate = "SELECT * FROM ({1}) A WHERE ROWNUM <= {0}";

        //Count query for any provider
        private const string CountTemplate = "SELECT COUNT(*) FROM ({0}) A";

        /// <summary>
        /// SurroundWithTopQuery raises any smaller batch to this value, so a batched read never
        /// returns fewer than 200 rows when that many are pending.
        /// </summary>
        public const int StandardBatchSize = 200;
        /// <summary>
        /// This floor applies only in GetAsyncWorkitems(int), and the standard size then lifts it
        /// again, so in practice the workitem batch is at least 200.
        /// </summary>
        public const int MinimumBatchSize = 50;
        #endregion

        #region Backend internal calls
        /// <summary>
        /// Returns the amount of async workitems that exist on the database.
        /// Used to show admin information about duties of scheduler (despite that most of them are likely to be done instantly).
        /// </summary>
        /// <returns>Amount of pending asynchworkitems</returns>
        public static int GetAmountOfPendingWorkitems()
        {
            // This count uses the default provider factory, while the workitem reads use the data
            // service factory with the default configuration.
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                provider.AddParameter("@enabled", EDataType.Boolean, 0, true);
                provider.AddParameter("@state", EDataType.Int, 0, 2);
                provider.AddParameter("@processing", EDataType.Boolean, 0, false);
                // The count wraps the same select, so it agrees with what GetAsyncWorkitems
                // returns without a batch limit.
                string wholeQuery = string.Format(CountTemplate, GetAsyncWorkitemsQuery);
                return Convert.ToInt32(provider.RunQueryScalar(wholeQuery));
            }
        }

        /// <summary>
        /// Gets all the pending asynchworkitems from the database
        /// </summary>
        /// <returns>Datatable with all the asynchworkitems</returns>
        public static DataTable GetAsyncWorkitems()
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    provider.AddParameter("@enabled", EDataType.Boolean, 0, true);
                    provider.AddParameter("@state", EDataType.Int, 0, 2);
                    provider.AddParameter("@processing", EDataType.Boolean, 0, false);

                    return provider.RunQuery(GetAsyncWorkitemsQuery, "ASYNCHWORKITEM").Tables["ASYNCHWORKITEM"];
                }
                catch (Exception e)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.DATABASE_EXCEPTION, "Error retrieving Async workitems from database.", e);
                }
            }
        }

        /// <summary>
        /// Gets the specified amount of asynchworkitems (it can be more)
        /// </summary>
        /// <param name="batchSize">Number of AWs to retrieve</param>
        /// <returns>Datatable with the AWs</returns>
        public static DataTable GetAsyncWorkitems(int batchSize)
        {
            // A request for 10 becomes 50 here and then 200 in SurroundWithTopQuery.
            batchSize = batchSize < MinimumBatchSize ? MinimumBatchSize : batchSize;
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // The template must be chosen from this provider's type, because the TOP and
                    // ROWNUM forms are not interchangeable.
                    string wholeQuery = SurroundWithTopQuery(GetAsyncWorkitemsQuery, batchSize, provider.ProviderType);
                    provider.AddParameter("@enabled", EDataType.Boolean, 0, true);
                    provider.AddParameter("@state", EDataType.Int, 0, 2);
                    provider.AddParameter("@processing", EDataType.Boolean, 0, false);

                    return provider.RunQuery(wholeQuery, "ASYNCHWORKITEM").Tables["ASYNCHWORKITEM"];
                }
                catch (Exception e)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.DATABASE_EXCEPTION, "Error retrieving Async workitems from database.", e);
                }
            }
        }

        /// <summary>
        /// Returs the amount of internal jobs that exist on the database (enabled, undeleted and not processed by our custom scheduler yet)
        /// Used to show admin information about duties of scheduler (despite that most of them ar elikely to be done instantly).
        /// </summary>
        /// <returns>Amount of pending PrireNor jobs</returns>
        public static int GetAmountOfPendingJobs()
        {
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                provider.AddParameter("@enabled", EDataType.Boolean, 0, true);
                provider.AddParameter("@deleted", EDataType.Boolean, 0, false);
				// Comparing against DateTime.MaxValue admits every row with a next runtime and
				// leaves out rows where it is NULL.
				provider.AddParameter("@jobNextRuntime", EDataType.DateTime, 0, DateTime.MaxValue);
                string wholeQuery = string.Format(CountTemplate, GetJobsQuery);
                return Convert.ToInt32(provider.RunQueryScalar(wholeQuery));
            }
        }

        /// <summary>
        /// Gets PrireNor jobs (enabled, undeleted and not processed by our custom scheduler yet)
        /// </summary>
        /// <returns>List of PrireNor jobs that need to be processed in next loop.</returns>
        public static DataTable GetPrireNorJobs(int? batchSize)
        {
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                try
                {
                    string wholeQuery;

                    //If not specified, let it throw all the pending jobs
                    if (batchSize != null)
                    {
                        wholeQuery = SurroundWithTopQuery(GetJobsQuery, (int)batchSize, provider.ProviderType);
                    }
                    else
                    {
                        wholeQuery = GetJobsQuery;
                    }

                    provider.AddParameter("@enabled", EDataType.Boolean, 0, true);
                    provider.AddParameter("@deleted", EDataType.Boolean, 0, false);
                    provider.AddParameter("@jobNextRuntime", EDataType.DateTime, 0, DateTime.MaxValue);

					return provider.RunQuery(wholeQuery, "JOB").Tables["JOB"];
				}
				catch (Exception e)
				{
					throw new CSchedulerException(BaseApplicationException.ENumberError.DATABASE_EXCEPTION, "Error retrieving internal jobs from database.", e);
				}
			}
        }

        /// <summary>
        /// Returns the amount of custom triggers (BAUDF) that are pending to do
        /// </summary>
        /// <returns>Amount of BAUDF triggers with pending status</returns>
        public static int GetAmountOfPendingTriggers()
        {
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                // Status false marks a trigger as pending, and this matches the parameter used by
                // GetPendingTriggers.
                provider.AddParameter("@status", EDataType.Boolean, 0, false);
                return Convert.ToInt32(provider.RunQueryScalar(string.Format(CountTemplate, GetPendingDataTriggersQuery)));
            }
        }

        /// <summary>
        /// Returns data that has pending triggers which are waiting to be executed
        /// </summary>
        /// <returns>Pending BAUDF jobs</returns>
        public static DataTable GetPendingTriggers(int? batchSize = null)
        {
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                try
                {
                    string wholeQuery;

                    //If not specified, let it throw all the pending jobs
                    if (batchSize != null)
                    {
                        wholeQuery = SurroundWithTopQuery(GetPendingDataTriggersQuery, (int)batchSize, provider.ProviderType);
                    }
                    else
                    {
                        wholeQuery = GetPendingDataTriggersQuery;
                    }

                    provider.AddParameter("@status", EDataType.Boolean, 0, false);
                    return provider.RunQuery(wholeQuery, "BADATATRIGGERJOB").Tables["BADATATRIGGERJOB"];
                }
                catch (Exception e)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.DATABASE_EXCEPTION, "Error retrieving triggers data from database.", e);
                }
            }
        }

        /* 
         * Reset any Asynchronous execution that was been processed before the scheduler/service stopped or any 
         * crazy thing that didnt allow the scheduler to set the correct state  
        */
        public static void RecoverAsyncExecutions()
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // The returned prefix is discarded and nothing built below depends on it.
                    provider.DatabaseProperties.GetFunctionPrefix(provider.DatabaseConfiguration);

                    // Build Update question and parameter
                    var query = new StringBuilder("UPDATE ASYNCHWORKITEM ");
                    query.Append(" SET awState = @awStateNew, ");
                    query.Append(" awProcessing = @awProcessingNew, ");
                    query.Append(" backgroundJobId = null ");
                    query.Append(" WHERE awState = @awState1 OR awState = @awState3");
                    provider.AddParameter("@awStateNew", EDataType.Int, 0, 2);
                    provider.AddParameter("@awProcessingNew", EDataType.Boolean, 0, false);
                    provider.AddParameter("@awState1", EDataType.Int, 0, 1);
                    provider.AddParameter("@awState3", EDataType.Int, 0, 3);

                    // Run Update question
                    provider.RunQueryScalar(query.ToString());
                }
                catch (Prirenor.DA.Exceptions.ProviderException domainException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.SQL_EXCEPTION, domainException.Message, domainException);
                }
            }
        }
        #endregion

        #region Scheduler client calls
        //Client API can use the connection to gather information about workitems in an easier way.

        public static DataTable GetPrireNorJobSteps(int jobId)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    provider.AddParameter("@idJob", EDataType.Int, 4, jobId);

                    return provider.RunQuery(GetJobStepsQuery, "JOBSTEP").Tables["JOBSTEP"];
                }
                catch (Exception e)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.DATABASE_EXCEPTION, "Error retrieving job steps from database.", e);
                }
            }
        }

        /// <summary>
        /// Same access pattern as GetPrireNorJobSteps, with the query inline.
        /// </summary>
        public static DataTable GetPrireNorJobSchedules(int jobId)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    provider.AddParameter("@idJob", EDataType.Int, 4, jobId);

                    return provider.RunQuery("SELECT * FROM JOBSCHEDULE WHERE idJob = @idJob", "JOBSCHEDULE").Tables["JOBSCHEDULE"];
                }
                catch (Exception e)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.DATABASE_EXCEPTION, "Error retrieving job schedules from database.", e);
                }
            }
        }

        /// <summary>
        /// Given an async workitem id, set the job id (from scheduler) to that record and the current state.
        /// </summary>
        /// <param name="asyncWorkitemId">Async workitem id</param>
        /// <param name="jobId">New job id value</param>
        public static void SetBackgroundJobIdToAsynchWI(long asyncWorkitemId, string jobId)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // State 3 records that the workitem has been handed to the scheduler, and
                    // RecoverAsyncExecutions resets it if the job never finishes.
                    provider.AddParameter("@state", EDataType.Int, 0, 3);
                    // The parameter size comes from the id's length, so a null jobId throws
                    // NullReferenceException before any database call.
                    provider.AddParameter("@jobId", EDataType.NChar, jobId.Length, jobId);
                    provider.AddParameter("@idAsynchWorkitem", EDataType.Numeric, 8, asyncWorkitemId);

                    provider.ExecuteQuery("UPDATE ASYNCHWORKITEM SET awState = @state, backgroundJobId = @jobId WHERE idAsynchWorkitem = @idAsynchWorkitem");
                }
                catch (Exception e)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.DATABASE_EXCEPTION, "Error retrieving Async workitems from database.", e);
                }
            }
        }

        /// <summary>
        /// This updates every trigger row for the job id, not a single row.
        /// </summary>
        public static void SetBackgroundJobIdToTrigger(int jobId, string backgroundJobId)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    provider.AddParameter("@backgroundJobId", EDataType.NChar, backgroundJobId.Length, backgroundJobId);
                    provider.AddParameter("@jobId", EDataType.Numeric, 8, jobId);

                    provider.ExecuteQuery("UPDATE BADATATRIGGERJOB SET backgroundJobId = @backgroundJobId WHERE idJob = @jobId");
                }
                catch (Exception e)
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.DATABASE_EXCEPTION, "Error retrieving Async workitems from database.", e);
                }
            }
        }

        /// <summary>
        /// Release places created by the Scheduler package to avoid a new loop executing the same records
        /// </summary>
        /// <param name="table">Name of the table where we are going to search for Hangfire data</param>
        public static void CleanBackgroundJobId(string table)
        {
            // The table name is put straight into the SQL text, so only plain identifiers are
            // accepted and any other name is rejected before a connection is opened.
            if (table == null || !Regex.IsMatch(table, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                throw new ArgumentException("Invalid table name.", nameof(table));
            }

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // Build Update question and parameter
                    var query = new StringBuilder();
                    query.AppendFormat("UPDATE {0} ", table);
                    query.Append("SET backgroundJobId = NULL ");
                    // Clearing the ids releases every row in the table, so the migrators will
                    // queue these rows again on their next read.
                    query.Append("WHERE backgroundJobId IS NOT NULL");

                    // Run Update question
                    provider.RunQueryScalar(query.ToString());
                }
                catch (Prirenor.DA.Exceptions.ProviderException domainException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.SQL_EXCEPTION, domainException.Message, domainException);
                }
            }
        }
        #endregion

        #region Help methods

        //Template query using Top of Rownum (depending in the database provider) using batchSize
        private static string SurroundWithTopQuery(string query, int batchSize, EProviderType providerType)
        {
            //Don't allow negative or small batch size.
            batchSize = batchSize < StandardBatchSize ? StandardBatchSize : batchSize;

            // Argument {0} is the row limit and {1} is the inner query in both templates, so any
            // new template must keep this order.
            return string.Format(providerType == EProviderType.SqlServer ? SQLServerTopTemplate : OracleTopTemplate, batchSize, query);
        }
        #endregion
    }
}
