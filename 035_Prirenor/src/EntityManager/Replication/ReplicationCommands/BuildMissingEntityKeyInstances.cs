/*
 * Bulk-inserts the first table of the model's EntityKeyData into the database through
 * BulkInsertEntityKeyData, passing the entity, the ColumnMapping and a timeout read from the
 * "ReplicationTimeout" setting. It needs EntityKeyData to have been filled by
 * GetMissingEntityKeyInstancesNew and ColumnMapping by CreateTemporalTable beforehand. Start and
 * end tracing wrap the insert only when Info tracing is enabled.
 */
using System.Diagnostics;
using PrireNor.EntityManager.Replication.DA;
using PrireNor.EntityManager.Replication.DA.BulkInsert;
using PrireNor.EntityManager.Replication.Services;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Migrator;
using Prirenor.Settings;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal class BuildMissingEntityKeyInstances : CommandBase<EntityDataModel>
    {
        public BuildMissingEntityKeyInstances(EntityDataModel commandModel)
            : base(commandModel)
        {
        }

        public override void Execute()
        {
            TracerWrapper trace = null;
            if (CommandModel.MainTrace.IsLevelEnabled(TraceLevel.Info))
            {
                trace = new TracerWrapper(CommandModel.MainTrace);
            }

            if (trace != null)
            {
                trace.StartTracing("Building and Filling Missing EntityKey Instances for Entity:" + CommandModel.Entity.DisplayName);
            }

            var timeout = CSettingsFactory.Settings.GetValue("ReplicationTimeout", 0);
            // A missing setting falls back to 0, and any value of 0 or less becomes -1; for
            // example 0 gives -1 and 120 stays 120.
            timeout = timeout <= 0 ? -1 : timeout;

            IBulkInsertEntityKeyData bulkInsert = new BulkInsertEntityKeyData();
            // Only Tables[0] is passed, so EntityKeyData must be non-null and hold at least one
            // table.
            bulkInsert.FillTable(CommandModel.Parameters.Configuration, CommandModel.EntityKeyData.Tables[0], CommandModel.Entity, CommandModel.ColumnMapping, timeout);
            if (trace != null)
            {
                trace.EndTracing();
            }
        }
    }
}
