/*
 * Turns an entity's key attributes into SQL equality conditions that link rows of a temporary
 * table to key rows. GetRelations walks the key attributes and takes the supplied column names in
 * order: one name for each plain attribute, and a block of names for each attribute that points to
 * another entity. Attributes of the second kind recurse through BuildSqlRelation, which builds a
 * chain of INNER JOINs whose aliases come from a shared counter. BuildJoinClause writes the
 * relations into one StringBuilder, and GetFkColumns lists the key-side columns they qualify.
 */
namespace PrireNor.EntityManager.Replication.DA {
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// </summary>
    internal class PkColumnsBuilder {
        /// <summary>
        /// One equality condition. The FK side is a column of the temporary table and the PK side
        /// is an aliased key column. For attributes that point to another entity, it also carries
        /// the INNER JOIN text that must come before the condition so that the PK alias exists.
        /// </summary>
        internal class PkFkRelation {
            public string PKTableAlias;
            public string PKColumn;
            public string FKTableAlias;
            public string FKColumn;
            public string InnerSQLRelationClauses;
        }

        /// <summary>
        /// Conditions are separated by " AND " from the second relation on. Join text is inserted
        /// at position 0, so it lands before everything already in the builder, including the
        /// caller's own text. When two relations both carry joins, the second one's joins end up
        /// ahead of the first's.
        /// </summary>
        public void BuildJoinClause(StringBuilder builder, List<PkFkRelation> relations) {
            for (var i = 0; i < relations.Count; i++) {
                var rel = relations[i];
                if (i > 0) {
                    builder.AppendFormat(" AND ");
                }
                if (!string.IsNullOrWhiteSpace(rel.InnerSQLRelationClauses)) {
                    builder.Insert(0, rel.InnerSQLRelationClauses + " ");
                }
                builder.AppendFormat("{0}.{1} = {2}.{3}", rel.FKTableAlias, rel.FKColumn, rel.PKTableAlias, rel.PKColumn);
            }
        }

        /// <summary>
        /// fkColumns is read through a cursor. A plain key attribute takes one name, and a related
        /// one takes as many names as its quoted external-source array holds. For keys [Country
        /// (related, two quoted columns), Code] and columns [a, b, c], Country gets [a, b] and
        /// alias0, Code gets c, and the cursor ends at 3. A shorter array makes Array.Copy or the
        /// indexer throw.
        /// </summary>
        public List<PkFkRelation> GetRelations(string tempEntityTable, CEntity pkEntity, string[] fkColumns) {
            var aliasCount = 0;
            var currentColumn = 0;
            CAttribute[] columnAttribs = pkEntity.KeyAttributes;
            var relations = new List<PkFkRelation>();
            for (var i = 0; i < columnAttribs.Length; i++) {
                CAttribute attrib = columnAttribs[i];
                if (attrib.IdRelatedEntity > 0) { // related entity
                    int numRelAttrib = attrib.ExternalSourceAsQuotedColumnArray.Length;
                    var attributes = new string[numRelAttrib];
                    System.Array.Copy(fkColumns, currentColumn, attributes, 0, numRelAttrib);
                    SqlRelationResult result = BuildSqlRelation(pkEntity, attrib.RelatedEntity, attributes, tempEntityTable, ref aliasCount);
                    relations.Add(new PkFkRelation {
                        FKTableAlias = tempEntityTable,
                        FKColumn = attrib.Source,
                        PKTableAlias = result.TableAlias,
                        PKColumn = attrib.RelatedEntity.SurrogateKey,
                        InnerSQLRelationClauses = result.SqlExpression
                    });
                    currentColumn += numRelAttrib;
                }
                else {
                    relations.Add(new PkFkRelation {
                        FKTableAlias = tempEntityTable,
                        FKColumn = fkColumns[currentColumn++],
                        PKTableAlias = pkEntity.EntityKeySource,
                        PKColumn = attrib.Source
                    });
                }
            }
            return relations;
        }

        private struct SqlRelationResult {
            public string SqlExpression;
            public List<string> KeyColumns;
            public string TableAlias;
        }

        private static SqlRelationResult BuildSqlRelation(CEntity fkEntity, CEntity pkEntity, string[] fkColumns, string pkAlias, ref int aliasNum) {
            // Takes the next alias and advances the shared counter, so nested calls produce
            // alias0, alias1 and so on, with no repeats within one GetRelations run.
            var entityTable = "alias" + aliasNum++;
            CAttribute[] columnAttribs = pkEntity.KeyAttributes;
            var currentColumn = 0;

            var pkFkClause = new StringBuilder($"INNER JOIN {fkEntity.EntityKeySource} {entityTable} ON ");

            // The joined table is the first argument's EntityKeySource, while the attributes
            // walked are the second argument's key attributes. A plain attribute compares the
            // caller's pkAlias column with this alias. A related attribute recurses with the same
            // pkAlias, prepends the child's join, and compares this alias's column with the child
            // alias's surrogate key.
            for (var i = 0; i < columnAttribs.Length; i++) {
                CAttribute attrib = columnAttribs[i];
                if (i > 0) {
                    pkFkClause.Append(" AND ");
                }
                if (attrib.IdRelatedEntity > 0) { // related entity
                    int numRelAttrib = attrib.ExternalSourceAsQuotedColumnArray.Length;
                    var attributes = new string[numRelAttrib];
                    System.Array.Copy(fkColumns, currentColumn, attributes, 0, numRelAttrib);
                    SqlRelationResult relation = BuildSqlRelation(pkEntity, attrib.RelatedEntity, attributes, pkAlias, ref aliasNum);
                    pkFkClause.Insert(0, relation.SqlExpression + " ");
                    pkFkClause.AppendFormat("{0}.{1} = {2}.{3}", entityTable, attrib.Source, relation.TableAlias, attrib.RelatedEntity.SurrogateKey);

                    currentColumn += numRelAttrib;
                }
                else {
                    pkFkClause.AppendFormat("{0}.{1} = {2}.{3}", pkAlias, fkColumns[currentColumn++], entityTable, attrib.Source);
                }
            }
            return new SqlRelationResult {
                SqlExpression = pkFkClause.ToString(),
                TableAlias = entityTable,
            };
        }

        /// <summary>
        /// </summary>
        /// <param name="relations"></param>
        /// <returns></returns>
        public List<string> GetFkColumns(List<PkFkRelation> relations) {
            // Returns the PK side of each condition as alias.column, in relation order, for
            // example alias0 followed by the related entity's surrogate key column.
            return relations.Select(rel =>
                string.Format("{0}.{1}", rel.PKTableAlias, rel.PKColumn)).ToList();
        }
    }
}
