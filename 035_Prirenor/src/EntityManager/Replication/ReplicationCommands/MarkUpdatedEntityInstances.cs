/*
 * Marks existing rows of the entity key table whose key also appears in the temporary table,
 * setting BAInstanceCacheDate to the current time and BAInstanceVirtualState to
 * InstanceVirtualStatus.Updated. Rows match when every key attribute's Source column is equal in
 * both tables. The command timeout comes from the "ReplicationTimeout" setting, and the updated
 * row count is traced. CreateParameterData separately wraps a provider parameter into a
 * BulkInsertTempTable.ParameterData with no data column reference.
 */
using System;
using System.Diagnostics;
using System.Text;
using PrireNor.Defs;
using PrireNor.EntityManager.Replication.DA.BulkInsert;
using PrireNor.EntityManager.Replication.Services;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Adapter.Migrator;
using Prirenor.Settings;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal class MarkUpdatedEntityInstances : CommandBase<EntityDataModel>
    {
        public MarkUpdatedEntityInstances(EntityDataModel commandModel)
            : base(commandModel)
        {
        }

        public override void Execute()
        {
            var entity = CommandModel.Entity;
            var temporalTable = CommandModel.TemporalTableName;

            TracerWrapper trace = null;
            if (CommandModel.MainTrace.IsLevelEnabled(TraceLevel.Info))
            {
                trace = new TracerWrapper(CommandModel.MainTrace);
            }

            if (trace != null)
            {
                trace.StartTracing("Marking Updated Instances on Entity:" + entity.DisplayName);
            }

            var timeout = CSettingsFactory.Settings.GetValue("ReplicationTimeout", 0);
            // Zero, negative or missing settings become -1; positive values pass through
            // unchanged.
            timeout = timeout <= 0 ? -1 : timeout;

            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CommandModel.Parameters.Configuration))
            {
                dataProvider.CommandTimeout = timeout;

                var keyColumns = new StringBuilder();
                var whereKey = new StringBuilder();
                var keyAttributes = entity.KeyAttributes;
                // Keys Id and Code give keyColumns "Id, Code" and whereKey "t2.Id = KeyTab.Id AND
                // t2.Code = KeyTab.Code", so every key Source must exist under the same name in
                // both tables. With no key attributes both strings stay empty.
                for (var index = 0; index < keyAttributes.Length; index++)
                {
                    if (index > 0)
                    {
                        keyColumns.Append(", ");
                        whereKey.Append(" AND ");
                    }

                    var keyAttribute = keyAttributes[index];
                    keyColumns.AppendFormat("{0}", keyAttribute.Source);
                    whereKey.AppendFormat("t2.{0} = {1}.{0}", keyAttribute.Source, entity.EntityKeySource);
                }

                // The two "?" placeholders are positional, so the parameters below must be added
                // in the same order as the SET columns.
                var script = string.Format("UPDATE {0} SET {1} = ?, {2} = ? WHERE EXISTS (SELECT {3} FROM {4} t2 where {5})",
                    entity.EntityKeySource,
                    "BAInstanceCacheDate",
                    "BAInstanceVirtualState",
                    keyColumns,
                    temporalTable,
                    whereKey);

                // DateTime.Now is local time.
                dataProvider.AddParameter("param0", EDataType.DateTime, 0, DateTime.Now);
                dataProvider.AddParameter("param1", EDataType.Int, 0, InstanceVirtualStatus.Updated);
                var rowsUpdated = dataProvider.ExecuteQuery(script);

                if (trace != null)
                {
                    trace.EndTracing(string.Concat("(", rowsUpdated, ") rows updated"));
                }
            }
        }

        /// <summary>
        /// Builds the parameter object through the provider and leaves DataColumnRef null, so only
        /// ColumnName and the parameter carry data.
        /// </summary>
        internal static BulkInsertTempTable.ParameterData CreateParameterData(IDataProvider provider, string paramName, string columnName, EDataType dataType, object value)
        {
            IParameter parameter = provider.CreateParameterObject(paramName, dataType, 0, value);
            return new BulkInsertTempTable.ParameterData()
            {
                ColumnName = columnName,
                DataColumnRef = null,
                Parameter = parameter
            };
        }
    }
}
