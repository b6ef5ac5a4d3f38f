/*
 * Merges replicated values into the entity's source table, joining on the surrogate key rather
 * than the business key. BuildTempTable turns the temporary table into a derived table that is
 * inner-joined with the entity key table on the business key, so each row carries the key table's
 * surrogate key. Every mapped value is aliased to its destination column name, which lets source
 * and destination column lists share the same names. The scripts from MergeTablesScriptFactory are
 * run one by one, and the copied row total is traced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using PrireNor.EntityManager.Replication.DA;
using PrireNor.EntityManager.Replication.DA.BulkInsert;
using PrireNor.EntityManager.Replication.Services;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Adapter.Migrator;
using Prirenor.Settings;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal class UpdateEntityInstancesNewLogic : CommandBase<EntityDataModel>
    {
        private readonly MergeTablesScriptFactory _mergeTablesScript;

        public UpdateEntityInstancesNewLogic(EntityDataModel commandModel)
            : base(commandModel)
        {
            _mergeTablesScript = new MergeTablesScriptFactory();
        }

        public override void Execute()
        {
            var entity = CommandModel.Entity;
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
                // The merge matches rows on the surrogate key alone.
                var joinColumns = new[] { entity.SurrogateKey };
                var selectColumns = new List<IColumn>();
                var insertColumns = new List<string>();

                foreach (var mapping in mappings.Values)
                {
                    if (mapping.RelatedAttributes != null)
                    {
                        foreach (var relatedAttribute in mapping.RelatedAttributes)
                        {
                            // The source column is named by the destination column because
                            // BuildTempTable aliases each value to that name.
                            selectColumns.Add(new RelatedColumn() { Value = relatedAttribute.DestColumnName });
                            insertColumns.Add(relatedAttribute.DestColumnName);
                        }
                    }
                }

                // Adding the surrogate key last to both lists makes it part of the merged columns.
                selectColumns.Add(new RelatedColumn() { Value = entity.SurrogateKey });
                insertColumns.Add(entity.SurrogateKey);

                // Because of the inner join, temporary rows whose business key has no row in the
                // key table are not in the source at all.
                var setsourceTable = BuildTempTable(entity.EntityKeySource, CommandModel.TemporalTableName, entity.SurrogateKey, entity.BusinessKeyMetadata, mappings);
                var mergeData = new MergeTablesData()
                {
                    SrcTable = setsourceTable,
                    DestTable = entity.Source,
                    SrcJoinColumns = joinColumns,
                    DestJoinColumns = joinColumns,
                    SrcInsertColumns = selectColumns.ToArray(),
                    DestInsertColumns = insertColumns.ToArray(),
                    SrcUpdateColumns = selectColumns.ToArray(),
                    DestUpdateColumns = insertColumns.ToArray()
                };

                // CommandTimeout is not set here, so scripts run with the provider's current
                // timeout.
                var scripts = _mergeTablesScript.GetScript(dataProvider, mergeData);

                var rowsCopied = 0;
                foreach (var script in scripts)
                {
                    // Blank and whitespace-only scripts are skipped; counts of zero or below add
                    // nothing.
                    if (string.IsNullOrWhiteSpace(script))
                    {
                        continue;
                    }

                    var rows = dataProvider.ExecuteQuery(script);
                    rowsCopied += rows > 0 ? rows : 0;
                }

                if (trace != null)
                {
                    trace.EndTracing(string.Concat("(", rowsCopied, ") rows copied"));
                }
            }
        }

        /// <summary>
        /// Builds the derived-table text: selected columns from the temporary table, the key
        /// table's surrogate key, and an inner join on every business-key item.
        /// </summary>
        private static string BuildTempTable(string entityKeyTable, string temporalTable, string surrogateKeyColumn, BusinessKeyMetadata businessKey, Dictionary<string, ColumnMapping> mappings)
        {
            var selectColumnsList = new Dictionary<string, string>();
            foreach (var mapping in mappings)
            {
                if (mapping.Value.RelatedAttributes != null && mapping.Value.RelatedAttributes.Count > 0)
                {
                    // Each related attribute gets "tmpTable.TempColumn DestColumn", so one temp
                    // column can feed several destination names.
                    var selectcolumns = mapping.Value
                        .RelatedAttributes
                        .ToDictionary(attribute => attribute.DestColumnName, attribute => string.Format("{0}.{1} {2}", temporalTable, mapping.Value.TempColumnName, attribute.DestColumnName))
                        .ToList();

                    // Add throws ArgumentException if two mappings produce the same destination
                    // column name.
                    selectcolumns.ForEach(x => selectColumnsList.Add(x.Key, x.Value));
                    continue;
                }

                // A mapping with no related attributes is selected only when its source column
                // belongs to the business key and is not selected yet, aliased by the source
                // column name.
                if (businessKey.Columns.Contains(mapping.Value.SrcColumnName) && !selectColumnsList.ContainsKey(mapping.Value.SrcColumnName))
                {
                    string attributeName = mapping.Value.SrcColumnName;
                    selectColumnsList.Add(attributeName, string.Format("{0}.{1} {2}", temporalTable, mapping.Value.TempColumnName, attributeName));
                }
            }

            var selectColumns = string.Join(", ", selectColumnsList.Values);
            var whereKey = string.Join(" AND ", businessKey.Select(item => string.Format("{0}.{1} = {2}.{3}", entityKeyTable, item.LocalColumnName, temporalTable, mappings[item.ColumnName].TempColumnName)));
            // With Code mapped to itself, key table KeyTab, local column KCode and surrogate SK
            // this yields (SELECT tmpX.Code Code, KeyTab.SK FROM tmpX INNER JOIN KeyTab ON
            // KeyTab.KCode = tmpX.Code).
            return string.Format("(SELECT {4}, {1}.{2} FROM {0} INNER JOIN {1} ON {3})", temporalTable, entityKeyTable, surrogateKeyColumn, whereKey, selectColumns);
        }
    }
}
