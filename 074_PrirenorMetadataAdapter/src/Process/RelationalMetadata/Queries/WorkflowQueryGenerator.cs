/*
 * Builds the load query for workflows with the given guids from the WORKFLOW table alone, with the
 * select list generated from the workflow mapping under alias W.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.DA;
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    internal class WorkflowQueryGenerator : IQueryGenerator
    {
        private readonly ISelectGenerator _selectGenerator;

        public WorkflowQueryGenerator(ISelectGenerator selectGenerator)
        {
            _selectGenerator = selectGenerator;
        }

        public string GetLoadQuery(List<Guid> guids)
        {
            List<Tuple<Type, string>> tableSources = new List<Tuple<Type, string>>
            {
                new Tuple<Type, string>(typeof(WorkflowRelational), "W")
            };
            StringBuilder stringBuilder = new StringBuilder(_selectGenerator.Generate(tableSources));
            // With a single source no column names can clash, so every mapped column appears with
            // the W prefix.
            stringBuilder.Append(" FROM WORKFLOW W")
                .Append($" WHERE {QueryHelper.GetChunkedInStatement(guids, "W.guidWorkflow")}");
            return stringBuilder.ToString();
        }
    }
}
