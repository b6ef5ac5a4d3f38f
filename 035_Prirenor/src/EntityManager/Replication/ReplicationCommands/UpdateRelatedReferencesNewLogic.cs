/*
 * Updates the references carried by this entity's own relation attributes. It selects the
 * attributes that point to a related entity, have that entity set and are not excluded from the
 * external source. These are passed with the temporary table name and column mapping to
 * UpdateReferencesInDBNewLogic, and its returned row count is traced.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PrireNor.EntityManager.Replication.DA;
using PrireNor.EntityManager.Replication.Services;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Adapter.Migrator;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal class UpdateRelatedReferencesNewLogic : CommandBase<EntityDataModel>
    {
        private readonly UpdateReferencesInDBNewLogic _updateReferencesInDB;

        public UpdateRelatedReferencesNewLogic(EntityDataModel commandModel)
            : base(commandModel)
        {
            var tableScriptFactory = new MergeTablesScriptFactory();
            _updateReferencesInDB = new UpdateReferencesInDBNewLogic(tableScriptFactory);
        }

        public override void Execute()
        {
            var entity = CommandModel.Entity;
            TracerWrapper trace = null;
            if (CommandModel.MainTrace.IsLevelEnabled(TraceLevel.Info))
            {
                trace = new TracerWrapper(CommandModel.MainTrace);
            }

            if (trace != null)
            {
                trace.StartTracing("Updating Related References on Entity:" + entity.DisplayName);
            }

            List<CAttribute> replicatedRelations = GetReplicatedRelations(entity);

            var result = _updateReferencesInDB.UpdateReferences(CommandModel.Parameters.Configuration, replicatedRelations, CommandModel.TemporalTableName, CommandModel.ColumnMapping);
            if (trace != null)
            {
                trace.EndTracing(string.Concat("(", result, ") rows updated"));
            }
        }

        /// <summary>
        /// Attributes whose RelatedEntity is null are left out, even when IdRelatedEntity is
        /// positive.
        /// </summary>
        private static List<CAttribute> GetReplicatedRelations(CEntity entity)
        {
            return entity.Attributes.Values
                .Cast<CAttribute>()
                .Where(attribute => attribute.IdRelatedEntity > 0
                    && attribute.RelatedEntity != null
                    && !attribute.ExcludeFromExternalSource)
                .ToList();
        }
    }
}
