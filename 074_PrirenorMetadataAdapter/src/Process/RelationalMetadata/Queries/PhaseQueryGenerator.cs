/*
 * Builds the SQL that loads PHASE rows for a list of guids: the column list the select generator
 * produces for PhaseRelational under alias P, then FROM PHASE P, then the IN condition QueryHelper
 * builds over P.guidPhase. The alias in the tuple and the alias in the FROM clause must be the
 * same letter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    internal class PhaseQueryGenerator : IQueryGenerator
    {
        private readonly ISelectGenerator _selectGenerator;

        public PhaseQueryGenerator(ISelectGenerator selectGenerator)
        {
            _selectGenerator = selectGenerator;
        }

        public string GetLoadQuery(List<Guid> guids)
        {
            var allRelationalProperties = new List<Tuple<Type, string>>
            {
                new Tuple<Type, string>(typeof (PhaseRelational), "P")
            };
            var whereInstruction = QueryHelper.GetChunkedInStatement(guids, "P.guidPhase");

            var query = new StringBuilder(_selectGenerator.Generate(allRelationalProperties))
                .Append(" FROM PHASE P")
                .Append(" WHERE ")
                .Append(whereInstruction)
                .ToString();

            return query;
        }
    }
}
