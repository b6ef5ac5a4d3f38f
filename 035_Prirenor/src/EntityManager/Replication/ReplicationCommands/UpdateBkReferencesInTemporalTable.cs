/*
 * Resolves business key references inside the temporary table. The constructor wires its own
 * UpdateBkReferencesInDBNewLogic over a new MergeTablesScriptFactory instead of receiving one.
 * Execute passes the key attributes that point to another entity, together with the temporary
 * table and the column mapping, to UpdateReferences and traces the row count it returns.
 */
using System.Linq;
using PrireNor.EntityManager.Replication.DA;
using PrireNor.EntityManager.Replication.Services;


namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    class UpdateBkReferencesInTemporalTable : CommandBase<EntityDataModel>
    {
        private readonly UpdateBkReferencesInDBNewLogic _updateReferencesInDB;

        public UpdateBkReferencesInTemporalTable(EntityDataModel commandModel)
            : base(commandModel)
        {
            var mergeScriptFactory = new MergeTablesScriptFactory();
            _updateReferencesInDB = new UpdateBkReferencesInDBNewLogic(mergeScriptFactory);
        }

        public override void Execute()
        {
            var oEntity = CommandModel.Entity;
            TracerWrapper tracer = null;
            if (CommandModel.MainTrace.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                tracer = new TracerWrapper(CommandModel.MainTrace);
            }
            if (tracer != null)
            {
                tracer.StartTracing("Updating Related References on Entity:" + oEntity.DisplayName);
            }

            // An empty list is still passed on; what UpdateReferences does with it decides the
            // reported count.
            var keyAttrsWithRelatedEntity = oEntity.KeyAttributes.Where(keyAttrib => keyAttrib.IdRelatedEntity > 0).ToList();
            var rowsAffected = _updateReferencesInDB.UpdateReferences(CommandModel.Parameters.Configuration, keyAttrsWithRelatedEntity, CommandModel.TemporalTableName,
                CommandModel.ColumnMapping);

            if (tracer != null)
            {
                tracer.EndTracing("(" + rowsAffected + ") rows updated");
            }
        }
    }
}
