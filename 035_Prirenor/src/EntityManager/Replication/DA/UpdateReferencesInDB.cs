/*
 * Resolves several relation attributes of one entity inside a temporary table, then copies the
 * results into the entity's source table. For each relation, an UPDATE sets the relation's
 * temporary column from a subquery built by RelatedEntitySubQueryGenerator. After that, one
 * update-only merge generated by MergeTablesScriptFactory joins the entity source to the temporary
 * table on the key attribute columns and copies every relation column. All statements run in that
 * order on a single provider with the given command timeout, and the affected-row counts are
 * summed.
 */
namespace PrireNor.EntityManager.Replication.DA {
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using UpdateReferences;

    /// <summary>
    /// </summary>
    internal class UpdateReferencesInDB {
        /// <summary>
        /// </summary>
        public UpdateReferencesInDB(MergeTablesScriptFactory mergeTablesScript) {
            this._mergeTablesScript = mergeTablesScript;
        }

        public int UpdateReferences(Prirenor.DA.CConfiguration configuration, List<CAttribute> relations,
            string temporalTableName, Dictionary<string, ReplicationCommands.ColumnMapping> mapping = null,
            int commandTimeout = -1) {
            return InternalUpdateReferences(configuration, relations, temporalTableName, mapping, commandTimeout);
        }

        /// <summary>
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="relations"></param>
        /// <param name="temporalTableName"></param>
        /// <param name="mapping"></param>
        /// <returns></returns>
        private int InternalUpdateReferences(Prirenor.DA.CConfiguration configuration, List<CAttribute> relations,
            string temporalTableName, Dictionary<string, ReplicationCommands.ColumnMapping> mapping, int commandTimeout) {
            if (relations == null || relations.Count == 0) {
                return 0;
            }
            var referencedRows = 0;
            // Statements are collected first and executed only at the end, so the per-relation
            // UPDATEs run before the merge that reads their results.
            var sentences = new List<string>();

            using (var provider =
                Prirenor.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration)) {
                provider.CommandTimeout = commandTimeout;

                var commonColumns = new List<string>();
                foreach (CAttribute rel in relations) {    
                    commonColumns.Add(rel.Source);                
                    sentences.AddRange(UpdateEntityReference(rel, temporalTableName, mapping));
                }
                // The destination table and join columns come from the first relation's containing
                // entity, so every relation in the list is expected to belong to that same entity.
                IMetadataEntity containingEntity = relations[0].ContainingEntity;
                var mergeTablesData = new MergeTablesDataOnlyUpdate {
                    DestTable = containingEntity.Source,
                    SrcTable = temporalTableName,
                    DestUpdateColumns = commonColumns.ToArray(),
                    SrcUpdateColumns =
                        commonColumns.Select(col => new RelatedColumn {Value = col}).Cast<IColumn>().ToArray(),
                    DestJoinColumns = containingEntity.KeyAttributeColumns,
                    SrcJoinColumns = containingEntity.KeyAttributeColumns
                };
                
                var extraSentences =
                    _mergeTablesScript.GetScript(provider, mergeTablesData);
                
                // Empty or null strings from the generated script are dropped before execution.
                sentences.AddRange(extraSentences.Where(item => !string.IsNullOrEmpty(item)));
                referencedRows += sentences.Sum(sentence => provider.ExecuteQuery(sentence));
            }
            return referencedRows;
        }

        /// <summary>
        /// Produces one statement of the form UPDATE temp SET mappedColumn = (subquery). columnMap
        /// sends each quoted external-source column to its temporary column. A column repeated in
        /// that array makes ToDictionary throw, and a column missing from columnMappings makes the
        /// indexer throw.
        /// </summary>
        private static string[] UpdateEntityReference(IMetadataAttribute relation, string temporalTableName, Dictionary<string, ReplicationCommands.ColumnMapping> columnMappings) {
            var sb = new StringBuilder();

            var sourceTempColumn = columnMappings[relation.Source].TempColumnName;
            sb.AppendFormat("UPDATE {0} SET {1} = (", temporalTableName, sourceTempColumn);

            var relatedColumns = relation.ExternalSourceAsQuotedColumnArray;
            var columnMap = relatedColumns.ToDictionary(keyCol => keyCol, keyCol => columnMappings[keyCol].TempColumnName);
            
            RelatedEntitySubQueryGenerator.BuildRelatedEntityIdSubQuery(
                sb, 
                relation, 
                columnMap,
                temporalTableName);

            sb.AppendFormat(")");            
            return new[] { sb.ToString()};            
        }

        private readonly MergeTablesScriptFactory _mergeTablesScript;
    }
}
