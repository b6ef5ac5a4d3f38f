/*
 * Drops the sync temporary table named in the model's TemporalTableName, which CreateTemporalTable
 * set, and logs that name first when Info tracing is on.
 */
using System.Diagnostics;
using PrireNor.EntityManager.DA;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal class CleanTemporalTable : CommandBase<EntityDataModel>
    {
        public CleanTemporalTable(EntityDataModel commandModel)
            : base(commandModel)
        {
        }

        public override void Execute()
        {
            if (CommandModel.MainTrace.IsLevelEnabled(TraceLevel.Info))
            {
                CommandModel.MainTrace.TraceInformation("Dropping Temporal Table :" + CommandModel.TemporalTableName);
            }

            // The model still holds the dropped table's name afterwards; nothing here clears it.
            CEntityDA.DropSyncTempTable(CommandModel.Parameters.Configuration, CommandModel.TemporalTableName);
        }
    }
}
