/*
 * Builds the SQL that loads FACT rows for a list of guids: the column list the select generator
 * produces for FactRelational under alias F, then FROM FACT F, then the IN condition QueryHelper
 * builds over F.guidFact. The alias in the tuple and the alias in the FROM clause must be the same
 * letter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    internal class FactQueryGenerator : IQueryGenerator
    {
        private readonly ISelectGenerator _selectGenerator;

        public FactQueryGenerator(ISelectGenerator selectGenerator)
        {
            _selectGenerator = selectGenerator;
        }

        public string GetLoadQuery(List<Guid> guids)
        {
            var allRelationalProperties = new List<Tuple<Type, string>>
            {
                new Tuple<Type, string>(typeof (FactRelational), "F")
            };
            var whereInstruction = QueryHelper.GetChunkedInStatement(guids, "F.guidFact");

            var query = new StringBuilder(_selectGenerator.Generate(allRelationalProperties))
                .Append(" FROM FACT F")
                .Append(" WHERE ")
                .Append(whereInstruction)
                .ToString();

            return query;
        }
    }
}
