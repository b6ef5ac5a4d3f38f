/*
 * Fills the entity-reference column of a temporary table for relation attributes that are not part
 * of their own entity's key. UpdateReferences filters the relations and routes them through
 * UpdateAttribReferences to InternalUpdateReferences. For each relation, that method describes an
 * update-only merge from the related entity's key table into the temporary table and runs the SQL
 * that MergeTablesScriptFactory generates. A second path, UpdatePkReferences to
 * InternalUpdatePKReferences, does the same thing except for the business-key column set it joins
 * on. Each call uses one provider and returns the summed affected-row counts.
 */
namespace PrireNor.EntityManager.Replication.DA {
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// </summary>
    internal class UpdateReferencesInDBNewLogic {
        /// <summary>
        /// </summary>
        public UpdateReferencesInDBNewLogic(MergeTablesScriptFactory mergeTablesScript) {
            this._mergeTablesScript = mergeTablesScript;
        }

        /// <summary>
        /// </summary>
        public int UpdateReferences(Prirenor.DA.CConfiguration configuration, List<CAttribute> relations,
            string temporalTableName, Dictionary<string, ReplicationCommands.ColumnMapping> mapping = null) {

            // A relation stays only if no key attribute of its containing entity has its Id. This
            // is the exact opposite of the filter in UpdateBkReferencesInDBNewLogic, so the two
            // classes together handle each relation exactly once.
            var standardRelations =
                relations.Where(rel => rel.ContainingEntity.KeyAttributes.All(key => key.Id != rel.Id)).ToList();

            return UpdateAttribReferences(configuration, standardRelations, temporalTableName, mapping);
        }

        /// <summary>
        /// </summary>
        private int UpdateAttribReferences(Prirenor.DA.CConfiguration configuration, List<CAttribute> standardRelations,
            string temporalTableName, Dictionary<string, ReplicationCommands.ColumnMapping> mapping = null) {
            return InternalUpdateReferences(configuration, standardRelations, temporalTableName, mapping);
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
        private int InternalUpdateReferences(Prirenor.DA.CConfiguration configuration, List<CAttribute> relations,
            string temporalTableName, Dictionary<string, ReplicationCommands.ColumnMapping> mapping) {
            // Null or empty input returns 0 without opening a provider.
            if (relations == null || relations.Count == 0) {
                return 0;
            }
            var referencedRows = 0;

            using (Prirenor.DA.IDataProvider provider = Prirenor.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration)) {
                foreach (CAttribute rel in relations) {
                    CEntity relatedEntity = rel.RelatedEntity;
                    CEntity attributeParent = rel.ContainingEntity;
                        
                    var temporalColumnsForJoin = GetMappedColumnsFromTemporalTable(rel, mapping);
                    
                    // Sets rel.Source in the temporary table to the related entity's surrogate key
                    // where the mapped temporary columns equal the related entity's local
                    // business-key columns.
                    var mergeTablesData = new MergeTablesDataOnlyUpdate {
                        DestTable = temporalTableName,
                        SrcTable = relatedEntity.EntityKeySource,
                        DestUpdateColumns = new string[] {rel.Source},
                        SrcUpdateColumns = new IColumn[] {new RelatedColumn {Value = relatedEntity.SurrogateKey}},
                        DestJoinColumns = temporalColumnsForJoin,
                        SrcJoinColumns = relatedEntity.BusinessKeyMetadata.LocalColumns
                    };
                    
                    // Updating references into entity attribute with related entity business key column
                    string[] mergeScript = _mergeTablesScript.GetScript(provider, mergeTablesData);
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
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="relations"></param>
        /// <param name="temporalTableName"></param>
        /// <param name="mapping"></param>
        /// <returns></returns>
        private int InternalUpdatePKReferences(Prirenor.DA.CConfiguration configuration, List<CAttribute> relations,
            string temporalTableName, Dictionary<string, ReplicationCommands.ColumnMapping> mapping) {
            // Mirrors InternalUpdateReferences step for step. The only difference is that the
            // merge joins on BusinessKeyMetadata.Columns instead of LocalColumns.
            if (relations == null || relations.Count == 0) {
                return 0;
            }
            var referencedRows = 0;

            using (Prirenor.DA.IDataProvider provider = Prirenor.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration)) {
                foreach (CAttribute rel in relations) {
                    CEntity relatedEntity = rel.RelatedEntity;
                    CEntity attributeParent = rel.ContainingEntity; // PK entity
                    
                    var temporalColumnsForJoin = GetMappedColumnsFromTemporalTable(rel, mapping);
                    
                    var mergeTablesData = new MergeTablesDataOnlyUpdate {
                        DestTable = temporalTableName,
                        SrcTable = relatedEntity.EntityKeySource,
                        DestUpdateColumns = new string[] {rel.Source},
                        SrcUpdateColumns = new IColumn[] {new RelatedColumn {Value = relatedEntity.SurrogateKey}},
                        DestJoinColumns = temporalColumnsForJoin,
                        SrcJoinColumns = relatedEntity.BusinessKeyMetadata.Columns
                    };
                    
                    // Updating references into entity attribute with related entity business key column
                    string[] mergeScript = _mergeTablesScript.GetScript(provider,mergeTablesData);
                    for (var i = 0; i < mergeScript.Length; i++) {
                        var query = mergeScript[i];
                        referencedRows += provider.ExecuteQuery(query);
                    }
                }
            }
            return referencedRows;
        }

        /// <summary>
        /// Maps each quoted external-source column of the relation, in order, to its
        /// temporary-table column. For a relation with quoted columns [A, B] mapped to T1 and T2,
        /// the result is [T1, T2]. mapping must be non-null and must contain each of those columns,
        /// or the indexer throws.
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
