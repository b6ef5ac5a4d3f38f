/*
 * Builds the SQL that loads BAWFCLASS_ENTITY rows for a list of guids. The column list comes from
 * the shared select generator for BaWfClassEntityRelational under alias WFE, which has to match
 * the alias in the FROM clause. The WHERE clause is the IN condition that QueryHelper builds over
 * WFE.guidWfClassEntity.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    internal class BaWfClassEntityQueryGenerator : IQueryGenerator
    {
        private readonly ISelectGenerator _selectGenerator;

        public BaWfClassEntityQueryGenerator(ISelectGenerator selectGenerator)
        {
            _selectGenerator = selectGenerator;
        }

        public string GetLoadQuery(List<Guid> guids)
        {
            var allRelationalProperties = new List<Tuple<Type, string>>
            {
                new Tuple<Type, string>(typeof (BaWfClassEntityRelational), "WFE")
            };
            var whereInstruction = QueryHelper.GetChunkedInStatement(guids, "WFE.guidWfClassEntity");

            var query = new StringBuilder(_selectGenerator.Generate(allRelationalProperties))
                .Append(" FROM BAWFCLASS_ENTITY WFE")
                .Append(" WHERE ")
                .Append(whereInstruction)
                .ToString();

            return query;
        }
    }
}
