/*
 * Builds the load query for workflow classes with the given guids, outer-joining each class to its
 * configuration rows. The aliases W and WC must match the FROM clause, and the class is listed
 * first so its columns keep plain names on a clash.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.DA;
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    internal class WFClassQueryGenerator : IQueryGenerator
    {
        private readonly ISelectGenerator _selectGenerator;

        public WFClassQueryGenerator(ISelectGenerator selectGenerator)
        {
            _selectGenerator = selectGenerator;
        }

        public string GetLoadQuery(List<Guid> guids)
        {
            List<Tuple<Type, string>> tableSources = new List<Tuple<Type, string>>
            {
                new Tuple<Type, string>(typeof(WfClassRelational), "W"),
                new Tuple<Type, string>(typeof(WfConfigRelational), "WC")
            };
            StringBuilder stringBuilder = new StringBuilder(_selectGenerator.Generate(tableSources));
            // A class with no configuration row still appears, with its configuration columns
            // null.
            stringBuilder.Append(" FROM WFCLASS W LEFT OUTER JOIN WFCONFIG WC ON W.idWfClass = WC.idWfClass")
                .Append($" WHERE {QueryHelper.GetChunkedInStatement(guids, "W.guidWFClass")}");
            return stringBuilder.ToString();
        }
    }
}
