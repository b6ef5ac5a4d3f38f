/*
 * Writes into a StringBuilder a subquery that finds an entity's surrogate key by matching its key
 * attributes against columns of a temporary table. mappings turns the referencing attribute's
 * quoted external columns into temporary-table column names, and those columns are consumed in
 * order, one per plain key attribute. A key attribute that itself refers to another entity
 * recurses, taking as many columns as it has and nesting its own subquery in parentheses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Defs = Prirenor.DA.Defs;

namespace PrireNor.EntityManager.Replication.DA.UpdateReferences
{
    internal class RelatedEntitySubQueryGenerator
    {
        public static void BuildRelatedEntityIdSubQuery(StringBuilder builder, IMetadataAttribute relatedKeyAttribute, Dictionary<string, string> mappings, string temporalTableName)
        {
            IMetadataEntity relationEntity = relatedKeyAttribute.RelatedEntity;

            builder.AppendFormat(" SELECT {0}.{1} FROM {0} WHERE ", relationEntity.EntityKeySource, relationEntity.SurrogateKey);

            string[] keyColumns = relatedKeyAttribute.ExternalSourceAsQuotedColumnArray;

            int currentIndex = 0;
            foreach (IMetadataAttribute relationKeyAttribute in relationEntity.KeyAttributesMetadata)
            {
                if (currentIndex != 0)
                {
                    builder.Append(" AND ");
                }

                builder.AppendFormat("{0}.{1} = ", relationEntity.EntityKeySource, relationKeyAttribute.Source);

                if (relationKeyAttribute.IdRelatedEntity > 0)
                {
                    string[] cols = relationKeyAttribute.ExternalSourceAsQuotedColumnArray;

                    // currentIndex is shared with the outer loop, so the nested attribute takes
                    // the next columns in order, and ToDictionary runs at once. Example: keys A
                    // (plain) and B (two columns) use column 0, then columns 1 and 2.
                    Dictionary<string, string> relatedMappings = cols.ToDictionary(col => col, col => mappings[keyColumns[currentIndex++]]);

                    builder.Append("(");
                    BuildRelatedEntityIdSubQuery(builder, relationKeyAttribute, relatedMappings, temporalTableName);
                    builder.Append(")");
                }
                else
                {
                    string columnName = mappings[keyColumns[currentIndex++]];
                    builder.AppendFormat("{0}.{1}", temporalTableName, columnName);
                }
            }
        }
    }
}
