/*
 * Builds the SQL that loads functional area positions together with their functional areas for a
 * list of position guids. The select generator receives both types, with aliases FP and F,
 * matching the inner join of FUNCTIONALAREAPOSITION to FUNCTIONALAREA on idFunctionalArea, so each
 * row carries both position and area columns. Filtering is on FP.guidFunctionalAreaPosition only,
 * and the inner join drops any position that has no matching area.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    class FunctionalAreaQueryGenerator : IQueryGenerator
    {
        private readonly ISelectGenerator _selectGenerator;

        public FunctionalAreaQueryGenerator(ISelectGenerator selectGenerator)
        {
            _selectGenerator = selectGenerator;
        }

        public string GetLoadQuery(List<Guid> guids)
        {
            var allRelationalProperties = new List<Tuple<Type, string>>
            {
                new Tuple<Type, string>(typeof (FunctionalAreaPositionRelational), "FP"),
                new Tuple<Type, string>(typeof (FunctionalAreaRelational), "F")
            };
            var whereInstruction = QueryHelper.GetChunkedInStatement(guids, "FP.guidFunctionalAreaPosition");

            var query = new StringBuilder(_selectGenerator.Generate(allRelationalProperties))
                .Append(" FROM FUNCTIONALAREAPOSITION FP INNER JOIN FUNCTIONALAREA F ON FP.idFunctionalArea = F.idFunctionalArea")
                .Append(" WHERE ")
                .Append(whereInstruction)
                .ToString();

            return query;
        }
    }
}
