/*
 * Marks entity key rows that are still present in the replicated data. Each key row with a
 * matching business key in the temporary table gets its cache date set to the current local time
 * and its virtual state set to FullyReconstructed. The SQL follows the same shape as the
 * deleted-instances command but uses EXISTS, and the two values are bound as parameters instead of
 * being written into the text. The update runs on a single provider, which is disposed afterwards,
 * and the affected row count is traced when Info tracing is on.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.Replication.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    class MarkUpdatedEntityInstancesNew : CommandBase<EntityDataModel>

    {
        public MarkUpdatedEntityInstancesNew(EntityDataModel commandModel) : base(commandModel)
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
                tracer.StartTracing("Marking Updated Instances on Entity:" + oEntity.DisplayName);
            }

            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CommandModel.Parameters.Configuration))
            {
                StringBuilder tempKeyCols, wherKeyCols;
                this.BuidTemporalTableToEntityKeyTableJoin(oEntity, CommandModel.ColumnMapping, out tempKeyCols, out wherKeyCols);

                // With key column A mapped to TA, key source K and local column LA, this gives:
                // UPDATE K SET BAInstanceCacheDate = ?, BAInstanceVirtualState = ? WHERE EXISTS
                // (SELECT TA FROM temp t2 where t2.TA = K.LA).
                var updateSql = string.Format(@"UPDATE {0} "
                                              + @"SET {1} = ?, {2} = ? "
                                              + @"WHERE EXISTS ("
                                                            + @"SELECT {3} "
                                                            + @"FROM {4} t2 "
                                                            + @"where {5})",
                    oEntity.EntityKeySource,
                    "BAInstanceCacheDate",
                    "BAInstanceVirtualState",
                    tempKeyCols, tempTable, wherKeyCols);
                // The markers are positional. The first ? is the cache date, so this parameter
                // must be added before the state parameter.
                provider.AddParameter("param0", EDataType.DateTime, 0, DateTime.Now);
                // The status enum member is passed as the value of an Int parameter for the second
                // ? marker.
                provider.AddParameter("param1", EDataType.Int, 0, PrireNor.Defs.InstanceVirtualStatus.FullyReconstructed);
                var rowsAffected = provider.ExecuteQuery(updateSql);

                if (tracer != null)
                {
                    tracer.EndTracing("(" + rowsAffected + ") rows updated");
                }
            }
        }

            /// <summary>
            /// Produces the same column list and join condition as the deleted-instances helper. A
            /// business key ColumnName missing from the mapping throws KeyNotFoundException, and
            /// separators are added only from the second column on.
            /// </summary>
            void BuidTemporalTableToEntityKeyTableJoin(CEntity entity, Dictionary<string, ColumnMapping> mappings, out StringBuilder keyColumns, out StringBuilder whereKey)
            {
                keyColumns = new StringBuilder();
                whereKey = new StringBuilder();
                var colIndex = 0;
                foreach (var item in entity.BusinessKeyMetadata)
                {
                    var mapping = mappings[item.ColumnName];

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
