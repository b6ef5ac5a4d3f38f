/*
 * Builds the metadata for entity query results: the entity id, the primary key column, and the
 * output columns in the definition's OutputXPaths order. It uses the column index the base
 * constructor built from the result table. Unlike the base version, it looks up no entity and adds
 * no business keys.
 */
using Prirenor.DA.Defs;
using Prirenor.Interfaces;
using Prirenor.Settings;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.WFES.Query.Processor;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;

namespace PrireNor.WFES.Query.Facade
{
    internal class NewQueryResultMetadataAssembler : QueryResultMetadataAssembler
    {
        public NewQueryResultMetadataAssembler(EntityQueryDefinition definition, System.Data.DataTable queryResult) : base(definition, queryResult)
        {
        }

        public override QueryResultMetadata GetQueryResultMetadata()
        {
            var definition = (EntityQueryDefinition)this._definition;
            var resultadoMetadata = new NewEntityQueryResultMetadata();

            resultadoMetadata.IdEntity = (definition.IdEntity);

            // The base dictionary ignores case, so a result column whose path is "id", "Id" or
            // "ID" all supply the primary key column name.
            if (this._columnsDataByXpath.ContainsKey("Id"))
            {
                var columnData = new QueryColumnResultMetadata(this._columnsDataByXpath["Id"]);
                resultadoMetadata.PrimaryKeyColumn = columnData.ColumnName;
            }

            // Add columns (out columns)
            foreach (string columnXPath in this._definition.OutputXPaths)
            {
                // Id is skipped case-insensitively because it is already reported as the primary
                // key. Output paths with no matching result column are dropped without error.
                if (string.Equals(columnXPath, "id", System.StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (this._columnsDataByXpath.ContainsKey(columnXPath))
                {
                    QueryColumnResultMetadata columnMd = new QueryColumnResultMetadata(this._columnsDataByXpath[columnXPath]);
                    resultadoMetadata.Columns.Add(columnMd);
                }
            }

            return resultadoMetadata;
        }
    }
}
