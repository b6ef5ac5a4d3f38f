/*
 * Builds the load query for tasks with the given guids, joining each task to its multi-instance
 * property and group. The aliases T, MIP and MIG given to the select generator must match the
 * aliases in the FROM clause, and their order decides which table keeps a shared column name.
 */
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.DA;
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    internal class TaskQueryGenerator : IQueryGenerator
    {
        private readonly ISelectGenerator _selectGenerator;

        public TaskQueryGenerator(ISelectGenerator selectGenerator)
        {
            _selectGenerator = selectGenerator;
        }

        public string GetLoadQuery(List<Guid> guids)
        {
            List<Tuple<Type, string>> tableSources = new List<Tuple<Type, string>>
            {
                new Tuple<Type, string>(typeof(TaskRelational), "T"),
                new Tuple<Type, string>(typeof(BaMultiInstancePropertyRelational), "MIP"),
                new Tuple<Type, string>(typeof(BaMultiInstanceGroupRelational), "MIG")
            };
            StringBuilder stringBuilder = new StringBuilder(_selectGenerator.Generate(tableSources));
            // LEFT OUTER JOINs keep tasks that have no multi-instance property or group; the guid
            // filter text comes from QueryHelper.
            stringBuilder.Append(" FROM TASK T LEFT OUTER JOIN BAMULTIINSTANCEPROPERTY MIP ON T.idMultiInstanceProperty = MIP.idMultiInstanceProperty")
                .Append(" LEFT OUTER JOIN BAMULTIINSTANCEGROUP MIG ON MIP.idMultiInstanceProperty = MIG.idMultiInstanceProperty")
                .Append($" WHERE {QueryHelper.GetChunkedInStatement(guids, "T.guidTask")}");
            return stringBuilder.ToString();
        }
    }
}
