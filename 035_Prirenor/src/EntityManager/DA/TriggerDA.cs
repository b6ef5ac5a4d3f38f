/*
 * Writes trigger job rows to the BADATATRIGGERJOB table and later stamps a row with a background
 * job id. Each operation opens its own data provider from the default configuration, binds named
 * parameters and runs one statement. It then releases the provider in a finally block, even when
 * the statement throws. Rows are found by idJob, which InsertTrigger takes from the trigger or
 * generates.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Scheduler.Triggers;
using Prirenor.Injection.Attributes;
using PrireNor.EntityManager.DA;
using System;
using System.Text;

using PAL_KeyGenerator = PrireNor.PAL.Util.BAKeyGenerator;

namespace Prirenor.EntityManager.DA
{
    /// <summary>
    /// This class contains all methods related to data access for management Triggers
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class TriggerDA : ITriggerDA
    {
        private const string TriggerTable = "BADATATRIGGERJOB";
        /// <summary>
        /// Filled from CConfiguration.DefaultConfiguration by the Configuration property on first
        /// use, then shared by all instances.
        /// </summary>
        private static CConfiguration _configuration;

        // Get the default Configuration
        private static CConfiguration Configuration
        {
            get
            {
                if (_configuration == null)
                {
                    _configuration = CConfiguration.DefaultConfiguration;
                }

                return _configuration;
            }
        }

        /// <summary>
        /// Returns true once the INSERT has run; an exception propagates after the provider is
        /// released instead of producing false.
        /// </summary>
        bool ITriggerDA.InsertTrigger(Trigger trigger)
        {
            var returnValue = false;

            // Get the dataprovider based on the CConnection string
            var dataProvider = this.getDataProvider();

            var sqlInsert = new StringBuilder();

            try
            {
                var varcharMaxLen = dataProvider.DatabaseProperties.VarcharMaxLength;

                sqlInsert.Append(string.Format("INSERT INTO {0}", TriggerTable));
                sqlInsert.Append(" (idJob,createdOn, guidEntity, entitySurrogateKey, guidDataTrigger, eventType, status, triggerType, data, backgroundJobId)");
                sqlInsert.Append(" VALUES (@param0, @param1, @param2, @param3, @param4, @param5, @param6, @param7, @param8, @param9)");

                // A positive IdJob is kept, so a caller that reserved an id beforehand (as
                // TriggerManager does before queuing background execution) gets its row under that
                // id; zero or less asks BAKeyGenerator for a new key for this table.
                var id = trigger.IdJob > 0 ? trigger.IdJob: Convert.ToInt32(PAL_KeyGenerator.getKey(TriggerTable));
                dataProvider.AddParameter("@param0", EDataType.Int, 0, id);
                dataProvider.AddParameter("@param1", EDataType.DateTime, 8, DateTime.Now);
                dataProvider.AddParameter("@param2", EDataType.Guid, 0, trigger.EntityGuid);
                dataProvider.AddParameter("@param3", EDataType.BigInt, 8, trigger.EntitySurrogateKey);
                // The boolean passed before the value is true when the GUID is absent.
                dataProvider.AddParameter("@param4", EDataType.Guid, 0, !trigger.DataTriggerGUID.HasValue, trigger.DataTriggerGUID);
                dataProvider.AddParameter("@param5", EDataType.Int, 1, trigger.EventType);
                dataProvider.AddParameter("@param6", EDataType.Boolean, 1, trigger.Readed);
                dataProvider.AddParameter("@param7", EDataType.Int, 1, trigger.TriggerType);
                // Size is the Data length, or 1 when Data is null or blank, in which case the
                // boolean before the value is also true; for example Data "1234" binds with size
                // 4.
                dataProvider.AddParameter("@param8", EDataType.Text, !string.IsNullOrWhiteSpace(trigger.Data) ? trigger.Data.Length : 1, string.IsNullOrWhiteSpace(trigger.Data), trigger.Data);
                // A null BackgroundJobId is bound as DBNull.Value, so the column is written as SQL
                // NULL.
                dataProvider.AddParameter("@param9", EDataType.VarChar, 100, (object)trigger.BackgroundJobId ?? DBNull.Value);
                dataProvider.ExecuteQuery(sqlInsert.ToString());
                returnValue = true;
            }
            finally
            {
                this.DisposeDataProvider(dataProvider);
            }

            return returnValue;
        }

        internal string GetTriggerTableName()
        {
            return TriggerTable;
        }

        /// <summary>
        /// Finds the row by idJob and overwrites backgroundJobId; a null id stores SQL NULL, and
        /// nothing changes when no row has that jobId.
        /// </summary>
        public void SetBackgroundJob(string backgroundJobId, int jobId)
        {
            var dataProvider = this.getDataProvider();
            try
            {
                var sqlUpdate = $"UPDATE {TriggerTable} SET backgroundJobId = @backgroundJobId WHERE idJob = @jobId";
                dataProvider.AddParameter("@backgroundJobId", EDataType.VarChar, 100, (object)backgroundJobId ?? DBNull.Value);
                dataProvider.AddParameter("@jobId", EDataType.Int, 4, jobId);
                dataProvider.ExecuteQuery(sqlUpdate);
            }
            finally
            {
                this.DisposeDataProvider(dataProvider);
            }
        }

        // Gets a new data provider
        private IDataProvider getDataProvider()
        {
            // Get the dataprovider based on the CConnection string
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(TriggerDA.Configuration);
        }

        // Disposes the dataProvider
        private void DisposeDataProvider(IDataProvider dataProvider)
        {
            // Close the other connections
            if (dataProvider != null && !dataProvider.InTransaction)
            {
                // A provider that reports an open transaction is left undisposed, so this class
                // does not close the connection carrying that transaction.
                dataProvider.Dispose();
            }
        }
    }
}
