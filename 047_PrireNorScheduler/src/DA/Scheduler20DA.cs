/*
 * Records and reads back the background job id tied to scheduled work: system jobs and timer start
 * events in BASCHEDULEDATA, replication jobs in BAREPDATA, and email integration entries in
 * BAEMAILINTEGRATIONDATA. Writes go through GenericUpdateBackgroundId, which updates the row for
 * the given key and inserts a new row when nothing was updated. One overload serves Guid keys and
 * one serves long keys. Each caller passes a factory for its error code and message, so the
 * resource text is looked up only when a write fails. Reads return the stored id as a string, or
 * null when nothing is found.
 */
using System;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using PrireNor.Log;
using Hangfire;
using static PrireNor.Defs.BaseApplicationException;

namespace PrireNor.Scheduler.DA
{
    /// <summary>
    /// Holds no state; each method opens its own provider through UtilServer.CreateDataProvider.
    /// </summary>
    internal class Scheduler20DA
    {
        /// <summary>
        /// Updates the background identifier for the timer start event subsystem in BASCHEDULEDATA
        /// Used for when we try to abort the system job.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="backgroundJobId">The background job identifier.</param>
        /// <exception cref="CSchedulerException">
        /// </exception>
        public void UpdateBackgroundIdForTimerStartEvent(Guid id, string backgroundJobId)
        {
            // Keys the row by guidSchedule, the same table and column as
            // UpdateBackgroundIdForSystemJob, so both calls with one Guid write the same row. The
            // message passes id as {0}, but the default English text has no placeholder, so the id
            // appears only if the resource string returned contains one.
            GenericUpdateBackgroundId("BASCHEDULEDATA",
                                      new Tuple<string, Guid>("guidSchedule", id),
                                      new Tuple<string, string>("backgroundJobId", backgroundJobId), () =>
                                                                                                         new Tuple
                                                                                                             <ENumberError
                                                                                                             , string>(
                                                                                                             ENumberError
                                                                                                             .
                                                                                                             PersistencyException_BackgroundJobCouldNotBePersisted,
                                                                                                                       string
                                                                                                                       .
                                                                                                                       Format(
                                                                                                            CResources
                                                                                                                .
                                                                                                            GetResourceString(
                                                                                                                       "TimerStartEvent_BackgroundJobCouldNotBePersisted"
                                                                                                                       ,
                                                                                                                       "The background Job Id related to the TimerStart Event Subsystem could not be set"
                                                                                                                       )
                                                                                                            ,
                                                                                                            id.
                                                                                                            ToString
                                                                                                            ())));
        }
        /// <summary>
        /// Updates the background identifier for the system job in BASCHEDULEDATA
        /// Used for when we try to abort the system job.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="backgroundJobId">The background job identifier.</param>
        /// <exception cref="CSchedulerException"></exception>
        public void UpdateBackgroundIdForSystemJob(Guid id, string backgroundJobId)
        {
            // Differs from the timer start event write only in the resource key and default text;
            // the SQL run is UPDATE BASCHEDULEDATA SET backgroundJobId = @backgroundJobId WHERE
            // guidSchedule = @guid.
            GenericUpdateBackgroundId("BASCHEDULEDATA",
                                                      new Tuple<string, Guid>("guidSchedule", id),
                                                      new Tuple<string, string>("backgroundJobId", backgroundJobId),
                                                      () => new Tuple
                                                                <ENumberError, string>(
                                                                   ENumberError
                                                                       .
                                                                       PersistencyException_BackgroundJobCouldNotBePersisted,
                                                                    string.
                                                                        Format(
                                                                            CResources
                                                                                .
                                                                                GetResourceString(
                                                                                    "SystemJob_BackgroundJobCouldNotBePersisted",
                                                                                    "The background Job Id related to the System job could not be set")
                                                                        ,
                                                                        id.ToString()
                                                                        ))
                                                                        );
        }

