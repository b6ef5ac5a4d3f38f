/*
 * Fills the entity-reference column of a temporary table for relation attributes that are part of
 * their own entity's key. UpdateReferences keeps only those relations and passes them down. For
 * each one, the internal method describes an update-only merge from the related entity's key table
 * into the temporary table, joined on the temporary columns mapped from the relation's external
 * source, and asks MergeTablesScriptFactory for the SQL. The statements run on one data provider,
 * and their affected-row counts are summed.
 */
namespace PrireNor.EntityManager.Replication.DA {
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// </summary>
    internal class UpdateBkReferencesInDBNewLogic {
        /// <summary>
        /// </summary>
        public UpdateBkReferencesInDBNewLogic(MergeTablesScriptFactory mergeTablesScript) {
            this._mergeTablesScript = mergeTablesScript;
        }

        /// <summary>
        /// </summary>
        public int UpdateReferences(Prirenor.DA.CConfiguration configuration, List<CAttribute> relations,
            string temporalTableName, Dictionary<string, ReplicationCommands.ColumnMapping> mapping = null) {

            // A relation is kept when some key attribute of its containing entity has the same Id.
            // The opposite filter is in UpdateReferencesInDBNewLogic.
            var pkRelations = relations.Where(rel => rel.ContainingEntity.KeyAttributes.Any(key => key.Id == rel.Id)).ToList();

            return UpdatePkReferences(configuration, pkRelations, temporalTableName, mapping);
        }
        
        /// <summary>
        /// </summary>
        private int UpdatePkReferences(Prirenor.DA.CConfiguration configuration, List<CAttribute> pkRelations,
            string temporalTableName, Dictionary<string, ReplicationCommands.ColumnMapping> mapping = null) {
            return InternalUpdatePKReferences(configuration, pkRelations, temporalTableName, mapping);
        }

        /// <summary>
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="relations"></param>
        /// <param name="temporalTableName"></param>
        /// <param name="mapping"></param>
        /// <returns></returns>
        private int InternalUpdatePKReferences(Prirenor.DA.CConfiguration configuration, List<CAttribute> relations,
            string temporalTableName, Dictionary<string, ReplicationCommands.ColumnMapping> mapping) {
            // Null or empty input returns 0 before any provider is created.
            if (relations == null || relations.Count == 0) {
                return 0;
            }
            var referencedRows = 0;

            // One provider serves every relation and is disposed when the loop ends, including
            // when a statement throws.
            using (Prirenor.DA.IDataProvider provider = Prirenor.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration)) {
                foreach (CAttribute rel in relations) {
                    CEntity relatedEntity = rel.RelatedEntity;
                    CEntity attributeParent = rel.ContainingEntity; // PK entity
                    
                    var temporalColumnsForJoin = GetMappedColumnsFromTemporalTable(rel, mapping);

                    // Writes the related entity's surrogate key into the relation's Source column
                    // of the temporary table wherever the mapped temporary columns match the
                    // related entity's local business-key columns.
                    var mergeTablesData = new MergeTablesDataOnlyUpdate {
                        DestTable = temporalTableName,
                        SrcTable = relatedEntity.EntityKeySource,
                        DestUpdateColumns = new string[] {rel.Source},
                        SrcUpdateColumns = new IColumn[] {new RelatedColumn {Value = relatedEntity.SurrogateKey}},
                        DestJoinColumns = temporalColumnsForJoin,
                        SrcJoinColumns = relatedEntity.BusinessKeyMetadata.LocalColumns
                    };
                    
                    // Updating references into entity attribute with related entity business key column
                    string[] mergeScript = _mergeTablesScript.GetScript(provider,mergeTablesData);
                    // Each generated statement runs in order, and its affected-row count is added
                    // to a total that spans all relations.
                    for (var i = 0; i < mergeScript.Length; i++) {
                        var query = mergeScript[i];
                        referencedRows += provider.ExecuteQuery(query);
                    }
                }
            }
            return referencedRows;
        }

        /// <summary>
        /// Translates each quoted external-source column of the relation into its temporary-table
        /// column name through mapping, keeping the order. mapping must be non-null and must
        /// contain every such column, or the indexer throws.
        /// </summary>
        private static string[] GetMappedColumnsFromTemporalTable(CAttribute relation, Dictionary<string, ReplicationCommands.ColumnMapping> mapping) {
            var keyColumns = relation.ExternalSourceAsQuotedColumnArray;
            var temporalColumns = new string[keyColumns.Length];
            for (var i = 0; i < keyColumns.Length; i++) {
                temporalColumns[i] = mapping[keyColumns[i]].TempColumnName;
            }
            return temporalColumns;
        }

        private readonly MergeTablesScriptFactory _mergeTablesScript;
    }
}
