/*
 * Writes the missing entity key rows for one entity by bulk inserting the first table of the
 * model's EntityKeyData, using the model's column mapping and a timeout taken from the
 * ReplicationTimeout setting. The step is timed through a TracerWrapper only when Info tracing is
 * enabled.
 */
using PrireNor.EntityManager.Replication.DA.BulkInsert;
using PrireNor.EntityManager.Replication.Services;
using Prirenor.Settings;


namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    class BuildMissingEntityKeyInstancesNew  : CommandBase<EntityDataModel>
    {
        public BuildMissingEntityKeyInstancesNew(EntityDataModel commandModel)
            : base(commandModel)
        {
        }
        public override void Execute()
        {
            TracerWrapper tracer = null;
            // A null tracer means tracing is off, and every tracing call below is skipped.
            if (CommandModel.MainTrace.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                tracer = new TracerWrapper(CommandModel.MainTrace);
            }
            if (tracer != null)
            {
                tracer.StartTracing("Building and Filling Missing EntityKey Instances for Entity:" +
                                    CommandModel.Entity.DisplayName);
            }

            var bulkLoadTimeout = CSettingsFactory.Settings.GetValue<int>("ReplicationTimeout", 0);
            // A missing, zero or negative setting becomes -1. For example, an absent key yields
            // the default 0, which becomes -1, while 300 stays 300.
            bulkLoadTimeout = bulkLoadTimeout <= 0 ? -1 : bulkLoadTimeout;
            IBulkInsertEntityKeyData bulkInsert = new BulkInsertEntityKeyDataNew();
            // Only Tables[0] is loaded, so EntityKeyData must already hold at least one table when
            // this runs.
            bulkInsert.FillTable(CommandModel.Parameters.Configuration,
                CommandModel.EntityKeyData.Tables[0],
                CommandModel.Entity,
                CommandModel.ColumnMapping, bulkLoadTimeout);
        
            if (tracer != null)
            {
                tracer.EndTracing();
            }
        }
    }
}
