/*
 * Flags entity key rows that no longer appear in the replicated data. Each row of the entity's key
 * table that has no row in the temporary table with the same business key values gets
 * BAInstanceVirtualState set to 101. The join text is built from the entity's business key
 * metadata and the column mapping, so both must describe the same key columns. The update runs
 * through one data provider, which is disposed afterwards, and the affected row count is traced
 * when Info tracing is on.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.EntityManager.Replication.Services;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    class MarkDeletedEntityInstancesNew : CommandBase<EntityDataModel>
    {
        public MarkDeletedEntityInstancesNew(EntityDataModel commandModel)
            : base(commandModel)
        {
        }

        public override void Execute()
        {
            var oEntity = CommandModel.Entity;
            var tempTable = CommandModel.TemporalTableName;

            TracerWrapper tracer = null;
            if (CommandModel.MainTrace.IsLevelEnabled(TraceLevel.Info))
            {
                tracer = new TracerWrapper(CommandModel.MainTrace);
            }
            if (tracer != null)
            {
                tracer.StartTracing("Marking Deleted Instances on Entity:" + oEntity.DisplayName);
            }

            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CommandModel.Parameters.Configuration))
            {
                StringBuilder tempKeyCols, wherKeyCols;
                // Fills the SELECT list and the correlated WHERE condition that tie each temporary
                // row to its key row.
                this.BuidTemporalTableToEntityKeyTableJoin(oEntity, CommandModel.ColumnMapping, out tempKeyCols, out wherKeyCols);

                // With key columns A and B mapped to temp columns TA and TB, key source K and
                // local columns LA and LB, this yields: UPDATE K SET BAInstanceVirtualState = 101
                // WHERE NOT EXISTS (SELECT TA, TB FROM temp t2 where t2.TA = K.LA AND t2.TB =
                // K.LB).
                var updateSql = string.Format(@"UPDATE {0} SET {1} = {2} " +
                                      @"WHERE NOT EXISTS (SELECT {3} " 
                                                       + @"FROM {4} t2 " 
                                                       + @"where {5})",
                oEntity.EntityKeySource,
                "BAInstanceVirtualState",
                101,
                tempKeyCols,
                tempTable,
                wherKeyCols);

                var rowsAffected = dataProvider.ExecuteQuery(updateSql);

                if (tracer != null)
                {
                    tracer.EndTracing("(" + rowsAffected + ") rows updated");
                }
            }
        }

        /// <summary>
        /// Looks each business key column up by ColumnName in the mapping, so a key column with no
        /// mapping makes the indexer throw KeyNotFoundException. The temporary side uses
        /// TempColumnName and the key table side uses LocalColumnName.
        /// </summary>
        void BuidTemporalTableToEntityKeyTableJoin(CEntity entity, Dictionary<string, ColumnMapping> mappings, out StringBuilder keyColumns, out StringBuilder whereKey)
        {
            keyColumns = new StringBuilder();
            whereKey = new StringBuilder();
            var colIndex = 0;
            foreach (var item in entity.BusinessKeyMetadata)
            {
                var mapping = mappings[item.ColumnName];

                // The post-increment makes the test false only on the first column, so separators
                // go between columns and never before the first one.
                if (colIndex++ > 0)
                {
                    keyColumns.Append(", ");
                    whereKey.Append(" AND ");
                }
                keyColumns.AppendFormat("{0}", mapping.TempColumnName);

                whereKey.AppendFormat("t2.{0} = {1}.{2}", mapping.TempColumnName, entity.EntityKeySource, item.LocalColumnName);
            }

        }
    }
}
