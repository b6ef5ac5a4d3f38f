/*
 * Bulk-loads the rows read from the external source into the temporary table, using only the
 * column mappings marked LoadFromSource. EntityData, ColumnMapping and TemporalTableName must
 * already be set on the model, and only the first table of EntityData is read.
 */
namespace PrireNor.EntityManager.Replication.ReplicationCommands {
    using System.Linq;
    using DA.BulkInsert;
    using Services;

    /// <summary>
    /// </summary>
    internal class FillTemporalEntityTable : CommandBase<EntityDataModel> {
        /// <summary>
        /// </summary>
        /// <param name="commandModel"></param>
        public FillTemporalEntityTable(EntityDataModel commandModel) : base(commandModel) {}

        /// <summary>
        /// </summary>
        public override void Execute() {
            // The tracer wrapper exists only when Info tracing is on, so each trace call checks it
            // for null.
            var trace = CommandModel.MainTrace.IsLevelEnabled(System.Diagnostics.TraceLevel.Info)
                ? new TracerWrapper(CommandModel.MainTrace)
                : null;
            if (trace != null) trace.StartTracing("Filling Sync Temporal table for Entity:" + CommandModel.Entity.DisplayName);
            
            var time = Prirenor.Settings.CAppSettingsExtensions.GetValue<int>(Prirenor.Settings.CSettingsFactory.Settings, "ReplicationTimeout", 0);
            // A missing or non-positive ReplicationTimeout becomes -1, which is passed on as the
            // timeout; a value such as 30 stays 30.
            time = time <= 0 ? -1 : time;

            IBulkInsertTempTable bulkInsertProvider = new BulkInsertTempTable();
                    bulkInsertProvider.FillTable(CommandModel.Parameters.Configuration,
                                                CommandModel.EntityData.Tables[0],
                                                CommandModel.ColumnMapping.Values.Where(mapping => mapping.LoadFromSource),
                                                CommandModel.TemporalTableName, time);
            if (trace != null) trace.EndTracing();
        }
    }
}
