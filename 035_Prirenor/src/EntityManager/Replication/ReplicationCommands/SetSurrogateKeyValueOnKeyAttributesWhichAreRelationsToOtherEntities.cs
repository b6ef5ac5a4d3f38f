/*
 * Fills surrogate key values into the temporary table for key attributes that point to another
 * entity. For each such attribute, one UPDATE sets the attribute's temporary column to a subquery
 * built by RelatedEntitySubQueryGenerator from the attribute and the temporary columns that hold
 * its external key. Each UPDATE opens its own data provider, which uses the ReplicationTimeout
 * setting and is disposed afterwards. The affected row counts of all the statements are added
 * together for the closing trace.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Settings;
using PrireNor.EntityManager.Replication.DA.UpdateReferences;
using PrireNor.EntityManager.Replication.Services;
using System.Linq;
using System.Text;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    class SetSurrogateKeyValueOnKeyAttributesWhichAreRelationsToOtherEntities : CommandBase<EntityDataModel>
    {
        public SetSurrogateKeyValueOnKeyAttributesWhichAreRelationsToOtherEntities(EntityDataModel commandModel)
            : base(commandModel)
        {
        }

        public override void Execute()
        {
            var oEntity = CommandModel.Entity;
            var rowsAffected = 0;
            TracerWrapper tracer = null;
            if (CommandModel.MainTrace.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                tracer = new TracerWrapper(CommandModel.MainTrace);
            }
            if (tracer != null)
            {
                tracer.StartTracing("Getting SurrogateKey from RelatedEntities on Entity:" + oEntity.DisplayName);
            }
            // Only attributes with IdRelatedEntity above zero take part. If none qualify, no SQL
            // runs and 0 rows are reported.
            var keyAttrsWithRelatedEntity = oEntity.KeyAttributes.Where(attr => attr.IdRelatedEntity > 0).ToList();
            var commandTimeout = CSettingsFactory.Settings.GetValue<int>("ReplicationTimeout", 0);
            // A zero, negative or missing setting is replaced by -1, as in the bulk insert
            // command.
            commandTimeout = commandTimeout <= 0 ? -1 : commandTimeout;
            foreach (var attribute in keyAttrsWithRelatedEntity)
            {
                var sqlCmd = new StringBuilder();
                // The attribute's Source must be a key in the column mapping, or the indexer
                // throws.
                var tempColName = CommandModel.ColumnMapping[attribute.Source].TempColumnName;
                sqlCmd.AppendFormat("UPDATE {0} SET {1} = (", CommandModel.TemporalTableName, tempColName);

                // Maps each quoted external column to its temporary column. A column missing from
                // the mapping throws, and a repeated column makes ToDictionary throw.
                var relatedExternalKeyToTemporalKey = attribute.ExternalSourceAsQuotedColumnArray.ToDictionary(keyCol => keyCol, keyCol => CommandModel.ColumnMapping[keyCol].TempColumnName);
                // Appends the subquery inside the parentheses opened above and closed just below.
                RelatedEntitySubQueryGenerator.BuildRelatedEntityIdSubQuery(sqlCmd, attribute, relatedExternalKeyToTemporalKey, CommandModel.TemporalTableName);

                sqlCmd.AppendFormat(@")");
                // A new provider is created and disposed for each attribute, so the statements do
                // not share a connection object.
                using (var da = GetDataProvider(CommandModel.Parameters.Configuration))
                {
                    da.CommandTimeout = commandTimeout;
                    rowsAffected += da.ExecuteQuery(sqlCmd.ToString());
                }
            }

            if (tracer != null)
            {
                tracer.EndTracing("(" + rowsAffected + ") rows updated");
            }
        }

        private static IDataProvider GetDataProvider(CConfiguration dbConfiguration)
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(dbConfiguration);
        }
    }
}
