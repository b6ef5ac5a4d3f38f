/*
 * Resolves the entity's non-key relation attributes in the temporary table and copies them into
 * the entity's source through UpdateReferencesInDB. The relations are chosen from the entity's
 * attributes, the ReplicationTimeout setting is normalized, and the total of affected rows is
 * traced.
 */
namespace PrireNor.EntityManager.Replication.ReplicationCommands {
    using System.Collections.Generic;
    using System.Linq;
    using DA;
    using Services;

    /// <summary>
    /// </summary>
    internal class UpdateRelatedReferences : CommandBase<EntityDataModel> {
        /// <summary>
        /// </summary>
        /// <param name="commandModel"></param>
        public UpdateRelatedReferences(EntityDataModel commandModel) : base(commandModel) {
            
            // Each command instance builds its own script factory and reference updater.
            var mergeTables = new MergeTablesScriptFactory();
            _updateReferencesInDB = new UpdateReferencesInDB(mergeTables);
        }

        /// <summary>
        /// </summary>
        public override void Execute() {
            CEntity entity = CommandModel.Entity;
            var trace = CommandModel.MainTrace.IsLevelEnabled(System.Diagnostics.TraceLevel.Info)
                ? new TracerWrapper(CommandModel.MainTrace)
                : null;
            if (trace != null)
                trace.StartTracing("Updating Related References on Entity:" + entity.DisplayName);

            List<CAttribute> attributes = GetReplicatedRelations(entity);
            
            var timeout = Prirenor.Settings.CAppSettingsExtensions.GetValue<int>(Prirenor.Settings.CSettingsFactory.Settings, "ReplicationTimeout", 0);
            // Non-positive timeouts become -1 before they are used as the provider's command
            // timeout.
            timeout = timeout <= 0 ? -1 : timeout;
            var referencedRows = _updateReferencesInDB.UpdateReferences(
                CommandModel.Parameters.Configuration, attributes, CommandModel.TemporalTableName,
                CommandModel.ColumnMapping, timeout);

            if (trace != null)
                trace.EndTracing("(" + referencedRows + ") rows updated");
        }

        /// <summary>
        /// Keeps attributes that point to a loaded related entity and are not excluded from the
        /// external source, then drops any that are key attributes. Contains compares attributes
        /// with their Equals method.
        /// </summary>
        private static List<CAttribute> GetReplicatedRelations(CEntity entity) {
            var relationAttributes = entity.Attributes.Values.Cast<CAttribute>().Where(
                attribute => attribute.IdRelatedEntity > 0 && attribute.RelatedEntity != null && !attribute.ExcludeFromExternalSource).ToList();

            var keyAttributes = entity.KeyAttributes.ToList();
            return relationAttributes.Where(refAttr => !keyAttributes.Contains(refAttr)).ToList();
        }

        private readonly UpdateReferencesInDB _updateReferencesInDB;

    }
}
