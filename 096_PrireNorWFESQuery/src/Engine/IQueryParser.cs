/*
 * Creates query metadata from a resolver and parameters. It also updates existing metadata with a
 * filter's branch and returns that branch, taking a doInnerJoin flag.
 */
using PrireNor.Defs;
using PrireNor.WFES.Query.Facade.Services;
using System.Collections.Generic;
using Prirenor.DA;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IQueryParser
    {
        QueryMetadata CreateMetadata(IEntityResolver entityResolver, List<QueryMDParameter> parameters);

        BranchMetadata UpdateAndGetBranchMetadata(IEntityResolver entityResolver, QueryMetadata metadata, FilterParameter filter, bool doInnerJoin);
    }
}
