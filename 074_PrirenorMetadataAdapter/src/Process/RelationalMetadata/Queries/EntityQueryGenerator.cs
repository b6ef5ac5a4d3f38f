/*
 * Builds the SQL that loads ENTITY rows for a list of guids: the column list the select generator
 * produces for EntityRelational under alias E, then FROM ENTITY E, then the IN condition
 * QueryHelper builds over E.guidEnt. The alias in the tuple and the alias in the FROM clause must
 * be the same letter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    internal class EntityQueryGenerator : IQueryGenerator
    {
        private readonly ISelectGenerator _selectGenerator;

        public EntityQueryGenerator(ISelectGenerator selectGenerator)
        {
            _selectGenerator = selectGenerator;
        }

        public string GetLoadQuery(List<Guid> guids)
        {
            var allRelationalProperties = new List<Tuple<Type, string>>
            {
                new Tuple<Type, string>(typeof (EntityRelational), "E")
            };
            var whereInstruction = QueryHelper.GetChunkedInStatement(guids, "E.guidEnt");

            var query = new StringBuilder(_selectGenerator.Generate(allRelationalProperties))
                .Append(" FROM ENTITY E")
                .Append(" WHERE ")
                .Append(whereInstruction)
                .ToString();

            return query;
        }
    }
}