        /// <summary>
        /// Persists the background job identifier for replication.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="backgroundJobId">The background job identifier.</param>
        /// <exception cref="CSchedulerException"></exception>
        internal void PersistBackgroundJobIdForReplication(Guid id, string backgroundJobId)
        {
            // Writes to BAREPDATA keyed by guidReplication, the row
            // GetBackgroundJobIdForReplication reads back; failures use the
            // Replication_BackgroundJobCouldNotBePersisted code.
            GenericUpdateBackgroundId("BAREPDATA", new Tuple<string, Guid>("guidReplication", id),
                                      new Tuple<string, string>("backgroundJobId", backgroundJobId), () => new Tuple<ENumberError, string>(ENumberError.Replication_BackgroundJobCouldNotBePersisted, 
                                                                                                                        string.Format(CResources.GetResourceString("Replication_BackgroundJobCouldNotBePersisted", "The background Job Id related to the Replication Subsystem could not be set"), 
                                                                                                                id.ToString())));
        }

        /// <summary>
        /// Persists the background job identifier for Email Integration (MTL).
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="backgroundJobId">The background job identifier.</param>
        /// <exception cref="CSchedulerException"></exception>
        internal void PersistBackgroundJobIdForEmailIntegration(long id, string backgroundJobId)
        {
            // The long id selects the BigInt overload, so the key is bound as @id rather than
            // @guid, e.g. UPDATE BAEMAILINTEGRATIONDATA SET backgroundJobId = @backgroundJobId
            // WHERE idEmail = @id.
            GenericUpdateBackgroundId("BAEMAILINTEGRATIONDATA", new Tuple<string, long>("idEmail", id),
                                      new Tuple<string, string>("backgroundJobId", backgroundJobId), () => new Tuple<ENumberError, string>(ENumberError.EmailIntegration_BackgroundJobCouldNotBePersisted,
                                                                                                                                                  string.Format(CResources.GetResourceString("EmailIntegration_BackgroundJobCouldNotBePersisted", "The background Job Id related to the EmailIntegration Subsystem could not be set"),
                                                                                                                                                  id.ToString())));
        }

