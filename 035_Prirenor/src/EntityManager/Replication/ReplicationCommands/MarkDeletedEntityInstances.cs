/*
 * Marks as deleted every row of the entity key table whose business key no longer appears in the
 * temporary table. It builds one correlated UPDATE that writes the value 101, named
 * VIRTUAL_STATE_DELETE, into BAInstanceVirtualState. The statement runs with the
 * ReplicationTimeout setting, where non-positive values become -1, and the affected-row count is
 * traced.
 */
namespace PrireNor.EntityManager.Replication.ReplicationCommands {
    using System.Text;
    using DA;
    using Services;

    /// <summary>
    /// </summary>
    internal class MarkDeletedEntityInstances : CommandBase<EntityDataModel> {
        /// <summary>
        /// </summary>
        public MarkDeletedEntityInstances(EntityDataModel commandModel) : base(commandModel) {}

        /// <summary>
        /// </summary>
        public override void Execute() {
            CEntity entity = CommandModel.Entity;
            var temporalTableName = CommandModel.TemporalTableName;

            var trace = CommandModel.MainTrace.IsLevelEnabled(System.Diagnostics.TraceLevel.Info)
                ? new TracerWrapper(CommandModel.MainTrace)
                : null;
            if (trace != null) trace.StartTracing("Marking Deleted Instances on Entity:" + entity.DisplayName);
            
            var timeout = Prirenor.Settings.CAppSettingsExtensions.GetValue<int>(Prirenor.Settings.CSettingsFactory.Settings, "ReplicationTimeout", 0);
            timeout = timeout <= 0 ? -1 : timeout;

            using (Prirenor.DA.IDataProvider dataProvider =
                Prirenor.DA.CDatabaseFactory.getDatabaseFactory()
                    .createDataProvider(CommandModel.Parameters.Configuration)) {

                dataProvider.CommandTimeout = timeout;

                var bkColumns = new StringBuilder();
                var joinClause = new StringBuilder();
                CAttribute[] bizKeys = entity.BizKeyAttributes;
                // Each condition compares the temporary table's column t2.X with the same column
                // of the key table, referred to by its full name, which ties the subquery to the
                // row being updated. For keys Code and Region, the columns are "Code, Region" and
                // the join is "t2.Code = Keys.Code AND t2.Region = Keys.Region", where Keys is the
                // EntityKeySource.
                for (var i = 0; i < bizKeys.Length; i++) {
                    if (i > 0) {
                        bkColumns.Append(", ");
                        joinClause.Append(" AND ");
                    }
                    CAttribute attrib = bizKeys[i];
                    bkColumns.AppendFormat("{0}", attrib.Source);
                    joinClause.AppendFormat("t2.{0} = {1}.{0}", attrib.Source, entity.EntityKeySource);
                }

                const int VIRTUAL_STATE_DELETE = 101;
                // Rows that are already marked are written again with the same value, because the
                // WHERE clause does not look at the current state.
                var updateEntityKey =
                    string.Format(
                        "UPDATE {0} SET {1} = {2} WHERE NOT EXISTS (SELECT {3} FROM {4} t2 where {5})",
                        entity.EntityKeySource, BA_VS_PREFIX, VIRTUAL_STATE_DELETE, bkColumns,
                        temporalTableName, joinClause);

                var deletedCount = dataProvider.ExecuteQuery(updateEntityKey);

                if (trace != null) trace.EndTracing("(" + deletedCount + ") rows updated");
            }
        }

        private const string BA_VS_PREFIX = "BAInstanceVirtualState";
    }
}
