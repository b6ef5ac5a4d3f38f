/*
 * Builds the load query for transitions with the given guids, joining each transition to its
 * diagram and condition rows. The aliases T, TD and TC must match the FROM clause, and the
 * transition is listed first so its columns keep their plain names when names clash.
 */
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    internal class TransitionQueryGenerator : IQueryGenerator
    {
        private readonly ISelectGenerator _selectGenerator;

        public TransitionQueryGenerator(ISelectGenerator selectGenerator)
        {
            _selectGenerator = selectGenerator;
        }

        public string GetLoadQuery(List<Guid> guids)
        {
            List<Tuple<Type, string>> tableSources = new List<Tuple<Type, string>>
            {
                new Tuple<Type, string>(typeof(TransitionRelational), "T"),
                new Tuple<Type, string>(typeof(TransitionDiagramRelational), "TD"),
                new Tuple<Type, string>(typeof(TransitionConditionRelational), "TC")
            };
            StringBuilder stringBuilder = new StringBuilder(_selectGenerator.Generate(tableSources));
            // Outer joins keep transitions that have no diagram or condition row; the guid filter
            // comes from QueryHelper.
            stringBuilder.Append(" FROM TRANSITION T LEFT OUTER JOIN TRANSITIONDIAGRAM TD ON T.idTransition = TD.idTransition")
                .Append(" LEFT OUTER JOIN TRANSITIONCONDITION TC ON T.idTransition = TC.idTransition")
                .Append($" WHERE {QueryHelper.GetChunkedInStatement(guids, "T.guidTransition")}");
            return stringBuilder.ToString();
        }
    }
}
