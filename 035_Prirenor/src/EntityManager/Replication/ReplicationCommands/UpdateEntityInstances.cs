/*
 * Merges the temporary table into the entity's source table, matching rows on the entity's key
 * attribute columns on both sides. Every mapping with RelatedAttributes contributes one pair per
 * attribute, its temp column into that attribute's destination column, and the same lists drive
 * insert and update. MergeTablesScriptFactory turns this into scripts that run one by one under
 * the replication timeout, and the copied row total is traced.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using PrireNor.EntityManager.Replication.DA;
using PrireNor.EntityManager.Replication.DA.BulkInsert;
using PrireNor.EntityManager.Replication.Services;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Adapter.Migrator;
using Prirenor.Settings;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal class UpdateEntityInstances : CommandBase<EntityDataModel>
    {
        /// <summary>
        /// Each command instance builds its own script factory.
        /// </summary>
        private readonly MergeTablesScriptFactory _mergeTablesScript;

        public UpdateEntityInstances(EntityDataModel commandModel)
            : base(commandModel)
        {
            _mergeTablesScript = new MergeTablesScriptFactory();
        }

        public override void Execute()
        {
            var entity = CommandModel.Entity;
            var temporalTable = CommandModel.TemporalTableName;
            var mappings = CommandModel.ColumnMapping;

            TracerWrapper trace = null;
            if (CommandModel.MainTrace.IsLevelEnabled(TraceLevel.Info))
            {
                trace = new TracerWrapper(CommandModel.MainTrace);
            }

            if (trace != null)
            {
                trace.StartTracing("Updating Entity Instances on Entity:" + entity.DisplayName);
            }

            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CommandModel.Parameters.Configuration))
            {
                // The same key column names are used for source and destination, so the temporary
                // table must carry them under those names.
                var joinColumns = entity.KeyAttributeColumns;
                var selectColumns = new List<IColumn>();
                var insertColumns = new List<string>();

                foreach (var mapping in mappings.Values)
                {
                    // Mappings with null RelatedAttributes, such as the added tmpColumn columns,
                    // contribute nothing to the merge.
                    if (mapping.RelatedAttributes != null)
                    {
                        foreach (var relatedAttribute in mapping.RelatedAttributes)
                        {
                            // A temp column is repeated once per related attribute; mapping X for
                            // attributes A and B selects X twice, into A's and B's destination
                            // columns.
                            selectColumns.Add(new RelatedColumn() { Value = mapping.TempColumnName });
                            insertColumns.Add(relatedAttribute.DestColumnName);
                        }
                    }
                }

                var mergeData = new MergeTablesData()
                {
                    SrcTable = temporalTable,
                    DestTable = entity.Source,
                    SrcJoinColumns = joinColumns,
                    DestJoinColumns = joinColumns,
                    SrcInsertColumns = selectColumns.ToArray(),
                    DestInsertColumns = insertColumns.ToArray(),
                    SrcUpdateColumns = selectColumns.ToArray(),
                    DestUpdateColumns = insertColumns.ToArray()
                };

                var timeout = CSettingsFactory.Settings.GetValue("ReplicationTimeout", 0);
                timeout = timeout <= 0 ? -1 : timeout;
                var scripts = _mergeTablesScript.GetScript(dataProvider, mergeData);

                var rowsCopied = 0;
                foreach (var script in scripts)
                {
                    // Null or empty scripts are skipped.
                    if (string.IsNullOrEmpty(script))
                    {
                        continue;
                    }

                    dataProvider.CommandTimeout = timeout;
                    var rows = dataProvider.ExecuteQuery(script);
                    // Counts of zero or below are ignored, so a -1 result does not lower the
                    // total.
                    rowsCopied += rows > 0 ? rows : 0;
                }

                if (trace != null)
                {
                    trace.EndTracing(string.Concat("(", rowsCopied, ") rows copied"));
                }
            }
        }
    }
}