        /// <summary>
        /// Gets the background identifier job for a replication job reading the database directly.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// <returns>The Job Id/Null if not found.</returns>
        /// <exception cref="CSchedulerException"></exception>
        internal string GetBackgroundJobIdForReplication(Guid jobId)
        {
            object backgroundJobId = null;
            try
            {
                var provider = UtilServer.CreateDataProvider();
                var query = "SELECT backgroundJobId FROM BAREPDATA WHERE guidReplication = @jobId";

                // The Guid is bound as a parameter rather than placed in the SQL text.
                provider.AddParameter("@jobId", EDataType.Guid, 0, jobId);

                backgroundJobId = provider.RunQueryScalar(query);

                // A missing row (null) and a stored NULL (DBNull) both return null; any other
                // value is returned in its string form.
                return (backgroundJobId != DBNull.Value && backgroundJobId != null)
                           ? Convert.ToString(backgroundJobId)
                           : null;
            }
            catch (ProviderException ex)
            {
                // Only ProviderException is translated, to Operation_ExceptionOnDatabase with the
                // original as inner exception.
                throw new CSchedulerException(ENumberError.Operation_ExceptionOnDatabase, ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets the background identifier job for a System Job reading the database directly.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// <returns>The Job Id/Null if not found.</returns>
        /// <exception cref="CSchedulerException"></exception>
        internal string GetBackgroundJobIdForSystemJob(Guid jobId)
        {
            object backgroundJobId = null;
            try
            {
                var provider = UtilServer.CreateDataProvider();
                // Reads the column that UpdateBackgroundIdForSystemJob and
                // UpdateBackgroundIdForTimerStartEvent write for the same guidSchedule.
                var query = "SELECT backgroundJobId FROM BASCHEDULEDATA WHERE guidSchedule = @jobId";

                provider.AddParameter("@jobId", EDataType.Guid, 0, jobId);

                backgroundJobId = provider.RunQueryScalar(query);

                // Same null handling as the replication read: no row or a NULL column both give
                // null.
                return (backgroundJobId != DBNull.Value && backgroundJobId != null)
                           ? Convert.ToString(backgroundJobId)
                           : null;
            }
            catch (ProviderException ex)
            {
                throw new CSchedulerException(ENumberError.Operation_ExceptionOnDatabase, ex.Message, ex);
            }
        }

        #region Utilities

        /// <summary>
        /// Upsert for Guid keys. Table and column names are placed into the SQL text and come only
        /// from the literal names passed by the methods above, while both values are bound as
        /// parameters.
        /// </summary>
        private static void GenericUpdateBackgroundId(string tableName, Tuple<string, Guid> idInfo, Tuple<string, string> backgroundIdInfo, Func<Tuple<ENumberError, string>> errorFunc)
        {
            try
            {
                // One provider serves both the UPDATE and the fallback INSERT and is disposed when
                // the method leaves, on success or exception.
                using (var provider = UtilServer.CreateDataProvider())
                {
                    // FormatWith fills {0} with the table, {1} with the job id column and {2} with
                    // the key column.
                    var query = "UPDATE {0} SET {1} = @backgroundJobId WHERE {2} = @guid".FormatWith(tableName, backgroundIdInfo.Item1, idInfo.Item1);
                    provider.AddParameter("@guid", EDataType.Guid, 0, idInfo.Item2);
                    // The parameter length is the string's length; a null backgroundJobId throws
                    // NullReferenceException here, before any SQL runs, and the catch below does
                    // not translate it.
                    provider.AddParameter("@backgroundJobId", EDataType.Text, backgroundIdInfo.Item2.Length, backgroundIdInfo.Item2);


                    // Zero rows updated means no row exists for this key, so an INSERT follows;
                    // the parameters are added again before it.
                    if (provider.ExecuteQuery(query) <= 0)
                    {
                        query = "INSERT INTO {0} ({1}, {2}) VALUES (@guid, @backgroundJobId)".FormatWith(tableName, idInfo.Item1, backgroundIdInfo.Item1);
                        provider.AddParameter("@guid", EDataType.Guid, 0, idInfo.Item2);
                        provider.AddParameter("@backgroundJobId", EDataType.Text, backgroundIdInfo.Item2.Length, backgroundIdInfo.Item2);
                        // If the insert also affects no rows, the error comes from errorFunc
                        // without an inner exception; this CSchedulerException is not a
                        // ProviderException, so it passes the catch unchanged.
                        if (provider.ExecuteQuery(query) <= 0)
                        {
                            // errorFunc runs only on this path and in the catch, so a successful
                            // write never builds the message.
                            var info = errorFunc();
                            throw new CSchedulerException(info.Item1, info.Item2);
                        }
                    }
                }
            }
            catch (ProviderException ex)
            {
                // Provider failures from either statement get the caller's code and message,
                // keeping the ProviderException as the inner exception.
                var info = errorFunc();
                throw new CSchedulerException(info.Item1, info.Item2, ex);
            }
        }

        private static void GenericUpdateBackgroundId(string tableName, Tuple<string, long> idInfo, Tuple<string, string> backgroundIdInfo, Func<Tuple<ENumberError, string>> errorFunc)
        {
            try
            {
                using (var provider = UtilServer.CreateDataProvider())
                {
                    var query = "UPDATE {0} SET {1} = @backgroundJobId WHERE {2} = @id".FormatWith(tableName, backgroundIdInfo.Item1, idInfo.Item1);
                    provider.AddParameter("@id", EDataType.BigInt, 0, idInfo.Item2);
                    provider.AddParameter("@backgroundJobId", EDataType.Text, backgroundIdInfo.Item2.Length, backgroundIdInfo.Item2);


                    // Example: idEmail 7 with no existing row updates 0 rows, then inserts the
                    // pair (7, job id).
                    if (provider.ExecuteQuery(query) <= 0)
                    {
                        query = "INSERT INTO {0} ({1}, {2}) VALUES (@id, @backgroundJobId)".FormatWith(tableName, idInfo.Item1, backgroundIdInfo.Item1);
                        provider.AddParameter("@id", EDataType.BigInt, 0, idInfo.Item2);
                        provider.AddParameter("@backgroundJobId", EDataType.Text, backgroundIdInfo.Item2.Length, backgroundIdInfo.Item2);
                        if (provider.ExecuteQuery(query) <= 0)
                        {
                            var info = errorFunc();
                            throw new CSchedulerException(info.Item1, info.Item2);
                        }
                    }
                }
            }
            catch (ProviderException ex)
            {
                // As in the Guid overload, the caller-supplied code and message wrap the
                // ProviderException.
                var info = errorFunc();
                throw new CSchedulerException(info.Item1, info.Item2, ex);
            }
        }

        #endregion
    }
}
