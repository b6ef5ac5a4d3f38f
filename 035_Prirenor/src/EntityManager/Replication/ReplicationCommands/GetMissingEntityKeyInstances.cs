/*
 * Finds business keys that exist in the entity's source view but not in its entity key table, and
 * stores them in EntityKeyData under the table name ENTITYKEYVALUES. The query is built from the
 * business-key attributes and run with the ReplicationTimeout setting, where non-positive values
 * become -1.
 */
namespace PrireNor.EntityManager.Replication.ReplicationCommands {
    using System.Text;
    using DA;
    using Services;

    /// <summary>
    /// </summary>
    internal class GetMissingEntityKeyInstances : CommandBase<EntityDataModel> {
        /// <summary>
        /// </summary>
        public GetMissingEntityKeyInstances(EntityDataModel commandModel) : base(commandModel) {}

        /// <summary>
        /// </summary>
        public override void Execute() {
            CEntity entity = CommandModel.Entity;

            var trace = CommandModel.MainTrace.IsLevelEnabled(System.Diagnostics.TraceLevel.Info)
                ? new TracerWrapper(CommandModel.MainTrace)
                : null;
            if (trace != null)
                trace.StartTracing("Getting Missing EntityKey Instances for Entity:" +
                                   entity.DisplayName);

            var timeout = Prirenor.Settings.CAppSettingsExtensions.GetValue<int>(Prirenor.Settings.CSettingsFactory.Settings, "ReplicationTimeout", 0);
            timeout = timeout <= 0 ? -1 : timeout;

            using (Prirenor.DA.IDataProvider dataProvider =
                Prirenor.DA.CDatabaseFactory.getDatabaseFactory()
                    .createDataProvider(CommandModel.Parameters.Configuration)) {

                dataProvider.CommandTimeout = timeout;

                // The 20 characters per business-key column only set the builder's starting
                // capacity.
                var bkColumns = new StringBuilder(20*entity.BizKeyAttributes.Length);
                var joinClause = new StringBuilder();
                // The first attribute gets no separator; each later one adds a comma to the column
                // list and AND to the join. For keys Code and Region, this gives the columns
                // "Code, Region" and the join "t1.Code = t2.Code AND t1.Region = t2.Region".
                foreach (CAttribute attrib in entity.BizKeyAttributes) {
                    if (bkColumns.Length > 0) {
                        bkColumns.AppendFormat(", {0}", attrib.Source);
                        joinClause.AppendFormat(" AND t1.{0} = t2.{0}", attrib.Source);
                    }
                    else {
                        bkColumns.AppendFormat("{0}", attrib.Source);
                        joinClause.AppendFormat("t1.{0} = t2.{0}", attrib.Source);
                    }
                }


                var productionView = entity.Source;
                var productionEntityKeyName = entity.EntityKeySource;
                // t1 is the source view and t2 is the key table, so each returned row is a view
                // row whose business key has no match in the key table.
                var query =
                    string.Format(
                        "SELECT {0} FROM {1} t1 WHERE NOT EXISTS (SELECT null FROM {2} t2 where {3})",
                        bkColumns, productionView, productionEntityKeyName, joinClause);

                CommandModel.EntityKeyData = dataProvider.RunQuery(query, ENTITY_KEY_VALUES, false);

            }
            // The traced count comes from the first table of EntityKeyData.
            if (trace != null)
                trace.EndTracing("(" + CommandModel.EntityKeyData.Tables[0].Rows.Count + ") rows copied");
        }

        private const string ENTITY_KEY_VALUES = "ENTITYKEYVALUES";

    }
}
