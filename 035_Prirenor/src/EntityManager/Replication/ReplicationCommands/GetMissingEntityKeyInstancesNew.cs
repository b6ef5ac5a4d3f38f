/*
 * Queries the temporary table for the business-key values that have no row yet in the entity key
 * table, and stores the result in EntityKeyData for BuildMissingEntityKeyInstances to insert. It
 * needs TemporalTableName and ColumnMapping from CreateTemporalTable. The join is built from the
 * entity's business key metadata, reading temporary columns through the mapping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PrireNor.EntityManager.Replication.Services;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Adapter.Migrator;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal class GetMissingEntityKeyInstancesNew : CommandBase<EntityDataModel>
    {
        public GetMissingEntityKeyInstancesNew(EntityDataModel commandModel)
            : base(commandModel)
        {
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
                trace.StartTracing("Getting Missing EntityKey Instances for Entity:" + entity.DisplayName);
            }

            // The provider is disposed as soon as the query has run.
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CommandModel.Parameters.Configuration))
            {
                StringBuilder keyColumns, whereKey;
                BuidTemporalTableToEntityKeyTableJoin(entity, CommandModel.ColumnMapping, out keyColumns, out whereKey);
                // With one key item mapped to temp column Code and local column KeyCode, this
                // gives SELECT Code FROM tmp… t1 WHERE NOT EXISTS (SELECT null FROM key table t2
                // where t1.Code = t2.KeyCode).
                var script = string.Format("SELECT {0} FROM {1} t1 WHERE NOT EXISTS (SELECT null FROM {2} t2 where {3})", keyColumns, CommandModel.TemporalTableName, entity.EntityKeySource, whereKey);
                CommandModel.EntityKeyData = dataProvider.RunQuery(script, "ENTITYKEYVALUES", false);
            }

            if (trace != null)
            {
                // Reads Tables[0] of the returned data set for the row count.
                trace.EndTracing(string.Concat("(", CommandModel.EntityKeyData.Tables[0].Rows.Count, ") rows copied"));
            }
        }

        /// <summary>
        /// Both builders follow BusinessKeyMetadata order, so selected columns and join terms line
        /// up; a key ColumnName with no mapping makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static void BuidTemporalTableToEntityKeyTableJoin(CEntity entity, Dictionary<string, ColumnMapping> mappings, out StringBuilder keyColumns, out StringBuilder whereKey)
        {
            keyColumns = new StringBuilder();
            whereKey = new StringBuilder();
            var count = 0;

            foreach (BusinessKeyMetadataItem businessKeyItem in entity.BusinessKeyMetadata)
            {
                var columnMapping = mappings[businessKeyItem.ColumnName];
                // The separator goes in before every item but the first.
                if ((count++) > 0)
                {
                    keyColumns.Append(", ");
                    whereKey.Append(" AND ");
                }

                keyColumns.AppendFormat("{0}", columnMapping.TempColumnName);
                whereKey.AppendFormat("t1.{0} = t2.{1}", columnMapping.TempColumnName, businessKeyItem.LocalColumnName);
            }
        }
    }
}
